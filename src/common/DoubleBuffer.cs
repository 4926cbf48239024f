/*
 * Extension method that switches a ListView's DoubleBuffered property on or off; the property is
 * not public, so it is found by reflection with BindingFlags.NonPublic and set on the given
 * instance.
 */
using System.Reflection;
using System.Windows.Forms;

namespace PddCaiji.common
{
    public static class DoubleBuffer
    {
        /// <summary>
        /// 设置双缓冲
        /// </summary>
        /// <param name="lv"></param>
        /// <param name="flag"></param>
        public static void DoubleBufferedListView(this ListView lv, bool flag)
        {

            var type = lv.GetType();
            var pi = type.GetProperty
                ("DoubleBuffered", BindingFlags.Instance | BindingFlags.NonPublic);
            pi.SetValue(lv, flag, null);
        }

    }
}
