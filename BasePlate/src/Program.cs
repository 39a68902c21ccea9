/*
 * Starts the Windows Forms application only when the first command-line argument contains
 * "activate". Otherwise it shows a message and exits. The arguments stay in the static data field,
 * and settings are loaded from Config.xml before the main form runs.
 */
using System;
using System.Linq;
using System.Windows.Forms;

namespace BasePlate
{
    static class Program
    {
        public static string[] data;
        /// <summary>
        /// 应用程序的主入口点。
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            data = args;
            if (args != null && args.Length > 0)
            {
                if (!args[0].Contains("activate"))
                {
                    MessageBox.Show("参数错误,请重新启动!");
                    return;
                }
            }
            else
            {
                MessageBox.Show("激活中或参数不足,请稍后..");
                return;
            }

            // Both calls must come before the first form is created.
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            // The settings the program and its plug-ins read through ConfigKeeper are kept beside
            // the program.
            Grand.ConfigKeeper.Create(System.IO.Path.Combine(Application.StartupPath, "Config.xml"));
            Application.Run(new MForm());
        }
    }
}
