/*
 * Draws masonry wall reinforcement interactively. SetValue stores the wall settings, an optional
 * list whose values override several of them, and a numbering callback; it must run before Draw.
 * Each Draw2 pass prompts for points and snaps the picked line onto the centre of two nearby
 * parallel lines spaced one wall thickness apart (SeleLine, GetWall, FindInWall). It then builds a
 * WallGrap whose bars come from AddSteelLine, plus WallGrapPoint spans. All entities from one pass
 * are added between StartRecord and EndRecord, and Draw repeats until a prompt is cancelled.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Grand;
using Snow;
using BaseLib;
using static BaseUnit.WallGrapControl;
using JB_2ZJ_JJ = BaseLib.JB_2ZJ_JJ;

namespace BaseUnit {
    /// <summary>
    ///连续绘制砌体加固类
    /// </summary>
    internal static class DrawWallGrapTool {

        /// <summary>
        /// Read directly for Fang, Height, BF, BF2, DaJie and similar fields even when WallList is
        /// set, so it must be non-null before Draw.
        /// </summary>
        static WallProperty Wall;
        /// <summary>
        /// When non-null, its Width, LaGou, LijinTJE, LijinTJEB, GetLiJin and GetJbs take
        /// precedence over the ones on Wall.
        /// </summary>
        static WallPropertyList WallList;
        /// <summary>
        /// Called once for each WallGrap built, to fill its NumString.
        /// </summary>
        static Func<string> GetHao;

        /// <summary>
        /// 设置参数
        /// </summary>
        /// <param name="w">加固类型</param>
        public static void SetValue(WallProperty w, WallPropertyList list, Func<string> gao) {
            Wall = w;
            WallList = list;
            GetHao = gao;
        }

        /// <summary>
        /// 绘制砌体加固
        /// </summary>
        public static void Draw(Editor t) {
            // Draw2 returns false only when a required prompt is not OK or fewer than two points
            // were given. A pass that produced nothing still returns true and prompts again.
            while (Draw2(t)) {
            }
        }

        static int Width {
            get {
                if (WallList != null) {
                    // The cast truncates any fractional width.
                    return (int)WallList.Width;
                }
                return (int)Wall.Width;
            }
        }

        static string LaGou {
            get {
                if (WallList != null) {
                    return WallList.LaGou;
                }
                return Wall.LaGou;
            }
        }

        static string LijinTJE {
            get {
                if (WallList != null) {
                    return WallList.LijinTJE;
                }
                return Wall.LijinTJE;
            }
        }

        static string LijinTJEB {
            get {
                if (WallList != null) {
                    return WallList.LijinTJEB;
                }
                return Wall.LijinTJEB;
            }
        }

        static void GetLiJin(out JB_2ZJ_JJ jb, out uint pai) {
            if (WallList == null) {
                Wall.GetLiJin(out jb, out pai);
            } else {
                WallList.GetLiJin(out jb, out pai);
            }
        }

        static bool Draw2(Editor t) {
            List<Entity> OS = new List<Entity>();
            // In U型 mode, points 1 and 4 are the wall ends and points 2 and 3 bound the span that
            // gets a WallGrapPoint.
            if (Wall.Fang== WallProperty_WanGou.U型) {
                var re1 = t.GetPoint("指定第1点(共4个点)");
                if (re1.Status != Snow.PromptStatus.OK) {
                    return false;
                }
                var re2 = t.GetPoint("指定第2点(共4个点)", re1.Value);
                if (re2.Status != Snow.PromptStatus.OK) {
                    return false;
                }
                var re3 = t.GetPoint("指定第3点(共4个点)", re2.Value);
                if (re3.Status != Snow.PromptStatus.OK) {
                    return false;
                }
                var re4 = t.GetPoint("指定第4点(共4个点)", re3.Value);
                if (re4.Status != Snow.PromptStatus.OK) {
                    return false;
                }
                var start = re2.Value.To2d();
                var end = re3.Value.To2d();
                // start and end come back projected onto the wall axis. On false the wall is still
                // kept in OS, but no WallGrapPoint is added.
                if (FeXiPoint2(re1.Value.To2d(), ref start, ref end, re4.Value.To2d(), Width, OS, t)) {
                    JB_2ZJ_JJ jb;
                    uint pai;
                    GetLiJin(out jb, out pai);
                    WallGrapPoint wgp = new WallGrapPoint(start, end, jb, pai,
                        Wall.LiQB, LijinTJE, LijinTJEB, Wall.Beizu);
                    OS.Add(wgp);
                }
            } else {
                var re1 = t.GetPoint("指定起点");
                if (re1.Status != Snow.PromptStatus.OK) {
                    return false;
                }

                var pList = new List<Point2d>();
                var ppp = re1.Value;
                pList.Add(ppp.To2d());

                // Any non-OK status, including Enter, ends the chain without abandoning the pass.
                while (true) {
                    var re2 = t.GetPoint("指定下一点", ppp);
                    if (re2.Status != Snow.PromptStatus.OK) {
                        break;
                    }
                    ppp = re2.Value;
                    pList.Add(ppp.To2d());
                }

                if (pList.Count < 2) {
                    return false;
                }

                var psp = pList[0];
                var pep = pList[pList.Count - 1];
                // The wall spans only the first and last picked points; intermediate points only
                // mark positions along it. psp and pep may be moved onto the found wall centre
                // line.
                FeXiPoint(ref psp, ref pep, Width, OS, t);

                // Intermediate positions are projected onto the axis, and those within 100 of
                // either end are dropped. After sorting, jl is appended and consecutive pairs
                // become spans. Example: jl=3000 with positions 800, 1500 and 2200 gives
                // [800,1500,2200,3000] and spans 800–1500 and 2200–3000. Positions 800 and 1500
                // alone give [800,1500,3000] and only the span 800–1500.
                if (pList.Count > 2) {
                    Vector2d n = (pep - psp).Normal();
                    double jl = n * (pep - psp);
                    var wlist = new List<double>();
                    for (int r = 0; r < pList.Count - 1; r++) {
                        double v = n * (pList[r] - pList[0]);
                        if (v > 100 && v < jl - 100) {
                            wlist.Add(v);
                        }
                    }
                    // Positions closer than 50 to each other are treated as duplicates by the
                    // comparer.
                    wlist = Overt.GetDistinct(wlist, new Func<double, double, bool>((a, b) => {
                        return Math.Abs(a - b) < 50;
                    })).ToList();
                    // A single surviving position forms no pair, so no span is drawn.
                    if (wlist.Count > 1) {
                        wlist.Sort();
                        wlist.Add(jl);
                        for (int j = 1; j < wlist.Count; j += 2) {
                            var start = psp + n * wlist[j - 1];
                            var end = psp + n * wlist[j];
                            JB_2ZJ_JJ jb;
                            uint pai;
                            GetLiJin(out jb, out pai);
                            WallGrapPoint wgp = new WallGrapPoint(start, end, jb, pai,
                                Wall.LiQB, LijinTJE, LijinTJEB, Wall.Beizu);
                            OS.Add(wgp);
                        }
                    }
                }
            }
            // Nothing to add, but returning true keeps Draw prompting for the next wall.
            if (OS.Count == 0) {
                return true;
            }
            // All entities of this pass are added inside one record bracket.
            t.StartRecord();
            t.AddEntitys(OS);
            t.EndRecord();
            return true;
        }

        /// <summary>
        /// 寻找墙体
        /// </summary>
        static List<SegmentLine2d> FindInWall(ref Point2d sp, ref Point2d ep, int qw, Editor t) {
            Vector2d n = (ep - sp).Normal();
            n.Rotate90();
            // Fewer than two candidate lines cannot form two wall faces, so sp and ep are left as
            // picked.
            var ls = SeleLine(t, sp, ep, qw);
            if (ls == null || ls.Count < 2) {
                return ls;
            }
            Line2d sl = new Line2d(sp, n);
            Point2d mp = sp + (ep - sp) / 2;

            // Each line is tried as one face against the later lines. On the first match, sp and
            // ep are projected onto the found centre line, keeping their positions along it. ls is
            // returned either way for FindWg's hook probes.
            for (int i = 0; i < ls.Count - 1; i++) {
                var ll = GetWall(ls[i], ls, i + 1, qw, sl, mp);
                if (!ll.HasValue) {
                    continue;
                }
                Line2d l = ll.Value;
                double p1 = l.Vector * (sp - l.Point);
                double p2 = l.Vector * (ep - l.Point);
                sp = l.Point + l.Vector * p1;
                ep = l.Point + l.Vector * p2;
                break;
            }
            return ls;
        }

        /// <summary>
        /// 创建墙体
        /// </summary>
        static void FeXiPoint(ref Point2d sp, ref Point2d ep, int qw, List<Entity> OS, Editor t) {
            // sp and ep are passed by ref, so the caller also receives the snapped ends and
            // measures its span positions from them.
            var lss = FindInWall(ref sp, ref ep, qw, t);
            WallGrap wall = new WallGrap(sp, ep, (uint)Width, Wall.Height);
            AddSteelLine(lss, wall);
            wall.NumString = GetHao();
            wall.LaGou = LaGou;
            OS.Add(wall);
        }

        static bool FeXiPoint2(Point2d p1, ref Point2d p2, ref Point2d p3, Point2d p4, int qw, List<Entity> OS, Editor t) {
            var lss = FindInWall(ref p1, ref p4, qw, t);
            WallGrap wall = new WallGrap(p1, p4, (uint)Width, Wall.Height);
            wall.NumString = GetHao();
            wall.LaGou = LaGou;
            // In 对向 mode FindWg returns -1 without probing, so the hooks are oriented without
            // regard to nearby lines. The mode is restored afterwards because Draw2 tests for U型
            // on the next pass.
            Wall.Fang = WallProperty_WanGou.对向;
            AddSteelLine(lss, wall);
            Wall.Fang = WallProperty_WanGou.U型;
            OS.Add(wall);

            // AddSteelLine adds the middle bar first when there are three bars, so indexes 1 and 2
            // select the outer and inner bars; with two bars they are 0 and 1.
            SteelLine sl1 = wall.SteelLineCount == 3 ? wall.PickSteelLine(1) : wall.PickSteelLine(0);
            SteelLine sl2 = wall.SteelLineCount == 3 ? wall.PickSteelLine(2) : wall.PickSteelLine(1);

            Vector2d n = (p4 - p1).Normal();
            int cc = Snow.Geometry.Reading(n);
            // Distances of p2, p3 and p4 along the p1→p4 axis. Example: [600, 2400, 3000]. Every
            // gap must be at least 50 or no span is produced.
            double[] LL = new double[]{
                n*(p2-p1),
                n*(p3-p1),
                n*(p4-p1)
            };
            if (LL[0] < 50 || LL[2] - LL[1] < 50 || LL[1] - LL[0] < 50) {
                return false;
            }
            // p2 and p3 are moved onto the axis and returned to the caller through ref.
            p2 = p1 + n * LL[0];
            p3 = p1 + n * LL[1];
            // Lap length from the DaJie expression, with d set to the larger diameter of the two
            // bars.
            int jj = (int)Exp.Eval(Wall.DaJie, false, "d", Math.Max(sl1.JBZJ.ZJ1, sl2.JBZJ.ZJ1));
            // Wall thickness minus twice BF2, floored at 100, is used as the leg length of the
            // SteelEnd_2 bends.
            qw -= Wall.BF2 * 2;
            if (qw < 100) {
                qw = 100;
            }
            // Bars are reshaped only when the span between points 2 and 3 is at least one lap
            // length.
            if (LL[1] - LL[0] >= jj) {
                sl1.StartPoint -= n * (Wall.BF - Wall.BF2);
                sl1.EndPoint += n * (Wall.BF - Wall.BF2);
                sl2.StartPoint -= n * (Wall.BF - Wall.BF2);
                sl2.EndPoint += n * (Wall.BF - Wall.BF2);
                // Rounds to a multiple of 50, rounding up only when the remainder exceeds 20.
                // Example: LL=[600,2400,3000], jj=400, BF2=25 gives 975; the remainder 25 exceeds
                // 20, so jj2 becomes 1000. A value of 960 would become 950.
                int jj2 = Math.Max((int)LL[0] + jj, (int)(LL[2] - LL[1]) + jj) - Wall.BF2;
                int jjx = jj2 % 50;
                jj2 -= jjx;
                if (jjx > 20) {
                    jj2 += 50;
                }
                // Only the left end gets the bend; cc picks the bend side. The right end is
                // cleared.
                sl1.LEnd = new SteelEnd_2(qw, -jj2, 90, cc == -1 ? true : false);
                sl1.REnd = null;
                sl1.EndPoint -= n * (jj2 - jj);
                var tp = sl2.StartPoint;
                // sl2 is reversed so its bent left end lies at the opposite wall end from sl1's.
                sl2.StartPoint = sl2.EndPoint;
                sl2.EndPoint = tp;
                sl2.LEnd = new SteelEnd_2(qw, -jj2, 90, cc == -1 ? false : true);
                sl2.REnd = null;
                sl2.EndPoint += n * (jj2 - jj);
            }
            return true;
        }

        /// <summary>
        ///添加钢筋铁线
        /// </summary>
        static void AddSteelLine(List<SegmentLine2d> sls, WallGrap wall) {
            // Entry 0 is the outer bar. With three entries, 1 is the middle bar and 2 the inner
            // one; otherwise 1 is the inner bar. With a single entry, inner and outer share entry
            // 0.
            SL_2JB_2ZJ_JJ[] jz = (WallList == null ? Wall.GetJbs() : WallList.GetJbs());
            if (jz == null || jz.Length == 0) {
                return;
            }
            var LL = wall.EPoint - wall.SPoint;
            Vector2d nor = LL.Normal();//基线方向
            Vector2d rotor = nor.Rotate90();//垂线方向
            int reading = Snow.Geometry.Reading(nor);

            // Half the wall thickness; this local shadows the Width property.
            double Width = wall.Width / 2.0;
            Point2d npt = wall.SPoint + nor * Wall.BF;
            Point2d ept = wall.EPoint - nor * Wall.BF;
            // Stirrup mode adds at most one stirrup, built from entry 0, and returns before any
            // longitudinal bars. It is placed rotor*(Width+350) off the wall, and skipped when the
            // wall is thinner than 100.
            if (Wall.Fang == WallProperty_WanGou.箍筋型) {
                npt = wall.SPoint + nor * Wall.BF2;
                ept = wall.EPoint - nor * Wall.BF2;
                if (wall.Width >= 100) {
                    var jz0 = jz[0];
                    GetSL(ref jz0);
                    var vec = rotor * (wall.Width + 350);
                    SteelLine sl = SteelLine.CreateStirrup(jz0, npt - vec, ept - vec, wall.Width - (uint)(Wall.BF2 * 2));
                    if (sl != null) {
                        wall.AddSteelLine(sl);
                    }
                }
                return;
            }
            // The outer bar starts 20 inside the face and is shifted out by dd afterwards. The
            // middle bar sits 2.3*dd to the other side of the axis.
            Point2d p1 = npt + rotor * (Width - 20);
            Point2d p2 = ept + rotor * (Width - 20);
            double dd = Wall.LOFF + 20;
            int jj = 0;
            if (jz.Length > 2) {
                var jz0 = jz[1];
                GetSL(ref jz0);
                SteelLine sl = new SteelLine(jz0, npt - rotor * dd * 2.3, ept - rotor * dd * 2.3, 0.5);
                sl.BZstring = "中" + sl.BZstring;
                // A lap joint is added only when the lap length exceeds 100; the same rule applies
                // to each bar below.
                jj = (int)Exp.Eval(Wall.DaJie, false, "d", jz0.ZJ1);
                sl.YuanCai = Wall.YuanCai;
                if (jj > 100) {
                    sl.JeTouJiShuan(JointType.auto, jj.ToString());
                }
                wall.AddSteelLine(sl);
            }
            var l = jz[0];
            GetSL(ref l);
            // Hook length comes from the bar diameter. FindWg probes a segment of that length
            // outward from each bar end, and the result times reading sets the bend direction.
            // Example: 150 with no hit and reading 1 gives +150, so the bend flag is true; a hit
            // gives -150 and the flag is false.
            int wg1 = Math.Abs(Wall.GetWg(l.ZJ1));
            int wg2 = wg1;
            if (wg1 > 0) {
                wg1 *= FindWg(sls, new SegmentLine2d(p1, p1 + rotor * wg1)) * reading;
            }
            if (wg2 > 0) {
                wg2 *= FindWg(sls, new SegmentLine2d(p2, p2 + rotor * wg2)) * reading;
            }
            SteelLine sl1 = new SteelLine(l, p1, p2, 0.5);
            if (Math.Abs(wg1) > 0) {
                sl1.LEnd = new SteelEnd_1(Math.Abs(wg1), 90, wg1 > 0, 0);
            }
            if (Math.Abs(wg2) > 0) {
                sl1.REnd = new SteelEnd_1(Math.Abs(wg2), 90, wg2 > 0, 0);
            }
            sl1.StartPoint += rotor * dd;
            sl1.EndPoint += rotor * dd;
            if (jz.Length > 1) {
                sl1.BZstring = "外" + sl1.BZstring;
            }
            jj = (int)Exp.Eval(Wall.DaJie, false, "d", l.ZJ1);
            sl1.YuanCai = Wall.YuanCai;
            if (jj > 100) {
                sl1.JeTouJiShuan(JointType.auto, jj.ToString());
            }
            wall.AddSteelLine(sl1);

            p1 = npt - rotor * (Width - 20);
            p2 = ept - rotor * (Width - 20);
            if (jz.Length > 1) {
                if (jz.Length > 2) {
                    l = jz[2];
                } else {
                    l = jz[1];
                }
            }
            GetSL(ref l);
            // The inner bar mirrors the outer one: probes run toward -rotor and the bend flags use
            // wg<0.
            wg1 = wg2 = Math.Abs(Wall.GetWg(l.ZJ1));
            if (wg1 > 0) {
                wg1 *= FindWg(sls, new SegmentLine2d(p1, p1 - rotor * wg1)) * reading;
            }
            if (wg2 > 0) {
                wg2 *= FindWg(sls, new SegmentLine2d(p2, p2 - rotor * wg2)) * reading;
            }
            SteelLine sl2 = new SteelLine(l, p1, p2, 0.5);
            if (Math.Abs(wg1) > 0) {
                sl2.LEnd = new SteelEnd_1(Math.Abs(wg1), 90, wg1 < 0, 0);
            }
            if (Math.Abs(wg2) > 0) {
                sl2.REnd = new SteelEnd_1(Math.Abs(wg2), 90, wg2 < 0, 0);
            }
            sl2.StartPoint -= rotor * dd;
            sl2.EndPoint -= rotor * dd;
            if (jz.Length > 1) {
                sl2.BZstring = "内" + sl2.BZstring;
            }
            jj = (int)Exp.Eval(Wall.DaJie, false, "d", l.ZJ1);
            sl2.YuanCai = Wall.YuanCai;
            if (jj > 100) {
                sl2.JeTouJiShuan(JointType.auto, jj.ToString());
            }
            wall.AddSteelLine(sl2);
            // Places the label from the inner bar's offset plus twice the text height.
            wall.name_Y = -rotor * (sl2.StartPoint - wall.SPoint) + wall.TextHeight * 2;
        }

        /// <summary>
        /// Returns 1 only when the probe segment touches none of the nearby lines and the mode is
        /// not 对向.
        /// </summary>
        static int FindWg(List<SegmentLine2d> sls, SegmentLine2d l) {
            if (Wall.Fang == WallProperty_WanGou.对向) {
                return -1;
            }
            if (sls == null) {
                return -1;
            }
            for (int i = 0; i < sls.Count; i++) {
                // Any positive isIntersect result counts as a hit.
                if (l.isIntersect(sls[i]) > 0) {
                    return -1;
                }
            }
            return 1;
        }

        /// <summary>
        /// 获取钢筋数量
        /// </summary>
        static void GetSL(ref SL_2JB_2ZJ_JJ jj) {
            // A preset count is kept. A spacing of 0 means a single bar; otherwise the count comes
            // from Height minus 100 and the spacing.
            if (jj.SL > 0) {
                return;
            }
            if (jj.JJ == 0) {
                jj.SL = 1;
                return;
            }
            int c = (int)Wall.Height - 100;
            jj.SL = (uint)UtilityB.GetSL(c, (int)jj.JJ, 0.3);
        }

        /// <summary>
        /// 取得找到的墙
        /// </summary>
        static Line2d? GetWall(SegmentLine2d l, List<SegmentLine2d> ls, int f, int qw, Line2d sl, Point2d MP) {
            // lp is the foot of MP on l, and JW is where the picked cross line meets the
            // perpendicular through lp. Offsets of later lines parallel to l (tolerance 10) are
            // measured from l, which is offset 0.
            Vector2d n = l.Vector().Normal();
            Vector2d n2 = n.Rotate90();
            Point2d lp = l.StartPoint + n * (n * (MP - l.StartPoint));
            Line2d jx = new Line2d(lp, n2);
            Point2d jd = jx.IntersectPoint(sl);
            double JW = n2 * (jd - lp);
            List<double> juls = new List<double>();
            juls.Add(0);
            for (int i = f; i < ls.Count; i++) {
                if (!l.isParallel(ls[i], 10)) {
                    continue;
                }
                juls.Add(n2 * (ls[i].StartPoint - lp));
            }
            var jjd = Overt.Distinct(juls, new Func<double, double, bool>((a, b) => {
                return Math.Abs(a - b) < 2;
            }));
            if (jjd == null || jjd.Count() < 2) {
                return null;
            }
            for (int j = 0; j < jjd.Count() - 1; j++) {
                for (int k = j + 1; k < jjd.Count(); k++) {
                    // A pair qualifies when its spacing equals qw within 2 and it straddles JW.
                    // Example: qw=240, offsets 0 and 240, JW=100 gives a centre line at offset 120
                    // running along l.
                    if (Math.Abs(Math.Abs(jjd[j] - jjd[k]) - qw) >= 2) {
                        continue;
                    }
                    if (jjd[j] >= JW && jjd[k] <= JW
                        || jjd[j] <= JW && jjd[k] >= JW) {
                        JW = jjd[j] + (jjd[k] - jjd[j]) / 2;
                        jx.Point = jx.Point + n2 * JW;
                        jx.Vector = n;
                        return jx;
                    }
                }
            }
            return null;
        }

        /// <summary>
        ///选择线段
        /// </summary>
        static List<SegmentLine2d> SeleLine(Editor t, Point2d sp, Point2d ep, int qw) {
            // Searches the box around the picked segment, widened by qw on both sides.
            Vector2d ss = ep - sp;
            var nor = ss.Normal();
            var nor2 = nor.Rotate90();
            Point2d[] ps = new Point2d[]{
                sp+nor2*qw,
                sp-nor2*qw,
                ep+nor2*qw,
                ep-nor2*qw
            };
            var minX = ps.Min(p => p.X);
            var minY = ps.Min(p => p.Y);
            var maxX = ps.Max(p => p.X);
            var maxY = ps.Max(p => p.Y);
            var es = t.FindEntityAll(new Point3d(minX, minY, 0), new Point3d(maxX, maxY, 0), false, e =>
                e is ISegment2D || e is IPolyline2D);
            if (es.Count == 0) {
                return null;
            }
            List<SegmentLine2d> ls = new List<SegmentLine2d>();
            Action<SegmentLine2d> add = ll => {
                Vector2d n = (ll.Vector()).Normal();
                // Keeps only lines within 45° of the picked direction (|cos| above 0.7071).
                if (Math.Abs(nor * n) <= 0.7071) {
                    return;
                }
                // sp and ep are projected onto the line, and it is kept only if that range
                // overlaps the line itself. Example: length 1000 with projections -200 and 500
                // gives LK=0, LP=500, so it is kept.
                double lp1 = n * (sp - ll.StartPoint);
                double lp2 = n * (ep - ll.StartPoint);
                if (lp1 > lp2) {
                    double lx = lp1;
                    lp1 = lp2;
                    lp2 = lx;
                }
                double LK = Math.Max(0, lp1);
                double LP = Math.Min(ll.Vector().Length(), lp2);
                if (LK >= LP) {
                    return;
                }
                ls.Add(ll);
            };
            for (int i = 0; i < es.Count; i++) {
                if (es[i] is ISegment2D) {
                    ISegment2D l = (ISegment2D)es[i];
                    add(new SegmentLine2d(l.Start, l.End));
                } else if (es[i] is IPolyline2D) {
                    IPolyline2D l = (IPolyline2D)es[i];
                    // Polylines are split into segments, with the closing segment added when
                    // Colsed is set.
                    for (int j = 1; j < l.Count; j++) {
                        add(new SegmentLine2d(l[j - 1], l[j]));
                    }
                    if (l.Colsed) {
                        add(new SegmentLine2d(l[l.Count - 1], l[0]));
                    }
                }
            }
            // Null, rather than an empty list, signals that no usable lines were found.
            if (ls.Count == 0) {
                return null;
            }
            return ls;
        }
    }
}
