/*
 * Reply shape that Helper.GetFuwuqiNum deserializes, returning only goodsNum.
 */
namespace PddCaiji.Model
{
    public class Post_numModel
    {
        public int state { get; set; }
        public string msg { get; set; }
        public int goodsNum { get; set; }
    }
}
