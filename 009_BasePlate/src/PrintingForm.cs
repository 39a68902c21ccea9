using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Printing;
using System.Windows.Forms;
using Grand;
using Snow;

namespace BasePlate
{
    /// <summary>
    /// 智能打印：预览并打印框选范围内的实体
    /// </summary>
    public class PrintingForm : Form
    {
        private PrintDocument document = new PrintDocument();
        private SnowDraw printer = new SnowDraw();
        private Point2d minPt, maxPt;
        private List<Snow.Entity> entityS;

        public PrintingForm(Snow.Editor t, Point2d p1, Point2d p2, List<Snow.Entity> es)
        {
            minPt = p1;
            maxPt = p2;
            entityS = es;
            Text = "打印";
            ClientSize = new Size(600, 480);
            document.PrintPage += (o, e) =>
            {
                printer.PrintingEntity(e.Graphics, entityS, minPt, maxPt, e.MarginBounds, true, 0, 1, 1);
            };
            PrintPreviewControl preview = new PrintPreviewControl();
            preview.Dock = DockStyle.Fill;
            preview.Document = document;
            Button print = new Button();
            print.Text = "打印";
            print.Dock = DockStyle.Bottom;
            print.Click += (o, e) =>
            {
                PrintDialog d = new PrintDialog();
                d.Document = document;
                if (d.ShowDialog() == DialogResult.OK)
                {
                    document.Print();
                }
            };
            Controls.Add(preview);
            Controls.Add(print);
        }
    }
}
