/*
 * Models a set of bars that run between two guide lines, LL and RL. Positions along the set are
 * scalars measured along FV from LL.Point: SP is the start, EP is the end and JP is a fraction of
 * that span. Draw shows every bar when Color is pure red and otherwise shows one annotated bar at
 * JP. GetLen supplies the bar count and the first and last lengths to Draw2, Explode and
 * GetLiaoBiao. Grips, Transform and Extend edit that scalar state, and ReadFiele must read fields
 * in exactly the order WriteFiele writes them.
 */
using System;
using System.Collections.Generic;
using Snow;
using Grand;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing.Design;
using System.Drawing;

namespace BaseLib
{
    /// <summary>
    /// Each bar lies on a line perpendicular to FV. Its ends are where that line meets LL and RL,
    /// pushed outward by Lin and Rin along the bar's own direction.
    /// </summary>
    public class SpecialLine : Entity
    {
        /// <summary>
        /// Extend moves the Point of LL or RL, which changes the length of every bar at once.
        /// </summary>
        Line2d LL;
        Line2d RL;

        [Category("缩尺钢筋"),Snow.EntityAttribute(Matching=true)]
        [DisplayName("起点伸入")]
        public int LinVal { get { return Lin; } set { Lin = value; } }
        /// <summary>
        /// Added beyond LL at the start of each bar, both in drawing and in the lengths from
        /// GetLen; Rin does the same at RL.
        /// </summary>
        int Lin;

        [Snow.EntityAttribute(Matching = true)]
        [DisplayName("终点伸入")]
        [Category("缩尺钢筋")]
        public int RinVal { get { return Rin; } set { Rin = value; } }
        int Rin;
 


        /// <summary>
        /// Set in the constructor as the unit vector from sp to ep, so SP and EP are dot-product
        /// projections onto it.
        /// </summary>
        Vector2d FV;//第一根钢筋方向

        double SP;//起点距离第一根钢筋距离
        double EP;//终点距离第一根钢筋距离
        double JP;//[0-1]距离起点占起终距离比例
        /// <summary>
        /// Shifts the first bar past SP in GetLen and Draw1 but not in Draw2 or the grips; QbLong
        /// keeps it within 0..100.
        /// </summary>
        int QB;//起步距
        /// <summary>
        /// 获得3根钢筋的配筋数
        /// </summary>
        /// <param name="sl">根数</param>
        /// <param name="a">第一根长度</param>
        /// <param name="b">第二根长度</param>
        private void GetLen(ref int sl,ref int a, ref int b)
        {
            // The first bar sits at SP+QB along FV, and the span left to fill runs from there to
            // EP.
            Point2d sp = LL.Point + FV * SP;
            sp += FV * QB;

            double D1 = EP - SP - QB;

            // The cast binds before the division, so both sides are truncated to int; for example
            // a span of 1050 with a step of 200 gives 5 gaps.
            sl = (int)D1 / (int)_JBZJ.JJ;

            // A line through the bar position, perpendicular to FV, hits both guides; the gap
            // between the hits plus Lin and Rin is the raw length passed to UtilityB.GetLen_1.
            Line2d l = new Line2d(sp, FV.Rotate90());
            Point2d p1 = LL.IntersectPoint(l);
            Point2d p2 = RL.IntersectPoint(l);
            a = UtilityB.GetLen_1((p2 - p1).Length() + Lin + Rin);
            if (sl > 0)
            {
                // Moves to the last bar, sl steps of _JBZJ.JJ further on; with 5 gaps of 200 that
                // is 1000 past the first bar.
                l.Point = l.Point + FV * (sl * _JBZJ.JJ);
                p1 = LL.IntersectPoint(l);
                p2 = RL.IntersectPoint(l);
                b = UtilityB.GetLen_1((p2 - p1).Length() + Lin + Rin);
            }

            // A difference under 30 zeroes b, and callers read b == 0 as a single length. When sl
            // is 0, b keeps the caller's value, and every caller here passes 0.
            if (Math.Abs(a - b) < 30)
            {
                b = 0;
            }

            // Turns the gap count into a bar count, so 5 gaps become 6 bars.
            sl = sl + 1;
        }

