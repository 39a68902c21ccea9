/*
 * Dialog for the right-angle corner length. It shows the stored xtSetting.zjLen, treating 0 as
 * unset and showing 60. On confirm it clamps the value to 30–80 and writes it to both
 * xtSetting.zjLen and Post.Execution.VLIN.
 */
using System;
using System.Windows.Forms;

namespace WallColumn.柱大样绘制
{
    public partial class Form1 : Form
    {
        public Form1()
        {
            InitializeComponent();
            int zjLen = WallData.xtSetting.zjLen;
            if (zjLen == 0) zjLen = 60;
            numericUpDown1.Value = zjLen;
        }

        private void 确定_Click(object sender, EventArgs e)
        {
            int zjLen = int.Parse(numericUpDown1.Value + "");
            if (zjLen < 30) zjLen = 30;
            if (zjLen > 80) zjLen = 80;
            WallData.xtSetting.zjLen = zjLen;
            Post.Execution.VLIN = WallData.xtSetting.zjLen;
            this.DialogResult = DialogResult.OK;
            this.Close();
        }

        private void 取消_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.No;
            this.Close();
        }
    }
}
