/*
 * Collects product listings by keyword on a background thread and shows progress on the form. The
 * Start click resets the shared lists and counters, saves the page range, checks the sales range
 * and the entitlement flags, and starts Th_KeyCaiji on th. Th_KeyCaiji splits the keyword box and
 * hands each keyword to Th_KeyCaijiUrl under lock(this). Th_KeyCaijiUrl walks pages, either
 * open-ended or from textBox3 to textBox4, calling ByKeyBingLv_ms once per page. stop_state set to
 * "1" halts the run between pages or keywords. Every UI change from the worker goes through
 * Invoke, guarded by IsHandleCreated, and the Start button stays disabled until the last keyword
 * ends, a stop or an exception.
 */
namespace PddCaiji
{
    using Ionic.Zip;
    using LitJson;
    using Newtonsoft.Json;
    using Newtonsoft.Json.Linq;
    using PddCaiji.common;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Data;
    using System.IO;
    using System.Linq;
    using System.Runtime.InteropServices;
    using System.Text.RegularExpressions;
    using System.Threading;
    using System.Web;
    using System.Windows.Forms;

    public partial class Fm_Caiji : Form
    {
        /// <summary>
        /// Worker thread for keyword collection. Each accepted Start click creates a new one.
        /// </summary>
        private Thread th;
        private Thread th_dp;
        private Button btn_JiaoCheng;
        private Button btn_zhicun;
        private TabControl tabControl1;
        private TabPage tabPage1;
        private ListView lv_wangwanghao;
        private ColumnHeader ch_xuhao;
        private ColumnHeader ch_MaijiaWwH;
        private ColumnHeader ch_state;
        private ListView lv_goodsinfo;
        private ColumnHeader ch_xh;
        private ColumnHeader ch_goodsname;
        private ColumnHeader ch_jiage;
        private RadioButton rb_all;
        private Button btn_stop;
        private Button btn_Start;
        private Label label1;
        private Label label3;
        private TextBox txt_jiage2;
        private TextBox txt_jiage1;
        private Label label2;
        private Button btn_Shaixuan;
        private Label label4;
        private TextBox txt_guolv;
        private Button btn_guolv;
        private Label label5;
        private TextBox txt_newtitle;
        private Label label6;
        private TextBox txt_oldtitle;
        private Button btn_tihuan;
        private Label label7;
        private Label label9;
        private TextBox textBox4;
        private Label label8;
        private TextBox textBox3;
        private RadioButton cb_jinCaiji;
        private ContextMenuStrip contextMenuStrip1;
        private ToolStripMenuItem toolStripMenuItem1;
        private ToolStripMenuItem toolStripMenuItem2;
        private ToolStripMenuItem toolStripMenuItem3;
        private ToolStripMenuItem toolStripMenuItem4;
        private ContextMenuStrip contextMenuStrip2;
        private ToolStripMenuItem toolStripMenuItem5;
        private ToolStripMenuItem toolStripMenuItem6;
        private ToolStripMenuItem toolStripMenuItem7;
        private ToolStripMenuItem toolStripMenuItem8;
        private ToolStripMenuItem toolStripMenuItem9;
        private ToolStripMenuItem toolStripMenuItem10;
        private ToolStripMenuItem toolStripMenuItem11;
        private ToolStripMenuItem toolStripMenuItem12;
        private System.Windows.Forms.Timer timer1;
        private ComboBox cb_kd_name;
        private Label label10;
        private Label label11;
        private Label label12;
        private TextBox txt_zh;
        private TextBox txt_mima;
        private Button btn_bohao;
        private CheckBox cb_zdBh;
        private Label label13;
        private Label label14;
        private TextBox txt_geshu;
        private System.Windows.Forms.Timer timer2;
        private System.Windows.Forms.Timer timer3;
        private ColumnHeader ch_xl;
        private Button btn_guolvbaoliu;
        private ContextMenuStrip contextMenuStrip3;
        private ToolStripMenuItem toolStripMenuItem13;
        private ToolStripMenuItem toolStripMenuItem14;
        private ToolStripMenuItem toolStripMenuItem15;
        private ToolStripMenuItem toolStripMenuItem16;
        private ToolStripMenuItem toolStripMenuItem17;
        private ToolStripMenuItem toolStripMenuItem18;
        private ToolStripMenuItem toolStripMenuItem19;
        private ToolStripMenuItem toolStripMenuItem20;
        private ToolStripMenuItem toolStripMenuItem21;
        private ToolStripMenuItem toolStripMenuItem22;
        private ToolStripMenuItem toolStripMenuItem23;
        private ToolStripMenuItem toolStripMenuItem24;
        private ToolStripMenuItem toolStripMenuItem25;
        private Panel panel1;
        private RadioButton rb_order7;
        private RadioButton rb_order8;
        private RadioButton rb_order6;
        private RadioButton rb_order5;
        private RadioButton rb_order4;
        private RadioButton rb_order3;
        private RadioButton rb_order2;
        private RadioButton rb_order1;
        private System.Windows.Forms.Timer timer4;
        private TabControl tabControl2;
        private TabPage tabPage3;
        private TabPage tabPage4;
        private RadioButton rb_zdcj;
        private RadioButton rb_gjccj;
        private Label label23;
        private Label label22;
        private Label label27;
        private TextBox txt_keystr;
        private TextBox txt_Cj_jiage2;
        private Label label25;
        private Label label26;
        private TextBox txt_Cj_jiage1;
        private Label label24;
        private Label lbl_keyCaijijindu;
        private CheckBox cb_SaveTxt;
        private Button btn_dakaiWz;
        private Label label28;
        private TextBox txt_xL2;
        private Label label29;
        private TextBox txt_xL1;
        private Label label31;
        private TextBox txt_DpDaoNum;
        private Label label30;
        private Label label32;
        private TextBox txt_keyDaoNum;
        private Label label33;
        private Label label35;
        private TextBox txt_TotalDaoNum;
        private Label label34;
        private ToolStripMenuItem toolStripMenuItem26;
        /// <summary>
        /// Set to "1" to request a stop. The worker reads it before each keyword and before each
        /// page, so a page already in progress still finishes. btn_Start_Click resets it to "".
        /// </summary>
        private string stop_state = "";
        private string dp_stop_state = "";
        /// <summary>
        /// These three lists, and listTbId below, are emptied on every Start click, so results from
        /// one run never carry into the next.
        /// </summary>
        private List<string> list_Html = new List<string>();
        private List<string> list_zd_id = new List<string>();
        private List<string> list_key_id = new List<string>();
        public string TotalXl = "";
        public string TuiGuangyongjin = "";
        public string Wuliupingfen = "";
        public string Fuwupingfen = "";
        public string Miaoshupingfen = "";
        public string GuanjianCi = "";
        /// <summary>
        /// The counters from count_num to zd_YunXuChongFuCiShu are zeroed on Start. key_CaijiNum is
        /// also zeroed at the start of each keyword in Th_KeyCaijiUrl.
        /// </summary>
        private int daoqi_time_ = 0;
        private int fuwuqi_time_ = 0;
        private int count_num = 0;
        private int count_dpnum = 0;
        private string ye_ma1 = "";
        private string ye_ma2 = "";
        private int zd_num = 0;
        private int key_CaijiNum = 0;
        private int TotalNum = 0;
        private int TotalNum1 = 0;
        private int zd_YunXuChongFuCiShu = 0;
        private List<string> listTbId = new List<string>();
        private SortOrder soOrder = SortOrder.Descending;
        private IContainer components = null;
        private CheckBox cb_has_coupon;
        private Label label16;
        private TextBox tb_start_tk_rate;
        private ComboBox comboBox1;
        private Label label20;
        private TextBox tb_coupon_amount;
        private Label label19;
        private ColumnHeader reserve_price;
        private ColumnHeader commission_rate;
        private ColumnHeader user_type;
        private ColumnHeader coupon_count;
        private ColumnHeader columnHeader1;
        private ColumnHeader category_name;
        private ColumnHeader category_id;
        private ColumnHeader white_image;
        private ColumnHeader nick;
        private Label label17;
        private Label label18;
        private CheckBox cb_save_txt2;
        private TextBox tb_coupon_amount2;
        private Label label36;
        private TextBox tb_end_tk_rate;
        private Label label21;
        private CheckBox cb_putongdian;
        private CheckBox cb_zhuanyingdian;
        private CheckBox cb_zhuanmaidian;
        private CheckBox cb_qijiandian;
        private CheckBox cb_qiye;
        private CheckBox cb_geren;
        private Label label15;
        private Label label37;
        private TextBox tb_chengtuanjia2;
        private Label label38;
        private TextBox tb_chengtuanjia1;
        private Label label39;
        private CheckBox cb_brand;
        private Label label40;
        private Label label41;
        private Label label42;
        private TextBox tb_yongjin2;
        private Label label43;
        private TextBox tb_yongjin1;
        private ColumnHeader ch_url;
        private TabPage tabPage2;
        private Button btn_tingzhi;
        private Button btn_kaishi;
        private ListView list_shopcaiji;
        private ColumnHeader cl_xuhao;
        private ColumnHeader cl_shopname;
        private ColumnHeader cl_shopid;
        private ColumnHeader cl_zongxl;
        private ColumnHeader cl_spl;
        private ColumnHeader cl_qdtgyj;
        private ColumnHeader cl_dpqzl;
        private ColumnHeader cl_dpqsyl;
        private ColumnHeader cl_dplx;
        private ColumnHeader cl_wlpf;
        private ColumnHeader cl_fwpf;
        private ColumnHeader cl_mspf;
        private CheckBox cb_type6;
        private CheckBox cb_type5;
        private CheckBox cb_type4;
        private CheckBox cb_type3;
        private CheckBox cb_type2;
        private CheckBox cb_type1;
        private Label lb_dplx;
        private CheckBox cb_yhq;
        private CheckBox cb_scq;
        private ComboBox comboBox2;
        private Label lb_CatID;
        private TextBox txt_shopids;
        private Label label44;
        private Label label45;
        private GroupBox groupBox1;
        private Label label54;
        private Label label53;
        private ComboBox comboBox5;
        private Label label52;
        private ComboBox comboBox4;
        private Label label51;
        private ComboBox comboBox3;
        private Label label50;
        private TextBox textBox5;
        private Label label49;
        private TextBox textBox6;
        private Label label48;
        private TextBox textBox2;
        private Label label47;
        private TextBox textBox1;
        private Label label46;
        private Label label55;
        private TextBox txt_keywork;
        private ContextMenuStrip contextMenuStrip4;
        private ToolStripMenuItem 全选ToolStripMenuItem;
        private ToolStripMenuItem 反选ToolStripMenuItem;
        private ToolStripMenuItem 删除选中ToolStripMenuItem;
        private ToolStripMenuItem 清空所有ToolStripMenuItem;
        private ToolStripMenuItem 导出全部店铺链接ToolStripMenuItem;
        private ToolStripMenuItem 复制全部店铺链接ToolStripMenuItem;
        private ToolStripMenuItem 导出全部店铺IDToolStripMenuItem;
        private ToolStripMenuItem 复制全部店铺IDToolStripMenuItem;
        private ToolStripMenuItem 导出选中店铺链接ToolStripMenuItem;
        private ToolStripMenuItem 复制选中店铺链接ToolStripMenuItem;
        private ToolStripMenuItem 导出选中店铺IDToolStripMenuItem;
        private ToolStripMenuItem 复制选中店铺IDToolStripMenuItem;
        /// <summary>
        /// Double buffering on both result lists keeps repaints from flickering while rows are
        /// added often during collection.
        /// </summary>
        public Fm_Caiji()
        {
            this.InitializeComponent();
            DoubleBuffer.DoubleBufferedListView(lv_goodsinfo, true);
            DoubleBuffer.DoubleBufferedListView(list_shopcaiji, true);
        }

