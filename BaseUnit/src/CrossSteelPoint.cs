/*
 * Represents point bars drawn as filled circles whose diameter is the ZJ of a JB_ZJ value. Each is
 * stored as a zero byte, the centre point and the JB_ZJ value. DrawCrossSteelPoint places single
 * points, and DrawCrossSteelPoint2 places a row of points between two picks, spaced by the JJ of
 * the shared __SteelPoint.JB. Both commands loop until a pick returns a status other than OK,
 * Keyword or Error, and both keep their current size in static fields between runs. Both add
 * points through _AddSteelPoint, which skips any point whose circle would overlap an existing one.
 */
using System.Collections.Generic;
using Grand;
using System.Windows.Forms;
using Snow;
using System.Drawing;

namespace BaseUnit
{
    public class CrossSteelPoint : Entity
    {
        /// <summary>
        /// Holds the size DrawCrossSteelPoint uses, kept between runs of the command.
        /// </summary>
        static JB_ZJ _DangJb = (JB_ZJ)"C8";
        public Point2d InPoint;
        public JB_ZJ JBZJ = (JB_ZJ)"C10";
        public CrossSteelPoint() { }
        public CrossSteelPoint(JB_ZJ jb, Point2d pt)
        {
            JBZJ = jb;
            InPoint = pt;
            this.Color = Color.FromArgb(255, 0, 255);
        }
        public CrossSteelPoint(SnowFile f) {
            ReadFiele2(f);
            this.Color = Color.FromArgb(255, 0, 255);
        }
        public override void Draw(Geometry g)
        {
            g.FillCircle(InPoint.To3d(), ((float)JBZJ.ZJ) / 2);
        }
        public override void WriteFiele(SnowFile f)
        {
            base.WriteFiele(f);
            WriteFiele2(f);
        }
        public void WriteFiele2(SnowFile f)
        {

            f.WriteByte((byte)0);
            f.WritePoint2d(InPoint);
            this.JBZJ.Write(f);
        }
        public override void ReadFiele(SnowFile f)
        {
            base.ReadFiele(f);
            ReadFiele2(f);
        }
        public void ReadFiele2(SnowFile f)
        {
            f.ReadByte();
            InPoint = f.ReadPoint2d();
            // Reads JBZJ with ReadObject, while WriteFiele2 writes it with JBZJ.Write, so the two
            // formats must stay matched.
            JBZJ = f.ReadObject<JB_ZJ>();
        }
        private static void __MovePolyline(Entity e, Point3d pt)
        {
            CrossSteelPoint line = (CrossSteelPoint)e;
            line.InPoint = pt.To2d();
        }
        public static void DrawCrossSteelPoint(object dc)
        {
            Snow.Editor e = (Snow.Editor)dc;
            e.ClearSeleEntityS();
            while (true)
            {
                CrossSteelPoint pline = new CrossSteelPoint(_DangJb, new Point2d());
                Snow.PromptPointResult ppr = e.GetPoint("指定点:" + _DangJb.ToString(), pline, __MovePolyline);
                // Typed text comes back as Keyword or Error and is parsed as a size. The size is
                // used only if its ZJ is positive, and then the loop prompts again.
                if (ppr.Status == Snow.PromptStatus.Keyword || ppr.Status == Snow.PromptStatus.Error)
                {
                    JB_ZJ s = new JB_ZJ(ppr.StringResult);
                    if (s.ZJ > 0) _DangJb = s;
                }
                else
                {
                    if (ppr.Status == Snow.PromptStatus.OK)
                    {
                        e.StartRecord();
                        _AddSteelPoint(e, pline.InPoint, pline.JBZJ);
                        e.EndRecord();
                        e.Commit();
                        e.Draw();
                    }
                    else return;
                }
            }
        }

        class __SteelPoint : Entity
        {
            /// <summary>
            /// Hides any base member named JB, and holds the row size and spacing that
            /// DrawCrossSteelPoint2 shares across runs.
            /// </summary>
            public static new BaseLib.JB_ZJ_JJ JB = (BaseLib.JB_ZJ_JJ)"C8@200";
            public Point2d SP;
            public Point2d EP;

