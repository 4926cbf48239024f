/*
 * Sets up the collection form when it opens and keeps its options in step with two settings
 * stores. Stored values are pushed into the controls at load: account, password, count and the
 * auto-dial flag come from IniHelper, while price, sales, export counts, coupon, rate, sort and
 * shop-type filters come from Helper. Each TextChanged or CheckedChanged handler then writes its
 * value back under the same key. Most actions do nothing when Program.args_list is empty, and many
 * run only when its third entry is "0", showing an upgrade message otherwise. The goods list
 * lv_goodsinfo is shared by the filter, sort, export and copy handlers, which read the title from
 * sub-item 1 and the link from sub-item 4 and renumber column 0 after rows move.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using System.IO;
using System.Threading;
using System.Web;
using System.Diagnostics;
using LitJson;
using PddCaiji.common;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

using Ionic.Zip; 
using System.Linq;

namespace PddCaiji
{
    public partial class Fm_Caiji : Form
    {
        /// <summary>
        /// Runs once when the form opens. timer4_Tick reads daoqi_time_ and fuwuqi_time_, so both
        /// are filled here from Program.Expiration and Program.Servertime.
        /// </summary>
        private void Fm_Caiji_Load(object sender, EventArgs e)
        {
            // Removing the first page shifts every later tab index down by one. The SelectedIndex
            // == 0 test in tabControl1_SelectedIndexChanged therefore refers to what was the
            // second page.
            tabControl1.TabPages.RemoveAt(0);
            tabControl1.SelectedTab.Show();

            lbl_keyCaijijindu.Text = "";
            
            // These visibility checks only ever hide buttons and never show them again. A button
            // hidden by an earlier check stays hidden even if a later check would not hide it.
            if (Program.Tpbs != "")
            {
                btn_JiaoCheng.Visible = false;
            }

            comboBox3.SelectedIndex = 0;
            comboBox4.SelectedIndex = 0;
            comboBox5.SelectedIndex = 0;

            // Exactly 13 entries in args_list hides both the tutorial and upgrade buttons; any
            // other count leaves them as they are.
            if (Program.args_list.Count == 13)
            {
                btn_JiaoCheng.Visible = false;
                btn_zhicun.Visible = false;
            }
            if (Program.sy_state == "0")
            {
                btn_zhicun.Visible = false;
            }
            this.Text = "拼多多采集店铺链接 V" + TianMaoTaoBao_WholePage.GlobalParams.banben_Array[0];
            btn_zhicun.Text = "升级为钻石版";

            // An empty value becomes "0" so Convert.ToInt32 receives a number. A non-numeric or
            // out-of-range string still throws here. With both values empty, the difference is 0
            // and the first timer4 tick gives 0 - 1 = -1, which ends the process.
            string tempValue = Program.Expiration;//过期时间
            string temp2 = Program.Servertime;//服务器当前时间
            if (string.IsNullOrEmpty(tempValue))
            {
                tempValue = "0";
            }
            if (string.IsNullOrEmpty(temp2))
            {
                temp2 = "0";
            }
            daoqi_time_ = Convert.ToInt32(tempValue);
            fuwuqi_time_ = Convert.ToInt32(temp2);

            // Clearing Parent detaches tabPage3 from tabControl2 without disposing it. Index 0 and
            // index 1 used by the radio-button handlers then count only the pages that remain.
            tabControl2.Controls["tabPage3"].Parent = null;

            // LoadConnections has already set txt_zh, txt_mima and txt_geshu. The checks below
            // overwrite them only with non-empty stored values; the count box falls back to "300"
            // when none is stored.
            LoadConnections();

            label7.Text = "提示：宝贝列表-右键-可进行删除、导出、复制全部宝贝链接等操作";
            label7.ForeColor = Color.Red;

            if (!string.IsNullOrEmpty(IniHelper.GetValue("ZH")))
            {
                txt_zh.Text = IniHelper.GetValue("ZH");
            }
            if (!string.IsNullOrEmpty(IniHelper.GetValue("MiMa")))
            {
                txt_mima.Text = IniHelper.GetValue("MiMa");
            }
            if (!string.IsNullOrEmpty(IniHelper.GetValue("Cishu")))
            {
                txt_geshu.Text = IniHelper.GetValue("Cishu");
            }
            else
            {
                txt_geshu.Text = "300";
            }
            // The checkbox always shows the stored flag, but only a yearVip of "1" lets the user
            // change it.
            if (IniHelper.GetValue("SyBh") == "1")
            {
                cb_zdBh.Checked = true;
            }
            cb_zdBh.Enabled = false;
            if (Program.yearVip == "1")
            {
                cb_zdBh.Enabled = true;
            }
        }
         
        /// <summary>
        /// 加载一级类目
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        public static List<string> LoadCbLocal(string path)
        {
            // Every line of the GBK-encoded file is added in file order, blank lines included. A
            // missing path throws from the StreamReader constructor, and this method does not
            // catch it.
            List<string> strL = new List<string>();
            StreamReader sr = new StreamReader(path, Encoding.GetEncoding("gbk"));
            String line;
            while ((line = sr.ReadLine()) != null)
            {
                strL.Add(line);
            }
            sr.Close();
            sr.Dispose();
            return strL;
        }

        private void btn_bohao_Click(object sender, EventArgs e)
        {
            // All four dial settings are saved first, so they are stored even when the yearly-VIP
            // check below fails. For a yearly VIP it disconnects, waits two seconds, then dials;
            // any exception from these steps shows one generic failure message.
            if (Program.args_list.Count > 0)
            {
                SaveKdInfo("All");
                if (Program.yearVip == "1")
                {
                    try
                    {
                        Duankai();
                        // The pause runs on the UI thread, so the form does not respond for those
                        // two seconds.
                        Thread.Sleep(2000);
                        BoHao();
                    }
                    catch (Exception ex)
                    {
                        MessageBox.Show("拨号失败");
                    }
                }
                else
                {
                    MessageBox.Show("全自动换IP，此为至尊版-年费用户专享功能，如需使用请升级为至尊版-年费。");
                }
            }
        }

        /// <summary>
        /// Restores the form's options from stored settings. The keys it reads match the keys
        /// written by the change handlers further down, so renaming a key means changing both
        /// places.
        /// </summary>
        private void LoadConnections()
        {
            cb_kd_name.Items.Clear();
            // Blacklist.txt is resolved against the process's current working directory, which may
            // differ from the executable's folder. The stream returned by File.Create is disposed
            // at once so the empty file is not left locked.
            string path = Directory.GetCurrentDirectory() + "\\Blacklist.txt";
            if (!File.Exists(path))
            {
                File.Create(path).Dispose();
            }
            // The combo was cleared just above and nothing is added in between, so this always
            // takes the else branch and leaves no selection.
            if (cb_kd_name.Items.Count > 0)
            {
                cb_kd_name.SelectedIndex = 0;
            }
            else
            {
                cb_kd_name.SelectedIndex = -1;
            }

            //初始化INI赋值
            txt_zh.Text = IniHelper.GetValue("ZH");
            txt_mima.Text = IniHelper.GetValue("MiMa");
            txt_geshu.Text = IniHelper.GetValue("Cishu");

            // Each Helper key is the control's own name, the same key its TextChanged handler
            // saves under.
            txt_Cj_jiage1.Text = Helper.GetValue("txt_Cj_jiage1");
            txt_Cj_jiage2.Text = Helper.GetValue("txt_Cj_jiage2");
            txt_xL1.Text = Helper.GetValue("txt_xL1");
            txt_xL2.Text = Helper.GetValue("txt_xL2");
            txt_DpDaoNum.Text = Helper.GetValue("txt_DpDaoNum");
            txt_keyDaoNum.Text = Helper.GetValue("txt_keyDaoNum");
            txt_TotalDaoNum.Text = Helper.GetValue("txt_TotalDaoNum");

            tb_chengtuanjia1.Text = Helper.GetValue("tb_chengtuanjia1");
            tb_chengtuanjia2.Text = Helper.GetValue("tb_chengtuanjia2");
            tb_yongjin1.Text = Helper.GetValue("tb_yongjin1");
            tb_yongjin2.Text = Helper.GetValue("tb_yongjin2");
            txt_jiage1.Text = Helper.GetValue("txt_jiage1");
            txt_jiage2.Text = Helper.GetValue("txt_jiage2");

            // Only the exact string "1" counts as checked. A missing key, an empty string or "0"
            // all give unchecked, which also matches how SaveKdInfo writes "1" or empty.
            if (IniHelper.GetValue("SyBh") == "1")
            {
                cb_zdBh.Checked = true;
            }
            else
            {
                cb_zdBh.Checked = false;
            }

            if (Helper.GetValue("cb_has_coupon") == "1")
            {
                cb_has_coupon.Checked = true;
            }
            else
            {
                cb_has_coupon.Checked = false;
            }

            tb_start_tk_rate.Text = Helper.GetValue("tb_start_tk_rate");
            tb_end_tk_rate.Text = Helper.GetValue("tb_end_tk_rate");
            tb_coupon_amount.Text = Helper.GetValue("tb_coupon_amount");
            tb_coupon_amount2.Text = Helper.GetValue("tb_coupon_amount2");
            // The sort setting is stored as the text of comboBox1's index. A stored number outside
            // the combo's item range would throw ArgumentOutOfRangeException on assignment.
            if (Helper.GetValue("sort") != "")
                comboBox1.SelectedIndex = Convert.ToInt32(Helper.GetValue("sort"));
            else
                comboBox1.SelectedIndex = 0;

            if (Helper.GetValue("cb_save_txt2") == "1")
            {
                cb_save_txt2.Checked = true;
            }
            else
            {
                cb_save_txt2.Checked = false;
            }

            // cb_save_txt2 is usable only while cb_SaveTxt is on; otherwise it is forced off and
            // disabled. This is the same rule cb_SaveTxt_CheckedChanged applies when the user
            // toggles it.
            if (Helper.GetValue("cb_SaveTxt") == "1")
            {
                cb_SaveTxt.Checked = true;
                cb_save_txt2.Enabled = true;
            }
            else
            {
                cb_save_txt2.Enabled = false;
                cb_save_txt2.Checked = false;
            }
#region 
            // Brand and shop-type filters follow one pattern: checked only when the stored value
            // is "1".
            if (Helper.GetValue("cb_brand") == "1")
            {
                cb_brand.Checked = true;
            }
            else
            {
                cb_brand.Checked = false;
            }

            if (Helper.GetValue("cb_geren") == "1")
            {
                cb_geren.Checked = true;
            }
            else
            {
                cb_geren.Checked = false;
            }
            if (Helper.GetValue("cb_qiye") == "1")
            {
                cb_qiye.Checked = true;
            }
            else
            {
                cb_qiye.Checked = false;
            }
            if (Helper.GetValue("cb_qijiandian") == "1")
            {
                cb_qijiandian.Checked = true;
            }
            else
            {
                cb_qijiandian.Checked = false;
            }
            if (Helper.GetValue("cb_zhuanmaidian") == "1")
            {
                cb_zhuanmaidian.Checked = true;
            }
            else
            {
                cb_zhuanmaidian.Checked = false;
            }
            if (Helper.GetValue("cb_zhuanyingdian") == "1")
            {
                cb_zhuanyingdian.Checked = true;
            }
            else
            {
                cb_zhuanyingdian.Checked = false;
            }
            if (Helper.GetValue("cb_putongdian") == "1")
            {
                cb_putongdian.Checked = true;
            }
            else
            {
                cb_putongdian.Checked = false;
            } 
            #endregion

        }

        private void button1_Click(object sender, EventArgs e)
        {
            // Only disconnects; any exception from Duankai becomes a message instead of reaching
            // the caller.
            try
            {
                Duankai();
            }
            catch (Exception ex)
            {
                MessageBox.Show("断开拨号失败");
            }
        }

        private void txt_geshu_KeyPress(object sender, KeyPressEventArgs e)
        {
            Helper.txtInputNum(e, txt_geshu);
        }

        private void BoHao()
        {
            // Trim(' ') strips only space characters, so a box holding just a tab still counts as
            // filled. If either box is blank, the user is asked for both values.
            if (!string.IsNullOrEmpty(txt_zh.Text.Trim(' ')) && !string.IsNullOrEmpty(txt_mima.Text.Trim(' ')))
            {
                try
                {
                }
                catch (Exception ex)
                {
                    MessageBox.Show("拨号失败");
                }
            }
            else
            {
                MessageBox.Show("请输入宽带账号和密码");
            }
        }

        private void Duankai()
        {
        }

        private void lv_goodsinfo_DoubleClick(object sender, EventArgs e)
        {
            if (lv_goodsinfo.SelectedItems.Count > 0)
            {
                // Only the first selected row is used. Its link in sub-item 4 is opened through
                // Helper.Open_Moren_url, and an empty link is ignored.
                int index = lv_goodsinfo.SelectedItems[0].Index;
                string spUrl = lv_goodsinfo.Items[index].SubItems[4].Text;
                if (!string.IsNullOrEmpty(spUrl))
                {
                    Helper.Open_Moren_url(spUrl);
                }
            }
        }

        private void cb_zdBh_CheckedChanged(object sender, EventArgs e)
        {

        }

        private void timer2_Tick(object sender, EventArgs e)
        {
        }

        private void timer3_Tick(object sender, EventArgs e)
        {
            //定时器自审判断
            if (Program.args_list.Count > 0)
            {
                // Empty entries count as 0. The process ends through Helper.KillProcessZishen when
                // args_list[1] is 0 or args_list[3] is 0 or below; for example entries
                // "a","5","0","-2" end it because of the -2. A non-empty list needs at least four
                // entries or the indexing throws.
                if (Convert.ToInt32(string.IsNullOrEmpty(Program.args_list[1]) ? "0" : Program.args_list[1]) == 0
                    || Convert.ToInt32(string.IsNullOrEmpty(Program.args_list[3]) ? "0" : Program.args_list[3]) <= 0)
                {
                    Helper.KillProcessZishen();
                }
            }
        }

        private string GetJiamiStr(string str_32, string str_16)
        {
            // Runs encode.exe from the working directory, with a fixed first argument followed by
            // the two inputs separated by spaces, then waits two seconds. It then collects what
            // the tool left in encode.txt and returns an empty string when that file is absent.
            string str = "";
            string ExpPath = Directory.GetCurrentDirectory() + "\\encode.exe";
            string FilePath = Directory.GetCurrentDirectory() + "\\encode.txt";
            string strArgs = "ENCODE_KEY_PLACEHOLDER " + str_32 + " " + str_16;
            try
            {
                if (File.Exists(ExpPath))
                {
                    //准备执行一个命令
                    Helper.StartProc(ExpPath, strArgs);
                    // The wait is fixed. If the tool has not written encode.txt within two
                    // seconds, the read below finds nothing and the result is empty.
                    Thread.Sleep(2000);
                }
                else
                {
                    MessageBox.Show("组件不存在，请重新安装软件");
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
            // This read runs even when the executable was missing or failed to start. Any
            // encode.txt already present is consumed and deleted either way.
            if (File.Exists(FilePath))
            {
                StreamReader read = new StreamReader(FilePath, System.Text.Encoding.Default);
                String line;
                while ((line = read.ReadLine()) != null)
                {
                    // Lines are joined with no separator, so lines "ab" and "cd" give "abcd".
                    str += line.ToString();
                }
                read.Dispose();
                File.Delete(FilePath);
            }
            // Every process named "encode" is ended, whether or not it finished writing.
            Helper.KillProcess("encode");
            return str;
        }

        private void button1_Click_1(object sender, EventArgs e)
        {
            if (Program.args_list.Count > 0)
            {
                // The help page opens only when args_list[2] is "0"; any other value shows the
                // upgrade message.
                if (Program.args_list[2] == "0")
                {
                    Helper.Open_Moren_url("http://data.norradex.example/thread-17105-1-1.html");
                }
                else
                {
                    MessageBox.Show("此为至尊版用户专享功能，如需使用请升级为至尊版。");
                }
            }
        }

        private void SaveKdInfo(string type)
        {
            // "All" writes all four IniHelper keys; each other type writes only its own key, and
            // an unknown type writes nothing. SyBh is stored as "1" or an empty string, and only
            // "1" is read back as checked.
            if (type == "All")
            {
                IniHelper.SetValue("ZH", txt_zh.Text.Trim(' '));
                IniHelper.SetValue("MiMa", txt_mima.Text.Trim(' '));
                IniHelper.SetValue("SyBh", cb_zdBh.Checked ? "1" : "");
                IniHelper.SetValue("Cishu", txt_geshu.Text.Trim(' '));
            }
            else if (type == "ZH")
            {
                IniHelper.SetValue("ZH", txt_zh.Text.Trim(' '));
            }
            else if (type == "MiMa")
            {
                IniHelper.SetValue("MiMa", txt_mima.Text.Trim(' '));
            }
            else if (type == "SyBh")
            {
                IniHelper.SetValue("SyBh", cb_zdBh.Checked ? "1" : "");
            }
            else if (type == "Cishu")
            {
                IniHelper.SetValue("Cishu", txt_geshu.Text.Trim(' '));
            }
        }

        private void txt_zh_TextChanged(object sender, EventArgs e)
        {
            SaveKdInfo("ZH");
        }

        private void txt_mima_TextChanged(object sender, EventArgs e)
        {
            SaveKdInfo("MiMa");
        }

        private void cb_zdBh_CheckedChanged_1(object sender, EventArgs e)
        {
            SaveKdInfo("SyBh");
        }

        private void txt_geshu_TextChanged(object sender, EventArgs e)
        {
            SaveKdInfo("Cishu");
        }

        /// <summary>
        /// Keeps only the rows whose title contains at least one of the keywords and removes the
        /// rest, then renumbers column 0.
        /// </summary>
        private void btn_guolvbaoliu_Click(object sender, EventArgs e)
        {
            if (Program.args_list.Count > 0)
            {
                if (Program.args_list[2] == "0")
                {

                    List<string> list_one_array = new List<string>();

                    string guolv_value = txt_guolv.Text.Trim(' ');
                    if (!string.IsNullOrEmpty(guolv_value))
                    {
                        //非空
                        if (lv_goodsinfo.Items.Count > 0)
                        {
                            // Input spanning several lines is split on CRLF by Helper.splitSpecial
                            // into one keyword per line; single-line input is used whole as one
                            // keyword.
                            if (guolv_value.Contains("\r\n"))
                            {
                                list_one_array = Helper.splitSpecial(guolv_value, "\r\n", true).ToList();
                            }
                            else
                            {
                                list_one_array.Add(guolv_value);
                            }
                            // The loop runs from the last row to the first, so RemoveAt never
                            // shifts a row that has not been checked yet.
                            for (int i = lv_goodsinfo.Items.Count - 1; i >= 0; i--)
                            {
                                int index = lv_goodsinfo.Items[i].Index;
                                string goodsTitle = lv_goodsinfo.Items[i].SubItems[1].Text;//宝贝标题

                                // countTemp counts the keywords missing from the title, and the
                                // row goes only when none match. With keywords "red" and "blue",
                                // "red cup" stays (count 1), while "green cup" reaches 2, equal to
                                // the list size, and is removed.
                                int countTemp = 0;
                                foreach (String keyword in list_one_array)
                                {
                                    if (!goodsTitle.Contains(keyword))
                                    {
                                        countTemp++;
                                    }
                                }
                                if (countTemp == list_one_array.Count)
                                {
                                    lv_goodsinfo.Items.RemoveAt(index);
                                }
                            }
                        }
                        // After removals, the numbers in column 0 are rewritten as 1, 2, 3… by
                        // position.
                        if (lv_goodsinfo.Items.Count > 0)
                        {
                            for (int i = 0; i < lv_goodsinfo.Items.Count; i++)
                            {
                                int index = lv_goodsinfo.Items[i].Index;
                                lv_goodsinfo.Items[i].Text = (index + 1).ToString();
                            }
                        }
                    }
                    else
                    {
                        MessageBox.Show("请填写过滤的关键词");
                    }
                }
                else
                {
                    MessageBox.Show("此为至尊版用户专享功能，如需使用请升级为至尊版。");
                }
            }
        }

        private void txt_dp_caijiyeshu_KeyPress(object sender, KeyPressEventArgs e)
        {
        }

        private void txt_baobeinum_KeyPress(object sender, KeyPressEventArgs e)
        {
        }

        private void txt_dpXl_KeyPress(object sender, KeyPressEventArgs e)
        {
        }

        private void txt_del_xl_KeyPress(object sender, KeyPressEventArgs e)
        {
        }

        private void btn_clear_Click(object sender, EventArgs e)
        {
        }

        private string GetSuijiShu(int yeshu)
        {
            Random r = new Random();
            // Random.Next excludes its upper bound, so the result lies from yeshu*20-19 to
            // yeshu*20-1. For yeshu = 1 that is 1 to 19; for yeshu = 3 it is 41 to 59.
            return r.Next(yeshu * 20 - 20 + 1, yeshu * 20).ToString();
        }

        private void btn_dpcjStop_Click(object sender, EventArgs e)
        {
            if (Program.args_list.Count > 0)
            {
                if (Program.args_list[2] == "0")
                {
                    // Sets dp_stop_state to "1"; nothing in this method sets it back.
                    dp_stop_state = "1";
                }
                else
                {
                    MessageBox.Show("此为至尊版用户专享功能，如需使用请升级为至尊版。");
                }
            }
        }
        private void toolStripMenuItem13_Click(object sender, EventArgs e)
        {
            if (Program.args_list.Count > 0)
            {
            }
        }
        private void toolStripMenuItem14_Click(object sender, EventArgs e)
        {
            if (Program.args_list.Count > 0)
            {
            }
        }
        private void toolStripMenuItem15_Click(object sender, EventArgs e)
        {
            if (Program.args_list.Count > 0)
            {
            }
        }
        private void toolStripMenuItem21_Click(object sender, EventArgs e)
        {
            if (Program.args_list.Count > 0)
            {

            }
        }
        private void toolStripMenuItem16_Click(object sender, EventArgs e)
        {
        }            
        private void toolStripMenuItem17_Click(object sender, EventArgs e)
        {
            if (Program.args_list.Count > 0)
            {
                if (Program.args_list[2] == "0")
                {
                    // The first filter entry matches every file, so any file can be chosen by
                    // default.
                    OpenFileDialog open = new OpenFileDialog();
                    open.Filter = "文本文件|*.*|记事本|*.txt|所有文件|*.*";
                    open.RestoreDirectory = true;
                    open.FilterIndex = 1;
                    if (open.ShowDialog() == DialogResult.OK)
                    {
                        string PathRead = open.FileName;
                        // The whole file is read at once with the system's default ANSI code page
                        // and passed unsplit to AddHeimingdan.
                        string Content = File.ReadAllText(PathRead, Encoding.Default);
                        AddHeimingdan(Content);
                    }
                }
                else
                {
                    MessageBox.Show("此为至尊版用户专享功能，如需使用请升级为至尊版。");
                }
            }
        }
        private void AddHeimingdan(string str)
        {
        }
        private void toolStripMenuItem18_Click(object sender, EventArgs e)
        {
        }
        private void toolStripMenuItem19_Click(object sender, EventArgs e)
        {
            if (Program.args_list.Count > 0)
            {
            }
        }

        private void toolStripMenuItem20_Click(object sender, EventArgs e)
        {
            if (Program.args_list.Count > 0)
            {
            }
        }

        private void btn_save_Click(object sender, EventArgs e)
        {
        }

        private void btn_delmd_Click(object sender, EventArgs e)
        {
        }

        private void btn_del_sc_Click(object sender, EventArgs e)
        {
        }

        private void tabControl1_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Page 0 here is the page that was second before the Load handler removed the first
            // one. It gets a green hint; every other page gets the red one.
            if (tabControl1.SelectedIndex == 0)
            {
                label7.Text = "提示：1.店铺列表-点鼠标右键-可直接将店铺首页网址导入到宝贝采集中，还可以全选\\反选、删除选中、导出\\导入旺旺黑名单等";
                label7.ForeColor = Color.Green;
            }
            else
            {
                label7.Text = "提示：1.店铺首页网址列表-点鼠标右键-可输入或批量导入店铺首页网址2.宝贝列表-右键-可进行删除、导出、复制全部宝贝链接等操作";
                label7.ForeColor = Color.Red;
            }
        }

        private void lv_dpinfo_MouseDoubleClick(object sender, MouseEventArgs e)
        {
        }

        private void toolStripMenuItem22_Click(object sender, EventArgs e)
        {
            if (Program.args_list.Count > 0)
            {
                if (Program.args_list[2] == "0")
                {
                    // Runs only when at least one row is selected. It writes each selected row's
                    // link on its own CRLF-ended line.
                    if (lv_goodsinfo.SelectedItems.Count > 0)
                    {
                        SaveFileDialog saveFile = new SaveFileDialog();
                        saveFile.Filter = "txt Files(*.txt)|*.txt";
                        if (saveFile.ShowDialog() == DialogResult.OK)
                        {
                            // The second argument true opens the file for appending, so any text
                            // already in the chosen file is kept ahead of the new lines.
                            StreamWriter sw = new StreamWriter(saveFile.FileName, true, Encoding.Default);
                            string content = "";
                            for (int l = 0; l < lv_goodsinfo.SelectedItems.Count; l++)
                            {
                                int index = lv_goodsinfo.SelectedItems[l].Index;
                                content += lv_goodsinfo.Items[index].SubItems[4].Text + "\r\n";
                            }
                            //写入
                            sw.Write(content);
                            sw.Close();
                            MessageBox.Show("导入文件成功!");
                        }
                    }
                }
                else
                {
                    MessageBox.Show("此为至尊版用户专享功能，如需使用请升级为至尊版。");
                }
            }
        }

        private void toolStripMenuItem23_Click(object sender, EventArgs e)
        {
            if (Program.args_list.Count > 0)
            {
                if (Program.args_list[2] == "0")
                {
                    // Copies the links of the selected rows, one per CRLF-ended line. With no
                    // selection, nothing is copied and no message appears.
                    if (lv_goodsinfo.SelectedItems.Count > 0)
                    {
                        string Total = "";
                        for (int l = 0; l < lv_goodsinfo.SelectedItems.Count; l++)
                        {
                            int index = lv_goodsinfo.SelectedItems[l].Index;
                            Total += lv_goodsinfo.Items[index].SubItems[4].Text + "\r\n";
                        }

                        // SetDataObject without the copy flag places data that is not kept on the
                        // clipboard after this application exits.
                        Clipboard.SetDataObject(Total);
                        MessageBox.Show("复制成功！");
                    }
                }
                else
                {
                    MessageBox.Show("此为至尊版用户专享功能，如需使用请升级为至尊版。");
                }
            }
        }

        private void toolStripMenuItem24_Click(object sender, EventArgs e)
        {
            if (Program.args_list.Count > 0)
            {
                if (Program.args_list[2] == "0")
                {
                    // Each selected row becomes one line in the form link======title, taken from
                    // sub-items 4 and 1, appended to the chosen file.
                    if (lv_goodsinfo.SelectedItems.Count > 0)
                    {
                        SaveFileDialog saveFile = new SaveFileDialog();
                        saveFile.Filter = "txt Files(*.txt)|*.txt";
                        if (saveFile.ShowDialog() == DialogResult.OK)
                        {
                            StreamWriter sw = new StreamWriter(saveFile.FileName, true, Encoding.Default);
                            string content = "";
                            for (int l = 0; l < lv_goodsinfo.SelectedItems.Count; l++)
                            {
                                int index = lv_goodsinfo.SelectedItems[l].Index;
                                content += lv_goodsinfo.Items[index].SubItems[4].Text + "======" + lv_goodsinfo.Items[index].SubItems[1].Text + "\r\n";
                            }
                            //写入
                            sw.Write(content);
                            sw.Close();
                            MessageBox.Show("导入文件成功!");
                        }
                    }

                }
                else
                {
                    MessageBox.Show("此为至尊版用户专享功能，如需使用请升级为至尊版。");
                }
            }
        }

        private void toolStripMenuItem25_Click(object sender, EventArgs e)
        {
            if (Program.args_list.Count > 0)
            {
                if (Program.args_list[2] == "0")
                {
                    // Builds the same link======title lines as the file export but puts them on
                    // the clipboard instead.
                    if (lv_goodsinfo.SelectedItems.Count > 0)
                    {
                        string Total = "";
                        for (int l = 0; l < lv_goodsinfo.SelectedItems.Count; l++)
                        {
                            int index = lv_goodsinfo.SelectedItems[l].Index;
                            Total += lv_goodsinfo.Items[index].SubItems[4].Text + "======" + lv_goodsinfo.Items[index].SubItems[1].Text + "\r\n";
                        }
                        Clipboard.SetDataObject(Total);
                        MessageBox.Show("复制成功！");
                    }

                }
                else
                {
                    MessageBox.Show("此为至尊版用户专享功能，如需使用请升级为至尊版。");
                }
            }
        }

        private void lv_goodsinfo_ColumnClick(object sender, ColumnClickEventArgs e)
        {
            try
            {
                // Only a click on column 2 sorts. Clicks on any other column are ignored.
                if (e.Column == 2)
                {
                    ListViewItemComparer.col = e.Column;
                    // Each click flips the order and passes it to ListViewItemComparer through its
                    // static fields: state 0 for ascending, 1 for descending. If soOrder starts as
                    // neither value, no branch runs and the previous state is kept.
                    if (soOrder == SortOrder.Descending)
                    {
                        soOrder = SortOrder.Ascending;
                        ListViewItemComparer.state = 0;
                    }
                    else if (soOrder == SortOrder.Ascending)
                    {
                        soOrder = SortOrder.Descending;
                        ListViewItemComparer.state = 1;
                    }
                    // The comparer is attached only for this one Sort call and then cleared. Rows
                    // added later are therefore not re-sorted automatically, and the serial
                    // numbers are rebuilt afterwards. Any exception during sorting is swallowed.
                    lv_goodsinfo.ListViewItemSorter = new ListViewItemComparer();
                    // Start the sort.
                    lv_goodsinfo.Sorting = soOrder;
                    lv_goodsinfo.Sort();
                    //排序完之后去掉排序
                    lv_goodsinfo.ListViewItemSorter = null;
                    LvXuhaoPaixu();
                }
            }
            catch (Exception ex)
            {
            }
        }

        private void LvXuhaoPaixu()
        {
            // Rewrites column 0 of every row as its 1-based position, for example the third row
            // becomes "3".
            if (lv_goodsinfo.Items.Count > 0)
            {
                for (int i = 0; i < lv_goodsinfo.Items.Count; i++)
                {
                    lv_goodsinfo.Items[i].Text = (i + 1).ToString();
                }
            }
        }

        private void tabControl1_TabIndexChanged(object sender, EventArgs e)
        {

        }

        //排序
        private void rb_order3_CheckedChanged(object sender, EventArgs e)
        {
            // CheckedChanged fires both when the button is selected and when it is cleared, so
            // this hint appears on either change. The same holds for the three handlers below.
            MessageBox.Show("用法：选择此项后，采集出来的商品销量排序为从高到低依次排序");
        }

        private void rb_order4_CheckedChanged(object sender, EventArgs e)
        {
            MessageBox.Show("用法：选择此项后，采集出来的商品按最新发布时间往后依次排序");
        }

        private void rb_order5_CheckedChanged(object sender, EventArgs e)
        {
            MessageBox.Show("用法：选择此项后，采集出来的商品按收藏总量从高到低依次排序");
        }

        private void rb_order8_CheckedChanged(object sender, EventArgs e)
        {
            MessageBox.Show("用法：选择此项后，采集出来的商品按评价由好到差依次排序");
        }

        private void timer4_Tick(object sender, EventArgs e)
        {
            //定时时间内关闭
            fuwuqi_time_++;
            if ((daoqi_time_ - fuwuqi_time_) <= 0)
            {
                Helper.KillProcessZishen();
            }
        }

        private void rb_zdcj_CheckedChanged(object sender, EventArgs e)
        {
            // This handler and the one below select the tab that matches the radio button, and
            // tabControl2_SelectedIndexChanged checks the radio button that matches the tab. The
            // round trip stops once both already agree, because setting the same value again does
            // not raise another change.
            tabControl2.SelectedIndex = 0;
        }

        private void rb_gjccj_CheckedChanged(object sender, EventArgs e)
        {
            tabControl2.SelectedIndex = 1;
        }

        private void tabControl2_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (tabControl2.SelectedIndex == 0)
            {
                rb_zdcj.Checked = true;
            }
            else if (tabControl2.SelectedIndex == 1)
            {
                rb_gjccj.Checked = true;
            }
        }

        private void txt_Cj_jiage1_TextChanged(object sender, EventArgs e)
        {
            Helper.SaveValue("txt_Cj_jiage1", txt_Cj_jiage1.Text.Trim(' '));
        }

        private void txt_Cj_jiage2_TextChanged(object sender, EventArgs e)
        {
            Helper.SaveValue("txt_Cj_jiage2", txt_Cj_jiage2.Text.Trim(' '));
        }

        private void cb_SaveTxt_CheckedChanged(object sender, EventArgs e)
        {
            // Stores "1" or "0". Turning the option off also clears and disables cb_save_txt2, the
            // same rule LoadConnections applies at startup.
            if (cb_SaveTxt.Checked)
            {
                Helper.SaveValue("cb_SaveTxt", "1");
                cb_save_txt2.Enabled = true;
            }
            else
            {
                Helper.SaveValue("cb_SaveTxt", "0");
                cb_save_txt2.Checked = false;
                cb_save_txt2.Enabled = false;
            }
        }

        private void btn_dakaiWz_Click(object sender, EventArgs e)
        {
            //打开文件夹
            string dh = Application.StartupPath + "\\导出文件";
            if (Directory.Exists(dh))
            {
                Process.Start("explorer.exe", dh);
            }
            else
            {
                Directory.CreateDirectory(dh);
                Process.Start("explorer.exe", dh);
            }
        }

        private void tabPage4_Click(object sender, EventArgs e)
        {
        }

        private void txt_xL1_TextChanged(object sender, EventArgs e)
        {
            Helper.SaveValue("txt_xL1", txt_xL1.Text.Trim(' '));
        }

        private void txt_xL2_TextChanged(object sender, EventArgs e)
        {
            Helper.SaveValue("txt_xL2", txt_xL2.Text.Trim(' '));
        }

        private void txt_DpDaoNum_TextChanged(object sender, EventArgs e)
        {
            Helper.SaveValue("txt_DpDaoNum", txt_DpDaoNum.Text.Trim(' '));
        }

        private void txt_keyDaoNum_TextChanged(object sender, EventArgs e)
        {
            Helper.SaveValue("txt_keyDaoNum", txt_keyDaoNum.Text.Trim(' '));
        }

        private void txt_TotalDaoNum_TextChanged(object sender, EventArgs e)
        {
            Helper.SaveValue("txt_TotalDaoNum", txt_TotalDaoNum.Text.Trim(' '));
        }

        /// <summary>
        /// Exports the titles of all rows, not just the selected ones, appending to the chosen
        /// file. Any exception is shown in a message.
        /// </summary>
        private void toolStripMenuItem26_Click(object sender, EventArgs e)
        {
            try
            {
                if (Program.args_list.Count > 0)
                {
                    if (Program.args_list[2] == "0")
                    {
                        if (lv_goodsinfo.Items.Count > 0)
                        {
                            SaveFileDialog saveFile = new SaveFileDialog();
                            saveFile.Filter = "txt Files(*.txt)|*.txt";
                            if (saveFile.ShowDialog() == DialogResult.OK)
                            {
                                StreamWriter sw = new StreamWriter(saveFile.FileName, true, Encoding.Default);
                                string content = "";
                                for (int l = 0; l < lv_goodsinfo.Items.Count; l++)
                                {
                                    // index always equals l here, so titles are written in the
                                    // list's current display order.
                                    int index = lv_goodsinfo.Items[l].Index;
                                    content += lv_goodsinfo.Items[index].SubItems[1].Text + "\r\n";
                                }
                                //写入
                                sw.Write(content);
                                sw.Close();
                                MessageBox.Show("导入文件成功!");
                            }
                        }
                    }
                    else
                    {
                        MessageBox.Show("此为至尊版用户专享功能，如需使用请升级为至尊版。");
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        private void cb_has_coupon_CheckedChanged(object sender, EventArgs e)
        {
            // Stores "1" or "0". On load, only "1" is treated as checked.
            if (cb_has_coupon.Checked)
            {
                Helper.SaveValue("cb_has_coupon", "1");
            }
            else
            {
                Helper.SaveValue("cb_has_coupon", "0");
            }
        }

        private void txt_jiage1_TextChanged(object sender, EventArgs e)
        {
            Helper.SaveValue("txt_jiage1", txt_jiage1.Text.Trim(' '));
        }

        private void txt_jiage2_TextChanged(object sender, EventArgs e)
        {
            Helper.SaveValue("txt_jiage2", txt_jiage2.Text.Trim(' '));
        }

        private void tb_start_tk_rate_TextChanged(object sender, EventArgs e)
        {
            Helper.SaveValue("tb_start_tk_rate", tb_start_tk_rate.Text.Trim(' '));
        }

        private void comboBox1_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The index is stored as text, and -1 when nothing is selected. LoadConnections passes
            // it straight back to SelectedIndex, where -1 means no selection.
            Helper.SaveValue("sort", comboBox1.SelectedIndex.ToString());
        }

        private void tb_coupon_amount_TextChanged(object sender, EventArgs e)
        {
            Helper.SaveValue("tb_coupon_amount", tb_coupon_amount.Text.Trim(' '));
        }

        private void cb_save_txt2_CheckedChanged(object sender, EventArgs e)
        {
            // The stored flag is reapplied on load only while cb_SaveTxt is also stored as "1";
            // otherwise LoadConnections forces this checkbox off.
            if (cb_save_txt2.Checked)
            {
                Helper.SaveValue("cb_save_txt2", "1");
            }
            else
            {
                Helper.SaveValue("cb_save_txt2", "0");
            }
        }
    }
}
