using System.Drawing;
using System.Windows.Forms;

namespace Lorvinia.Forms
{
    /// <summary>
    /// Asks for one value; null when cancelled.
    /// </summary>
    public static class InputBox
    {
        public static string Show(string title, string label, string value, IWin32Window owner)
        {
            using (Grand.InputBox box = new Grand.InputBox(title, label, value))
            {
                return box.ShowDialog(owner) == DialogResult.OK ? box.Value : null;
            }
        }
    }

    /// <summary>
    /// Asks for two values; null when cancelled.
    /// </summary>
    public static class InputBox2
    {
        public static string[] Show(string title, string label1, string value1, string label2, string value2, IWin32Window owner)
        {
            using (Form form = new Form())
            {
                form.Text = title;
                form.FormBorderStyle = FormBorderStyle.FixedDialog;
                form.StartPosition = FormStartPosition.CenterParent;
                form.MinimizeBox = form.MaximizeBox = false;
                form.ClientSize = new Size(260, 100);
                TextBox text1 = new TextBox { Text = value1, Bounds = new Rectangle(80, 10, 170, 20) };
                TextBox text2 = new TextBox { Text = value2, Bounds = new Rectangle(80, 38, 170, 20) };
                Button ok = new Button { Text = "确定", DialogResult = DialogResult.OK, Bounds = new Rectangle(94, 68, 75, 24) };
                Button cancel = new Button { Text = "取消", DialogResult = DialogResult.Cancel, Bounds = new Rectangle(175, 68, 75, 24) };
                form.Controls.AddRange(new Control[] {
                    new Label { Text = label1, Bounds = new Rectangle(10, 13, 68, 18) }, text1,
                    new Label { Text = label2, Bounds = new Rectangle(10, 41, 68, 18) }, text2, ok, cancel });
                form.AcceptButton = ok;
                form.CancelButton = cancel;
                return form.ShowDialog(owner) == DialogResult.OK ? new[] { text1.Text, text2.Text } : null;
            }
        }
    }
}