        /// <summary>
        /// Does nothing unless Program.args_list has entries. Otherwise it resets state, validates
        /// input and starts the worker thread.
        /// </summary>
        private void btn_Start_Click(object sender, EventArgs e)
        {
            if (Program.args_list.Count > 0)
            {
                this.listTbId.Clear();
                this.lbl_keyCaijijindu.Text = "";
                this.list_zd_id.Clear();
                this.list_key_id.Clear();
                this.list_Html.Clear();
                this.stop_state = "";
                // The page range is saved to the ini file, because Th_KeyCaiji reads these saved
                // values, not the text boxes, before each keyword.
                this.ye_ma1 = this.textBox3.Text;
                this.ye_ma2 = this.textBox4.Text;
                IniHelper.SetValue("ye_ma1", this.ye_ma1);
                IniHelper.SetValue("ye_ma2", this.ye_ma2);
                // When the export file exists and the cb_SaveTxt setting is "1", it is passed to
                // Helper.Write_txt with empty text before the run begins.
                string savePath = Application.StartupPath + @"\导出文件\商品链接保存到本地.txt";
                if (File.Exists(savePath) && (Helper.GetValue("cb_SaveTxt") == "1"))
                {
                    Helper.Write_txt(savePath, "", 0);
                }
                this.lv_goodsinfo.Items.Clear();
                this.count_num = 0;
                this.listTbId.Clear();
                this.zd_num = 0;
                this.key_CaijiNum = 0;
                this.TotalNum = 0;
                this.TotalNum1 = 0;
                this.zd_YunXuChongFuCiShu = 0;
                // The sales range comes from Helper settings, not from txt_xL1 and txt_xL2
                // directly. An empty lower bound becomes 0 and an empty upper bound becomes
                // 9990000, so "" and "500" are checked as 0..500 and pass.
                string salesFrom = Helper.GetValue("txt_xL1");
                string salesTo = Helper.GetValue("txt_xL2");
                if (string.IsNullOrEmpty(salesFrom))
                {
                    salesFrom = "0";
                }
                if (string.IsNullOrEmpty(salesTo))
                {
                    salesTo = "9990000";
                }
                // Text that Convert.ToInt32 cannot parse throws here, and the empty catch lets the
                // start go on without the range check. Only a lower bound above the upper bound,
                // such as 800 and 500, stops the start.
                try
                {
                    if (Convert.ToInt32(salesFrom) > Convert.ToInt32(salesTo))
                    {
                        MessageBox.Show("销量区间范围有误，请重新填写");
                        return;
                    }
                }
                catch (Exception)
                {
                }
                // Start is allowed when args_list[2] is "0" and yearVip is "1", or when sy_state
                // is "1". Any other combination only shows the upgrade message.
                if (((Program.args_list[2] == "0") && (Program.yearVip == "1")) || (Program.sy_state == "1"))
                {
                    if (!string.IsNullOrEmpty(this.txt_keystr.Text))
                    {
                        // With auto-redial ticked, the count field must be non-blank after
                        // trimming spaces, or the run does not start.
                        if (this.cb_zdBh.Checked && string.IsNullOrEmpty(this.txt_geshu.Text.Trim(new char[] { ' ' })))
                        {
                            MessageBox.Show("请填写每采集多少次拨一次号！");
                        }
                        else
                        {
                            // Start is disabled before the thread begins, so a second click cannot
                            // launch a parallel worker over the same shared lists. As a background
                            // thread, the worker does not keep the process alive after the form
                            // closes.
                            this.btn_Start.Enabled = false;
                            this.th = new Thread(() => this.Th_KeyCaiji());
                            this.th.IsBackground = true;
                            this.th.Start();
                        }
                    }
                    else
                    {
                        MessageBox.Show("请填写关键词");
                    }
                }
                else
                {
                    MessageBox.Show("此为至尊版-年费用户专享功能，如需使用请升级为至尊版-年费。");
                }
            }
        }

