/*
 * Builds top bars over slab supports in a drawing editor from a selection of support lines,
 * polylines, texts and dimensions, plus picked span points. SetValue must run first: it stores the
 * slab settings, the numbering function, the continuous-pick flag and the note table, and parses
 * the default bar spec into ZJ, without which Draw does nothing. Draw repeats Draw2, which
 * selects, collects point pairs and calls FenXi. FenXi measures the support lines across the span
 * and reads the spec and lengths from labels through FenXi2 and ChaoBianHao, then hands off to
 * FenXi3 (plain length labels) or FenXi4 (a numbered note). These methods share the static fields
 * JiPot, FanShi, Len_A and Len_B, and AddJing turns the final end points into a SteelLine that
 * Draw2 adds in one recorded step, removing the consumed entities.
 */
using System;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Linq;
using Grand;
using BaseLib;
using Snow;
using JB_2ZJ_JJ = BaseLib.JB_2ZJ_JJ;

namespace BaseUnit {
    /// <summary>
    /// 平板的盖筋
    /// </summary>
    static class PingGaiJinTool {
        //取编号的方法
        internal static Func<string> GetHao = null;
        //
        internal static 板属性 Setting = null;
        /// <summary>
        /// Default bar spec parsed from Setting.JJB by SetValue. Draw does nothing while it is
        /// null, and FenXi falls back to it whenever FenXi2 yields no spec.
        /// </summary>
        private static JB_2ZJ_JJ? ZJ = null;
        //
        internal static FuHaoList FuHaoList = null;
        /// <summary>
        /// When true, Draw2 keeps asking for start/end pairs until a prompt is cancelled, so one
        /// bar can gather several distribution widths.
        /// </summary>
        private static bool isLianXu = false;
        //
        public static void SetValue(板属性 st, Func<string> f, bool lianXu) {
            Setting = st;
            GetHao = f;
            //
            string fs = Setting.JJB;
            ZJ = JB_2ZJ_JJ.Extract(ref fs);
            isLianXu = lianXu;
            //
            FuHaoList = st.盖筋编号;
        }
        //
        public static void Draw(Editor t) {
            // FenXi falls back to ZJ and dereferences the chosen spec, so drawing needs it set.
            if (ZJ == null) return;
            // Each pass is one selection plus its points. The loop ends only when Draw2 returns
            // false, that is when selection is cancelled or no complete point pair was given; a
            // pass that generates nothing still returns true and prompts again.
            while (Draw2(t)) {
            }
        }
        private static bool Draw2(Editor t) {
            //选线，选文字
            PromptEntitySResult per = t.SelectEntityS("选择对象", null);
            if (per.Status != PromptStatus.OK) return false;
            //提示输入起点，终点
            //如果是连续的模式，一直提示直到输入全部的点，即可以模仿多段线命令
            List<Point2d> PointS = new List<Point2d>();
            while (true) {
                PromptPointResult ppr1 = t.GetPoint("指定布置起点");
                if (ppr1.Status != PromptStatus.OK) break;
                //
                PromptPointResult ppr2 = t.GetPoint("指定布置终点", ppr1.Value);
                if (ppr2.Status != PromptStatus.OK) break;
                PointS.Add(ppr1.Value.To2d());
                PointS.Add(ppr2.Value.To2d());
                if (!isLianXu) break;
            }
            // No complete pair means the user backed out, which also ends the Draw loop.
            if (PointS.Count < 2) return false;
            //
            List<Entity> PolylineS = new List<Entity>();
            List<Entity> RemoveS = new List<Entity>();
            List<Entity> OS = new List<Entity>();
            FenXi(per.Value, PointS, PolylineS, RemoveS, OS);
            // Nothing was generated, so the drawing is left untouched and the loop prompts again.
            if (OS.Count == 0) return true;
            //
            t.StartRecord();
            t.AddEntitys(OS);
            t.Remove(RemoveS);
            t.EndRecord();
            //
            return true;
        }
        /// <summary>
        /// Support-edge candidate. Pt is the segment start, N is the normalised start-to-end
        /// direction, and Len is filled in later by FenXi as the offset across the supports,
        /// measured from the reference line.
        /// </summary>
        private class mLine {
            public Point2d Pt;
            public Vector2d N;
            public double Len;
            public Entity E;
            public mLine(Point2d pt, Vector2d v, double len, Entity e) { Pt = pt; N = v; Len = len; E = e; }
        }
        /// <summary>
        /// Measurable label. The text angle becomes a unit direction N so FenXi2 can test whether
        /// the label reads along the span. Len starts at 0 and is set only for the labels that
        /// FenXi2 measures.
        /// </summary>
        private class mText {
            public Point2d Pt;
            public Vector2d N;
            public double Len;
            public Entity E;
            public string Text;
            public mText(double a, Point2d pt, double len, string txt, Entity e) {
                Pt = pt; N = new Vector2d(Math.Cos(a), Math.Sin(a));
                Len = len; E = e;
                Text = txt.Trim();
            }
        }
        /// <summary>
        /// Sorts the selection into lines, polylines and labels, and fixes the reference frame on
        /// the first long line. It then turns each point pair into a distribution width and orders
        /// the parallel support lines across the span before delegating to FenXi3 or FenXi4.
        /// </summary>
        private static void FenXi(Entity[] EntityS, List<Point2d> PointS, List<Entity> PolylineS, List<Entity> RemoveS, List<Entity> OS) {
            List<mLine> MultiLineS = new List<mLine>();
            List<mText> TextS = new List<mText>();
            foreach (Entity e0 in EntityS) {
                if (e0 is ISegment2D) {
                    ISegment2D L = (ISegment2D)e0;
                    Point2d sp = L.Start;
                    Point2d ep = L.End;
                    Vector2d V = L.Start - L.End;
                    // Only segments longer than 200 count as support edges; comparing squared
                    // lengths with 200*200 avoids a square root. Shorter segments are ignored.
                    if (V.LengthSqrd() > 200 * 200) {
                        MultiLineS.Add(new mLine(sp, (ep - sp).Normal(), 0, e0));
                    }
                } else if (e0 is IPolyline2D) {
                    // Polylines mark the extent of the bar area and are consumed, so they are
                    // deleted once a bar is generated.
                    PolylineS.Add(e0);
                    RemoveS.Add(e0);
                } else if (e0 is IText) {
                    IText e = (IText)e0;
                    string txt = JB.Replace(e.Text, false);
                    TextS.Add(new mText(e.Angle, e.MidPoint(), 0, txt, e0));
                } else if (e0 is AcDimLinear) {
                    AcDimLinear dim = (AcDimLinear)e0;
                    AcText txt = dim.ToText();
                    TextS.Add(new mText(txt.Angle, txt.Point.To2d(), 0, txt.Text, e0));
                } else if (e0 is AcDimAligned) {
                    AcDimAligned dim = (AcDimAligned)e0;
                    AcText txt = dim.ToText();
                    TextS.Add(new mText(txt.Angle, txt.Point.To2d(), 0, txt.Text, e0));
                } else if (e0 is DbAlignedDim) {
                    DbAlignedDim dim = (DbAlignedDim)e0;
                    // The override text wins when it evaluates above 0; otherwise the measured
                    // length is used. For example, a text value of 0 and a length of 1500 gives
                    // "1500".
                    double val = Text.Val(dim.Text);
                    string txt = val > 0 ? val.ToString() : dim.Length.ToString();
                    //
                    List<Entity> E = e0.Explode();
                    Entity e = E.FirstOrDefault(y => y is IText);
                    if (e != null) {
                        IText txt1 = (IText)e;
                        TextS.Add(new mText(txt1.Angle, txt1.Point.To2d(), 0, txt, e0));
                    }
                } else if (e0 is DbRotatedDim) {
                    DbRotatedDim dim = (DbRotatedDim)e0;
                    double val = Text.Val(dim.Text);
                    string txt = val > 0 ? val.ToString() : dim.Length.ToString();
                    //
                    List<Entity> E = e0.Explode();
                    Entity e = E.FirstOrDefault(y => y is IText);
                    if (e != null) {
                        IText txt1 = (IText)e;
                        TextS.Add(new mText(txt1.Angle, txt1.Point.To2d(), 0, txt, e0));
                    }
                }
            }
            // At least two long segments are needed to form one support.
            if (MultiLineS.Count < 2) return;
            //↓开始
            mLine multiLine1 = MultiLineS[0];
            // JiPot is the origin for every later projection, including those in isKuaYue and
            // isKuaYue2.
            JiPot = multiLine1.Pt;
            // N0 is perpendicular to the reference line, multiplied by the factor Geometry.Reading
            // returns for that perpendicular. It is the direction across the supports along which
            // bars run.
            Vector2d N0 = (multiLine1.N.Rotate90()) * Geometry.Reading(multiLine1.N.Rotate90());
            List<int> LooS = new List<int>();
            Point2d SP = new Point2d();
            Point2d EP = new Point2d();
            bool fl = true;
            // Each pair is projected onto the reference direction, and the difference is the width
            // over which bars are spread. Example: with the reference along +X from (0,0), the
            // pair (50,300) and (3050,800) gives len1=50, len2=3050, width 3000, SP=(50,0) and
            // EP=(3050,0).
            for (int i = 1; i < PointS.Count; i += 2) {
                double len1 = multiLine1.N * (PointS[i - 1] - JiPot);
                double len2 = multiLine1.N * (PointS[i] - JiPot);
                double Len0 = Math.Abs(len1 - len2);
                if (Len0 < 100) continue;// 忽略小于100的跨度
                //
                LooS.Add((int)Len0);
                if (fl) {
                    SP = JiPot + multiLine1.N * len1;
                    EP = JiPot + multiLine1.N * len2;
                    fl = false;
                }
            }
            if (fl) return;// 跨度均小于100
            //
            JB_2ZJ_JJ? ziJing = ZJ;
            JB_2ZJ_JJ? ZJ2 = FenXi2(multiLine1.Pt, N0, TextS, RemoveS);
            if (ZJ2 != null) ziJing = ZJ2;
            //
            TextS = TextS.OrderBy(ks => ks.Len).ToList();
            //
            List<mLine> LS = UtilityB.WhereAndRemove(MultiLineS, e => Math.Abs(e.N * multiLine1.N) >= 0.999);
            if (LS.Count < 2) return;
            //
            for (int i = 0; i < LS.Count; i++) LS[i].Len = N0 * (LS[i].Pt - multiLine1.Pt);
            LS = LS.OrderBy(ks => ks.Len).ToList();
            // Lines closer than 10 to the previous one are treated as duplicates, so offsets 0, 5,
            // 240 become 0, 240. The i-- rechecks the entry that slid into place.
            for (int i = 1; i < LS.Count; i++) {
                if (LS[i].Len - LS[i - 1].Len < 10) LS.RemoveAt(i--);
            }
            if (LS.Count < 2) return;
            // FanShi stays 0 when lengths come from plain numbers, and is 1 to 3 when a numbered
            // note was matched.
            if (FanShi == 0) FenXi3(LooS, SP, EP, N0, LS, TextS, ziJing.Value, PolylineS, OS);
            else FenXi4(LooS, SP, EP, N0, LS, TextS, ziJing.Value, PolylineS, OS);
        }
        //-----------------------------------------------------------------------------------------------------------------
        private static bool ChaoBianHao(string txt, ref JB_2ZJ_JJ? jb) {
            // A numbered note must resolve to at least "spec,mode,length". Mode 1 or 2 takes one
            // length; mode 3 takes "A+B". Lengths under 10 are rejected, and the static fields are
            // written only when every check passes.
            string fs = FuHaoList.FindText(txt);
            if (fs == "") return false;
            string[] Strs = fs.Split(new char[] { ',' });
            if (Strs.Length < 3) return false;
            int fs1 = (int)Text.Val(Strs[1]);
            if (fs1 < 1 || fs1 > 3) return false;
            int Len1_A = 0;
            int Len1_B = 0;
            if (fs1 < 3) {
                Len1_A = (int)Text.Val(Strs[2]);
                if (Len1_A < 10) return false;
            } else {
                Strs = Strs[2].Split(new char[] { '+' });
                if (Strs.Length < 2) return false;
                Len1_A = (int)Text.Val(Strs[0]);
                Len1_B = (int)Text.Val(Strs[1]);
                if (Len1_A < 10 || Len1_B < 10) return false;
            }
            FanShi = fs1;
            Len_A = Len1_A;
            Len_B = Len1_B;
            //
            fs = fs.Split(new char[] { ',' })[0].Trim();
            jb = JB_2ZJ_JJ.Extract(ref fs, false);
            return true;
        }
        /// <summary>
        /// Reads a numbered note like the private overload, but returns its mode (0 when it doesn't
        /// resolve) and writes the lengths to l_n and r_n instead of the static fields. Lengths
        /// under 100 come back as 0 rather than failing, r_n is written only in mode 3, and the
        /// whole found string is passed to Extract.
        /// </summary>
        internal static int ChaoBianHao(string txt, ref Grand.JB_2ZJ_JJ? jb, ref int l_n, ref int r_n) {
            string fs = FuHaoList.FindText(txt);
            if (fs == "") return 0;
            string[] Strs = fs.Split(new char[] { ',' });
            if (Strs.Length < 3) return 0;
            int fs1 = (int)Text.Val(Strs[1]);
            if (fs1 < 1 || fs1 > 3) return 0;
            if (fs1 < 3) {
                l_n = (int)Text.Val(Strs[2]);
                if (l_n < 100) l_n = 0;
            } else {
                Strs = Strs[2].Split(new char[] { '+' });
                if (Strs.Length < 2) return 0;
                l_n = (int)Text.Val(Strs[0]);
                r_n = (int)Text.Val(Strs[1]);
                if (l_n < 100) l_n = 0;
                if (r_n < 100) r_n = 0;
            }
            //
            jb = Grand.JB_2ZJ_JJ.Extract(ref fs, false);
            return fs1;
        }
        /// <summary>
        /// Resets the note state, then reads the labels in three passes: spec texts, numbers
        /// measured along the span, and, when no number above 100 was found, numbered notes.
        /// </summary>
        private static JB_2ZJ_JJ? FenXi2(Point2d SP, Vector2d N, List<mText> TextS, List<Entity> RemoveS) {
            FanShi = 0;
            Len_A = Len_B = 0;
            JB_2ZJ_JJ? ziJing = null;//钢筋直径
            for (int i = 0; i < TextS.Count; i++) {
                string txt = TextS[i].Text;
                // txt is a copy because Extract takes it by ref. Every spec text leaves TextS, but
                // only the first one is used and has its entity removed.
                JB_2ZJ_JJ? ziJing2 = JB_2ZJ_JJ.Extract(ref txt, false);
                if (ziJing2 != null) {
                    if (ziJing == null) {
                        ziJing = ziJing2;
                        RemoveS.Add(TextS[i].E);
                    }
                    TextS.RemoveAt(i--);
                }
            }
            //
            bool flMi = true;
            for (int i = 0; i < TextS.Count; i++) {
                // Integer labels reading along N (|cos| above 0.996, about 5 degrees) get their
                // offset across the span and are consumed. Any value over 100 means explicit
                // lengths are present, so numbered notes are not tried.
                if (UtilityB.isInteger(TextS[i].Text) && Math.Abs(TextS[i].N * N) > 0.996) {
                    TextS[i].Len = N * (TextS[i].Pt - SP);
                    if (Text.Val(TextS[i].Text) > 100) flMi = false;
                    RemoveS.Add(TextS[i].E);
                }
            }
            //
            if (ziJing == null) {
                string fs = "?";
                ziJing = JB_2ZJ_JJ.Extract(ref fs, false);
            }
            // The first label that resolves as a numbered note sets FanShi, Len_A, Len_B and the
            // spec, and clears TextS, so FenXi4 sees no labels.
            if (flMi) {
                for (int i = 0; i < TextS.Count; i++) {
                    if (ChaoBianHao(TextS[i].Text, ref ziJing)) {
                        TextS.Clear();
                        flMi = false;
                        break;
                    }
                }
            }
            // When no label resolves, the table entry for "?" is tried; if that fails too, FanShi
            // stays 0 and FenXi3 runs.
            if (flMi) ChaoBianHao("?", ref ziJing);
            //
            return ziJing;
        }
        /// <summary>
        /// Builds one bar from sp to ep. The count comes from the widths in LooS less twice the
        /// start distance, pt places the bar's labels, and lg and rg are hook lengths. Example:
        /// widths [3000], spacing 200 and a 起步距 that evaluates to 50 give BH=100 and
        /// UtilityB.GetSL(2900, 200).
        /// </summary>
        private static void AddJing(List<int> LooS, Vector2d N, Point2d sp, Point2d ep, JB_2ZJ_JJ JJ, double pt, int lg, int rg, List<Entity> OS) {
            int SL = 0;
            // 起步距 is evaluated with j bound to the spacing; doubling it covers both ends of each
            // width.
            int BH = Math.Abs((int)Grand.Exp.Eval(Setting.起步距, false, "j", JJ.JJ)) * 2;
            foreach (int y in LooS) {
                SL += UtilityB.GetSL(y - BH, (int)JJ.JJ);
            }
            // ep is pulled back along N by the amount 板属性.取整 returns for 2 and the current bar
            // length.
            ep -= N * 板属性.取整(2, (ep - sp).Length());
            SteelLine L = new SteelLine(new SL_2JB_2ZJ(SL, JJ), sp, ep, pt);
            L.BZstring = "@" + JJ.JJ;
            L.NumString = GetHao();
            L.Layer = "平板盖筋";
            L.YuanCai = Setting.YuanCan;
            L.TextHeight1 = L.TextHeight2 = L.TextHeight3 = Setting.字高;
            // Hooks of 20 or less are left off; longer ones are added as 90-degree ends.
            if (lg > 20) L.LEnd = new SteelEnd_1(lg, 90, false);
            if (rg > 20) L.REnd = new SteelEnd_1(rg, 90, false);
            L.JeTouJiShuan((JointType)Setting.JeTouType, Setting.JeTouLong);
            OS.Add(L);
        }
        /// <summary>
        /// Sets the bar ends from explicit length labels. One support with one label is handled
        /// first. Otherwise, when no label lies outside the outer lines, the bar runs edge to edge;
        /// in every other case each side extends by its outermost label. Positive offsets push sp
        /// and ep outward past the outer lines, and negative ones pull them inward.
        /// </summary>
        private static void FenXi3(List<int> LooS, Point2d SP, Point2d EP, Vector2d N, List<mLine> LS, List<mText> TextS, JB_2ZJ_JJ JJ, List<Entity> PolylineS, List<Entity> OS) {
            // One support (two lines) with one label: a label inside the support centres the bar
            // on it, and a label outside makes the bar reach out from one edge.
            if (LS.Count == 2 && TextS.Count == 1) {
                double len1 = Snow.Utility.Val(TextS[0].Text);//顶筋长度
                double len3 = LS[1].Len - LS[0].Len;
                if (TextS[0].Len > LS[0].Len && TextS[0].Len < LS[1].Len) {
                    // Only lengths that exceed the support width by more than 200 are split evenly
                    // across both sides; 1800 over a 400 support gives 700 per side. Shorter
                    // lengths fall through to the general cases below.
                    if (len1 > len3 + 200) {
                        len1 = (len1 - len3) * 0.5;
                        Point2d y1, y2;
                        JiShuan1(SP, N, LS, TextS, out y1, out y2);
                        y1 -= N * len1;
                        y2 += N * len1;
                        int n = (int)Grand.Exp.Eval(Setting.板中弯钩, false, "d", JJ.ZJ1);
                        AddJing(LooS, N, y1, y2, JJ, 0.8, n, n, OS);
                        return;
                    }
                } else {
                    // If the polylines reach past both edges and cover at least 60 percent of the
                    // length, the label is taken as running over the support and applied on both
                    // sides.
                    if (isKuaYue(N, len1 * 0.6, LS, PolylineS)) {
                        if (Setting.中部规则 == 板属性.中部规则类型.到支座中) len1 -= len3 * 0.5;
                        Point2d y1, y2;
                        JiShuan1(SP, N, LS, TextS, out y1, out y2);
                        y1 -= N * len1;
                        y2 += N * len1;
                        int n = (int)Grand.Exp.Eval(Setting.板中弯钩, false, "d", JJ.ZJ1);
                        AddJing(LooS, N, y1, y2, JJ, 0.8, n, n, OS);
                    } else {
                        int ZuoGouDuan = 0;
                        int YouGouDuan = 0;
                        //↓
                        double ZuoCha = -Setting.保护层;
                        double YouCha = ZuoCha;
                        // A label left of the support extends the left end, and the right end is
                        // pulled in by the cover. With 为钢筋长, ZuoCha = len1 - len3 + cover, so
                        // len1=1500, width 300 and cover 15 give 1215 and a bar of 1215+300-15 =
                        // 1500.
                        if (TextS[0].Len < LS[1].Len) {
                            if (Setting.边部规则 == 板属性.边部规则类型.到支座边) ZuoCha = len1;
                            else if (Setting.边部规则 == 板属性.边部规则类型.到支座中) ZuoCha = len1 - len3 * 0.5;
                            else if (Setting.边部规则 == 板属性.边部规则类型.为钢筋长) ZuoCha = len1 - len3 - YouCha;
                            // The extended end takes the 板中 hook and the end at the support takes
                            // the 支座 hook.
                            ZuoGouDuan = (int)Grand.Exp.Eval(Setting.板中弯钩, false, "d", JJ.ZJ1);
                            YouGouDuan = (int)Grand.Exp.Eval(Setting.支座弯钩, false, "d", JJ.ZJ1);
                        } else {
                            if (Setting.边部规则 == 板属性.边部规则类型.到支座边) YouCha = len1;
                            else if (Setting.边部规则 == 板属性.边部规则类型.到支座中) YouCha = len1 - len3 * 0.5;
                            else if (Setting.边部规则 == 板属性.边部规则类型.为钢筋长) YouCha = len1 - len3 - ZuoCha;
                            YouGouDuan = (int)Grand.Exp.Eval(Setting.板中弯钩, false, "d", JJ.ZJ1);
                            ZuoGouDuan = (int)Grand.Exp.Eval(Setting.支座弯钩, false, "d", JJ.ZJ1);
                        }
                        Point2d y1, y2;
                        JiShuan1(SP, N, LS, TextS, out y1, out y2);
                        y1 -= N * ZuoCha;
                        y2 += N * YouCha;
                        AddJing(LooS, N, y1, y2, JJ, 0.6, ZuoGouDuan, YouGouDuan, OS);
                    }
                    return;
                }
            }
            //没有字符或最左边的线在最左边的字符的右边 && 最右边的线在最右边的字符的左边
            if (TextS.Count == 0 || (TextS[0].Len >= LS[0].Len && TextS[TextS.Count - 1].Len <= LS[LS.Count - 1].Len)) {
                Point2d y1, y2;
                // Here the bar spans the outer lines at the middle of the picked width, is pulled
                // in by the cover at both ends, and has support hooks.
                JiShuan2(SP, EP, N, LS, out y1, out y2);
                y1 += N * Setting.保护层;
                y2 -= N * Setting.保护层;
                int n = (int)Grand.Exp.Eval(Setting.支座弯钩, false, "d", JJ.ZJ1);
                AddJing(LooS, N, y1, y2, JJ, 0.5, n, n, OS);
                return;
            }
            // From here at least one label lies outside the outer lines, and JiShuan1 puts the bar
            // on the line through the labels' mid-position.
            JiShuan1(SP, N, LS, TextS, out Point2d sp, out Point2d ep);
            double ZuoCha2 = -Setting.保护层;
            double YouCha2 = ZuoCha2;
            bool Zuo1 = true, You1 = true;
            int ZuoGouDuan2 = 0;
            int YouGouDuan2 = 0;
            //↓
            if (LS.Count % 2 > 0) {
                if (LS[1].Len - LS[0].Len > LS[2].Len - LS[1].Len) Zuo1 = false;
                You1 = !Zuo1;
            }
            //↓
            if (Zuo1) {
                double len6 = LS[1].Len - LS[0].Len;//最左到支座宽度
                double len7 = LS[0].Len + len6 * 0.5;
                // Labels before the middle of the left support are consumed, and the last of them
                // gives the left length. With none, the end stays pulled in by the cover and gets
                // a 支座 hook.
                List<mText> TextS2 = UtilityB.WhereAndRemove(TextS, m => m.Len < len7);
                if (TextS2.Count > 0) {
                    ZuoCha2 = UtilityB.Val(TextS2.Last().Text);
                    if (Setting.中部规则 == 板属性.中部规则类型.到支座中) ZuoCha2 -= len6 * 0.5;
                    ZuoGouDuan2 = (int)Grand.Exp.Eval(Setting.板中弯钩, false, "d", JJ.ZJ1);
                } else ZuoGouDuan2 = (int)Grand.Exp.Eval(Setting.支座弯钩, false, "d", JJ.ZJ1);
            } else {
                ZuoCha2 = -25;
                ZuoGouDuan2 = (int)Grand.Exp.Eval(Setting.板中弯钩, false, "d", JJ.ZJ1);
            }
            //↓
            if (You1) {
                double len7 = LS[LS.Count - 1].Len - LS[LS.Count - 2].Len;//最右到支座宽度
                double len8 = LS[LS.Count - 2].Len + len7 * 0.5;
                // Mirrors the left side: labels beyond the middle of the right support are
                // consumed, and the first of them is used.
                List<mText> TextS2 = UtilityB.WhereAndRemove(TextS, m => m.Len > len8);
                if (TextS2.Count > 0) {
                    YouCha2 = UtilityB.Val(TextS2[0].Text);
                    if (Setting.中部规则 == 板属性.中部规则类型.到支座中) YouCha2 -= len7 * 0.5;
                    YouGouDuan2 = (int)Grand.Exp.Eval(Setting.板中弯钩, false, "d", JJ.ZJ1);
                } else YouGouDuan2 = (int)Grand.Exp.Eval(Setting.支座弯钩, false, "d", JJ.ZJ1);
            } else {
                YouCha2 = -25;
                YouGouDuan2 = (int)Grand.Exp.Eval(Setting.板中弯钩, false, "d", JJ.ZJ1);
            }
            //↓
            sp -= N * ZuoCha2;
            ep += N * YouCha2;
            // A single support places the bar's labels at 0.8, and several supports place them at
            // 0.5.
            int style2 = LS.Count == 2 ? 2 : 1;
            AddJing(LooS, N, sp, ep, JJ, style2 == 1 ? 0.5 : 0.8, ZuoGouDuan2, YouGouDuan2, OS);
        }
        /// <summary>
        /// Origin of every span projection, set by FenXi to the reference line's start point.
        /// </summary>
        private static Point2d JiPot = new Point2d();
        /// <summary>
        /// Note mode written by ChaoBianHao: 0 when no note applies, 1 or 2 with one length in
        /// Len_A, and 3 with Len_A and Len_B.
        /// </summary>
        private static int FanShi = 0;
        /// <summary>
        /// Lengths from the matched note, reset to 0 by FenXi2 before each analysis.
        /// </summary>
        private static double Len_A = 0;
        private static double Len_B = 0;
        /// <summary>
        /// Sets the bar ends from a numbered note instead of labels. ZuoCha and YouCha are outward
        /// extensions past the outer lines, with negative values pulling inward, and isKuaYue2
        /// tells which side the polylines extend to.
        /// </summary>
        private static void FenXi4(List<int> LooS, Point2d SP, Point2d EP, Vector2d N, List<mLine> LS, List<mText> TextS, JB_2ZJ_JJ JJ, List<Entity> PolylineS, List<Entity> OS) {
            double ZuoCha = 0;//左侧的顶筋长度
            double YouCha = 0;//右侧的顶筋长度
            double len1 = 0;
            int ZuoGouDuan = 0;
            int YouGouDuan = 0;
            //↓
            if (LS.Count % 2 == 0) {
                if (FanShi == 1) {
                    len1 = LS[LS.Count - 1].Len - LS[0].Len;
                    // Mode 1: if the outer lines are closer together than Len_A, the bar grows to
                    // Len_A, split according to where the polylines extend; otherwise it stays
                    // between the lines.
                    if (len1 < Len_A) {
                        int dd = (int)Grand.Exp.Eval(Setting.板中弯钩, false, "d", JJ.ZJ1);
                        //↓
                        YouGouDuan = ZuoGouDuan = dd;
                        int f = isKuaYue2(N, LS, PolylineS);
                        if (f > 2 || f < 1) {
                            ZuoCha = YouCha = (Len_A - len1) * 0.5;
                            if (Setting.中部规则 == 板属性.中部规则类型.到支座中) {
                                ZuoCha -= (LS[1].Len - LS[0].Len) * 0.5;
                                YouCha -= (LS[LS.Count - 1].Len - LS[LS.Count - 2].Len) * 0.5;
                            }
                        } else if (f == 1) {
                            // Polylines reach only to the left, so the whole shortfall goes left.
                            // Len_A=2000, len1=600 and cover 15 give 1415 on the left and -15 on
                            // the right, a bar of exactly 2000.
                            ZuoCha = Len_A - len1 + Setting.保护层;
                            YouCha = -Setting.保护层;
                            YouGouDuan = (int)Grand.Exp.Eval(Setting.支座弯钩, false, "d", JJ.ZJ1);
                        } else {
                            YouCha = Len_A - len1 + Setting.保护层;
                            ZuoCha = -Setting.保护层;
                            ZuoGouDuan = (int)Grand.Exp.Eval(Setting.支座弯钩, false, "d", JJ.ZJ1);
                        }
                    } else {
                        int dd = (int)Grand.Exp.Eval(Setting.支座弯钩, false, "d", JJ.ZJ1);
                        ZuoGouDuan = YouGouDuan = dd;
                        ZuoCha = YouCha = -Setting.保护层;
                    }
                } else if (FanShi == 3) {// 两端 顶筋
                    int f = isKuaYue2(N, LS, PolylineS);
                    // Mode 3: the longer length goes to the side where the polylines extend
                    // farther. For any other isKuaYue2 result, both offsets stay 0 before the
                    // half-width adjustment.
                    if (f == 3) {
                        ZuoCha = Math.Max(Len_A, Len_B);
                        YouCha = Math.Min(Len_A, Len_B);
                    } else if (f == 4) {
                        YouCha = Math.Max(Len_A, Len_B);
                        ZuoCha = Math.Min(Len_A, Len_B);
                    }
                    if (Setting.中部规则 == 板属性.中部规则类型.到支座中) {
                        ZuoCha -= (LS[1].Len - LS[0].Len) * 0.5;
                        YouCha -= (LS[LS.Count - 1].Len - LS[LS.Count - 2].Len) * 0.5;
                    }
                    int dd = (int)Grand.Exp.Eval(Setting.板中弯钩, false, "d", JJ.ZJ1);
                    YouGouDuan = ZuoGouDuan = dd;
                } else if (FanShi == 2) {  // 两端 抽筋
                    int f = isKuaYue2(N, LS, PolylineS);
                    // Mode 2: the left extends only when the polylines stick out farther on the
                    // left; every other result extends the right.
                    if (f == 3) {
                        ZuoCha = Len_A;
                        YouCha = -Setting.保护层;
                        ZuoGouDuan = (int)Grand.Exp.Eval(Setting.板中弯钩, false, "d", JJ.ZJ1);
                        YouGouDuan = (int)Grand.Exp.Eval(Setting.支座弯钩, false, "d", JJ.ZJ1);
                    } else {
                        YouCha = Len_A;
                        ZuoCha = -Setting.保护层;
                        ZuoGouDuan = (int)Grand.Exp.Eval(Setting.支座弯钩, false, "d", JJ.ZJ1);
                        YouGouDuan = (int)Grand.Exp.Eval(Setting.板中弯钩, false, "d", JJ.ZJ1);
                    }
                }
            } else {
                // Odd count: as in FenXi3, a wider first gap makes the left line the lone one. The
                // lone side is pulled in 25 with a 板中 hook, and the note acts on the other side.
                bool zuo1 = LS[1].Len - LS[0].Len > LS[2].Len - LS[1].Len;
                bool you1 = !zuo1;
                if (you1) {
                    YouGouDuan = (int)Grand.Exp.Eval(Setting.板中弯钩, false, "d", JJ.ZJ1);
                    YouCha = -25;
                } else {
                    ZuoGouDuan = (int)Grand.Exp.Eval(Setting.板中弯钩, false, "d", JJ.ZJ1);
                    ZuoCha = -25;
                }
                if (FanShi == 1) {
                    len1 = LS[LS.Count - 1].Len - LS[0].Len;
                    if (len1 < Len_A) {
                        if (you1) {
                            // Adding 25 offsets the lone end's pull-in, so the bar totals Len_A:
                            // Len_A=2000 and len1=1200 give 825 + 1200 - 25 = 2000.
                            ZuoCha = Len_A - len1 + 25;
                            ZuoGouDuan = (int)Grand.Exp.Eval(Setting.板中弯钩, false, "d", JJ.ZJ1);
                        } else {
                            YouCha = Len_A - len1 + 25;
                            YouGouDuan = (int)Grand.Exp.Eval(Setting.板中弯钩, false, "d", JJ.ZJ1);
                        }
                    } else {
                        if (you1) {
                            ZuoCha = -Setting.保护层;
                            ZuoGouDuan = (int)Grand.Exp.Eval(Setting.支座弯钩, false, "d", JJ.ZJ1);
                        } else {
                            YouCha = -Setting.保护层;
                            YouGouDuan = (int)Grand.Exp.Eval(Setting.支座弯钩, false, "d", JJ.ZJ1);
                        }
                    }
                } else if (FanShi == 3) {// 顶筋
                    if (you1) {
                        ZuoCha = -Setting.保护层;
                        ZuoGouDuan = (int)Grand.Exp.Eval(Setting.支座弯钩, false, "d", JJ.ZJ1);
                    } else {
                        YouCha = -Setting.保护层;
                        YouGouDuan = (int)Grand.Exp.Eval(Setting.支座弯钩, false, "d", JJ.ZJ1);
                    }
                } else if (FanShi == 2) {// 抽筋
                    if (you1) {
                        ZuoCha = Len_A;
                        if (Setting.中部规则 == 板属性.中部规则类型.到支座中)
                            ZuoCha -= (LS[1].Len - LS[0].Len) * 0.5;
                        ZuoGouDuan = (int)Grand.Exp.Eval(Setting.板中弯钩, false, "d", JJ.ZJ1);
                    } else {
                        YouCha = Len_A;
                        if (Setting.中部规则 == 板属性.中部规则类型.到支座中)
                            YouCha -= (LS[LS.Count - 1].Len - LS[LS.Count - 2].Len) * 0.5;
                        YouGouDuan = (int)Grand.Exp.Eval(Setting.板中弯钩, false, "d", JJ.ZJ1);
                    }
                }
            }
            //↓
            Point2d sp, ep;
            // Every mode measures from the outer lines at the middle of the picked width, because
            // TextS is empty after a note match.
            JiShuan2(SP, EP, N, LS, out sp, out ep);
            sp -= N * ZuoCha;
            ep += N * YouCha;
            //
            int style2 = LS.Count == 2 ? 2 : 1;
            AddJing(LooS, N, sp, ep, JJ, style2 == 1 ? 0.5 : 0.8, ZuoGouDuan, YouGouDuan, OS);
        }
        //如果是抽筋式，且左右超出边部时，判断柱上钢筋左右两侧是否超筋
        private static bool isKuaYue(Vector2d N, double len, List<mLine> LS, List<Entity> PolylineS) {
            // Takes the extreme projections of all polyline vertices on N from JiPot. The result
            // is true when they reach more than 100 past both edges of the first support and span
            // at least len.
            if (PolylineS.Count == 0) return false;
            double y1 = 0, y2 = 0;//最左侧点，最右侧点
            foreach (Entity e in PolylineS) {
                if (e is IPolyline2D) {
                    IPolyline2D d = e as IPolyline2D;
                    for (int i = 0; i < d.Count; i++) {
                        double Len0 = N * (d[i] - JiPot);
                        if (i == 0 && e == PolylineS[0]) y1 = y2 = Len0;
                        else {
                            y1 = Math.Min(y1, Len0);
                            y2 = Math.Max(y2, Len0);
                        }
                    }
                }
            }
            return y1 < LS[0].Len - 100 && y2 > LS[1].Len + 100 && y2 - y1 >= len;
        }
        /// <summary>
        /// Classifies the polyline extent against the first support (LS[0], LS[1]) with a margin of
        /// 100. It returns 0 with no polylines or when they stay inside, 3 or 4 when they pass both
        /// edges (3 when farther past the left), and otherwise 1 if the minimum lies left of LS[0]
        /// and 2 if not.
        /// </summary>
        private static int isKuaYue2(Vector2d N, List<mLine> LS, List<Entity> PolylineS) {
            if (PolylineS.Count == 0) return 0;
            double y1 = 0, y2 = 0;//最左侧点，最右侧点
            foreach (Entity e in PolylineS) {
                if (e is IPolyline2D) {
                    IPolyline2D d = e as IPolyline2D;
                    for (int i = 0; i < d.Count; i++) {
                        double Len0 = N * (d[i] - JiPot);
                        // Extremes start at the first polyline's first vertex and then cover
                        // every selected polyline.
                        if (i == 0 && e == PolylineS[0]) y1 = y2 = Len0;
                        else {
                            y1 = Math.Min(y1, Len0);
                            y2 = Math.Max(y2, Len0);
                        }
                    }
                }
            }
            if (y1 > LS[0].Len - 100 && y2 < LS[1].Len + 100) return 0;
            // Example: edges at 0 and 300 with vertices from -500 to 600 give 500 past the left
            // against 300 past the right, so the result is 3.
            if (y1 < LS[0].Len - 100 && y2 > LS[1].Len + 100) return LS[0].Len - y1 > y2 - LS[1].Len ? 3 : 4;
            return y1 < LS[0].Len ? 1 : 2;
        }
        //通过自身范围计算抽筋点
        private static void JiShuan1(Point2d SP, Vector2d N, List<mLine> LS, List<mText> TextS, out Point2d sp, out Point2d ep) {
            Vector2d N0 = N.Rotate90();
            double a = N0 * (TextS[0].Pt - SP), b = a;
            for (int i = 1; i < TextS.Count; i++) {
                double Len = N0 * (TextS[i].Pt - SP);
                a = Math.Min(Len, a);
                b = Math.Max(Len, b);
            }
            // For example, labels at 200 and 800 along N0 put the crossing line at 500.
            double Len0 = a + (b - a) * 0.5;
            //
            Line2d L0 = new Line2d();
            L0.Point = LS[0].Pt;
            L0.Vector = LS[0].N;
            //
            Line2d L1 = new Line2d();
            L1.Point = LS[LS.Count - 1].Pt;
            L1.Vector = LS[LS.Count - 1].N;
            //
            Line2d LuoJiXian = new Line2d();
            LuoJiXian.Point = SP + N0 * Len0;
            LuoJiXian.Vector = N;//跨度方向上的中线
            //
            sp = LuoJiXian.IntersectPoint(L0);
            ep = LuoJiXian.IntersectPoint(L1);
        }
        //通过跨度范围计算抽筋点
        private static void JiShuan2(Point2d SP, Point2d EP, Vector2d N, List<mLine> LS, out Point2d sp, out Point2d ep) {
            //
            Line2d L0 = new Line2d();
            L0.Point = LS[0].Pt;
            L0.Vector = LS[0].N;
            //
            Line2d L1 = new Line2d();
            L1.Point = LS[LS.Count - 1].Pt;
            L1.Vector = LS[LS.Count - 1].N;
            //
            Line2d LuoJiXian = new Line2d();
            // The crossing line passes through the midpoint of SP and EP instead of through the
            // labels, so sp lands on the first support line and ep on the last.
            LuoJiXian.Point = SP + (EP - SP) * 0.5;
            LuoJiXian.Vector = N;//跨度方向上的中线
            //
            sp = LuoJiXian.IntersectPoint(L0);
            ep = LuoJiXian.IntersectPoint(L1);
        }
    }
}
