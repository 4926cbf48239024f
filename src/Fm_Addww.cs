/*
 * A dialog for typing one shop link. OK, or Enter through AcceptButton, passes the trimmed text to
 * addLvwwid and closes, so the opener must assign addLvwwid before showing it.
 */
using System;
using System.Windows.Forms;

namespace PddCaiji
{
    /// <summary>
    /// 添加一个店铺链接
    /// </summary>
    public class Fm_Addww : Form
    {
        public delegate void AddLv_ww(string wwid);
        public AddLv_ww addLvwwid;
        private Label label1;
        private TextBox txt_ww;
        private Button btn_ok;

        public Fm_Addww()
        {
            this.InitializeComponent();
        }

        private void InitializeComponent()
        {
            this.label1 = new global::System.Windows.Forms.Label();
            this.txt_ww = new global::System.Windows.Forms.TextBox();
            this.btn_ok = new global::System.Windows.Forms.Button();
            base.SuspendLayout();
            this.label1.AutoSize = true;
            this.label1.Location = new global::System.Drawing.Point(12, 18);
            this.label1.Name = "label1";
            this.label1.Text = "店铺链接：";
            this.txt_ww.Location = new global::System.Drawing.Point(80, 15);
            this.txt_ww.Name = "txt_ww";
            this.txt_ww.Size = new global::System.Drawing.Size(300, 21);
            this.btn_ok.Location = new global::System.Drawing.Point(305, 45);
            this.btn_ok.Name = "btn_ok";
            this.btn_ok.Size = new global::System.Drawing.Size(75, 23);
            this.btn_ok.Text = "确定";
            this.btn_ok.UseVisualStyleBackColor = true;
            this.btn_ok.Click += new global::System.EventHandler(this.btn_ok_Click);
            this.ClientSize = new global::System.Drawing.Size(395, 80);
            base.Controls.Add(this.label1);
            base.Controls.Add(this.txt_ww);
            base.Controls.Add(this.btn_ok);
            this.FormBorderStyle = global::System.Windows.Forms.FormBorderStyle.FixedDialog;
            base.AcceptButton = this.btn_ok;
            base.Name = "Fm_Addww";
            this.Text = "添加店铺链接";
            base.ResumeLayout(false);
            base.PerformLayout();
        }

        private void btn_ok_Click(object sender, EventArgs e)
        {
            addLvwwid(txt_ww.Text.Trim(' '));
            this.Close();
        }
    }
}
