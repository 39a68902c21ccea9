using System.Drawing;
using System.Windows.Forms;

namespace BasePlate.关于
{
    /// <summary>
    /// 关于程序构件：程序名称和版本
    /// </summary>
    public class FormAbout : Form
    {
        public FormAbout()
        {
            Text = "关于程序构件";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MaximizeBox = MinimizeBox = false;
            ClientSize = new Size(320, 120);
            Label label = new Label();
            label.Dock = DockStyle.Fill;
            label.TextAlign = ContentAlignment.MiddleCenter;
            // Name and version come from the running application, so the text needs no change
            // between releases.
            label.Text = Application.ProductName + "\n版本 " + Application.ProductVersion;
            Button ok = new Button();
            ok.Text = "确定";
            ok.Dock = DockStyle.Bottom;
            // With DialogResult set, OK closes the modal dialog without a handler. AcceptButton
            // does the same when Enter is pressed.
            ok.DialogResult = DialogResult.OK;
            Controls.Add(label);
            Controls.Add(ok);
            AcceptButton = ok;
        }
    }
}
