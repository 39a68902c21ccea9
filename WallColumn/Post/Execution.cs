using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Bamboo;

namespace Post
{
    /// <summary>
    /// 从 AutoCAD 的选择中拾取柱大样：边线、纵筋点、箍筋框、拉筋、名称、箍筋文字与标高
    /// </summary>
    public static class Execution
    {
        public class VPoint { public Point2D Pt; public string Text = ""; public VPoint(Point2D p, string t = "") { Pt = p; Text = t; } }
        public class VLine { public Point2D SPoint, EPoint; public VLine(Point2D s, Point2D e) { SPoint = s; EPoint = e; } }
        public class VBox { public VPoint LBpt, LTpt, RTpt, RBpt; }
        public class VHook { public VPoint Lpt, Rpt; }

        /// <summary>图纸比例</summary>
        public static float Zom = 1;
        /// <summary>边线到纵筋的距离</summary>
        public static double Distance = 38;
        /// <summary>纵筋直线段的最短长度</summary>
        public static int VLIN = 40;
        public static string Name = "";
        public static string Text = "";
        public static VPoint GetGuJin = new VPoint(new Point2D());
        public static Point2D Elevation = new Point2D();
        public static List<VLine> GLineS = new List<VLine>();
        public static List<VPoint> GPointS = new List<VPoint>();
        public static List<VBox> BoxS = new List<VBox>();
        public static List<VHook> HokS = new List<VHook>();

        /// <summary>
        /// New lists are made rather than cleared, so lists handed out by an earlier pick keep
        /// their contents.
        /// </summary>
        static void Reset()
        {
            Name = ""; Text = ""; GetGuJin = new VPoint(new Point2D()); Elevation = new Point2D();
            GLineS = new List<VLine>(); GPointS = new List<VPoint>(); BoxS = new List<VBox>(); HokS = new List<VHook>();
        }
        /// <summary>框选一个大样拾取</summary>
        public static void Surround() { Pick(false); }
        /// <summary>选择全部对象拾取</summary>
        public static void AllChoice() { Pick(true); }

        static void Pick(bool all)
        {
            // Resetting first means a failed connection or an empty pick leaves empty results, not
            // old ones.
            Reset();
            if (!ConnectCAD.Connect()) return;
            CadSelection ss = ConnectCAD.SelectionSet("SSPICK");
            // Select-all skips the prompt. A framed pick that selects nothing stops before
            // classification.
            if (all) ss.SelectAll(); else if (ss.SelectOnScreen == 0) return;
            var texts = new List<VPoint>();
            var polys = new List<List<Point2D>>();
            for (int i = 0; i < ss.Count; i++)
            {
                ToCAD.Entity e = ss[i];
                string n = e.ObjectName;
                if (n == "AcDbLine")
                    GLineS.Add(new VLine(P(e.StartPoint[0], e.StartPoint[1]), P(e.EndPoint[0], e.EndPoint[1])));
                else if (n == "AcDbCircle")
                    GPointS.Add(new VPoint(P(e.Center[0], e.Center[1])));
                else if (n == "AcDbPolyline")
                {
                    double[] c = e.Coordinates;
                    var ps = new List<Point2D>();
                    // Coordinates are flat x,y pairs, and a trailing odd value is dropped.
                    for (int k = 0; k + 1 < c.Length; k += 2) ps.Add(P(c[k], c[k + 1]));
                    polys.Add(ps);
                }
                else if (n == "AcDbText" || n == "AcDbMText")
                {
                    string s = e.TextString;
                    texts.Add(new VPoint(P(e.InsertionPoint[0], e.InsertionPoint[1]), ConnectCAD.CSymbol(ref s)));
                }
            }
            Classify(texts, polys);
        }
        /// <summary>
        /// Every coordinate is divided by Zom: at Zom 2, the point (100,50) becomes (50,25).
        /// </summary>
        static Point2D P(double x, double y) { return new Point2D(x / Zom, y / Zom); }

        /// <summary>
        /// 归类：4 点闭合折线为箍筋框，2 点折线为拉筋，其余折线作边线；
        /// 带 @ 的文字为箍筋，形如 a~b 的为标高，字母打头的为名称，纵筋点取最近的“根数+级别+直径”文字
        /// </summary>
        public static void Classify(List<VPoint> texts, List<List<Point2D>> polys)
        {
            foreach (var ps in polys)
            {
                if (ps.Count == 4 || (ps.Count == 5 && (ps[0] | ps[4]) < 1))
                {
                    // Sorting by X+Y puts the lower-left corner first and the upper-right last.
                    // For (0,0),(100,0),(100,50),(0,50) the sums are 0,100,150,50. The middle two
                    // are then split by X into lt (0,50) and rb (100,0). This holds for
                    // axis-aligned boxes only.
                    var o = ps.Take(4).OrderBy(p => p.X + p.Y).ToList();
                    Point2D lb = o[0], rt = o[3];
                    Point2D lt = o.Skip(1).Take(2).OrderBy(p => p.X).First(), rb = o.Skip(1).Take(2).OrderBy(p => p.X).Last();
                    BoxS.Add(new VBox { LBpt = new VPoint(lb), LTpt = new VPoint(lt), RTpt = new VPoint(rt), RBpt = new VPoint(rb) });
                }
                else if (ps.Count == 2) HokS.Add(new VHook { Lpt = new VPoint(ps[0]), Rpt = new VPoint(ps[1]) });
                else for (int k = 0; k + 1 < ps.Count; k++) GLineS.Add(new VLine(ps[k], ps[k + 1]));
            }
            foreach (var t in texts)
            {
                Match el = Regex.Match(t.Text, @"(-?\d+(?:\.\d+)?)\s*~\s*(-?\d+(?:\.\d+)?)");
                // The "@" test comes first, so a stirrup text containing a range is never read as
                // an elevation. Text keeps the first stirrup text, while GetGuJin keeps the last.
                if (t.Text.Contains("@")) { GetGuJin = t; if (Text == "") Text = t.Text; }
                else if (el.Success) Elevation = new Point2D(double.Parse(el.Groups[1].Value), double.Parse(el.Groups[2].Value));
                else if (Name == "" && Regex.IsMatch(t.Text, @"^[A-Za-z]+\d")) Name = t.Text;
            }
            // The whole text must be digits, one letter A–F, then digits, as in "4C25". A space or
            // "Φ" fails the match.
            var bars = texts.Where(t => Regex.IsMatch(t.Text, @"^\d+[A-Fa-f]\d+$")).ToList();
            foreach (var g in GPointS)
            {
                // Several circles may take the same label. Among equally near labels, the earliest
                // in text order wins.
                var near = bars.OrderBy(t => t.Pt & g.Pt).FirstOrDefault();
                if (near != null) g.Text = near.Text;
            }
        }
    }
}
