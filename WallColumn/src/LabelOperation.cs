/*
 * Two tools and an entity for the drawing document. 对齐柱筋 lets the user draw a rubber-band line
 * between two Z_Bar items, then moves one or both of them onto the outline that ZhuTrack(38)
 * returns for the document's first ColumnLine. 常规操作 handles ordinary picking; when a click selects
 * nothing, it starts an OrderLine strip drag, and the Z_Bar items inside the strip are then spaced
 * evenly between the first and last. Both tools share state through Doc: DrawEntity holds the line
 * or strip being dragged, Selections holds the picked items, and CoomString holds the prompt.
 * Mouse down creates the DrawEntity, MouseMove updates its end, and the second click or mouse up
 * uses it and then clears it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Bamboo;
using Cherry;
using OpenGLV;

namespace WallColumn
{
    /// <summary>
    /// 对齐柱筋
    /// </summary>
    public class 对齐柱筋 : ToolBase
    {
        /// <summary>
        /// Clears the selection and any unfinished line before showing the first prompt; CursorV is
        /// set as the raw number 2 here.
        /// </summary>
        public override void Initialization()
        {
            Doc.Selections = null;
            Doc.DrawEntity = null;
            Doc.CursorV = 2;
            Doc.CoomString = "点击第一个柱筋";
        }

        /// <summary>
        /// The first click starts a dotted (LineStipple 1) zero-length DBLine at the snapped point
        /// and records that point as SangPoint. The second click runs FindAll on the line and
        /// clears it, so the tool stays active for another pair.
        /// </summary>
        public override void LMouseDown(int x, int y)
        {
            if (Doc.DrawEntity == null)
            {
                Point2D pt = Doc.FindMousePoint;
                DBLine drawEntity = new DBLine(pt, pt);
                drawEntity.LineStipple = 1;
                Doc.DrawEntity = drawEntity;
                Doc.SangPoint = new CatchPt(pt, "");
                Doc.CoomString = "点击第二个柱筋";
            }
            else
            {
                FindAll();
                Doc.DrawEntity = null;
                Doc.CoomString = "继续选择";
            }
        }

        /// <summary>
        /// A right click cancels an unfinished line; with no line pending, it removes the tool from
        /// Doc.
        /// </summary>
        public override void RMouseDown(int x, int y)
        {
            if (Doc.DrawEntity != null)
            {
                Doc.DrawEntity = null;
                Doc.CoomString = "取消成功,继续选择";
            }
            else
            {
                Doc.Tool = null;
                Doc.DPaint();
            }
        }

        public override void MouseMove(int x, int y)
        {
            // FindPoint refreshes Doc.MousePoint before it is read, so the line end follows the
            // snapped position.
            Doc.FindPoint();
            Point2D pt = Doc.MousePoint;
            if (Doc.DrawEntity != null)
                (Doc.DrawEntity as DBLine).EndPoint = pt;
            Doc.DPaint();
        }

        /// <summary>
        /// 调整柱筋间位置
        /// </summary>
        void FindAll()
        {
            // Works only when the first ColumnLine is not a ColumnArc. For each end of the drawn
            // line it picks a Z_Bar, then tries to put each bar on a vertex of the ZhuTrack(38)
            // polygon within an & measure below 144. The remaining branches handle the cases where
            // only one bar, or neither, found a vertex.
            Line2D L;
            ColumnLine columnLine;

            var m = Doc.First((Entity _) => _ is ColumnLine);
            if (m == null) return;
            if (m is ColumnArc) return;
            columnLine = m as ColumnLine;
            L = ((DBLine)Doc.DrawEntity).Line;

            var blocks = Doc.OfType<Z_Bar>();

            // FirstOrDefault takes the first bar in document order within the & measure of 144,
            // not necessarily the closest one.
            var Zb1 = blocks.FirstOrDefault((_) => (_.Point & L.StartPoint) <= 144);
            var Zb2 = blocks.FirstOrDefault((_) => (_.Point & L.EndPoint) <= 144);
            if (Zb1 == null || Zb2 == null) return;
            // When both ends pick the same bar, there is no pair to align.
            if (Zb1.Equals(Zb2)) return;

            Point2D pt1, pt2;
            pt1 = Zb1.Point;
            pt2 = Zb2.Point;

            L = new Line2D(pt1, pt2);
            // The loops below treat l as closed: the edge after the last point runs back to l[0].
            var l = (columnLine as ColumnBox).ZhuTrack(38);
            bool begin, end;
            begin = false;
            end = false;
            // The begin and end flags latch, so each bar moves only to the first vertex found
            // within range.
            for (int i = 0, j3 = l.Length; i < j3; i++)
            {
                if (!begin && (Zb1.Point & l[i]) < 144)
                {
                    Zb1.Point = l[i];
                    begin = true;
                }
                if (!end && (Zb2.Point & l[i]) < 144)
                {
                    Zb2.Point = l[i];
                    end = true;
                }
            }
            if (begin && end) return;
            // Only Zb1 reached a vertex: find the first edge that Zb2 lies on within 12. Move Zb2
            // to the point on that edge nearest Zb1 (RecentlyPt), but only if that point falls
            // inside the edge.
            if (begin && !end)
            {
                for (int i = 0, j3 = l.Length; i < j3; i++)
                {
                    Point2D Pt3 = i == l.Length - 1 ? l[0] : l[i + 1];
                    Line2D ls = new Line2D(l[i], Pt3);
                    if (ls.Intersect(Zb2.Point, 12d))
                    {
                        Pt3 = ls.RecentlyPt(Zb1.Point);
                        if (ls.Contains(Pt3, 0))
                        {
                            // Zb2 is taken out of the blocks list so the clash test does not
                            // compare it with itself. If any other bar is within an & measure
                            // below 576 of the target, nothing moves.
                            blocks.Remove(Zb2);
                            for (int j = 0; j < blocks.Count; j++)
                                if ((blocks[j].Point & Pt3) < 576)
                                    return;
                            Zb2.Point = Pt3;
                        }
                        break;
                    }
                }
            }
            else if (!begin && end)
            {
                // Mirror of the branch above, with the roles of Zb1 and Zb2 swapped.
                for (int i = 0, j3 = l.Length; i < j3; i++)
                {
                    Point2D Pt3 = i == l.Length - 1 ? l[0] : l[i + 1];
                    Line2D ls = new Line2D(l[i], Pt3);
                    if (ls.Intersect(Zb1.Point, 12d))
                    {
                        Pt3 = ls.RecentlyPt(Zb2.Point);
                        if (ls.Contains(Pt3, 0))
                        {
                            blocks.Remove(Zb1);
                            for (int j = 0; j < blocks.Count; j++)
                                if ((blocks[j].Point & Pt3) < 576)
                                    return;
                            Zb1.Point = Pt3;
                        }
                        break;
                    }
                }
            }
            else
            {
                List<Line2D> lines = new List<Line2D>();
                // Neither bar reached a vertex. The bar-to-bar line is extended by 10 at each end,
                // and edges whose Intersect result with it exceeds 1 are collected; the loop stops
                // once two are found.
                L = new Line2D(L.YanSpt(10), L.YanEpt(10));
                for (int i = 0, j3 = l.Length; i < j3; i++)
                {
                    Point2D Pt3 = i == l.Length - 1 ? l[0] : l[i + 1];
                    Line2D ls = new Line2D(l[i], Pt3);
                    if (ls.Intersect(L) > 1)
                        lines.Add(ls);
                    if (lines.Count > 1)
                    {
                        break;
                    }
                }

                // No crossed edge leaves both bars where they are.
                if (lines.Count == 0) return;
                if (lines.Count == 1)
                {
                    // The bars are swapped if needed so that Zb1 is the one lying on the single
                    // edge. Zb1 is projected onto the edge, the edge is rotated about Zb1 with
                    // Rotation(…, 1, 0), and Zb2 goes to the nearest point on the rotated line
                    // unless another bar is within 576.
                    if (!lines[0].Intersect(Zb1.Point, 12d) && lines[0].Intersect(Zb2.Point, 12d))
                    {
                        var d = Zb2;
                        Zb2 = Zb1;
                        Zb1 = d;
                    }
                    if (lines[0].Intersect(Zb1.Point, 12d))
                    {
                        Zb1.Point = lines[0].RecentlyPt(Zb1.Point);
                        lines[0] = lines[0].Rotation(Zb1.Point, 1, 0);
                        Point2D pt = lines[0].RecentlyPt(Zb2.Point);
                        blocks.Remove(Zb2);
                        for (int j = 0; j < blocks.Count; j++)
                            if ((blocks[j].Point & pt) < 576)
                                return;
                        Zb2.Point = pt;
                    }
                }
                else
                {
                    Point2D P3 = L.IntersectPt(lines[0]);
                    Point2D P4 = L.IntersectPt(lines[1]);
                    // With two edges, lines[0] becomes the one L meets nearer its start point. Zb1
                    // is snapped onto it, and after rotation about Zb1 its crossing with lines[1]
                    // is Zb2's target.
                    if ((L.StartPoint & P3) > ((L.StartPoint & P4)))
                    {
                        var line = lines[0];
                        lines[0] = lines[1];
                        lines[1] = line;
                    }
                    Zb1.Point = lines[0].RecentlyPt(Zb1.Point);
                    lines[0] = lines[0].Rotation(Zb1.Point, 1, 0);
                    P4 = lines[0].IntersectPt(lines[1]);
                    // A crossing outside lines[1] leaves Zb2 unchanged.
                    if (!lines[1].Contains(P4, 0))
                        return;
                    blocks.Remove(Zb2);
                    for (int j = 0; j < blocks.Count; j++)
                    {
                        if ((blocks[j].Point & P4) < 576)
                            return;
                    }
                    Zb2.Point = P4;
                }
            }
        }
    }

    /// <summary>
    /// 平常操作
    /// </summary>
    public class 常规操作 : ToolBase
    {
        public override void LMouseDown(int x, int y)
        {
            Doc.Selections = null;
            // The pick box has half-side SELESIZE × ZoomNum. For example, SELESIZE 5 at ZoomNum 2
            // gives a 20 by 20 square around the mouse.
            double MB = Doc.SELESIZE * Doc.ZoomNum;
            Bamboo.Box2D rec = new Bamboo.Box2D(base.MousePoint.X - MB, base.MousePoint.Y - MB, base.MousePoint.X + MB, base.MousePoint.Y + MB);
            foreach (Entity c in Doc.Blocks.Blocks)
            {
                // A ColumnGuJin hit takes priority over AloneSelect and becomes the only selected
                // item.
                if (c is ColumnGuJin && c.Select(rec))
                {
                    Doc.Selections = null;
                    c.isSelected = true;
                    Doc.Selections.Add(c);

                    Doc.UpdatePinch();
                    return;
                }
            }
            Doc.AloneSelect(x, y);

            // An OrderLine drag starts only when the click selected nothing.
            if (Doc.Selections == null || Doc.Selections.Count == 0)
                Doc.DrawEntity = new OrderLine(base.MousePoint, base.MousePoint);
        }

        public override void RMouseDown(int x, int y)
        {
            Doc.Selections = null;
        }
        public override void MouseUp(int x, int y)
        {
            if (Doc.DrawEntity != null && Doc.DrawEntity is OrderLine)
            {
                // Drags under 50 in both X and Y do nothing. With more than two bars inside the
                // strip, the bars are sorted by Z_Bar.OrderBy, the first and last stay fixed, and
                // the rest are placed at equal steps between them.
                if ((Doc.DrawEntity as OrderLine).isTrue)
                {
                    var p = Doc.OfType<Z_Bar>();
                    var list = p.Where((p2) => (Doc.DrawEntity as OrderLine).isAbove(p2)).ToList();
                    if (list.Count > 2)
                    {
                        Z_Bar.OrderBy(list);

                        Line2D line = new Line2D(list[0].Point, list.Last().Point);
                        // Worked example: four bars with ends 300 apart give a step of 300 / 3 =
                        // 100, so bars 2 and 3 land 100 and 200 from the first.
                        double cvsr = line.Length / (list.Count - 1);
                        double cv = cvsr;
                        var sincos = line.SinCos();
                        for (int i = 1; i < list.Count - 1; i++)
                        {
                            // sincos[1] scales X and sincos[0] scales Y, so each step follows the
                            // line's direction from list[0].
                            double nx = cv * sincos[1] + (list[0].X);
                            double ny = cv * sincos[0] + (list[0].Y);
                            list[i].Point = new Point2D(nx, ny, 0);
                            cv += cvsr;
                        }
                    }
                }
            }
            // The drag entity is cleared whether or not any bars were moved.
            Doc.DrawEntity = null;
            Doc.DPaint();
            // A selected ColumnBox gets DelPot and its grips refreshed after each release.
            if (Doc.Selections.Count > 0 && Doc.Selections[0] is ColumnBox)
            {
                (Doc.Selections[0] as ColumnBox).DelPot();
                Doc.UpdatePinch();
            }
        }

        public override void MouseMove(int x, int y)
        {
            if (Doc.DrawEntity is Rectangular)
            {
                (Doc.DrawEntity as Rectangular).EndPoint = base.MousePoint;
                Doc.DPaint();
            }

            if (Doc.Selections != null && Doc.Selections.Count > 0)
            {
                Doc.DPaint();
            }

            if (Doc.DrawEntity is OrderLine)
            {
                (Doc.DrawEntity as OrderLine).EP = base.MousePoint;
                Doc.DPaint();
            }
        }

        public override void KeyDown(System.Windows.Forms.KeyEventArgs e)
        {
            if (e.KeyData == System.Windows.Forms.Keys.Space)
            {
                // Space toggles isLuo on the first ColumnLine, only when it is a ColumnArc; every
                // key press repaints.
                var columnLine = Doc.First((Entity _) => _ is ColumnLine);
                if (columnLine != null && columnLine is ColumnArc)
                    (columnLine as ColumnArc).isLuo = !(columnLine as ColumnArc).isLuo;
            }
            Doc.DPaint();
        }
    }

    /// <summary>
    /// A temporary strip entity: SP to EP is its centre line, and PointS offsets that line by 40 to
    /// each side with Offset2L. This gives four corners in drawing order, rendered as a filled quad
    /// in yellow.
    /// </summary>
    public class OrderLine : Entity
    {
        public Point2D SP, EP;
        public OrderLine(Point2D p1, Point2D p2)
        {
            SP = p1;
            EP = p2;
            Color = Color3ub.Yellow;
        }
        public Point2D[] PointS
        {
            get
            {
                Line2D l = new Line2D(SP, EP);
                Line2D[] ls = l.Offset2L(40);
                return new Point2D[]{
                    ls[0].StartPoint,ls[0].EndPoint,ls[1].EndPoint,ls[1].StartPoint
                };
            }
        }

        public bool isTrue
        {
            get
            {
                // Worked example: a drag from (0,0) to (30,40) is under 50 on both axes, so isTrue
                // is false; ending at (60,10) makes it true.
                double ls = Math.Abs(SP.X - EP.X);/////横坐标之差
                double lg = Math.Abs(SP.Y - EP.Y);//////纵坐标之差
                if (ls < 50 & lg < 50)
                {
                    return false;
                }
                else
                {
                    return true;
                }
            }
        }
        public override void DrawShow(bool boo = true)
        {
            // Short drags draw nothing, which matches MouseUp ignoring them.
            if (!isTrue) return;
            Point2D[] ps = PointS;
            VGL.glBegin(VGL.GL_QUADS);
            VGL.glVertex2d(ps[0].X, ps[0].Y);
            VGL.glVertex2d(ps[1].X, ps[1].Y);
            VGL.glVertex2d(ps[2].X, ps[2].Y);
            VGL.glVertex2d(ps[3].X, ps[3].Y);
            VGL.glEnd();
        }

        public override bool isAbove(Point2D Pt)
        {

            // A point counts as inside when Position reports the same result for all four edges
            // taken in order around the quad.
            var Ps = PointS;
            int i1 = new Line2D(Ps[0], Ps[1]).Position(Pt);
            int i2 = new Line2D(Ps[1], Ps[2]).Position(Pt);
            int i3 = new Line2D(Ps[2], Ps[3]).Position(Pt);
            int i4 = new Line2D(Ps[3], Ps[0]).Position(Pt);
            return i1 == i2 && i2 == i3 && i3 == i4;
        }

        public bool isAbove(Z_Bar Pt)
        {
            return isAbove(Pt.Point);
        }
    }
}
