using System.Drawing;
using System.Windows.Forms;

namespace CADTool
{
    /// <summary>
    /// 文本框窗体：显示拾取的文字，可复制
    /// </summary>
    public class wenbenkuangForm : Form
    {
        public TextBox textBox1 = new TextBox();

        public wenbenkuangForm(string txt)
        {
            Text = "文本";
            TopMost = true;
            ClientSize = new Size(400, 300);
            textBox1.Multiline = true;
            textBox1.ScrollBars = ScrollBars.Both;
            textBox1.Dock = DockStyle.Fill;
            textBox1.Text = txt.Replace("\n", "\r\n");
            Controls.Add(textBox1);
        }
    }
}
