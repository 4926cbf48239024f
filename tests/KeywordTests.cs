/*
 * Drives the keyword tab the way a user would: each test opens a form through Ui.Open, fills boxes
 * by name, invokes the wired 开始 or 停止 handler and waits for the worker thread before reading the
 * goods list, the progress label and the usage meter. The expected rows and ordered goods ids are
 * what the gateway serves for each keyword and filter, so every assertion fixes that exact
 * outcome. Other tests reach private members directly: the per-page method ByKeyBingLv_ms, the
 * static signing routine, and the count and stop fields behind 停止.
 */
using PddCaiji.common;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;
using System.Windows.Forms;
using Xunit;

namespace PddCaiji.Tests
{
    /// <summary>Keyword goods collection on the hidden tab and its stop, run through their wired handlers.</summary>
    public class KeywordTests
    {
        /// <summary>
        /// Prefix carried by every goods link in column 4; Ids strips it to compare bare ids, and
        /// the file test prepends it to build expected lines.
        /// </summary>
        internal const string Link = "https://mobile.yangkeduo.com/goods.html?goods_id=";

        /// <summary>Types the keywords, presses 开始 and waits for the worker.</summary>
        internal static ListView Collect(Fm_Caiji fm, string keywords)
        {
            Ui.Get<TextBox>(fm, "txt_keystr").Text = keywords;
            Ui.Click(fm, "btn_Start_Click");
            // The run happens on the worker, so reading the list before it ends could catch it
            // only part filled.
            Ui.WaitForWorker(fm);
            return Ui.Get<ListView>(fm, "lv_goodsinfo");
        }

        /// <summary>
        /// Joins column 4 of every row, in list order, after removing Link. For example, rows
        /// ending in 3000197975 and 3000205894 give "3000197975,3000205894", so comparisons check
        /// both membership and order.
        /// </summary>
        static string Ids(ListView list)
        {
            return string.Join(",", Ui.Column(list, 4).Select(link => link.Replace(Link, "")));
        }

        /// <summary>
        /// Both inputs give the same 17 rows, so a trailing line break adds no empty keyword.
        /// </summary>
        [Theory]
        [InlineData("手机壳\r\n数据线")]
        [InlineData("手机壳\r\n数据线\r\n")]
        public void Collection_ListsTheGoodsOfEveryKeyword(string keywords)
        {
            using (Fm_Caiji fm = Ui.Open(trial: "1"))
            {
                ListView list = Collect(fm, keywords);
                Assert.Equal(17, list.Items.Count);
                // Compares all fourteen subitems of the second row in column order: the running
                // number 2 comes first and the goods link fifth.
                Assert.Equal(new[] { "2", "简约手机壳款2", "81", "8371", Link + "3000205894", "78", "41.1%", "专卖店", "905/1000", "3", "手机配件", "2002", "https://img.example/27.jpg", "好物小店" },
                    list.Items[1].SubItems.Cast<ListViewItem.ListViewSubItem>().Select(s => s.Text));
                // Skipping 14 ids leaves the last three, which belong to the second keyword, since
                // 14 + 3 = 17. The per-keyword file test shows the same 14 and 3 split between 手机壳
                // and 数据线.
                Assert.Equal("3000308841,3000316760,3000324679", string.Join(",", Ids(list).Split(',').Skip(14)));
                Assert.Equal("第2个关键词采集完成", Ui.Get<Label>(fm, "lbl_keyCaijijindu").Text);
                Assert.True(Ui.Get<Button>(fm, "btn_Start").Enabled);
                // The meter reads 10 after this run, not the row count of 17.
                Assert.Equal(10, Ui.Meter());
            }
        }

        /// <summary>
        /// cb_jinCaiji limits the run to pages textBox3 through textBox4. Pages 2 to 3 of 连衣裙 give
        /// 15 rows starting at 3000079190. Page 1 alone of two keywords gives 13 rows.
        /// </summary>
        [Theory]
        [InlineData("2", "3", "连衣裙", 15, "3000079190")]
        [InlineData("1", "1", "手机壳\r\n数据线", 13, "3000197975")]
        public void Collection_OfAPageRange_FetchesOnlyThosePages(string from, string to, string keywords, int rows, string first)
        {
            using (Fm_Caiji fm = Ui.Open(trial: "1"))
            {
                Ui.Fill(fm, "cb_jinCaiji=1;textBox3=" + from + ";textBox4=" + to);
                Button start = Ui.Get<Button>(fm, "btn_Start");
                ListView list = Ui.Get<ListView>(fm, "lv_goodsinfo");
                List<int> enabledAt = new List<int>();
                // Subscribed before Collect so every re-enable during the run is caught, each
                // recorded with the row count at that moment.
                start.EnabledChanged += (sender, e) => { if (start.Enabled) enabledAt.Add(list.Items.Count); };
                Collect(fm, keywords);
                Assert.Equal(rows, list.Items.Count);
                Assert.Equal(Link + first, list.Items[0].SubItems[4].Text);
                // 开始 comes back once, after the last keyword.
                Assert.Equal(new[] { rows }, enabledAt);
            }
        }

