/*
 * Runs the program's entry point in process and checks what a launch leaves behind, then exercises
 * the update path and the string helpers it relies on. Main invokes the private Program.Main by
 * reflection and hooks Application.Idle, so a handler can inspect the window once the message loop
 * is running and then close it. The update test edits the served version page under Ui.Www, points
 * the current directory at a temp folder, and restores both in finally.
 */
using Ionic.Zip;
using PddCaiji.common;
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

namespace PddCaiji.Tests
{
    /// <summary>The launch through Program.Main and the update it may lead to.</summary>
    public class LaunchTests
    {
        /// <summary>Runs Program.Main with the arguments, calling idle whenever its message loop is idle.</summary>
        static void Main(EventHandler idle, params string[] args)
        {
            // args_list is static, so it is emptied before each launch to keep an earlier launch's
            // arguments out.
            Program.args_list.Clear();
            Application.Idle += idle;
            try
            {
                typeof(Program).GetMethod("Main", BindingFlags.Static | BindingFlags.NonPublic).Invoke(null, new object[] { args });
            }
            finally
            {
                // Unsubscribed in finally so the idle handler never outlives its test, even when
                // Main throws. Reflection wraps such a throw in TargetInvocationException.
                Application.Idle -= idle;
            }
        }

        [Fact]
        public void Launch_SavesSettingsAndOpensWindowTitledWithServedVersion()
        {
            Helper.SaveValue("tb_yongjin1", "7");
            string links = Path.Combine(Application.StartupPath, "商品链接保存到本地.txt");
            File.Delete(links);
            string title = null, restored = null;
            EventHandler idle = (s, e) =>
            {
                Fm_Caiji fm = Application.OpenForms.OfType<Fm_Caiji>().FirstOrDefault();
                // The null title check makes the handler act only once, on the first idle after
                // the window becomes visible.
                if (fm != null && fm.Visible && title == null)
                {
                    title = fm.Text;
                    restored = Ui.Get<TextBox>(fm, "tb_yongjin1").Text;
                    Ui.Unhook(fm);
                    fm.Close();
                }
            };
            // Eight arguments; the test below shows that five are refused. The tb_yongjin1 value
            // saved before launch must reappear in its box.
            Main(idle, "launcher", "27", "1", "1", "token-launch", "1900000000", "1800000000", "0");
            Assert.Equal("拼多多采集店铺链接 V1.0.3", title);
            Assert.Equal("7", restored);
            Assert.True(File.Exists(links));
            AppInfo saved = AppInfo.Load();
            Assert.Equal("1.0.3", saved.dic1["version"]);
            Assert.Equal("2", saved.dic1["BaoYouType"]);
            Assert.True(saved.dic1.ContainsKey("yearVip"));
            Assert.Equal("1", Program.sy_state);
        }

        [Fact]
        public void Launch_WithFewerThanEightArguments_ShowsErrorAndNoWindow()
        {
            int before = Ui.Messages.Count;
            bool opened = false;
            // The handler ORs in each sighting, so one idle with the window open is enough to fail
            // the check. Exactly one new message is expected.
            Main((s, e) => opened |= Application.OpenForms.OfType<Fm_Caiji>().Any(), "launcher", "27", "1", "1", "token");
            Assert.False(opened);
            Assert.Equal(before + 1, Ui.Messages.Count);
        }

