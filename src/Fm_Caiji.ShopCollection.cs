/*
 * Collects shop records page by page from a merchant-list API call, filters them on the client,
 * and either lists them in list_shopcaiji or appends their shop links to a text file.
 * btn_kaishi_Click reads the filter controls into shared fields (TotalXl, TuiGuangyongjin,
 * Wuliupingfen, Fuwupingfen, Miaoshupingfen, GuanjianCi) and starts GetData on a background
 * thread, and GetData posts every UI change back through Invoke. The worker and btn_tingzhi_Click
 * share stop_state, while count_num numbers the rows and counts toward the 30-shop cap applied
 * when Program.sy_state is "1". The option handlers pass each control's value to Helper.SaveValue
 * as it changes, and the context-menu handlers select, delete, renumber, copy or export rows,
 * reading the shop ID from sub-item 2.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using System.Threading;
using System.Web;
using System.Windows.Forms;
using LitJson;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using PddCaiji.common;
using TianMaoTaoBao_WholePage;

namespace PddCaiji
{
    public partial class Fm_Caiji : Form
    {
        #region 界面选项
        /// <summary>
        /// Passes "1" or "0" to Helper.SaveValue under the checkbox's own name. The five handlers
        /// that follow repeat this pattern, each with its own key.
        /// </summary>
        private void cb_geren_CheckedChanged(object sender, EventArgs e)
        {
            if (cb_geren.Checked)
            {
                Helper.SaveValue("cb_geren", "1");
            }
            else
            {
                Helper.SaveValue("cb_geren", "0");

            }
        }

        /// <summary>
        /// Same "1"/"0" encoding as cb_geren, stored under the key cb_qiye.
        /// </summary>
        private void cb_qiye_CheckedChanged(object sender, EventArgs e)
        {
            if (cb_qiye.Checked)
            {
                Helper.SaveValue("cb_qiye", "1");
            }
            else
            {
                Helper.SaveValue("cb_qiye", "0");

            }
        }

        private void cb_qijiandian_CheckedChanged(object sender, EventArgs e)
        {
            if (cb_qijiandian.Checked)
            {
                Helper.SaveValue("cb_qijiandian", "1");
            }
            else
            {
                Helper.SaveValue("cb_qijiandian", "0");

            }
        }

        private void cb_zhuanmaidian_CheckedChanged(object sender, EventArgs e)
        {
            if (cb_zhuanmaidian.Checked)
            {
                Helper.SaveValue("cb_zhuanmaidian", "1");
            }
            else
            {
                Helper.SaveValue("cb_zhuanmaidian", "0");

            }
        }

        /// <summary>
        /// Same "1"/"0" encoding, stored under the key cb_zhuanyingdian.
        /// </summary>
        private void cb_zhuanyingdian_CheckedChanged(object sender, EventArgs e)
        {
            if (cb_zhuanyingdian.Checked)
            {
                Helper.SaveValue("cb_zhuanyingdian", "1");
            }
            else
            {
                Helper.SaveValue("cb_zhuanyingdian", "0");
            }
        }

        private void cb_putongdian_CheckedChanged(object sender, EventArgs e)
        {
            if (cb_putongdian.Checked)
            {
                Helper.SaveValue("cb_putongdian", "1");
            }
            else
            {
                Helper.SaveValue("cb_putongdian", "0");

            }
        }

        /// <summary>
        /// TextChanged fires on every edit, so the value is saved after each keystroke. Trim(' ')
        /// strips only space characters, so tabs or other whitespace stay in the saved text.
        /// </summary>
        private void tb_end_tk_rate_TextChanged(object sender, EventArgs e)
        {
            Helper.SaveValue("tb_end_tk_rate", tb_end_tk_rate.Text.Trim(' '));
        }

        /// <summary>
        /// Saved on every edit with only spaces trimmed, like tb_end_tk_rate.
        /// </summary>
        private void tb_coupon_amount2_TextChanged(object sender, EventArgs e)
        {
            Helper.SaveValue("tb_coupon_amount2", tb_coupon_amount2.Text.Trim(' '));

        }

        /// <summary>
        /// tb_chengtuanjia1 and tb_chengtuanjia2 are saved separately, each under its own name, on
        /// every edit.
        /// </summary>
        private void tb_chengtuanjia1_TextChanged(object sender, EventArgs e)
        {
            Helper.SaveValue("tb_chengtuanjia1", tb_chengtuanjia1.Text.Trim(' '));

        }

        private void tb_chengtuanjia2_TextChanged(object sender, EventArgs e)
        {
            Helper.SaveValue("tb_chengtuanjia2", tb_chengtuanjia2.Text.Trim(' '));

        }

        /// <summary>
        /// Same "1"/"0" encoding as the other checkboxes, stored under the key cb_brand.
        /// </summary>
        private void cb_brand_CheckedChanged(object sender, EventArgs e)
        {
            if (cb_brand.Checked)
            {
                Helper.SaveValue("cb_brand", "1");
            }
            else
            {
                Helper.SaveValue("cb_brand", "0");

            }
        }

        private void tabPage1_Click(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// tb_yongjin1 and tb_yongjin2 are saved independently. Nothing here checks that one is
        /// lower than the other or that either is a number.
        /// </summary>
        private void tb_yongjin1_TextChanged(object sender, EventArgs e)
        {
            Helper.SaveValue("tb_yongjin1", tb_yongjin1.Text.Trim(' '));

        }

        private void tb_yongjin2_TextChanged(object sender, EventArgs e)
        {
            Helper.SaveValue("tb_yongjin2", tb_yongjin2.Text.Trim(' '));

        }
        #endregion

        #region 采集列表
        /// <summary>
        /// Runs on the UI thread. It turns the filter controls into strings and shared fields,
        /// disables 开始, and hands the request parameters to GetData on a new thread.
        /// </summary>
        private void btn_kaishi_Click(object sender, EventArgs e)
        {
            string savetxtPath = Application.StartupPath + "\\导出文件\\商品链接保存到本地.txt";//采集到本地时，记得清空文件内容
            // The file is emptied only when it already exists and cb_SaveTxt is "1". GetData then
            // appends to it per shop with mode 1, so links from an earlier run are not kept next
            // to this run's links.
            if (File.Exists(savetxtPath))
            {
                if (Helper.GetValue("cb_SaveTxt") == "1")
                {
                    Helper.Write_txt(savetxtPath, "", 0);//清空文件内容
                }
            }

            // These act as flags. Any non-empty value makes GetData add the matching request
            // parameter, and an empty string leaves the parameter out.
            string has_clt_cpn = "";
            string has_coupon = "";
            string merchant_type_list = "";
            string mall_id_list = "";
            string catid = "";
            if (cb_scq.Checked)
            {
                has_clt_cpn = "1";
            }
            if (cb_yhq.Checked)
            {
                has_coupon = "1";
            }
            // Builds a comma list of the checked merchant types, with a comma only between
            // entries. Example: boxes 2 and 4 checked give "2,4", which GetData sends as "[2,4]".
            if (cb_type1.Checked)
            {
                merchant_type_list += "1";
            }
            if (cb_type2.Checked)
            {
                if (merchant_type_list != "")
                {
                    merchant_type_list += ",2";
                }
                else
                {
                    merchant_type_list += "2";
                }
            }
            if (cb_type3.Checked)
            {
                if (merchant_type_list != "")
                {
                    merchant_type_list += ",3";
                }
                else
                {
                    merchant_type_list += "3";
                }
            }
            if (cb_type4.Checked)
            {
                if (merchant_type_list != "")
                {
                    merchant_type_list += ",4";
                }
                else
                {
                    merchant_type_list += "4";
                }
            }
            if (cb_type5.Checked)
            {
                if (merchant_type_list != "")
                {
                    merchant_type_list += ",5";
                }
                else
                {
                    merchant_type_list += "5";
                }
            }
            if (cb_type6.Checked)
            {
                if (merchant_type_list != "")
                {
                    merchant_type_list += ",6";
                }
                else
                {
                    merchant_type_list += "6";
                }
            }
            // With no comma the text is used as typed. Otherwise each part is rejoined with a
            // trailing comma that is then removed, so "11,22" comes out as "11,22". Spaces around
            // IDs are not trimmed.
            if (!string.IsNullOrWhiteSpace(txt_shopids.Text))
            {
                if (txt_shopids.Text.Contains(","))
                {
                    string[] shopids = txt_shopids.Text.Split(',');
                    for (int i = 0; i < shopids.Length; i++)
                    {
                        mall_id_list = mall_id_list + shopids[i] + ",";
                    }
                    if (mall_id_list.Contains(","))
                    {
                        // Removes only the single comma appended after the last part.
                        mall_id_list = mall_id_list.Remove(mall_id_list.LastIndexOf(","), 1);
                    }
                }
                else
                {
                    mall_id_list = txt_shopids.Text;
                }
            }
            // The filters of the previous run are cleared first. A range filter is set only when
            // both of its boxes are filled. It is stored as "low-high" and split again per shop.
            TotalXl = TuiGuangyongjin = Wuliupingfen = Fuwupingfen = Miaoshupingfen = "";
            if (!string.IsNullOrWhiteSpace(textBox1.Text) && !string.IsNullOrWhiteSpace(textBox2.Text))
            {
                TotalXl = textBox1.Text + "-" + textBox2.Text;
            }
            if (!string.IsNullOrWhiteSpace(textBox6.Text) && !string.IsNullOrWhiteSpace(textBox5.Text))
            {
                TuiGuangyongjin = textBox6.Text + "-" + textBox5.Text;
            }
            // "请选择" is the placeholder meaning no filter. Any other selection must equal the
            // shop's score text exactly.
            if (comboBox3.Text != "请选择")
            {
                Wuliupingfen = comboBox3.Text;
            }
            if (comboBox4.Text != "请选择")
            {
                Fuwupingfen = comboBox4.Text;
            }
            if (comboBox5.Text != "请选择")
            {
                Miaoshupingfen = comboBox5.Text;
            }
            // The box's lines are rejoined with CRLF so GetData can split them back into separate
            // keywords. An empty box turns the keyword filter off.
            if (!string.IsNullOrWhiteSpace(txt_keywork.Text))
            {
                GuanjianCi = string.Join("\r\n", txt_keywork.Lines);
            }
            else
            {
                GuanjianCi = "";
            }
            // Disabled so a second worker cannot start while this one runs. btnstate or
            // btn_enable2 turn it back on when the worker ends or is stopped.
            btn_kaishi.Enabled = false;
            // The delegate captures this method's local strings. The range and keyword filters
            // travel through the shared fields set above instead.
            th = new Thread(new ThreadStart(delegate { GetData(has_clt_cpn, has_coupon, merchant_type_list, mall_id_list, catid); }));
            // As a background thread it does not keep the process alive after the form closes.
            th.IsBackground = true;
            th.Start();
        }
        /// <summary>
        /// Worker loop that requests page after page of 20 shops and applies the client-side
        /// filters to each shop. It then either appends links to the text file or adds list rows.
        /// It ends on an empty page, a stop request, the trial cap, or any exception.
        /// </summary>
        private void GetData(string has_clt_cpn, string has_coupon, string merchant_type_list, string mall_id_list, string catid)
        {
            try
            {
                int pageNumber = 0;
                // Reset so both row numbers and the 30-shop count start from zero on each run.
                count_num = 0;
                ClearLv clearList = new ClearLv(clearShopList);
                // Invoke blocks until the UI thread has cleared the list, so no new row can land
                // before the clear.
                this.Invoke(clearList);
                // Drops any stop flag left from the previous run. A stop click made before the
                // worker reaches this line is therefore lost.
                stop_state = "0";
                // Set to "停止" only by the trial-cap checks. Those checks break out of the per-shop
                // loop, and the test at the top of the while loop then ends paging.
                String stop = "";
                while (true)
                {
                    // A stop request is seen here too, so it ends a run whose pages the filters
                    // reject in full.
                    if (stop == "停止" || stop_state == "1")
                    {
                        break;
                    }

                    // pageNumber is incremented before the request, so the first page requested is page
                    // 1 and each loop pass fetches the next page of 20.
                    pageNumber++;
                    // The parameter set is rebuilt for each page. "type" names the API method, and
                    // the rest is passed to common_api_pddByToken together with
                    // GlobalParams.token.
                    Dictionary<string, object> dic = new Dictionary<string, object>();
                    dic.Add("type", "pdd.ddk.merchant.list.get");
                    if (has_clt_cpn != "")
                    {
                        dic.Add("has_clt_cpn", true);
                    }
                    if (has_coupon != "")
                    {
                        dic.Add("has_coupon", "1");
                    }
                    if (merchant_type_list != "")
                    {
                        // The list parameters are sent as bracketed text, e.g. "[1,3]" or
                        // "[11,22]".
                        dic.Add("merchant_type_list", "[" + merchant_type_list + "]");
                    }
                    if (mall_id_list != "")
                    {
                        dic.Add("mall_id_list", "[" + mall_id_list + "]");
                    }
                    if (catid != "")
                    {
                        dic.Add("cat_id", catid);
                    }
                    dic.Add("page_number", pageNumber);
                    // page_number goes in as an int while page_size is the string "20".
                    dic.Add("page_size", "20");
                    string Res = common_api_pddByToken(dic, 2, "", GlobalParams.token);
                    List<InfoModel> infomodel_listSample = new List<InfoModel>();
                    // Parsed with LitJson. The shop array is read from
                    // merchant_list_response.mall_search_info_vo_list.
                    JsonData jd = JsonMapper.ToObject(Res);
                    JsonData JDData = jd["merchant_list_response"]["mall_search_info_vo_list"];
                    // A missing or empty array ends paging. The button is restored here, and
                    // btnstate runs again after the loop.
                    if (JDData != null)
                    {
                        if (JDData.Count > 0)
                        {
                            for (int i = 0; i < JDData.Count; i++)
                            {
                                // Each filter that fails hits continue before any InfoModel is
                                // built, so infomodel_listSample holds only this page's passing
                                // shops.
                                if (TotalXl != "")
                                {
                                    string[] TotalSalesVolumestr = TotalXl.Split('-');
                                    // Strips the label prefixes, "件" and "+" from sales_tip.
                                    // Example: "总售: 1.2万+件" becomes "1.2万".
                                    string TotalSalesVolumes = JDData[i]["sales_tip"].ToString().Replace("已拼: ", "").Replace("总售: ", "").Replace("件", "").Replace("+", "");
                                    float TotalSalesVolumeNum = 0;
                                    if (TotalSalesVolumes.Contains("万"))
                                    {
                                        // "1.2万" becomes 1.2 × 10000 = 12000.
                                        TotalSalesVolumeNum = Convert.ToSingle(TotalSalesVolumes.Replace("万", "")) * 10000;
                                    }
                                    else
                                    {
                                        // An empty tip leaves 0, which must still fall inside the
                                        // range.
                                        if (TotalSalesVolumes != "")
                                        {
                                            TotalSalesVolumeNum = Convert.ToSingle(TotalSalesVolumes);
                                        }
                                    }
                                    // Both bounds are in units of 10,000 and inclusive. With
                                    // "1-5", a shop passes for 10000 to 50000 sales, so 12000
                                    // passes. Non-integer bound text throws, and the outer catch
                                    // ends the run.
                                    if (!(Convert.ToInt32(TotalSalesVolumestr[0]) * 10000 <= TotalSalesVolumeNum && Convert.ToInt32(TotalSalesVolumestr[1]) * 10000 >= TotalSalesVolumeNum))
                                    {
                                        continue;
                                    }

                                }
                                if (TuiGuangyongjin != "")
                                {
                                    string[] MallRatestr = TuiGuangyongjin.Split('-');
                                    // Inclusive integer check on mall_rate. For "10-20", a rate of
                                    // 15 passes and 21 is skipped.
                                    if (!(Convert.ToInt32(MallRatestr[0]) <= Convert.ToInt32(JDData[i]["mall_rate"].ToString()) && Convert.ToInt32(MallRatestr[1]) >= Convert.ToInt32(JDData[i]["mall_rate"].ToString())))
                                    {
                                        continue;
                                    }

                                }
                                if (Wuliupingfen != "")
                                {
                                    // Plain string equality, so the combo text must match lgst_txt
                                    // exactly. The same holds for serv_txt and desc_txt below.
                                    if (JDData[i]["lgst_txt"].ToString() != Wuliupingfen)
                                    {
                                        continue;
                                    }

                                }
                                if (Fuwupingfen != "")
                                {
                                    if (JDData[i]["serv_txt"].ToString() != Fuwupingfen)
                                    {
                                        continue;
                                    }

                                }
                                if (Miaoshupingfen != "")
                                {
                                    if (JDData[i]["desc_txt"].ToString() != Miaoshupingfen)
                                    {
                                        continue;
                                    }

                                }
                                // The keyword text is split again for every shop. A shop passes if
                                // its name contains any keyword, compared by ordinal and so
                                // case-sensitive.
                                if (GuanjianCi != "")
                                {
                                    bool isguanjian = false;
                                    string[] GuanjianCistr = Helper.splitSpecial(GuanjianCi, "\r\n", true);
                                    for (int a = 0; a < GuanjianCistr.Length; a++)
                                    {
                                        if (JDData[i]["mall_name"].ToString().Contains(GuanjianCistr[a]))
                                        {
                                            isguanjian = true;
                                            break;
                                        }
                                    }
                                    if (isguanjian == false)
                                    {
                                        continue;
                                    }
                                }
                                InfoModel info = new InfoModel();

                                info.Shopname = JDData[i]["mall_name"].ToString();
                                info.Shopid = JDData[i]["mall_id"].ToString();
                                // Codes 1 to 6 map to the same order as the cb_type checkboxes.
                                // Any other code leaves merchant_type unset by this code.
                                if (JDData[i]["merchant_type"].ToString() == "1")
                                {
                                    info.merchant_type = "个人";
                                }
                                if (JDData[i]["merchant_type"].ToString() == "2")
                                {
                                    info.merchant_type = "企业";
                                }
                                if (JDData[i]["merchant_type"].ToString() == "3")
                                {
                                    info.merchant_type = "旗舰店";
                                }
                                if (JDData[i]["merchant_type"].ToString() == "4")
                                {
                                    info.merchant_type = "专卖店";
                                }
                                if (JDData[i]["merchant_type"].ToString() == "5")
                                {
                                    info.merchant_type = "专营店";
                                }
                                if (JDData[i]["merchant_type"].ToString() == "6")
                                {
                                    info.merchant_type = "普通店";
                                }
                                // The percent sign is for display only, e.g. 15 becomes "15%". The
                                // filter above used the bare number.
                                info.mall_rate = JDData[i]["mall_rate"].ToString() + "%";
                                // Only the first coupon entry is read. A shop with no coupons
                                // shows "0" for both counts.
                                if (JDData[i]["mall_coupon_info_list"].Count > 0)
                                {
                                    info.coupon_quantity = JDData[i]["mall_coupon_info_list"][0]["coupon_quantity"].ToString();
                                    info.coupon_remain_quantity = JDData[i]["mall_coupon_info_list"][0]["coupon_remain_quantity"].ToString();
                                }
                                else
                                {
                                    info.coupon_quantity = "0";
                                    info.coupon_remain_quantity = "0";
                                }
                                // Falls back to "0" whether goods_num is null or reading it
                                // throws.
                                try
                                {
                                    if (JDData[i]["goods_num"] != null)
                                    {
                                        info.GoodsNum = JDData[i]["goods_num"].ToString();
                                    }
                                    else
                                    {
                                        info.GoodsNum = "0";
                                    }
                                }
                                catch (Exception)
                                {
                                    info.GoodsNum = "0";
                                }
                                // Same cleanup as the sales filter, but "万" is kept, so the column
                                // can show "1.2万".
                                info.TotalSalesVolume = JDData[i]["sales_tip"].ToString().Replace("已拼: ", "").Replace("总售: ", "").Replace("件", "").Replace("+", "");
                                info.lgst_txt = JDData[i]["lgst_txt"].ToString();
                                info.serv_txt = JDData[i]["serv_txt"].ToString();
                                info.desc_txt = JDData[i]["desc_txt"].ToString();
                                infomodel_listSample.Add(info);
                            }
                        }
                        else
                        {
                            SetBtnState restoreKaishi = new SetBtnState(btnstate);
                            this.Invoke(restoreKaishi);
                            break;
                        }
                    }
                    else
                    {
                        SetBtnState restoreKaishi = new SetBtnState(btnstate);
                        this.Invoke(restoreKaishi);
                        break;
                    }

                    #region 参入采集到的数据
                    // cb_SaveTxt is read again on each page. When it is "1", shops go only to the
                    // file and no list rows are added.
                    if (Helper.GetValue("cb_SaveTxt") == "1")
                    {
                        string filePathdirectory = Application.StartupPath + "\\导出文件";//完整的文件名
                        if (!Directory.Exists(filePathdirectory))//判断文件夹是否存在，如果不存在就创建
                        {
                            // Created before the first append, because btn_kaishi_Click only
                            // clears a file that already exists.
                            Directory.CreateDirectory(filePathdirectory);
                        }
                        string savetxtPath = Application.StartupPath + "\\导出文件\\商品链接保存到本地.txt";
                        Setbtn enableKaishi = new Setbtn(btn_enable2);
                        for (int i = 0; i < infomodel_listSample.Count; i++)
                        {
                            // When Program.sy_state is "1", either a Helper.GetFuwuqiNum(0) result
                            // of 30 or more or count_num reaching 30 stops the run before this
                            // shop is written.
                            if (Program.sy_state == "1")
                            {
                                int FuwuqiNum = Helper.GetFuwuqiNum(0);
                                if (FuwuqiNum >= 30)
                                {
                                    MessageBox.Show("试用版只能采集30个店铺，如需无限采集请升级为钻石版");
                                    stop = "停止";
                                    break;
                                }
                                if (count_num >= 30)
                                {
                                    MessageBox.Show("试用版只能采集30个店铺，如需无限采集请升级为钻石版");
                                    stop = "停止";
                                    break;
                                }
                            }
                            // Mode 1 appends one shop page link per line, built from the shop ID.
                            Helper.Write_txt(savetxtPath, "http://mobile.yangkeduo.com/mall_page.html?mall_id=" + infomodel_listSample[i].Shopid + "\r\n", 1);
                            count_num++;
                            if (Program.sy_state == "1")
                            {
                                // In that same state, Helper.GetFuwuqiNum(10) is called after
                                // every tenth shop, e.g. at count_num 10, 20 and 30.
                                if (count_num % 10 == 0 && count_num != 0)
                                {
                                    Helper.GetFuwuqiNum(10);
                                }
                            }
                            // The stop flag is checked after each shop. Returning here re-enables
                            // the button through btn_enable2 and skips the btnstate call at the
                            // end.
                            if (stop_state == "1")
                            {
                                if (this.IsHandleCreated) this.Invoke(enableKaishi, new object[] { true });
                                return;
                            }
                        }
                    }
                    else
                    {
                        // List mode: each passing shop becomes one row of list_shopcaiji.
                        if (infomodel_listSample.Count > 0)
                        {
                            Setbtn enableKaishi = new Setbtn(btn_enable2);
                            for (int a = 0; a < infomodel_listSample.Count; a++)
                            {
                                // Same cap as in file mode. It breaks before the row is built, so
                                // the 31st shop is never shown.
                                if (Program.sy_state == "1")
                                {
                                    int Fuwuqinum = Helper.GetFuwuqiNum(0);
                                    if (Fuwuqinum >= 30)
                                    {
                                        MessageBox.Show("试用版只能采集30个店铺，如需无限采集请升级为钻石版");
                                        stop = "停止";
                                        break;
                                    }
                                    if (count_num >= 30)
                                    {
                                        MessageBox.Show("试用版只能采集30个店铺，如需无限采集请升级为钻石版");
                                        stop = "停止";
                                        break;
                                    }
                                }
                                ListViewItem item = new ListViewItem();
                                // Taken before count_num is incremented, so the first row is "1"
                                // and the numbers run on across pages.
                                item.Text = (count_num + 1).ToString();
                                // The sub-item order fixes the columns. Index 2, the shop ID, is
                                // what the double-click and menu handlers read.
                                item.SubItems.Add(infomodel_listSample[a].Shopname);
                                item.SubItems.Add(infomodel_listSample[a].Shopid);
                                item.SubItems.Add(infomodel_listSample[a].TotalSalesVolume);

                                item.SubItems.Add(infomodel_listSample[a].GoodsNum);
                                item.SubItems.Add(infomodel_listSample[a].mall_rate);
                                item.SubItems.Add(infomodel_listSample[a].coupon_quantity);
                                item.SubItems.Add(infomodel_listSample[a].coupon_remain_quantity);
                                item.SubItems.Add(infomodel_listSample[a].merchant_type);
                                item.SubItems.Add(infomodel_listSample[a].lgst_txt);
                                item.SubItems.Add(infomodel_listSample[a].serv_txt);
                                item.SubItems.Add(infomodel_listSample[a].desc_txt);
                                count_num++;
                                if (Program.sy_state == "1")
                                {
                                    if (count_num % 10 == 0 && count_num != 0)
                                    {
                                        Helper.GetFuwuqiNum(10);
                                    }
                                }
                                // Invoke blocks the worker until the UI thread has added the row.
                                // The row is skipped if the form's handle does not exist.
                                addLv addRow = new addLv(addListView2);
                                if (this.IsHandleCreated)
                                {
                                    this.Invoke(addRow, new object[] { item });
                                }
                                if (stop_state == "1")
                                {
                                    if (this.IsHandleCreated) this.Invoke(enableKaishi, new object[] { true });
                                    return;
                                }
                            }
                        }
                    }
                    #endregion
                }
                // Reached after any break from the while loop: an empty page, a stop seen at the
                // top of the loop, or the trial cap.
                SetBtnState restoreAtEnd = new SetBtnState(btnstate);
                this.Invoke(restoreAtEnd);
            }
            catch (Exception ex)
            {
                // Any parse or network failure ends the run here, and 开始 is usable again.
                MessageBox.Show(ex.Message);
                // Guarded because the form may already be closing when the error arrives.
                if (this.IsHandleCreated) this.Invoke(new SetBtnState(btnstate));
            }
        }

        /// <summary>
        /// This only sets a flag. The worker sees it after its current shop, or before it asks for
        /// the next page.
        /// </summary>
        private void btn_tingzhi_Click(object sender, EventArgs e)
        {
            // Only the flag is set. The worker may still be inside a request when the buttons come
            // back.
            stop_state = "1";
            SetBtnState restoreKaishi = new SetBtnState(btnstate);
            // Called from the UI thread, so Invoke runs btnstate at once.
            this.Invoke(restoreKaishi);
        }

        #endregion



        #region 右键菜单
        /// <summary>
        /// Opens the shop page of the first selected row in the default browser. Any error is
        /// ignored.
        /// </summary>
        private void list_shopcaiji_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            try
            {
                if (list_shopcaiji.SelectedItems.Count > 0) //判断选了几行
                {
                    // Sub-item 2 is the shop ID column filled by GetData.
                    string shopid = list_shopcaiji.SelectedItems[0].SubItems[2].Text;

                    //打开店铺链接
                    Helper.Open_Moren_url("http://mobile.yangkeduo.com/mall_page.html?mall_id=" + shopid);
                }
            }
            catch (Exception)
            {
            }

        }

        /// <summary>
        /// Marks every row selected. Errors are swallowed.
        /// </summary>
        private void 全选ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                if (list_shopcaiji.Items.Count > 0)
                {
                    for (int i = 0; i < list_shopcaiji.Items.Count; i++)
                    {
                        list_shopcaiji.Items[i].Selected = true;
                    }
                }
            }
            catch (Exception)
            {
            }

        }



        /// <summary>
        /// Inverts the selection of each row one by one.
        /// </summary>
        private void 反选ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                if (list_shopcaiji.Items.Count > 0)
                {
                    for (int i = 0; i < list_shopcaiji.Items.Count; i++)
                    {
                        if (list_shopcaiji.Items[i].Selected == true)
                        {
                            list_shopcaiji.Items[i].Selected = false;
                        }
                        else
                        {
                            list_shopcaiji.Items[i].Selected = true;
                        }

                    }
                }
            }
            catch (Exception)
            {
            }

        }

        private void 删除选中ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                if (list_shopcaiji.SelectedItems.Count > 0) //判断选了几行
                {
                    // Each RemoveAt shrinks SelectedItems. Walking from the last index down keeps
                    // the lower indices pointing at rows not yet removed.
                    for (int i = list_shopcaiji.SelectedItems.Count - 1; i >= 0; i--) //注意for的对象和方向
                    {
                        int index = list_shopcaiji.SelectedItems[i].Index; //删除选中行
                        list_shopcaiji.Items.RemoveAt(index);
                    }
                }
                // Rewrites column 0 from each row's position. Example: rows 1, 2, 3 with 2 deleted
                // become 1, 2. count_num is unchanged, so rows added later continue from its
                // value.
                if (list_shopcaiji.Items.Count > 0) //删除序号排序
                {
                    for (int i = 0; i < list_shopcaiji.Items.Count; i++)
                    {
                        int index2 = list_shopcaiji.Items[i].Index;
                        list_shopcaiji.Items[i].Text = (index2 + 1).ToString();

                    }
                }
            }
            catch (Exception)
            {
            }

        }

        /// <summary>
        /// Empties the list and resets count_num, so the next row added by a running worker is
        /// numbered 1.
        /// </summary>
        private void 清空所有ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                list_shopcaiji.Items.Clear();
                count_num = 0;
            }
            catch (Exception)
            {
            }


        }


        /// <summary>
        /// Opens the dialog only when the list has rows. The whole text is built first and then
        /// written in one call.
        /// </summary>
        private void 导出全部店铺链接ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                SaveFileDialog sfd = new SaveFileDialog();
                sfd.Filter = "txt Files(*.txt)|*.txt";
                if (list_shopcaiji.Items.Count > 0)
                {
                    if (sfd.ShowDialog() == DialogResult.OK)
                    {
                        // The true argument appends to an existing file instead of replacing it,
                        // using the system's default ANSI encoding.
                        StreamWriter strwri = new StreamWriter(sfd.FileName, true, System.Text.Encoding.Default);
                        string str = "";
                        for (int i = 0; i < list_shopcaiji.Items.Count; i++)
                        {
                            string shopid = list_shopcaiji.Items[i].SubItems[2].Text;
                            str = str + "http://mobile.yangkeduo.com/mall_page.html?mall_id=" + shopid + "\r\n";
                        }
                        strwri.Write(str);
                        strwri.Close();
                        MessageBox.Show("导入文件成功!");
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }

        }
        /// <summary>
        /// Puts the same link text as the export on the clipboard. Failures are silent, while the
        /// export handlers show their error.
        /// </summary>
        private void 复制全部店铺链接ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                if (list_shopcaiji.Items.Count > 0)
                {
                    string str = "";
                    for (int i = 0; i < list_shopcaiji.Items.Count; i++)
                    {
                        string shopid = list_shopcaiji.Items[i].SubItems[2].Text;
                        str = str + "http://mobile.yangkeduo.com/mall_page.html?mall_id=" + shopid + "\r\n";
                    }
                    Clipboard.SetDataObject(str);
                    MessageBox.Show("复制成功！");

                }
            }
            catch (Exception)
            {
            }

        }
        /// <summary>
        /// Like the link export but writes bare shop IDs, one per line, also appending to the
        /// chosen file.
        /// </summary>
        private void 导出全部店铺IDToolStripMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                SaveFileDialog sfd = new SaveFileDialog();
                sfd.Filter = "txt Files(*.txt)|*.txt";
                if (list_shopcaiji.Items.Count > 0)
                {
                    if (sfd.ShowDialog() == DialogResult.OK)
                    {
                        StreamWriter strwri = new StreamWriter(sfd.FileName, true, System.Text.Encoding.Default);
                        string str = "";
                        for (int i = 0; i < list_shopcaiji.Items.Count; i++)
                        {
                            string shopid = list_shopcaiji.Items[i].SubItems[2].Text;
                            str = str + shopid + "\r\n";
                        }
                        strwri.Write(str);
                        strwri.Close();
                        MessageBox.Show("导入文件成功!");
                    }
                }

            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }

        }
        /// <summary>
        /// Copies bare shop IDs, one per line. An empty list does nothing.
        /// </summary>
        private void 复制全部店铺IDToolStripMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                if (list_shopcaiji.Items.Count > 0)
                {
                    string str = "";
                    for (int i = 0; i < list_shopcaiji.Items.Count; i++)
                    {
                        string shopid = list_shopcaiji.Items[i].SubItems[2].Text;
                        str = str + shopid + "\r\n";
                    }
                    Clipboard.SetDataObject(str);
                    MessageBox.Show("复制成功！");

                }

            }
            catch (Exception)
            {
            }

        }

        /// <summary>
        /// Checks the selection before showing the dialog, so nothing opens when no row is
        /// selected.
        /// </summary>
        private void 导出选中店铺链接ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                if (list_shopcaiji.SelectedItems.Count > 0)//判断选了几行
                {
                    SaveFileDialog sfd = new SaveFileDialog();
                    sfd.Filter = "txt Files(*.txt)|*.txt";
                    if (sfd.ShowDialog() == DialogResult.OK)
                    {
                        StreamWriter strwri = new StreamWriter(sfd.FileName, true, System.Text.Encoding.Default);
                        string str = "";
                        for (int i = 0; i < list_shopcaiji.SelectedItems.Count; i++)
                        {
                            string shopid = list_shopcaiji.SelectedItems[i].SubItems[2].Text;
                            str = str + "http://mobile.yangkeduo.com/mall_page.html?mall_id=" + shopid + "\r\n";
                        }
                        strwri.Write(str);
                        strwri.Close();
                        MessageBox.Show("导入文件成功!");
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }

        }
        /// <summary>
        /// Copies links for the selected rows only, in SelectedItems order.
        /// </summary>
        private void 复制选中店铺链接ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                if (list_shopcaiji.SelectedItems.Count > 0)
                {
                    string str = "";
                    for (int i = 0; i < list_shopcaiji.SelectedItems.Count; i++)
                    {
                        string shopid = list_shopcaiji.SelectedItems[i].SubItems[2].Text;
                        str = str + "http://mobile.yangkeduo.com/mall_page.html?mall_id=" + shopid + "\r\n";
                    }
                    Clipboard.SetDataObject(str);
                    MessageBox.Show("复制成功！");

                }
            }
            catch (Exception)
            {
            }

        }
        /// <summary>
        /// Appends the selected rows' shop IDs to the chosen file.
        /// </summary>
        private void 导出选中店铺IDToolStripMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                if (list_shopcaiji.SelectedItems.Count > 0)//判断选了几行
                {
                    SaveFileDialog sfd = new SaveFileDialog();
                    sfd.Filter = "txt Files(*.txt)|*.txt";
                    if (sfd.ShowDialog() == DialogResult.OK)
                    {
                        StreamWriter strwri = new StreamWriter(sfd.FileName, true, System.Text.Encoding.Default);
                        string str = "";
                        for (int i = 0; i < list_shopcaiji.SelectedItems.Count; i++)
                        {
                            string shopid = list_shopcaiji.SelectedItems[i].SubItems[2].Text;
                            str = str + shopid + "\r\n";
                        }
                        strwri.Write(str);
                        strwri.Close();
                        MessageBox.Show("导入文件成功!");
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }

        }
        /// <summary>
        /// Copies the selected rows' shop IDs. Errors are ignored.
        /// </summary>
        private void 复制选中店铺IDToolStripMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                if (list_shopcaiji.SelectedItems.Count > 0)
                {
                    string str = "";
                    for (int i = 0; i < list_shopcaiji.SelectedItems.Count; i++)
                    {
                        string shopid = list_shopcaiji.SelectedItems[i].SubItems[2].Text;
                        str = str + shopid + "\r\n";
                    }
                    Clipboard.SetDataObject(str);
                    MessageBox.Show("复制成功！");

                }
            }
            catch (Exception)
            {
            }

        }

        #endregion

        /// <summary>
        /// Disposes the designer's components container only on an explicit dispose. base.Dispose
        /// then releases the form itself.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