        /// <summary>
        /// Its JJ is the step between bars, and its RepString is appended to the count label.
        /// JB1/ZJ1 and JB2/ZJ2 are handed on to Explode and the material list.
        /// </summary>
        JB_2ZJ_JJ _JBZJ;

         /// <summary>
         /// Draws each bar as a separate segment, using the same count formula as GetLen. Each bar
         /// is extended by Lin and Rin along its own direction, so bars between non-parallel guides
         /// differ in angle.
         /// </summary>
         private void Draw1(Snow.Geometry g)//普通线
        {
            Point2d sp = LL.Point + FV * SP;
            sp += FV * QB;

            double D1 = EP - SP - QB;

            int sl = (int)D1 / (int)_JBZJ.JJ + 1;

            Line2d l = new Line2d(sp, FV.Rotate90());
            while (sl > 0)
            {
                // The single line object is reused by moving its Point to each bar position in
                // turn.
                l.Point = sp;
                Point2d p1 = LL.IntersectPoint(l);
                Point2d p2 = RL.IntersectPoint(l);
                Vector2d V = (p2 - p1).Normal();
                p1 = p1 - V * Lin;
                p2 = p2 + V * Rin;
                g.DrawLine(p1, p2);
                sl--;
                sp = sp + FV * _JBZJ.JJ;
            }

        }


        /// <summary>
        /// Draws one bar at fraction JP of SP..EP, without QB, as a polyline with hooks. It adds
        /// three labels: the number, the count with RepString, and the length or lengths.
        /// </summary>
        void Draw2(Snow.Geometry g)
        {

            Point2d sp = LL.Point + FV * SP;
            sp = sp + FV * ((EP - SP) * JP);
            Line2d l = new Line2d(sp, FV.Rotate90());

            Point2d p1 = LL.IntersectPoint(l);
            Point2d p2 = RL.IntersectPoint(l);
            Vector2d V = (p2 - p1).Normal();
            p1 = p1 - V * Lin;
            p2 = p2 + V * Rin;
            Vector2d V90 = V.Rotate90();
            // When Geometry.Reading returns 1 for V, V90 is flipped; both hooks and hook drawings
            // use this V90.
            if (Geometry.Reading(V) == 1)
            {
                V90 = V90 * -1;
            }


            List<PolyPoint> pls = new List<PolyPoint>();

            // Start hook points go into pls before p1 and p2 and end hook points go in after them,
            // so the polyline runs in order from the start end. A missing hook falls back to
            // SteelEnd.DrawEnd.
            if (_Lend != null)
            {
                _Lend.GetLine(p1, V, V90, pls, true, lineWidth);
            }
            else//默认QW
            {
                SteelEnd.DrawEnd(p1, V, V90, pls, true);
            }


            pls.Add(new PolyPoint(p1));
            pls.Add(new PolyPoint(p2));

            if (_Rend != null)
            {
                _Rend.GetLine(p2, V, V90, pls, false, lineWidth);
            }
            else//默认QW
            {
                SteelEnd.DrawEnd(p2, V, V90, pls, false);
            }

            g.DrawPolyline(pls, lineWidth, false);


            // Text anchors at fraction textPoint along the extended bar; e1 and e2 only give the
            // bar direction to the label calls.
            sp = p1 + (p2 - p1) * textPoint;

            Point2d e1 = sp - V;
            Point2d e2 = sp + V;

            // With the default width of 40 this gives 80. The number label is raised by
            // textHeight[1]+ht+60 so that it sits above the count label.
            int ht = (int)(lineWidth * 0.5) + 60;

            if (textHeight[0] > 0 && NumString!="")
            {
                
                // These tags come back as data to ReceiveInput: (1,0) edits the number and (1,1)
                // edits the diameter text.
                g.EditText(new Tuple<int, int>(1, 0));
                Geometry.DrawLineString(g, NumString, e1, e2, textHeight[0], true, textHeight[1]+ ht +60, 0.7);
            }

            int ofl = 0;
            int aa = 0;
            int bb = 0;

            GetLen(ref ofl, ref aa, ref bb);
            
            g.EditText(new Tuple<int, int>(1, 1));
            Geometry.DrawLineString(g, ofl + _JBZJ.RepString, e1, e2, textHeight[1], true, ht, 0.7);

            // Lengths print as "a|b" only when GetLen kept b, meaning the two ends differ by 30 or
            // more.
            if (bb > 0)
            {
                Geometry.DrawLineString(g, aa.ToString() + "|" + bb.ToString(), e1, e2, textHeight[2], false, ht, 0.7);
            }
            else
            {
                Geometry.DrawLineString(g, aa.ToString(),e1, e2, textHeight[2], false, ht, 0.7);
            }




            // Hook drawings are added after the polyline and labels, with the same p1/p2, V and
            // V90.
            if (_Lend != null)
            {
                _Lend.DrawWg(g, p1, V, V90, true, lineWidth);
            }

            if (_Rend != null)
            {
                _Rend.DrawWg(g, p2, V, V90, false, lineWidth);
            }


        }


