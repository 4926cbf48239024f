/*
 * Static utilities for the app: cutting text between markers, a version check that picks the
 * updater or the main form, settings kept in Program.appInfo, process and browser launching,
 * dial-up entry listing through rasapi32, text encoding conversions and HTTP calls whose replies
 * are parsed with Newtonsoft.Json or LitJson. Settings go through GetValue and SaveValue, and
 * SaveValue writes the settings store after every change. ShiFouGengXin relies on the "version"
 * value written in Program.Main and on GetZhongjianStr to pull the version record out of the
 * server reply.
 */
using Microsoft.Win32;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using System.Web;
using System.Windows.Forms;
using TbTmCaiji.Model;
using TianMaoTaoBao_WholePage;
using Wininet86Helper;
namespace PddCaiji.common
{
    public class Helper
    {

        //切割字符串
        public static string split_str1 = "*M*-*FG2*";
        /// <summary>
        /// Same values as the separators declared on Fm_Caiji; keep the two pairs identical.
        /// </summary>
        public static string split_str2 = "*M*-*FG3*";

        //拨号连接头
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
        public struct RasEntryName
        {
            /// <summary>
            /// Must be set to Marshal.SizeOf of this struct before calling RasEnumEntries, which
            /// uses it to check the structure layout.
            /// </summary>
            public int dwSize;

            /// <summary>
            /// 257 is the RAS maximum entry-name length of 256 plus a terminating character, held
            /// inline in the struct.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 257)]

            public string szEntryName;
        }

        /// <summary>
        /// lpcb is an in/out size in bytes and lpcEntries receives the number of phone-book
        /// entries, which GetAllAdslName uses to size a second call.
        /// </summary>
        [DllImport("rasapi32.dll", CharSet = CharSet.Auto)]
        public static extern uint RasEnumEntries(string reserved, string lpszPhonebook, [In][Out] RasEntryName[] lprasentryname, ref int lpcb, out int lpcEntries);

        /// <summary>
        /// 特殊字符串切割
        /// </summary>
        /// <param name="str"></param>
        /// <param name="patternstr"></param>
        /// <param name="IsRemoveEmpty"></param>
        /// <returns></returns>
        public static string[] splitSpecial(string str, string patternstr, bool IsRemoveEmpty)
        {
            // Example: "aXXbXX" split on "XX" gives ["a","b",""] normally and ["a","b"] with
            // IsRemoveEmpty; a null str throws NullReferenceException.
            string[] strArrayResult = null;
            if (IsRemoveEmpty)
                strArrayResult = str.Split(new string[] { patternstr }, StringSplitOptions.RemoveEmptyEntries);
            else
                strArrayResult = str.Split(new string[] { patternstr }, StringSplitOptions.None);

            return strArrayResult;
        }

