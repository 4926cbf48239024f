using PddCaiji;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using TianMaoTaoBao_WholePage;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace PddCaiji.Tests
{
    /// <summary>
    /// Drives the real forms: answers message boxes and file dialogs as a user would, pumps the
    /// message loop while workers run, and reaches the form's private controls and handlers.
    /// </summary>
    static class Ui
    {
        public static readonly List<string> Messages = new List<string>();
        public static string FileAnswer = "";
        static readonly HashSet<Form> answered = new HashSet<Form>();

        static Ui()
        {
            new Thread(Watch) { IsBackground = true }.Start();
        }

        static void Watch()
        {
            while (true)
            {
                Thread.Sleep(30);
                Form[] forms;
                try { forms = Application.OpenForms.Cast<Form>().ToArray(); }
                catch (InvalidOperationException) { continue; }
                foreach (Form form in forms)
                {
                    if (!form.IsHandleCreated || !form.Visible || answered.Contains(form)) continue;
                    if (form.GetType().Name == "MessageBoxForm")
                    {
                        answered.Add(form);
                        lock (Messages) Messages.Add(Get<string>(form, "msgbox_text"));
                        Button first = Get<Button[]>(form, "buttons").First(b => b != null);
                        form.BeginInvoke(new Action(first.PerformClick));
                    }
                    else if (form.GetType().Name == "DialogForm")
                    {
                        answered.Add(form);
                        FileDialog dialog = Get<FileDialog>(form, "owner");
                        form.BeginInvoke(new Action(() =>
                        {
                            Get<ComboBox>(dialog, "fileNameComboBox").Text = FileAnswer;
                            Get<Button>(dialog, "openSaveButton").PerformClick();
                        }));
                    }
                }
            }
        }

        public static string LastMessage()
        {
            lock (Messages) return Messages.LastOrDefault();
        }

        /// <summary>Pumps the message loop until done() or the time runs out.</summary>
        public static void WaitFor(Func<bool> done, int seconds = 60)
        {
            DateTime end = DateTime.Now.AddSeconds(seconds);
            while (!done())
            {
                if (DateTime.Now > end) throw new TimeoutException();
                Application.DoEvents();
                Thread.Sleep(10);
            }
        }

        /// <summary>Waits for a message box whose text contains the words.</summary>
        public static string WaitForMessage(string words)
        {
            WaitFor(() => { lock (Messages) return Messages.Any(m => m.Contains(words)); });
            lock (Messages) return Messages.Last(m => m.Contains(words));
        }

        /// <summary>
        /// Clean settings, what the launcher sets (arguments, trial flag, user token), then the main window as
        /// ShiFouGengXin opens it. Its FormClosed handler, which kills the process, is unhooked.
        /// </summary>
        public static Fm_Caiji Open(string tier = "1", string trial = "0")
        {
            Program.args_list.Clear();
            Program.args_list.AddRange(new[] { "launcher", "27", tier, trial, "test", "0", "0", "0" });
            Program.sy_state = trial == "1" ? "1" : "0";
            Program.UserToken = "test-" + Guid.NewGuid().ToString("N");
            GlobalParams.banben_Array = new[] { "1.0.3" };
            Program.appInfo.dic1.Clear();
            File.Delete(Path.Combine(Application.StartupPath, "config.ini"));
            return Show();
        }

        /// <summary>A new main window, shown with the settings as they stand, its FormClosed handler unhooked.</summary>
        public static Fm_Caiji Show()
        {
            Fm_Caiji fm = new Fm_Caiji();
            Unhook(fm);
            fm.Show();
            Application.DoEvents();
            return fm;
        }

        public static void Unhook(Fm_Caiji fm)
        {
            fm.FormClosed -= (FormClosedEventHandler)Delegate.CreateDelegate(typeof(FormClosedEventHandler), fm, "Fm_Caiji_FormClosed");
        }

        /// <summary>
        /// Fills the form's boxes as a user would, from "name=value;name=value": "1" ticks a check
        /// or radio box, a number picks a drop-down entry, anything else is typed.
        /// </summary>
        public static void Fill(Fm_Caiji fm, string boxes)
        {
            foreach (string[] box in boxes.Split(';').Select(b => b.Split('=')))
            {
                Control control = Get<Control>(fm, box[0]);
                if (control is CheckBox) ((CheckBox)control).Checked = box[1] == "1";
                else if (control is RadioButton) ((RadioButton)control).Checked = box[1] == "1";
                else if (control is ComboBox) ((ComboBox)control).SelectedIndex = int.Parse(box[1]);
                else control.Text = box[1];
            }
        }

        public static T Get<T>(object target, string name)
        {
            for (Type type = target.GetType(); type != null; type = type.BaseType)
            {
                FieldInfo field = type.GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
                if (field != null) return (T)field.GetValue(target);
            }
            throw new MissingFieldException(name);
        }

        public static void Set(object target, string name, object value)
        {
            target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);
        }

        public static object Call(object target, string name, params object[] args)
        {
            Type type = target as Type ?? target.GetType();
            MethodInfo method = type.GetMethods(BindingFlags.Instance | BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public)
                .First(m => m.Name == name && m.GetParameters().Length == args.Length);
            return method.Invoke(target is Type ? null : target, args);
        }

        /// <summary>Runs a handler as the control wired to it would.</summary>
        public static void Click(object form, string handler)
        {
            Call(form, handler, form, EventArgs.Empty);
        }

        /// <summary>Waits until the form's worker thread (field th) has ended.</summary>
        public static void WaitForWorker(Fm_Caiji fm)
        {
            WaitFor(() => Get<Thread>(fm, "th") != null);
            WaitFor(() => !Get<Thread>(fm, "th").IsAlive);
            Application.DoEvents();
        }

        /// <summary>
        /// Presses a stop button as soon as the running worker has listed its first row: the press
        /// is queued on the form's thread behind that row, as a user's click would be.
        /// </summary>
        public static void StopAtFirstRow(Fm_Caiji fm, ListView list, string handler)
        {
            Thread watcher = new Thread(() =>
            {
                while (list.Items.Count == 0) Thread.Sleep(1);
                fm.BeginInvoke(new Action(() => Click(fm, handler)));
            });
            watcher.Start();
            WaitForWorker(fm);
            watcher.Join();
        }

        public static string[] Column(ListView list, int column)
        {
            return list.Items.Cast<ListViewItem>().Select(i => i.SubItems[column].Text).ToArray();
        }

        /// <summary>The usage meter's total for the current user token.</summary>
        public static int Meter()
        {
            return PddCaiji.common.Helper.GetFuwuqiNum(0);
        }

        public static string HostLog()
        {
            string path = Environment.GetEnvironmentVariable("STUBS_LOG");
            return File.Exists(path) ? File.ReadAllText(path) : "";
        }

        /// <summary>The folder 打开保存位置 opens and save-to-file writes in.</summary>
        public static string ExportFolder
        {
            get { return Path.Combine(Application.StartupPath, "导出文件"); }
        }

        public static string Www
        {
            get { return Environment.GetEnvironmentVariable("STANDIN_WWW"); }
        }

        public static string TempFile(string name)
        {
            string dir = Path.Combine(Path.GetTempPath(), "pdd-tests-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            return Path.Combine(dir, name);
        }
    }
}