        [Theory]
        // Auto redial every 0 items never redials.
        [InlineData("cb_zdBh=1;txt_geshu=0", 14)]
        // A start page that is no number ends the run.
        [InlineData("textBox3=abc", 0)]
        public void Collection_WithAnUnusableCountOrPage_EndsWithStartUsable(string boxes, int rows)
        {
            using (Fm_Caiji fm = Ui.Open(trial: "1"))
            {
                Ui.Fill(fm, boxes);
                Assert.Equal(rows, Collect(fm, "手机壳").Items.Count);
                // Either way the form can be started again; an unusable value does not leave 开始
                // disabled.
                Assert.True(Ui.Get<Button>(fm, "btn_Start").Enabled);
            }
        }

        /// <summary>
        /// Each case sets one filter group and compares the exact ordered ids returned for 手机壳. The
        /// comboBox1=4 case returns 14 ids, the same count as an unfiltered run, but beginning with
        /// 3000277165 instead of 3000197975, so it changes the order rather than narrowing the set.
        /// </summary>
        [Theory]
        [InlineData("tb_chengtuanjia1=50;tb_chengtuanjia2=150", "3000205894,3000229651,3000237570,3000253408,3000293003")]
        [InlineData("txt_Cj_jiage2=40", "3000197975,3000213813,3000285084,3000300922")]
        [InlineData("tb_start_tk_rate=35", "3000197975,3000205894,3000229651,3000253408")]
        [InlineData("tb_coupon_amount=5;tb_coupon_amount2=10", "3000197975,3000213813,3000245489,3000261327,3000269246,3000285084,3000293003")]
        [InlineData("txt_xL1=80000", "3000221732,3000229651,3000237570,3000277165,3000300922")]
        [InlineData("tb_yongjin1=30", "3000205894,3000229651,3000261327,3000269246,3000277165")]
        [InlineData("cb_geren=1;cb_qijiandian=1", "3000221732,3000245489,3000261327,3000277165,3000300922")]
        [InlineData("cb_brand=1", "3000197975,3000237570,3000277165")]
        [InlineData("comboBox1=4", "3000277165,3000261327,3000269246,3000245489,3000221732,3000229651,3000237570,3000205894,3000293003,3000253408,3000197975,3000285084,3000300922,3000213813")]
        public void Collection_SendsEachFilterInTheGatewaysUnits(string boxes, string ids)
        {
            using (Fm_Caiji fm = Ui.Open(trial: "1"))
            {
                Ui.Fill(fm, boxes);
                Assert.Equal(ids, Ids(Collect(fm, "手机壳")));
            }
        }

