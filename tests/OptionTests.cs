/*
 * Checks that option boxes persist and that three buttons reach outside the form. Each change on
 * an open form is stored at once, so a fresh AppInfo.Load and a second form show the same values.
 * The folder and browser checks poll Ui.HostLog until the launched command appears, instead of
 * asserting right away.
 */
using PddCaiji.common;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace PddCaiji.Tests
{
    /// <summary>Saved options, 打开保存位置 and the two browser buttons.</summary>
    public class OptionTests
    {
        [Fact]
        public void Options_AreSavedOnChangeAndRestoredAtTheNextStart()
        {
            using (Fm_Caiji fm = Ui.Open())
            {
                Ui.Get<TextBox>(fm, "tb_chengtuanjia1").Text = "10";
                Ui.Get<TextBox>(fm, "txt_keyDaoNum").Text = "5";
                Ui.Get<TextBox>(fm, "txt_jiage1").Text = "3";
                Ui.Get<CheckBox>(fm, "cb_qiye").Checked = true;
                Ui.Get<CheckBox>(fm, "cb_SaveTxt").Checked = true;
                Ui.Get<CheckBox>(fm, "cb_save_txt2").Checked = true;
                Ui.Get<ComboBox>(fm, "comboBox1").SelectedIndex = 4;
                Ui.Get<TextBox>(fm, "txt_zh").Text = "dialer";
                Ui.Get<TextBox>(fm, "txt_geshu").Text = "120";
            }
            // Reloaded before the second form opens, so the values below come from what was saved,
            // not from the first form's memory.
            Program.appInfo = AppInfo.Load();
            using (Fm_Caiji fm = Ui.Show())
            {
                Assert.Equal("10", Ui.Get<TextBox>(fm, "tb_chengtuanjia1").Text);
                Assert.Equal("5", Ui.Get<TextBox>(fm, "txt_keyDaoNum").Text);
                Assert.Equal("3", Ui.Get<TextBox>(fm, "txt_jiage1").Text);
                Assert.True(Ui.Get<CheckBox>(fm, "cb_qiye").Checked);
                Assert.True(Ui.Get<CheckBox>(fm, "cb_save_txt2").Checked);
                Assert.Equal(4, Ui.Get<ComboBox>(fm, "comboBox1").SelectedIndex);
                Assert.Equal("dialer", Ui.Get<TextBox>(fm, "txt_zh").Text);
                Assert.Equal("120", Ui.Get<TextBox>(fm, "txt_geshu").Text);

                // Unticking cb_SaveTxt disables cb_save_txt2 and stores "0" for it, even though it
                // was restored ticked.
                Ui.Get<CheckBox>(fm, "cb_SaveTxt").Checked = false;
                Assert.False(Ui.Get<CheckBox>(fm, "cb_save_txt2").Enabled);
                Assert.Equal("0", Helper.GetValue("cb_save_txt2"));
            }
        }

        [Fact]
        public void OpenSaveFolder_CreatesTheExportFolderAndOpensIt()
        {
            string folder = Ui.ExportFolder;
            // Deleted first, so the folder can only come from the button.
            if (Directory.Exists(folder)) Directory.Delete(folder, true);
            using (Fm_Caiji fm = Ui.Open())
            {
                Ui.Get<Button>(fm, "btn_dakaiWz").PerformClick();
            }
            Assert.True(Directory.Exists(folder));
            Ui.WaitFor(() => Ui.HostLog().Split('\n').Contains("explorer.exe " + folder));
        }

        [Fact]
        public void TutorialAndUpgradeButtons_OpenTheirPagesInTheBrowser()
        {
            // Opened as a trial; each button logs a different page, the second ending in the item
            // id 27.
            using (Fm_Caiji fm = Ui.Open(trial: "1"))
            {
                Ui.Get<Button>(fm, "btn_JiaoCheng").PerformClick();
                Ui.Get<Button>(fm, "btn_zhicun").PerformClick();
            }
            Ui.WaitFor(() => Ui.HostLog().Contains("browser http://www.vendor-site.example/singlePage.html?positionkey=1420"));
            Ui.WaitFor(() => Ui.HostLog().Contains("browser http://www.vendor-site.example/show.html?itemid=27"));
        }
    }
}