        /// <summary>
        /// 缩尺钢筋
        /// </summary>
        public SpecialLine()
        {
            // Both constructors set the same defaults. textHeight must exist before any TextHeight
            // property is used.
            JP = 0.5;
            lineWidth = 40;
            textHeight = new int[] { 200, 200, 200 };
            textPoint = 0.5;
            _NumString = "";
        }

        /// <param name="jb">间距</param>
        /// <param name="ll">左拉钢筋网线</param>
        /// <param name="rl">右拉钢筋网线</param>
        /// <param name="sp">钢筋网线上找点</param>
        /// <param name="ep">另个钢筋网线上找点</param>
        public SpecialLine(JB_2ZJ_JJ jb, Line2d ll, Line2d rl, Point2d sp, Point2d ep)
        {
            JP = 0.5;
            lineWidth = 40;
            textHeight = new int[] { 200, 200, 200 };
            textPoint = 0.5;
            _NumString = "";

            LL = ll;
            RL = rl;

            // Example: LL.Point (0,0), sp (0,100), ep (0,1100) gives FV (0,1), SP 100 and EP 1100.
            FV = ((ep - sp).Normal());
            SP = FV * (sp - LL.Point);
            EP = FV * (ep - LL.Point);

            _JBZJ = jb;

            // Raises a small step to 50 here. ReceiveInput accepts only steps above 50.
            if (_JBZJ.JJ < 50)
            {
                _JBZJ.JJ = 50;
            }
        }


        public override void Draw(Geometry g)
        {
            // Pure red draws every bar; any other color draws the annotated single bar. Extend
            // uses the same test to refuse red entities.
            if (Color.R == 255 && Color.G == 0 && Color.B == 0)
            {
                Draw1(g);
            }
            else
            {
                Draw2(g);
            }
        }


