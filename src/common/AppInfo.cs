/*
 * The only serialized member is dic1, so the JSON file is one object with a single string
 * dictionary. Load never returns null, and its result never has a null dic1. Save rewrites the
 * whole file, indented, each time it is called.
 */
using Newtonsoft.Json;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;

namespace PddCaiji.common
{
    /// <summary>
    /// 参数文件：程序目录下的 AppInfo.json，保存界面选项等键值
    /// </summary>
    public class AppInfo
    {
        public Dictionary<string, string> dic1 = new Dictionary<string, string>();

        private static string FilePath
        {
            get { return Path.Combine(Application.StartupPath, "AppInfo.json"); }
        }

        /// <summary>
        /// 读取参数文件，文件不存在时返回空参数
        /// </summary>
        public static AppInfo Load()
        {
            AppInfo info = null;
            if (File.Exists(FilePath))
            {
                // Malformed JSON makes DeserializeObject throw, so Load does not fall back to
                // empty settings in that case.
                info = JsonConvert.DeserializeObject<AppInfo>(File.ReadAllText(FilePath));
            }
            if (info == null)
            {
                info = new AppInfo();
            }
            // A file holding "dic1": null overwrites the field initializer with null, so the
            // dictionary is replaced here.
            if (info.dic1 == null)
            {
                info.dic1 = new Dictionary<string, string>();
            }
            return info;
        }

        /// <summary>
        /// 保存参数文件
        /// </summary>
        public void Save()
        {
            File.WriteAllText(FilePath, JsonConvert.SerializeObject(this, Formatting.Indented));
        }
    }
}
