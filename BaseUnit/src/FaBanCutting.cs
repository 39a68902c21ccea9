/*
 * Edits FaBanLine entities in an Editor drawing: FaBanCutting cuts them along a picked line, a
 * drawn polygon or rectangle, or selected boundary entities, and FaBanLineExtendTool lengthens or
 * shortens the ones a picked fence crosses. Each cut routine finds candidate FaBanLines with a box
 * query and builds replacement pieces. The ends a cut creates carry the shared End value, while
 * the outer ends keep the original LEnd/REnd. The pieces are added, then the originals are removed
 * between StartRecord and EndRecord. SetValue sets End and the trim distance BF, stored negated;
 * until it runs, BF is 50 and End is null. The extend tool keeps its typed lengths in static
 * fields, so they persist between commands.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using Grand;
using Snow;
using BaseLib;
using Polygon = BaseLib.Polygon;

namespace BaseUnit
{
    /* 切割命令 */
    static class FaBanCutting
    {
        /// <summary>
        /// Stores the end value given to each new cut end and sets BF to minus bf. With bf = 20, BF
        /// becomes -20, so cut pieces run 20 past each cut point instead of stopping short of it.
        /// </summary>
        public static void SetValue(SteelEnd end, int bf)
        {
            FaBanCutting.End = end;
            FaBanCutting.BF = -bf;
        }
        //下料
        static int BF = 50;
        /// <summary>
        /// End is the end marker for each end a cut creates. BF, above, is the signed offset from a
        /// cut point to a new end: positive values such as the default 50 leave a gap, and negative
        /// ones make pieces overlap the cut.
        /// </summary>
        static SteelEnd End = null;

        /// <summary>
        /// Two picks closer than 10 units are ignored, and any prompt answer that is not OK ends
        /// the command without changes.
        /// </summary>
        public static void Cutting_Line(Editor t)
        {
            PromptPointResult p = t.GetPoint("指定起点");
            if (p.Status != PromptStatus.OK)
                return;
            PromptPointResult e = t.GetPoint("指定终点", p.Value);
            if (e.Status != PromptStatus.OK)
                return;
            if ((p.Value - e.Value).Length() < 10)
                return;
            Culi_Line(t, p.Value.To2d(), e.Value.To2d());
        }

        /// <summary>
        /// A picked first point starts drawing a cut polygon. Any other answer that is not Cancel
        /// switches to selecting existing lines, polylines and arcs as the boundary; FaBanLines
        /// themselves are excluded from that selection.
        /// </summary>
        public static void Cutting_Polyline(Editor t)
        {
            PromptPointResult p = t.GetPoint("指定起点");
            if (p.Status == PromptStatus.Cancel)
                return;
            if (p.Status != PromptStatus.OK)
            {
                PromptEntitySResult r = t.SelectEntityS("选择切割边界", (Entity m) =>
                {
                    return ((m is AcLine2D || m is DbLine || m is IPolyline2D || m is AcArc2D) && !(m is FaBanLine));
                });
                if (r.Status == PromptStatus.OK)
                {
                    t.StartRecord();
                    Culi_Polygon_sel(t, r.Value, BF);
                    return;
                }
            }
            else
            {
                t.StartRecord();
                Point2d sp = p.Value.To2d();
                // The list starts with the start point twice and is shared with the jig; each
                // accepted point is appended.
                List<Point2d> ps = new List<Point2d>() { sp, sp };
                while (true)
                {
                    p = t.GetPoint("指定下一点", new Polyline2DJig(sp, ps, Color.Red, 10));
                    // Cancel leaves the command with nothing cut. Any other non-OK answer ends
                    // input and goes on to the cut.
                    if (p.Status == PromptStatus.Cancel)
                        return;
                    if (p.Status != PromptStatus.OK)
                        break;
                    sp = p.Value.To2d();
                    ps.Add(sp);
                }
                // Count > 3 means at least two points were picked after the start. The last entry
                // is dropped before the polygon is built, and a polygon with no lines cuts
                // nothing.
                if (ps.Count > 3)
                {
                    ps.RemoveAt(ps.Count - 1);
                    Polygon b = new Polygon(ps, BF);
                    if (b.LineCount > 0)
                    {
                        Culi_Polygon(t, b);
                    }
                }
            }
        }

        public static void Cutting_Rectang(Editor t)
        {
            PromptPointResult p = t.GetPoint("指定起点");
            if (p.Status != PromptStatus.OK)
                return;
            PromptPointResult e = t.GetPoint("指定下一点", new Rectang2DJig(p.Value.To2d(), Color.White, 1));
            if (e.Status != PromptStatus.OK)
                return;
            Bound2d b = new Bound2d(p.Value.To2d(), e.Value.To2d());
            // Both sides must exceed 10 units. Corners go in the order (X1,Y1), (X2,Y1), (X2,Y2),
            // (X1,Y2), so consecutive corners form the four edges.
            if (b.Width > 10 && b.Height > 10)
            {
                t.StartRecord();
                Point2d[] ps = new Point2d[]
                {
                   new Point2d(b.X1,b.Y1),new Point2d(b.X2,b.Y1), 
                   new Point2d(b.X2,b.Y2),new Point2d(b.X1,b.Y2)
                };
                Culi_Polygon(t, new Polygon(ps, BF));
            }
        }

        /// <summary>
        /// Splits each FaBanLine the segment sp–ep crosses into two pieces around the crossing.
        /// </summary>
        private static void Culi_Line(Editor t, Point2d sp, Point2d ep)
        {
            SegmentLine2d sl = new SegmentLine2d(sp, ep);
            // Normalises the picks to a min/max box for the entity query. A side under 10 is
            // widened to exactly 10 about its centre: a vertical cut at x = 100 searches x from 95
            // to 105, so axis-aligned cuts still find lines.
            Point2d sPoint = new Point2d(Math.Min(sp.X, ep.X), Math.Min(sp.Y, ep.Y));
            Point2d ePoint = new Point2d(Math.Max(sp.X, ep.X), Math.Max(sp.Y, ep.Y));

            Vector2d v = ePoint - sPoint;
            if (v.X < 10)
            {
                double o = sPoint.X + (ePoint.X - sPoint.X) / 2d;
                sPoint.X = o - 5;
                ePoint.X = o + 5;
            }
            if (v.Y < 10)
            {
                double o = sPoint.Y + (ePoint.Y - sPoint.Y) / 2d;
                sPoint.Y = o - 5;
                ePoint.Y = o + 5;
            }
            // Only FaBanLines are candidates; when none are found, nothing is recorded.
            List<Entity> ets = t.FindEntityAll(sPoint.To3d(), ePoint.To3d(), false, (Entity e) => { return e is FaBanLine; });
            if (ets.Count == 0)
            {
                return;
            }
            List<Entity> rem = new List<Entity>();
            t.StartRecord();
            for (int i = 0; i < ets.Count; i++)
            {
                FaBanLine b = (FaBanLine)ets[i];

                sp = b.StartPoint().To2d(); ep = b.EndPoint().To2d();
                SegmentLine2d sl2 = new SegmentLine2d(sp, ep);
                // Lines parallel to the cut within tolerance 10 are left alone, as are lines for
                // which IntersectPoint returns null.
                if (!sl.isParallel(sl2, 10))
                {
                    Point2d[] isnPt = sl.IntersectPoint(sl2);
                    if (isnPt != null)
                    {
                        sPoint = isnPt[0];
                        // v is the unit direction of the FaBanLine. The first piece ends BF before
                        // the crossing and the second starts BF after it, so with BF = 50 a
                        // 100-unit gap opens, centred on the crossing.
                        Vector2d v0 = ep - sp; v = v0.Normal();
                        ePoint = sPoint - v * BF;
                        Vector2d d = ePoint - sp;
                        // A piece with squared length 1000 or less (under about 31.6 units) is not
                        // added; the original is still removed.
                        if (d.LengthSqrd() > 1000)
                        {
                            FaBanLine f1 = new FaBanLine(sp, ePoint, b.Layer, b.JB, b.LEnd, End);
                            t.AddEntity(f1, false);
                        }
                        ePoint = sPoint + v * BF;
                        if ((ePoint - ep).LengthSqrd() > 1000)
                        {
                            FaBanLine f2 = new FaBanLine(ePoint, ep, b.Layer, b.JB, End, b.REnd);
                            t.AddEntity(f2, false);
                        }
                        // Only crossed lines are collected, and they are removed together after
                        // the loop.
                        rem.Add(ets[i]);
                    }
                }
            }
            t.Remove(rem);
            t.EndRecord();
        }

        /// <summary>
        /// Appends to IPts the crossings of cut line s with one boundary segment from sp to ep with
        /// bulge b. Zero means a straight segment; otherwise every intersection with the arc from
        /// Arc2d.CreatorArc is added.
        /// </summary>
        private static void Culi_Polygon_sel_Add(SegmentLine2d s, Point2d sp, Point2d ep, double b, List<Point3d> IPts)
        {
            if (b == 0)
            {
                SegmentLine2d l2 = new SegmentLine2d(sp, ep);
                Point2d[] isPt = s.IntersectPoint(l2);
                if (isPt != null)
                {
                    // A crossing within 1 unit of a segment end lies on a vertex shared with the
                    // neighbouring segment. It counts only when this segment leaves the vertex
                    // toward the positive Position side of s. Where the boundary passes through
                    // the vertex, its two segments leave toward opposite sides, so it counts once.
                    // Where the boundary only touches, it counts twice or not at all, which keeps
                    // the crossing count's parity.
                    Vector2d d1 = isPt[0] - l2.StartPoint;
                    if (d1.Length() <= 1)
                    {
                        Vector2d d2 = l2.EndPoint - l2.StartPoint;
                        if (s.Vector().Position(d2) > 0)
                            IPts.Add(isPt[0].To3d());
                    }
                    else
                    {
                        d1 = isPt[0] - l2.EndPoint;
                        if (d1.Length() <= 1)
                        {
                            if (s.Vector().Position(l2.StartPoint - l2.EndPoint) > 0)
                                IPts.Add(isPt[0].To3d());
                        }
                        else
                            IPts.Add(isPt[0].To3d());
                    }
                }
            }
            else
            {
                // Arc crossings are added without the vertex check; a null arc adds nothing.
                Arc2d? a = Arc2d.CreatorArc(sp, ep, b);
                if (a != null)
                {
                    Point2d[] isPt = s.IntersectPoint(a.Value);
                    if (isPt != null)
                    {
                        for (int o = 0; o < isPt.Length; o++)
                        {
                            IPts.Add(isPt[o].To3d());
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Grows box to cover one boundary segment: its endpoints when straight, or the arc's
        /// Bounds when b is non-zero, so bulging arcs stay inside the query box.
        /// </summary>
        private static void Culi_Polygon_sel_AddBox(ref Bound2d box, Point2d sp, Point2d ep, double b)
        {
            if (b == 0)
            {
                box.Add(sp);
                box.Add(ep);
                return;
            }

            Arc2d? a = Arc2d.CreatorArc(sp, ep, b);
            if (a != null)
            {
                box.Merge(a.Value.Bounds());
            }
        }

        /// <summary>
        /// Builds a query box from all selected boundaries, then intersects each FaBanLine found
        /// with every boundary segment. The parts between alternate crossings are cut out.
        /// </summary>
        private static void Culi_Polygon_sel(Editor t, Entity[] ses, double bf)
        {
            // box starts from Bound2d.Infinity and is grown per segment. ISegment2D is tested
            // first and given bulge 0. Entities matching neither interface add nothing here or in
            // the crossing loop.
            Bound2d box = Bound2d.Infinity;
            for (int i = 0; i < ses.Length; i++)
            {
                if (ses[i] is ISegment2D)
                {
                    ISegment2D l = ses[i] as ISegment2D;
                    Culi_Polygon_sel_AddBox(ref box, l.Start, l.End, 0);
                }
                else if (ses[i] is IPolyline2D)
                {
                    IPolyline2D l = ses[i] as IPolyline2D;
                    // The segment from vertex j-1 to vertex j uses the bulge stored at j-1. A
                    // closed polyline also adds the segment from its last vertex back to the
                    // first.
                    for (int j = 1; j < l.Count; j++)
                    {
                        Culi_Polygon_sel_AddBox(ref box, l[j - 1], l[j], l.GetBulge(j - 1));
                    }
                    if (l.Colsed)
                    {
                        Culi_Polygon_sel_AddBox(ref box, l[l.Count - 1], l[0], l.GetBulge(l.Count - 1));
                    }
                }
            }

            List<Entity> ets = t.FindEntityAll(box.Start.To3d(), box.End.To3d(), false, (Entity e) => { return e is FaBanLine; });
            if (ets.Count == 0)
            {
                return;
            }
            t.StartRecord();
            List<Entity> rem = new List<Entity>();
            for (int k = 0; k < ets.Count; k++)
            {
                FaBanLine l = (FaBanLine)ets[k];
                SegmentLine2d sl = new SegmentLine2d(l.StartPoint().To2d(), l.EndPoint().To2d());

                List<Point3d> IPts = new List<Point3d>();
                for (int i = 0; i < ses.Length; i++)
                {
                    if (ses[i] is ISegment2D)
                    {
                        ISegment2D l2 = ses[i] as ISegment2D;
                        Culi_Polygon_sel_Add(sl, l2.Start, l2.End, 0, IPts);
                    }
                    else if (ses[i] is IPolyline2D)
                    {
                        IPolyline2D l2 = ses[i] as IPolyline2D;
                        for (int j = 1; j < l2.Count; j++)
                        {
                            Culi_Polygon_sel_Add(sl, l2[j - 1], l2[j], l2.GetBulge(j - 1), IPts);
                        }
                        if (l2.Colsed)
                        {
                            Culi_Polygon_sel_Add(sl, l2[l2.Count - 1], l2[0], l2.GetBulge(l2.Count - 1), IPts);
                        }
                    }
                }
                if (IPts.Count > 1)
                {
                    // Z is reused to hold each crossing's distance from the line start, taken as a
                    // dot product with the unit direction v. For a line from (0,0) to (1000,0)
                    // crossed at (300,0), Z = 300.
                    Vector2d v = sl.Vector().Normal();
                    for (int i = 0; i < IPts.Count; i++)
                    {
                        Point3d p = IPts[i];
                        p.Z = v * (p.To2d() - sl.StartPoint);
                        IPts[i] = p;
                    }
                    IPts.Sort((Point3d a, Point3d b) => { return a.Z.CompareTo(b.Z); });
                    List<Point2d> ips = new List<Point2d>(IPts.Count);
                    double gg = 0;
                    // Crossings with Z <= 0 are ignored. A crossing less than 50 beyond the last
                    // kept one is merged into it, so Z values 100, 120 and 400 keep 100 and 400.
                    for (int i = 0; i < IPts.Count; i++)
                    {
                        if (IPts[i].Z > 0)
                        {
                            if (ips.Count == 0 || IPts[i].Z - gg >= 50)
                            {
                                ips.Add(IPts[i].To2d());
                                gg = IPts[i].Z;
                            }
                        }
                    }
                    // The line is replaced only when an even number of crossings is left. The kept
                    // pieces are start to the first crossing, each stretch between crossings 1 and
                    // 2, 3 and 4 and so on, and the last crossing to the end. With an odd count
                    // the line stays as it is.
                    if (ips.Count > 1 && ips.Count % 2 == 0)
                    {
                        Vector2d d = sl.StartPoint - ips[0];
                        // A cut end is moved back by bf, or past the crossing when bf is negative.
                        // For negative bf an end piece must exceed 50 - bf: with bf = -20 it needs
                        // over 70 from the start to the first crossing, then runs 20 past it.
                        // Otherwise the limit is 50.
                        if ((bf < 0 && d.Length() > 50 - bf) || (bf >= 0 && d.Length() > 50))
                        {
                            FaBanLine line = new FaBanLine(sl.StartPoint, ips[0] - v * bf, l.Layer, l.JB, l.LEnd, End);
                            t.AddEntity(line, false);
                        }
                        for (int i = 2; i < ips.Count; i += 2)
                        {
                            Vector2d gap = ips[i - 1] - ips[i];
                            // Middle pieces have both ends moved, so the limit for negative bf is
                            // 50 - 2*bf; both of their ends get End.
                            if ((bf < 0 && gap.Length() > 50 - bf * 2) || (bf >= 0 && gap.Length() > 50))
                            {
                                FaBanLine line3 = new FaBanLine(ips[i - 1] + v * bf, ips[i] - v * bf, l.Layer, l.JB, End, End);
                                t.AddEntity(line3, false);
                            }
                        }
                        d = ips[ips.Count - 1] - sl.EndPoint;
                        if ((bf < 0 && d.Length() > 50 - bf) || (bf >= 0 && d.Length() > 50))
                        {
                            FaBanLine line = new FaBanLine(ips[ips.Count - 1] + v * bf, sl.EndPoint, l.Layer, l.JB, End, l.REnd);
                            t.AddEntity(line, false);
                        }
                        // The original is removed whenever the count was even, even if no piece
                        // passed its length check.
                        rem.Add(ets[k]);
                    }
                }
            }
            t.Remove(rem);
            t.EndRecord();
        }

        /// <summary>
        /// Polygon.Division splits each line into pieces. Piece ends flagged St or Et get End and
        /// the BF offset; unflagged ends keep the original LEnd or REnd.
        /// </summary>
        private static void Culi_Polygon(Editor t, Polygon ply)
        {
            List<Entity> ets = t.FindEntityAll(ply.MinPoint.To3d(), ply.MaxPoint.To3d(), false, (Entity e) => { return e is FaBanLine; });
            if (ets.Count == 0)
            {
                return;
            }
            t.StartRecord();
            List<Entity> rem = new List<Entity>();
            for (int i = 0; i < ets.Count; i++)
            {
                FaBanLine l = (FaBanLine)ets[i];
                Polygon.Line st = new Polygon.Line(l.StartPoint().To2d(), l.EndPoint().To2d());
                // When there are no pieces, or one piece with neither end flagged, the line is
                // left unchanged and not removed.
                List<Polygon.Line> l1 = ply.Division(st, 0);
                if (l1.Count == 0)
                    continue;
                if (l1.Count == 1 && !l1[0].St && !l1[0].Et)
                    continue;
                foreach (var v in l1)
                {
                    // With negative BF, each flagged end is pushed outward by |BF| times Vector:
                    // SP moves back and EP moves forward. A non-negative BF leaves the pieces as
                    // divided.
                    if (BF < 0)
                    {
                        if (v.St)
                            v.SP += v.Vector * BF;
                        if (v.Et)
                            v.EP -= v.Vector * BF;
                    }
                    // A piece is kept only if it still points along Vector and its squared length
                    // is at least 10000 (100 units). The original is removed either way.
                    if (v.Vector * (v.EP - v.SP) > 0)
                    {
                        if ((v.EP - v.SP).LengthSqrd() >= 10000)
                        {
                            FaBanLine line3 = new FaBanLine(v.SP, v.EP, l.Layer, l.JB,
                                v.St ? End : l.LEnd, v.Et ? End : l.REnd);
                            t.AddEntity(line3, false);
                        }
                    }
                }
                rem.Add(ets[i]);
            }
            t.Remove(rem);
            t.EndRecord();
        }

        private static void Culi_Polygon2(Editor t, Polygon ply)
        {
            List<Entity> ets = t.FindEntityAll(ply.MinPoint.To3d(), ply.MaxPoint.To3d(), false, (Entity e) => { return e is FaBanLine; });
            if (ets.Count == 0)
            {
                return;
            }
            t.StartRecord();
            List<Entity> rem = new List<Entity>();
            List<double> jps = new List<double>();
            // addpt scans jps from the back and removes the first value within 1 of u.
            Action<double> addpt = (u) =>
            {
                for (int i = jps.Count - 1; i >= 0; i--)
                {
                    if (Math.Abs(u - jps[i]) < 1)
                    {
                        jps.RemoveAt(i);
                        break;
                    }
                }
            };

            for (int i = 0; i < ets.Count; i++)
            {
                jps.Clear();
                FaBanLine l = (FaBanLine)ets[i];
                Vector2d v = l.End - l.Start;
                // b is the line's unit direction and c is b turned 90°. c * (point - l.Start) is
                // then a signed offset from the line, b * (point - l.Start) a distance along it,
                // and f the line's length.
                Vector2d b = v.Normal(), c = b.Rotate90();
                double f = b * (l.End - l.Start);
                foreach (var n in ply.Lines)
                {
                    double x = c * (n.SP - l.Start), y = c * (n.EP - l.Start);
                    // ThreeState with tolerance 0.01 classifies each offset. When both are zero
                    // the edge lies on the line, and its endpoints between 0 and f are passed to
                    // addpt.
                    int x1 = Overt.ThreeState(x, 0.01), y1 = Overt.ThreeState(y, 0.01);
                    if (x1 == 0 && y1 == 0)
                    {
                        double o = b * (n.SP - l.Start);
                        if (o >= 0 && o <= f)
                        {
                            addpt(o);
                        }
                        o = b * (n.EP - l.Start);
                        if (o >= 0 && o <= f)
                        {
                            addpt(o);
                        }
                    }
                    else if (x1 != y1 && (x1 < 0) != (y1 < 0))
                    {
                        double o = x / (x + y);
                        Point2d p = n.SP + (n.EP - n.SP) * o;
                        o = b * (p - l.Start);
                        if (o >= 0 && o <= f)
                        {
                            addpt(o);
                        }
                    }
                }

                // From here the pieces are built, offset, filtered and swapped in by the same
                // rules as Culi_Polygon.
                Polygon.Line st = new Polygon.Line(l.StartPoint().To2d(), l.EndPoint().To2d());
                List<Polygon.Line> l1 = ply.Division(st, 0);
                if (l1.Count == 0)
                    continue;
                if (l1.Count == 1 && !l1[0].St && !l1[0].Et)
                    continue;
                foreach (var k in l1)
                {
                    if (BF < 0)
                    {

                        if (k.St)
                            k.SP += k.Vector * BF;
                        if (k.Et)
                            k.EP -= k.Vector * BF;
                    }
                    if (k.Vector * (k.EP - k.SP) > 0)
                    {
                        if ((k.EP - k.SP).LengthSqrd() >= 10000)
                        {
                            FaBanLine line3 = new FaBanLine(k.SP, k.EP, l.Layer, l.JB,
                                k.St ? End : l.LEnd, k.Et ? End : l.REnd);
                            t.AddEntity(line3, false);
                        }
                    }
                }
                rem.Add(ets[i]);
            }
            t.Remove(rem);
            t.EndRecord();
        }
    }

    /*延伸修改*/
    static class FaBanLineExtendTool
    {
        /// <summary>
        /// LONG holds the lengths applied in turn to crossed lines, and InText is their display
        /// form in prompts. Both start as a single 0 and keep the last typed values across
        /// commands.
        /// </summary>
        static int[] LONG = new int[1];
        static string InText = "0";
        public static void Extend(Editor t)
        {
            PromptPointResult p1;
            // Typed text replaces the lengths and the prompt is asked again. Any other status
            // leaves the loop, and only OK goes on.
            while (true)
            {
                p1 = t.GetPoint("指定起点<" + InText + ">");
                if (p1.Status != PromptStatus.Keyboard)
                    break;
                InputString(p1.StringResult);
            }


            Point2d[] pp = new Point2d[2];

            if (p1.Status == PromptStatus.OK)
            {
                pp[0] = p1.Value.To2d();
            }
            else
                return;
            PromptPointResult p2;
            while (true)
            {
                p2 = t.GetPoint("指定终点<" + InText + ">", pp[0].To3d());
                if (p2.Status != PromptStatus.Keyboard)
                    break;
                InputString(p2.StringResult);
            }

            if (p2.Status == PromptStatus.OK)
            {
                pp[1] = p2.Value.To2d();
            }
            else
                return;
            t.StartRecord();
            Culi(t, pp[0], pp[1]);
            t.EndRecord();
        }
        /// <summary>
        /// Each Extract call takes the next signed integer out of txt by ref, until it returns an
        /// empty string. For example, "100 -50" gives LONG {100, -50} and InText "100|-50"; text
        /// with no integers keeps the previous lengths.
        /// </summary>
        static void InputString(string txt)
        {
            List<int> l = new List<int>();
            string T = "";
            while (true)
            {
                string s = UtilityB.Extract(ref txt, @"(-)?\d+", " ");
                if (s == "")
                    break;
                if (T != "")
                    T += "|";
                T += s;
                l.Add((int)Text.Val(s));
            }
            if (l.Count == 0)
                return;
            LONG = l.ToArray();
            InText = T;
        }

        static void Culi(Editor t, Point2d sp, Point2d ep)
        {
            if (LONG == null || LONG.Length == 0)
                return;
            SegmentLine2d sl = new SegmentLine2d(sp, ep);
            Bound2d box = new Bound2d(sp, ep);
            // A box side under 10 is widened by 5 each way, so a horizontal or vertical fence
            // still covers an area to search.
            if (box.Width < 10)
            {
                box.X1 -= 5; box.X2 += 5;
            }
            if (box.Height < 10)
            {
                box.Y1 -= 5; box.Y2 += 5;
            }
            List<Entity> ets = t.FindEntityAll(box.Start.To3d(), box.End.To3d(), false, (Entity e) => { return e is FaBanLine; });
            if (ets.Count == 0)
            {
                return;
            }

            Vector2d v = ep - sp; v = v.Normal();
            // Keeps only lines that isIntersect reports as crossing the fence and whose two ends
            // project within 10 of each other onto the fence direction, that is, lines running
            // roughly across the fence.
            Predicate<Entity> RM = (e) =>
              {
                  FaBanLine l = (FaBanLine)e;
                  Point2d sp2 = l.StartPoint().To2d(), ep2 = l.EndPoint().To2d();
                  double d1 = v * (sp2 - sp), d2 = v * (ep2 - sp);
                  if (Math.Abs(d2 - d1) > 10)
                      return true;
                  SegmentLine2d sl2 = new SegmentLine2d(sp2, ep2);
                  return sl.isIntersect(sl2) == 0;
              };
            ets.RemoveAll(RM);
            if (ets.Count == 0)
                return;

            // Sorting by the start's position along the fence from sp hands out lengths in fence
            // order.
            Comparison<Entity> RM2 = (t1, t2) =>
            {
                FaBanLine f1 = (FaBanLine)t1, f2 = (FaBanLine)t2;
                double d1 = v * (f1.StartPoint().To2d() - sp), d2 = v * (f2.StartPoint().To2d() - sp);
                return d1.CompareTo(d2);
            };
            ets.Sort(RM2);
            int index = 0;
            for (int i = 0; i < ets.Count; i++)
            {
                FaBanLine l = (FaBanLine)ets[i];
                Point2d sp2 = l.StartPoint().To2d(), ep2 = l.EndPoint().To2d();
                SegmentLine2d sl2 = new SegmentLine2d(sp2, ep2);
                Point2d[] pts = sl.IntersectPoint(sl2);
                if (pts != null)
                {
                    // Lengths cycle: with LONG {100, -50}, three crossed lines get 100, -50 and
                    // 100. A line for which IntersectPoint returns null does not advance the
                    // index.
                    YanShen(t, l, pts[0], LONG[index]);
                    index++;
                    if (index > LONG.Length - 1)
                        index = 0;
                }
            }
        }

        /// <summary>
        /// Moves the end of f nearer pt outward by V along the line, after adding a RevokeModify of
        /// f to the record. pt past the midpoint picks the end point, otherwise the start; a
        /// negative V shortens. A 1000-unit line crossed 800 from its start with V = 100 ends up
        /// 1100 long.
        /// </summary>
        static void YanShen(Editor t, FaBanLine f, Point2d pt, int V)
        {
            t.AddRecord(new Snow.RevokeModify(f));
            Point2d sp2 = f.StartPoint().To2d(), ep2 = f.EndPoint().To2d();
            Vector2d d = ep2 - sp2;
            double len = d.Length() / 2;
            d = d.Normal();
            if (d * (pt - sp2) > len)
                f.EndPoint((ep2 + d * V).To3d());
            else
                f.StartPoint((sp2 - d * V).To3d());
            f.Created();
        }

    }
}