        public override bool ReceiveInput(string txt, object data)
        {

            // data is the tag given to EditText or by the end hooks. Item1 = 1 is this bar's text,
            // 2 is the start hook and 3 is the end hook.
            // The hooks tag their text with a Tuple<int, int, object>.
            Tuple<int, int> tag1 = data as Tuple<int, int>;
            if (tag1 == null)
            {
                // Any data that is neither a 2-tuple nor a 3-tuple makes this cast throw
                // InvalidCastException.
                Tuple<int, int, object> t3 = (Tuple<int, int, object>)data;
                tag1 = new Tuple<int, int>(t3.Item1, t3.Item2);
            }
            if (tag1.Item1 == 1)//文字
            {
                if (tag1.Item2 == 0)//编号
                {
                    NumString = txt;
                    return true;
                }
                else if (tag1.Item2 == 1)//钢筋直径
                {
                    // Text is normalised by JB.Replace and parsed. It replaces _JBZJ only if
                    // isMethod is true and the step exceeds 50; otherwise execution reaches the
                    // final false.
                    txt = JB.Replace(txt, true);
                    JB_2ZJ_JJ jbzj = new JB_2ZJ_JJ(txt);
                    if (jbzj.isMethod && jbzj.JJ>50)
                    {
                        _JBZJ = jbzj;
                        return true;
                    }
                }
            }
            else if (tag1.Item1 == 2)
            {
                // The hook is replaced by whatever the hook's own ReceiveInput returns, keyed by
                // Item2.
                _Lend = _Lend.ReceiveInput(txt, tag1.Item2);
                return true;
            }
            else if (tag1.Item1 == 3)
            {
                _Rend = _Rend.ReceiveInput(txt, tag1.Item2);
                return true;
            }
            return false;
        }


        public override void GetGripPoints(List<Grip> grips)
        {
            // Grip 0 is the midpoint between the guides at SP, not SP+QB. Grip 1 is the midpoint
            // at EP, and grip 2 is the label anchor on the annotated bar. The Data values 0, 1 and
            // 2 select the branch in MoveGripPoints.
            Point2d sp = LL.Point + FV * SP;

            Line2d l = new Line2d(sp, FV.Rotate90());
            Point2d p1 = LL.IntersectPoint(l);
            Point2d p2 = RL.IntersectPoint(l);
            p1 = p1 + (p2 - p1) * 0.5;
            grips.Add(new Grip(this, p1.To3d(), 0));


            l.Point = LL.Point + FV * EP;
            p1 = LL.IntersectPoint(l);
            p2 = RL.IntersectPoint(l);
            p1 = p1 + (p2 - p1) * 0.5;
            grips.Add(new Grip(this, p1.To3d(), 1));

            sp = LL.Point + FV * SP;

            sp = sp + FV * ((EP - SP) * JP);
            l = new Line2d(sp, FV.Rotate90());

            p1 = LL.IntersectPoint(l);
            p2 = RL.IntersectPoint(l);
            Vector2d V = (p2 - p1).Normal();
            p1 = p1 - V * Lin;
            p2 = p2 + V * Rin;
            p1 = p1 + (p2 - p1) * textPoint;
            grips.Add(new Grip(this, p1.To3d(), 2));
        }




        public override void MoveGripPoints(Grip g, Vector3d offset)
        {
            int flag = (int)g.Data;
            if (flag == 0)
            {
                // Only the drag component along FV counts. A move is rejected if the span would be
                // 100 or less; for example SP 100, EP 1100 and a drag of 950 leave 50, so nothing
                // changes.
                double s = FV * offset.To2d();
                if (EP - SP - s > 100)
                {
                    SP = SP + s;
                }
 
            }
            else if (flag == 1)
            {
                double e = FV * offset.To2d();
                if (EP - SP + e > 100)
                {
                    EP = EP + e;
                }
            }
            else if (flag == 2)
            {
                // Adds the drag to the old distance of JP from SP and divides by the span. For
                // example, SP 100, EP 1100, JP 0.5 and a drag of 300 give (300+500)/1000 = 0.8.
                // The result is clamped to 0.1..0.9.
                double j = FV * offset.To2d() + (EP - SP) * JP;
                j = j / (EP - SP);
                if (j > 0.9)
                {
                    JP = 0.9;
                }
                else if (j < 0.1)
                {
                    JP = 0.1;
                }
                else
                {
                    JP = j;
                }



                Point2d sp = LL.Point + FV * SP;
                sp = sp + FV * ((EP - SP) * JP);

                Line2d l = new Line2d(sp, FV.Rotate90());

                Point2d p1 = LL.IntersectPoint(l);
                Point2d p2 = RL.IntersectPoint(l);
                Vector2d V = (p2 - p1).Normal();
                p1 = p1 - V * Lin;
                p2 = p2 + V * Rin;

                // The same drag also sets textPoint by projecting the dragged point onto the bar
                // rebuilt at the new JP, clamped to 0..1.
                j = V * ((g.Point + offset).To2d() - p1) / (p2 - p1).Length();
                if (j > 1)
                {
                    textPoint = 1;
                }
                else if (j < 0)
                {
                    textPoint = 0;
                }
                else
                {
                    textPoint = j;
                }
            }
        }




