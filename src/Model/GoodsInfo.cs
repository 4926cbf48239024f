/*
 * Data shape for a goods-list reply. GoodsInfo carries the server time, two lists of subject
 * strings and a list of Goods_listItem; each item has names, image links, prices and a nested
 * Group with a customer count and a group price.
 */
using System.Collections.Generic;
namespace PddCaiji.Model
{
    public class GoodsInfo
    {
        public string server_time
        {
            get; set;
        }
        public List<string> recommend_subject
        {
            get; set;
        }
        public List<Goods_listItem> goods_list
        {
            get; set;
        }

        public List<string> subject_list
        {
            get; set;
        }
    }

    public class Goods_listItem
    {
        public string goods_id
        {
            get; set;
        }
        public string goods_name
        {
            get; set;
        }
        public string short_name
        {
            get; set;
        }
        public string image_url
        {
            get; set;
        }
        public string thumb_url
        {
            get; set;
        }
        public string hd_thumb_url
        {
            get; set;
        }
        public string is_app
        {
            get; set;
        }
        public string event_type
        {
            get; set;
        }
        public Group group
        {
            get; set;
        }
        public string cnt
        {
            get; set;
        }
        /// <summary>
        /// The prices are raw strings with no unit or scale applied here, so a caller converting
        /// them must know the reply's format and handle null or empty values.
        /// </summary>
        public string market_price
        {
            get; set;
        }
        public string normal_price
        {
            get; set;
        }
        public string country
        {
            get; set;
        }
    }

    public class Group
    {
        public string customer_num
        {
            get; set;
        }
        public string price
        {
            get; set;
        }
    }
}
