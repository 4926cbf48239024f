/*
 * Declares, inside the main form class, the shared values and the types the form uses. These are
 * two split separators, two credential fields, JSON-shaped classes for an error reply and for shop
 * statistics, and delegate signatures for page, status, button and list-view callbacks. The nested
 * classes hold only public string or object properties, so Newtonsoft.Json can fill them by
 * matching property names against reply keys.
 */
using Newtonsoft.Json;
using PddCaiji.common;
using PddCaiji.Model;
using System.Web;
using System.Windows.Forms;

namespace PddCaiji
{
    public partial class Fm_Caiji : Form
    {
        //切割字符串
        public static string split_str1 = "*M*-*FG2*";
        /// <summary>
        /// Helper declares the same two separators with identical values, so a change to either
        /// pair should be made in both places to keep splitting consistent.
        /// </summary>
        public static string split_str2 = "*M*-*FG3*";

        #region 授权参数
        public static string client_id = "YOUR_CLIENT_ID";
        public static string client_secret = "YOUR_CLIENT_SECRET";
        #endregion
        #region 拼多多_错误码

        /// <summary>
        /// 拼多多_错误码
        /// </summary>
        public class Pdd_error_response
        {
            /// <summary>
            /// The error code and message appear twice, once nested under error_response and once
            /// at top level, so one class can take either reply shape; a caller should check both
            /// places, since a key that is absent leaves its property null.
            /// </summary>
            public Error_response error_response
            {
                get;
                set;
            }
            public string success
            {
                get;
                set;
            }
            public string error_code
            {
                get;
                set;
            }
            public string error_msg
            {
                get;
                set;
            }
        }
        /// <summary>
        /// 拼多多_错误码_返回参数
        /// </summary>
        public class Error_response
        {
            /// <summary>
            /// 错误码
            /// </summary>
            public string error_code
            {
                get;
                set;
            }

            /// <summary>
            /// 错误描述
            /// </summary>
            public string error_msg
            {
                get;
                set;
            }

        }
        #endregion

        #region 用户_信息
        /// <summary>
        /// Every statistic, including counts, rates and sales volume, is kept as a string, so any
        /// numeric comparison or sorting needs parsing at the point of use.
        /// </summary>
        public class InfoModel
        {
            public string Shopname { get; set; }

            public string Shopid { get; set; }
            public string TotalSalesVolume { get; set; }
            public string GoodsNum { get; set; }
            public string mall_rate { get; set; }
            public string coupon_remain_quantity { get; set; }
            public string coupon_quantity { get; set; }
            public string merchant_type { get; set; }
            public string lgst_txt { get; set; }
            public string serv_txt { get; set; }
            public string desc_txt { get; set; }
        }

        #endregion

        #region 委托_采集页码、取采集块状态、取店铺编号、设置行类似颜色、设置控件属性、
        //委托_采集页码
        public delegate void Caijiyma(int yema, int type, int suoyin, Control c);
        //委托_取采集块状态
        public delegate string GetCjState(int suoyin);
        //委托_取店铺编号_按键精灵执行使用
        public delegate string GetDp_id(int i);
        //委托_设置行类似颜色
        public delegate void SetLv_State(int yema, int type, int suoyin);
        //委托_设置控件属性
        public delegate void Setbtn(bool result);
        //委托_设置Lbl状态
        public delegate void SetLbl_State(int yema, int type, int suoyin);
        //委托_设置Dp_lbl状态
        public delegate void SetdplblState(int yema, int type);
        //委托_设置页码
        public delegate void setyema(int yema, Control c);

        //委托__给采集数量统计的ListView添加行
        public delegate void addLv(ListViewItem lv);
        //委托__给店铺数量统计的ListView添加行
        public delegate void addDpLv(ListViewItem lv);
        //委托_清空店铺列表
        public delegate void ClearLv();
        //委托_更改获取数量成功控件属性
        public delegate void SetBtnState();
        #endregion
    }

}
