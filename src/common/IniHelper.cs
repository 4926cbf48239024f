/*
 * Rereads the whole config.ini on every call and treats every line as plain text, so section
 * headers are never interpreted. Matching is case-sensitive on the "key=" prefix: key "a" matches
 * "a=1" but not "ab=1" or " a=1".
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;

namespace PddCaiji.common
{
    /// <summary>
    /// 读写程序目录下的 config.ini，每行一个 键=值
    /// </summary>
    public class IniHelper
    {
        private static string FilePath
        {
            get { return Path.Combine(Application.StartupPath, "config.ini"); }
        }

        /// <summary>
        /// 读取键值，没有返回""
        /// </summary>
        public static string GetValue(string key)
        {
            if (File.Exists(FilePath))
            {
                foreach (string line in File.ReadAllLines(FilePath))
                {
                    if (line.StartsWith(key + "="))
                    {
                        // Takes everything after the first '=' of the key, so values may contain
                        // '='; for example, "url=a=b" gives "a=b".
                        return line.Substring(key.Length + 1);
                    }
                }
            }
            return "";
        }

        /// <summary>
        /// 写入键值，已有的键被替换
        /// </summary>
        public static void SetValue(string key, string value)
        {
            List<string> lines = File.Exists(FilePath) ? File.ReadAllLines(FilePath).ToList() : new List<string> { "[config]" };
            // Every line of the key is removed, duplicates included, and the new line is appended,
            // so a changed key moves to the end of the file.
            lines.RemoveAll(line => line.StartsWith(key + "="));
            lines.Add(key + "=" + value);
            File.WriteAllLines(FilePath, lines);
        }
    }
}
