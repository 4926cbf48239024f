/*
 * Outer class used only as a container for two nested reply shapes. TaobaoTmZdcj describes one
 * page of a shop's items, with its paging values (current page, page size, totals) kept as strings
 * and the items in an Items_ array. Each Items_ entry holds an item id, title, image, sale counts,
 * url and price.
 */
namespace PddCaiji.Model
{
    public class TaobaoTmZdcj_model
    {
        public TaobaoTmZdcj_model() { }
        public class TaobaoTmZdcj
        {
            public string shop_id { get; set; }

            public string user_id { get; set; }

            public string shop_title { get; set; }

            public string total_page { get; set; }

            public string shop_Url { get; set; }

            //Items单独创建
            public Items_[] items { get; set; }

            public string current_page { get; set; }

            public string page_size { get; set; }

            public string total_results { get; set; }
        }

        public class Items_
        {
            public string item_id { get; set; }

            public string title { get; set; }

            public string img { get; set; }

            public string sold { get; set; }

            public string quantity { get; set; }

            public string totalSoldQuantity { get; set; }

            public string url { get; set; }

            public string price { get; set; }

            /// <summary>
            /// Typed as object[] so the JSON array is accepted whatever element types it holds;
            /// reading it requires casting each element.
            /// </summary>
            public object[] titleUnderIconList { get; set; }
        }
    }
}
