using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;

namespace Peach
{
    /// <summary>The XData application name of the bar lines.</summary>
    internal sealed class Dux
    {
        public static Dux Default { get; } = new Dux();
        public string Appname => "Steel";
    }

    public static class BarCounter
    {
        /// <summary>Bars at the spacing over a length, less the net length kept clear at the edges; none when nothing is left.</summary>
        public static int Count(int length, int spacing, int netLength)
        {
            if (spacing <= 0 || length <= netLength) return 0;
            return (int)Math.Ceiling((length - netLength) / (double)spacing) + 1;
        }

        public static int CountBars(int width, int spacing, int range)
        {
            return Count(width, spacing, range);
        }

        /// <summary>A text of the bar drawings; mode 1 centres it on the point, 0 starts it there.</summary>
        public static DBText CreateText(string text, Point3d point, double height, Vector3d direction, string layer, Color color, int mode)
        {
            DBText t = new DBText();
            t.SetDatabaseDefaults();
            t.TextString = text;
            t.Height = height;
            t.Rotation = new Vector2d(direction.X, direction.Y).Angle;
            t.Layer = layer;
            t.Color = color;
            t.Position = point;
            if (mode == 1)
            {
                t.HorizontalMode = TextHorizontalMode.TextCenter;
                t.AlignmentPoint = point;
            }
            return t;
        }

        /// <summary>XData that removes the bar data from an entity.</summary>
        public static ResultBuffer ClearXData()
        {
            return new ResultBuffer(new TypedValue((int)DxfCode.ExtendedDataRegAppName, Dux.Default.Appname));
        }

        /// <summary>The bar data of a kind: app name, kind, then the (code, value) pairs given.</summary>
        public static ResultBuffer FromIndex(int kind, object[] pairs)
        {
            ResultBuffer rb = new ResultBuffer(
                new TypedValue((int)DxfCode.ExtendedDataRegAppName, Dux.Default.Appname),
                new TypedValue((int)DxfCode.ExtendedDataInteger32, kind));
            for (int i = 0; i + 1 < pairs.Length; i += 2)
            {
                rb.Add(new TypedValue(Convert.ToInt32(pairs[i]), pairs[i + 1]));
            }
            return rb;
        }

        /// <summary>What to add to a dragged length to bring it to the nearest 50.</summary>
        public static double RoundOffset(double value)
        {
            return Math.Round(value / 50.0) * 50.0 - value;
        }
    }

    public static class AcadHelper
    {
        public static Database GetDatabase() => Application.DocumentManager.MdiActiveDocument.Database;
        public static Transaction StartTransaction() => GetDatabase().TransactionManager.StartTransaction();
        public static Transaction GetTransaction() => StartTransaction();
        public static Editor GetEditor() => Application.DocumentManager.MdiActiveDocument.Editor;
        public static Point3d ToPoint3d(Point2d p) => new Point3d(p.X, p.Y, 0);
        public static Point2d ToPoint2d(Point3d p) => new Point2d(p.X, p.Y);
        public static Vector3d ToVector3d(Vector2d v) => new Vector3d(v.X, v.Y, 0);
        public static Vector2d ToVector2d(Vector3d v) => new Vector2d(v.X, v.Y);
        /// <summary>v turned a quarter turn anticlockwise.</summary>
        public static Vector2d GetPerpendicular(Vector2d v) => new Vector2d(-v.Y, v.X);
    }

    public static class LengthAdjuster
    {
        private static readonly int[] Steps = { 1, 10, 50, 100 };

        /// <summary>Rounds value up to the step of the mode: 1 to 10, 2 to 50, 3 to 100.</summary>
        public static void RoundDigits(int mode, ref double value)
        {
            int step = Steps[mode];
            value = Math.Ceiling(Math.Round(value, 3) / step) * step;
        }

        /// <summary>Rounds value up as RoundDigits does and returns what was added.</summary>
        public static double RoundDigitsAdded(int mode, ref double value)
        {
            double old = value;
            RoundDigits(mode, ref value);
            return value - old;
        }
    }

    public static class ConfigReader
    {
        public static long GetLengthText(Line line) => (long)Math.Round(line.Length);

        /// <summary>The diameter and spacing of the first marker that carries bar data, or null.</summary>
        public static int[] GetMarkerSpec(List<X_LineD> markers, List<ResultBuffer> data)
        {
            for (int i = 0; i < markers.Count && i < data.Count; i++)
            {
                if (data[i] == null || data[i].AsArray().Length < 4) continue;
                string text = Convert.ToString(data[i].AsArray()[3].Value);
                NumericParser p = new NumericParser(ref text, false);
                if (p.ZJ1 > 0) return p.JJ > 0 ? new int[] { p.ZJ1, p.JJ } : new int[] { p.ZJ1 };
            }
            return null;
        }
    }

    public static class NumEval
    {
        /// <summary>Writes the implied products out: "35d" becomes "35*d".</summary>
        public static void Deformation(ref string formula)
        {
            formula = Regex.Replace(formula ?? "", @"(\d)([A-Za-z(])", "$1*$2");
        }

