using System.Windows.Forms;
using Grand;
using Etable;
using Lorvinia;


namespace Bridge
{
    public class Extension
    {
        /// <summary>
        /// Entry point marked with Snow.LoadingEvent: the plug-in's command panel opens in a tool
        /// window over the host window once the host is shown.
        /// </summary>
        [Snow.LoadingEvent]
        public static void Loading(object tool)
        {
            Form host = (Form)tool;
            Form palette = new Form();
            palette.Text = "桥梁";
            palette.FormBorderStyle = FormBorderStyle.SizableToolWindow;
            palette.ShowInTaskbar = false;
            palette.ClientSize = new System.Drawing.Size(130, 560);
            UserControl1 c = new UserControl1();
            c.Dock = DockStyle.Fill;
            palette.Controls.Add(c);
            palette.StartPosition = FormStartPosition.Manual;
            host.Shown += (s, e) =>
            {
                // At the right of the drawing area, below the ribbon.
                palette.Location = new System.Drawing.Point(host.Right - palette.Width - 20, host.Top + 180);
                palette.Show(host);
            };
        }
    }
}