        public override void Transform(Grand.Matrax3d m)
        {
            // The line directions and FV are re-normalised after transforming. SP and EP are
            // measured again along FV from LL.Point, and JP is kept as stored.
            Point2d sp = (LL.Point + FV * SP).Transform(m);
            // Both end points are built from the old LL.Point and FV before either changes;
            // computing them afterwards would mix old scalars with new axes.
            Point2d ep = (LL.Point + FV * EP).Transform(m);
            LL.Point = LL.Point.Transform(m);
            LL.Vector = LL.Vector.Transform(m).Normal();
            RL.Point = RL.Point.Transform(m);
            RL.Vector = RL.Vector.Transform(m).Normal();
            FV = FV.Transform(m).Normal();
            SP = FV * (sp - LL.Point);
            EP = FV * (ep - LL.Point);
        }

        public override void WriteFiele(SnowFile f)
        {
            base.WriteFiele(f);
            // A leading Int16 of 0 that ReadFiele reads and discards. Each optional hook is
            // preceded by a bool flag.
            f.WriteInt16(0);
            f.WritePoint2d(LL.Point);
            f.WriteVector2d(LL.Vector);
            f.WritePoint2d(RL.Point);
            f.WriteVector2d(RL.Vector);
            f.WriteInt32(Lin);
            f.WriteInt32(Rin);
            f.WriteVector2d(FV);
            f.WriteDouble(SP);
            f.WriteDouble(EP);
            f.WriteDouble(JP);
            f.WriteDouble(textPoint);
            f.WriteInt32(QB);
            f.WriteInt32(lineWidth);
            f.WriteInt32(textHeight[0]);
            f.WriteInt32(textHeight[1]);
            f.WriteInt32(textHeight[2]);
            f.WriteString(_NumString);
            _JBZJ.Write(f);

            if (_Lend == null)
            {
                f.WriteBool(false);
            }
            else
            {
                f.WriteBool(true);
                _Lend.WriteFiele(f);
            }

            if (_Rend == null)
            {
                f.WriteBool(false);
            }
            else
            {
                f.WriteBool(true);
                _Rend.WriteFiele(f);
            }
        }

        public override void ReadFiele(SnowFile f)
        {
            // Hooks are cleared first so that an absent hook in the stream leaves null rather than
            // a hook left over from earlier.
            _Lend = null;
            _Rend = null;
            base.ReadFiele(f);
            f.ReadInt16();
            LL = new Line2d();
            LL.Point = f.ReadPoint2d();
            LL.Vector = f.ReadVector2d();
            RL = new Line2d();
            RL.Point = f.ReadPoint2d();
            RL.Vector = f.ReadVector2d();
            Lin = f.ReadInt32();
            Rin = f.ReadInt32();
            FV = f.ReadVector2d();
            SP = f.ReadDouble();
            EP = f.ReadDouble();
            JP = f.ReadDouble();
            textPoint = f.ReadDouble();
            QB = f.ReadInt32();
            lineWidth = f.ReadInt32();
            textHeight = new int[] { f.ReadInt32(), f.ReadInt32(), f.ReadInt32() };
            _NumString = f.ReadString();
            _JBZJ = JB_2ZJ_JJ.Read(f);

            bool t = f.ReadBool();
            if (t)
            {
                _Lend = SteelEnd.InFiele(f);
            }
            t = f.ReadBool();
            if (t)
            {
                _Rend = SteelEnd.InFiele(f);
            }
        }