        /// <summary>The formula's value with the named variables (name, value, name, value...).</summary>
        public static string Eval(string formula, string[] variables)
        {
            return Grand.Exp.Eval(formula, false, variables).ToString();
        }
    }

    public static class DrawaSteelLine
    {
        /// <summary>A label offset outside the bar is put at its middle.</summary>
        public static void TextPoint(ref double offset, double length)
        {
            if (offset <= 0 || offset >= length) offset = length / 2;
        }
    }

    public static class CalSteelLine
    {
        /// <summary>A bar line's geometry for drawing it and its labels.</summary>
        public class TransInfo
        {
            public double Length;
            public Point2d StartPoint;
            public Point2d EndPoint;
            public Vector2d Direction;
            /// <summary>Direction turned round when it points left, so texts read upright.</summary>
            public Vector2d TextDirection;
            /// <summary>1, or -1 when the text direction is turned, so labels stay on the same side.</summary>
            public int Side;

            public TransInfo(Line line)
            {
                StartPoint = AcadHelper.ToPoint2d(line.StartPoint);
                EndPoint = AcadHelper.ToPoint2d(line.EndPoint);
                Length = StartPoint.GetDistanceTo(EndPoint);
                Direction = (EndPoint - StartPoint).GetNormal();
                int num = 1;
                Vector3d v = new X_LineD(line).GetVec(ref num);
                TextDirection = new Vector2d(v.X, v.Y).GetNormal();
                Side = num;
            }
        }

        public static double GetDiameter(string label)
        {
            return new NumericParser(ref label, false).ZJ1;
        }

        /// <summary>Bend deduction in diameters: 2 a square bend (no X), 0.5 a slanted one, twice with a tail (Z).</summary>
        public static double GetBendFactor(Point3d hook)
        {
            return (hook.X == 0 ? 2.0 : 0.5) * (hook.Z > 0 ? 2 : 1);
        }

        /// <summary>The length a hook adds: its leg and tail less the bend deduction; 0 without a leg.</summary>
        public static int GetHookLength(Point3d hook, double diameter)
        {
            if (hook.Y == 0) return 0;
            return (int)Math.Round(Math.Sqrt(hook.X * hook.X + hook.Y * hook.Y) + Math.Abs(hook.Z) - GetBendFactor(hook) * diameter);
        }

        /// <summary>The mark of a joint at (x, y): a lap bar of length joint.Z beside the bar centred there (the explode's piece lengths take half a lap each side), or a cut tick.</summary>
        public static Polyline[] CreateJointMarks(TransInfo info, double x, double y, Point3d joint)
        {
            Point2d at = new Point2d(x, y);
            Vector2d side = AcadHelper.GetPerpendicular(info.Direction) * 50.0;
            Polyline mark = new Polyline();
            if (joint.Z > 0)
            {
                mark.AddVertexAt(0, at - side + info.Direction * (joint.Z / 2), 0, 100, 100);
                mark.AddVertexAt(1, at - side - info.Direction * (joint.Z / 2), 0, 100, 100);
            }
            else
            {
                mark.AddVertexAt(0, at + side, 0, 150, 150);
                mark.AddVertexAt(1, at - side, 0, 150, 150);
            }
            return new Polyline[] { mark };
        }

        /// <summary>The bar: start to end with the hook legs of entries 5 and 6 at the ends whose flag is set.</summary>
        public static Polyline CreateBarPolyline(TransInfo info, TypedValue[] values, bool[] flags)
        {
            Polyline pl = new Polyline();
            Vector2d side = AcadHelper.GetPerpendicular(info.Direction) * -info.Side;
            Point3d start = values[5].Value == null ? default(Point3d) : (Point3d)values[5].Value;
            Point3d end = values[6].Value == null ? default(Point3d) : (Point3d)values[6].Value;
            if (flags[0] && start.Y != 0) pl.AddVertexAt(pl.NumberOfVertices, info.StartPoint + side * start.Y, 0, 35, 35);
            pl.AddVertexAt(pl.NumberOfVertices, info.StartPoint, 0, 35, 35);
            pl.AddVertexAt(pl.NumberOfVertices, info.EndPoint, 0, 35, 35);
            if (flags[1] && end.Y != 0) pl.AddVertexAt(pl.NumberOfVertices, info.EndPoint + side * end.Y, 0, 35, 35);
            return pl;
        }

        /// <summary>
        /// Bar data: app name, kind, size label, mark, second label, start and end hooks, text
        /// heights, label offset; the joints follow.
        /// </summary>
        public static ResultBuffer CreateBarData(int kind, string label, string mark, string label2, Point3d startHook, Point3d endHook, int offset, Point3d textSizes)
        {
            return BarCounter.FromIndex(kind, new object[]
            {
                1000, label, 1000, mark, 1000, label2, 1010, startHook, 1010, endHook, 1010, textSizes, 1040, (double)offset
            });
        }
    }
}
