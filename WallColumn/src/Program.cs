/*
 * Starts the Windows Forms application with visual styles and opens FormMain, passing it the first
 * command-line argument or an empty string when there is none.
 */
using System;
using System.Windows.Forms;

namespace WallColumn
{
    static class Program
    {
        /// <summary>
        /// 启动：主窗体及其主页面；参数为要打开的工程主表
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            Application.EnableVisualStyles();
            Application.Run(new FormMain(args.Length > 0 ? args[0] : ""));
        }
    }
}