        /// <summary>
        /// An empty box means no limit. The first keyword, 数据线, has 3 goods and 手机壳 has 14. With a
        /// per-keyword limit of 10: 3 + 10 = 13. With a total of 12: 3 + 9 = 12, so the second
        /// keyword is cut short by the total.
        /// </summary>
        [Theory]
        [InlineData("10", "", 13)]
        [InlineData("", "12", 12)]
        public void Collection_StopsEachKeywordAndTheWholeRunAtTheirLimits(string perKeyword, string total, int rows)
        {
            using (Fm_Caiji fm = Ui.Open(trial: "1"))
            {
                Ui.Get<TextBox>(fm, "txt_keyDaoNum").Text = perKeyword;
                Ui.Get<TextBox>(fm, "txt_TotalDaoNum").Text = total;
                Assert.Equal(rows, Collect(fm, "数据线\r\n手机壳").Items.Count);
            }
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void Collection_SaveToFile_WritesLinksToOneFileOrOneFilePerKeyword(bool perKeyword)
        {
            string folder = Ui.ExportFolder;
            Directory.CreateDirectory(folder);
            string shared = Path.Combine(folder, "商品链接保存到本地.txt");
            // Both files are seeded with a stale line, so the counts below show the run replaced
            // the files rather than appending to them.
            File.WriteAllText(shared, "old run\r\n");
            File.WriteAllText(Path.Combine(folder, "商品链接保存到本地_手机壳.txt"), "old run\r\n");
            using (Fm_Caiji fm = Ui.Open(trial: "1"))
            {
                Ui.Get<CheckBox>(fm, "cb_SaveTxt").Checked = true;
                Ui.Get<CheckBox>(fm, "cb_save_txt2").Checked = perKeyword;
                // With saving on, the links go only to the files and the list stays empty.
                Assert.Equal(0, Collect(fm, "手机壳\r\n数据线").Items.Count);
            }
            if (perKeyword)
            {
                // 手机壳's 14 links and 数据线's 3 each land in their own file.
                Assert.Equal(14, File.ReadAllLines(Path.Combine(folder, "商品链接保存到本地_手机壳.txt")).Length);
                Assert.Equal(new[] { Link + "3000308841", Link + "3000316760", Link + "3000324679" }, File.ReadAllLines(Path.Combine(folder, "商品链接保存到本地_数据线.txt")));
            }
            else
            {
                string[] lines = File.ReadAllLines(shared);
                // All 17 links go to the shared file, starting with the first 手机壳 goods, so the
                // stale line is gone.
                Assert.Equal(17, lines.Length);
                Assert.Equal(Link + "3000197975", lines[0]);
            }
        }

        /// <summary>
        /// checkedByWorker tells whether the mistake is reported after the worker thread has been
        /// created, as with the two page-range cases, or before any thread exists. In the first
        /// case the test waits for the worker to end before checking that the list is empty.
        /// </summary>
        [Theory]
        [InlineData("txt_keystr=", "请填写关键词", false)]
        [InlineData("txt_keystr=手机壳;cb_jinCaiji=1;textBox3=;textBox4=3", "两个页数都不能为空", true)]
        [InlineData("txt_keystr=手机壳;cb_jinCaiji=1;textBox3=3;textBox4=2", "左侧页数不能大于右侧页数，请修改", true)]
        [InlineData("txt_keystr=手机壳;txt_xL1=50;txt_xL2=10", "销量区间范围有误，请重新填写", false)]
        public void Start_WithAMistake_SaysSoAndCollectsNothing(string boxes, string message, bool checkedByWorker)
        {
            using (Fm_Caiji fm = Ui.Open(trial: "1"))
            {
                Ui.Fill(fm, boxes);
                Ui.Click(fm, "btn_Start_Click");
                Ui.WaitForMessage(message);
                // th is the form's worker thread field; it is non-null only when the start got far
                // enough to create the thread.
                Assert.Equal(checkedByWorker, Ui.Get<System.Threading.Thread>(fm, "th") != null);
                if (checkedByWorker) Ui.WaitForWorker(fm);
                Assert.Equal(0, Ui.Get<ListView>(fm, "lv_goodsinfo").Items.Count);
                Assert.True(Ui.Get<Button>(fm, "btn_Start").Enabled);
            }
        }

        [Fact]
        public void Start_ForAPaidUserWithoutTheYearlyTier_ShowsTheUpgradeMessage()
        {
            // A tier of "0" without a trial is refused at 开始, before any worker thread is made.
            using (Fm_Caiji fm = Ui.Open(tier: "0"))
            {
                Ui.Get<TextBox>(fm, "txt_keystr").Text = "手机壳";
                Ui.Click(fm, "btn_Start_Click");
                Assert.Equal("此为至尊版-年费用户专享功能，如需使用请升级为至尊版-年费。", Ui.LastMessage());
                Assert.Null(Ui.Get<System.Threading.Thread>(fm, "th"));
            }
        }

        [Fact]
        public void Collection_EndsAKeywordAfterThirtyPagesWithNoNewGoods()
        {
            using (Fm_Caiji fm = Ui.Open(trial: "1"))
            {
                // The saved sort value is fixed first, so the page method reads a known setting.
                Helper.SaveValue("sort", "0");
                for (int page = 1; page <= 30; page++)
                {
                    // Reflection copies the method's ref or out results back into args, so args[2]
                    // shows what the method set. It stays empty for pages 1 to 29 and becomes "1"
                    // on page 30, when a keyword matching nothing has gone thirty pages without
                    // new goods.
                    object[] args = { "无此商品", page.ToString(), "" };
                    Ui.Call(fm, "ByKeyBingLv_ms", args);
                    Assert.Equal(page == 30 ? "1" : "", args[2]);
                }
            }
        }

        [Fact]
        public void Sign_IsTheUpperMd5OfSortedPairsWrappedInTheSecret()
        {
            Dictionary<string, object> pairs = new Dictionary<string, object>
            {
                { "type", "pdd.ddk.goods.search" },
                { "range_list", "[{\\\"range_id\\\":0,\\\"range_from\\\":1000}]" },
                { "page", "2" },
            };
            string signed = "";
            // Keys are joined in sorted order (page, range_list, type) as key followed by value,
            // then wrapped in client_secret on both sides. The value's escaped quotes appear as
            // plain quotes in the signed text. The return value is the uppercase hex MD5 of that
            // text's UTF-8 bytes.
            string sign = Fm_Caiji.Make_sign(pairs, ref signed, "");
            string expected = Fm_Caiji.client_secret + "page2range_list[{\"range_id\":0,\"range_from\":1000}]typepdd.ddk.goods.search" + Fm_Caiji.client_secret;
            Assert.Equal(expected, signed);
            string md5 = string.Concat(MD5.Create().ComputeHash(Encoding.UTF8.GetBytes(expected)).Select(b => b.ToString("X2")));
            Assert.Equal(md5, sign);
            // With "1" as the last argument, each value is URL-encoded before joining: lowercase
            // percent escapes of its UTF-8 bytes, and + for the space.
            Fm_Caiji.Make_sign(new Dictionary<string, object> { { "keyword", "手机 壳" } }, ref signed, "1");
            Assert.Equal(Fm_Caiji.client_secret + "keyword%e6%89%8b%e6%9c%ba+%e5%a3%b3" + Fm_Caiji.client_secret, signed);
        }

        [Fact]
        public void Stop_EndsTheRunAndChargesWhatItCollected()
        {
            using (Fm_Caiji fm = Ui.Open(tier: "0", trial: "1"))
            {
                ListView list = Ui.Get<ListView>(fm, "lv_goodsinfo");
                Ui.Get<TextBox>(fm, "txt_keystr").Text = "连衣裙";
                Ui.Click(fm, "btn_Start_Click");
                // Presses 停止 once the first row appears, so the run is cut before the keyword's
                // goods are all listed.
                Ui.StopAtFirstRow(fm, list, "btn_stop_Click");
                Assert.InRange(list.Items.Count, 1, 9);
                Assert.Equal("采集停止", Ui.Get<Label>(fm, "lbl_keyCaijijindu").Text);
                Assert.True(Ui.Get<Button>(fm, "btn_Start").Enabled);
                // What was collected when 停止 was pressed; a row already on its way is not charged.
                Assert.InRange(Ui.Meter(), 1, list.Items.Count);
            }
        }

        /// <summary>
        /// Only the part above whole hundreds is charged. For example, 150 - 100 = 50 and 600 - 600
        /// = 0, while 50 stays 50.
        /// </summary>
        [Theory]
        [InlineData(50, 50)]
        [InlineData(150, 50)]
        [InlineData(200, 0)]
        [InlineData(100, 0)]
        [InlineData(600, 0)]
        public void Stop_ChargesTheCountLessItsWholeHundreds(int collected, int charged)
        {
            using (Fm_Caiji fm = Ui.Open(tier: "0"))
            {
                Ui.Set(fm, "count_num", collected);
                // Run on a task with a ten-second limit, so a hanging stop fails the test instead
                // of blocking it.
                Assert.True(Task.Run(() => Ui.Click(fm, "btn_stop_Click")).Wait(10000));
                Assert.Equal("1", Ui.Get<string>(fm, "stop_state"));
                Assert.Equal(charged, Ui.Meter());
            }
        }

        [Fact]
        public void Stop_ForAnUnpaidUser_ShowsTheUpgradeMessage()
        {
            using (Fm_Caiji fm = Ui.Open())
            {
                Ui.Click(fm, "btn_stop_Click");
                Assert.Equal("此为至尊版用户专享功能，如需使用请升级为至尊版。", Ui.LastMessage());
                // For an unpaid user the stop flag is left at its empty value.
                Assert.Equal("", Ui.Get<string>(fm, "stop_state"));
            }
        }
    }
}
