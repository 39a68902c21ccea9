using System.Drawing;
using System.Windows.Forms;

namespace Etable
{
    /// <summary>
    /// 识别进度窗口
    /// </summary>
    public class OcrDialog : Form
    {
        private Label label = new Label();

        public OcrDialog()
        {
            Text = "识别";
            FormBorderStyle = FormBorderStyle.FixedToolWindow;
            StartPosition = FormStartPosition.CenterScreen;
            TopMost = true;
            ClientSize = new Size(360, 60);
            label.Dock = DockStyle.Fill;
            label.TextAlign = ContentAlignment.MiddleCenter;
            Controls.Add(label);
        }

        /// <summary>
        /// 显示进度信息
        /// </summary>
        public void LoadMsg(string txt)
        {
            label.Text = txt;
        }
    }
}
