// Stand-in for the servers the program calls, which can't be reached here: the update server
// (banben.php and update zips, served from a folder), the usage meter (gengxin2.php) and the
// PDD open-platform gateway (api/router). One HTTP proxy on 127.0.0.1: the program runs with
// http_proxy pointing here, so requests arrive in absolute form and are routed on their path.
// Usage: mono StandIn.exe <port> <client secret> [www folder] [data folder]
//        mono StandIn.exe --browser <script>   registers the stand-in default browser (HKCR\http\shell\open\command)
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Web;

namespace StandIn
{
    static class Program
    {
        static string secret;
        static string www;
        static JArray merchants;
        static JArray goods;
        static readonly Dictionary<string, int> usage = new Dictionary<string, int>();

        static void Main(string[] args)
        {
            if (args[0] == "--browser")
            {
                Microsoft.Win32.Registry.ClassesRoot.CreateSubKey(@"http\shell\open\command").SetValue("", args[1] + " -- \"%1\"");
                return;
            }
            string here = AppDomain.CurrentDomain.BaseDirectory;
            string stubs = Path.GetFullPath(Path.Combine(here, "..", "..", "..", ".."));
            int port = int.Parse(args[0]);
            secret = args[1];
            www = args.Length > 2 ? args[2] : Path.Combine(stubs, "www");
            string data = args.Length > 3 ? args[3] : Path.Combine(stubs, "data");
            merchants = JArray.Parse(File.ReadAllText(Path.Combine(data, "merchants.json")));
            goods = JArray.Parse(File.ReadAllText(Path.Combine(data, "goods.json")));
            TcpListener listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            Console.WriteLine("stand-in listening on 127.0.0.1:" + port);
            while (true)
            {
                TcpClient client = listener.AcceptTcpClient();
                ThreadPool.QueueUserWorkItem(_ => Serve(client));
            }
        }

        static void Serve(TcpClient client)
        {
            using (client)
            using (NetworkStream stream = client.GetStream())
            {
                try
                {
                    string[] request = ReadLine(stream).Split(' ');
                    Dictionary<string, string> headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                    for (string line = ReadLine(stream); line != ""; line = ReadLine(stream))
                    {
                        int colon = line.IndexOf(':');
                        headers[line.Substring(0, colon).Trim()] = line.Substring(colon + 1).Trim();
                    }
                    if (headers.ContainsKey("Expect"))
                    {
                        Write(stream, Encoding.ASCII.GetBytes("HTTP/1.1 100 Continue\r\n\r\n"));
                    }
                    byte[] body = new byte[headers.ContainsKey("Content-Length") ? int.Parse(headers["Content-Length"]) : 0];
                    for (int read = 0; read < body.Length;)
                    {
                        int n = stream.Read(body, read, body.Length - read);
                        if (n <= 0) break;
                        read += n;
                    }
                    Uri uri = new Uri(request[1].StartsWith("/") ? "http://localhost" + request[1] : request[1]);
                    Console.WriteLine(request[0] + " " + uri);
                    Answer(stream, request[0], uri, Encoding.UTF8.GetString(body));
                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex.Message);
                }
            }
        }

        static void Answer(NetworkStream stream, string method, Uri uri, string body)
        {
            if (method == "POST" && uri.AbsolutePath == "/api/router")
            {
                Reply(stream, "200 OK", "application/json", Encoding.UTF8.GetBytes(Gateway(body)));
            }
            else if (method == "POST" && uri.AbsolutePath == "/app/gengxin2.php")
            {
                Reply(stream, "200 OK", "application/json", Encoding.UTF8.GetBytes(Meter(HttpUtility.ParseQueryString(body))));
            }
            else
            {
                string file = Path.Combine(www, Uri.UnescapeDataString(uri.AbsolutePath).TrimStart('/'));
                if (method == "GET" && File.Exists(file))
                    Reply(stream, "200 OK", "application/octet-stream", File.ReadAllBytes(file));
                else
                    Reply(stream, "404 Not Found", "text/plain", Encoding.ASCII.GetBytes("not found"));
            }
        }

        /// <summary>Usage meter: a running total per user token; goodsNum above 0 adds to it.</summary>
        static string Meter(System.Collections.Specialized.NameValueCollection form)
        {
            string token = form["usertoken"] ?? "";
            int add = int.Parse(form["goodsNum"] ?? "0");
            int total;
            lock (usage)
            {
                usage.TryGetValue(token, out total);
                if (add > 0) total += add;
                usage[token] = total;
            }
            return "{\"state\":1,\"msg\":\"\",\"goodsNum\":" + total + "}";
        }

        static string Error(string code, string msg)
        {
            return new JObject { ["error_response"] = new JObject { ["error_code"] = code, ["error_msg"] = msg } }.ToString(Formatting.None);
        }

        /// <summary>Open-platform gateway: checks the sign, then answers the two calls the program makes.</summary>
        static string Gateway(string body)
        {
            Dictionary<string, string> p = JsonConvert.DeserializeObject<Dictionary<string, string>>(body);
            StringBuilder signed = new StringBuilder(secret);
            foreach (KeyValuePair<string, string> pair in p.Where(x => x.Key != "sign").OrderBy(x => x.Key, StringComparer.Ordinal))
            {
                signed.Append(pair.Key).Append(pair.Value);
            }
            signed.Append(secret);
            string sign = BitConverter.ToString(MD5.Create().ComputeHash(Encoding.UTF8.GetBytes(signed.ToString()))).Replace("-", "");
            // Only the sign is checked here. The real PDD open-platform gateway also requires
            // common parameters such as client_id and timestamp, and it rejects requests that lack
            // them.
            if (!p.ContainsKey("sign") || p["sign"] != sign)
            {
                return Error("20004", "sign mismatch");
            }
            string type = p.ContainsKey("type") ? p["type"] : "";
            if (type == "pdd.ddk.merchant.list.get")
            {
                return MerchantList(p);
            }
            if (type == "pdd.ddk.goods.search")
            {
                return GoodsSearch(p);
            }
            return Error("10001", "unknown type: " + type);
        }

