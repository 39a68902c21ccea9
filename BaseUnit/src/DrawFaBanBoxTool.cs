/*
 * Lets the user pick a closed outline point by point and fills it with two orthogonal layers of
 * raft reinforcement lines. FaBanBox collects the points with a rubber-band jig, and RMouseDown
 * turns them into bars. The bars run parallel and perpendicular to the first edge, are clipped to
 * the polygon, and are added as FaBanLine entities inside one undo record. Bar specs, end types
 * and the edge margin BF are static state set by SetValue, so a SetValue call has to come first
 * for anything but the defaults.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Grand;
using Snow;
using BaseLib;
using JB_2ZJ_JJ = BaseLib.JB_2ZJ_JJ;
using Polygon = BaseLib.Polygon;

namespace BaseUnit
{
    static class DrawFaBanBoxTool
    {
        static JB_2ZJ_JJ XJB = "C18@200";
        static JB_2ZJ_JJ YJB = "C18@200";
        /// <summary>
        /// Doubles as the polygon parameter and as the distance every bar is extended past both
        /// ends of its span.
        /// </summary>
        static int BF = 50;
        public static void SetValue(JB_2ZJ_JJ XJ, JB_2ZJ_JJ YJ, SteelEnd Lend, SteelEnd Rend, int bf)
        {
            XJB = XJ;
            YJB = YJ;
            LEnd = Lend;
            REnd = Rend;
            BF = bf;
        }

        static SteelEnd LEnd = null;
        static SteelEnd REnd = null;

        public static void FaBanBox(Editor t)
        {
            var e_pts = t.GetPoint("指定起点");
            // A non-OK first pick falls back to selecting existing boundary entities instead of
            // drawing.
            if (e_pts.Status != PromptStatus.OK)
            {
                FaBanBox2(t);
                return;
            }
            t.StartRecord();
            Point3d tp = e_pts.Value;
            // The list always ends with a duplicate "floating" point that the next pick overwrites
            // and then re-appends, so after k picks beyond the start it holds k+2 entries.
            var pts = new List<Point2d>() { tp.To2d(), tp.To2d() };
            while(true)
            {
                var e_pt = t.GetPoint("指定下一点", new FaBanBoxJig(tp.To2d(), pts.ToArray()));
                // Cancel discards the outline; any other non-OK status, such as Enter, finishes
                // it.
                if (e_pt.Status == PromptStatus.Cancel) { t.EndRecord(); return; }
                if (e_pt.Status != PromptStatus.OK) break;
                tp = e_pt.Value;
                pts[pts.Count - 1] = tp.To2d();
                pts.Add(tp.To2d());
            }
            // Four entries means the start plus two more picks, the minimum for a closed area; the
            // trailing floating point is dropped afterwards.
            if (pts.Count < 4) { t.EndRecord(); return; }
            pts.RemoveAt(pts.Count - 1);
            var es = new List<Entity>();
           
            
            RMouseDown(pts, es);
            
            t.AddEntitys(es);
            t.EndRecord();
        }
        class FaBanBoxJig: DrawJig
        {
            internal Point2d[] Pts;
            public FaBanBoxJig(Point2d pt, Point2d[] pts) : base(pt.To3d())
            {
                Pts = pts;
            }
            public override void WorldDraw(Point3d pt, Geometry g)
            {
                g.SetColor(System.Drawing.Color.Red);
                // Pts is the array copied when the jig was built, so moving the cursor never
                // alters the caller's list.
                Pts[Pts.Length - 1] = pt.To2d();
                g.DrawPolyline(Pts, 20, false);
            }
        }
        static void RMouseDown(List<Point2d> pts, List<Entity> es)
        {
            Polygon polygon = new Polygon(pts.ToArray(), BF);
            if (polygon.Lines == null || polygon.LineCount <= 2) return;
            Point2d sp = default(Point2d), ep = default(Point2d), ssp = default(Point2d), sep = default(Point2d); Line2d fist;
            double ZC_1 = Calculation.ProjectionPoint(pts, fist = new Line2d(polygon.GetLine(0)), ref sp, ref ep); //当初线长度，进行投影
            Vector2d bvc = (ep - sp).Normal();
            fist.Vector =fist.Vector.Rotate90();
            double ZC_2 = Calculation.ProjectionPoint(pts, fist, ref ssp, ref sep); 
            Vector2d bvc2 = (sep - ssp).Normal();
            double n =  bvc*( ssp-sp);
            // Moves sp to the point that keeps its own position along bvc but takes ssp's position
            // across it, giving one common corner for both bar directions.
            sp = ssp - bvc * n;
            ep = sp + bvc * ZC_1;
            //边线
            //X
            ssp = sp;
            sep = ssp + bvc2 * ZC_2;
            // The first bar of each layer sits 75 inside the outline, and each bar is then
            // lengthened by BF at both ends so the clipping polygon alone decides where it ends.
            sp += bvc2*75;
            ep += bvc2 * 75;
            ssp += bvc * 75;
            sep += bvc * 75;
            sp -= bvc * BF;
            ep += bvc * BF;
            ssp -= bvc2 * BF;
            sep += bvc2 * BF;
            // From here ZC_2 is the remaining distance from the current X bar to the far side.
            ZC_2 -= 75;
            bool fa = false;
            Action<List<SegmentLine2d>, bool> AddFabanLine = (LS,isX) =>
            {
                if (LS.Count == 0) return ;
                
                foreach (var item in LS)
                {
                    if(isX)
                    {
                        // fa flips after each batch, so when the spec has two diameters,
                        // successive bars alternate JBZJ1, JBZJ2, JBZJ1…
                        var JbZj = XJB.is2ZJ && (fa) ? XJB.JBZJ2 : XJB.JBZJ1;
                        DbLine l = new FaBanLine(item.StartPoint, item.EndPoint, "X", JbZj, LEnd, REnd);
                        es.Add(l);
                    }
                    else
                    {
                        var JbZj = YJB.is2ZJ && (fa) ? YJB.JBZJ2 : YJB.JBZJ1;
                        DbLine l = new FaBanLine(item.StartPoint, item.EndPoint, "Y", JbZj, LEnd, REnd);
                        es.Add(l);
                    }
                   
                  
                }
                fa = !fa;
            };
            while (ZC_2 > 0)
            { 
                AddFabanLine(polygon.Division(new SegmentLine2d(sp,ep),2),true);
                sp += bvc2 * XJB.JJ; ep += bvc2 * XJB.JJ;
                // Last step: a leftover bar is added 75 inside the far side only if the remainder
                // exceeds both 0.3 of the spacing and 105. For example, with JJ=200 and ZC_2=150,
                // 150/200=0.75, so the bar moves back by 150-75-200=-125 from the advanced
                // position, which is 75 short of the edge; with ZC_2=50 nothing is added.
                if(ZC_2 <= XJB.JJ)
                {
                    if(ZC_2 / XJB.JJ > 0.3 && ZC_2 > 105)
                    {
                        sp += bvc2 * (ZC_2 - 75 - XJB.JJ); ep += bvc2 * (ZC_2 - 75 - XJB.JJ);
                        AddFabanLine(polygon.Division(new SegmentLine2d(sp, ep), 2), true);
                    }
                    break;
                }
                ZC_2 -= XJB.JJ;
            } 
            //Y
            fa = false;
            ZC_1 -= 75;
            while (ZC_1 > 0)
            {
                AddFabanLine(polygon.Division(new SegmentLine2d(ssp, sep),2), false);
                ssp += bvc * YJB.JJ; sep += bvc * YJB.JJ;
                if (ZC_1 <= YJB.JJ)
                {
                    if (ZC_1 / YJB.JJ > 0.3 && ZC_1 > 105)
                    {
                        ssp += bvc * (ZC_1 - 75 - YJB.JJ); sep += bvc * (ZC_1 - 75 - YJB.JJ);
                        AddFabanLine(polygon.Division(new SegmentLine2d(ssp, sep), 2), false);
                    }
                    break;

                }
                ZC_1 -= YJB.JJ;

            }
        }

        public static void FaBanBox2(Editor t)
        {
            var e_pl = t.SelectEntityS("选择筏板边线", f => f is ISegment2D || f is IPolyline2D);
            if (e_pl.Status != PromptStatus.OK)
            {
                return;
            }
        }
    }
}