        /// <summary>
        /// 长度分隔
        /// </summary>
        /// <param name="aL">外圈长度</param>
        /// <param name="bL">里圈长度</param>
        /// <param name="sl">根数</param>
        public static string[] FenLeng(double aL, double bL, int sl)
        {
            // Splits lengths for two alternating groups whose ends are one step D1 apart. Example:
            // aL 1000, bL 1400, sl 5 gives D1 100, a2 1100, odd sl gives b2 1300, so the groups
            // run 1000..1400 and 1100..1300 before UtilityB.GetLen_1. With sl 4, b1 drops instead,
            // giving 1000..1266.7 and 1133.3..1400. GetLiaoBiao calls this only with sl above 1,
            // so sl-1 is not zero there.
            double a1 = aL;
            double a2 = aL;
            double b1 = bL;
            double b2 = bL;

            int aa = sl / 2;
            double D1 = Math.Abs(aL - bL) / (sl - 1);
            int B = aL < bL ? 1 : -1;
            a2 = a2 + D1 * B;

            if (sl % 2 == 0)
            {
                b1 = b1 - D1 * B;
            }
            else
            {
                b2 = b2 - D1 * B;
            }


     
            // Each pair prints as one length when its ends differ by under 30, and as "a|b"
            // otherwise.
            return new string[] { Math.Abs(a1- b1) < 30 ? UtilityB.GetLen_1(a1).ToString() : UtilityB.GetLen_1(a1) + "|" + UtilityB.GetLen_1(b1),
                Math.Abs(a2 - b2) < 30 ? UtilityB.GetLen_1(a2).ToString() : UtilityB.GetLen_1(a2) + "|" + UtilityB.GetLen_1(b2) };
        }

        public override bool Explode(List<Entity> es)
        {
            // Rebuilds the annotated bar from Draw2, with Lin and Rin applied. It replaces it with
            // one SteelLine carrying the GetLen count and lengths, the hooks, text heights, layer
            // and color.
            Point2d sp = LL.Point + FV * SP;
            sp = sp + FV * ((EP - SP) * JP);
            Line2d l = new Line2d(sp, FV.Rotate90());
            Point2d p1 = LL.IntersectPoint(l);
            Point2d p2 = RL.IntersectPoint(l);
            Vector2d V = (p2 - p1).Normal();
            p1 = p1 - V * Lin;
            p2 = p2 + V * Rin;
            int sl = 0;
            int aa = 0;
            int bb = 0;
            GetLen(ref sl, ref aa, ref bb);

            SteelLine s = new SteelLine(new SL_2JB_2ZJ(sl, _JBZJ.JB1, _JBZJ.ZJ1, _JBZJ.JB2, _JBZJ.ZJ2), p1, p2, textPoint);
            s.LineWidth = (uint)lineWidth;
            s.NumString = NumString;
            s.LEnd = LEnd;
            s.REnd = REnd;
            s.SetCustomLen(aa, bb);
            s.TextHeight1 = TextHeight1;
            s.TextHeight2 = TextHeight2;
            s.TextHeight3 = TextHeight3;
            s.Layer = this.Layer;
            s.Color = this.Color;
            es.Add(s);
            return true;
        }

