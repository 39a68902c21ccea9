/*
 * Turns a selection of drawing entities into SteelLine entities on layer 平板底筋, in a loop that
 * repeats until the user cancels. Draw asks for a selection. FenXi sorts long straight segments
 * into two perpendicular families, measures each line's position from one shared origin, and takes
 * the spacing from text entities, from the PinBanJinControl.DList table, or from the ZJ1/ZJ2
 * defaults. It then produces either one SteelLine per direction or, when exactly six lines run
 * each way and the user marks a cell in L_BanJig, four SteelLines built through CreateX/CreateY.
 * FenXi2 and FenXi3/FenXi4 turn gaps between lines into start/end lines, offsets and counts. Draw
 * then commits the new lines and deletes the collected polylines and used texts inside one
 * StartRecord/EndRecord pair.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Grand;
using BaseLib;
using JB_2ZJ_JJ = Grand.JB_2ZJ_JJ;

namespace BaseUnit
{
    internal static class PingBanDiJinTool_L
    {
        /// <summary>
        /// Default spacings that FenXi falls back to when neither the table nor any text supplies
        /// one. Draw also reads ZJ1 and returns before prompting when its ZJ1 member is 0.
        /// </summary>
        internal static JB_2ZJ_JJ ZJ1 = null, ZJ2 = null;

        public static void SetValue(板属性 st, Func<string> f)
        {
        }
        /// <summary>
        /// 按L形板的方式绘制
        /// </summary>
        public static void Draw(Snow.Editor t)
        {
            if (ZJ1.ZJ1 == 0)
                return;
            // Each pass handles one selection. Leaving the prompt, or a selection that yields no
            // output, ends the whole command rather than just that pass.
            for (; ; )
            {
                var d = t.SelectEntityS("选择支座");
                if (d.Status != Snow.PromptStatus.OK)
                    return;
                // OS receives the SteelLines to add. II receives the entities to delete: every
                // selected polyline, plus any consumed texts when PinBanJinControl.DelText is set.
                var OS = new List<Snow.Entity>();
                var II = new List<Snow.Entity>();
                FenXi(d.Value, OS, II,t);
                if (OS.Count == 0)
                    return;
                // The edit is recorded only once FenXi has produced something, so a selection that
                // yields nothing leaves no empty record behind.
                t.StartRecord();
                // Every entry FenXi adds to OS is a SteelLine, so this cast holds for everything
                // this file produces.
                for (var i = 0; i < OS.Count; i++)
                {
                    SteelLine v = (SteelLine)OS[i];
                    v.YuanCai = PinBanJinControl.Yuan;
                    v.JeTouJiShuan(JointType.对焊, PinBanJinControl.LLae);
                }
                t.AddEntitys(OS);
                t.Remove(II);
                t.EndRecord();
            }
        }
        /// <summary>
        /// Wraps a selected text entity together with its position, angle and the result of parsing
        /// its text for spacing values.
        /// </summary>
        class Utext
        {
            public Snow.Entity E;
            /// <summary>
            /// 0 means the text held no value that JB_2ZJ_JJ.Extract(…, true) recognises. 1 means
            /// it held one such value. 2 means a second Extract(…, false) on what remained also
            /// succeeded.
            /// </summary>
            public int Type;
            public string Text;
            public double Angle;
            public Grand.Point2d Point;
            public double D;
            /// <summary>
            /// Parameterless form used only as a placeholder for the ref arguments of GetFirst in
            /// FenXi.
            /// </summary>
            public Utext()
            { }
            public Utext(Snow.IText t)
            {
                E = (Snow.Entity)t;
                Angle = t.Angle;
                Point = t.Point.To2d();
                var t1 = JB.Replace(t.Text, true);
                // Extract consumes what it finds from t1 through the ref argument, so t2 keeps the
                // whole replaced text for Text.
                var t2 = t1;
                var j = JB_2ZJ_JJ.Extract(ref t1, true);
                if (!j.HasValue)
                {
                    // Only texts without a spacing value are trimmed. These are later matched
                    // against the lookup table keys in Find.
                    Text = t2.Trim();
                    return;
                }
                Type = 1;
                Text = t2;
                j = JB_2ZJ_JJ.Extract(ref t1, false);
                if (j.HasValue)
                    Type = 2;
            }
        }

        /// <summary>
        /// Looks up a table line of the form "key&lt;TAB&gt;value" and returns everything after the
        /// tab. For example, key "B1" and the line "B1\tabc" give "abc". The length test requires
        /// at least two characters after the tab. Returns "" when no line matches.
        /// </summary>
        private static string Find(string[] DList, string key)
        {
            foreach (var e in DList)
            {
                if (e.Length > key.Length + 2 && key[0] == e[0] && e.StartsWith(key) && e[key.Length] == '\t')
                    return e.Substring(key.Length + 1);
            }
            return "";
        }

        /// <summary>
        /// Sorts the selection into straight segments, polylines and texts. It chooses two
        /// perpendicular axes from the first long segment and reduces each family of lines to
        /// sorted positions. It resolves the X and Y spacing, then appends the resulting SteelLines
        /// to OS. Polylines always go to PolylineS, the deletion list. Any early return leaves OS
        /// empty, which makes Draw stop.
        /// </summary>
        static void FenXi(Snow.Entity[] ES, List<Snow.Entity> OS, List<Snow.Entity> PolylineS,Snow.Editor tf)
        {
            // Tuple fields: start point, direction (End - Start).Normal(), a position along the
            // crossing axis (0 here, filled in later) and the source entity.
            var PS6 = new List<Tuple<Grand.Point2d, Grand.Vector2d, double, Snow.Entity>>();
            var TS = new List<Utext>();
            bool flagHT1 = false;
            foreach (var e in ES)
            {
                if (e is Snow.ISegment2D)
                {
                    var S = (Snow.ISegment2D)e;
                    var v = S.Start - S.End;
                    // Only segments longer than 200 units count (squared length above 40000).
                    // Shorter ones are ignored entirely and are neither used nor deleted.
                    if (v.LengthSqrd() > 200 * 200)
                    {
                        PS6.Add(new Tuple<Grand.Point2d, Grand.Vector2d, double, Snow.Entity>(S.Start, (S.End - S.Start).Normal(), 0, e));
                    }
                }
                else if (e is Snow.IPolyline2D)
                    PolylineS.Add(e);
                else if (e is Snow.IText)
                {
                    var E = new Utext((Snow.IText)e);
                    // flagHT1 records whether any text carries its own spacing. If one does, the
                    // table lookup below is skipped.
                    if (E.Type > 0)
                        flagHT1 = true;
                    TS.Add(E);
                }
            }
            JB_2ZJ_JJ? j2 = null, j3 = null;
            // Table mode applies only when no text holds a spacing value and Pattern is 1. The
            // first text whose trimmed content is a key in DList supplies both spacings, and the Y
            // value copies the X value when the entry has only one.
            if (!flagHT1 && TS.Count > 0 && PinBanJinControl.Pattern == 1)
            {

                var DList = PinBanJinControl.DList;
                foreach (var e in TS)
                {
                    var t = Find(DList, e.Text);
                    if (t != "")
                    {
                        j2 = JB_2ZJ_JJ.Extract(ref t, true);
                        j3 = JB_2ZJ_JJ.Extract(ref t, false);
                        if (j2.HasValue && !j3.HasValue)
                            j3 = j2.Value;
                        break;
                    }
                }
                // In table mode the texts have served their purpose. Clearing them also means none
                // of them is queued for deletion.
                TS.Clear();
            }
            // From here on TS holds only texts that carry a spacing value.
            TS.RemoveAll(f => f.Type == 0);
            if (PS6.Count < 4)
                return;
            // The first long segment fixes the axes. XV is its direction multiplied by
            // Snow.Geometry.Reading, and YV is XV turned 90 degrees. If that segment is within
            // about 2.6 degrees of world Y, the axes snap to world X and Y instead.
            var P = PS6[0];
            var XV = P.Item2 * Snow.Geometry.Reading(P.Item2);
            var YV = XV.Rotate90();
            if (Math.Abs(new Vector2d(0, 1) * XV) >= 0.999)
            {
                XV = new Vector2d(1, 0);
                YV = new Vector2d(0, 1);
            }
            YV *= Snow.Geometry.Reading(YV);
            #region 2
            // YLS takes the segments parallel to XV and removes them from PS6. Each one's position
            // is where it crosses the line through the first segment's start in direction YV,
            // measured along YV.
            var YLS = PS6.WhereAndRemove(e => Math.Abs(e.Item2 * XV) >= 0.999);
            if (YLS.Count < 2)
                return;
            var L = new Line2d() { Point = P.Item1, Vector = YV };
            for (var i = 0; i < YLS.Count; i++)
            {
                P = YLS[i];
                var IP = L.IntersectPoint(new Line2d() { Point = P.Item1, Vector = P.Item2 });
                var D = L.Vector * (IP - L.Point);
                YLS[i] = new Tuple<Grand.Point2d, Grand.Vector2d, double, Snow.Entity>(P.Item1, P.Item2, D, P.Item4);
            }
            // After sorting by position, a line less than 10 from the last kept line is dropped.
            // Positions 0, 5, 9 and 15 keep 0 and 15, because both 5 and 9 are compared against 0.
            YLS = YLS.OrderBy(ks => ks.Item3).ToList();
            for (var i = 1; i < YLS.Count; i++)
            {
                if (YLS[i].Item3 - YLS[i - 1].Item3 < 10)
                    YLS.RemoveAt(i--);
            }
            if (YLS.Count < 2)
                return;
            #endregion
            #region 2
            // Same treatment for the segments parallel to YV. L still passes through the first
            // segment's start, so both families are measured from the same origin. Segments along
            // neither axis stay in PS6 and are ignored.
            var XLS = PS6.WhereAndRemove((e) => Math.Abs(e.Item2 * YV) >= 0.999);
            if (XLS.Count < 2)
                return;
            L.Vector = XV;
            for (var i = 0; i < XLS.Count; i++)
            {
                P = XLS[i];
                var IP = L.IntersectPoint(new Line2d() { Point = P.Item1, Vector = P.Item2 });
                var D = L.Vector * (IP - L.Point);
                XLS[i] = new Tuple<Grand.Point2d, Grand.Vector2d, double, Snow.Entity>(P.Item1, P.Item2, D, P.Item4);
            }
            XLS = XLS.OrderBy(ks => ks.Item3).ToList();
            for (var i = 1; i < XLS.Count; i++)
            {
                if (XLS[i].Item3 - XLS[i - 1].Item3 < 10)
                    XLS.RemoveAt(i--);
            }
            if (XLS.Count < 2)
                return;
            #endregion
            // Spacing priority: the table result, then one text aligned with each axis, then
            // FenXi5's parsing of the remaining texts, and finally the ZJ1/ZJ2 defaults that these
            // leave untouched.
            var xJ = ZJ1;
            var yJ = ZJ2;
            if (j2.HasValue)
            {
                xJ = j2.Value;
                yJ = j3.Value;
            }
            else
            {
                var t1 = new Utext();
                var t2 = new Utext();
                // The first text whose direction, taken from Angle in radians, is within 0.999 of
                // XV supplies xJ. The first one along YV supplies yJ. Both must be found for this
                // branch to be used.
                var b0 = TS.GetFirst(f => Math.Abs(XV * new Vector2d(Math.Cos(f.Angle), Math.Sin(f.Angle))) >= 0.999, ref t1);
                var b1 = TS.GetFirst(f => Math.Abs(YV * new Vector2d(Math.Cos(f.Angle), Math.Sin(f.Angle))) >= 0.999, ref t2);
                if (b0 && b1)
                {
                    xJ = new JB_2ZJ_JJ(t1.Text);
                    yJ = new JB_2ZJ_JJ(t2.Text);
                    if (PinBanJinControl.DelText)
                    {
                        PolylineS.Add(t1.E);
                        PolylineS.Add(t2.E);
                    }
                }
                else
                    FenXi5(TS, PolylineS, XV, YV, ref xJ, ref yJ);
            }
            #region L
            // Six lines in each direction form a 3-by-3 band grid with 2-by-2 inner cells. The
            // user clicks cells until they cancel. If a cell is still marked at the end, four
            // SteelLines are built around it. Otherwise the code falls through to the single-panel
            // case.
            if (XLS.Count == 6 && YLS.Count == 6)
            {
                var jig = new L_BanJig(YLS, XLS);
                for (; ; )
                {
                    var pr = tf.GetPoint("指定L形板的缺块(右键退出)", jig);
                    if (pr.Status != Snow.PromptStatus.OK)
                        break;
                    jig.SetPoint(pr.Value.To2d());
                }
                if (jig.FanX != -1 && jig.FanY != -1)
                {
                    FenXi_L(jig, OS, xJ, yJ,PinBanJinControl.CurrentForm.GetHao());
                    return;
                }
            }
            #endregion
            // Single-panel case. DMG1/DMG2 are the start and end lines from XLS and DMG3/DMG4
            // those from YLS. 偏移 holds the end widths and 伸出 the perpendicular offset of each
            // SteelLine from its start line.
            double 偏移1 = 0, 偏移2 = 0, 偏移3 = 0, 偏移4 = 0, 伸出1 = 0, 伸出2 = 0;
            Grand.Line2d DMG1 = new Grand.Line2d(), DMG2 = new Grand.Line2d(), DMG3 = new Grand.Line2d(), DMG4 = new Grand.Line2d();
            int sl1 = 0, sl2 = 0;
            FenXi2(YLS, ref DMG3, ref DMG4, ref 偏移3, ref 偏移4, ref 伸出2, ref sl1, (uint)xJ.JJ);
            FenXi2(XLS, ref DMG1, ref DMG2, ref 偏移1, ref 偏移2, ref 伸出1, ref sl2, (uint)yJ.JJ);
            // POINT6→POINT7 runs along DMG3 in the XV direction, and POINT8→POINT9 runs along DMG1
            // in the YV direction. Both then shift off their lines into the panel by the 伸出
            // offsets.
            var POINT6 = DMG1.IntersectPoint(DMG3);
            var POINT7 = DMG2.IntersectPoint(DMG3);
            var POINT8 = POINT6;
            var POINT9 = DMG1.IntersectPoint(DMG4);
            POINT6 += YV * 伸出2;
            POINT7 += YV * 伸出2;
            POINT8 += XV * 伸出1;
            POINT9 += XV * 伸出1;
            var iii = PinBanJinControl.Lae;
            // FenXi4 turns each end width into an extension using the Lae expression. The start
            // point moves back along the axis and the end point moves forward by these amounts.
            FenXi4(iii, ref 偏移1, ref 偏移2);
            FenXi4(iii, ref 偏移3, ref 偏移4);
            POINT6 -= XV * 偏移1;
            POINT7 += XV * 偏移2;
            POINT8 -= YV * 偏移3;
            POINT9 += YV * 偏移4;
            // The end point actually used is POINT7 moved back along XV by 板属性.取整(1, …) of the
            // extended length. The Y line applies the same step to POINT9.
            var B0 = POINT7;
            B0 -= XV * 板属性.取整(1, (POINT7 - POINT6).Length());
            var B1 = POINT9;
            B1 -= YV * 板属性.取整(1, (POINT9 - POINT8).Length());
            // The count string is FenXi2's count (sl1 from the YLS gaps for the XV line) followed
            // by the spacing text. BZstring shows "@" and the spacing value.
            var CH1 = new SteelLine(new SL_2JB_2ZJ(sl1.ToString() + xJ.ToString()), POINT6, B0, 0.7);
            var CH2 = new SteelLine(new SL_2JB_2ZJ(sl2.ToString() + yJ.ToString()), POINT8, B1, 0.7);
            CH1.BZstring = "@" + xJ.JJ;
            CH2.BZstring = "@" + yJ.JJ;
            CH1.NumString=CH2.NumString = PinBanJinControl.CurrentForm.GetHao();
            CH1.Layer=CH2.Layer="平板底筋";
            CH1.TextHeight1 = CH1.TextHeight2 = CH1.TextHeight3 = CH2.TextHeight1 = CH2.TextHeight2 = CH2.TextHeight3 =  PinBanJinControl.TextH;
            OS.Add(CH1);
            OS.Add(CH2);
        }

        /// <summary>
        /// Builds one SteelLine along local X in the frame of the L_BanJig grid. It sits at the
        /// middle height of y1..y2 and runs from x2 to x3. The ends are extended by the widths
        /// x1..x2 and x3..x4 after FenXi4 converts them, and the result is mapped to world
        /// coordinates by rotating with m and translating by Vf.
        /// </summary>
        static SteelLine CreateX(double x1, double x2, double x3, double x4,
            double y1, double y2, Grand.Matrax3d m, Grand.Vector3d Vf,int SL, Grand.JB_2ZJ_JJ jj, string numString)
        {
            var pS = new Grand.Point2d(x2, (y1 + y2) / 2);
            var pE = new Grand.Point2d(x3, pS.Y);
            var w1 = Math.Abs(x2 - x1);
            var w2 = Math.Abs(x4 - x3);
            var iii = PinBanJinControl.Lae;
            FenXi4(iii, ref w1, ref w2);
            // F is the direction of travel from x1 to x2, so each extension points outward whether
            // the positions increase or decrease. For example, with x1=0, x2=300, x3=5000, x4=5300
            // and an Lae expression returning 300 for w=300, the line runs from 0 to 5300 before
            // the 取整 step.
            int F = x2 - x1 > 0 ? 1 : -1;
            pS.X -= w1 * F;
            pE.X += w2 * F;
            pE.X -= 板属性.取整(1, (pE - pS).Length()) * F;
            // Points are computed in the jig's local frame, then rotated about Z by the angle of
            // jig.Vx and moved to jig.PF.
            pS = m * pS;
            pS += Vf;
            pE = m * pE;
            pE += Vf;
            var CH1 = new SteelLine(new SL_2JB_2ZJ(SL.ToString() + jj.ToString()), pS, pE, 0.7);
            CH1.BZstring = "@" + jj.JJ;
            CH1.NumString = numString;
            CH1.Layer = "平板底筋";
            CH1.TextHeight1 = CH1.TextHeight2 = CH1.TextHeight3 =  PinBanJinControl.TextH;
            return CH1;
        }

        /// <summary>
        /// Mirror of CreateX along local Y. The line sits at the middle of x1..x2, runs from y2 to
        /// y3, and its ends are extended by the widths y1..y2 and y3..y4.
        /// </summary>
        static SteelLine CreateY(double y1, double y2, double y3, double y4,
            double x1, double x2, Grand.Matrax3d m, Grand.Vector3d Vf, int SL, Grand.JB_2ZJ_JJ jj, string numString)
        {
            var pS = new Grand.Point2d((x1 + x2) / 2, y2);
            var pE = new Grand.Point2d(pS.X, y3);
            var w1 = Math.Abs(y2 - y1);
            var w2 = Math.Abs(y4 - y3);
            var iii = PinBanJinControl.Lae;
            FenXi4(iii, ref w1, ref w2);
            int F = y2 - y1 > 0 ? 1 : -1;
            pS.Y -= w1 * F;
            pE.Y += w2 * F;
            pE.Y -= 板属性.取整(1, (pE - pS).Length()) * F;
            pS = m * pS;
            pS += Vf;
            pE = m * pE;
            pE += Vf;
            var CH1 = new SteelLine(new SL_2JB_2ZJ(SL.ToString() + jj.ToString()), pS, pE, 0.7);
            CH1.BZstring = "@" + jj.JJ;
            CH1.NumString = numString;
            CH1.Layer = "平板底筋";
            CH1.TextHeight1 = CH1.TextHeight2 = CH1.TextHeight3 =  PinBanJinControl.TextH;
            return CH1;
        }

        /// <summary>
        /// Builds the four SteelLines for an L-shaped region: a 2-by-2 cell grid minus the cell
        /// marked in the jig. In each direction, one line covers the full row or column that does
        /// not contain the marked cell. The other line spans only the remaining cell of the marked
        /// row or column.
        /// </summary>
        static void FenXi_L(L_BanJig jig,List<Snow.Entity> OS,Grand.JB_2ZJ_JJ XJJ, Grand.JB_2ZJ_JJ YJJ,string numString)
        {
            var angle = jig.Vx.Angle();
            var m = Grand.Matrax3d.CreateRotate(Grand.Vector3d.ZAxis, angle);
            var Vf = new Grand.Vector3d(jig.PF.X, jig.PF.Y, 0);
            // S and S1 are twice the integer part of the StartD expression evaluated with j set to
            // the spacing. They are subtracted from every span before counting.
            var S = (int)Math.Abs(Grand.Exp.Eval(PinBanJinControl.StartD, false, "j", XJJ.JJ)) * 2;
            var S1 = (int)Math.Abs(Grand.Exp.Eval(PinBanJinControl.StartD, false, "j", YJJ.JJ)) * 2;
            SteelLine 底EX0 = null, 底EY0 = null, 底RX1 = null, 底RY1 = null;
            // 底ER is the count over the whole height from Ys[1] to Ys[4], and 底R1 is the count
            // over the whole width from Xs[1] to Xs[4]. Each partial line gets its count as this
            // total minus the count of the full-length line.
            int 底ER = BaseLib.UtilityB.GetSL((int)Math.Abs(jig.Ys[4] - jig.Ys[1]) - S, XJJ.JJ, PinBanJinControl.NUM);
            int 底R1 = BaseLib.UtilityB.GetSL((int)Math.Abs(jig.Xs[4] - jig.Xs[1]) - S1, YJJ.JJ, PinBanJinControl.NUM);
            // FanX=0 marks the cell between Xs[1] and Xs[2], and FanX=1 the cell between Xs[3] and
            // Xs[4]. FanY works the same way with Ys. In this case the X line in row Ys[1]..Ys[2]
            // spans only Xs[3]..Xs[4], while the X line in row Ys[3]..Ys[4] spans Xs[1]..Xs[4].
            if (jig.FanX == 0 && jig.FanY == 0)
            {
                int 底EL = BaseLib.UtilityB.GetSL((int)Math.Abs(jig.Ys[3] - jig.Ys[4]) - S, XJJ.JJ, PinBanJinControl.NUM);
                int 底L1 = BaseLib.UtilityB.GetSL((int)Math.Abs(jig.Xs[3] - jig.Xs[4]) - S1, YJJ.JJ, PinBanJinControl.NUM);
                底EX0 = CreateX(jig.Xs[2], jig.Xs[3], jig.Xs[4], jig.Xs[5], jig.Ys[1], jig.Ys[2], m, Vf, 底ER - 底EL, XJJ,numString);
                底RX1 = CreateX(jig.Xs[0], jig.Xs[1], jig.Xs[4], jig.Xs[5], jig.Ys[3], jig.Ys[4], m, Vf, 底EL, XJJ, numString);
                底EY0 = CreateY(jig.Ys[2], jig.Ys[3], jig.Ys[4], jig.Ys[5], jig.Xs[1], jig.Xs[2], m, Vf, 底R1 - 底L1, YJJ, numString);
                底RY1 = CreateY(jig.Ys[0], jig.Ys[1], jig.Ys[4], jig.Ys[5], jig.Xs[3], jig.Xs[4], m, Vf, 底L1, YJJ, numString);
            }
            else if (jig.FanX == 0 && jig.FanY == 1)
            {
                int 底EL = BaseLib.UtilityB.GetSL((int)Math.Abs(jig.Ys[1] - jig.Ys[2]) - S, XJJ.JJ, PinBanJinControl.NUM);
                int 底L1 = BaseLib.UtilityB.GetSL((int)Math.Abs(jig.Xs[3] - jig.Xs[4]) - S1, YJJ.JJ, PinBanJinControl.NUM);
                底EX0 = CreateX(jig.Xs[2], jig.Xs[3], jig.Xs[4], jig.Xs[5], jig.Ys[3], jig.Ys[4], m, Vf,底ER - 底EL, XJJ, numString);
                底RX1 = CreateX(jig.Xs[0], jig.Xs[1], jig.Xs[4], jig.Xs[5], jig.Ys[1], jig.Ys[2], m, Vf, 底EL, XJJ, numString);
                底EY0 = CreateY(jig.Ys[0], jig.Ys[1], jig.Ys[2], jig.Ys[3], jig.Xs[1], jig.Xs[2], m, Vf, 底R1 - 底L1, YJJ, numString);
                底RY1 = CreateY(jig.Ys[0], jig.Ys[1], jig.Ys[4], jig.Ys[5], jig.Xs[3], jig.Xs[4], m, Vf, 底L1, YJJ, numString);
            }
            else if (jig.FanX == 1 && jig.FanY == 0)
            {
                int 底EL = BaseLib.UtilityB.GetSL((int)Math.Abs(jig.Ys[3] - jig.Ys[4]) - S, XJJ.JJ, PinBanJinControl.NUM);
                int 底L1 = BaseLib.UtilityB.GetSL((int)Math.Abs(jig.Xs[1] - jig.Xs[2]) - S1, YJJ.JJ, PinBanJinControl.NUM);
                底EX0 = CreateX(jig.Xs[0], jig.Xs[1], jig.Xs[2], jig.Xs[3], jig.Ys[1], jig.Ys[2], m, Vf, 底ER - 底EL, XJJ, numString);
                底RX1 = CreateX(jig.Xs[0], jig.Xs[1], jig.Xs[4], jig.Xs[5], jig.Ys[3], jig.Ys[4], m, Vf, 底EL, XJJ, numString);
                底EY0 = CreateY(jig.Ys[2], jig.Ys[3], jig.Ys[4], jig.Ys[5], jig.Xs[3], jig.Xs[4], m, Vf, 底R1 - 底L1, YJJ, numString);
                底RY1 = CreateY(jig.Ys[0], jig.Ys[1], jig.Ys[4], jig.Ys[5], jig.Xs[1], jig.Xs[2], m, Vf, 底L1, YJJ, numString);
            }
            else if (jig.FanX == 1 && jig.FanY == 1)
            {
                int 底EL = BaseLib.UtilityB.GetSL((int)Math.Abs(jig.Ys[1] - jig.Ys[2]) - S, XJJ.JJ, PinBanJinControl.NUM);
                int 底L1 = BaseLib.UtilityB.GetSL((int)Math.Abs(jig.Xs[1] - jig.Xs[2]) - S1, YJJ.JJ, PinBanJinControl.NUM);
                底EX0 = CreateX(jig.Xs[0], jig.Xs[1], jig.Xs[2], jig.Xs[3], jig.Ys[3], jig.Ys[4], m, Vf, 底ER - 底EL, XJJ, numString);
                底RX1 = CreateX(jig.Xs[0], jig.Xs[1], jig.Xs[4], jig.Xs[5], jig.Ys[1], jig.Ys[2], m, Vf, 底EL, XJJ, numString);
                底EY0 = CreateY(jig.Ys[0], jig.Ys[1], jig.Ys[2], jig.Ys[3], jig.Xs[3], jig.Xs[4], m, Vf, 底R1 - 底L1, YJJ, numString);
                底RY1 = CreateY(jig.Ys[0], jig.Ys[1], jig.Ys[4], jig.Ys[5], jig.Xs[1], jig.Xs[2], m, Vf,  底L1, YJJ, numString);
            }
            // The lines stay null only if FanX or FanY is outside 0..1. FenXi calls this method
            // only after SetPoint has set both to 0 or 1.
            if (底EX0 != null)
                OS.Add(底EX0);
            if (底EY0 != null)
                OS.Add(底EY0);
            if (底RX1 != null)
                OS.Add(底RX1);
            if (底RY1 != null)
                OS.Add(底RY1);
        }

        /// <summary>
        /// Reduces a sorted family of line positions to a start line, an end line, end widths, an
        /// offset and a count. With an even number of lines, they are read as pairs bounding clear
        /// gaps. sW, eW and Pt are set only in some branches, so the caller's zeros remain in the
        /// others.
        /// </summary>
        static void FenXi2(List<Tuple<Grand.Point2d, Grand.Vector2d, double, Snow.Entity>> LS,
            ref Grand.Line2d sL, ref Grand.Line2d eL,
            ref double sW, ref double eW, ref double Pt,
        ref int SL,uint jj)
        {
            // DJ is twice the integer part of StartD evaluated with j = jj. It is subtracted from
            // each clear gap before UtilityB.GetSL counts it.
            var DJ = (int)Math.Abs(Grand.Exp.Eval(PinBanJinControl.StartD, false, "j", jj)) * 2;
            if (LS.Count > 2)
            {
                if ((LS.Count % 2) == 0)
                {
                    sL.Point = LS[1].Item1;
                    sL.Vector = LS[1].Item2;
                    eL.Point = LS[LS.Count - 2].Item1;
                    eL.Vector = LS[LS.Count - 2].Item2;
                    sW = Math.Abs(LS[1].Item3 - LS[0].Item3);
                    eW = Math.Abs(LS[LS.Count - 1].Item3 - LS[LS.Count - 2].Item3);
                    if (LS.Count > 4)
                        Pt = (LS[2].Item3 - LS[1].Item3) * 0.5;
                    else
                        Pt = (LS[2].Item3 - LS[1].Item3) * 0.3;
                    for (var i = 1; i < LS.Count - 2; i += 2)
                    {
                        SL += BaseLib.UtilityB.GetSL((int)(LS[i + 1].Item3 - LS[i].Item3) - DJ, (int)jj, PinBanJinControl.NUM);
                    }
                }
                else
                {
                    // Odd count: the first gap is compared with the second to decide which end has
                    // the unpaired line. That lone line becomes one boundary with no width, and
                    // the pairs on the other side set the other end's width.
                    var w1 = Math.Abs(LS[1].Item3 - LS[0].Item3);
                    var w2 = Math.Abs(LS[2].Item3 - LS[1].Item3);
                    if (w1 >= w2)
                    {
                        sL.Point = LS[0].Item1;
                        sL.Vector = LS[0].Item2;
                        eL.Point = LS[LS.Count - 2].Item1;
                        eL.Vector = LS[LS.Count - 2].Item2;
                        eW = Math.Abs(LS[LS.Count - 1].Item3 - LS[LS.Count - 2].Item3);
                        if (LS.Count > 3)
                            Pt = (LS[LS.Count - 3].Item3 - LS[0].Item3) + (LS[LS.Count - 2].Item3 - LS[LS.Count - 3].Item3) * 0.5;
                        else
                            Pt = (LS[1].Item3 - LS[0].Item3) * 0.3;
                        for (var i = 0; i < LS.Count - 2; i += 2)
                        {
                            SL += BaseLib.UtilityB.GetSL((int)(LS[i + 1].Item3 - LS[i].Item3) - DJ, (int)jj, PinBanJinControl.NUM);
                        }
                    }
                    else
                    {
                        sL.Point = LS[1].Item1;
                        sL.Vector = LS[1].Item2;
                        eL.Point = LS[LS.Count - 1].Item1;
                        eL.Vector = LS[LS.Count - 1].Item2;
                        sW = w1;
                        if (LS.Count > 3)
                            Pt = (LS[2].Item3 - LS[1].Item3) * 0.5;
                        else
                            Pt = (LS[2].Item3 - LS[1].Item3) * 0.3;
                        for (var i = 1; i < LS.Count - 1; i += 2)
                        {
                            SL += BaseLib.UtilityB.GetSL((int)(LS[i + 1].Item3 - LS[i].Item3) - DJ, (int)jj, PinBanJinControl.NUM);
                        }
                    }
                }
            }
            else
            {

                // Exactly two lines (the callers guarantee at least two): they are the start and
                // end, Pt is 0.3 of the gap, and SL is assigned rather than added. sW and eW are
                // not touched.
                sL.Point = LS[0].Item1;
                sL.Vector = LS[0].Item2;
                eL.Point = LS[1].Item1;
                eL.Vector = LS[1].Item2;
                Pt = (LS[1].Item3 - LS[0].Item3) * 0.3;
                SL = BaseLib.UtilityB.GetSL((int)(LS[1].Item3 - LS[0].Item3) - DJ, (int)jj, PinBanJinControl.NUM);
            }
        }

        /// <summary>
        /// Turns an end width into an extension. Widths under 20 give -25, which pulls the end
        /// inward by 25. A blank expression gives 0. Otherwise the expression is evaluated with w
        /// set to the width.
        /// </summary>
        static void FenXi3(string v, ref double W)
        {
            if (W < 20)
                W = -25;
            else if (string.IsNullOrWhiteSpace(v))
                W = 0;
            else W = Grand.Exp.Eval(v, false, "w", W);
        }

        static void FenXi4(string v, ref double sW, ref double eW)
        {
            FenXi3(v, ref sW);
            FenXi3(v, ref eW);
        }

        /// <summary>
        /// Resolves xJ/yJ from texts that carry a spacing value. Texts that FenXi6 can parse with
        /// an axis letter or two values are applied in order, and parsing stops once both axes are
        /// set. Up to two texts without an axis letter are then assigned by position or
        /// orientation. Texts that set a value are queued for deletion when DelText is set.
        /// </summary>
        static void FenXi5(List<Utext> ts,List<Snow.Entity> PolylineS, Grand.Vector2d xV,Grand.Vector2d yV,ref Grand.JB_2ZJ_JJ xJ,ref Grand.JB_2ZJ_JJ yJ)
        {
            if (ts.Count == 0)
                return;
            bool ff1 = false, ff2 = false;
            var list = new List<Utext>();
            for (var i = 0; i < ts.Count; i++)
            {
                if (FenXi6(ts[i].Text,ref xJ,ref yJ,ref ff1,ref ff2))
                {
                    if (PinBanJinControl.DelText)
                    {
                        PolylineS.Add(ts[i].E);
                    }
                    if (ff1)
                    {
                        if (ff2)
                            return;
                    }
                }
                else
                    list.Add(ts[i]);

            }
            #region 2
            // The leftover texts are used only when exactly one or two remain. Three or more are
            // ignored.
            if (list.Count == 2)
            {
                // Two texts whose Angle values differ by less than 4 are treated as parallel, and
                // their placement decides the order.
                if (Math.Abs(list[0].Angle - list[1].Angle) < 4)
                {
                    // The offset is signed; only its size decides whether the texts share a line.
                    var d = yV * (list[1].Point - list[0].Point);
                    if (Math.Abs(d) < 10)
                    {
                        d = xV * (list[1].Point - list[0].Point);
                        // On the same line, the text that comes first along xV supplies xJ.
                        if (d < 0)
                        {
                            xJ = new JB_2ZJ_JJ(list[1].Text);
                            yJ = new JB_2ZJ_JJ(list[0].Text);
                        }
                        else
                        {
                            xJ = new JB_2ZJ_JJ(list[0].Text);
                            yJ = new JB_2ZJ_JJ(list[1].Text);
                        }
                    }
                    else if (d > 0)
                    {
                        // On separate lines, the text further along yV supplies xJ and the other
                        // supplies yJ.
                        xJ = new JB_2ZJ_JJ(list[1].Text);
                        yJ = new JB_2ZJ_JJ(list[0].Text);
                    }
                    else
                    {
                        xJ = new JB_2ZJ_JJ(list[0].Text);
                        yJ = new JB_2ZJ_JJ(list[1].Text);
                    }
                    if (PinBanJinControl.DelText)
                    {
                        PolylineS.Add(list[0].E);
                        PolylineS.Add(list[1].E);
                    }
                }
                else
                {
                    // Texts with different angles are matched by orientation to whichever axis is
                    // still unset. A text along neither axis is skipped.
                    for (var i = 0; i < 2; i++)
                    {
                        var vv = new Vector2d(Math.Cos(list[i].Angle), Math.Sin(list[i].Angle));
                        if (Math.Abs(vv * xV) > 0.999 && !ff1)
                        {
                            xJ = new JB_2ZJ_JJ(list[i].Text);
                            if (PinBanJinControl.DelText)
                            {
                                PolylineS.Add(list[i].E);
                            }
                            ff1 = true;
                        }
                        else if (Math.Abs(vv * yV) > 0.999 && !ff2)
                        {
                            yJ = new JB_2ZJ_JJ(list[i].Text);
                            if (PinBanJinControl.DelText)
                            {
                                PolylineS.Add(list[i].E);
                            }
                            ff2 = true;
                        }
                    }
                }
            }
            else if (list.Count == 1)
            {
                var vv = new Vector2d(Math.Cos(list[0].Angle), Math.Sin(list[0].Angle));
                if (Math.Abs(vv * xV) > 0.999 && !ff1)
                {
                    xJ = new JB_2ZJ_JJ(list[0].Text);
                    if (PinBanJinControl.DelText)
                    {
                        PolylineS.Add(list[0].E);
                    }
                    ff1 = true;
                }
                else if (Math.Abs(vv * yV) > 0.999 && !ff2)
                {
                    yJ = new JB_2ZJ_JJ(list[0].Text);
                    if (PinBanJinControl.DelText)
                    {
                        PolylineS.Add(list[0].E);
                    }
                    ff2 = true;
                }
            }
            #endregion
        }

        /// <summary>
        /// Parses one text. Two values set both axes. One value is assigned by the axis letters X/Y
        /// in the remaining text, and both letters set both axes. The method returns false only
        /// when there is one value and no axis letter. It returns true without changing anything
        /// when only the second extraction finds a value.
        /// </summary>
        static bool FenXi6(string t, ref Grand.JB_2ZJ_JJ xJ, ref Grand.JB_2ZJ_JJ yJ, ref bool isX, ref bool isY)
        {
            var j1 = Grand.JB_2ZJ_JJ.Extract(ref t, true);
            var j2 = Grand.JB_2ZJ_JJ.Extract(ref t, false);
            if (j1.HasValue && j2.HasValue)
            {
                xJ = j1.Value;
                yJ = j2.Value;
                isX = isY = true;
            }
            else if (!j2.HasValue)
            {
                var b1 = t.Contains("X") || t.Contains("x");
                var b2 = t.Contains("Y") || t.Contains("y");
                if (b1 && b2)
                {
                    xJ = yJ = j1.Value;
                    isX = isY = true;
                }
                else if (b1)
                {
                    xJ = j1.Value;
                    isX = true;
                }
                else if (b2)
                {
                    yJ = j1.Value;
                    isY = true;
                }
                else
                    return false;
            }
            return true;
        }

        /// <summary>
        /// L形板的配筋绘制交互界面
        /// </summary>
        class L_BanJig : Snow.DrawJig
        {
            /// <summary>
            /// Note the swap: this XLS is FenXi's YLS, the lines parallel to its XV, and this YLS
            /// is FenXi's XLS. Ys holds positions of the XLS lines and Xs those of the YLS lines.
            /// </summary>
            List<Tuple<Grand.Point2d, Grand.Vector2d, double, Snow.Entity>> XLS;
            List<Tuple<Grand.Point2d, Grand.Vector2d, double, Snow.Entity>> YLS;
            /// <summary>
            /// Index of the marked column (FanX) and row (FanY) among the inner cells, or -1 when
            /// none is marked.
            /// </summary>
            public int FanX = -1;
            public int FanY = -1;

            public Grand.Point2d PF;
            public Grand.Vector2d Vx, Vy;
            public double[] Xs, Ys;
       
            public L_BanJig(List<Tuple<Grand.Point2d, Grand.Vector2d, double, Snow.Entity>> xLS,
             List<Tuple<Grand.Point2d, Grand.Vector2d, double, Snow.Entity>> yLS)
            {
                XLS = xLS;
                YLS = yLS;
                // PF is where the first line of each family crosses, so Xs[0] and Ys[0] come out
                // as 0. Every other position is measured from PF along Vx or Vy.
                PF = new Grand.Line2d(XLS[0].Item2, XLS[0].Item1).IntersectPoint(new Grand.Line2d(YLS[0].Item2, YLS[0].Item1));
                Vx = XLS[0].Item2;
                Vx *= Grand.Vector2d.Reading(Vx);
                Vy = Vx.Rotate90();
                Xs = new double[YLS.Count];
                Ys = new double[XLS.Count];
                for (var i = 0; i < XLS.Count; i++)
                    Ys[i] = Vy * (XLS[i].Item1 - PF);
                for (var i = 0; i < YLS.Count; i++)
                    Xs[i] = Vx * (YLS[i].Item1 - PF);
            }

            /// <summary>
            /// Draws the line grid in red in the local frame: translated to PF and rotated by Vx's
            /// angle, with the push/pop pair keeping that transform inside this call. The marked
            /// cell is crossed with two diagonals.
            /// </summary>
            public override void WorldDraw(Grand.Point3d pt,Snow.Geometry g)
            {
                var angle = Vx.Angle();
                g.SetColor(System.Drawing.Color.Red);
                g.PushMatrix();
                g.Translated(PF.To3d());
                g.Rotated(Grand.Vector3d.ZAxis, angle);
                // Drawing from 0 to the last position spans the whole grid, because the first
                // position in each direction is 0.
                var di = Xs[Xs.Length - 1];
                for(var i =0;i< XLS.Count; i++)
                {
                    g.DrawLine(0, Ys[i],di, Ys[i]);
                }
                var dj = Ys[Ys.Length - 1];
                for (var i = 0; i < YLS.Count; i++)
                {
                    g.DrawLine(Xs[i], 0, Xs[i], dj);
                }
                // Inner cells lie between positions 2k+1 and 2k+2. With six lines there are two
                // per direction, giving k = 0 or 1.
                for(var j = 0; j < XLS.Count/2 - 1; j++)
                {
                    for(var i=0;i< YLS.Count / 2-1; i++)
                    {
                        if(FanX==i && FanY == j)
                        {
                            g.DrawLine(Xs[i * 2 + 1], Ys[j * 2 + 1], Xs[i * 2 + 2], Ys[j * 2 + 2]);
                            g.DrawLine(Xs[i * 2 + 1] , Ys[j * 2 + 2], Xs[i * 2 + 2], Ys[j * 2 + 1]);
                        }
                    }
                }
                g.PopMatrix();
            }
            /// <summary>
            /// Finds the inner cell under the picked point and marks it. Picking the marked cell
            /// again clears the mark, and a point outside every cell leaves the mark unchanged.
            /// </summary>
            public void SetPoint(Grand.Point2d pt)
            {
                var O = pt - PF;
                var x =Vx * O;
                var y = Vy * O;
                for(var i = 0; i < XLS.Count / 2 - 1; i++)
                {
                    var t = Ys[i * 2 + 1];
                    var t1 = Ys[i * 2 + 2];
                    // The range test accepts either order of the two positions, because the
                    // positions may decrease along Vx or Vy depending on the direction Reading
                    // chose.
                    if ((y >= t && y <= t1) || (y <= t && y >= t1))
                    {
                        for (var j = 0; j < YLS.Count / 2 - 1; j++)
                        {
                            var t2 = Xs[j * 2 + 1];
                            var t3 = Xs[j * 2 + 2];
                            if ((x >= t2 && x <= t3) || (x <= t2 && x >= t3))
                            {
                                if (FanX == j && FanY == i)
                                {
                                    FanX = FanY = -1;
                                    return;
                                }
                                FanX = j;
                                FanY = i;
                                return;
                            }
                        }
                        // The row matched but no column did. No other row can match, so the search
                        // stops.
                        break;
                    }
                }
            }
        }
    }
}