        [Theory]
        [InlineData("0", "app/zujian/m_update27.zip")]
        [InlineData("1", "oss/m_update27.zip")]
        public void Update_NewerServedVersion_DownloadsZipAndUnpacksIt(string downloadType, string zipPath)
        {
            string banben = Path.Combine(Ui.Www, "app", "banben.php");
            string original = File.ReadAllText(banben);
            string[] fields = original.Split('|');
            // Bumping the served version above the saved 1.0.3 makes the update run. Field 21
            // picks the download type, and field 22 carries a link ending in the end marker.
            fields[0] = fields[0].Replace("1.0.3", "1.0.4");
            fields[21] = downloadType;
            fields[22] = "http://www.update-host.example/oss/m_update27.zip===PddShopIdCaiJiEnd";
            string zip = Path.Combine(Ui.Www, zipPath);
            Directory.CreateDirectory(Path.GetDirectoryName(zip));
            using (ZipFile file = new ZipFile())
            {
                file.AddEntry("update.txt", "type " + downloadType);
                file.Save(zip);
            }
            string folder = Path.GetDirectoryName(Ui.TempFile("update.txt"));
            string cwd = Environment.CurrentDirectory;
            try
            {
                File.WriteAllText(banben, string.Join("|", fields));
                Helper.SaveValue("version", "1.0.3");
                // The zip is unpacked into the current directory, so it is pointed at the temp
                // folder where update.txt is then read.
                Environment.CurrentDirectory = folder;
                Helper.ShiFouGengXin();
            }
            finally
            {
                Environment.CurrentDirectory = cwd;
                File.WriteAllText(banben, original);
                File.Delete(zip);
            }
            Assert.Equal("type " + downloadType, File.ReadAllText(Path.Combine(folder, "update.txt")));
            Assert.Contains(Ui.Messages, m => m.Contains("即将升级到最新版"));
            Assert.Equal("升级完成", Ui.LastMessage());
        }

        [Fact]
        public void Update_FailedDownload_ShowsItsErrorAndCloses()
        {
            string file = Ui.TempFile("m_update27.zip");
            Down_Fm w = new Down_Fm();
            w.Url = "http://www.update-host.example/app/zujian/m_update99.zip";
            w.SavePath = Path.GetDirectoryName(file);
            w.FileName = "m_update27.zip";
            w.Rj_id = "27";
            // Requests a zip that is not served. The window reports 下载失败： and disposes itself,
            // which lets Application.Run return.
            Application.Run(w);
            Assert.StartsWith("下载失败：", Ui.LastMessage());
            Assert.True(w.IsDisposed);
        }

        /// <summary>
        /// Compared as numbers part by part: 1.0.10 is newer than 1.0.9 because 10 &gt; 9, though
        /// "10" sorts before "9" as text. An equal or empty served version is never newer.
        /// </summary>
        [Theory]
        [InlineData("1.0.3", "1.0.4", true)]
        [InlineData("1.0.9", "1.0.10", true)]
        [InlineData("1.2.0", "1.1.9", false)]
        [InlineData("1.0.3", "1.0.3", false)]
        [InlineData("1.0.3", "", false)]
        public void VersionCompare_IsNumericPartByPart(string old, string served, bool newer)
        {
            Assert.Equal(newer, Ui.Call(typeof(Helper), "banBenBijiao", old, served));
        }

        [Fact]
        public void Markers_CutTheServedFieldsOut()
        {
            string page = "<html> PddShopIdCaiJiStart=== 1.0.3|27 ===PddShopIdCaiJiEnd </html>";
            // Returns the text between the markers, with the flags 1 and 0 trimming the spaces;
            // flags 1 and 2 add the given "[" and "]" around it. A page without the markers yields
            // "".
            Assert.Equal("1.0.3|27", Helper.GetZhongjianStr(page, "PddShopIdCaiJiStart===", "===PddShopIdCaiJiEnd", "", "", 1, 0));
            Assert.Equal("[1.0.3|27]", Helper.GetZhongjianStr(page, "PddShopIdCaiJiStart===", "===PddShopIdCaiJiEnd", "[", "]", 1, 2));
            Assert.Equal("", Helper.GetZhongjianStr("404 not found", "PddShopIdCaiJiStart===", "===PddShopIdCaiJiEnd", "", "", 1, 1));
            string rows = "<tr>a</tr><tr> b </tr><tr>c</tr>";
            // Finds every match between the tags. The second call takes at most two matches, trims
            // them and prefixes each with "#", so " b " becomes "#b".
            Assert.Equal(new[] { "a", " b ", "c" }, Helper.str_FindStr(rows, "<tr>", "</tr>", 0, true, false, false, "", "", "", ""));
            Assert.Equal(new[] { "#a", "#b" }, Helper.str_FindStr(rows, "<tr>", "</tr>", 2, true, true, true, "#", "", "", ""));
        }
    }
}
