/*
 * Data shape for a keyword search reply: KeyCaiji wraps a list of keyitems, each with a name,
 * price, goods id and sales figure, all kept as strings.
 */
using System.Collections.Generic;
namespace PddCaiji.Model
{
    public class KeyCaiji
    {
        public List<keyitems> items
        {
            get; set;
        }
    }

    public class keyitems
    {
        public string goods_name
        {
            get; set;
        }
        public string price
        {
            get; set;
        }
        public string goods_id
        {
            get; set;
        }
        public string sales
        {
            get; set;
        }
    }
}
