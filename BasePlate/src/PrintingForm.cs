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
        private Snow.Editor editor;
        private Point2d minPt, maxPt;
        private List<Snow.Entity> entityS;

        public PrintingForm(Snow.Editor t, Point2d p1, Point2d p2, List<Snow.Entity> es)
        {
            editor = t;
            minPt = p1;
            maxPt = p2;
            entityS = es;
            Text = "打印";
            ClientSize = new Size(600, 480);
            // Each printed page draws the same region into the printer's margin bounds.
            // HasMorePages is never set, so one page is printed.
            document.PrintPage += (o, e) =>
            {
                editor.PrintingEntity(e.Graphics, entityS, minPt, maxPt, e.MarginBounds, false, 0, 1, 1);
            };
            // The preview draws the region on a white sheet, as the page gets it (no printer is needed to show it), at one
            // scale on both axes, centred.
            Panel preview = new Panel();
            preview.Dock = DockStyle.Fill;
            preview.BackColor = Color.White;
            preview.Paint += (o, e) =>
            {
                Rectangle r = preview.ClientRectangle;
                // Keeps a 20-pixel white border on every side of the preview image.
                r.Inflate(-20, -20);
                editor.PrintingEntity(e.Graphics, entityS, minPt, maxPt, r, false, 0, 1, 1);
            };
            Button print = new Button();
            print.Text = "打印";
            print.Dock = DockStyle.Bottom;
            print.Click += (o, e) =>
            {
                PrintDialog d = new PrintDialog();
                d.Document = document;
                if (d.ShowDialog() == DialogResult.OK)
                {
                    // d.Document is this same document, so printing uses the printer and settings
                    // chosen in the dialog.
                    document.Print();
                }
            };
            Controls.Add(preview);
            Controls.Add(print);
        }
    }
}
