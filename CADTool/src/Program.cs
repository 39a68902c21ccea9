/*
 * Picks one tool window from the first command-line argument and runs it until closed; a missing
 * or unrecognised argument opens the combined tool window.
 */
using System;
using System.Windows.Forms;

namespace CADTool
{
    static class Program
    {
        /// <summary>
        /// 启动工具窗体：Cage 桩笼、CushionCap 承台、Hooping 箍筋，其余为综合工具
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            // Visual styles are enabled before any window is created, otherwise the forms keep the
            // classic look.
            Application.EnableVisualStyles();
            // Argument matching is exact and case-sensitive, so "cage" falls through to the
            // default window.
            switch (args.Length > 0 ? args[0] : "")
            {
                case "Cage": Application.Run(new CageForm()); break;
                case "CushionCap": Application.Run(new CushionCapForm()); break;
                case "Hooping": Application.Run(new HoopingForm()); break;
                default: Application.Run(new SyntheticalForm()); break;
            }
        }
    }
}
