using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Microsoft.VisualBasic;
using OpenMode = Autodesk.AutoCAD.DatabaseServices.OpenMode;

namespace Peach
{
    /// <summary>The slab settings the calculations read, shown in the property grid.</summary>
    public class 平板设置
    {
        public string 编号 { get; set; } = "GJ1";
        public int 字高 { get; set; } = 300;
        /// <summary>How far the label lines reach past the outer supports.</summary>
        public double Overhang { get; set; } = 200;
        public int 保护层 { get; set; } = 15;
        public string 支座弯钩 { get; set; } = "150";
        public string 板中弯钩 { get; set; } = "0";
        public 边部规则类型 边部规则 { get; set; } = 边部规则类型.标注到支座边;
        public 中部规则类型 中部规则 { get; set; } = 中部规则类型.标注到支座中;
        public 接头类型 接头类型 { get; set; } = 接头类型.搭接;
        public string 接头长度 { get; set; } = "500";
        public int 原材长度 { get; set; } = 9000;
        public 保留标注 da4tPtS0wA { get; set; } = 保留标注.保留长度;
        /// <summary>The bar specifications SLABLABEL labels in X and in Y.</summary>
        public string XSpacingTable { get; set; } = "C10@200";
        public string YSpacingTable { get; set; } = "C10@200";
        /// <summary>SLABREBAR's bar when the labels give none.</summary>
        public string GjLabel { get; set; } = "C10@200";

        /// <summary>The length kept clear of bars across a span: half a spacing at each edge.</summary>
        public int NetLength(int spacing)
        {
            return spacing;
        }
    }

    /// <summary>The slab window: its grid holds the slab settings for the user to set.</summary>
    public class 平板窗口 : Form
    {
        public static 平板设置 Settings { get; set; } = new 平板设置();
        /// <summary>The window's grid; the commands reassign it when they change Settings.</summary>
        internal static readonly PropertyGrid Grid = new PropertyGrid { Dock = DockStyle.Fill };
        private static 平板窗口 window;

        private 平板窗口()
        {
            Controls.Add(Grid);
        }

        /// <summary>Command: shows the slab window.</summary>
        public static void Open()
        {
            if (window == null || window.IsDisposed) window = new 平板窗口();
            Grid.SelectedObject = Settings;
            window.Show();
        }

        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            // The grid outlives the window, so the next one shows it again.
            Controls.Remove(Grid);
            base.OnFormClosing(e);
        }
    }

    public partial class 平板计算
    {
        private static NumericParser XSpacingTable => Spec(平板窗口.Settings.XSpacingTable);
        private static NumericParser YSpacingTable => Spec(平板窗口.Settings.YSpacingTable);
        private static NumericParser GjLabel => Spec(平板窗口.Settings.GjLabel);
        private static PropertyGrid PropertyGrid => 平板窗口.Grid;
        /// <summary>Take the bar from the marker lines' data when the labels give none.</summary>
        private static bool DJ_F;
        private static List<X_LineD> markerLines = new List<X_LineD>();
        private static List<ResultBuffer> markerData = new List<ResultBuffer>();

        private static NumericParser Spec(string text)
        {
            return new NumericParser(ref text, false);
        }

        /// <summary>Command: slab top bars from the selected supports, sketch, labels and marker lines.</summary>
        public static void SlabRebar()
        {
            CreateSlabRebar(true);
        }

        /// <summary>Command: bar-count labels from picked points a to f, and g, h for a two-way slab.</summary>
        public static void SlabLabel()
        {
            Editor ed = AcadHelper.GetEditor();
            double[][] p = new double[8][];
            for (int i = 0; i < 8; i++)
            {
                PromptPointResult r = ed.GetPoint("");
                if (r.Status != PromptStatus.OK)
                {
                    if (i < 6) return;
                    break;
                }
                p[i] = new double[] { r.Value.X, r.Value.Y };
            }
            PlaceLabels(p[0], p[1], p[2], p[3], p[4], p[5], p[6], p[7]);
        }

        /// <summary>A bar-count label: mark, count and specification, length.</summary>
        private static DBText GetText(string type, double[] point, NumericParser spec, int length, double angle)
        {
            string text = string.Concat(type, " ", spec.SL1, spec.Text2, " ", length);
            Vector3d direction = new Vector3d(Math.Cos(angle), Math.Sin(angle), 0);
            return BarCounter.CreateText(text, new Point3d(point[0], point[1], 0), 平板窗口.Settings.字高, direction, "0", Color.FromColorIndex(ColorMethod.ByLayer, 256), 1);
        }

        /// <summary>The marker lines the user selects; their bar data is kept for DJ_F.</summary>
        private static List<X_LineD> SelectMarkerLines(bool flag)
        {
            markerLines = new List<X_LineD>();
            markerData = new List<ResultBuffer>();
            DJ_F = flag;
            PromptSelectionResult result = AcadHelper.GetEditor().GetSelection();
            if (result.Status != PromptStatus.OK) return markerLines;
            using (Transaction t = AcadHelper.StartTransaction())
            {
                foreach (SelectedObject it in result.Value)
                {
                    if (t.GetObject(it.ObjectId, OpenMode.ForRead) is Line line)
                    {
                        markerLines.Add(new X_LineD(line));
                        markerData.Add(line.GetXDataForApplication(Dux.Default.Appname));
                    }
                }
                t.Commit();
            }
            return markerLines;
        }

        /// <summary>Support positions closer than 10 count as one.</summary>
        private static void MergeSupports(ref List<double> vals)
        {
            List<double> merged = new List<double>();
            foreach (double v in vals)
            {
                if (merged.Count == 0 || v - merged.Last() >= 10) merged.Add(v);
            }
            vals = merged;
        }

        /// <summary>The sketched bar: first to last vertex of the polyline, turned by angle about pt.</summary>
        private static X_LineD GetSketchLine(Entity entity, Point2d pt, double angle)
        {
            Polyline pl = entity as Polyline;
            if (pl == null || pl.NumberOfVertices < 2) return default(X_LineD);
            Point2d s = pl.GetPoint2dAt(0);
            Point2d e = pl.GetPoint2dAt(pl.NumberOfVertices - 1);
            X_LineD line = new X_LineD(s.X, s.Y, e.X, e.Y);
            return angle == 0 ? line : line.Rotation(new double[] { pt.X, pt.Y }, angle);
        }

        /// <summary>
        /// Writes the bar data onto the new bar line (hooks evaluated for its diameter) and returns
        /// how many joints its length needs in stock lengths.
        /// </summary>
        private static int WriteBarData(Line line, NumericParser jj, string hook1, string hook2, int sup, string mark)
        {
            平板设置 s = 平板窗口.Settings;
            string d = Convert.ToString(jj.ZJ1);
            int h1 = (int)Math.Round(Conversion.Val(NumEval.Eval(hook1, new string[] { "d", d })));
            int h2 = (int)Math.Round(Conversion.Val(NumEval.Eval(hook2, new string[] { "d", d })));
            line.XData = CalSteelLine.CreateBarData(11, jj.Text4, mark, jj.Text3, new Point3d(0, h1, 0), new Point3d(0, h2, 0), sup, new Point3d(s.字高, s.字高, s.字高));
            return (int)(line.Length / s.原材长度);
        }
    }
}