        /// <summary>
        /// 获得料表
        /// </summary>
        public void GetLiaoBiao(List<object> outS)
        {
            // Adds one material row, or two when _JBZJ.is2ZJ holds and there is more than one bar.
            // Cang is the larger of the two lengths.
            int sl = 0;
            int aa=0;
            int bb=0;
            GetLen(ref sl, ref aa, ref bb);

            JianTu a = new JianTu();
            JianTu da = null;
            if (LEnd != null)
            {
                a.LWG = LEnd.LiaoBiao();
            }
            if (REnd != null)
            {
                a.RWG = REnd.LiaoBiao();
            }
            a.BH = NumString;
            a.BZ = "起步"+_JBZJ.JJ;
            a.Cang = Math.Max(aa, bb);
            a.JB = new JB_ZJ(_JBZJ.JB1, _JBZJ.ZJ1);
            a.isHeBing = bb == 0;
            if (_JBZJ.is2ZJ && sl>1)
            {
                da = a.Copy();
                string[] ls = null;
                if(bb==0)
                {
                    ls = new string[] { aa.ToString(), aa.ToString() };
                }
                else
                {
                    ls = FenLeng(aa, bb, sl);
                }
                // The second row takes the rounded-down half, so 5 bars split into 2 and 3.
                da.SL = sl/ 2;
                a.SL = sl - da.SL;
                a.LEN = new string[] { ls[0] };
                da.LEN = new string[] { ls[1] };
                da.JB = new JB_ZJ(_JBZJ.JB2, _JBZJ.ZJ2);
            }
            else
            {
                // With a single row, one length is listed when GetLen zeroed bb; otherwise "aa|bb"
                // is listed.
                a.LEN = new string[] { a.isHeBing ? aa.ToString() : aa + "|" + bb };
                a.SL = sl;
            }

            outS.Add(a);
            if (da != null)
            {
                outS.Add(da);
            }

         }

        /// <summary>
        /// 编号
        /// </summary>
        [Category("缩尺钢筋"), DisplayName("编号")]
        [EntityAttribute(Matching = true)]
        public string NumString { 
            get { return _NumString; } 
            set 
            { 
                // Null becomes empty and other values are trimmed. An all-space number therefore
                // hides the number label in Draw2.
                if(value==null)
                {
                    _NumString = "";
                }
                else
                {
                    _NumString = value.Trim();
                }
            } 
        }
        string _NumString;


        [Category("缩尺钢筋")]
        [DisplayName("起弯钩"), Editor(typeof(WanGouEditorUI), typeof(UITypeEditor))]
        [EntityAttribute(Matching = true)]
        public SteelEnd LEnd { get { return _Lend; } set { _Lend = SteelEnd.Copy(value); } }
        SteelEnd _Lend;


        [Category("缩尺钢筋")]
        [DisplayName("止弯钩"), Editor(typeof(WanGouEditorUI), typeof(UITypeEditor))]
        [EntityAttribute(Matching = true)]
        public SteelEnd REnd { get { return _Rend; } set { _Rend = SteelEnd.Copy(value); } }
        SteelEnd _Rend;

        [Category("缩尺钢筋")]
        [DisplayName("起步距")]
        [EntityAttribute(Matching = true)]
        public int QbLong
        {
            get { return QB; }
            set 
            {
                // Negative input is made positive and the result is capped at 100; for example
                // -150 becomes 100.
                QB = Math.Min(100, Math.Abs(value));
            }
        }

        [Browsable(false)]
        public JB_2ZJ_JJ JBZJ
        {
            get { return (JB_2ZJ_JJ)_JBZJ.ToString(); }
            // The value is accepted only when isMethod is true; otherwise the old value stays.
            set { if (value.isMethod) _JBZJ = value; }
        }


        [Category("缩尺钢筋")]
        [DisplayName("直径")]
        [EntityAttribute(Matching = true)]
        public string JBZJString
        {
            get { return (_JBZJ).ToString(); }
            set
            {
                JB_2ZJ_JJ q = new JB_2ZJ_JJ(value);
                if (q.isMethod)
                {
                    _JBZJ = q;
                }
            }
        }

        /// <summary>
        /// 线宽
        /// </summary>
        [Category("缩尺钢筋")]
        [DisplayName("线宽")]
        [EntityAttribute(Matching = true)]
        public int LineWidth
        {
            get { return lineWidth; }
            // The width is kept within 0..100 the same way QbLong keeps QB.
            set { lineWidth = Math.Min(100, Math.Abs(value)); }
        }
        int lineWidth;