        //更新版本_检测是否需要更新
        public static void ShiFouGengXin()
        {
            // The second address is tried only when the first request returns null or an empty
            // string.
            string url = "http://www.update-host.example/app/banben.php";
            string url2 = "http://203.0.113.17/app/banben.php";
            string html = HttpHelper.HttpGet(url, "", "gbk");
            if (string.IsNullOrEmpty(html))
            {
                html = HttpHelper.HttpGet(url2, "gbk");
            }
            // Takes the text between the first start marker and the next end marker, untrimmed
            // (DelState 1); if the start marker is missing the result is empty, the "|" check
            // fails and neither form is started.
            string htmltxt = GetZhongjianStr(html, "PddShopIdCaiJiStart===", "===PddShopIdCaiJiEnd", "", "", 1, 1);
            if (htmltxt.Contains("|"))
            {
                // The record is pipe-separated and indexes up to 22 are read, so it needs at least
                // 23 fields; fewer throw IndexOutOfRangeException to the caller's catch.
                string[] str2_array = htmltxt.Split('|');

                GlobalParams.banben_Array = str2_array;
                GlobalParams.NotifyNo = str2_array[14];

                string newVersion = str2_array[0];
                string rj_id = str2_array[1];
                string wg_version = str2_array[6];
                string download_type = str2_array[21];

                string oss_download_url = str2_array[22];
                string down_url = "";
                // Type "0" builds the link from fields 2 and 3 plus a fixed path containing rj_id,
                // type "1" uses field 22 as is, and any other value leaves down_url empty.
                if (download_type == "0")
                {
                    down_url = str2_array[2] + str2_array[3] + "zujian/m_update" + str2_array[1] + ".zip";
                }
                else if (download_type == "1")
                {
                    down_url = oss_download_url;
                }
                string baocun_lujing = Directory.GetCurrentDirectory();


                // Application.Run blocks until the chosen form closes, so exactly one of the two
                // forms runs on this path; the updater runs only when the stored version is older.
                if (banBenBijiao(Helper.GetValue("version"), newVersion))
                {
                    MessageBox.Show("即将升级到最新版，升级后请重新点击\"拼多多店铺采集\"按钮\r\n");
                    string file_Name = Path.GetFileName(down_url);
                    Down_Fm w = new Down_Fm();
                    w.StartPosition = FormStartPosition.CenterScreen;
                    w.Url = down_url;
                    w.SavePath = baocun_lujing;
                    w.FileName = file_Name;
                    w.Rj_id = rj_id;
                    Application.Run(w);
                }
                else
                {
                    Fm_Caiji fm = new Fm_Caiji();
                    fm.StartPosition = FormStartPosition.CenterScreen;
                    Application.Run(fm);
                }
            }
        }

