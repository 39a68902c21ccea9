/*
 * Builds a planar graph of line segments. Each added segment has its ends snapped to existing
 * points within TOL, is split where it crosses existing segments, and is merged with overlapping
 * same-direction segments. NPointS owns the point and line lists. Each NLine links its two
 * endpoints by adding each to the other's Lower list, and Separate removes that link, so a
 * replaced segment is separated before the segments that replace it are built. Dit is scratch
 * state on each point, holding a position along whichever line last measured it.
 */
using Grand;
using System.Collections.Generic;
using System.Linq;
using System;

namespace BaseLib
{
    internal class NPoint
    {
        public Point2d Point;
        public List<Node> Lower;
        public double Dit;

        /// <summary>
        /// Used as a per-axis box for snapping points together and as the band within which getdist
        /// treats a point as lying on a line.
        /// </summary>
        public static double TOL = 5;
        public NPoint(Point2d pt)
        {
            Lower = new List<Node>();
            Point = pt;
        }
        public void Add(NPoint pt)
        {
            // Neighbours are matched by reference, so a second segment between the same two points
            // adds no duplicate entry.
            for (int i = 0; i < Lower.Count; i++)
                if (Lower[i].Point.Equals(pt)) return;

            double ang = (pt.Point - Point).Angle();
            Lower.Add(new Node(ang, pt));
        }
        public void Separate(NPoint pt)
        {
            for (int i = 0; i < Lower.Count; i++)
            {
                if (Lower[i].Point.Equals(pt))
                    Lower.RemoveAt(i--);
            }
        }
    }
    internal class Node
    {
        public double Angle;
        public NPoint Point;
        public Node(double a, NPoint pt)
        {
            Angle = a;
            Point = pt;
        }
    }
    internal class NLine
    {
        public NPoint SP;
        public NPoint EP;
        /// <summary>
        /// N is used as the line's direction: a dot product with it gives position along the line,
        /// and its 90-degree rotation gives offset across it.
        /// </summary>
        public Vector2d N;
        public NLine(NPoint sp, NPoint ep)
        {
            SP = sp;
            EP = ep;
            N = (ep.Point - sp.Point).Normal();
            SP.Add(EP);
            EP.Add(SP);
            SetDit();
        }
        public Bound2d Bound
        {
            get
            {
                return new Bound2d(SP.Point, EP.Point);
            }
        }
        public void SetDit()
        {
            SP.Dit = 0;
            // SP sits at 0 and EP at its projection along N, the segment length if N has unit
            // length. Coincide reads EP.Dit as the far end.
            EP.Dit = N * (EP.Point - SP.Point);
        }
        public void Separate()
        {
            SP.Separate(EP);
            EP.Separate(SP);
        }
        public bool Coincide(NLine lx)
        {
            // Lines running in opposite directions give a negative dot product, so they never
            // count as coinciding.
            if (N * lx.N <= 0.9999) return false;
            // Also writes lx's endpoint positions into their Dit fields, measured from this line's
            // SP.
            double s = lx.SP.Dit = N * (lx.SP.Point - SP.Point);
            double e = lx.EP.Dit = N * (lx.EP.Point - SP.Point);
            double t;
            if (s > e) { t = s; s = e; e = t; }
            // The overlap of [s,e] with [0, EP.Dit] must be longer than TOL. For this line
            // (0,0)-(100,0) and lx from x=90 to 200: 90 > 95 is false, so they coincide; starting
            // at x=97 gives 97 > 95, so no.
            if (Math.Max(s, 0.0) > Math.Min(e, EP.Dit) - NPoint.TOL) return false;
            return true;
        }
        private int getdist(double v)
        {
            // Returns 0 when the value lies within TOL of the line, otherwise its sign.
            if (Math.Abs(v) < NPoint.TOL) return 0;
            if (v < 0) return -1;
            return 1;
        }
        /// <summary>
        /// 두 선형의 교차점 찾기
        /// </summary>
        /// <param name="lx"></param>
        /// <param name="pt"></param>
        /// <returns>0. 교차없음, 1. 교차, 2.연장 교차, 3.이미 교차된</returns>
        public int Intersect(NLine lx, ref Point2d pt)
        {
            Vector2d rn = N.Rotate90();
            // d1 and d2 are the signed offsets of lx's ends from this line's infinite extension.
            double d1 = rn * (lx.SP.Point - SP.Point);
            double d2 = rn * (lx.EP.Point - SP.Point);
            int d1s = getdist(d1), d2s = getdist(d2);
            // Both ends on the line means the lines are collinear, and both on one side means no
            // crossing.
            if (d1s == 0 && d2s == 0) return 0;
            if (d1s > 0 && d2s > 0) return 0;
            if (d1s < 0 && d2s < 0) return 0;
            rn = lx.N.Rotate90();
            double d3 = rn * (SP.Point - lx.SP.Point);
            double d4 = rn * (EP.Point - lx.SP.Point);
            int d3s = getdist(d3), d4s = getdist(d4);
            if (d3s == 0 && d4s == 0) return 0;
            if (d3s > 0 && d4s > 0) return 0;
            if (d3s < 0 && d4s < 0) return 0;
            // An end of each line lying on the other means they already meet at an endpoint.
            if (d1s == 0 || d2s == 0)
            {
                if (d3s == 0 || d4s == 0) return 0;
            }
            // Fraction along lx where it crosses this line. For d1=10 and d2=-30, r=0.25, a
            // quarter of the way from lx.SP.
            double r = d1 / (d1 - d2);
            pt = lx.SP.Point + (lx.EP.Point - lx.SP.Point) * r;
            bool l1 = ((d1s > 0 && d2s < 0) || (d1s < 0 && d2s > 0));
            bool l2 = ((d3s > 0 && d4s < 0) || (d3s < 0 && d4s > 0));
            // 1: each line strictly straddles the other. 2: only lx straddles, so this line ends
            // on lx. 3: only this line straddles, so lx ends on it.
            if (l1 && l2) return 1;
            if (l1) return 2;
            if (l2) return 3;
            return 0;
        }
    }
    internal class NPointS
    {
        public List<NPoint> Points;
        public List<NLine> Lines;

