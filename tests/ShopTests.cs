/*
 * Drives the 店铺采集 tab: Collect presses 开始 and waits for the worker before reading list_shopcaiji,
 * whose column 2 holds the shop ids most assertions compare. Filters are filled by control name,
 * and the expected id lists are drawn from the gateway's 45 shops. Tests that start twice clear
 * the form's th field between runs. The stop tests press 停止 during a run, and one serves its own
 * pages through a proxy so it can count how many are requested.
 */
using PddCaiji.common;
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace PddCaiji.Tests
{
    /// <summary>Shop collection on 店铺采集, its stop button and its list menu.</summary>
    public class ShopTests
    {
        /// <summary>
        /// Presses the button itself, where the keyword tab calls its handler by name.
        /// </summary>
        static ListView Collect(Fm_Caiji fm)
        {
            Ui.Get<Button>(fm, "btn_kaishi").PerformClick();
            Ui.WaitForWorker(fm);
            return Ui.Get<ListView>(fm, "list_shopcaiji");
        }

        [Fact]
        public void Collection_ListsEveryPageOfShops()
        {
            using (Fm_Caiji fm = Ui.Open())
            {
                ListView list = Collect(fm);
                Assert.Equal(45, list.Items.Count);
                // Rows are numbered 1 to 45 in column 0, across every page fetched.
                Assert.Equal(Enumerable.Range(1, 45).Select(i => i.ToString()), Ui.Column(list, 0));
                Assert.Equal(new[] { "2", "小时光专营店2", "100002", "94.1万", "76", "27%", "100", "55", "企业", "高", "高", "低" },
                    list.Items[1].SubItems.Cast<ListViewItem.ListViewSubItem>().Select(s => s.Text));
                Assert.True(Ui.Get<Button>(fm, "btn_kaishi").Enabled);
            }
        }

        [Fact]
        public void Collection_SendsTypeAndCouponFiltersToTheGateway()
        {
            using (Fm_Caiji fm = Ui.Open())
            {
                Ui.Get<CheckBox>(fm, "cb_type3").Checked = true;
                Ui.Get<CheckBox>(fm, "cb_type6").Checked = true;
                Ui.Get<CheckBox>(fm, "cb_yhq").Checked = true;
                Ui.Get<CheckBox>(fm, "cb_scq").Checked = true;
                ListView list = Collect(fm);
                // The four boxes together leave four shops, ids 12 apart.
                Assert.Equal(new[] { "100009", "100021", "100033", "100045" }, Ui.Column(list, 2));
            }
        }

        /// <summary>
        /// Each case must keep exactly these ids in this order. The keyword case splits on "\n"
        /// alone and keeps shops matching either keyword, 18 in all.
        /// </summary>
        [Theory]
        [InlineData("textBox1=5;textBox2=50", "100003,100012,100018,100032,100034,100035,100043")]
        [InlineData("textBox6=40;textBox5=45", "100009,100010,100011,100014,100027,100038")]
        [InlineData("comboBox3=1;comboBox4=1;comboBox5=1", "100005,100014,100018,100033")]
        // Keywords on separate lines, as Mono gives typed line breaks ("\n").
        [InlineData("txt_keywork=旗舰店\n家居馆", "100001,100004,100006,100009,100011,100014,100016,100019,100021,100024,100026,100029,100031,100034,100036,100039,100041,100044")]
        public void Collection_KeepsShopsInsideEachRangeRatingAndKeyword(string boxes, string ids)
        {
            using (Fm_Caiji fm = Ui.Open())
            {
                Ui.Fill(fm, boxes);
                Assert.Equal(ids, string.Join(",", Ui.Column(Collect(fm), 2)));
            }
        }

        [Fact]
        public void Collection_ClearedFiltersNoLongerApplyOnTheNextStart()
        {
            using (Fm_Caiji fm = Ui.Open())
            {
                Ui.Fill(fm, "textBox1=5;textBox2=50;textBox6=20;textBox5=40;comboBox3=1;comboBox4=1;comboBox5=1");
                Assert.Equal(new[] { "100018" }, Ui.Column(Collect(fm), 2));
                Ui.Fill(fm, "textBox1=;textBox5=;comboBox3=0;comboBox4=0;comboBox5=0");
                // th is cleared before starting again, the same reset the trial test uses.
                Ui.Set(fm, "th", null);
                // textBox2 and textBox6 still hold values, yet all 45 shops return, so a range
                // with one end empty no longer filters.
                Assert.Equal(45, Collect(fm).Items.Count);
            }
        }

        [Fact]
        public void Collection_SaveToFile_WritesShopLinksToAnEmptiedFile()
        {
            using (Fm_Caiji fm = Ui.Open())
            {
                Ui.Get<CheckBox>(fm, "cb_SaveTxt").Checked = true;
                Ui.Get<CheckBox>(fm, "cb_type1").Checked = true;
                string file = Path.Combine(Ui.ExportFolder, "商品链接保存到本地.txt");
                Directory.CreateDirectory(Path.GetDirectoryName(file));
                File.WriteAllText(file, "old run\r\n");
                ListView list = Collect(fm);
                Assert.Equal(0, list.Items.Count);
                string[] expected = { "100001", "100007", "100013", "100019", "100025", "100031", "100037", "100043" };
                // cb_type1 keeps 8 shops, ids 6 apart. Each link ends in \r\n, and the stale line
                // is gone, so the file was emptied first.
                Assert.Equal(string.Concat(expected.Select(id => "http://mobile.yangkeduo.com/mall_page.html?mall_id=" + id + "\r\n")), File.ReadAllText(file));
            }
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void Collection_TrialUserStopsAtThirtyThroughTheUsageMeter(bool saveToFile)
        {
            using (Fm_Caiji fm = Ui.Open(trial: "1"))
            {
                Ui.Get<CheckBox>(fm, "cb_SaveTxt").Checked = saveToFile;
                string file = Path.Combine(Ui.ExportFolder, "商品链接保存到本地.txt");
                ListView list = Collect(fm);
                // A trial stops at 30 shops, in the list or in the file. The meter reads 30, and a
                // second start adds nothing more.
                Assert.Equal(saveToFile ? 0 : 30, list.Items.Count);
                if (saveToFile) Assert.Equal(30, File.ReadAllLines(file).Length);
                Assert.Equal("试用版只能采集30个店铺，如需无限采集请升级为钻石版", Ui.LastMessage());
                Assert.Equal(30, Ui.Meter());
                Ui.Set(fm, "th", null);
                Assert.Equal(0, Collect(fm).Items.Count);
            }
        }

        [Fact]
        public void Stop_EndsTheRunAfterTheCurrentShop()
        {
            using (Fm_Caiji fm = Ui.Open())
            {
                ListView list = Ui.Get<ListView>(fm, "list_shopcaiji");
                Ui.Get<Button>(fm, "btn_kaishi").PerformClick();
                Ui.StopAtFirstRow(fm, list, "btn_tingzhi_Click");
                // Stopped after the first row, so well short of a full page of shops.
                Assert.InRange(list.Items.Count, 1, 19);
                Assert.True(Ui.Get<Button>(fm, "btn_kaishi").Enabled);
            }
        }

        [Fact]
        public void Stop_EndsARunWhosePagesTheKeywordRejects()
        {
            using (Fm_Caiji fm = Ui.Open())
            using (HttpListener gateway = new HttpListener())
            {
                // A gateway of the test's own, reached as the stand-in is, through the proxy: four
                // pages, each with one shop that the keyword rejects, then an empty one. 停止 is
                // pressed while the first is on its way.
                gateway.Prefixes.Add("http://*:18095/");
                gateway.Start();
                int pages = 0;
                new Thread(() =>
                {
                    try
                    {
                        // pages counts answered requests and rises only after each answer is
                        // closed.
                        for (; pages < 5; pages++)
                        {
                            HttpListenerResponse answer = gateway.GetContext().Response;
                            if (pages == 0)
                            {
                                // BeginInvoke posts the click to the form's thread. The loop then
                                // holds the first answer until stop_state is "1", so the stop is
                                // set before the run sees any page.
                                fm.BeginInvoke(new Action(() => Ui.Click(fm, "btn_tingzhi_Click")));
                                while (Ui.Get<string>(fm, "stop_state") != "1") Thread.Sleep(1);
                            }
                            string shop = pages < 4 ? "{\"mall_name\":\"别家店\"}" : "";
                            byte[] page = Encoding.UTF8.GetBytes("{\"merchant_list_response\":{\"mall_search_info_vo_list\":[" + shop + "]}}");
                            answer.OutputStream.Write(page, 0, page.Length);
                            answer.Close();
                        }
                    }
                    catch (Exception)
                    {
                        // The listener closed at the test's end while waiting for a page.
                    }
                }) { IsBackground = true }.Start();
                IWebProxy proxy = WebRequest.DefaultWebProxy;
                // Every WebRequest without its own proxy now goes to the listener; the old proxy
                // is restored in finally for later tests.
                WebRequest.DefaultWebProxy = new WebProxy("http://127.0.0.1:18095");
                try
                {
                    Ui.Get<TextBox>(fm, "txt_keywork").Text = "星河";
                    Collect(fm);
                }
                finally
                {
                    WebRequest.DefaultWebProxy = proxy;
                }
                // Only the first page was requested; the stop ended the run before a second.
                Assert.Equal(1, pages);
                Assert.True(Ui.Get<Button>(fm, "btn_kaishi").Enabled);
            }
        }

        /// <summary>
        /// Trace of the selection steps: all four rows are selected, row 1 is deselected, and 反选
        /// leaves only row 1. Row 2 is added and both are deleted, leaving 100006 and 100042,
        /// renumbered 1 and 2.
        /// </summary>
        [Fact]
        public void ListMenu_SelectsDeletesExportsCopiesAndClears()
        {
            using (Fm_Caiji fm = Ui.Open())
            {
                Ui.Get<TextBox>(fm, "txt_keywork").Text = "星河";
                ListView list = Collect(fm);
                Assert.Equal(new[] { "100006", "100018", "100030", "100042" }, Ui.Column(list, 2));
                ToolStripMenuItem Item(string name) => Ui.Get<ToolStripMenuItem>(fm, name + "ToolStripMenuItem");

                Item("全选").PerformClick();
                Assert.Equal(4, list.SelectedItems.Count);
                list.Items[1].Selected = false;
                Item("反选").PerformClick();
                Assert.Equal(new[] { 1 }, list.SelectedIndices.Cast<int>());
                list.Items[2].Selected = true;
                Item("删除选中").PerformClick();
                Assert.Equal(new[] { "100006", "100042" }, Ui.Column(list, 2));
                Assert.Equal(new[] { "1", "2" }, Ui.Column(list, 0));

                // FileAnswer is the path the save dialog answers with. The file is seeded with
                // "kept" to show that the all-links export appends to it.
                Ui.FileAnswer = Ui.TempFile("links.txt");
                File.WriteAllText(Ui.FileAnswer, "kept\r\n");
                Item("导出全部店铺链接").PerformClick();
                Ui.WaitForMessage("导入文件成功");
                Assert.Equal("kept\r\nhttp://mobile.yangkeduo.com/mall_page.html?mall_id=100006\r\nhttp://mobile.yangkeduo.com/mall_page.html?mall_id=100042\r\n", File.ReadAllText(Ui.FileAnswer));
                Ui.FileAnswer = Ui.TempFile("ids.txt");
                // Only the second row, 100042, is selected for the id export and the copy that
                // follows.
                list.Items[1].Selected = true;
                Item("导出选中店铺ID").PerformClick();
                Ui.WaitFor(() => File.Exists(Ui.FileAnswer));
                Assert.Equal("100042\r\n", File.ReadAllText(Ui.FileAnswer));
                Item("复制全部店铺ID").PerformClick();
                Assert.Equal("100006\r\n100042\r\n", Clipboard.GetText());
                Item("复制选中店铺链接").PerformClick();
                Assert.Equal("http://mobile.yangkeduo.com/mall_page.html?mall_id=100042\r\n", Clipboard.GetText());

                // The double-click opens the selected shop's link in the browser, as the host log
                // shows.
                Ui.Call(fm, "list_shopcaiji_MouseDoubleClick", list, new MouseEventArgs(MouseButtons.Left, 2, 0, 0, 0));
                Ui.WaitFor(() => Ui.HostLog().Contains("browser http://mobile.yangkeduo.com/mall_page.html?mall_id=100042"));

                Item("清空所有").PerformClick();
                Assert.Equal(0, list.Items.Count);
            }
        }
    }
}
