/*
 * A Monitor that draws nothing: figures replay their geometry into it, and it looks for a snap
 * point near the mouse. Each draw call first tests endpoints and circle centers against a 5-pixel
 * square around the mouse and stores the first hit in CPoint, after which later calls return at
 * once. Segments and arcs that cross the search box are kept in Lines. EndFind then projects the
 * mouse onto them to get a nearest point, or a perpendicular foot when the form has a start point.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using Grand;

namespace Forming
{
    class PlotCatch : Monitor
    {
        Forming Doc;
        Point MPoint;
        internal CatchPoint CPoint;
        Boundf m_box;

        class CatchLine
        {
            object m_line;
            Vectorf m_Vector;
            public CatchLine(Segment l) { m_line = l; m_Vector = l.Vector.Normal(); }
            public CatchLine(Grand.Arcf l) { m_line = l; }
            /// <summary>
            /// Only Segment entries are projected; others return null. mpLen is m_Vector times the
            /// segment vector, and mpNum is the same product with the mouse offset from Start, so
            /// the mouse counts only when its projection falls strictly inside the segment.
            /// </summary>
            public CatchPoint EndFind(Pointf mpt, Forming Doc)
            {
                if (m_line is Segment)
                {
                    Segment mpLine = (Segment)m_line;
                    Single mpLen = m_Vector * mpLine.Vector;
                    Single mpNum = m_Vector * (mpt - mpLine.Start);
                    if (mpNum > 0 && mpNum < mpLen)
                    {
                        Pointf pf1 = mpLine.Start + m_Vector * mpNum;
                        // When a start point is set, its projection onto the same line is also
                        // computed; if that foot lies within FindBox pixels of the mouse's
                        // projection on both axes, a perpendicular point at the foot replaces the
                        // nearest point.
                        if (Doc.StartFindPoint != null)
                        {
                            Vectorf vf = Doc.StartFindPoint.Value - mpLine.Start;
                            if (m_Vector.Position(vf) != 0)
                            {
                                mpNum = m_Vector * vf;
                                if (mpNum > 0 && mpNum < mpLen)
                                {
                                    Pointf pf2 = mpLine.Start + m_Vector * mpNum;
                                    Point p1 = Doc.Target.GetFromPoint(pf1);
                                    Point p2 = Doc.Target.GetFromPoint(pf2);
                                    if (Math.Abs(p1.X - p2.X) < Doc.FindBox && Math.Abs(p1.Y - p2.Y) < Doc.FindBox) return new VerticalPoint(pf2);
                                }
                            }
                        }
                        return new LatelyPoint(pf1);
                    }
                }
                return null;
            }
        }

        List<CatchLine> Lines = new List<CatchLine>(10);

        internal PlotCatch(Forming d, Boundf box, Point mpt)
        {
            Doc = d;
            m_box = box;
            MPoint = mpt;
        }

        internal void EndFind()
        {
            // An endpoint or center hit during drawing takes priority, so the line search runs
            // only without one, and the first line that returns a point wins.
            if (CPoint != null) return;
            if (Lines.Count == 0) return;
            Pointf mpt = Doc.Target.GetPoint(MPoint);
            for (Int32 i = 0; i < Lines.Count; i++)
            {
                CPoint = Lines[i].EndFind(mpt, Doc);
                if (CPoint != null) break;
            }
        }

        public override void SetColor(Color c) { }

        private Boolean SetPoint(Pointf pf)
        {
            Point p = Doc.Target.GetFromPoint(pf);
            // The comparison is strict, so a point counts only when it is at most 4 pixels from
            // the mouse on both axes.
            if (Math.Abs(p.X - MPoint.X) < 5 && Math.Abs(p.Y - MPoint.Y) < 5)
            {
                CPoint = new CatchPoint(pf);
                return true;
            }
            return false;
        }

        private Boolean SetPoint2(Pointf pf)
        {
            Point p = Doc.Target.GetFromPoint(pf);
            if (Math.Abs(p.X - MPoint.X) < 5 && Math.Abs(p.Y - MPoint.Y) < 5)
            {
                CPoint = new CatchPoint(pf);
                CPoint.Name = "圆心";
                return true;
            }
            return false;
        }

        private Boolean AddLine(Segment line)
        {
            Lines.Add(new CatchLine(line));
            return false;
        }

        public override void DrawLine(float x1, float y1, float x2, float y2)
        {
            if (CPoint != null) return;
            DrawLine(new Pointf(x1, y1), new Pointf(x2, y2));
        }

        public override void DrawLine(Pointf sp, Pointf ep)
        {
            if (CPoint != null) return;
            if (SetPoint(sp)) return;
            if (SetPoint(ep)) return;
            Segment l = new Segment(sp,ep);
            // A segment is kept only when its Intersect test against the search box reports 2.
            if (m_box.Intersect(l) == 2) AddLine(l);
        }

        public override void DrawLine(Pointf sp, Vectorf n)
        {
            // The unbounded line is first clipped to the two points from mViewBound.Intersect; a
            // null result skips it.
            Pointf[] pfs = mViewBound.Intersect(sp, n);
            if (pfs != null) DrawLine(pfs[0], pfs[1]);
        }

        public override void SetEdit(string v) { }

        public override void DrawText(string text, Pointf pt, float size, float angle = 0, Int32 alignment = 0, float xscale = 1)
        {
        }

        internal override void DrawPath(System.Drawing.Drawing2D.GraphicsPath path)
        { }

        public override void DrawPolyline(IList<VertexF> pts, float w, bool closed)
        {
            if (CPoint != null) return;
            Int32 n = pts.Count;
            // All vertices are tested before any edge, so a corner wins over a point on an edge.
            for (Int32 i = 0; i < n; i++) if (SetPoint(pts[i].Point)) return;
            // An open polyline has one edge fewer: three vertices closed give edges 0→1, 1→2 and
            // 2→0, while open gives only the first two.
            if (!closed) n--;
            for (Int32 i = 0; i < n; i++)
            {
                VertexF v = (i == pts.Count - 1) ? pts[0] : pts[i + 1];
                if (pts[i].Bulge == 0)
                {
                    Segment l = new Segment(pts[i].Point, v.Point);
                    if (m_box.Intersect(l) == 2)
                        if (AddLine(l)) break;
                }
                else DrawArc(pts[i].Point, v.Point, pts[i].Bulge);
            }
        }

        public override void DrawPolyline(IList<Pointf> pts, float w, bool closed)
        {
            if (CPoint != null) return;
            for (Int32 i = 0; i < pts.Count; i++) if (SetPoint(pts[i])) return;
            // op holds the previous index. Closed starts at the last point, so three points give
            // edges 2→0, 0→1 and 1→2; open starts at 0 and skips i=0.
            Int32 op = closed ? pts.Count - 1 : 0;
            for (Int32 i = 0; i < pts.Count; i++)
            {
                if (op != i)
                {
                    Segment l = new Segment(pts[op], pts[i]);
                    if (m_box.Intersect(l) == 2)
                        if (AddLine(l)) break;
                }
                op = i;
            }
        }

        public override void DrawArc(Pointf sp, Pointf ep, float bulge)
        {
            if (CPoint != null) return;
            if (SetPoint(sp)) return;
            if (SetPoint(ep)) return;
            Arcf a = new Arcf(sp, ep, bulge);
            if (a.Intersect(m_box) == 2) Lines.Add(new CatchLine(a));
        }

        public override void DrawArc(Arcf arc)
        {
            if (CPoint != null) return;
            if (SetPoint(arc.StartPoint)) return;
            if (SetPoint(arc.EndPoint)) return;
            if (arc.Intersect(m_box) == 2) Lines.Add(new CatchLine(arc));
        }

        /// <summary>
        /// Circle centers go through SetPoint2, which gives the point a different name from an
        /// endpoint.
        /// </summary>
        public override void FillCircle(Pointf pt, float r)
        {
            if (CPoint != null) return;
            this.SetPoint2(pt);
        }

        public override void Around(IList<VertexF> pts, Int32 swg, Int32 ewg, float r, float w)
        { }
    }
}
