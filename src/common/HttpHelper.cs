/*
 * All four public methods go through Request, passing "" or null for anything they do not take. A
 * null postData is what makes a GET, because only then is no body written. The same Encoding
 * encodes the body and decodes the reply, so a caller that names "gbk" both sends and reads GBK.
 * Any exception ends in "", including the WebException that GetResponse throws for 4xx and 5xx
 * statuses, so an error status and a network failure look alike to callers.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;

namespace PddCaiji.common
{
    /// <summary>
    /// GET/POST 请求，返回按指定编码（""为UTF-8）解码的网页内容，失败返回""
    /// </summary>
    public class HttpHelper
    {
        public static string HttpGet(string url, string encoding)
        {
            return HttpGet(url, "", encoding);
        }

        public static string HttpGet(string url, string cookie, string encoding)
        {
            return Request(url, "GET", null, encoding, cookie, "", "", null);
        }

        public static string HttpPost(string url, string postData, string encoding)
        {
            return HttpPost(url, postData, encoding, "", "", "", null);
        }

        public static string HttpPost(string url, string postData, string encoding, string cookie, string referer, string host, Dictionary<string, string> headers)
        {
            return Request(url, "POST", postData, encoding, cookie, referer, host, headers);
        }

        private static string Request(string url, string method, string postData, string encoding, string cookie, string referer, string host, Dictionary<string, string> headers)
        {
            try
            {
                Encoding enc = string.IsNullOrEmpty(encoding) ? Encoding.UTF8 : Encoding.GetEncoding(encoding);
                HttpWebRequest req = (HttpWebRequest)WebRequest.Create(url);
                req.Method = method;
                if (!string.IsNullOrEmpty(cookie))
                {
                    // The cookie is sent as a raw header string such as "a=1; b=2". No
                    // CookieContainer is set, so cookies the server sets are not kept for later
                    // calls.
                    req.Headers.Add("Cookie", cookie);
                }
                if (!string.IsNullOrEmpty(referer))
                {
                    req.Referer = referer;
                }
                if (!string.IsNullOrEmpty(host))
                {
                    req.Host = host;
                }
                if (headers != null)
                {
                    foreach (KeyValuePair<string, string> item in headers)
                    {
                        // The indexer replaces a header of the same name. A restricted header such
                        // as Content-Type or Host throws ArgumentException here, and the catch
                        // turns that into "".
                        req.Headers[item.Key] = item.Value;
                    }
                }
                // An empty string still counts as a body and gives a zero-length form POST.
                if (postData != null)
                {
                    byte[] data = enc.GetBytes(postData);
                    req.ContentType = "application/x-www-form-urlencoded";
                    req.ContentLength = data.Length;
                    using (Stream reqStream = req.GetRequestStream())
                    {
                        reqStream.Write(data, 0, data.Length);
                    }
                }
                using (HttpWebResponse resp = (HttpWebResponse)req.GetResponse())
                using (StreamReader reader = new StreamReader(resp.GetResponseStream(), enc))
                {
                    return reader.ReadToEnd();
                }
            }
            catch (Exception)
            {
                return "";
            }
        }
    }
}
