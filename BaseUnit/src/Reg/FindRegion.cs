/*
 * Traces the outline around a point from a set of segments. It first casts a ray from the point
 * toward +X and takes the nearest segment crossed, cut so that it starts at the crossing. It then
 * repeatedly takes the next segment that crosses the current one ahead of its start, cuts it the
 * same way, and records each crossing. Each segment used is removed from the pool, so the trace
 * ends once no crossing is left.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Grand;

namespace BaseUnit.Reg
{
    public class Line
    {
        public Point2d SP, EP;

        public Vector2d V;

        public double Len;

        public int Stat;

        public bool Fang;

        public Point2d JP;

        public Line(Point2d sp, Point2d ep)
        { SP = sp; EP = ep; V = (ep - sp).Normal(); }

        public Vector2d N { get { return V.Rotate90(); } }

        /// <summary>
        /// Signed length of the segment along V, which equals its distance because V is the unit
        /// direction from SP to EP.
        /// </summary>
        public double Length => V * (EP - SP);

        private double TOL = 1E-10;
        public bool Jao(Line lx)
        {
            // v0 and v1 are the signed distances of lx's ends from this line. Both near zero means
            // the two are collinear; the same sign means no crossing.
            double v0 = N * (lx.SP - SP);
            double v1 = N * (lx.EP - SP);
            if (-TOL < v0 && v0 < TOL && -TOL < v1 && v1 < TOL)
                return false;

            if ((v0 > TOL && v1 > TOL) || (v0 < -TOL && v1 < -TOL))
                return false;

            // The same test in the other direction keeps the crossing within this segment.
            double v2 = lx.N * (SP - lx.SP);
            double v3 = lx.N * (EP - lx.SP);
            if ((v2 > TOL && v3 > TOL) || (v2 < -TOL && v3 < -TOL))
                return false;

            // v is the crossing's fraction along lx: v0 = -2 and v1 = 3 give 0.4, a crossing
            // inside lx, so Stat is 0 and Fang is true.
            double v = v0 / (v0 - v1);
            lx.JP = lx.SP + (lx.EP - lx.SP) * v;
            if (-TOL < v && v < TOL) { lx.Stat = 1; lx.Fang = v1 > 0; }
            else if (v > 1 - TOL) { lx.Stat = 2; lx.Fang = v0 > 0; }
            else { lx.Stat = 0; lx.Fang = v1 > 0; }
            // Len is how far the crossing lies along this line from SP, and a crossing at or
            // behind SP is refused. The results are written into lx rather than returned.
            lx.Len = V * (lx.JP - SP);

            if (lx.Len < TOL) return false;

            return true;
        }

        private bool Gong(Line lx)
        {
            double v0 = V * (lx.SP - SP);
            double v1 = V * (lx.EP - SP);
            if (v1 < v0)
            {
                var t = v0;
                v0 = v1;
                v1 = t;
            }

            if (v1 < TOL) return false;

            double v2 = Math.Max(v0, 0);
            double v3 = Math.Min(v1, Length);
            if (v2 > v3 + TOL) return false;

            return false;
        }
    }

    /// <summary>
    /// 实现查找点所在的矩形区域
    /// </summary>
    public class FindRegion
    {
        private Point2d Point;

        private List<Line> Lines = new List<Line>();

        private double TOL = 1E-10;

        private List<Point2d> Points = new List<Point2d>();

        public FindRegion(Point2d pt, IList<SegmentLine2d> ls)
        {
            Point = pt;
            foreach (var l in ls)
            {
                Lines.Add(new Line(l.StartPoint, l.EndPoint));
            }

            Jishuan();
        }

        /// <summary>
        /// 添加一个追踪位置记录
        /// </summary>
        /// <param name="pt"></param>
        private void Add(Point2d pt)
        {
            Points.Add(pt);
        }

        /// <summary>
        /// 以当前点开始，向X轴正方向寻找Y轴最近的一条直线
        /// </summary>
        /// <returns></returns>
        private Line Find_X()
        {
            Line line_out = null;
            double v0 = 0;
            Point2d jp = default(Point2d);
            foreach (var l in Lines)
            {
                // Segments wholly above or below the ray's height, and horizontal segments, cannot
                // be crossed.
                if (l.SP.Y >= Point.Y + TOL && l.EP.Y >= Point.Y + TOL) continue;
                if (l.SP.Y < Point.Y - TOL && l.EP.Y < Point.Y - TOL) continue;
                double v1 = l.SP.Y - Point.Y;
                double v2 = l.EP.Y - Point.Y;
                if (Math.Abs(v1 - v2) < TOL) continue;
                double t0 = v1 / (v1 - v2);
                Point2d p1 = l.SP + (l.EP - l.SP) * t0;
                // From point (0,0), a segment from (5,-1) to (5,1) is crossed at (5,0), 5 ahead.
                // Crossings behind the point are skipped, and the nearest crossing wins.
                v1 = Vector2d.XAxis * (p1 - Point);
                if (v1 < -TOL) continue;
                if (line_out == null || v1 < v0)
                {
                    line_out = l;
                    v0 = v1;
                    jp = p1;
                }
            }

            // 是否找到，找到之后，这个线段截断处理
            if (line_out != null)
            {
                Lines.Remove(line_out);
                // The taken segment is cut to start at the crossing, keeping the part whose
                // direction has a non-negative Y component.
                if (line_out.V * Vector2d.YAxis < 0)
                {
                    line_out.EP = line_out.SP;
                    line_out.SP = jp;
                    line_out.V = line_out.V.R();
                }
                else
                {
                    line_out.SP = jp;
                }
            }

            return line_out;
        }

        /// <summary>
        /// 寻找从l线的末端开始，顺时针最近的一条线
        /// </summary>
        /// <param name="l"></param>
        /// <returns></returns>
        private Line FindLast(Line l)
        {
            if (Lines.Count == 0) return null;
            List<Line> lx = new List<Line>();
            foreach (Line lz in Lines)
            {
                // Jao also stores each candidate's crossing data, which the sort and the cut below
                // read.
                if (l.Jao(lz)) lx.Add(lz);
            }

            if (lx.Count == 0) return null;

            Line ljz = null;
            // Nearest crossings come first; the first one heading to the turning side is taken,
            // else the farthest one. A line crossed in its middle is cut to run to that side
            // whichever way it was drawn.
            lx.Sort((a, b) => a.Len.CompareTo(b.Len));
            foreach (Line ll in lx)
            {
                if (ll.Fang || ll.Stat == 0)
                {
                    ljz = ll;
                    break;
                }
            }

            if (ljz == null) ljz = lx[lx.Count - 1];

            Lines.Remove(ljz);

            // A segment met at its end (Stat 2) is turned to run from the crossing back to its
            // start; one met at its start (Stat 1) is kept whole.
            if (ljz.Stat == 0)
            {
                if (ljz.Fang) ljz.SP = ljz.JP;
                else
                {
                    ljz.EP = ljz.SP;
                    ljz.SP = ljz.JP;
                    ljz.V = ljz.V.R();
                }
            }
            else if (ljz.Stat == 2)
            {
                ljz.EP = ljz.SP;
                ljz.SP = ljz.JP;
                ljz.V = ljz.V.R();
            }

            Add(ljz.JP);

            return ljz;
        }

        private void Jishuan()
        {
            var l0 = Find_X();
            if (l0 == null) return;
            Add(l0.SP);
            do
            {
                l0 = FindLast(l0);
            } while (l0 != null);
        }

        public Point2d[] GetPoints()
        {
            // Fewer than two points means the ray hit nothing, or no segment followed the first
            // one.
            if (Points.Count < 2) return null;
            return Points.ToArray();
        }
    }
}