        /// <summary>
        /// [0] is the number label, [1] the count label and [2] the length label. Each is kept
        /// within 0..800 by its property, and Draw2 skips the number label when [0] is 0.
        /// </summary>
        int[] textHeight;

        [Category("缩尺钢筋")]
        [DisplayName("编号字高")]
        [EntityAttribute(Matching = true)]
        public int TextHeight1 { get { return textHeight[0]; } set { textHeight[0] = Math.Min(800, Math.Abs(value)); } }

        [Category("缩尺钢筋")]
        [DisplayName("直径字高")]
        [EntityAttribute(Matching = true)]
        public int TextHeight2 { get { return textHeight[1]; } set { textHeight[1] = Math.Min(800, Math.Abs(value)); } }

        [Category("缩尺钢筋")]
        [DisplayName("长度字高")]
        [EntityAttribute(Matching = true)]
        public int TextHeight3 { get { return textHeight[2]; } set { textHeight[2] = Math.Min(800, Math.Abs(value)); } }

        /// <summary>
        /// Fraction 0..1 along the extended annotated bar, set by grip 2.
        /// </summary>
        double textPoint;

        /// <summary>
        /// Returns the annotated bar's hits on LL and RL, without Lin or Rin.
        /// </summary>
        public void GetGeometry(ref Point2d sp, ref Point2d ep)
        {
            Point2d pp = LL.Point + FV * SP;
            pp += FV * ((EP - SP) * JP);
            Line2d l = new Line2d(pp, FV.Rotate90());
            sp = LL.IntersectPoint(l);
            ep = RL.IntersectPoint(l);
        }

        public override bool Extend(ExtendEntity e)
        {
            if (Color.R == 255 && Color.G == 0 && Color.B == 0)
            {
                return false;
            }
            Point2d sp = LL.Point + FV * SP;
            sp += FV * ((EP - SP) * JP);
            Line2d l = new Line2d(sp, FV.Rotate90());
            Point2d p1 = LL.IntersectPoint(l);
            Point2d p2 = RL.IntersectPoint(l);
            Vector2d V = (p2 - p1).Normal();
            p1 -= V * Lin;
            p2 += V * Rin;

            //内包
            if (e.Bound.Contain(p1))
            {
                if (e.Bound.Contain(p2))
                {
                    return false;
                }
            }


            Point2d mp = e.Bound.MPoint;
            // L is half the bar length along V and a is the boundary midpoint's distance from the
            // start. a < L picks the start end (LL) and anything else picks the end end (RL).
            double L = V * (p2 - p1) / 2;
            double a = V * (mp - p1);
            if (e.IsKeyword)
            {
                // Keyword mode moves the chosen guide outward by the expression value, evaluated
                // with ZJ set to ZJ1. A result of 0 means no change.
                double num = Exp.Eval(e.Expression, false, new object[] { "ZJ", _JBZJ.ZJ1 });
                if (num == 0) return false;
                if (a < L)
                {

                    LL.Point -= V * num;
                }
                else
                {
                    RL.Point += V * num;
                }
                return true;
            }



            Point2d? t1 = null;
            Point2d? t2 = null;
            // t1 serves the start end and t2 the end end. The guide moves by the signed distance
            // along V from the current extended end to the hit.
            e.Intersect(new SegmentLine2d(p1, p2), ref t1, ref t2);


            if (t1 == null && t2 == null)
            {
                return false;
            }

            if (a < L)
            {
                if (t1 != null)
                {
                    a = V * (p1 - t1.Value);
                    LL.Point -= V * a;
                    return true;
                }
            }
            else
            {
                if (t2 != null)
                {
                    a = V * (t2.Value - p2);
                    RL.Point += V * a;
                    return true;
                }
            }

            // Falls back to the base behaviour when the chosen end has no intersection.
            return base.Extend(e);
        }
    }
}
