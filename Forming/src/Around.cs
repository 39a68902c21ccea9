/*
 * Builds a one-sided offset path that follows a polyline of bulged vertices at a distance of
 * Radius plus a caller-supplied width, and emits it as lines and arcs through two replaceable
 * callbacks. The constructor passes every vertex through AddPoint, which drops close points,
 * merges nearly straight runs and records each segment's unit direction and each joint's turn
 * value. Fwn then walks the segments: Fwn_1 emits the start lead and first offset piece, the loop
 * handles middle segments, and Fwn_2 emits the last piece and end lead, with AddArc1 bridging
 * consecutive pieces around their shared vertex. GetPath, GetBound and Intersect install their own
 * AddArc and AddLine sinks before running the walk and leave them installed, so a later Draw
 * reports into whichever sink was set last.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Grand;

namespace Forming
{
    public class Around
    {
        /// <summary>
        /// Shared by all instances: AddPoint drops a point lying within this distance on both axes
        /// of the last kept point, and Fwn adds it to the caller's width to get the offset
        /// distance.
        /// </summary>
        static float Radius = 10f;
        /// <summary>
        /// Kept vertices; each point's Bulge describes the segment that starts at it.
        /// </summary>
        List<VertexF> m_pts;
        /// <summary>
        /// Unit direction of each kept segment, so m_vs[i] belongs to m_pts[i] to m_pts[i+1]; it
        /// always holds one entry fewer than m_pts.
        /// </summary>
        List<Vectorf> m_vs;
        /// <summary>
        /// Turn value at each interior joint, from Position of the incoming direction against the
        /// outgoing one; m_fs[i] is the joint at m_pts[i+1], so its count is m_pts.Count - 2 once
        /// there are two or more points.
        /// </summary>
        List<int> m_fs;
        /// <summary>
        /// Start and end lead sizes for AddWg, in 45° steps of rotation (angle = π * wg / 4); 0
        /// emits no lead.
        /// </summary>
        int m_swg = 3;
        int m_ewg = 3;
        /// <summary>
        /// Sinks that Fwn feeds; no-ops until a constructor or GetPath, GetBound or Intersect
        /// replaces them.
        /// </summary>
        Action<Arcf, int> AddArc = (a, b) => { };
        Action<Pointf, Pointf> AddLine = (a, b) => { };
        public Around(IList<VertexF> pts, int swg, int ewg)
        {
            m_pts = new List<VertexF>(pts.Count);
            m_vs = new List<Vectorf>(pts.Count);
            m_fs = new List<int>(pts.Count);
            // Points go through AddPoint one at a time, so fewer may remain than were passed in;
            // isError reports when fewer than two survive.
            for (int i = 0; i < pts.Count; i++)
            {
                AddPoint(pts[i]);
            }
            m_swg = swg;
            m_ewg = ewg;
        }
        public Around(IList<VertexF> pts, int swg, int ewg, Action<Pointf, Pointf> addLine)
            : this(pts, swg, ewg)
        {
            // Only lines reach the caller; arcs produced by Draw are discarded.
            AddLine = addLine;
            AddArc = (a, b) => { };
        }
        private void AddPoint(VertexF pt)
        {
            if (m_pts.Count == 0)
            {
                m_pts.Add(pt);
                return;
            }
            var v = pt.Point - m_pts[m_pts.Count - 1].Point;
            // A point inside the Radius box around the last kept point is dropped: a step of (4,
            // -9) is ignored, while (4, 12) is kept.
            if (Math.Abs(v.X) < Radius && Math.Abs(v.Y) < Radius)
            {
                return;
            }
            v = v.Normal();
            if (m_vs.Count > 0)
            {
                // If the new direction is almost the previous one (dot product above 0.9998,
                // within about 1.1°) and both points on that run are straight, the middle point is
                // removed and pt is retried against the point before it, so a straight run
                // collapses into one segment.
                if (m_vs[m_vs.Count - 1] * v > 0.9998f
                   && m_pts[m_pts.Count - 2].Bulge == 0
                   && m_pts[m_pts.Count - 1].Bulge == 0)
                {
                    m_pts.RemoveAt(m_pts.Count - 1);
                    m_vs.RemoveAt(m_vs.Count - 1);
                    if (m_fs.Count > 0)
                    {
                        m_fs.RemoveAt(m_fs.Count - 1);
                    }
                    AddPoint(pt);
                    return;
                }
                // Records the turn at the current last point before pt becomes its successor.
                m_fs.Add(m_vs[m_vs.Count - 1].Position(v));
            }
            m_pts.Add(pt);
            m_vs.Add(v);
        }
        private void AddArc1(Pointf center, float r, Pointf spt, Pointf ept, int f)
        {
            // Bridges whose ends lie within one unit on both axes are skipped.
            if (Math.Abs(spt.X - ept.X) < 1 && Math.Abs(spt.Y - ept.Y) < 1)
            {
                return;
            }
            // For a negative turn the ends are swapped, so the arc runs from ept back to spt;
            // angles are taken from center.
            if (f < 0)
            {
                MathUtil.Swap(ref spt, ref ept);
            }
            var v1 = spt - center;
            var v2 = ept - center;
            AddArc(new Arcf(center, r, v1.Angle(), v2.Angle()), f);
        }

        /// <summary>
        /// Runs the walk with whatever AddArc and AddLine are installed at the time.
        /// </summary>
        public void Draw(float w)
        {
            Fwn(w);
        }

        private int ThreeState(float b)
        {
            return b > 0 ? 1 : (b < 0 ? -1 : 0);
        }

        /// <summary>
        /// Emits a lead at one end of the path: pt, a point on the offset, is rotated about center
        /// by wg × 45° (the other way when f is 1) to pp, and a tangent line of nm * 3 at pp is
        /// joined to pt by an arc of radius r; e.g. wg = 3 rotates by 135°.
        /// </summary>
        private void AddWg(int wg, float r, Pointf center, Pointf pt, int f)
        {
            bool isInvert = false;
            // A negative wg marks the end lead, drawn arc first and then the line leaving pp; a
            // positive one is the start lead, drawn line first and then the arc into pt, so the
            // emitted pieces stay in travel order.
            if (wg < 0)
            {
                isInvert = true;
                wg = -wg;
            }
            if (wg == 0)
            {
                return;
            }
            var v0 = pt - center;
            var ang = Math.PI * (wg / 4f);
            if (f == 1)
            {
                ang = -ang;
            }
            v0 = v0.Rotate(ang);
            // R90 of the rotated radius is the tangent at pp; it is flipped together with the
            // rotation when f is 1.
            var nm = v0.R90;
            if (f == 1)
            {
                nm = -nm;
            }
            var pp = center + v0;
            if (isInvert)
            {
                AddArc1(center, r, pt, pp, -f);
                AddLine(pp, pp + nm * 3);
            }
            else
            {
                AddLine(pp + nm * 3, pp);
                AddArc1(center, r, pp, pt, f);
            }
        }

        /// <summary>
        /// Emits the start lead and the offset of the first segment and returns that offset's end
        /// point in last; a path of exactly one segment also receives its end lead here.
        /// </summary>
        private void Fwn_1(float r, out Pointf last)
        {
            var pt1 = m_pts[0];
            var pt2 = m_pts[1];
            int ff = -1;
            //开始段
            if (pt1.Bulge != 0)
            {
                // When a first turn exists, the arc's bow is forced to agree with it: if the bulge
                // sign differs from m_fs[0], both ff and pt1.Bulge are negated.
                ff = ThreeState(pt1.Bulge);
                if (m_fs.Count > 0)
                {
                    if (m_fs[0] != ff)
                    {
                        ff = -ff;
                        pt1.Bulge = -pt1.Bulge;
                    }
                }

                Arcf arc = new Arcf(pt1.Point, pt2.Point, pt1.Bulge);
                // The offset arc keeps the segment arc's centre with its radius grown by r; which
                // end counts as the start depends on the bulge sign.
                arc.Radius = arc.Radius + r;
                AddWg(m_swg, r, pt1.Point, pt1.Bulge > 0 ? arc.StartPoint : arc.EndPoint, ThreeState(pt1.Bulge));
                AddArc(arc, m_fs.Count > 0 ? m_fs[0] : 0);
                last = pt1.Bulge > 0 ? arc.EndPoint : arc.StartPoint;
            }
            else
            {
                // A straight first segment is shifted sideways by r along R90 of its direction, to
                // the opposite side when the first turn is positive; with no turns it keeps the
                // R90 side and the lead uses f = -1.
                var v = m_vs[0].R90 * r;
                if (m_fs.Count > 0)
                {
                    if (m_fs[0] > 0)
                    {
                        v = -v;
                    }
                }
                AddWg(m_swg, r, pt1.Point, pt1.Point + v, m_fs.Count > 0 ? m_fs[0] : -1);
                AddLine(pt1.Point + v, pt2.Point + v);
                last = pt2.Point + v;
            }
            if (m_pts.Count == 2)
            {
                // For a straight single segment ff is still -1, so the end lead gets f = 1.
                AddWg(-m_ewg, r, pt2.Point, last,-ff);
            }
        }
        /// <summary>
        /// Emits the last segment's offset, bridged from start by an arc around its first vertex,
        /// then the end lead; it reads m_fs, which Fwn ensures is non-empty by calling it only with
        /// three or more points.
        /// </summary>
        private void Fwn_2(float r, Pointf start)
        {
            var pt1 = m_pts[m_pts.Count - 2];
            var pt2 = m_pts[m_pts.Count - 1];
            var ff = m_fs[m_fs.Count - 1];
            //结束段
            if (pt1.Bulge != 0)
            {
                // Same bow correction as the start segment, checked against the last turn.
                if (ThreeState(pt1.Bulge) != ff)
                {
                    pt1.Bulge = -pt1.Bulge;
                }
                Arcf arc = new Arcf(pt1.Point, pt2.Point, pt1.Bulge);
                arc.Radius = arc.Radius + r;
                var spt = pt1.Bulge > 0 ? arc.StartPoint : arc.EndPoint;
                var ept = pt1.Bulge > 0 ? arc.EndPoint : arc.StartPoint;
                AddArc1(pt1.Point, r, start, spt, ff);
                AddArc(arc, ff);
                start = ept;
            }
            else
            {
                var v = m_vs[m_vs.Count - 1].R90 * r;
                if (m_fs[m_fs.Count - 1] > 0)
                {
                    v = -v;
                }
                var line = new Segment(pt1.Point + v, pt2.Point + v);
                AddArc1(pt1.Point, r, start, line.Start, ff);
                AddLine(line.Start, line.End);
                start = line.End;
            }
            AddWg(-m_ewg, r, pt2.Point, start, -ff);
        }
        
        /// <summary>
        /// Walks the segments in order, threading the end of each emitted piece through last so
        /// AddArc1 can bridge it to the next piece around the shared vertex; nothing is emitted for
        /// fewer than two points.
        /// </summary>
        private void Fwn(float w)
        {
            if (m_pts.Count < 2)
            {
                return;
            }

            Pointf last;
            // Offset distance, e.g. w = 5 gives r = 15.
            float r = Radius + w;
            Fwn_1(r,out last);
            if (m_pts.Count == 2)
            {
                return;
            }
            //中间段
            for (int i = 1; i < m_pts.Count - 2; i++)
            {
                var pt1 = m_pts[i];
                // Arc segment with the same turn at both ends: offset concentrically, bow forced
                // to that turn, ends swapped for a negative bulge.
                if (pt1.Bulge != 0 && m_fs[i - 1] == m_fs[i])
                {
                    if (ThreeState(pt1.Bulge) != m_fs[i - 1])
                    {
                        pt1.Bulge = -pt1.Bulge;
                    }
                    Arcf arc = new Arcf(pt1.Point, m_pts[i + 1].Point, pt1.Bulge);
                    arc.Radius = arc.Radius + r;
                    var spt = arc.StartPoint;
                    var ept = arc.EndPoint;
                    if (pt1.Bulge < 0)
                    {
                        MathUtil.Swap(ref spt, ref ept);
                    }
                    AddArc1(pt1.Point, r, last, spt, m_fs[i - 1]);
                    AddArc(arc, m_fs[i - 1]);
                    last = ept;
                }
                else
                {
                    // Straight segment with the same turn at both ends: shifted by r to the side
                    // chosen by the turn sign.
                    if (m_fs[i - 1] == m_fs[i])
                    {
                        var v = m_vs[i].R90 * r;
                        if (m_fs[i - 1] > 0)
                        {
                            v = -v;
                        }
                        var pp1 = pt1.Point + v;
                        var pp2 = m_pts[i + 1].Point + v;
                        AddArc1(pt1.Point, r, last, pp1, m_fs[i - 1]);
                        AddLine(pp1, pp2);
                        last = pp2;
                    }
                    else
                    {
                        // The turn flips across this segment, so the offset must cross to the
                        // other side and its bulge is not used. The circle a quarter along the
                        // segment with a quarter-length radius passes through pt1 and the
                        // midpoint, so where it meets the circle of radius r about pt1 a line from
                        // the midpoint touches that circle. Example: pt1 (0,0), end (100,0), r =
                        // 15 give hits (4.5, ±14.31).
                        var end = m_pts[i + 1].Point;
                        var v = (end - pt1.Point) / 4;
                        var R = v.Length();
                        var circ1 = new Circlef(pt1.Point, r);
                        var circ2 = new Circlef(pt1.Point + v, R);
                        var inps = circ2.Intersections(circ1);
                        // When r reaches or exceeds half the segment length (e.g. r = 60 for a
                        // length of 100) there is no usable tangent, so the arc is aimed at the
                        // midpoint instead.
                        if (inps == null || inps.Length == 1)
                        {
                            end = pt1.Point + v * 2;
                            AddArc1(pt1.Point, r, last, end, m_fs[i - 1]);
                            last = end;
                        }
                        else
                        {
                            v = m_vs[i];
                            // Takes the hit whose Position differs from the incoming turn; vpt
                            // mirrors it through the midpoint, so the line crosses the segment
                            // there and ends at distance r from end, e.g. (95.5, -14.31).
                            var nAngPt = v.Position(inps[0] - pt1.Point) == m_fs[i - 1] ? inps[1] : inps[0];
                            var vpt = end - (nAngPt - pt1.Point);
                            AddArc1(pt1.Point, r, last, nAngPt, m_fs[i - 1]);
                            AddLine(nAngPt, vpt);
                            last = vpt;
                        }
                    }
                }
            }
            
            // The last segment is always left to Fwn_2.
            Fwn_2(r,last);
        }


        /// <summary>
        /// Returns a new array of the kept vertices, or null when fewer than two survived.
        /// </summary>
        public VertexF[] GetPoints()
        {
            if (m_pts.Count < 2)
            {
                return null;
            }
            return m_pts.ToArray();
        }

        public bool isError
        {
            get
            {
                return m_pts.Count < 2;
            }
        }


        /// <summary>
        /// Two vertices both with bulge 1 are handled as a full circle whose diameter joins them,
        /// bypassing the walk.
        /// </summary>
        bool isCirc
        {
            get
            {
                return m_pts.Count == 2 && m_pts[0].Bulge == 1 && m_pts[1].Bulge == 1;
            }
        }
        /// <summary>
        /// Collects the walk's output into one GraphicsPath figure; returns null when no piece was
        /// emitted.
        /// </summary>
        public System.Drawing.Drawing2D.GraphicsPath GetPath(float w)
        {
            if (isCirc)
            {
                return CirclePath(w);
            }
            var path = new System.Drawing.Drawing2D.GraphicsPath();
            AddArc = (arc, f) =>
            {
                var r = arc.Radius * 2;
                var box = new System.Drawing.RectangleF((float)arc.Center.X - arc.Radius,
                    (float)arc.Center.Y - arc.Radius, r, r);
                // For f < 0 the sweep starts at EAngle and runs backwards by TotalAngle, keeping
                // travel order; angles pass through MathUtil.TODU.
                path.AddArc(box, (float)MathUtil.TODU(f < 0 ? arc.EAngle : arc.SAngle),
                    (float)MathUtil.TODU(f < 0 ? -arc.TotalAngle : arc.TotalAngle));
            };
            AddLine = (sp, ep) =>
            {
                path.AddLine((System.Drawing.PointF)sp, (System.Drawing.PointF)ep);
            };
            path.StartFigure();

            Fwn(w);
            if (path.PointCount == 0)
            {
                return null;
            }
            return path;
        }

        /// <summary>
        /// Circle case: centre at the midpoint of the two vertices, radius half their distance plus
        /// Radius and w; e.g. (0,0) and (40,0) with w = 5 give centre (20,0) and radius 35.
        /// </summary>
        private System.Drawing.Drawing2D.GraphicsPath CirclePath(float w)
        {
            w = w + Radius;
            var v = (m_pts[1].Point - m_pts[0].Point) * 0.5f;
            var pt = m_pts[0].Point + v;
            float R = v.Length();
            var path = new System.Drawing.Drawing2D.GraphicsPath();
            AddArc = (arc, f) =>
            {
                var r = arc.Radius * 2;
                var box = new System.Drawing.RectangleF((float)arc.Center.X - arc.Radius,
                    (float)arc.Center.Y - arc.Radius, r, r);
                path.AddArc(box, (float)MathUtil.TODU(f < 0 ? arc.EAngle : arc.SAngle),
                    (float)MathUtil.TODU(f < 0 ? -arc.TotalAngle : arc.TotalAngle));
            };
            AddLine = (sp, ep) =>
            {
                path.AddLine((System.Drawing.PointF)sp, (System.Drawing.PointF)ep);
            };
            path.StartFigure();
            path.AddEllipse(pt.X - R - w, pt.Y - R - w, (R + w) * 2, (R + w) * 2);
            return path;
        }

        /// <summary>
        /// Starts from the first stored vertex, so it needs at least one point and that vertex is
        /// always inside the result; the box then grows by every emitted line end and arc bound.
        /// </summary>
        public Boundf GetBound(float w)
        {
            Boundf box;
            box = new Boundf(m_pts[0].Point);
            AddArc = (arc, f) =>
            {
                box.Update(arc.GetBound());
            };
            AddLine = (sp, ep) =>
            {
                box.Add(sp);
                box.Add(ep);
            };
            Fwn(w);
            return box;
        }
        /// <summary>
        /// Tallies how many emitted pieces return 0, 1 or 2 from their Intersect with box and folds
        /// the tally: 0 when none gave 1 or 2 (also when nothing was emitted), 1 when every piece
        /// gave 1, otherwise 2; e.g. results 1, 1, 0 give 2.
        /// </summary>
        public int Intersect(Boundf box, float w)
        {
            int[] vals = new int[3];
            AddArc = (arc, f) => { vals[arc.Intersect(box)]++; };
            AddLine = (sp, ep) => { vals[box.Intersect(new Segment(sp, ep))]++; };
            if (isCirc)
            {
                // The circle case tests one full-turn arc sized as in CirclePath.
                w = w + Radius;
                var v = (m_pts[1].Point - m_pts[0].Point) * 0.5f;
                var pt = m_pts[0].Point + v;
                float R = v.Length();
                Circlef circ1 = new Circlef(pt, R + w);
                vals[new Arcf(circ1.Center, circ1.Radius, 0, MathUtil.PI2).Intersect(box)]++;
            }
            else
            {
                Fwn(w);
            }
            if (vals[1] == 0 && vals[2] == 0)
            {
                return 0;
            }
            if (vals[0] == 0 && vals[1] > 0 && vals[2] == 0)
            {
                return 1;
            }
            return 2;
        }
    }
}
