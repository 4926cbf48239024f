/*
 * Static fields shared across the process; banben_Array starts as null and the two strings start
 * as "".
 */
namespace TianMaoTaoBao_WholePage
{
    /// <summary>
    /// 全局参数：更新服务器返回的版本信息等
    /// </summary>
    public class GlobalParams
    {
        public static string[] banben_Array;
        public static string NotifyNo = "";
        public static string token = "";
    }
}
