using System;
using System.Drawing;
using System.Windows.Forms;

namespace BasePlate
{
    /// <summary>
    /// 保存提示：自动保存计时器到时或点“保存参数文件”时询问是否保存；
    /// 窗口打开期间计时器停止，关闭后重新计时
    /// </summary>
    public class SaveForm : Form
    {
        private Timer timer;
        private Action save;

        public SaveForm(Timer t, Action s)
        {
            timer = t;
            save = s;
            Text = "保存";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterScreen;
            MaximizeBox = MinimizeBox = false;
            TopMost = true;
            ClientSize = new Size(260, 90);
            Label label = new Label();
            label.Text = "是否保存绘图数据？";
            label.TextAlign = ContentAlignment.MiddleCenter;
            label.Dock = DockStyle.Top;
            label.Height = 50;
            Button yes = new Button();
            yes.Text = "保存";
            yes.Location = new Point(40, 55);
            // Close runs only after save returns. If save throws, the prompt stays open and the
            // timer stays stopped.
            yes.Click += (o, e) => { save(); Close(); };
            Button no = new Button();
            no.Text = "取消";
            no.Location = new Point(140, 55);
            no.Click += (o, e) => Close();
            Controls.Add(label);
            Controls.Add(yes);
            Controls.Add(no);
            // Enter saves and Esc cancels.
            AcceptButton = yes;
            CancelButton = no;
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // The timer stays stopped while the prompt is open, whichever way the prompt is later
            // closed.
            timer.Stop();
        }

        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            base.OnFormClosed(e);
            // Restarting here counts a full interval again from the moment the prompt closes.
            timer.Start();
        }
    }
}
