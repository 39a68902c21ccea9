using System.Windows.Forms;
using Xunit;

namespace WallColumn.Tests
{
    public class SettingTests
    {
        /// <summary>设置: covers and spacings typed in the dialog are in the project setting after OK, as the saved text.</summary>
        [Fact]
        public void SettingKeepsCoversAndSpacings()
        {
            Ui.Run("", form =>
            {
                Ui.When<楼层设置>(f =>
                {
                    ((MaskedTextBox)Ui.Field(f, "textBox_bf_gujin")).Text = "30";
                    ((MaskedTextBox)Ui.Field(f, "textBox_bf_lg")).Text = "20";
                    ((MaskedTextBox)Ui.Field(f, "textBox_sjm")).Text = "≯150";
                    ((MaskedTextBox)Ui.Field(f, "textBox_xjm")).Text = "≯200";
                    ((Button)Ui.Field(f, "button_ok")).PerformClick();
                });
                Ui.Menu(form, "设置");
                string s = WallData.Engineering.Setting.ToString();
                Assert.Contains("Bf1=\"30\"", s);
                Assert.Contains("Bf2=\"20\"", s);
                Assert.Contains("TJM=\"150\"", s);
                Assert.Contains("BJM=\"200\"", s);
            });
        }

        /// <summary>设置: two sleeve diameters typed in the dialog are both kept when the dialog is opened again (showing them as 25/28) and OK is pressed.</summary>
        [Fact]
        public void SettingKeepsEverySleeveDiameter()
        {
            Ui.Run("", form =>
            {
                Ui.When<楼层设置>(f =>
                {
                    ((TextBox)Ui.Field(f, "textBox_zhu_taotong")).Text = "25,28";
                    ((Button)Ui.Field(f, "button_ok")).PerformClick();
                });
                Ui.Menu(form, "设置");
                Ui.When<楼层设置>(f => ((Button)Ui.Field(f, "button_ok")).PerformClick());
                Ui.Menu(form, "设置");
                Assert.Contains("DA=\"25/28\"", WallData.Engineering.Setting.ToString());
            });
        }
    }
}