        //版本比较
        private static bool banBenBijiao(string old_v, string new_v)
        {
            // Compares the first three dot-separated parts as integers, so "1.0.3" versus "1.0.10"
            // gives true (3 < 10) where a text compare would not. Equal versions, an empty input,
            // fewer than three parts or a non-numeric part all end as false, the last two through
            // the catch; parts after the third are ignored.
            bool rst = false;
            try
            {
                if (!string.IsNullOrEmpty(old_v) & !string.IsNullOrEmpty(new_v))
                {
                    string[] oldV_array = old_v.Split('.');
                    string[] newV_array = new_v.Split('.');
                    if (Convert.ToInt32(oldV_array[0]) < Convert.ToInt32(newV_array[0]))
                    {
                        rst = true;
                    }
                    else if (Convert.ToInt32(oldV_array[0]) > Convert.ToInt32(newV_array[0]))
                    {
                        rst = false;
                    }
                    else
                    {
                        if (Convert.ToInt32(oldV_array[1]) < Convert.ToInt32(newV_array[1]))
                        {
                            rst = true;
                        }
                        else if (Convert.ToInt32(oldV_array[1]) > Convert.ToInt32(newV_array[1]))
                        {
                            rst = false;
                        }
                        else
                        {
                            if (Convert.ToInt32(oldV_array[2]) < Convert.ToInt32(newV_array[2]))
                            {
                                rst = true;
                            }
                            else if (Convert.ToInt32(oldV_array[2]) > Convert.ToInt32(newV_array[2]))
                            {
                                rst = false;
                            }
                            else
                            {
                                rst = false;
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
                rst = false;
            }

            return rst;
        }

        //文本框只能输入数字和小数点
        public static void txtInputNum(KeyPressEventArgs e, Control c)
        {
            // Rejects any key other than a digit, backspace (code 8) or '.'.
            if ((e.KeyChar < '0' || e.KeyChar > '9') && (e.KeyChar != 8) && (e.KeyChar != '.')) e.Handled = true;
            // A '.' is refused on an empty box; otherwise it is refused only when the current text
            // parses as a number but the text with '.' appended does not, e.g. "1.5" becomes
            // "1.5.". The check always appends at the end, whatever the caret position, and the
            // cast throws InvalidCastException if c is not a TextBox.
            if (e.KeyChar == '.')
            {
                TextBox txtb = (TextBox)c;
                if (!(txtb.Text.Length > 0)) e.Handled = true;
                else
                {
                    float ft, ft2;
                    bool bo = false;
                    bool bo2 = false;
                    bo = float.TryParse(txtb.Text, out ft2);
                    bo2 = float.TryParse(txtb.Text + e.KeyChar.ToString(), out ft);
                    if (bo2 == false)
                    {
                        if (bo == true) e.Handled = true;
                        else e.Handled = false;
                    }
                }

            }

        }

        /// <summary>
        /// 打开默认浏览器
        /// </summary>
        /// <param name="url">网址</param>
        public static void Open_Moren_url(string url)
        {

            RegistryKey key;
            try
            {
                // Reads the default command registered for the http class; a missing key, a short
                // value or a failed start all drop into the catch, which falls back to StartProc.
                key = Registry.ClassesRoot.OpenSubKey(@"http\shell\open\command\");
                var s = key.GetValue("").ToString();
                // Drops the last 8 characters of the registered command and passes the url as the
                // argument.
                Process.Start(s.Substring(0, s.Length - 8), url);
            }
            catch (Exception)
            {
                StartProc(url, "");
            }
        }

        //打开浏览器
        public static void StartProc(string ProcName, string args)
        {
            ProcessStartInfo proc = new ProcessStartInfo();
            proc.FileName = ProcName;
            proc.Arguments = args;

            try
            {
                // On .NET Framework UseShellExecute defaults to true, so a url passed as FileName
                // is opened by its registered handler; only Win32Exception is swallowed, other
                // exceptions reach the caller.
                Process p = Process.Start(proc);
            }
            catch (System.ComponentModel.Win32Exception)
            {
            }
        }


        /// <summary>
        /// 获取所有adsl宽带名称
        /// </summary>
        /// <returns></returns>
        public static List<string> GetAllAdslName()
        {

            var aPhoneBook = new List<string>();

            int lpcb = 1;
            int size = 0;
            int lpcEntries = 0;
            RasEntryName[] rasEntryNames = null;

            //获取输出Buffer的大小
            size = Marshal.SizeOf(typeof(RasEntryName));
            // The first call uses a one-element buffer; lpcb is in bytes, so it starts as one
            // struct size.
            lpcb = lpcb * size;
            rasEntryNames = new RasEntryName[1];
            rasEntryNames[0].dwSize = size;

            uint retValue = RasEnumEntries(null, null, rasEntryNames, ref lpcb, out lpcEntries);

            // When more entries exist, the first call reports their count, so the buffer is
            // reallocated with dwSize set in every element and the call repeated. With exactly one
            // entry the first buffer already holds it, and with none an empty list is returned.
            if (lpcEntries > 1)
            {
                rasEntryNames = new RasEntryName[lpcEntries];
                for (int i = 0; i < rasEntryNames.Length; i++)
                {
                    rasEntryNames[i].dwSize = size;
                }
                retValue = RasEnumEntries(null, null, rasEntryNames, ref lpcb, out lpcEntries);
            }

            if (lpcEntries > 0)
            {
                for (int i = 0; i < rasEntryNames.Length; i++)
                {
                    aPhoneBook.Add(rasEntryNames[i].szEntryName);
                }
            }

            return aPhoneBook;
        }

        /// <summary>
        /// 写入文本文件
        /// </summary>
        /// <param name="str"></param>
        /// <param name="type"></param>
        public static void Write_txt(string url, string str, int type)
        {

            try
            {

                // The file is created if missing; type 0 overwrites it through StreamWriter, any
                // other type appends. Errors are shown in a message box and not thrown.
                if (!File.Exists(url))
                {
                    File.Create(url).Dispose();
                }

                StreamWriter sw = null;
                if (type == 0)
                {
                    sw = new StreamWriter(url);
                }
                else
                {
                    sw = File.AppendText(url);
                }

                sw.Write(str);
                sw.Close();
                sw.Dispose();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }


        /// <summary>
        /// 获取服务器中库已经采集和已下载的数量
        /// </summary>
        /// <param name="type">1京东，2淘宝</param>
        public static int GetFuwuqiNum(int type)
        {
            int goodsNum = 0;
            string url = "http://data.update-host.example/app/gengxin2.php";
            // Sends a fixed appid of 27 and the type in the goodsNum field. The JSON reply is
            // deserialized; a non-JSON reply throws JsonReaderException to the caller, and an
            // empty one yields null and a NullReferenceException on the next line.
            string postdata = "gxtype=2&usertoken=" + Program.UserToken + "&appid=" + 27 + "&goodsNum=" + type + "&submit=1&bddata=1";
            string htmlback = HttpHelper.HttpPost(url, postdata, "utf-8");
            PddCaiji.Model.Post_numModel mode = JsonConvert.DeserializeObject<PddCaiji.Model.Post_numModel>(htmlback);
            goodsNum = mode.goodsNum;
            return goodsNum;
        }

        /// <summary>
        /// 检查系统是否存在正在运行的进程(按进程名称检查)
        /// </summary>
        /// <param name="processName">进程名称</param>
        /// <returns></returns>
        public static bool judgeJc(string processName)
        {
            bool isClaimFast = false;
            Process[] processlist = Process.GetProcesses();
            foreach (Process process in processlist)
            {
                // ProcessName excludes the ".exe" extension and the match is case-sensitive; the
                // loop does not stop early, but the result is true if any process matches.
                if (process.ProcessName == processName)
                {
                    isClaimFast = true;
                }
            }
            return isClaimFast;
        }


        //结束进程
        public static void KillProcess(string processName)
        {

            System.Diagnostics.Process[] processes = System.Diagnostics.Process.GetProcesses();
            foreach (System.Diagnostics.Process p in processes)
            {
                if (p.ProcessName == processName)
                {
                    // Kills every process with that name; a Kill that fails (access denied or
                    // process already gone) throws and stops the loop.
                    p.Kill();
                }
            }
        }

        //结束自身进程
        public static void KillProcessZishen()
        {

            System.Diagnostics.Process[] processes = System.Diagnostics.Process.GetProcesses();
            foreach (System.Diagnostics.Process p in processes)
            {
                // Only the current process matches its own id, so this terminates the running
                // application.
                if (p.Id == Process.GetCurrentProcess().Id)
                {
                    p.Kill();
                }
            }
        }


        //获取随机字符串
        public static string GetRandomString(int length, bool useNum, bool useLow, bool useUpp, bool useSpe,
        string custom)
        {
            byte[] b = new byte[4];
            // System.Random is seeded from four cryptographic random bytes, so two calls in the
            // same clock tick still give different sequences; the characters themselves come from
            // Random.
            new RNGCryptoServiceProvider().GetBytes(b);
            Random r = new Random(BitConverter.ToInt32(b, 0));
            // custom is placed at the front of the character pool, and a character that appears in
            // the pool more than once is picked more often. An empty pool makes Substring throw
            // ArgumentOutOfRangeException, and length 0 returns null because s starts as null.
            string s = null, str = custom;
            if (useNum == true) { str += "0123456789"; }
            if (useLow == true) { str += "abcdefghijklmnopqrstuvwxyz"; }
            if (useUpp == true) { str += "ABCDEFGHIJKLMNOPQRSTUVWXYZ"; }
            if (useSpe == true) { str += "!\"#$%&'()*+,-./:;<=>?@[\\]^_`{|}~"; }
            for (int i = 0; i < length; i++)
            {
                s += str.Substring(r.Next(0, str.Length), 1);
            }
            return s;
        }

        //URl字符串转UTF8_拼多多等淘宝专用
        public static string UrlEncode(string str)
        {
            var sb = new StringBuilder();
            for (int i = 0; i < str.Length; i++)
            {
                char cc = str[i];
                // Each character is encoded on its own; characters HttpUtility leaves as one
                // character stay unchanged, others take upper-case hex, e.g. "中" becomes
                // "%E4%B8%AD". A space encodes to "+", which is one character long, so the
                // original space is kept as is.
                if (HttpUtility.UrlEncode(cc.ToString()).Length > 1)
                {
                    sb.Append(HttpUtility.UrlEncode(cc.ToString()).ToUpper());
                }
                else
                {
                    sb.Append(cc);
                }
            }
            return sb.ToString();
        }

        //获取时间戳
        public static string GetTimeStamp()
        {
            // Seconds elapsed since 1970-01-01 08:00 in local time, which equals Unix time only
            // when the machine runs at UTC+8; Convert.ToInt64 rounds the fractional seconds.
            return Convert.ToInt64((DateTime.Now - new DateTime(1970, 1, 1, 8, 0, 0, 0)).TotalSeconds).ToString();
        }

        /// <summary>
        /// 正则表达式获取源码中某区域的字符串,没指定参数返回空List
        /// </summary>
        /// <param name="str">源字符串</param>
        /// <param name="beginStr">要查找的起始字符串</param>
        /// <param name="endStr">要查找的结束字符串</param>
        /// <param name="ReturnCount">返回结果个数 0为不限制不限制个数</param>
        /// <param name="isAll">1为重复获取 0为只取一次</param>
        ///  <param name="isLTrim">1存储后去除空格 0为保持不变</param>
        /// <param name="isRTrim">1为存储后块尾去除空格 0为保持不变</param>
        /// <param name="addLStr">每个查找到内容之前加上的字符串</param>
        /// <param name="addRStr">每个查找到内容之后加上的字符串</param>
        /// <param name="oldStr">被替换的字符串</param>
        /// <param name="newStr">替换为该字符串</param>
        /// <returns></returns>
        public static List<string> str_FindStr(string str, string beginStr, string endStr, int ReturnCount, bool isAll, bool isLTrim, bool isRTrim, string addLStr, string addRStr, string oldStr, string newStr)
        {
            // beginIndex starts at -1 so the first increment searches from 0. With isAll, each
            // later search starts one character after the previous match's content start, so
            // matches may overlap; otherwise it resumes after the previous end marker. Example
            // with isAll false: "<a>1</a><a>2</a>" between "<a>" and "</a>" gives "1", then "2",
            // then stops when no further start marker is found. ReturnCount 0 means no limit.
            int beginIndex = -1;   //双start
            int endIndex = 0;      //单end
            bool isOnce = true;
            List<string> ls = new List<string>();
            do
            {
                if (isAll || isOnce)
                {
                    beginIndex++;
                }
                else
                {
                    beginIndex = endIndex + endStr.Length;
                }
                isOnce = false;
                beginIndex = str.IndexOf(beginStr, beginIndex);
                if (beginIndex == -1) return ls;
                beginIndex += beginStr.Length;
                endIndex = str.IndexOf(endStr, beginIndex);
                if (endIndex >= beginIndex)
                {
                    string Tmpstr = str.Substring(beginIndex, endIndex - beginIndex);
                    if (isLTrim) Tmpstr = Tmpstr.TrimStart(" ".ToCharArray());
                    if (isRTrim) Tmpstr = Tmpstr.TrimEnd(" ".ToCharArray());
                    // Guarded because String.Replace throws on an empty oldValue.
                    if (oldStr != "") Tmpstr = Tmpstr.Replace(oldStr, newStr);
                    Tmpstr = addLStr + Tmpstr;
                    Tmpstr += addRStr;
                    ls.Add(Tmpstr);
                    if (ReturnCount > 0 && ls.Count >= ReturnCount) return ls;
                }
            } while (endIndex > beginIndex);
            return ls;
        }


        /// <summary>
        /// gb2312转utf8
        /// </summary>
        /// <param name="text">gb2312字符串</param>
        public static string gb2312_utf8(string text)
        {
            //声明字符集   
            Encoding utf8, gb2312;
            //gb2312   
            gb2312 = Encoding.GetEncoding("gb2312");
            //utf8   
            utf8 = Encoding.GetEncoding("utf-8");
            // The text goes to GB2312 bytes, is converted and is decoded again, so characters
            // GB2312 can represent come back unchanged and others become '?'.
            byte[] gb = gb2312.GetBytes(text);
            gb = Encoding.Convert(gb2312, utf8, gb);
            return utf8.GetString(gb);
        }

        /// <summary>
        /// utf8转gb2312
        /// </summary>
        /// <param name="text">utf8字符串</param>
        public static string utf8_gb2312(string text)
        {
            byte[] utf;
            utf = Encoding.GetEncoding("UTF-8").GetBytes(text);
            // Same effect in the other direction: characters outside GB2312 become '?' after the
            // conversion and decode.
            utf = Encoding.Convert(Encoding.GetEncoding("UTF-8"), Encoding.GetEncoding("GB2312"), utf);
            return Encoding.GetEncoding("GB2312").GetString(utf);
        }

        /// <summary>
        /// 去除10位数‘0000’开头的字符串
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public static string RemoveNumber(string key)
        {
            // Removes each "0000" followed by 1 to 13 digits (greedy), then all spaces, CR and LF.
            // Example: "abc 00001234\r\n" becomes "abc"; with 16 digits after "0000", the last 3
            // digits remain.
            string str = Regex.Replace(key, @"0000\d{1,13}", "").Replace(" ", "").Replace("\r", "").Replace("\n", "");
            return str;
        }

        /// <summary>
        /// 获取源码中间字符串
        /// </summary>
        /// <param name="str_totalTxt">总源码</param>
        /// <param name="str_leftTxt">左边字符串</param>
        /// <param name="str_rightTxt">右边字符串</param>
        /// <param name="str_frontTxt">返回字符前字符串</param>
        /// <param name="str_afterTxt">返回字符后字符串</param>
        /// <param name="DaoChaState">0:从后往前,1:从前往后</param>
        /// <param name="DelState">0  去除首尾空格，2：去除空格</param>
        /// <returns></returns>
        public static string GetZhongjianStr(string str_totalTxt, string str_leftTxt, string str_rightTxt, string str_frontTxt, string str_afterTxt, int DaoChaState, int DelState)
        {
            string str = "";
            if (DaoChaState == 0)
            {
                // DaoChaState 0 uses the last left marker, any other value the first; the right
                // marker is searched for only after it. Example: "a[1]b[2]" between "[" and "]"
                // gives "2" for 0 and "1" for 1. A missing left marker returns "" without the
                // front and after text, while a missing right marker makes the length negative and
                // Substring throws ArgumentOutOfRangeException.
                int lastLeft = str_totalTxt.LastIndexOf(str_leftTxt);//最后出现左边文本位置

                if (lastLeft >= 0)
                {
                    int lastRight = str_totalTxt.IndexOf(str_rightTxt, lastLeft + str_leftTxt.Length);//最后出现左边文本之后的右边文本位置
                    str = str_totalTxt.Substring(lastLeft + str_leftTxt.Length, lastRight - lastLeft - str_leftTxt.Length);
                    str = str_frontTxt + str + str_afterTxt;
                }
            }
            else
            {
                int lastLeft = str_totalTxt.IndexOf(str_leftTxt);//首次出现左边文本位置
                if (lastLeft >= 0)
                {
                    int lastRight = str_totalTxt.IndexOf(str_rightTxt, lastLeft + str_leftTxt.Length);//左边文本之后首次出现的右边文本位置
                    str = str_totalTxt.Substring(lastLeft + str_leftTxt.Length, lastRight - lastLeft - str_leftTxt.Length);
                    str = str_frontTxt + str + str_afterTxt;
                }
            }
            // Applied after the front and after text are added: 0 trims the ends, 2 removes every
            // space, and any other value (such as the 1 used by ShiFouGengXin) leaves the text
            // unchanged.
            if (DelState == 0)
            {
                str = str.Trim();
            }
            else if (DelState == 2)
            {
                str = str.Replace(" ", "");
            }

            return str;
        }

        /// <summary>
        /// 获取光芒云token
        /// </summary>
        /// <param name="datatype">1.京东（lmjdtpl.php），2淘宝（lmttep.php），3.拼多多（lmpddtpl.php）</param>
        /// <returns></returns>
        public static string GetTokenAndCookie(string datatype)
        {
            string token = "";
            string url = Program.args_list[5];
            // Concatenation binds before ??, and string concatenation treats null as empty, so a
            // null datatype only adds nothing after "&datatype=".
            string postdata = Program.args_list[6] + "&datatype=" + datatype ?? "";
            string html = HttpHelper.HttpPost(url, postdata, "gbk");
            html = html.Replace("\\r\\n", "");
            GetToken_model gettoken = JsonConvert.DeserializeObject<GetToken_model>(html);
            // The token is returned only when the reply's state is "1"; otherwise the result is
            // "".
            if (gettoken.state == "1")
            {
                token = gettoken.data;
            }
            return token;
        }

        /// <summary>
        /// 获取店铺域名
        /// </summary>
        /// <param name="dp_id"></param>
        /// <param name="csfs_token"></param>
        /// <param name="cookie_ms"></param>
        /// <param name="source_s">1是京东，2天猫，3拼多多</param>
        /// <returns></returns>
        public static string GetDominStr(string dp_id, string csfs_token, string cookie_ms, string source_s, ref string dpName_s)
        {
            string dominStr = "";
            string url = "http://ware.124zhe.com/supply/supply/fetchShopCateInfo";
            string postdata = "shopUrl=" + HttpUtility.UrlEncode(dp_id) + "&search=y&sourceCode=" + source_s + "&isFastMode=1";
            string referer1 = "http://ware.124zhe.com/supply/supply/shop";
            string cookie = cookie_ms.Replace(" ", "");

            Dictionary<string, string> dic = new Dictionary<string, string>();
            dic.Add("X-CSRF-Token", csfs_token);
            dic.Add("X-Requested-With", "XMLHttpRequest");
            string html = HttpHelper.HttpPost(url, postdata, "gbk", cookie, referer1, "ware.124zhe.com", dic);
            // A reply containing any of these login or failure markers, or one that fails JSON
            // parsing, returns the same "cookie失效" text, which callers can compare against.
            // dpName_s is changed only on a successful parse.
            if (html.Contains("京东授权服务") || html.Contains("fail") || html.Contains("京东安全登录") || html.Contains("NotLogin"))
            {
                dominStr = "cookie失效";
            }
            else
            {
                try
                {
                    Model_domin.Rootobject rootobject = JsonConvert.DeserializeObject<Model_domin.Rootobject>(html);
                    dominStr = rootobject.domain;
                    dpName_s = rootobject.seller;
                }
                catch (Exception)
                {
                    dominStr = "cookie失效";
                }
            }
            return dominStr;
        }

        /// <summary>
        /// 读取参数文件 返回值
        /// </summary>
        /// <param name="keyStr">要读取的键</param>
        /// <returns>返回字符串木有返回""</returns>
        public static string GetValue(string keyStr)
        {
            string str = "";
            // A missing key gives ""; dic1 is used without a null check, unlike in SaveValue.
            if (Program.appInfo.dic1.ContainsKey(keyStr))
            {
                str = Program.appInfo.dic1[keyStr];
            }
            return str;
        }
        /// <summary>
        /// 保存参数文件
        /// </summary>
        /// <param name="keyStr">参数名称</param> 
        /// <param name="valueStr">参数内容</param>
        public static void SaveValue(string keyStr, string valueStr)
        {
            if (Program.appInfo.dic1 != null)
            {
                if (Program.appInfo.dic1.ContainsKey(keyStr))
                {
                    Program.appInfo.dic1[keyStr] = valueStr;
                }
                else
                {
                    Program.appInfo.dic1.Add(keyStr, valueStr);
                }
            }
            else
            {
                Program.appInfo.dic1 = new Dictionary<string, string>();
                Program.appInfo.dic1.Add(keyStr, valueStr);
            }
            // The store is saved on every call, so each setting persists immediately; Program.Main
            // calls this several times during startup.
            Program.appInfo.Save();
        }

        /// <summary>
        /// 写日志操作
        /// </summary>
        /// <param name="errs">写入内容</param>
        /// <param name="ffname">方法名，写日志需要</param>
        public static void jilu_error(string errs, string ffname)
        {
            string times = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            // Appends (type 1) to errorLog.txt in the current directory; the text written after
            // the time starts with a literal "+".
            Write_txt(Directory.GetCurrentDirectory() + "\\errorLog.txt", "报错时间：" + times + "+\r\n方法名：" + ffname + "\r\n错误信息：" + errs + "\r\n", 1);
        }
        /// <summary>
        /// 将字符串的UTF-8字节按GBK解码
        /// </summary>
        /// <param name="str">要转换的原文字符串</param>
        /// <returns>返回转换后的字符</returns>
        public static string LanChange(string str)
        {
            try
            {
                // The UTF-8 bytes are read as GBK, so ASCII text is unchanged while other
                // characters come out as different ones; any exception returns "".
                byte[] utf8Bytes = System.Text.Encoding.UTF8.GetBytes(str);
                return System.Text.Encoding.GetEncoding("GBK").GetString(utf8Bytes);
            }
            catch (Exception)
            {
                return "";
            }
        }

        /// <summary>
        /// 判断是否全区包邮
        /// </summary>
        /// <returns></returns>
        public static bool PanDuanYunFei(string goodid)
        {
            bool pdbool = false;
            try
            {
                string urlss = "http://acs.m.taobao.com/h5/mtop.taobao.detail.getdetail/6.0/?data=%7B%22itemNumId%22%3A%22" + goodid + "%22%7D";
                Wininet86 wt = new Wininet86();
                string sprdstr = "";
                // Up to 10 attempts, stopping at the first reply that contains the success text;
                // after 10 failures the last reply is parsed anyway and any parse error leaves the
                // result false.
                for (int j = 0; j < 10; j++)
                {
                    sprdstr = wt.GetHtml(urlss, "utf-8");
                    if (sprdstr.Contains("调用成功"))
                    {
                        break;
                    }
                }
                // data.apiStack[0].value holds a JSON string, so it is parsed a second time to
                // reach delivery.postage.
                LitJson.JsonData json1 = LitJson.JsonMapper.ToObject(sprdstr);
                LitJson.JsonData apistack = json1["data"]["apiStack"];
                string sprd = apistack[0]["value"].ToString();
                LitJson.JsonData json2 = LitJson.JsonMapper.ToObject(sprd);

                // True when the postage text contains either free-shipping phrase, or ":0.00" once
                // full-width colons are normalized, e.g. "运费：0.00" becomes "运费:0.00"; a space
                // before 0.00 does not match.
                if (json2["delivery"]["postage"].ToString().Contains("快递包邮")
                    || json2["delivery"]["postage"].ToString().Contains("免运费")
                    || json2["delivery"]["postage"].ToString().Replace("：", ":").Contains(":0.00"))
                {
                    pdbool = true;
                }
                else
                {
                    pdbool = false;
                }
            }
            catch (Exception)
            {
            }
            return pdbool;
        }
    }
}