        static string Get(Dictionary<string, string> p, string key)
        {
            return p.ContainsKey(key) ? p[key] : "";
        }

        /// <summary>Keeps the items whose field is in the id list ("[1,2]") of parameter key, when one is sent.</summary>
        static IEnumerable<JToken> WhereIdIn(IEnumerable<JToken> items, Dictionary<string, string> p, string key, string field)
        {
            if (Get(p, key) == "") return items;
            List<long> ids = p[key].Trim('[', ']').Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Select(x => long.Parse(x.Trim())).ToList();
            return items.Where(x => ids.Contains((long)x[field]));
        }

        static IEnumerable<JToken> Page(IEnumerable<JToken> items, string number, string size)
        {
            int page = string.IsNullOrEmpty(number) ? 1 : int.Parse(number);
            int count = int.Parse(size);
            return items.Skip((page - 1) * count).Take(count);
        }

        static string MerchantList(Dictionary<string, string> p)
        {
            IEnumerable<JToken> list = merchants;
            if (Get(p, "has_coupon") != "")
                list = list.Where(m => m["mall_coupon_info_list"].Any());
            if (Get(p, "has_clt_cpn") == "True")
                list = list.Where(m => (bool)m["has_clt_cpn"]);
            list = WhereIdIn(list, p, "merchant_type_list", "merchant_type");
            list = WhereIdIn(list, p, "mall_id_list", "mall_id");
            JArray page = new JArray(Page(list, Get(p, "page_number"), Get(p, "page_size") == "" ? "20" : p["page_size"]));
            return new JObject { ["merchant_list_response"] = new JObject { ["mall_search_info_vo_list"] = page, ["total"] = list.Count() } }.ToString(Formatting.None);
        }

        /// <summary>Sales from a tip such as "3.2万+" or "850".</summary>
        static double Sales(JToken item)
        {
            string tip = ((string)item["sales_tip"]).Replace("+", "");
            return tip.EndsWith("万") ? double.Parse(tip.TrimEnd('万'), CultureInfo.InvariantCulture) * 10000 : double.Parse(tip, CultureInfo.InvariantCulture);
        }

        /// <summary>The value a range_id of range_list bounds (prices in cents, rates in tenths of a percent).</summary>
        static double RangeValue(JToken item, int rangeId)
        {
            long price = (long)item["min_group_price"];
            long coupon = (long)item["coupon_discount"];
            switch (rangeId)
            {
                case 0: return price;
                case 1: return price - coupon;
                case 2: return (long)item["promotion_rate"];
                case 3: return coupon;
                case 5: return Sales(item);
                case 6: return (price - coupon) * (long)item["promotion_rate"] / 1000.0;
                default: throw new ArgumentException("range_id " + rangeId);
            }
        }

        static string GoodsSearch(Dictionary<string, string> p)
        {
            IEnumerable<JToken> list = goods.Where(g => ((string)g["goods_name"]).Contains(Get(p, "keyword")));
            list = WhereIdIn(list, p, "merchant_type_list", "merchant_type");
            if (Get(p, "with_coupon") == "True")
                list = list.Where(g => (long)g["coupon_discount"] > 0);
            if (Get(p, "is_brand_goods") == "True")
                list = list.Where(g => (bool)g["is_brand"]);
            if (Get(p, "range_list") != "")
            {
                foreach (JToken range in JArray.Parse(p["range_list"]))
                {
                    int id = (int)range["range_id"];
                    double from = range["range_from"] != null ? (double)range["range_from"] : double.MinValue;
                    double to = range["range_to"] != null ? (double)range["range_to"] : double.MaxValue;
                    list = list.Where(g => RangeValue(g, id) >= from && RangeValue(g, id) <= to).ToList();
                }
            }
            switch (Get(p, "sort_type"))
            {
                case "3": list = list.OrderBy(g => (long)g["min_group_price"]); break;
                case "4": list = list.OrderByDescending(g => (long)g["min_group_price"]); break;
                case "5": list = list.OrderBy(Sales); break;
                case "6": list = list.OrderByDescending(Sales); break;
            }
            // Pages here always hold 10 goods and page_size is ignored, whereas the real
            // pdd.ddk.goods.search takes a page_size parameter.
            JArray page = new JArray(Page(list, Get(p, "page"), "10"));
            return new JObject { ["goods_search_response"] = new JObject { ["goods_list"] = page, ["total_count"] = list.Count() } }.ToString(Formatting.None);
        }

        static string ReadLine(NetworkStream stream)
        {
            List<byte> line = new List<byte>();
            for (int b = stream.ReadByte(); b != -1 && b != '\n'; b = stream.ReadByte())
            {
                if (b != '\r') line.Add((byte)b);
            }
            return Encoding.UTF8.GetString(line.ToArray());
        }

        static void Write(NetworkStream stream, byte[] data)
        {
            stream.Write(data, 0, data.Length);
        }

        static void Reply(NetworkStream stream, string status, string type, byte[] content)
        {
            Write(stream, Encoding.ASCII.GetBytes("HTTP/1.1 " + status + "\r\nContent-Type: " + type + "\r\nContent-Length: " + content.Length + "\r\nConnection: close\r\n\r\n"));
            Write(stream, content);
        }
    }
}
