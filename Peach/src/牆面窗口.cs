using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Autodesk.AutoCAD.EditorInput;
using _AcApp = Autodesk.AutoCAD.ApplicationServices.Application;

namespace Peach
{
    /// <summary>The wall-outline editor: one wall on the small canvas, edited with the wall tool.</summary>
    public class 牆面窗口 : Form
    {
        public readonly SmallCAD CAD = new SmallCAD { Dock = DockStyle.Fill };

        private 牆面窗口(WallLevel wall)
        {
            Width = 800;
            Height = 600;
            CAD.Shapes.Add(wall);
            CAD.Tool = new WallTooL(CAD);
            Controls.Add(CAD);
            Controls.Add(new Button { Text = "OK", Dock = DockStyle.Bottom, DialogResult = DialogResult.OK });
        }

        /// <summary>
        /// Command: a wall from the two picked ends, with 150 legs at both, edited in the window,
        /// then written into the drawing.
        /// </summary>
        public static void WallOutline()
        {
            Editor ed = AcadHelper.GetEditor();
            PromptPointResult a = ed.GetPoint("");
            if (a.Status != PromptStatus.OK) return;
            PromptPointResult b = ed.GetPoint("");
            if (b.Status != PromptStatus.OK) return;
            double angle = Math.Atan2(b.Value.Y - a.Value.Y, b.Value.X - a.Value.X);
            double nx = -Math.Sin(angle) * 150, ny = Math.Cos(angle) * 150;
            var points = new List<double[]>
            {
                new[] { a.Value.X + nx, a.Value.Y + ny }, new[] { a.Value.X, a.Value.Y },
                new[] { b.Value.X, b.Value.Y }, new[] { b.Value.X + nx, b.Value.Y + ny },
            };
            var wall = new WallLevel(points, angle, new Y_Text("", new PointF(), 120, 1), new Y_Text("", new PointF(), 120, 1), new Y_Text("", new PointF(), 120, 1));
            using (var window = new 牆面窗口(wall))
            {
                // The canvas shows from the drawing's origin, so the wall is moved to its middle
                // while it is edited, and back before it is written.
                PointF m = new X_LineF(wall[1].Point, wall[2].Point).Middle;
                float dx = window.CAD.ClientSize.Width / 2 / window.CAD.Zoom - m.X;
                float dy = window.CAD.ClientSize.Height / 2 / window.CAD.Zoom - m.Y;
                wall.Move(dx, dy);
                if (window.ShowDialog() != DialogResult.OK) return;
                wall.Move(-dx, -dy);
            }
            dynamic acad = _AcApp.AcadApplication;
            wall.AddCADPolyline(acad.ActiveDocument.ModelSpace, "0");
        }
    }
}
