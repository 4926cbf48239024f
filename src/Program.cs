/*
 * Startup entry point. It keeps the command-line arguments, makes sure a local link file exists
 * and sets a default shipping-type setting. When arguments are passed it reads status fields from
 * fixed positions, stores the current version and hands off to Helper.ShiFouGengXin, which runs
 * either the updater form or the main form. With no arguments Main returns without opening any
 * window.
 */
using PddCaiji.common;
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;

namespace PddCaiji
{
    static class Program
    {
        /// <summary>
        /// Loaded in the static initializer, before Main runs; Helper.GetValue and Helper.SaveValue
        /// read and write its dic1 dictionary.
        /// </summary>
        public static AppInfo appInfo = AppInfo.Load();//设置共享参数
        public static List<string> args_list = new List<string>();
        public static string yearVip = "";
        public static string sy_state = "";
        public static string Expiration = "";
        public static string Servertime = "";
        public static string UserToken = "";
        public static string softid="";
        public static string Tpbs = "";

        [STAThread]
        static void Main(string[] args)
        {
            args_list.AddRange(args);
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);

            string url = Application.StartupPath + "\\商品链接保存到本地.txt";
            if (!File.Exists(url))
            {
                File.Create(url).Dispose();
            }

            string machinecode = Helper.GetRandomString(32, false, true, true, false, "");
            if (string.IsNullOrEmpty(Helper.GetValue("BaoYouType")))
            {
                Helper.SaveValue("BaoYouType", "2");
            }

            try
            {

                // Indexes 3 to 7 are read below, so at least eight arguments are needed; fewer
                // throw IndexOutOfRangeException, the catch shows its message and no form opens.
                if (args.Length!=0)
                {

                    if (args[3]=="1")
                    {
                        sy_state = "1";
                    }
                    else
                    {
                        sy_state = "0";
                    }
                    UserToken = args[4];
                    Expiration = args[5];
                    Servertime = args[6];
                    if (args[7]=="1")
                    {
                        Tpbs = "1";
                    }

                    Helper.SaveValue("yearVip", yearVip);
                    string version = "1.0.3";
                    // Saved before the update check because banBenBijiao compares the stored
                    // "version" value with the server's version.
                    Helper.SaveValue("version", version);
                    Helper.ShiFouGengXin();
                }
            }
            catch (Exception ex) { MessageBox.Show(ex.Message); }
        }
    }
}