        private NPoint AddPoint(Point2d pt)
        {
            // Returns the first existing point within the TOL box, so nearby inputs share one
            // NPoint and its links.
            for (int i = 0; i < Points.Count; i++)
            {
                if (EqualPoint(pt, Points[i].Point))
                {
                    return Points[i];
                }
            }
            NPoint npt = new NPoint(pt);
            Points.Add(npt);
            return npt;
        }
        private bool EqualPoint(Point2d sp, Point2d ep)
        {
            Vector2d d = ep - sp;
            if (Math.Abs(d.X) < NPoint.TOL && Math.Abs(d.Y) < NPoint.TOL) return true;
            return false;
        }
        public void AddLine(Point2d sp, Point2d ep)
        {
            if (EqualPoint(sp, ep)) return;

            NPoint ps = AddPoint(sp);
            NPoint pe = AddPoint(ep);
            NLine lx = new NLine(ps, pe);
            Bound2d b = lx.Bound;

            Point2d pt = new Point2d();
            // Lines.Count is re-read on each pass, so halves appended while splitting are also
            // tested against lx.
            for (int i = 0; i < Lines.Count; i++)
            {
                var lo = Lines[i];
                if (b.Intersect(lo.Bound))
                {
                    int r = lo.Intersect(lx, ref pt);
                    if (r != 0)
                    {
                        NPoint pc = AddPoint(pt);
                        if (r == 1)
                        {
                            // Both are unlinked, lo is replaced by two halves meeting at pc, and
                            // lx is re-added as two recursive halves that snap to pc.
                            lo.Separate();
                            lx.Separate();
                            Lines[i] = new NLine(lo.SP, pc);
                            Lines.Add(new NLine(pc, lo.EP));
                            AddLine(sp, pt);
                            AddLine(pt, ep);
                            return;
                        }
                        if (r == 2)
                        {
                            // Only lx is split, because lo already ends on lx.
                            lx.Separate();
                            AddLine(sp, pt);
                            AddLine(pt, ep);
                            return;
                        }
                        if (r == 3)
                        {
                            lo.Separate();
                            Lines[i] = new NLine(lo.SP, pc);
                            Lines.Add(new NLine(pc, lo.EP));
                            // lx itself is unchanged, so scanning goes on for further crossings.
                            continue;
                        }
                    }
                }
            }
            // Checks collinear overlaps with the remaining lines once all crossings have been
            // split.
            List<NLine> over = Lines.Where(k => b.Intersect(k.Bound) && lx.Coincide(k)).ToList();
            if (over.Count == 0)
            {
                Lines.Add(lx);
            }
            else
            {
                lx.Separate();
                List<NPoint> pts = new List<NPoint>();
                pts.Add(lx.SP);
                pts.Add(lx.EP);
                for (int i = 0; i < over.Count; i++)
                {
                    Lines.Remove(over[i]);
                    over[i].Separate();
                    pts.Add(over[i].SP);
                    pts.Add(over[i].EP);
                }
                // Every collected endpoint is placed along lx's direction from lx.SP. Shared
                // snapped points collapse under Distinct, and consecutive points are chained into
                // new segments.
                foreach (NPoint p in pts) p.Dit = lx.N * (p.Point - lx.SP.Point);
                pts = pts.Distinct().OrderBy(k => k.Dit).ToList();
                for (int i = 1; i < pts.Count; i++)
                    Lines.Add(new NLine(pts[i - 1], pts[i]));
            }
        }
        public NPointS()
        {
            Points = new List<NPoint>();
            Lines = new List<NLine>();
        }
    }
}