            public __SteelPoint(Point2d sp, Point2d ep)
            {
                this.SP = sp;
                this.EP = ep;
                this.Color = Color.FromArgb(255, 0, 255);
            }
            public override void Draw(Geometry g)
            {
                var pts = GetPoit();
                foreach (Point2d pt in pts)
                {
                    g.FillCircle(pt.To3d(), JB.ZJ / 2L);
                }
            }
            public List<Point2d> GetPoit()
            {
                List<Point2d> ptS = new List<Point2d>();
                ptS.Add(SP);
                // A spacing below 20 gives only the start point.
                if (JB.JJ < 20) return ptS;
                Vector2d vt = this.EP - this.SP;
                int len = (int)vt.Length();
                // With whole-number lengths, this adds EP when len is at least JJ, and it adds it
                // before any intermediate point.
                if (len > JB.JJ - 1U) ptS.Add(this.EP);
                vt = vt.Normal();
                int at = (int)JB.JJ;
                double bc = 0;
                // Example with JJ at 200: a len of 1000 gives points at 200, 400, 600 and 800. For
                // a len of 1100, the step at 1000 leaves 100, a ratio of 0.5, so it steps back to
                // 800 and adds half of the 300 left, putting a point at 950. For a len of 1050,
                // the ratio of 0.25 stops the loop, which leaves a 250 gap before EP.
                while (at < len)
                {
                    if ((len - at) < JB.JJ)
                    {
                        bc = (double)(len - at) / (double)JB.JJ;
                        if (bc > 0.3f) at -= (int)JB.JJ;
                        else break;
                        at += (len - at) / 2;
                    }

                    ptS.Add(this.SP + vt * at);
                    at += (int)JB.JJ;
                }
                return ptS;
            }
        }
        public static void DrawCrossSteelPoint2(object dc)
        {
            Snow.Editor e = (Snow.Editor)dc;
            e.ClearSeleEntityS();
            while (true)
            {
                CrossSteelPoint pline = new CrossSteelPoint(__SteelPoint.JB.JBZJ, new Point2d());
                // Previews the first pick as a single point at the row's size.
                Snow.PromptPointResult ppr = e.GetPoint("指定起点:" + __SteelPoint.JB.ToString(), pline, __MovePolyline);
                if (ppr.Status == Snow.PromptStatus.Keyword || ppr.Status == Snow.PromptStatus.Error)
                {
                    BaseLib.JB_ZJ_JJ s = new BaseLib.JB_ZJ_JJ(ppr.StringResult);
                    if (s.ZJ > 0) __SteelPoint.JB = s;
                }
                else
                {
                    if (ppr.Status != Snow.PromptStatus.OK) return;
                    Point3d sp = ppr.Value;
                    // Start and end begin at the same pick, and __MovePolyline2 then moves EP with
                    // the cursor.
                    __SteelPoint sspp = new __SteelPoint(sp.To2d(), ppr.Value.To2d());
                    Snow.PromptPointResult ppr2 = e.GetPoint("指定终点:" + __SteelPoint.JB.ToString(), sspp, __MovePolyline2);

                    if (ppr2.Status == Snow.PromptStatus.OK)
                    {
                        e.StartRecord();
                        List<Point2d> ssp = sspp.GetPoit();
                        // Each row point goes through the overlap check, so points that hit
                        // existing circles are skipped.
                        foreach (Point2d pt in ssp)
                        {
                            _AddSteelPoint(e, pt, __SteelPoint.JB.JBZJ);
                        }
                        e.EndRecord();
                        e.Commit();
                        e.Draw();
                    }
                    else return;
                }
            }
        }
        static void __MovePolyline2(Entity e, Point3d pt)
        {
            __SteelPoint line = (__SteelPoint)e;
            line.EP = pt.To2d();
        }
        /// <summary>
        /// The lambda checks each entity that ForEach passes, and fi turns false once any
        /// CrossSteelPoint lies closer than the sum of the two radii. Example: with an existing ZJ
        /// 10 at (0,0) and a new ZJ 8 at (8,0), 8 - 5 - 4 is -1, so nothing is added; at a distance
        /// of 9, the point is added.
        /// </summary>
        static void _AddSteelPoint(Editor e, Point2d pt, JB_ZJ jb)
        {
            bool fi = true;
            e.ForEach((m) => {
                if (fi && m is CrossSteelPoint)
                {
                    CrossSteelPoint p = (CrossSteelPoint)m;
                    double len = (p.InPoint - pt).Length();
                    if (len - (float)p.JBZJ.ZJ / 2 - (float)jb.ZJ / 2 < 0) fi = false;
                }
            });
            if (fi) e.AddEntity(new CrossSteelPoint(jb, pt),true);
        }
    }
}