        /// <summary>
        /// Runs on the worker thread, so UI changes go through Invoke. Input containing CRLF is
        /// treated as one keyword per line. Otherwise the whole trimmed text is a single keyword.
        /// Any exception ends the worker without a message, and Start is re-enabled.
        /// </summary>
        private void Th_KeyCaiji()
        {
            try
            {
                Setbtn enableStart = new Setbtn(this.btn_enable);
                // Only spaces are trimmed. A trailing CRLF stays in the text, so "a\r\n" still
                // takes the multi-keyword branch.
                string keywords = this.txt_keystr.Text.Trim(new char[] { ' ' });
                if (!string.IsNullOrEmpty(keywords))
                {
                    if (keywords.Contains("\r\n"))
                    {
                        List<string> keywordList = Helper.splitSpecial(keywords, "\r\n", true).ToList<string>();
                        setyema setPage = new setyema(this.SetYeMa);
                        for (int i = 0; i < keywordList.Count; i++)
                        {
                            // Before each keyword the page boxes are reset from the saved ini
                            // values. The range loop in Th_KeyCaijiUrl overwrites textBox3 with
                            // the current page, so without this reset the next keyword would start
                            // where the last one stopped. A saved value that is not numeric makes
                            // int.Parse throw, and the catch below re-enables Start.
                            if (!string.IsNullOrEmpty(IniHelper.GetValue("ye_ma1")))
                            {
                                if (this.IsHandleCreated) this.Invoke(setPage, new object[] { int.Parse(IniHelper.GetValue("ye_ma1")), this.textBox3 });
                            }
                            if (!string.IsNullOrEmpty(IniHelper.GetValue("ye_ma2")))
                            {
                                if (this.IsHandleCreated) this.Invoke(setPage, new object[] { int.Parse(IniHelper.GetValue("ye_ma2")), this.textBox4 });
                            }
                            // A stop request is checked before each keyword, so a stop made while
                            // one keyword finishes prevents the next from starting.
                            if (this.stop_state == "1")
                            {
                                if (this.IsHandleCreated) this.Invoke(enableStart, new object[] { true });
                                return;
                            }
                            // The form's monitor is held for the whole keyword, so any other
                            // lock(this) on the form blocks until that keyword's pages are done.
                            lock (this)
                            {
                                // Only "停止" ends the whole run. "完成" and "" both move on to the
                                // next keyword.
                                if (this.Th_KeyCaijiUrl(keywordList[i], i) == "停止")
                                {
                                    if (this.IsHandleCreated) this.Invoke(enableStart, new object[] { true });
                                    return;
                                }
                            }
                        }
                    }
                    else
                    {
                        setyema setPage = new setyema(this.SetYeMa);
                        if (!string.IsNullOrEmpty(IniHelper.GetValue("ye_ma1")))
                        {
                            if (this.IsHandleCreated) this.Invoke(setPage, new object[] { int.Parse(IniHelper.GetValue("ye_ma1")), this.textBox3 });
                        }
                        if (!string.IsNullOrEmpty(IniHelper.GetValue("ye_ma2")))
                        {
                            if (this.IsHandleCreated) this.Invoke(setPage, new object[] { int.Parse(IniHelper.GetValue("ye_ma2")), this.textBox4 });
                        }
                        if (this.stop_state == "1")
                        {
                            if (this.IsHandleCreated) this.Invoke(enableStart, new object[] { true });
                        }
                        else
                        {
                            lock (this)
                            {
                                // The single keyword gets index 0. Because keyCount is 1 here,
                                // Th_KeyCaijiUrl treats it as the last keyword and re-enables
                                // Start itself.
                                this.Th_KeyCaijiUrl(keywords, 0);
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
                if (this.IsHandleCreated) this.Invoke(new Setbtn(this.btn_enable), new object[] { true });
            }
        }

        /// <summary>
        /// Collects every page for one keyword. suoyin is the keyword's position in the list. It is
        /// passed to SetLblState and compared with keyCount to find the last keyword. Returns "停止"
        /// when a stop or error ends the run, and "完成" or "" otherwise.
        /// </summary>
        private string Th_KeyCaijiUrl(string keystr, int suoyin)
        {
            string state = "";
            string pageResult = "";
            setyema setPage = new setyema(this.SetYeMa);
            SetLbl_State setLabel = new SetLbl_State(this.SetLblState);
            Setbtn enableStart = new Setbtn(this.btn_enable);
            // Each keyword starts its own count for the per-keyword limit.
            this.key_CaijiNum = 0;
            // The keywords are the box's non-empty lines, as Th_KeyCaiji splits them.
            int keyCount = Helper.splitSpecial(this.txt_keystr.Text.Trim(' '), "\r\n", true).Length;

            // Current page in range mode. It is also used after the loop to report where a stop
            // happened.
            int rangePage;
            // All-pages mode starts at page 1 with no upper bound. It ends only when
            // ByKeyBingLv_ms sets state to "1" or reports "停止".
            if (this.rb_all.Checked)
            {
                // Status 2 is sent on every stop path, 3 after a page that did not end the
                // keyword, and 1 when the keyword finishes.
                int page = 1;
                if (this.IsHandleCreated) this.Invoke(enableStart, new object[] { false });
                for (; ; ++page)
                {
                    if (this.stop_state == "1")
                    {
                        if (this.IsHandleCreated) this.Invoke(setLabel, new object[] { page, 2, suoyin });
                        return "停止";
                    }
                    // ByKeyBingLv_ms fills state by ref. state is not reset between pages, so once
                    // a page returns "1" the loop ends.
                    pageResult = this.ByKeyBingLv_ms(keystr, page.ToString(), ref state);
                    if (pageResult == "停止")
                    {
                        if (this.IsHandleCreated) this.Invoke(setLabel, new object[] { page, 2, suoyin });
                        return "停止";
                    }
                    if (state == "1")
                        break;
                    if (this.IsHandleCreated) this.Invoke(setLabel, new object[] { page, 3, suoyin });
                }
                if (this.IsHandleCreated) this.Invoke(setLabel, new object[] { page, 1, suoyin });
                // Start is re-enabled only after the last keyword: suoyin + 1 == keyCount marks it.
                // A box without CRLF holds one keyword. "a\r\nb\r\nc\r\n" holds 3 keywords and
                // its last keyword has suoyin 2.
                // An earlier keyword returns without re-enabling Start, because the caller goes on
                // to the next keyword.
                if ((suoyin + 1) != keyCount)
                    return "完成";
                if (this.IsHandleCreated) this.Invoke(enableStart, new object[] { true });
                return "完成";
            }

            // Range mode. If neither rb_all nor cb_jinCaiji is checked, the method skips both
            // branches and returns "" with nothing collected.
            if (this.cb_jinCaiji.Checked)
            {
                if (this.IsHandleCreated) this.Invoke(enableStart, new object[] { false });
                string startPage = this.textBox3.Text.Trim(new char[] { ' ' });
                string endPage = this.textBox4.Text.Trim(new char[] { ' ' });
                // Both page boxes must be filled. The message is shown and Start re-enabled before
                // "停止" ends the run, so the caller collects no further keywords.
                if (string.IsNullOrEmpty(startPage) || string.IsNullOrEmpty(endPage))
                {
                    MessageBox.Show("两个页数都不能为空");
                    if (this.IsHandleCreated) this.Invoke(enableStart, new object[] { true });
                    return "停止";
                }
                // Non-numeric page text makes int.Parse throw here. The exception reaches
                // Th_KeyCaiji's catch, which re-enables Start.
                if (int.Parse(startPage) > int.Parse(endPage))
                {
                    MessageBox.Show("左侧页数不能大于右侧页数，请修改");
                    if (this.IsHandleCreated) this.Invoke(enableStart, new object[] { true });
                    return "停止";
                }
                // When start and end are equal, ByKeyBingLv_ms is called exactly once, for that
                // page. For 4 and 4 only page 4 is collected, whatever state comes back.
                if (startPage == endPage)
                {
                    if (this.stop_state == "1")
                    {
                        if (this.IsHandleCreated) this.Invoke(setLabel, new object[] { int.Parse(startPage), 2, suoyin });
                        if (this.IsHandleCreated) this.Invoke(enableStart, new object[] { true });
                        return "停止";
                    }
                    pageResult = this.ByKeyBingLv_ms(keystr, startPage, ref state);
                    if (pageResult == "停止")
                    {
                        if (this.IsHandleCreated) this.Invoke(setLabel, new object[] { int.Parse(startPage), 2, suoyin });
                        return "停止";
                    }
                    // Whether state is "1" or not, a single page reports status 1 and re-enables
                    // Start on the last keyword. The two paths differ only in returning "完成" or
                    // "", and the caller treats both as continue.
                    if (state == "1")
                    {
                        if (this.IsHandleCreated) this.Invoke(setLabel, new object[] { int.Parse(startPage), 1, suoyin });
                        if ((suoyin + 1) == keyCount)
                        {
                            if (this.IsHandleCreated) this.Invoke(enableStart, new object[] { true });
                        }
                        return "完成";
                    }
                    if (this.IsHandleCreated) this.Invoke(setLabel, new object[] { int.Parse(startPage), 1, suoyin });
                    if (this.IsHandleCreated && (suoyin + 1) == keyCount)
                        this.Invoke(enableStart, new object[] { true });
                    return "";
                }
                // Pages run from the start page to the end page inclusive. For 3 and 5 that is
                // pages 3, 4 and 5. The loop ends early when state comes back "1".
                rangePage = int.Parse(startPage);
                while (true)
                {
                    // textBox3 is overwritten with the page being fetched, so the box shows
                    // progress. This is why Th_KeyCaiji restores the saved start page before each
                    // keyword.
                    if (this.IsHandleCreated) this.Invoke(setPage, new object[] { rangePage, this.textBox3 });
                    if (this.IsHandleCreated) this.Invoke(setLabel, new object[] { rangePage, 0, suoyin });
                    // A stop seen here breaks out to the code after the loop, which reports status
                    // 2 for this page, re-enables Start and returns "停止".
                    if (this.stop_state == "1")
                        break;

                    pageResult = this.ByKeyBingLv_ms(keystr, rangePage.ToString(), ref state);
                    if (pageResult == "停止")
                    {
                        if (this.IsHandleCreated) this.Invoke(setLabel, new object[] { rangePage, 2, suoyin });
                        return "停止";
                    }
                    // endPage is parsed again on every pass. For start 3 and end 5, pages 3 and 4
                    // report status 3, and page 5 reports 1 and returns "完成". state "1" on page 3
                    // would end the keyword at page 3.
                    if ((state == "1") || (rangePage == int.Parse(endPage)))
                    {
                        if (this.IsHandleCreated) this.Invoke(setLabel, new object[] { rangePage, 1, suoyin });
                        if ((suoyin + 1) == keyCount)
                        {
                            if (this.IsHandleCreated) this.Invoke(enableStart, new object[] { true });
                        }
                        return "完成";
                    }
                    if (this.IsHandleCreated) this.Invoke(setLabel, new object[] { rangePage, 3, suoyin });
                    rangePage++;
                }
                // Reached only through the stop break above. rangePage is the page that was about
                // to be fetched and was not collected.
                if (this.IsHandleCreated) this.Invoke(setLabel, new object[] { rangePage, 2, suoyin });
                if (this.IsHandleCreated) this.Invoke(enableStart, new object[] { true });
                return "停止";
            }
            // Reached only when neither page mode is selected.
            return "";
        }

        /// <summary>
        /// Native entry point in data.dll that takes two strings and returns a string, marshalled
        /// with the platform defaults because the attribute sets no options.
        /// </summary>
        [DllImport("data.dll")]
        public static extern string Txt_Jiemi(string txt, string txt2);
    }
}
