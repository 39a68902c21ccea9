/*
 * Builds the two crossing top-reinforcement bars of a slab from the drawing entities a user
 * selects. Draw runs Draw2 in a loop, and each pass prompts for a selection and hands it to FenXi.
 * FenXi splits the long segments into two perpendicular families and calls FenXi2 on each family
 * to get its outer lines, edge widths, bar position and count. FenXi5 and FenXi6 may replace the
 * default specs from ZJ1/ZJ2 with spec text found in the selection, and FenXi then creates two
 * SteelLine entities. Draw must run first because it sets the shared ZJ1 and ZJ2 that FenXi reads.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

using Snow;

using Grand;

using BaseLib;

using JB_2ZJ_JJ = BaseLib.JB_2ZJ_JJ;

namespace BaseUnit
{
    internal static class PingBanShangXiangGaiJinTool
    {
        #region 设定
        /// <summary>
        /// Default specs for the X and Y bars. Draw sets both to PinBanJinControl.GSpec, and FenXi
        /// copies them into locals so that text overrides apply only to the current pass.
        /// </summary>
        internal static JB_2ZJ_JJ ZJ1;
        internal static JB_2ZJ_JJ ZJ2;
        #endregion
        #region 接口
        public static void SetValue(板属性 st, Func<string> f)
        {

        }
        /// <summary>
        /// Returns at once when the spec's ZJ1 is 0. Otherwise it keeps prompting until Draw2
        /// reports a prompt that was not OK.
        /// </summary>
        public static void Draw(Editor t)
        {
            ZJ1 = PinBanJinControl.GSpec;
            ZJ2 = ZJ1;
            if (ZJ1.ZJ1 == 0)
            {
                return;
            }
            while (Draw2(t)) ;
        }
        #endregion
        #region 主函数
        /// <summary>
        /// Returns false only when the selection prompt fails, which ends Draw's loop. A selection
        /// that yields no bars still returns true, so the user is asked again. The new entities are
        /// added inside one StartRecord/EndRecord pair.
        /// </summary>
        static bool Draw2(Editor t)
        {
            var x1 = t.SelectEntityS("选择对象", null);
            if (x1.Status != PromptStatus.OK)
            {
                return false;
            }
            var x2 = new List<Entity>();
            FenXi(x1.Value, x2);
            if (x2.Count == 0)
            {
                return true;
            }
            t.StartRecord();
            t.AddEntitys(x2);
            t.EndRecord();
            return true;
        }
        /// <summary>
        /// 分析
        /// </summary>
        /// <param name="ES"></param>
        /// <param name="OS"></param>
        static void FenXi(Entity[] ES, List<Entity> OS)
        {
            #region 获取数据
            // Each tuple holds a segment's start point, its unit direction from start to end, a
            // position across the slab (0 until measured) and the source entity.
            var LS = new List<Tuple<Point2d, Vector2d, double, Entity>>();
            var Ts = new List<Utext>();
            var PolylineS = new List<Entity>();
            foreach (var item in ES)
            {
                if (item is ISegment2D)
                {
                    var L = (ISegment2D)item;
                    var p1 = L.Start;
                    var p2 = L.End;
                    var v = L.Start - L.End;
                    // A squared length above 40000 keeps only segments longer than 200 units, so
                    // shorter segments take no part.
                    if (v.LengthSqrd() > 40000)
                    {
                        LS.Add(new Tuple<Point2d, Vector2d, double, Entity>(p1, (p2 - p1).Normal(), 0, item));
                    }
                }
                else if (item is IPolyline2D)
                {
                    PolylineS.Add(item);
                }
                else if (item is IText)
                {
                    var tt = new Utext((IText)item);
                    // Type is above 0 only when a spec was extracted from the text, so other
                    // labels are dropped here.
                    if (tt.Type > 0)
                        Ts.Add(tt);
                }
            }
            // Fewer than four long segments cannot give two lines in each direction, so nothing is
            // built.
            if (LS.Count < 4)
            {
                return;
            }
            var xyV = LS[0];
            // The first kept segment sets the X axis, scaled by the result of Geometry.Reading. YV
            // is that axis turned 90 degrees.
            Vector2d XV = xyV.Item2 * (double)Geometry.Reading(xyV.Item2);
            Vector2d YV = XV.Rotate90();
            // If that first segment lies within about 2.6 degrees of vertical (|cos| at least
            // 0.999), the axes fall back to world X and Y.
            if (Math.Abs(new Vector2d(0, 1) * XV) >= 0.999)
            {
                XV = new Vector2d(1, 0);
                YV = new Vector2d(0, 1);
            }
            YV *= (double)Geometry.Reading(YV);
            // Collects the segments that are parallel or antiparallel to XV.
            List<Tuple<Point2d, Vector2d, double, Entity>> X1LS = UtilityB.WhereAndRemove(LS, e => Math.Abs(e.Item2 * XV) >= 0.999);
            if (X1LS.Count < 2)
            {
                return;
            }
            // Every X-family line is intersected with one line through the first segment's start
            // point running along YV, so their Item3 offsets share one origin.
            Line2d measureLine = new Line2d();
            measureLine.Point = xyV.Item1;
            measureLine.Vector = YV;
            for (int i = 0; i < X1LS.Count; i++)
            {
                xyV = X1LS[i];
                Point2d p = measureLine.IntersectPoint(new Line2d() { Point = xyV.Item1, Vector = xyV.Item2 });
                // This projection gives a signed offset. For example, a line that crosses 300
                // units along YV from the base point gets 300.
                double x = measureLine.Vector * (p - measureLine.Point);
                X1LS[i] = new Tuple<Point2d, Vector2d, double, Entity>(xyV.Item1, xyV.Item2, x, xyV.Item4);
            }
            X1LS = X1LS.OrderBy((ks) => { return ks.Item3; }).ToList();
            // After sorting, a line less than 10 units past the last kept line counts as a
            // duplicate and is dropped. Because i-- re-checks the same index, offsets 0, 5, 12
            // keep 0 and 12.
            for (int i = 1; i < X1LS.Count; i++)
            {
                if (X1LS[i].Item3 - X1LS[i - 1].Item3 < 10)
                {
                    X1LS.RemoveAt(i--);
                }
            }
            if (X1LS.Count < 2)
            {
                return;
            }
            // The Y family repeats the same steps, measured along XV. No segment can be within 2.6
            // degrees of both perpendicular axes, so each segment falls into at most one family.
            List<Tuple<Point2d, Vector2d, double, Entity>> Y1LS = UtilityB.WhereAndRemove(LS, e => Math.Abs(e.Item2 * YV) >= 0.999);
            if (Y1LS.Count < 2)
            {
                return;
            }
            measureLine.Vector = XV;
            for (int i = 0; i < Y1LS.Count; i++)
            {
                xyV = Y1LS[i];
                Point2d p = measureLine.IntersectPoint(new Line2d() { Point = xyV.Item1, Vector = xyV.Item2 });
                double y = measureLine.Vector * (p - measureLine.Point);
                Y1LS[i] = new Tuple<Point2d, Vector2d, double, Entity>(xyV.Item1, xyV.Item2, y, xyV.Item4);
            }
            Y1LS = Y1LS.OrderBy((ks) => { return ks.Item3; }).ToList();
            for (int i = 1; i < Y1LS.Count; i++)
            {
                if (Y1LS[i].Item3 - Y1LS[i - 1].Item3 < 10)
                {
                    Y1LS.RemoveAt(i--);
                }
            }
            if (Y1LS.Count < 2)
            {
                return;
            }
            #region 规格
            // Starts from the default specs, which FenXi5 may replace from spec text in the
            // selection.
            JB_2ZJ_JJ SpecX = ZJ1;
            JB_2ZJ_JJ SpecY = ZJ2;
            FenXi5(Ts, PolylineS, XV, YV, ref SpecX, ref SpecY);
            #endregion
            #endregion
            #region 计算钢筋长度

            double XW1 = 0, XW2 = 0, YW1 = 0, YW2 = 0;
            double powXW1 = 0, powYW1 = 0;

            Line2d BoundaryX1 = new Line2d(), BoundaryX2 = new Line2d(), BoundaryY1 = new Line2d(), BoundaryY2 = new Line2d();
            Int32 NumberX1 = 0, NumberY1 = 0;
            // X-parallel lines give the boundaries and widths across Y, together with the X bar's
            // offset and count. Y-parallel lines give the mirror set. Each call receives its
            // spec's JJ.
            FenXi2(X1LS, ref BoundaryY1, ref BoundaryY2, ref YW1, ref YW2, ref powXW1, ref NumberX1, (int)SpecX.JJ);
            FenXi2(Y1LS, ref BoundaryX1, ref BoundaryX2, ref XW1, ref XW2, ref powYW1, ref NumberY1, (int)SpecY.JJ);

            // Y1 to Y2 runs along the first X line between the outermost Y lines and becomes the X
            // bar. X1 to X2 runs along the first Y line between the outermost X lines and becomes
            // the Y bar.
            Point2d Y1 = BoundaryX1.IntersectPoint(BoundaryY1);

            Point2d Y2 = BoundaryX2.IntersectPoint(BoundaryY1);

            Point2d X1 = Y1;

            Point2d X2 = BoundaryX1.IntersectPoint(BoundaryY2);

            // Each bar is then moved off its boundary line by the position FenXi2 computed for it.
            Y1 += YV * powXW1;
            Y2 += YV * powXW1;
            X1 += XV * powYW1;
            X2 += XV * powYW1;
            // CWg and BWg are expressions in d, evaluated with each spec's ZJ1. On any side whose
            // edge width is 0, meaning FenXi2 found no paired line there, the CWg result replaces
            // the BWg end length.
            int mid1 = (int)Exp.Eval(PinBanJinControl.CWg, false, "d", SpecX.ZJ1);
            int mid2 = (int)Exp.Eval(PinBanJinControl.CWg, false, "d", SpecY.ZJ1);
            int eds1 = (int)Exp.Eval(PinBanJinControl.BWg, false, "d", SpecX.ZJ1);
            int eds2 = (int)Exp.Eval(PinBanJinControl.BWg, false, "d", SpecY.ZJ1);
            int eds10 = eds1; int eds20 = eds2;
            if (XW1 == 0)
            {
                eds1 = mid1;
            }
            if (XW2 == 0)
            {
                eds10 = mid1;
            }
            if (YW1 == 0)
            {
                eds2 = mid2;
            }
            if (YW2 == 0)
            {
                eds20 = mid2;
            }
            // The ends are then pulled inward: by 25 on a side with no edge width, and by
            // PinBanJinControl.Bao on a side that has one.
            XW1 = XW1 == 0 ? 25 : PinBanJinControl.Bao;
            XW2 = XW2 == 0 ? 25 : PinBanJinControl.Bao;
            YW1 = YW1 == 0 ? 25 : PinBanJinControl.Bao;
            YW2 = YW2 == 0 ? 25 : PinBanJinControl.Bao;

            Y1 += XV * XW1;
            Y2 -= XV * XW2;
            X1 += YV * YW1;
            X2 -= YV * YW2;

            Point2d yEnd = Y2;
            Vector2d xDir = XV;
            int yStep = 2;
            // The end point is moved back along the bar by the value 板属性.取整 returns for step 2 and
            // the current length.
            Y2 = yEnd - xDir * 板属性.取整(yStep, (Y2 - Y1).Length());

            Point2d xEnd = X2;
            Vector2d yDir = YV;
            int xStep = 2;
            X2 = xEnd - yDir * 板属性.取整(xStep, (X2 - X1).Length());

            // The label puts FenXi2's bar count in front of the spec text, and the note shows JJ
            // after an @.
            var LL1 = new SteelLine(new SL_2JB_2ZJ(NumberX1 + SpecX.ToString()), Y1, Y2, 0.3);
            var LL2 = new SteelLine(new SL_2JB_2ZJ(NumberY1 + SpecY.ToString()), X1, X2, 0.3);
            LL1.BZstring = "@" + SpecX.JJ;
            LL2.BZstring = "@" + SpecY.JJ;
            LL1.NumString = LL2.NumString = PinBanJinControl.CurrentForm.GetHao2();
            LL1.Layer = LL2.Layer = "平板盖筋";
            LL1.TextHeight1 = LL1.TextHeight2 = LL1.TextHeight3 = LL2.TextHeight1 = LL2.TextHeight2 = LL2.TextHeight3 = PinBanJinControl.TextH;
            // An end length of 20 or less gets no end piece. A longer one becomes a 90-degree end
            // of that length.
            if (eds1 > 20)
            {
                LL1.LEnd = new SteelEnd_1(eds1, 90, false, 0);
            }
            if (eds10 > 20)
            {
                LL1.REnd = new SteelEnd_1(eds10, 90, false, 0);
            }
            if (eds2 > 20)
            {
                LL2.LEnd = new SteelEnd_1(eds2, 90, false, 0);
            }
            if (eds20 > 20)
            {
                LL2.REnd = new SteelEnd_1(eds20, 90, false, 0);
            }
            LL1.YuanCai = LL2.YuanCai = PinBanJinControl.Yuan;
            // Lap joints are set with LLae as the last step, after the ends and YuanCai are in
            // place.
            LL1.JeTouJiShuan(JointType.搭接, PinBanJinControl.LLae);
            LL2.JeTouJiShuan(JointType.搭接, PinBanJinControl.LLae);
            OS.Add(LL1);
            OS.Add(LL2);
            #endregion


        }
        /// <summary>
        /// 解析
        /// </summary>
        /// <param name="LS"></param>
        /// <param name="sL"></param>
        /// <param name="eL"></param>
        /// <param name="sW"></param>
        /// <param name="eW"></param>
        /// <param name="Pt"></param>
        /// <param name="SL"></param>
        /// <param name="jj"></param>
        static void FenXi2(List<Tuple<Point2d, Vector2d, double, Entity>> LS, ref Line2d sL, ref Line2d eL, ref double sW, ref double eW, ref double Pt, ref int SL, int jj)
        {
            // Expects LS to be sorted by offset and to hold at least two lines. The first and last
            // lines become the boundaries. A small gap at either end marks a pair and is stored as
            // an edge width. The larger gaps are spans, and SL adds up GetSL over them. Pt is the
            // bar's distance from the first line.
            sL.Point = LS[0].Item1;
            sL.Vector = LS[0].Item2;
            eL.Point = LS[LS.Count - 1].Item1;
            eL.Vector = LS[LS.Count - 1].Item2;
            //连接
            int Cwg1 = Math.Abs((int)Exp.Eval(PinBanJinControl.StartD, false, "j", jj)) * 2;
            if (LS.Count > 2)
            {
                // With an even count, both ends are pairs. Offsets 0, 200, 2200, 2400 give sW 200,
                // eW 200, Pt 0.7 × 2000 = 1400 and one span of 2000.
                if (LS.Count % 2 == 0)
                {
                    sW = Math.Abs(LS[1].Item3 - LS[0].Item3);
                    eW = Math.Abs(LS[LS.Count - 1].Item3 - LS[LS.Count - 2].Item3);
                    if (LS.Count > 4)
                    {
                        // With more than four lines, Pt reaches from the second line to the middle
                        // of the last span. Offsets 0, 200, 2200, 2400, 4400, 4600 give 2400 − 200
                        // + 1000 = 3200.
                        Pt = LS[LS.Count - 3].Item3 - LS[1].Item3 + (LS[LS.Count - 2].Item3 - LS[LS.Count - 3].Item3) * 0.5;
                    }
                    else
                    {
                        Pt = (LS[2].Item3 - LS[1].Item3) * 0.7;
                    }
                    for (int i = 1; i < LS.Count - 2; i += 2)
                    {
                        SL += UtilityB.GetSL((int)(LS[i + 1].Item3 - LS[i].Item3) - Cwg1, jj, 0.3);
                    }
                }
                else if (Math.Abs(LS[1].Item3 - LS[0].Item3) >= Math.Abs(LS[2].Item3 - LS[1].Item3))
                {
                    // With an odd count and a first gap no smaller than the second, only the end
                    // is a pair, so sW keeps its incoming value. Offsets 0, 2000, 2200 give eW
                    // 200, Pt 1400 and a span of 2000.
                    eW = Math.Abs(LS[LS.Count - 1].Item3 - LS[LS.Count - 2].Item3);
                    if (LS.Count > 3)
                    {
                        Pt = LS[LS.Count - 3].Item3 - LS[0].Item3 + (LS[LS.Count - 2].Item3 - LS[LS.Count - 3].Item3) * 0.5;
                    }
                    else
                    {
                        Pt = (LS[1].Item3 - LS[0].Item3) * 0.7;
                    }
                    for (int i = 0; i < LS.Count - 2; i += 2)
                    {
                        SL += UtilityB.GetSL((int)(LS[i + 1].Item3 - LS[i].Item3) - Cwg1, jj, 0.3);
                    }
                }
                else
                {
                    // Otherwise only the start is a pair. Offsets 0, 200, 2200 give sW 200, Pt 0.7
                    // × 2000 = 1400, and the spans start at index 1.
                    sW = Math.Abs(LS[1].Item3 - LS[0].Item3);
                    if (LS.Count > 3)
                    {
                        Pt = (LS[2].Item3 - LS[1].Item3) * 0.5;
                    }
                    else
                    {
                        Pt = (LS[2].Item3 - LS[1].Item3) * 0.7;
                    }
                    for (int i = 1; i < LS.Count - 1; i += 2)
                    {
                        SL += UtilityB.GetSL((int)(LS[i + 1].Item3 - LS[i].Item3) - Cwg1, jj, 0.3);
                    }
                }
            }
            else
            {
                // With two lines there are no edge widths. The single span covers the whole gap,
                // and Pt sits at 70% of it.
                Pt = (LS[1].Item3 - LS[0].Item3) * 0.7;
                SL = UtilityB.GetSL((int)(LS[1].Item3 - LS[0].Item3) - Cwg1, jj, 0.3);
            }
        }
        /// <summary>
        /// 解析文字
        /// </summary>
        /// <param name="ts"></param>
        /// <param name="PolylineS"></param>
        /// <param name="xV"></param>
        /// <param name="yV"></param>
        /// <param name="xJ"></param>
        /// <param name="yJ"></param>
        static void FenXi5(List<Utext> ts, List<Entity> PolylineS, Vector2d xV, Vector2d yV, ref JB_2ZJ_JJ xJ, ref JB_2ZJ_JJ yJ)
        {
            #region  分析文字
            // Texts that FenXi6 can place through an X/Y letter or a double spec are handled
            // first, and their entities are appended to PolylineS. The remaining texts are placed
            // by layout.
            if (ts.Count == 0)
            {
                return;
            }
            Boolean isX = false;
            Boolean isY = false;
            var ss = new List<Utext>();
            for (int i = 0; i < ts.Count; i++)
            {
                if (FenXi6(ts[i].Text, ref xJ, ref yJ, ref isX, ref isY))
                {
                    PolylineS.Add(ts[i].E);
                    // Once both axes are set, no further text is examined.
                    if (isX && isY) { return; }
                    continue;
                }
                ss.Add(ts[i]);
            }
            // For exactly two leftover texts whose Angle values differ by less than 4, position
            // decides. If they sit on one row (within 10 along yV), the one earlier along xV is X.
            // Otherwise the one further along yV is X.
            if (ss.Count == 2)
            {
                if (Math.Abs(ss[0].Angle - ss[1].Angle) < 4)
                {
                    Double d = yV * (ss[1].Point - ss[0].Point);
                    if (Math.Abs(d) < 10)
                    {
                        d = xV * (ss[1].Point - ss[0].Point);
                        if (d < 0)
                        {
                            xJ = (JB_2ZJ_JJ)ss[1].Text;
                            yJ = (JB_2ZJ_JJ)ss[0].Text;
                        }
                        else
                        {
                            xJ = (JB_2ZJ_JJ)ss[0].Text;
                            yJ = (JB_2ZJ_JJ)ss[1].Text;
                        }
                    }
                    else if (d > 0)
                    {
                        xJ = (JB_2ZJ_JJ)ss[1].Text;
                        yJ = (JB_2ZJ_JJ)ss[0].Text;
                    }
                    else
                    {
                        xJ = (JB_2ZJ_JJ)ss[0].Text;
                        yJ = (JB_2ZJ_JJ)ss[1].Text;
                    }
                    PolylineS.Add(ss[0].E);
                    PolylineS.Add(ss[1].E);
                    return;
                }
                // For texts at different angles, a text whose angle vector lies within about 2.6
                // degrees of xV sets X, and one near yV sets Y, unless a lettered text already set
                // that axis.
                for (int i = 0; i < 2; i++)
                {
                    Vector2d vv = new Vector2d(Math.Cos(ss[i].Angle), Math.Sin(ss[i].Angle));
                    if (Math.Abs(vv * xV) > 0.999 && !isX)
                    {
                        xJ = new JB_2ZJ_JJ(ss[i].Text);
                        PolylineS.Add(ss[i].E);
                        isX = true;
                    }
                    else if (Math.Abs(vv * yV) > 0.999 && !isY)
                    {
                        yJ = (JB_2ZJ_JJ)ss[i].Text;
                        PolylineS.Add(ss[i].E);
                        isY = true;
                    }
                }
                return;
            }
            // A single leftover text is placed the same way. With three or more leftover texts,
            // nothing is assigned.
            if (ss.Count == 1)
            {
                Vector2d vv = new Vector2d(Math.Cos(ss[0].Angle), Math.Sin(ss[0].Angle));
                if (Math.Abs(vv * xV) > 0.999 && !isX)
                {
                    xJ = (JB_2ZJ_JJ)ss[0].Text;
                    PolylineS.Add(ss[0].E);
                    isX = true;
                }
                else if (Math.Abs(vv * yV) > 0.999 && !isY)
                {
                    yJ = (JB_2ZJ_JJ)ss[0].Text;
                    PolylineS.Add(ss[0].E);
                    isY = true;
                }
                return;
            }
            #endregion
        }
        /// <summary>
        /// 解析文字
        /// </summary>
        /// <param name="t"></param>
        /// <param name="xJ"></param>
        /// <param name="yJ"></param>
        /// <param name="isX"></param>
        /// <param name="isY"></param>
        static bool FenXi6(string t, ref JB_2ZJ_JJ xJ, ref JB_2ZJ_JJ yJ, ref bool isX, ref bool isY)
        {
            // Extract works on t by reference, so the second call works on what the first call
            // left, and the letter test below sees only the remaining text.
            var A1 = JB_2ZJ_JJ.Extract(ref t, true);
            var A2 = JB_2ZJ_JJ.Extract(ref t, false);
            // When one text holds two specs, the first goes to X and the second to Y.
            if (A1 != null && A2 != null)
            {
                xJ = A1.Value;
                yJ = A2.Value;
                isX = isY = true;
            }
            else if (A2 == null)
            {
                // For a single spec, an X or Y letter of either case in the remaining text picks
                // the axis, and both letters set both axes. With no letter the method returns
                // false, so FenXi5 treats the text as a leftover.
                var xx = t.Contains("X") || t.Contains("x");
                var yy = t.Contains("Y") || t.Contains("y");
                if (xx && yy)
                {
                    xJ = yJ = A1.Value; isX = isY = true;
                }
                else if (xx)
                {
                    xJ = A1.Value; isX = true;
                }
                else if (yy)
                {
                    yJ = A1.Value; isY = true;
                }
                else
                {
                    return false;
                }
            }
            return true;
        }
        #endregion
        #region 自定义类
        /// <summary>
        /// Holds a text entity's angle, 2D insertion point and text after JB.Replace. Type is 0
        /// when no spec is extracted, in which case Text is trimmed. It is 1 for one spec, and 2
        /// when a second spec is found in what the first extraction left.
        /// </summary>
        class Utext
        {
            public Utext()
            {
            }
            public Utext(IText t)
            {
                E = (Entity)t;
                Angle = t.Angle;
                Point = t.Point.To2d();
                var tt = JB.Replace(t.Text, true);
                var tt1 = tt;
                var a1 = JB_2ZJ_JJ.Extract(ref tt1, true);
                if (a1 == null)
                {
                    Text = tt.Trim();
                    return;
                }
                Type = 1;
                Text = tt;
                var a2 = JB_2ZJ_JJ.Extract(ref tt1, false);
                if (a2 != null)
                {
                    Type = 2;
                }
            }
            public Entity E;
            public int Type;
            public string Text;
            public double Angle;
            public Point2d Point;
            public double D;
        }
        #endregion

    }
}
