/*
 * Checks the goods list and the shop-link list of the collector window through their effects on
 * rows, the row-number column, shown messages, clipboard text and written files. Most tests start
 * from the same 14 phone-case rows, whose prices in column 2, in list order, are
 * 44,81,19,151,135,90,175,51,201,189,226,42,60,24. The expected values below are derived from that
 * order. Handlers are referred to by string names, and menu items as toolStripMenuItem plus a
 * number, so renaming either in the form breaks these tests at run time rather than at compile
 * time.
 */
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace PddCaiji.Tests
{
    /// <summary>The goods list's tools and menu, and the shop-link list of the hidden page.</summary>
    public class GoodsListTests
    {
        /// <summary>A paid user's window with the 14 goods of 手机壳 listed.</summary>
        static Fm_Caiji OpenWithGoods(out ListView list)
        {
            Fm_Caiji fm = Ui.Open(tier: "0", trial: "1");
            list = KeywordTests.Collect(fm, "手机壳");
            // Fails early if the search gives a different count, since every expected list below
            // assumes these 14 rows.
            Assert.Equal(14, list.Items.Count);
            return fm;
        }

        static ToolStripMenuItem Item(Fm_Caiji fm, int number)
        {
            return Ui.Get<ToolStripMenuItem>(fm, "toolStripMenuItem" + number);
        }

        /// <summary>
        /// Worked cases: min 44 drops 19, 42 and 24, and max 90 drops 151, 135, 175, 201, 189 and
        /// 226. With both bounds set, 44 and 90 themselves stay, which shows that both bounds are
        /// inclusive. With both boxes empty, no row changes and a prompt is shown instead.
        /// </summary>
        [Theory]
        [InlineData("44", "", "44,81,151,135,90,175,51,201,189,226,60")]
        [InlineData("", "90", "44,81,19,90,51,42,60,24")]
        [InlineData("44", "90", "44,81,90,51,60")]
        [InlineData("", "", "44,81,19,151,135,90,175,51,201,189,226,42,60,24")]
        public void FilterByPrice_KeepsRowsInsideTheInclusiveBounds(string min, string max, string prices)
        {
            ListView list;
            using (Fm_Caiji fm = OpenWithGoods(out list))
            {
                Ui.Get<TextBox>(fm, "txt_jiage1").Text = min;
                Ui.Get<TextBox>(fm, "txt_jiage2").Text = max;
                Ui.Click(fm, "btn_Shaixuan_Click");
                Assert.Equal(prices, string.Join(",", Ui.Column(list, 2)));
                // After rows are removed, the numbers in column 0 must again run 1..n.
                Assert.Equal(Enumerable.Range(1, list.Items.Count).Select(i => i.ToString()), Ui.Column(list, 0));
                if (min == "" && max == "") Assert.Equal("请填写筛选的价格", Ui.LastMessage());
            }
        }

        /// <summary>
        /// The input holds two words, one per line. btn_guolv_Click removes the five titles that
        /// contain 简约 or 夏季, and btn_guolvbaoliu_Click keeps only those five and removes the other
        /// nine.
        /// </summary>
        [Theory]
        [InlineData("btn_guolv_Click", "简约手机壳款2,简约手机壳款5,夏季手机壳款6,简约手机壳款12,夏季手机壳款13")]
        [InlineData("btn_guolvbaoliu_Click", "复古手机壳款1,新款手机壳款3,新款手机壳款4,新款手机壳款7,复古手机壳款8,新款手机壳款9,新款手机壳款10,新款手机壳款11,新款手机壳款14")]
        public void FilterByTitleWords_DeletesOrKeepsRowsWithAnyWord(string handler, string removed)
        {
            ListView list;
            using (Fm_Caiji fm = OpenWithGoods(out list))
            {
                string[] before = Ui.Column(list, 1);
                Ui.Get<TextBox>(fm, "txt_guolv").Text = "简约\r\n夏季";
                Ui.Click(fm, handler);
                // Except keeps the order of the first sequence, so this also checks that the
                // surviving rows keep their relative order.
                Assert.Equal(before.Except(removed.Split(',')), Ui.Column(list, 1));
                Assert.Equal(Enumerable.Range(1, list.Items.Count).Select(i => i.ToString()), Ui.Column(list, 0));
                Ui.Get<TextBox>(fm, "txt_guolv").Text = "";
                Ui.Click(fm, handler);
                Assert.Equal("请填写过滤的关键词", Ui.LastMessage());
            }
        }

        [Fact]
        public void ReplaceSortAndOpen_WorkOnTheListedGoods()
        {
            ListView list;
            using (Fm_Caiji fm = OpenWithGoods(out list))
            {
                // Every title contains 手机壳, so after the replacement every title must contain 保护壳.
                Ui.Get<TextBox>(fm, "txt_oldtitle").Text = "手机壳";
                Ui.Get<TextBox>(fm, "txt_newtitle").Text = "保护壳";
                Ui.Click(fm, "btn_tihuan_Click");
                Assert.All(Ui.Column(list, 1), title => Assert.Contains("保护壳", title));

                // The first click on the price column sorts ascending and the second sorts
                // descending. Column 0 still reads 1..14 in display order after the sort.
                Ui.Call(fm, "lv_goodsinfo_ColumnClick", list, new ColumnClickEventArgs(2));
                Assert.Equal("19,24,42,44,51,60,81,90,135,151,175,189,201,226", string.Join(",", Ui.Column(list, 2)));
                Assert.Equal(Enumerable.Range(1, 14).Select(i => i.ToString()), Ui.Column(list, 0));
                Ui.Call(fm, "lv_goodsinfo_ColumnClick", list, new ColumnClickEventArgs(2));
                Assert.Equal("226,201,189,175,151,135,90,81,60,51,44,42,24,19", string.Join(",", Ui.Column(list, 2)));

                // After the descending sort, row 0 is the 226 row, so the expected link ends with
                // that row's goods id. The browser call is awaited rather than asserted at once.
                list.Items[0].Selected = true;
                Ui.Click(fm, "lv_goodsinfo_DoubleClick");
                Ui.WaitFor(() => Ui.HostLog().Contains("browser " + KeywordTests.Link + "3000277165"));
            }
        }

        [Fact]
        public void Menu_SelectsInvertsDeletesAndClears()
        {
            ListView list;
            using (Fm_Caiji fm = OpenWithGoods(out list))
            {
                // Going by the assertions, items 5 to 8 are select all, invert selection, delete
                // selected and clear, in that order.
                Item(fm, 5).PerformClick();
                Assert.Equal(14, list.SelectedItems.Count);
                // Deselecting rows 0 and 1 and then inverting leaves exactly those two selected.
                list.Items[0].Selected = false;
                list.Items[1].Selected = false;
                Item(fm, 6).PerformClick();
                Assert.Equal(new[] { 0, 1 }, list.SelectedIndices.Cast<int>());
                Item(fm, 7).PerformClick();
                Assert.Equal(12, list.Items.Count);
                // Rows 44 and 81 are gone, so the old third row, price 19, is now first.
                Assert.Equal("19", list.Items[0].SubItems[2].Text);
                Assert.Equal(Enumerable.Range(1, 12).Select(i => i.ToString()), Ui.Column(list, 0));
                Item(fm, 8).PerformClick();
                Assert.Equal(0, list.Items.Count);
                Assert.Equal(0, Ui.Get<int>(fm, "count_num"));
            }
        }

        [Fact]
        public void Menu_ExportsAndCopiesLinksTitlesAndSelections()
        {
            ListView list;
            using (Fm_Caiji fm = OpenWithGoods(out list))
            {
                // Each export writes into a file that already holds "kept" plus CRLF, and the
                // expected text keeps that line, so exports append rather than overwrite. The
                // success message is awaited before the file is read.
                string Export(int number)
                {
                    Ui.FileAnswer = Ui.TempFile(number + ".txt");
                    File.WriteAllText(Ui.FileAnswer, "kept\r\n");
                    Item(fm, number).PerformClick();
                    Ui.WaitForMessage("导入文件成功");
                    Ui.Messages.Clear();
                    return File.ReadAllText(Ui.FileAnswer);
                }
                string Copy(int number)
                {
                    Item(fm, number).PerformClick();
                    return Clipboard.GetText();
                }
                string[] links = Ui.Column(list, 4);
                string[] titles = Ui.Column(list, 1);
                // Expected formats: one link per line ending in CRLF; with titles, each line is
                // the link, six '=' and the title.
                string all = string.Concat(links.Select(l => l + "\r\n"));
                string allWithTitles = string.Concat(links.Select((l, i) => l + "======" + titles[i] + "\r\n"));
                // Items 9 and 10 export and copy all links, 11 and 12 do the same with titles, and
                // 26 exports titles only. Copies hold no "kept" line because they replace the
                // clipboard text.
                Assert.Equal("kept\r\n" + all, Export(9));
                Assert.Equal(all, Copy(10));
                Assert.Equal("kept\r\n" + allWithTitles, Export(11));
                Assert.Equal(allWithTitles, Copy(12));
                Assert.Equal("kept\r\n" + string.Concat(titles.Select(t => t + "\r\n")), Export(26));

                // Items 22 to 25 repeat those four actions on the selected rows 2 and 5 only, in
                // list order.
                list.Items[2].Selected = true;
                list.Items[5].Selected = true;
                string selected = links[2] + "\r\n" + links[5] + "\r\n";
                string selectedWithTitles = links[2] + "======" + titles[2] + "\r\n" + links[5] + "======" + titles[5] + "\r\n";
                Assert.Equal("kept\r\n" + selected, Export(22));
                Assert.Equal(selected, Copy(23));
                Assert.Equal("kept\r\n" + selectedWithTitles, Export(24));
                Assert.Equal(selectedWithTitles, Copy(25));
            }
        }

        [Fact]
        public void GoodsTools_ForAnUnpaidUser_ShowTheUpgradeMessage()
        {
            using (Fm_Caiji fm = Ui.Open(trial: "1"))
            {
                ListView list = KeywordTests.Collect(fm, "数据线");
                // Item 8, which clears the list for a paid user, shows the upgrade message here
                // instead, and the three 数据线 rows stay.
                Item(fm, 8).PerformClick();
                Assert.Equal("此为至尊版用户专享功能，如需使用请升级为至尊版。", Ui.LastMessage());
                Assert.Equal(3, list.Items.Count);
            }
        }

        [Fact]
        public void ShopLinkList_ImportsAddsDeletesAndClears()
        {
            using (Fm_Caiji fm = Ui.Open(tier: "0"))
            {
                ListView list = Ui.Get<ListView>(fm, "lv_wangwanghao");
                Ui.FileAnswer = Ui.TempFile("shops.txt");
                File.WriteAllText(Ui.FileAnswer, "https://shop.example/a\r\nhttps://shop.example/b\r\n");
                // Item 1 imports links, one per line. The second file has no trailing line break,
                // and its single link is still appended after the first two. New rows show the
                // state 未执行.
                Item(fm, 1).PerformClick();
                Ui.FileAnswer = Ui.TempFile("one.txt");
                File.WriteAllText(Ui.FileAnswer, "https://shop.example/c");
                Item(fm, 1).PerformClick();
                Assert.Equal(new[] { "https://shop.example/a", "https://shop.example/b", "https://shop.example/c" }, Ui.Column(list, 1));
                Assert.All(Ui.Column(list, 2), state => Assert.Equal("未执行", state));

                // Item 2 opens the add dialog, and its OK button appends the typed link as row 4.
                Item(fm, 2).PerformClick();
                Fm_Addww add = Application.OpenForms.OfType<Fm_Addww>().Last();
                Ui.Get<TextBox>(add, "txt_ww").Text = "https://shop.example/d";
                Ui.Get<Button>(add, "btn_ok").PerformClick();
                Assert.Equal(new[] { "1", "2", "3", "4" }, Ui.Column(list, 0));
                Assert.Equal("https://shop.example/d", list.Items[3].SubItems[1].Text);

                // Item 3 deletes the selected rows a and c, which leaves b and d renumbered 1 and
                // 2; item 4 then clears the list.
                list.Items[0].Selected = true;
                list.Items[2].Selected = true;
                Item(fm, 3).PerformClick();
                Assert.Equal(new[] { "https://shop.example/b", "https://shop.example/d" }, Ui.Column(list, 1));
                Assert.Equal(new[] { "1", "2" }, Ui.Column(list, 0));
                Item(fm, 4).PerformClick();
                Assert.Equal(0, list.Items.Count);
            }
        }
    }
}
