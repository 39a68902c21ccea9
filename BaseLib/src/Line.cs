/*
 * Splits straight segments against a closed outline and classifies each piece as outside, on the
 * boundary or inside; it also parses, formats and stores a value made of two JB/ZJ pairs and a JJ
 * count. A Polygon turns a point list or polyline into a ring of Line edges. Division hands a
 * segment to Division2, which cuts it at the first edge it crosses and re-cuts each half only
 * against later edges, and Classify then labels each piece by its midpoint. Lines stays null
 * unless at least three distinct points survive, so the splitting members need such a polygon.
 * JB_2ZJ_JJ converts between text, fields and a binary stream, and Write and Read must keep one
 * field order.
 */
using System;
using Grand;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace BaseLib {
    /// <summary>
    /// 多边形的定义：一批自左向右的线
    /// 逆时针排列的点或射线
    /// </summary>
    public class Polygon {

        /// <summary>
        /// Edges in input order; each edge ends where the next starts, and a final edge back to the
        /// first point is added when the ring was not already closed.
        /// </summary>
        public Line[] Lines;
        /// <summary>
        /// Bounding box of the kept points, widened by inPoint as each later point is accepted.
        /// </summary>
        Point2d minPoint;
        Point2d maxPoint;
        /// <summary>
        /// Gap passed to every edge's Division; zero or less leaves pieces untrimmed at the cut.
        /// </summary>
        int BaFu;

        public Polygon(IList<Point2d> ps,int bf=0)
        {
            BaFu = bf;
            Point2d p1 = new Point2d();
            List<Point2d> l_Point2d = new List<Point2d>();

            for (int i = 0;i<ps.Count;i++)
            {
                if(i == 0)
                {
                    minPoint = maxPoint = ps[0];
                }
                if (i>0)
                {
                    Vector2d v1 = ps[i] - p1;
                    // A point within 1 unit of the last kept point on both axes is dropped, so it
                    // neither adds an edge nor widens the bounding box.
                    if (Math.Abs(v1.X) <= 1f && Math.Abs(v1.Y) <= 1f)
                        continue;

                    inPoint(ps[i]);
                }
                p1 = ps[i];
                l_Point2d.Add(ps[i]);
            }

            // With two or fewer kept points no edges are built and Lines stays null.
            if(l_Point2d.Count > 2)
            {
                //如果首末点不相邻则构图不会被闭合，例如：
                //任意一个线的标注点是首末点之一。
                Vector2d v5 = l_Point2d[0] - l_Point2d.Last();
                // Closing is skipped when the last point is within 10 units of the first on both
                // axes. Example: first (0,0) with last (5,3) adds nothing, while last (50,0)
                // appends (0,0).
                if(Math.Abs(v5.X) > 10f || Math.Abs(v5.Y) > 10f)
                {
                    l_Point2d.Add(l_Point2d[0]);
                }

                // N points give N-1 edges, each joining consecutive points.
                Lines = new Line[l_Point2d.Count - 1];
                for (int i = 1; i < l_Point2d.Count; i++)
                {
                    Lines[i - 1] = new Line(l_Point2d[i - 1], l_Point2d[i]);
                }
            }
        }

        /// <summary>
        /// 多段线
        /// </summary>
        public Polygon(Snow.DbPolyline pl, int bf = 0)
        {
            BaFu = bf;
            Point2d p1 = new Point2d();
            List<Point2d> l_Point2d = new List<Point2d>();

            // Same filtering, bounding box and closing as the point-list constructor, with
            // vertices read from the polyline.
            for (int i = 0; i < pl.PointCount; i++)
            {
                if (i == 0)
                {
                    minPoint = maxPoint = pl.Point(0);
                }
                if (i > 0)
                {
                    Vector2d v1 = pl.Point(i) - p1;
                    if (Math.Abs(v1.X) <= 1f && Math.Abs(v1.Y) <= 1f)
                        continue;

                    inPoint(pl.Point(i));
                }
                p1 = pl.Point(i);
                l_Point2d.Add(pl.Point(i));
            }

            if (l_Point2d.Count > 2)
            {
                //如果首末点不相邻则构图不会被闭合，例如：
                //任意一个线的标注点是首末点之一。
                Vector2d v5 = l_Point2d[0] - l_Point2d.Last();
                if (Math.Abs(v5.X) > 10f || Math.Abs(v5.Y) > 10f)
                {
                    l_Point2d.Add(l_Point2d[0]);
                }

                Lines = new Line[l_Point2d.Count - 1];
                for (int i = 1; i < l_Point2d.Count; i++)
                {
                    Lines[i - 1] = new Line(l_Point2d[i - 1], l_Point2d[i]);
                }
            }
        }
        /// <summary>
        /// Widens the bounding box to include pt; the first point has already seeded both corners.
        /// </summary>
        private void inPoint(Point2d pt)
        {
            minPoint.X = Math.Min(minPoint.X, pt.X);
            minPoint.Y = Math.Min(minPoint.Y, pt.Y);
            maxPoint.X = Math.Max(maxPoint.X, pt.X);
            maxPoint.Y = Math.Max(maxPoint.Y, pt.Y);
        }

        public Point2d MinPoint => minPoint;
        public Point2d MaxPoint => maxPoint;


        /// <summary>
        /// Returns the pieces whose midpoint class equals f (0 outside, 1 on an edge, 2 inside); f
        /// of 3 returns every piece on an edge or inside.
        /// </summary>
        public List<SegmentLine2d> Division(SegmentLine2d l, int f)
        {
            Line Lx = new Line(l);
            var Lines = Division2(Lx, 0);

            List<SegmentLine2d> rtn = new List<SegmentLine2d>();
            foreach(var Lxx in Lines)
            {
                Lxx.Bag = Classify(Lxx.MP);
                if (Lxx.Bag == f || (Lxx.Bag > 0 && f == 3))
                    rtn.Add(Lxx.line);
            }
            return rtn;
        }

        /// <summary>
        /// 获取线上分开后的线
        /// </summary>
        public List<Line> Division(Line Lx, int f)
        {
            var Lines = Division2(Lx, 0);
            foreach (var Lxx in Lines)
            {
                Lxx.Bag = Classify(Lxx.MP);
            }
            // Classify only yields 0, 1 or 2, so unlike the segment overload an f of 3 matches
            // nothing here.
            return Lines.Where(u => u.Bag == f).ToList();
        }

        public SegmentLine2d GetLine(int i)
        {
            return Lines[i].line;
        }
        public int LineCount => Lines.Length;

        /// <summary>
        /// 分割线分解线
        /// f——每次都可以自Lines的f以后的序号开始。
        /// </summary>
        List<Line> Division2(Line l, int f)
        {
            List<Line> RTN = new List<Line>();
            Line RL = null;
            Line LL = null;
            // A piece made by edge i is only tested against edges after i, so the same edge cannot
            // cut it again.
            for (int i = f; i < Lines.Length; i++)
            {
                // On a cut the edge nulls l and returns both halves, either of which may be null
                // when too short; surviving halves are split by later edges and the loop stops,
                // since l has been replaced.
                if (Lines[i].Division(ref l, ref RL, ref LL,BaFu))
                {
                    if (RL != null)
                        RTN.AddRange(Division2(RL, i + 1));
                    if (LL == null)
                    {
                        break;
                    }
                    RTN.AddRange(Division2(LL, i + 1));
                    break;
                }
            }
            // l is still set only when no edge cut it, so an uncut segment is returned whole.
            if (l != null)
                RTN.Add(l);
            return RTN;
        }

        /// <summary>
        /// 返回0均在外面，1线上，2，均在内
        /// </summary>
        public int Classify(Point2d pt)
        {
            // Counts crossings of a ray from pt toward +X; an odd count means inside.
            int Tc = 0;
            foreach (Line edge in Lines)
            {
                // A point within 10 units of any edge is reported as on the boundary before any
                // counting.
                if (edge.PointIsUp(pt)) return 1;
                if (edge.SP.X < pt.X && edge.EP.X < pt.X) continue;
                // Together with the next check this keeps only edges with one end below pt.Y and
                // the other at or above it.
                if (edge.SP.Y >= pt.Y && edge.EP.Y >= pt.Y) continue;
                if (edge.SP.Y < pt.Y && edge.EP.Y < pt.Y) continue;
                // An end exactly at pt.Y is counted without checking X.
                if (edge.SP.Y == pt.Y || edge.EP.Y == pt.Y)
                {
                    Tc++;
                    continue;
                }
                // Both ends right of pt, so the edge must cross the ray.
                if (edge.SP.X >= pt.X && edge.EP.X >= pt.X)
                {
                    Tc++;
                    continue;
                }
                double d1 = edge.SP.Y - pt.Y;//上点与扫描线Y的长
                double d2 = edge.EP.Y - pt.Y;//下点与扫描线Y的长
                // d4 is the fraction along the edge where it reaches pt.Y and d3 the X there.
                // Example: SP (0,0), EP (10,10), pt (3,5) gives d1 = -5, d2 = 5, d4 = 0.5, d3 = 5
                // > 3, so it counts.
                double d4 = d1 / (d1 - d2);
                double d3 = edge.SP.X + (edge.EP.X - edge.SP.X) * d4;
                if (d3 > pt.X)
                {
                    Tc++;
                }
            }
            if (Tc % 2 == 0) return 0;
            return 2;
        }

        /// <summary>
        /// An edge, or a piece of a segment being cut: the segment, its unit direction, the class
        /// set by Division, and St/Et marking an end created by a cut.
        /// </summary>
        public class Line {
            public SegmentLine2d line;
            public Vector2d Vector;
            public int Bag;
            public bool St, Et;

            public Line(Point2d sp, Point2d ep)
            {
                line = new SegmentLine2d(sp, ep);
                Vector = (ep - sp).Normal();
            }

            /// <summary>
            /// Keeps the given direction so cut pieces share the parent's unit vector rather than
            /// recomputing it.
            /// </summary>
            Line(Point2d sp, Point2d ep, Vector2d n)
            {
                line = new SegmentLine2d(sp, ep);
                Vector = n;
            }

            public Line(SegmentLine2d l)
            {
                line = l;
                Vector = l.Vector().Normal();
            }

            public Point2d SP
            {
                get { return line.StartPoint; }
                set { line.StartPoint = value; }
            }

            public Point2d EP
            {
                get { return line.EndPoint; }
                set { line.EndPoint = value; }
            }

            public Point2d MP => line.MidPoint;

            /// <summary>
            /// True when pt projects between the segment's ends and lies within 10 units sideways.
            /// Example: edge (0,0)-(100,0) accepts (50,8) and rejects (50,12) and (120,0).
            /// </summary>
            public bool PointIsUp(Point2d pt)
            {
                //是否和自己平行
                Vector2d v = pt - SP;
                double dot = Vector * v;
                if (dot < 0 || dot > line.Vector().Length()) return false;

                dot = Vector.Rotate90() * v;
                return Math.Abs(dot) <= 10;
            }

            /// <summary>
            /// Requires each line's ends to lie on opposite sides of the other, with side distances
            /// within 1 unit treated as zero.
            /// </summary>
            bool isIntersect(Line L)
            {
                //求是否相交
                //两线的线路要在对方线的两边
                Vector2d v = Vector.Rotate90();
                double d1 = v * (L.SP - SP);
                double d2 = v * (L.EP - SP);

                if (Math.Abs(d1) <= 1f) d1 = 0;
                if (Math.Abs(d2) <= 1f) d2 = 0;

                if (d1 > 0 && d2 < 0 || d1 < 0 && d2 > 0) {
                }
                else {
                    return false;
                }
                v = L.Vector.Rotate90();
                d1 = v * (SP - L.SP);
                d2 = v * (EP - L.SP);

                if (Math.Abs(d1) <= 1f) d1 = 0;
                if (Math.Abs(d2) <= 1f) d2 = 0;

                //考虑水平方向相交但任在投影范围内的一点相交的情况，如非十字相交的问题
                if (d1 > 0 && d2 < 0 || d1 < 0 && d2 > 0)
                {
                    return true;
                }
                else if (d1 == 0 && d2 != 0)
                {
                    // One end of this line lies on L's line; it counts only if it falls more than
                    // 1 unit inside L's length, so touching L's end points is not a crossing.
                    d1 = L.Vector * (SP - L.SP);
                    if (d1 <= 1) return false;
                    if (d1 >= (L.EP - L.SP).Length() - 1) return false;
                    return true;
                }
                else if (d2 == 0 && d1 != 0)
                {
                    d2 = L.Vector * (EP - L.SP);
                    if (d2 <= 1) return false;
                    if (d2 >= (L.EP - L.SP).Length() - 1) return false;
                    return true;
                }
                else
                    return false;
            }

            /// <summary>
            /// bf 防溃系数，如d/1000
            /// </summary>
            public bool Division(ref Line l, ref Line RL, ref Line LL,
                int bf)
            {
                //2.1线段是否相交lisIntersect　
                if (!isIntersect(l)) return false;
                //线的绕行方向
                Vector2d v = Vector.Rotate90();
                double d1 = v * (l.SP - SP);//求出直线的点在此直线上的边距离.
                double d2 = v * (l.EP - SP);//求出另一点在此上的边距

                // Fraction of l from its start to the crossing. Example: d1 = 30, d2 = -10 gives
                // 0.75, three quarters along l.
                double d3 = d1 / (d1 - d2);//各点占总长的距离

                //求交点
                Point2d Pt = l.SP + (l.EP - l.SP) * d3;
                // RL is the part of l before the crossing and LL the part after; both keep l's
                // direction.
                RL = new Line(l.line.StartPoint, Pt, l.Vector);
                LL = new Line(Pt, l.line.EndPoint, l.Vector);

                RL.Et = true;
                LL.St = true;

                //被分开线比较小的除去
                Vector2d v1 = RL.line.Vector();
                // Pieces shorter than 100 units are discarded, compared squared to avoid a square
                // root.
                if (v1.LengthSqrd() < 100 * 100) RL = null;
                Vector2d v2 = LL.line.Vector();
                if (v2.LengthSqrd() < 100 * 100) LL = null;
                if (bf > 0)
                {
                    // Turns bf, a gap measured across the edge, into a distance along l. Example:
                    // l of length 1000 crossing at 30 degrees has |d1 - d2| = 500, so bf = 50
                    // trims 100 on each side of the cut.
                    d3 = bf;
                    d3 /= Math.Abs(d1 - d2);
                    d3 *= l.line.Vector().Length();

                    if (RL != null)
                    {
                        v1 = RL.line.Vector();
                        // A piece survives only if at least 100 remains after trimming; its cut
                        // end is then pulled back by d3.
                        if (v1.Length() < d3 + 100) RL = null;
                        else { RL.line.EndPoint -= RL.Vector * d3; };
                    }
                    if (LL != null)
                    {
                        if (LL.line.Vector().Length() < d3 + 100) LL = null;
                        else { LL.line.StartPoint += LL.Vector * d3; };
                    }
                }

                // Nulling l tells Division2 the original segment was replaced by its pieces.
                l = null;
                return true;
            }



        }

    }


    /// <summary>
    /// Two JB/ZJ pairs and a JJ count; the second pair counts as absent when its ZJ is 0.
    /// </summary>
    public struct JB_2ZJ_JJ {
        Grand.JB _JB1;
        Grand.JB _JB2;
        Grand.ZJ _ZJ1;
        Grand.ZJ _ZJ2;
        public uint JJ;
        public JB_2ZJ_JJ(Grand.JB j1, Grand.ZJ z1, Grand.JB j2, Grand.ZJ z2, int jj)
        {
            _JB1 = j1;
            _JB2 = j2;
            _ZJ1 = z1;
            _ZJ2 = z2;
            JJ = (uint)jj;
        }

        /// <summary>
        /// Parses from the start of v: JB and ZJ, an optional parenthesised ZJ with optional JB,
        /// then '@' or '・' and digits, followed by another JB or the end. Null, empty or unmatched
        /// text leaves JB 1 and ZJ and JJ 0, which isMethod reports as false.
        /// </summary>
        public JB_2ZJ_JJ(string v)
        {
            _JB1 = _JB2 = (JB)1;
            _ZJ1 = _ZJ2 = (ZJ)0;
            JJ = 0;
            if (string.IsNullOrEmpty(v)) return;

            string s = @"^(?<JB1>" + Notation.JB + ")(?<ZJ1>" + Notation.ZJ + ")"
                + @"(\((?<JB2>" + Notation.JB + ")?(?<ZJ2>" + Notation.ZJ + @")\))?"
                + @"[@・](?<Inc>\d+)(?=(" + Notation.JB + "|$))";
            if (System.Text.RegularExpressions.Regex.IsMatch(v, s)) {
                var mc = System.Text.RegularExpressions.Regex.Match(v, s);
                // A missing second JB means the same JB as the first.
                _JB1 = _JB2 = (JB)mc.Groups["JB1"].Value;
                _ZJ1 = (ZJ)float.Parse(mc.Groups["ZJ1"].Value);
                if (mc.Groups["JB2"].Value != "") {
                    _JB2 = (JB)mc.Groups["JB2"].Value;
                }
                if (mc.Groups["ZJ2"].Value != "") {
                    _ZJ2 = (ZJ)float.Parse(mc.Groups["ZJ2"].Value);
                }
                // The digits must fit a 16-bit signed integer or Convert.ToInt16 throws.
                JJ = (uint)Convert.ToInt16(mc.Groups["Inc"].Value);
            }
        }

        /// <summary>
        /// 将这个标准从字符串中获取
        /// </summary>
        /// <param name="v">字符串</param>
        /// <param name="del">true删除本标准</param>
        /// <returns></returns>
        public static JB_2ZJ_JJ? Extract(ref string v, bool del = false)
        {
            // Finds the first match anywhere in v with '@' only as separator; with del just that
            // match is removed. Null, empty or unmatched text returns null.
            if (string.IsNullOrEmpty(v)) return null;
            string spttern = @"(" + Notation.JB + ")(" + Notation.ZJ + ")"
                + @"(\((?<JB2>" + Notation.JB + ")?(" + Notation.ZJ + @")\))?"
                + @"(@(\d+))(?=(" + Notation.JB + "|$))";

            if (System.Text.RegularExpressions.Regex.IsMatch(v, spttern)) {
                var mc = System.Text.RegularExpressions.Regex.Match(v, spttern);
                JB_2ZJ_JJ R = default(JB_2ZJ_JJ);
                R._JB1 = R._JB2 = (JB)mc.Groups[1].Value;
                R._ZJ1 = (ZJ)float.Parse(mc.Groups[2].Value);
                // Group 3 is the parenthesised part; if it did not match, ZJ2 stays 0 and JB2
                // equals JB1.
                if (mc.Groups[3].Value != "") {
                    if (mc.Groups["JB2"].Value != "") {
                        R._JB2 = (JB)mc.Groups["JB2"].Value;
                    }
                    R._ZJ2 = (ZJ)float.Parse(mc.Groups[4].Value);
                }
                R.JJ = (uint)Convert.ToInt16(mc.Groups[6].Value);
                if (del)
                    v = new System.Text.RegularExpressions.Regex(spttern).Replace(v, "", 1);

                return R;
            }
            return null;
        }

        public static bool isJB_2ZJ_JJ(string v)
        {
            if (string.IsNullOrEmpty(v)) return false;
            // Whole-string check; unlike the string constructor it rejects '・' and trailing text.
            string s = @"^" + Notation.JB + Notation.ZJ
                + @"(\(" + Notation.JB + "?" + Notation.ZJ + @"\))?"
                + @"@\d+$";

            return System.Text.RegularExpressions.Regex.IsMatch(v, s);
        }

        public override string ToString()
        {
            // Empty when ZJ1 or JJ is 0; the second pair is written only when ZJ2 is nonzero, and
            // its JB only when it differs from JB1, matching the forms the parser reads.
            if (!isMethod) return "";
            string rtn = _JB1.ToString() + _ZJ1.ToString();
            if (_ZJ2 != 0)
            {
                rtn += @"(";
                if (_JB1 != _JB2)
                    rtn += _JB2.ToString();
                rtn += _ZJ2.ToString() + ")";
            }
            rtn += "@" + JJ.ToString();
            return rtn;
        }
        public string RepString
        {
            get
            {
                if (!isMethod) return "";
                // Same layout as ToString, using each JB's RepString.
                string rtn = _JB1.RepString + _ZJ1.ToString();
                if (_ZJ2 != 0)
                {
                    rtn += "(";
                    if (_JB1 != _JB2)
                        rtn += _JB2.RepString;
                    rtn += _ZJ2.ToString() + ")";
                }
                rtn += "@" + JJ.ToString();
                return rtn;
            }
        }

        public static implicit operator JB_2ZJ_JJ(string v)
        {
            // Assignment from a string parses like the string constructor, so unmatched text gives
            // the empty default.
            return new JB_2ZJ_JJ(v);
        }
        
        public JB_ZJ JBZJ1 => new JB_ZJ(_JB1, _ZJ1);

        public JB_ZJ JBZJ2
        {
            get
            {
                // Without a second pair, the first pair stands in for it.
                if (_ZJ2 == 0) return new JB_ZJ(_JB1, _ZJ1);
                return new JB_ZJ(_JB2, _ZJ2);
            }
        }

        public int JB1
        {
            get { return _JB1.ToByte(); }
            set { _JB1 = (JB)value; }
        }
        public int JB2
        {
            get { return _JB2.ToByte(); }
            set { _JB2 = (JB)value; }
        }
        public float ZJ1
        {
            get { return (int)_ZJ1; }
            set { _ZJ1 = (ZJ)(float)value; }
        }

        public float ZJ2
        {
            get { return (int)_ZJ2; }
            set { _ZJ2 = (ZJ)(float)value; }
        }

        public bool isMethod
        {
            get
            {
                if (_ZJ1 == 0 || JJ == 0) return false;
                return true;
            }
        }

        public bool is2ZJ => !(ZJ2 == 0);

        public JB_ZJ this[int i]
        {
            get
            {
                // Any index below 1 gives the first pair; every other index gives JBZJ2, which
                // falls back to the first pair.
                if (i < 1) return new JB_ZJ(_JB1, _ZJ1);
                else
                    return JBZJ2;
            }
        }

        public void Write(Snow.SnowFile f)
        {
            // Order is JB1, ZJ1, JB2, ZJ2, then JJ's 4 bytes; Read must consume the same order.
            _JB1.Write(f);
            _ZJ1.Write(f);
            _JB2.Write(f);
            _ZJ2.Write(f);
            f.Write(BitConverter.GetBytes(JJ));
        }
        public static JB_2ZJ_JJ Read(Snow.SnowFile f)
        {
            JB j1 = f.ReadObject<JB>();
            ZJ z1 = f.ReadObject<ZJ>();
            JB j2 = f.ReadObject<JB>();
            ZJ z2 = f.ReadObject<ZJ>();
            Byte[] b = new Byte[4];
            f.Read(b, 4);
            // The uint written by Write comes back as a signed int and is cast to uint again by
            // the constructor; BitConverter uses the machine's byte order on both sides.
            int JJ = BitConverter.ToInt32(b, 0);
            return new JB_2ZJ_JJ(j1, z1, j2, z2, JJ);
        }

        /// <summary>
        /// Drops JJ, keeping only the two pairs.
        /// </summary>
        public JB_2ZJ JB2ZJ => new JB_2ZJ(_JB1, _ZJ1, _JB2, _ZJ2);
    }
}
