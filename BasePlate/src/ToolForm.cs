using System.Drawing;
using System.Windows.Forms;

namespace BasePlate
{
    /// <summary>
    /// 鼠标设置
    /// </summary>
    public class ToolForm : Form
    {
        /// <summary>
        /// Only the window frame is set up here; the form has no controls.
        /// </summary>
        public ToolForm()
        {
            Text = "鼠标设置";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MaximizeBox = MinimizeBox = false;
            ClientSize = new Size(260, 120);
        }
    }
}
