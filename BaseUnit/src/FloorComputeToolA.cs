/*
 * Runs an interactive command that picks drawing entities and one or more start/end point ranges,
 * then adds a SteelLine built from what it finds and can erase some picked entities. Sorting files
 * picked entities into FloorData: long segments grouped into stacks of parallel lines, short open
 * polylines, and number or label texts from text and dimension entities. The stack with the most
 * lines (data.Lines[0]) is the reference: text positions and the bar's ends are measured across
 * it, and its position along the lines is measured on N. Each run calls Sorting, Lines.Sort, Find
 * and SetLen in that order, picks left and right lengths by line count, texts and polylines, then
 * calls AddJin and Output. Static settings on PinBanJinControl (Bao, OutType, MidType, hook
 * expressions, layer text) are read throughout.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using System.Windows.Forms;
using System.Text.RegularExpressions;

using Snow;
using BaseLib;
using Grand;
using JB_2ZJ_JJ = Grand.JB_2ZJ_JJ;



namespace BaseUnit
{
    public static class FloorComputeToolA
    {
        /// <summary>
        /// When true, the range prompt repeats until a point prompt is cancelled, so one run can
        /// collect several ranges; when false, one start/end pair is taken.
        /// </summary>
        public static bool IsLianXu { get; set; }

        /// <summary>
        /// Repeats whole runs until ComputeOn returns false, which happens only when selection
        /// fails or no range was entered; runs that draw nothing return true and prompt again.
        /// </summary>
        public static void Compute(Snow.Editor t)
        {
            while (ComputeOn(t))
            { }
        }
        static bool ComputeOn(Snow.Editor t)
        {
            var r = t.SelectEntityS("选择对象");
            if (r.Status != Snow.PromptStatus.OK)
                return false;

            // Each range is stored as a 2D segment; only its length on the stack direction and, in
            // some branches, the first range's midpoint are used later.
            var ls = new List<SegmentLine2d>();//布筋范围
            do
            {
                var o = t.GetPoint("指定布置起点");
                if (o.Status != Snow.PromptStatus.OK)
                    break;
                    
                var o1 = t.GetPoint("指定布置终点", o.Value);
                if (o1.Status != Snow.PromptStatus.OK)
                    break;

                ls.Add(new SegmentLine2d(o.Value.To2d(), o1.Value.To2d()));

            } while (IsLianXu);
            
            // A cancelled first point prompt leaves the list empty and ends the command.
            if (ls.Count == 0)
                return false;

            //分析绘图对象
            var data = new FloorData();
            Sorting(r.Value, data);
            // After sorting, Lines[0] is the stack with the most parallel segments, with its lines
            // ordered by their offset D across the stack.
            data.Lines.Sort();

            // At least two parallel lines are needed in the reference stack; with fewer, this run
            // ends without drawing and the command prompts again.
            if (data.Lines.Count == 0 ||data.Lines[0].Count<2)
                return true;

            // Find must run after Sorting has filled the text lists, because it reads Text0, Text1
            // and Text2 to set JJB, LL and RL.
            data.Find();
            
            var sl = data.Lines[0];


            //布置范围内总根数
            var llls = new List<int>();//长度列表
            foreach (var l in ls)
            {
                // The range is projected on the stack direction N, so a range drawn at a slant
                // counts only its run along the lines; e.g. a range vector of (0, 3000) with N =
                // (0, 1) gives 3000.
                int leng = (int)(Math.Abs(sl.N * (l.EndPoint - l.StartPoint)));
                // Ranges not longer than one spacing JJ are skipped and add nothing to the count.
                if(leng> data.JJB.JJ)
                llls.Add(leng);
            }
            data.SetLen(llls);

            // SL stays 0 when no range gave a positive interval in SetLen, and then nothing is
            // drawn.
            if (data.SL == 0)
                return true;

            // n points across the stack, the same axis StackLine.Add uses for mLine.D, so a text's
            // D can be compared directly with line offsets.
            var n = -sl.N.Rotate90();
            var pt = sl.Pt;
            if (data.Text0.Count > 0)
            {

                foreach (var t0 in data.Text0)
                    t0.D = n * (t0.Pt - pt);
                // Ascending order is what FindLenghtTextA and FindLenghtTextB rely on to return
                // the text nearest a given offset.
                data.Text0.Sort((a, b) => { return a.D.CompareTo(b.D); });
            }
            // l_n is the offset along N where the bar is placed; ComputeA and ComputeB set it
            // through ref, otherwise it is taken from the first range's midpoint.
            var l_n = 0.0;//指定左距离
            int ll1, ll2;


            #region loop
            if(sl.Count==3)
            {
                // With three lines, a crossing polyline or single line decides the case first: 1
                // drops the middle line, 2 and 3 draw a one-sided bar at once.
                var b = ComputeB(data, ref l_n);
                if (b == 0)
                {//找不到边
                    // The middle line is dropped when the two gaps are within a factor of two of
                    // each other; e.g. gaps 200 and 300 pass (400 > 300), gaps 100 and 300 fail
                    // and the three lines stay.
                    if (sl.Width(1) <= sl.Width(2) && sl.Width(1) * 2 > sl.Width(2) || sl.Width(1) > sl.Width(2) && sl.Width(1) < sl.Width(2) * 2)
                    {
                        sl.Remove(1);//同侧2根
                    }
                }
                else if (b == 1)
                { sl.Remove(1); }
                else if (b == 2)//左
                {
                    // The left length is the nearest number text left of the first line, then the
                    // first one right of it, then LL from the lookup table.
                    var li_n = data.FindLenghtTextB(sl[0].D);
                    if (li_n == 0)
                    {
                        li_n = data.FindLenghtTextA(sl[0].D);
                    }
                    if (li_n == 0)
                    {
                        li_n = data.LL;
                    }
                    // A right value of -1 makes AddJin use the CWg hook on both ends.
                    if (li_n != 0)
                        AddJin(data, li_n, -1, l_n);
                    return Output(t, data);
                }
                else if (b == 3)//右
                {
                    // Mirrors the left case: nearest number text right of the last line first,
                    // then the nearest left of it, then RL.
                    var ri_n = data.FindLenghtTextA(sl[sl.Count - 1].D);
                    if (ri_n == 0)
                        ri_n = data.FindLenghtTextB(sl[sl.Count - 1].D);
                    if (ri_n == 0)
                        ri_n = data.RL;
                    if (ri_n != 0)
                        AddJin(data, -1, ri_n, l_n);
                    return Output(t, data);
                }
            }
            

            // Reached with three lines only when no crossing was found and the two gaps are far
            // apart; the wide gap is treated as the span and the narrow one as a support.
            if (sl.Count == 3)
            {//根据距离分布
                l_n = sl.N * (ls[0].MidPoint - pt);
                if (sl.Width(1) < sl.Width(2))
                {
                    // Width(2) is taken before Remove(2) changes the indexes; OutType 1 adds half
                    // the narrow gap, OutType 0 adds the narrow gap less Bao.
                    var sl1 = sl.Width(2) - PinBanJinControl.Bao / 2;
                    if (PinBanJinControl.OutType == 1) sl1 += sl.Width(1) / 2;
                    else if (PinBanJinControl.OutType == 0) sl1 += sl.Width(1) - PinBanJinControl.Bao;
                    sl.Remove(2);
                    AddJin(data, 0, sl1, l_n);
                }
                else
                {
                    var sl2 = sl.Width(1) - PinBanJinControl.Bao / 2;
                    if (PinBanJinControl.OutType == 1) sl2 += sl.Width(2) / 2;
                    else if (PinBanJinControl.OutType == 0) sl2 += sl.Width(2) - PinBanJinControl.Bao;
                    sl.Remove(0);
                    AddJin(data, sl2, 0, l_n);
                }
            }
            else if (sl.Count == 2)
            {
                // A single number text is compared with the crossing polylines or lines next to it
                // to decide whether it gives a left, right or both-sided length.
                if (data.Text0.Count == 1)
                {//有尺寸
                    int type = ComputeA(data, data.Text0[0], ref l_n);

                    // The text's number is used as given; for type 1 it is later halved or reduced
                    // to a half span.
                    int li_n = data.Text0[0].ToInt();

                    if (type == 0)
                    {
                        // Type 0 found no crossing near the text, so the side is chosen from where
                        // the text lies against the two lines, and the range midpoint places the
                        // bar.
                        l_n = sl.N * (ls[0].MidPoint - pt);
                        if (data.Text0[0].D < sl[0].D)
                        {//left
                            AddJin(data, li_n, 0, l_n);
                        }
                        else if (data.Text0[0].D > sl[sl.Count - 1].D)
                        {//right
                            AddJin(data, 0, li_n, l_n);
                        }
                        else
                        {
                            AddJin(data, data.LL, data.RL, l_n);
                        }
                    }
                    else if (type == 1)
                    {//all
                        // A text between the two lines measures the whole width: e.g. 3000 with
                        // MidType 0 gives 1500 per side; otherwise with a gap of 200 it gives
                        // (3000 - 200) / 2 = 1400.
                        if (sl[0].D <= data.Text0[0].D && data.Text0[0].D <= sl[sl.Count - 1].D)
                        {
                            if (PinBanJinControl.MidType == 0)
                                li_n /= 2;
                            else
                                li_n = (li_n - sl.Width(1)) / 2;
                            // A half length shorter than the gap between the lines ends this run
                            // without drawing.
                            if (li_n < sl.Width(1))
                            {
                                return true;
                            }
                        }
                        AddJin(data, li_n, li_n, l_n);
                    }
                    else if (type == 2)
                    {//left
                        AddJin(data, li_n, 0, l_n);
                    }
                    else if (type == 3)
                    {//right
                        AddJin(data, 0, li_n, l_n);
                    }
                }
                else if (data.Text0.Count > 0)
                {//有单节尺寸
                    // With several number texts, the nearest text outside each outer line gives
                    // that side's length; 0 means no text lies on that side.
                    int _l_n = data.FindLenghtTextB(sl[0].D);
                    int _r_n = data.FindLenghtTextA(sl[sl.Count - 1].D);
                    int _type = ComputeB(data, ref l_n);
                    if (sl.Count == 3)
                        sl.Remove(1);
                    // When a crossing was found, its side must have a length; if not, this run
                    // ends without drawing.
                    if (_type > 0)
                    {//get a lone
                        if (_type == 1 && _l_n != 0 && _r_n != 0)
                        {
                            AddJin(data, _l_n, _r_n, l_n);
                        }
                        else if (_type == 2 && _l_n != 0)
                        {
                            AddJin(data, _l_n, 0, l_n);
                        }
                        else if (_type == 3 && _r_n != 0)
                        {
                            AddJin(data, 0, _r_n, l_n);
                        }
                        else
                        {
                            return true;
                        }
                    }
                    else
                    {//不动
                        // With no crossing, whichever side lengths exist are used, and AddJin(0,
                        // 0) draws only between the outer lines.
                        l_n = sl.N * (ls[0].MidPoint - pt);
                        if (_l_n != 0 && _r_n != 0)
                        {
                            AddJin(data, _l_n, _r_n, l_n);
                        }
                        else if (_l_n != 0)
                        {
                            AddJin(data, _l_n, 0, l_n);
                        }
                        else if (_r_n != 0)
                        {
                            AddJin(data, 0, _r_n, l_n);
                        }
                        else
                        {
                            AddJin(data, 0, 0, l_n);
                        }
                    }
                }
                else
                {//do
                    // With no number text, LL and RL from the lookup table supply lengths for the
                    // side the crossing indicates.
                    var type = ComputeB(data, ref l_n);
                    if (type == 1 && data.LL > 0 && data.RL > 0)
                    {
                        AddJin(data, data.LL, data.RL, l_n);
                    }
                    else if (type == 2 && data.LL > 0)
                    {
                        AddJin(data, data.LL, 0, l_n);
                    }
                    else if (type == 3 && data.RL > 0)
                    {
                        AddJin(data, 0, data.RL, l_n);
                    }
                    else
                    {
                        l_n = sl.N * (ls[0].MidPoint - pt);
                        AddJin(data, 0, 0, l_n);
                    }
                }
            }
            else
            {
                // This branch handles four or more lines; with an even count both sides get
                // lengths, with an odd count only one side does.
                bool even = sl.Count % 2 == 0;
                bool isLeft = even || ((sl[3].D - sl[2].D) < (sl[2].D - sl[1].D));
                bool isRight = even || (!isLeft);
                ll1 = data.FindLenghtTextB(sl[0].D);
                ll2 = data.FindLenghtTextA(sl[sl.Count - 1].D);
                // When no crossing is found, the bar is placed at the first range's midpoint.
                var l = ComputeB(data, ref l_n);
                if (l == 0)
                    l_n = sl.N * (ls[0].MidPoint - pt);

                // A side left without a length gets 0, or -1 when it is the side that was not
                // chosen; -1 makes AddJin use the CWg hook on that side.
                if (ll1 != 0 && ll2 != 0)
                    AddJin(data, isLeft ? ll1 : 0, isRight ? ll2 : 0, l_n);
                else if (ll1 != 0)
                    AddJin(data, isLeft ? ll1 : 0, 0, l_n);
                else if (ll2 != 0)
                    AddJin(data, 0, isRight ? ll2 : 0, l_n);
                else
                    AddJin(data, isLeft ? 0 : -1, isRight ? 0 : -1, l_n);

            }
            #endregion

            return Output(t, data);
        }

        /// <summary>
        /// Changes the drawing only when a bar was built: removals listed earlier are skipped if no
        /// entity was added.
        /// </summary>
        static bool Output(Snow.Editor t, FloorData data)
        {
            if (data.Entitys.Count == 0)//绘制
                return true;
            // Added entities and removals go between StartRecord and EndRecord, so they are
            // applied as one recorded step.
            t.StartRecord();
            t.AddEntitys(data.Entitys);
            t.Remove(data.Removes);
            t.EndRecord();
            return true;
        }

        #region mClass


        #region Compute
        /// <summary>
        /// Files each picked entity by kind into the FloorData lists; entities of other kinds are
        /// ignored.
        /// </summary>
        static void Sorting(Snow.Entity[] es, FloorData data)
        {
            foreach (var e in es)
            {
                if (e is ISegment2D)
                {
                    var line = (Snow.ISegment2D)e;
                    // Segments of length 200 or less are left out; squared lengths are compared,
                    // so no square root is taken.
                    if ((line.Start - line.End).LengthSqrd() > 200 * 200)
                        data.Lines.Add(e);
                }
                else if (e is IPolyline2D)
                {
                    var lines = (Snow.IPolyline2D)e;
                    // Only open polylines with fewer than five vertices are kept, and each is also
                    // queued for removal when a bar is output.
                    if (!lines.Colsed && lines.Count < 5)
                    {
                        data.Polylines.Add(e);
                        data.Removes.Add(e);
                    }
                }
                else if (e is IText)
                {
                    var _text = (IText)e;
                    // The text is passed through JB.Replace with false here and again with true
                    // inside mText.
                    var txt = JB.Replace(_text.Text, false);
                    data.AddText(_text.Angle, _text.MidPoint(), txt, _text.Height, e);
                }
                else if (e is AcDimLinear)
                {
                    var text = ((AcDimLinear)e).ToText();
                    data.AddText(text.Angle, text.Point.To2d(), text.Text, text.Height, e);
                }
                else if (e is AcDimAligned)
                {
                    var text = ((AcDimAligned)e).ToText();
                    data.AddText(text.Angle, text.Point.To2d(), text.Text, text.Height, e);
                }
                else if (e is DbAlignedDim)
                {
                    var dim = (DbAlignedDim)e;
                    var val = Grand.Text.Val(dim.Text);
                    // The value parsed from the dimension text is used when positive; otherwise
                    // the measured length is used.
                    var txt = val > 0 ? val.ToString() : dim.Length.ToString();
                    // Position, angle and height come from the first text found in the exploded
                    // dimension; a dimension without one is skipped.
                    var y = e.Explode().FirstOrDefault(t => (t is Snow.IText));
                    if (y != null)
                    {
                        var txt2 = (IText)y;
                        data.AddText(txt2.Angle, txt2.Point.To2d(), txt, txt2.Height, e);
                    }
                }
                else if (e is DbRotatedDim)
                {
                    var dim = (DbRotatedDim)e;
                    var val = Grand.Text.Val(dim.Text);
                    var txt = val > 0 ? val.ToString() : dim.Length.ToString();
                    var y = e.Explode().FirstOrDefault(t => (t is Snow.IText));
                    if (y != null)
                    {
                        var txt2 = (IText)y;
                        data.AddText(txt2.Angle, txt2.Point.To2d(), txt, txt2.Height, e);
                    }
                }
            }
        }

        /// <summary>
        /// Classifies one segment against the reference stack: 1 crosses both outer lines, 2 starts
        /// left of the first line and ends near the last, 3 is the mirror, 0 is no match.
        /// </summary>
        static int FangXianA(StackLine sls, double td, double th,
            Vector2d N, Vector2d n, Point2d pt, Point2d spt, Point2d ept,
            ref double ld)
        {//计算方向

            // d and d2 are the segment ends' offsets along N; ld is set to d even when 0 is
            // returned.
            var d = N * (spt - pt);
            var d2 = N * (ept - pt);
            ld = d;
            // The segment must cross the lines (both ends at about the same along offset, within
            // 5) and lie within twice the text height of the text's along offset td.
            if (Math.Abs(d - d2) < 5 && Math.Abs(td - d) <= th * 2)
            {//d在直线上
                var nd = n * (spt - pt);
                var nd2 = n * (ept - pt);
                if (nd > nd2) Overt.Swap(ref nd, ref nd2);
                // With lines at D = 0 and 200, a span of -300 to 400 gives 1, since both ends pass
                // the outer lines by more than 50.
                if (nd < sls[0].D - 50 && (sls[sls.Count - 1].D + 50 < nd2))
                {//nd在两端
                    return 1;
                }
                // With lines at 0 and 200, a span of -300 to 150 gives 2: it starts past the first
                // line and ends before 251 but past line Count-2.
                if (nd < sls[0].D - 50 && (nd2 < sls[sls.Count - 1].D + 51) && nd2 > sls[sls.Count - 2].D)
                {//nd在左端
                    return 2;
                }
                if (nd > sls[0].D - 51 && (nd < sls[1].D) && (sls[sls.Count - 1].D + 50 < nd2))
                {//nd在右端
                    return 3;
                }
            }
            return 0;
        }
        /// <summary>
        /// Looks for a crossing near one number text, first among kept polylines, then among other
        /// stacks that hold exactly one line from one entity; the first nonzero result wins.
        /// </summary>
        static int ComputeA(FloorData data, mText txt, ref double ld)
        {
            //对比拆分竖线
            Vector2d n = data.Lines[0].N;
            Vector2d n2 = -n.Rotate90();
            Point2d pt = data.Lines[0].Pt;

            var f = 0;
            // td is the text's offset along N, compared in FangXianA with the crossing's along
            // offset.
            var td = n * (txt.Pt - pt);
            foreach (var es in data.Polylines)
            {
                var pline = (Snow.IPolyline2D)es;
                for (int i = 1; i < pline.Count; i++)
                {
                    var i1 = i - 1;
                    var d = n * (pline[i - 1] - pt);
                    var d2 = n * (pline[i] - pt);
                    // Consecutive vertices at the same along offset start a run; i jumps to the
                    // run's last such vertex, so the run from i1 to i is tested as one segment.
                    if (Math.Abs(d - d2) < 5)
                    {
                        for (int j = i + 1; j < pline.Count; j++)
                        {
                            var d3 = n * (pline[j] - pt);
                            if (!(Math.Abs(d2 - d3) < 5)) { break; }
                            i = j;
                        }
                    }
                    f = FangXianA(data.Lines[0], td, txt.H, n, n2, pt, pline[i1], pline[i], ref ld);
                    if (f != 0) { return f; }
                }
            }
            if (f == 0)
            {//可以判断超过一段直线
                for (int i = 1; i < data.Lines.Count; i++)
                {
                    if (data.Lines[i].Count == 1 && data.Lines[i][0].Es.Length == 1)
                    {
                        f = FangXianA(data.Lines[0], td, txt.H, n, n2, pt,
                            data.Lines[i][0].sPt, data.Lines[i][0].ePt, ref ld);
                        if (f != 0)
                        {
                            // A matching standalone line is queued for removal so it is erased
                            // when the bar is output.
                            data.Removes.Add(data.Lines[i][0].Es[0]);
                            break;
                        }
                    }
                }
            }
            return f;
        }

        /// <summary>
        /// Same classification as FangXianA but with no text check, so any crossing segment counts.
        /// </summary>
        static int FangXianB(StackLine sls, Vector2d N, Vector2d n, Point2d pt,
           Point2d spt, Point2d ept,
           ref double ld)
        {//计算方向

            var d = N * (spt - pt);
            var d2 = N * (ept - pt);
            ld = d;
            if (Math.Abs(d - d2) < 5)
            {//d在直线上
                var nd = n * (spt - pt);
                var nd2 = n * (ept - pt);
                if (nd > nd2) Overt.Swap(ref nd, ref nd2);
                if (nd < sls[0].D - 50 && (sls[sls.Count - 1].D + 50 < nd2))
                {//nd在两端
                    return 1;
                }
                if (nd < sls[0].D - 50 && (nd2 < sls[sls.Count - 1].D + 51) && nd2 > sls[sls.Count - 2].D)
                {//nd在左端
                    return 2;
                }
                if (nd > sls[0].D - 51 && (nd < sls[1].D) && (sls[sls.Count - 1].D + 50 < nd2))
                {//nd在右端
                    return 3;
                }
            }
            return 0;
        }
        /// <summary>
        /// Same search as ComputeA but with no text, so the first crossing segment found decides
        /// the side.
        /// </summary>
        static int ComputeB(FloorData data, ref double ld)
        {
            //对比拆分竖线
            Vector2d n = data.Lines[0].N;
            Vector2d n2 = -n.Rotate90();
            Point2d pt = data.Lines[0].Pt;

            var f = 0;
            foreach (var es in data.Polylines)
            {
                var pline = (Snow.IPolyline2D)es;
                for (int i = 1; i < pline.Count; i++)
                {
                    var i1 = i - 1;
                    var d = n * (pline[i - 1] - pt);
                    var d2 = n * (pline[i] - pt);
                    if (Math.Abs(d - d2) < 5)
                    {
                        for (int j = i + 1; j < pline.Count; j++)
                        {
                            var d3 = n * (pline[j] - pt);
                            if (!(Math.Abs(d2 - d3) < 5)) { break; }
                            i = j;
                        }
                    }
                    f = FangXianB(data.Lines[0], n, n2, pt, pline[i1], pline[i], ref ld);
                    if (f != 0) { return f; }
                }
            }
            if (f == 0)
            {//可以判断超过一段直线
                for (int i = 1; i < data.Lines.Count; i++)
                {
                    if (data.Lines[i].Count == 1 && data.Lines[i][0].Es.Length == 1)
                    {
                        f = FangXianB(data.Lines[0], n, n2, pt,
                            data.Lines[i][0].sPt, data.Lines[i][0].ePt, ref ld);
                        if (f != 0)
                        {
                            data.Removes.Add(data.Lines[i][0].Es[0]);
                            break;
                        }
                    }
                }
            }
            return f;
        }
        #endregion



        /// <summary>
        /// Builds one SteelLine across the reference stack; l_n and r_n are side lengths, where a
        /// positive value extends past the outer line, 0 ends at the line less Bao, and a negative
        /// value selects the CWg hook on that side.
        /// </summary>
        static void AddJin(FloorData data, int l_n, int r_n, double ld)
        {
            var lien = data.Lines[0];
            var n = lien.N;
            var n2 = -n.Rotate90();
            var x = lien.Pt;
            // spt and ept sit on the first and last line at the stack's base point; they are later
            // moved along N by ld.
            var spt = x + n2 * lien[0].D;
            var ept = x + n2 * lien[lien.Count - 1].D;

            // Stays 0.5 unless a branch below computes it from the widths and lengths.
            var ofx = 0.5;//偏移
            var jjb = data.JJB;
            var ll = 0;
            var rr = 0;

            // Right side only: the bar starts Bao inside the first line and runs r_n past the last
            // line.
            if (l_n <= 0 && r_n > 0)
            {
                if (lien.Count == 2)
                {
                    if (PinBanJinControl.OutType == 0)
                    {//往外偏移
                        r_n -= (lien.Width(1) - PinBanJinControl.Bao);
                    }
                    else if (PinBanJinControl.OutType == 1)
                    {
                        r_n -= (lien.Width(1) / 2);
                    }
                    var left2 = lien.Width(1) - PinBanJinControl.Bao;
                    // ofx is where the middle of the part past the last line falls along the bar:
                    // e.g. Width(1) 200, Bao 15, OutType 0, r_n 1500 gives r_n 1315, left2 185 and
                    // ofx (657.5 + 185) / 1500 ≈ 0.56.
                    ofx = (0.5 * r_n + left2) / (left2 + r_n);
                }
                else
                {
                    // Width(-1) wraps to the last gap, so with MidType 0 half of that gap is taken
                    // off the right length.
                    if (PinBanJinControl.MidType == 0)
                        r_n -= lien.Width(-1) / 2;
                    if (lien.Count == 4)
                    {
                        ofx = (0.7 * lien.Width(2) + lien.Width(1)) / (lien.Width(0) + r_n);
                    }
                }

                // A side length under 50 after these reductions gives no bar.
                if (r_n < 50)
                    return;

                spt += n2 * PinBanJinControl.Bao;
                ept += n2 * r_n;

                // The right hook comes from evaluating CWg with "d" and ZJ1; the left uses CWg
                // when l_n is negative, otherwise BWg.
                rr= (int)Grand.Exp.Eval(PinBanJinControl.CWg, false, "d", jjb.ZJ1.ToInt32());

                ll = l_n < 0 ? rr : (int)Grand.Exp.Eval(PinBanJinControl.BWg, false, "d", jjb.ZJ1.ToInt32());
                // The last argument is 1 here, -1 for the left-only case and 0 for the others.
                板属性.盖筋取整U(ref spt, ref ept, 1);
            }
            else if (l_n > 0 && r_n <= 0)
            {
                // Left side only, mirroring the right case: the bar runs l_n past the first line
                // and stops Bao inside the last.
                if (lien.Count == 2)
                {
                    if (PinBanJinControl.OutType == 0)
                    {//往外偏移
                        l_n -= (lien.Width(1) - PinBanJinControl.Bao);
                    }
                    else if (PinBanJinControl.OutType == 1)
                    {
                        l_n -= (lien.Width(1) / 2);
                    }
                    var left2 = lien.Width(1) - PinBanJinControl.Bao;
                    ofx = 0.5 * l_n / (left2 + l_n);
                }
                else
                {
                    if (PinBanJinControl.MidType == 0)
                        l_n -= lien.Width(1) / 2;
                    if (lien.Count == 4)
                    {
                        // Width(-2) and Width(-1) wrap to the last two gaps, mirroring the
                        // right-side formula.
                        ofx = 1 - (0.7 * lien.Width(-2) + lien.Width(-1)) / (lien.Width(0) + l_n);
                    }
                }

                if (l_n < 50)
                    return;

                spt -= n2 * l_n;
                ept -= n2 * PinBanJinControl.Bao;

                ll = (int)Grand.Exp.Eval(PinBanJinControl.CWg, false, "d", jjb.ZJ1.ToInt32());


                rr = r_n < 0 ? ll : (int)Grand.Exp.Eval(PinBanJinControl.BWg, false, "d", jjb.ZJ1.ToInt32());
                板属性.盖筋取整U(ref spt, ref ept, -1);
            }
            else if (l_n > 0 && r_n > 0)
            {
                // Both sides: with MidType 0, half of each outer gap is taken off its side's
                // length before the 50 check.
                if (PinBanJinControl.MidType == 0)
                {
                    l_n -= lien.Width(1) / 2;
                    r_n -= lien.Width(-1) / 2;
                }

                // A length under 50 on either side gives no bar.
                if (l_n < 50 || r_n < 50)
                {
                    return;
                }
                if (lien.Count == 2)
                {
                    ofx = 0.5 * l_n / (l_n + lien.Width(1) + r_n);
                }
                spt -= n2 * l_n;
                ept += n2 * r_n;

                ll = (int)Grand.Exp.Eval(PinBanJinControl.CWg, false, "d", jjb.ZJ1.ToInt32());
                rr = ll;
                板属性.盖筋取整U(ref spt, ref ept, 0);
            }
            else
            {
                // Neither side has a positive length: the bar stays Bao inside both outer lines,
                // and each end hook is CWg for a negative side and BWg otherwise.
                spt += n2 * PinBanJinControl.Bao;
                ept -= n2 * PinBanJinControl.Bao;

                var a = (int)Grand.Exp.Eval(PinBanJinControl.BWg, false, "d", jjb.ZJ1.ToInt32());
                var c = (int)Grand.Exp.Eval(PinBanJinControl.CWg, false, "d", jjb.ZJ1.ToInt32());

                ll = l_n < 0 ? c : a;
                rr = r_n < 0 ? c : a;
                板属性.盖筋取整U(ref spt, ref ept, 0);
            }
            // Both ends move along the lines to ld, the chosen position of the bar.
            spt += n * ld;
            ept += n * ld;

            // With DelText set, every number text is queued for removal, including ones not used
            // for a length.
            if (PinBanJinControl.DelText)
            {
                foreach (var t in data.Text0)
                    data.Removes.Add(t.E);
            }
            //===========================================
            //---绘制

            var steel = new SteelLine(new SL_2JB_2ZJ(data.SL + jjb.ToString()),
                spt, ept, ofx);
            // The label joins SL and JJB's text; BZstring carries "@" and the spacing JJ.
            steel.BZstring = ("@" + jjb.JJ);
            steel.NumString = PinBanJinControl.CurrentForm.GetHao2();

            steel.Layer = "平板盖筋";
            steel.YuanCai = PinBanJinControl.Yuan;
            steel.TextHeight1 = steel.TextHeight2 = steel.TextHeight3 = PinBanJinControl.TextH;
            // Hook lengths of 20 or less give a straight end with no hook.
            if (ll > 20)
            {
                steel.LEnd = new SteelEnd_1(ll, 90, false, 0);
            }
            if (rr > 20)
            {
                steel.REnd = new SteelEnd_1(rr, 90, false, 0);
            }
            steel.JeTouJiShuan(0, PinBanJinControl.LLae);

            data.Entitys.Add(steel);
        }
        #endregion

        #region _class FloorData
        /// <summary>
        /// Collects a run's sorted entities, the current spec JJB, the table lengths LL and RL, the
        /// count SL, and the lists of entities to add and remove.
        /// </summary>
        class FloorData
        {
            public List<mText> Text0
            {
                get { return Texts[0]; }
            }
            public List<mText> Text1
            {
                get { return Texts[1]; }
            }
            public List<mText> Text2
            {
                get { return Texts[2]; }
            }
            /// <summary>
            /// Starts from the global spec; the first spec text found, or a table match in Find,
            /// replaces it.
            /// </summary>
            public JB_2ZJ_JJ JJB = PinBanJinControl.GSpec;

            /// <summary>
            /// Short open polylines used as crossing markers; the same entities are also in
            /// Removes.
            /// </summary>
            public List<Entity> Polylines = new List<Entity>();

            public List<Entity> Entitys = new List<Entity>();
            /// <summary>
            /// Entities erased by Output, filled by Sorting, AddJin, AddText and Find.
            /// </summary>
            public List<Entity> Removes = new List<Entity>();


            /// <summary>
            /// Wraps the text as mText and files it by Type; only the first type 1 text sets JJB,
            /// since Text1 is still empty then.
            /// </summary>
            public void AddText(double angle, Point2d pt, string txt, double h, Entity e)
            {
                var _text = new mText(angle, pt, h, txt, e);

                if (_text.Type == 1 && Text1.Count == 0)
                {
                    JJB = new JB_2ZJ_JJ(_text.Text);
                    if (PinBanJinControl.DelText)
                    {
                        Removes.Add(_text.E);
                    }
                }

                // Type 3 texts are dropped; 0, 1 and 2 go to Text0, Text1 and Text2.
                if (_text.Type < 3)
                    Texts[_text.Type].Add(_text);
            }

            /// <summary>
            /// LL and RL are side lengths from the lookup table, set in Find; SL is the bar count
            /// added up by SetLen.
            /// </summary>
            public int LL = 0;
            public int RL = 0;
            public int SL = 0;

            public ManageLine Lines = new ManageLine();

            /// <summary>
            /// Indexed by mText.Type; Text0, Text1 and Text2 expose the three lists.
            /// </summary>
            private List<mText>[] Texts = new List<mText>[]{
            new List<mText>(),new List<mText>(),new List<mText>(),
        };

            /// <summary>
            /// Adds the count for each range: with JJ 200 and StartD giving 100, a range of 3000
            /// leaves 2800, that is 14 spacings plus 1, so 15; a range of 3100 leaves 2900, with
            /// remainder 100 ≥ 30% of 200, so 16.
            /// </summary>
            public void SetLen(List<int> ls)
            {
                // StartD is evaluated with "J" set to the spacing JJ, and that distance is taken
                // off both ends of each range.
                var lenjj = (int)Grand.Exp.Eval(PinBanJinControl.StartD, false, "J", JJB.JJ);

                foreach (var d in ls)
                {
                    var df = d - lenjj * 2;//区间
                    if (df > 0)
                    {
                        var yu = df % JJB.JJ;//余数
                        df -= yu;
                        var s = df / JJB.JJ;//整数
                        if (df > 0) s++;
                        // A remainder of at least three tenths of a spacing adds one more bar.
                        if ((yu) * 10 >= JJB.JJ * 3)
                            s++;//加一根
                        SL += s;
                    }
                }
            }
            /// <summary>
            /// Returns the number of the first text, in ascending D, lying past u; 0 when none
            /// does.
            /// </summary>
            public int FindLenghtTextA(double u)
            {
                for (int i = 0; i < Text0.Count; i++)
                {
                    if (Text0[i].D > u)
                        return Text0[i].ToInt();
                }
                return 0;
            }
            /// <summary>
            /// Returns the number of the last text, in ascending D, lying before u, which is the
            /// nearest one below u; 0 when none does.
            /// </summary>
            public int FindLenghtTextB(double u)
            {
                for (int i = Text0.Count - 1; i >= 0; i--)
                {
                    if (Text0[i].D < u)
                        return Text0[i].ToInt();
                }
                return 0;
            }

            /// <summary>
            /// When both number and spec texts exist, LL and RL stay 0; otherwise Text2 labels are
            /// used as prefix keys into GList to set LL, RL and perhaps JJB.
            /// </summary>
            public void Find()
            {
                if (Text0.Count > 0 && Text1.Count > 0)
                    return;

                JB_2ZJ_JJ? sb = null;
                var l_n = 0;
                var r_n = 0;

                var gList = PinBanJinControl.GList;

                // The first label matching a table entry wins, and with DelText it is queued for
                // removal.
                for (int i = 0; i < Text2.Count; i++)
                {
                    if (Find(gList, Text2[i].Text, ref  sb, ref  l_n, ref  r_n))
                    {
                        if (PinBanJinControl.DelText)
                            Removes.Add(Text2[i].E);
                        break;
                    }
                }
                // When no label matched, or the match carried no spec or numbers, the entry
                // starting with "?" is tried.
                if (sb == null && l_n == 0 && r_n == 0)
                {
                    Find(gList, "?", ref sb, ref  l_n, ref  r_n);
                }

                // A table spec replaces JJB only when no spec text was picked.
                if (sb != null && Text1.Count == 0)
                {
                    this.JJB = sb.Value;
                }
                this.LL = l_n;
                this.RL = r_n;
            }

            /// <summary>
            /// Uses the first entry starting with key: its spec is pulled out, the first 3 or 4
            /// digit group sets both lengths, and a second group sets only the right one.
            /// </summary>
            public bool Find(string[] gList, string key, ref JB_2ZJ_JJ? jb, ref int l_n, ref int r_n)
            {
                foreach (var g in gList)
                {
                    if (g.StartsWith(key))
                    {
                        var txt = g;
                        const string exp = @"\d{3,4}";
                        jb = JB_2ZJ_JJ.Extract(ref txt, true);
                        // Returns true for a matching entry even when it has no digit group,
                        // leaving the lengths unchanged.
                        if (Regex.IsMatch(txt, exp))
                        {
                            var m = Regex.Match(txt, exp);
                            l_n = r_n = int.Parse(m.Value);
                            // Only the first match is replaced, so the next search finds the
                            // second group; e.g. "A 1200 1500" gives 1200 left and 1500 right.
                            txt = new Regex(exp).Replace(txt, "\n", 1);
                            if (Regex.IsMatch(txt, exp))
                            {
                                m = Regex.Match(txt, exp);
                                r_n = int.Parse(m.Value);
                            }
                        }
                        return true;
                    }
                }
                return false;
            }
        }
        #endregion

        #region _class ManageLine
        /// <summary>
        /// Groups segments into stacks of parallel lines; a segment joins the first stack that
        /// accepts it, otherwise it starts a new one.
        /// </summary>
        class ManageLine
        {
            public void Add(Snow.Entity e)
            {
                var ls = (Snow.ISegment2D)e;
                foreach (var l in Lines)
                {
                    if (l.Add(ls.Start, ls.End, e)) return;
                }
                Lines.Add(new StackLine(ls.Start, ls.End, e));
            }

            public void Sort()
            {
                foreach (var c in Lines)
                {
                    c.Sort();
                }
                // Stacks with more lines come first, so Lines[0] is the reference stack; equal
                // counts have no set order.
                Lines.Sort((a, b) =>
                {
                    return b.Count.CompareTo(a.Count);
                });
            }

            public int Count
            {
                get { return Lines.Count; }
            }
            public StackLine this[int i]
            {
                get { return Lines[i]; }
            }

            List<StackLine> Lines = new List<StackLine>();
        }
        #endregion

        #region _class StackLine
        /// <summary>
        /// A stack of parallel segments sharing direction N and base point Pt; each line's D is its
        /// offset across the stack from Pt.
        /// </summary>
        class StackLine
        {
            public Vector2d N;
            public Point2d Pt;

            /// <summary>
            /// N is flipped, with the points swapped, when Vector2d.Reading returns -1, so parallel
            /// segments drawn either way share one direction.
            /// </summary>
            public StackLine(Point2d spt, Point2d ept, Entity e)
            {
                Lines = new List<mLine>();
                this.N = (ept - spt).Normal();
                if (Vector2d.Reading(N) == -1)
                {
                    N = -N;
                    Overt.Swap<Point2d>(ref spt, ref ept);
                }
                // Pt is the first segment's start, so that segment's D is 0.
                this.Pt = spt;
                Lines.Add(new mLine(spt, ept, e));
            }

            private List<mLine> Lines;

            public int Count
            {
                get { return Lines.Count; }
            }
            public mLine this[int i]
            {
                get { return Lines[i]; }
            }

            public void Remove(int i)
            {
                Lines.RemoveAt(i);
            }

            /// <summary>
            /// Width(0) is the full spread from first to last line and Width(i) the gap before line
            /// i; e.g. with D = 0, 200, 3200: Width(1) = 200, Width(2) = 3000, Width(0) = 3200,
            /// Width(-1) = 3000; fewer than two lines gives 0.
            /// </summary>
            public int Width(int i)
            {
                if (Lines.Count < 2)
                    return 0;
                // Negative indexes wrap by Count, so -1 means the last gap.
                while (i < 0)
                    i += Count;
                if (i == 0)
                    return (int)(Lines[Lines.Count - 1].D - Lines[0].D);
                return (int)(Lines[i].D - Lines[i - 1].D);
            }

            /// <summary>
            /// Accepts a segment parallel to N (ends within 1 across); it joins the stack wherever
            /// it lies along N.
            /// </summary>
            public bool Add(Point2d spt, Point2d ept, Entity e)
            {
                var d = -(N.Rotate90());
                var d1 = d * (spt - Pt);
                var d2 = d * (ept - Pt);
                if (Math.Abs(d1 - d2) < 1)
                {
                    // A line within 2 of an existing offset is merged into it: the stored span
                    // becomes the union of both spans and the entity is appended to Es.
                    for (int i = 0; i < Lines.Count; i++)
                    {
                        //向上下投影
                        if (Math.Abs((Lines[i].D - d1)) < 2)
                        {
                            d1 = N * (spt - Pt);
                            d2 = N * (ept - Pt);
                            var x1 = N * (Lines[i].sPt - Pt);
                            var x2 = N * (Lines[i].ePt - Pt);
                            if (d1 > d2) Overt.Swap(ref d1, ref d2);
                            if (x1 > x2) Overt.Swap(ref x1, ref x2);
                            Lines[i].sPt = Pt + N * (Math.Min(d1, x1));
                            Lines[i].ePt = Pt + N * (Math.Max(d2, x2));
                            Overt.ArrayLastAdd(ref Lines[i].Es, e);
                            return true;
                        }
                    }
                    // New lines are stored with sPt before ePt along N, which ComputeA, ComputeB
                    // and AddJin rely on for sPt and ePt.
                    if ((N * (spt - Pt)) > (N * (ept - Pt)))
                    {
                        Overt.Swap<Point2d>(ref spt, ref ept);
                    }
                    // d1 still holds the across offset here, because only the merge branch
                    // overwrites it and that branch returns.
                    Lines.Add(new mLine(spt, ept, e, d1));
                    return true;
                }
                return false;
            }

            public void Sort()
            {
                Lines.Sort((a, b) =>
                {
                    return a.D.CompareTo(b.D);
                });
            }
        }

        /// <summary>
        /// One line of a stack: span sPt to ePt, offset D, and every entity merged into it.
        /// </summary>
        class mLine
        {
            public Point2d sPt;
            public Point2d ePt;
            public double D;
            public Entity[] Es;
            public mLine(Point2d spt, Point2d ept, Entity e, double d = 0)
            {
                this.sPt = spt;
                this.ePt = ept;
                this.D = d;
                this.Es = new Entity[] { e };
            }
        }
        #endregion

        #region _class mText
        /// <summary>
        /// Wraps a label with its position, height and source entity, and sorts it into Type 0
        /// number, 1 spec with ZJ1 and JJ, 2 other label, or 3 spec missing ZJ1 or JJ.
        /// </summary>
        class mText
        {
            public mText(double a, Point2d pt, double h, string txt, Entity e)
            {
                this.Pt = pt;
                this.N = new Vector2d(Math.Cos(a), Math.Sin(a));
                this.D = 0;
                this.E = e;
                // D stays 0 until ComputeOn measures it across the reference stack.
                this.Text = JB.Replace(txt, true);
                this.H = h;
                this.Type = 2;
                // Extract works on Text by ref, so the digit check below sees the text as Extract
                // leaves it.
                var r = JB_2ZJ_JJ.Extract(ref Text, false);
                if (r != null)
                {
                    Type = r.Value.ZJ1 > 0 && r.Value.JJ > 0 ? 1 : 3;
                }
                else
                {
                    if (Regex.IsMatch(Text, @"\d+"))
                    {
                        var m = Regex.Match(Text, @"\d+");
                        txt = m.Value;
                        // Type 0 needs the whole text to be one run of more than two digits; e.g.
                        // "3000" is 0, while "30" or "A3000" stay 2.
                        if (txt.Length == Text.Length && Text.Length > 2)
                        {//全为数字
                            Type = 0;
                        }
                    }
                }
            }

            public Point2d Pt;
            public Vector2d N;
            public double D;

            public Entity E;
            public string Text;
            public int Type;//0尺寸数字,1板筋,2布筋,3单向
            public double H;

            /// <summary>
            /// Returns the number parsed from Text by Grand.Text.Val, truncated to int.
            /// </summary>
            public int ToInt()
            {
                return (int)(Grand.Text.Val(this.Text));
            }
        }
        #endregion
    }
}
