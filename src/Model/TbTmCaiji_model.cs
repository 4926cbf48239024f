/*
 * Holds only auto-property data classes. Their lowercase snake_case names mirror JSON field names,
 * so Json.NET can fill them without attributes.
 */
namespace TbTmCaiji.Model
{
    public class ms_model
    {
        public string title { get; set; }

        public string goods_id { get; set; }

        public string price { get; set; }
    }

    public class GetToken_model
    {
        public string state { get; set; }

        public string data { get; set; }
    }

    public class Model_domin
    {
        /// <summary>
        /// Nested inside Model_domin, so code names it Model_domin.Rootobject; Model_domin itself
        /// has no other members.
        /// </summary>
        public class Rootobject
        {
            public string domain { get; set; }

            public string seller { get; set; }
        }
    }
}

namespace TbTmCaiji.Model.goods
{
    /// <summary>
    /// Describes one goods entry, not a list. Ids and money amounts are long, while rates, types,
    /// counts and category_id are int.
    /// </summary>
    public class Goods_List
    {
        public long goods_id { get; set; }

        public string sales_tip { get; set; }

        public long min_group_price { get; set; }

        public string goods_name { get; set; }

        public long min_normal_price { get; set; }

        public int promotion_rate { get; set; }

        public int merchant_type { get; set; }

        public int coupon_total_quantity { get; set; }

        public int coupon_remain_quantity { get; set; }

        public long coupon_discount { get; set; }

        public string category_name { get; set; }

        public int category_id { get; set; }

        public string goods_image_url { get; set; }

        public string mall_name { get; set; }
    }
}
