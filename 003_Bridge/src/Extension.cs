using System.Windows.Forms;
using Grand;
using Etable;
using Lorvinia;


namespace Bridge
{
    public class Extension
    {
        /// <summary>
        /// Entry point marked with Snow.LoadingEvent: the host window gets the plug-in's command
        /// panel on its right side.
        /// </summary>
        [Snow.LoadingEvent]
        public static void Loading(object tool)
        {
            UserControl1 c = new UserControl1();
            c.Dock = DockStyle.Right;
            ((Form)tool).Controls.Add(c);
        }
    }
}
