using PddCaiji.common;

namespace Wininet86Helper
{
    /// <summary>
    /// 取网页源码（WinINet 只在 Windows 上有，这里用托管的 GET），失败返回""
    /// </summary>
    public class Wininet86
    {
        public string GetHtml(string url, string encoding)
        {
            return HttpHelper.HttpGet(url, encoding);
        }
    }
}
