/*
 * Compares rows by the number in column col, parsed with the current culture; text that fails to
 * parse counts as 0. col and state are static, so every instance shares them, and they must be set
 * before a sort starts.
 */
using System;
using System.Collections;
using System.Windows.Forms;

namespace PddCaiji.common
{
    /// <summary>
    /// 按第 col 列的数字排序（非数字按0），state 0 升序，1 降序
    /// </summary>
    public class ListViewItemComparer : IComparer
    {
        public static int col = 0;
        public static int state = 0;

        public int Compare(object x, object y)
        {
            double a = 0;
            double b = 0;
            double.TryParse(((ListViewItem)x).SubItems[col].Text, out a);
            double.TryParse(((ListViewItem)y).SubItems[col].Text, out b);
            return state == 0 ? a.CompareTo(b) : b.CompareTo(a);
        }
    }
}
