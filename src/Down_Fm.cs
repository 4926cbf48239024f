/*
 * Runs the update as a chain of WebClient events. The Load handler starts an asynchronous
 * download, and the progress handler copies the percentage into the bar and the label. The
 * completion handler either shows the error, or unpacks the zip and reports success, and it closes
 * the form on both paths. Url, SavePath and FileName must be set before the form is shown, because
 * Load reads them once to start the download.
 */
using Ionic.Zip;
using System;
using System.ComponentModel;
using System.IO;
using System.Net;
using System.Windows.Forms;

namespace PddCaiji
{
    /// <summary>
    /// 升级窗口：下载 Url 到 SavePath\FileName，解压到 SavePath（覆盖原文件）后关闭
    /// </summary>
    public class Down_Fm : Form
    {
        public string Url = "";
        public string SavePath = "";
        public string FileName = "";
        public string Rj_id = "";
        private ProgressBar progressBar1;
        private Label lbl_state;
        private WebClient client = new WebClient();

        public Down_Fm()
        {
            this.InitializeComponent();
        }

        private void InitializeComponent()
        {
            this.progressBar1 = new global::System.Windows.Forms.ProgressBar();
            this.lbl_state = new global::System.Windows.Forms.Label();
            base.SuspendLayout();
            this.progressBar1.Location = new global::System.Drawing.Point(20, 40);
            this.progressBar1.Name = "progressBar1";
            this.progressBar1.Size = new global::System.Drawing.Size(360, 23);
            this.lbl_state.AutoSize = true;
            this.lbl_state.Location = new global::System.Drawing.Point(20, 15);
            this.lbl_state.Name = "lbl_state";
            this.lbl_state.Text = "正在下载升级文件...";
            this.ClientSize = new global::System.Drawing.Size(400, 85);
            base.Controls.Add(this.progressBar1);
            base.Controls.Add(this.lbl_state);
            this.FormBorderStyle = global::System.Windows.Forms.FormBorderStyle.FixedDialog;
            base.Name = "Down_Fm";
            this.Text = "升级";
            base.Load += new global::System.EventHandler(this.Down_Fm_Load);
            base.ResumeLayout(false);
            base.PerformLayout();
        }

        private void Down_Fm_Load(object sender, EventArgs e)
        {
            // The handlers are attached before the download starts, so no event is raised without
            // them. Because the download is started from the UI thread, WebClient raises its
            // events on that thread, so the handlers may update controls directly.
            client.DownloadProgressChanged += new DownloadProgressChangedEventHandler(client_DownloadProgressChanged);
            client.DownloadFileCompleted += new AsyncCompletedEventHandler(client_DownloadFileCompleted);
            client.DownloadFileAsync(new Uri(Url), Path.Combine(SavePath, FileName));
        }

        private void client_DownloadProgressChanged(object sender, DownloadProgressChangedEventArgs e)
        {
            progressBar1.Value = e.ProgressPercentage;
            lbl_state.Text = "正在下载升级文件..." + e.ProgressPercentage + "%";
        }

        private void client_DownloadFileCompleted(object sender, AsyncCompletedEventArgs e)
        {
            if (e.Error != null)
            {
                MessageBox.Show("下载失败：" + e.Error.Message);
            }
            else
            {
                //解压覆盖
                using (ZipFile zip = ZipFile.Read(Path.Combine(SavePath, FileName)))
                {
                    zip.ExtractAll(SavePath, ExtractExistingFileAction.OverwriteSilently);
                }
                MessageBox.Show("升级完成");
            }
            this.Close();
        }
    }
}
