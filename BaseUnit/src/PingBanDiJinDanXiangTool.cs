/*
 * Lays out slab bottom reinforcement between supports that the user picks. Draw repeatedly asks
 * for entities plus a start and end point and hands them to FenXi. FenXi sorts the picks into long
 * straight segments, polylines and label texts, keeps the segments parallel to the first one,
 * orders them by offset across it, and builds one SpecialLine. FenXi2 chooses the two bounding
 * supports and the outer gaps. FenXi3 and FenXi4 turn those gaps through the Lae expression, and
 * FenXi5 takes the bar spec from the first label. The static ZJ1 supplies the default spec and
 * gates Draw.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Snow;
using Grand;
using BaseLib;

namespace BaseUnit
{
    internal static class PingBanDiJinDanXiangTool
    {
        /// <summary>
        /// Default bar spec. Draw does nothing while its ZJ1 member is 0, and FenXi starts from a
        /// copy of it that a picked label text can replace.
        /// </summary>
        internal static Grand.JB_2ZJ_JJ ZJ1;

        public static void SetValue(板属性 st, Func<string> f)
        {

        }


        public static void Draw(Editor t)
        {
            if (ZJ1.ZJ1 == 0)
            {
                return;
            }

            // Repeats until any prompt is cancelled or a pick produces no bar, and each pass is
            // one undoable record.
            while (true)
            {
                PromptEntitySResult b = t.SelectEntityS("选择支座", null);
                if (b.Status != PromptStatus.OK) { return; }

                PromptPointResult pp = t.GetPoint("指定布置起点");
                if (pp.Status != PromptStatus.OK) { return; }

                PromptPointResult rp = t.GetPoint("指定布置终点", pp.Value);
                if (rp.Status != PromptStatus.OK) { return; }


                List<Entity> OS = new List<Entity>();
                List<Entity> PolylineS = new List<Entity>();
                FenXi(b.Value, OS, PolylineS, pp.Value.To2d(), rp.Value.To2d());
                // An empty result means fewer than two usable parallel supports or a span under
                // 100, and that also ends the loop.
                if (OS.Count == 0) { return; }

                t.StartRecord();
                // Picked polylines, and the label text when DelText is set, are removed in the
                // same record that adds the new bar.
                t.Remove(PolylineS);
                t.AddEntitys(OS);
                t.EndRecord();
            }
        }

        /// <summary>
        /// 铺钢筋
        /// </summary>
        static void FenXi(Entity[] EntityS, List<Entity> OS, List<Entity> PolylineS, Point2d SP, Point2d EP)
        {
            List<Tuple<Point2d, Vector2d, double, Entity>> LS =
                new List<Tuple<Point2d, Vector2d, double, Entity>>();
            List<Tuple<double, Point2d, string, Entity>> ts =
                new List<Tuple<double, Point2d, string, Entity>>();

            foreach (var entity in EntityS)
            {
                if (entity is ISegment2D)
                {
                    ISegment2D pline = (ISegment2D)entity;
                    Point2d s = pline.Start;
                    Point2d e = pline.End;

                    Vector2d v = pline.Start - pline.End;
                    // Segments of length 200 or less (squared length 40000) are not treated as
                    // supports.
                    if (v.LengthSqrd() <= 40000) { continue; }
                    // Item3 is a placeholder offset that is filled in later, and Item2 is the
                    // start-to-end direction from Normal().
                    LS.Add(new Tuple<Point2d, Vector2d, double, Entity>(s, (e - s).Normal(), 0, entity));

                }
                else if (entity is IPolyline2D)
                {
                    PolylineS.Add(entity);
                }
                else if (entity is IText)
                {
                    IText text = (IText)entity;
                    string ss = JB.Replace(text.Text, true);
                    if (BaseLib.JB_2ZJ_JJ.isJB_2ZJ_JJ(ss))
                    {
                        ts.Add(new Tuple<double, Point2d, string, Entity>(
                            text.Angle, text.Point.To2d(), ss, entity));
                    }
                }
            }

            if (LS.Count < 2)
            {
                return;
            }

            Tuple<Point2d, Vector2d, double, Entity> t = LS[0];
            Vector2d v1 = t.Item2.Rotate90();
            v1 *= Geometry.Reading(v1);
            // k is the span measured along the first support's direction, and EP is moved onto
            // that line through SP. For example, picks (0,0) to (1000,50) with direction (1,0)
            // give k=1000 and EP=(1000,0).
            double k = t.Item2 * (EP - SP);
            if (Math.Abs(k) < 100) { return; }
            EP = SP + t.Item2 * k;

            List<Tuple<Point2d, Vector2d, double, Entity>> ls1 =
                LS.WhereAndRemove(e => Math.Abs(e.Item2 * t.Item2) >= 0.999);
            if (ls1.Count < 2) { return; }

            Line2d l1 = new Line2d { Point = t.Item1, Vector = v1 };
            for (int i = 0; i < ls1.Count; i++)
            {
                t = ls1[i];
                // Each support's offset is measured along v1 from the first support's start, at
                // the point where its line crosses l1.
                Point2d p = l1.IntersectPoint(new Line2d { Point = t.Item1, Vector = t.Item2 });
                double d1 = l1.Vector * (p - l1.Point);
                ls1[i] = new Tuple<Point2d, Vector2d, double, Entity>(t.Item1, t.Item2, d1, t.Item4);
            }
            ls1 = ls1.OrderBy(ks => ks.Item3).ToList();
            // After sorting, a support less than 10 past the previous kept one is dropped, and i--
            // rechecks the same index. For example, offsets 0, 5, 12 keep 0 and 12.
            for (int i = 1; i < ls1.Count; i++)
            {
                if (ls1[i].Item3 - ls1[i - 1].Item3 < 10)
                {
                    ls1.RemoveAt(i--);
                }
            }
            if (ls1.Count < 2) { return; }

            //钢筋线
            Grand.JB_2ZJ_JJ xJ = ZJ1;
            FenXi5(ts, PolylineS, ref xJ);


            double lw = 0;
            double rw = 0;
            Line2d sL = new Line2d();
            Line2d eL = new Line2d();
            FenXi2(ls1, ref sL, ref eL, ref lw, ref rw);

            string FangXiang = PinBanJinControl.Lae;
            // Both gaps pass through FenXi3 with the Lae expression and are then truncated to int
            // for the bar.
            FenXi4(FangXiang, ref lw, ref rw);

            SpecialLine pine = new SpecialLine(new BaseLib.JB_2ZJ_JJ(xJ.ToString()), sL, eL, SP, EP);
            pine.LinVal = (int)lw;
            pine.RinVal = (int)rw;
            pine.NumString = PinBanJinControl.CurrentForm.GetHao();

            pine.Layer = "平板底筋";
            
            pine.TextHeight1 = pine.TextHeight2 = pine.TextHeight3 = PinBanJinControl.TextH;
            // QbLong is the absolute value of the StartD expression evaluated with j bound to
            // xJ.JJ.
            pine.QbLong = Math.Abs((int)Grand.Exp.Eval(PinBanJinControl.StartD, false, new object[] { "j", xJ.JJ }));

            OS.Add(pine);
        }

        /// <summary>
        /// 计算伸出长度
        /// </summary>
        static void FenXi2(List<Tuple<Point2d, Vector2d, double, Entity>> LS, ref Line2d sL, ref Line2d eL, ref double sW, ref double eW)
        {
            // sL and eL are the supports the bar spans between, and sW and eW are the gaps to the
            // next support outward. The gaps keep the caller's value when no outer support is
            // used.
            if (LS.Count > 2)
            {
                // Even count: the bar spans from the second support to the second-to-last. For
                // example, offsets 0, 200, 4000, 4200 give sW=200 and eW=200.
                if (LS.Count % 2 == 0)
                {
                    //偶数， 满铺
                    sL.Point = LS[1].Item1;
                    sL.Vector = LS[1].Item2;
                    eL.Point = LS[LS.Count - 2].Item1;
                    eL.Vector = LS[LS.Count - 2].Item2;
                    sW = Math.Abs(LS[1].Item3 - LS[0].Item3);
                    eW = Math.Abs(LS[LS.Count - 1].Item3 - LS[LS.Count - 2].Item3);
                }
                else
                {
                    //奇数，先与尾支座比较，若距离相近，则隔支座一铺，若远则满铺
                    if (Math.Abs(LS[1].Item3 - LS[0].Item3) >= Math.Abs(LS[2].Item3 - LS[1].Item3))
                    {
                        sL.Point = LS[0].Item1;
                        sL.Vector = LS[0].Item2;
                        eL.Point = LS[LS.Count - 2].Item1;
                        eL.Vector = LS[LS.Count - 2].Item2;
                        eW = Math.Abs(LS[LS.Count - 1].Item3 - LS[LS.Count - 2].Item3);
                    }
                    else
                    {
                        sL.Point = LS[1].Item1;
                        sL.Vector = LS[1].Item2;
                        eL.Point = LS[LS.Count - 1].Item1;
                        eL.Vector = LS[LS.Count - 1].Item2;
                        sW = Math.Abs(LS[1].Item3 - LS[0].Item3);
                    }
                }
            }
            else
            {
                // Exactly two supports: the bar spans between them with no outer gap.
                sL.Point = LS[0].Item1;
                sL.Vector = LS[0].Item2;
                eL.Point = LS[1].Item1;
                eL.Vector = LS[1].Item2;
            }
        }

        /// <summary>
        /// 方向控制处理
        /// </summary>
        static void FenXi3(string v, ref double W)
        {
            // Gaps under 20, including the 0 left when there is no outer support, become -25.
            // Otherwise a blank expression gives 0, and any other expression is evaluated with w
            // bound to the gap.
            if (W < 20)
            {
                W = -25;
            }
            else
            {
                if (string.IsNullOrWhiteSpace(v)) { W = 0; return; }
                W = Grand.Exp.Eval(v, false, new object[] { "w", W });
            }
        }

        static void FenXi4(string v, ref double sW, ref double eW)
        {
            FenXi3(v, ref sW);
            FenXi3(v, ref eW);
        }

        static void FenXi5(
            List<Tuple<double, Point2d, string, Entity>> ts, List<Entity> PolylineS,
            ref Grand.JB_2ZJ_JJ xJ)
        {
            //钢筋线
            for (int i = 0; i < ts.Count; i++)
            {
                // Only the first matching text is used, and xJ stays at ZJ1 if none matches. With
                // DelText set, the text is queued in PolylineS so Draw erases it.
                if (BaseLib.JB_2ZJ_JJ.isJB_2ZJ_JJ(ts[i].Item3))
                {
                    xJ = new Grand.JB_2ZJ_JJ(ts[i].Item3);
                    if (PinBanJinControl.DelText)
                    {
                        PolylineS.Add(ts[i].Item4);
                    }
                    return;
                }
            }
            
        }
    }
}
