/*
 * Models a bar drawn as a polyline. Each vertex (MPT) may carry a typed length override and a list
 * of joints on the straight segment that starts there; the bar also has a leader label and
 * optional marks at each end. Draw builds the outline from Draw4 (start), the interior vertices
 * and Draw5 (finish), then calls Draw1 for segment lengths and Draw9 for the label. Draw1 and
 * Draw9 take an object that is a Geometry to paint, a List<Grip> to fill or a BookOutput to export
 * to, so one walk over the segments serves drawing, GetGripPoints and SendOut. Grip drags and
 * typed text come back through MoveGripPoints and ReceiveInput, which change the vertices, joints,
 * label point or text fields. WriteFiele and ReadFiele store the same fields in the same order.
 */
using BasePlate;
using System;
using System.Collections.Generic;
using System.Linq;
using Grand;
using Snow;
using System.ComponentModel;
using System.Text.RegularExpressions;

namespace BaseLib
{
    public class MultiLines : Entity
    {
        /// <summary>
        /// Vertices in order. A C value of 0 means the segment to the next vertex is straight; any
        /// other value is passed to Arc2d.CreatorArc as an arc. Draw1 uses the end point of the
        /// last segment, so drawing expects at least two entries. The parameterless constructor
        /// leaves this null.
        /// </summary>
        internal MPT[] Points;
        internal SL_JB_ZJ JBZJ;
        internal string Name;
        internal string BZText;
        /// <summary>
        /// NPoint1 is where the leader bends and the label text sits; NPoint2 is the point on the
        /// bar nearest to it, found again whenever Point is set.
        /// </summary>
        internal Point2d NPoint1, NPoint2;
        internal byte lineWidth;
        /// <summary>
        /// Three 10-bit text heights packed into one int: bits 20-29 hold the name height, bits
        /// 10-19 the JBZJ text height and bits 0-9 the segment length height. The default
        /// 200&lt;&lt;20|200&lt;&lt;10|200 is 209715200+204800+200 = 209920200.
        /// </summary>
        internal int textHeight;
        /// <summary>
        /// The low nibble of MEndType is the start end type and the high nibble the finish end
        /// type, each an index into ENDNAMES with 0 meaning no mark. MEnd_L and MEnd_R hold the
        /// number typed after type 9 and are saved only while the matching nibble is 9.
        /// </summary>
        internal byte MEndType; internal ushort MEnd_L, MEnd_R;
        /// <summary>
        /// Static, so the unit chosen through Danwei applies to every MultiLines at once. Draw1 and
        /// Draw3 format lengths with it, and ReceiveInput parses typed lengths with it.
        /// </summary>
        public static UNTI UNTI = UNTI.mm;

        public MultiLines()
        {
            this.JBZJ = (SL_JB_ZJ)"杂径";
            this.Name = "草";
            this.BZText = "";
            this.lineWidth = 50;
            this.textHeight = 200 << 20 | 200 << 10 | 200;
        }

        /// <summary>
        /// Builds the bar from an existing polyline and places the label beside it.
        /// </summary>
        public MultiLines(DbPolyline pl)
        {
            this.JBZJ = (SL_JB_ZJ)"杂径";
            this.Name = "";
            this.BZText = "";
            this.lineWidth = 50;
            this.textHeight = 200 << 20 | 200 << 10 | 200;

            pl.Collinear();
            Points = new MPT[pl.PointCount];
            Point2d pt = pl.GetVertex(0).Point();
            Bound2d bd = new Bound2d(pt);
            for (int i = 0; i < pl.PointCount; i++)
            {
                Points[i] = (MPT)pl.GetVertex(i);
                bd.Add((Point2d)Points[i]);
            }
            // A wide bar gets its label just under the top middle of its bounding box; otherwise
            // the label goes just left of the middle of the right edge. For a box from (0,0) to
            // (1000,400) this gives (499,399).
            if (bd.X2 - bd.X1 > bd.Y2 - bd.Y1)
            {
                pt = new Point2d(bd.X1 + (bd.X2 - bd.X1) * 0.5 - 1, bd.Y2 - 1);
            }
            else
            {
                pt = new Point2d(bd.X2 - 1, bd.Y1 + (bd.Y2 - bd.Y1) * 0.5 - 1);
            }
            // Setting Point also finds NPoint2 on the new bar.
            this.Point = pt;

            // Moves the label to 500 units from the bar along NPoint2->NPoint1, with v.R() applied
            // when that line has a negative X or Y part. The -1 offsets keep NPoint1 off a
            // straight horizontal or vertical bar. For a bar from (0,0) to (1000,0), the box gives
            // (499,-1), NPoint2 is (499,0) and v is (0,-1) rather than zero.
            Vector2d v = NPoint1 - NPoint2;
            if (v.Y < 0 || v.X < 0) v = v.R();
            NPoint1 = NPoint2 + v.Normal() * 500;
        }

        //按钢筋类编辑
        #region
        [Category("钢筋"), DisplayName("编号")]
        public string BianHao
        {
            get { return this.Name; }
            set { this.Name = value.Trim(); }
        }

        [Category("钢筋"), DisplayName("线宽")]
        public byte LineWidth { get { return lineWidth; } set { lineWidth = Math.Max((byte)1, value); } }

        [Category("钢筋"), DisplayName("字高(编号)")]
        public int nameTextH
        {
            // Shifts the field down and masks it to 10 bits, so the result is 0-1023.
            get { return this.textHeight >> 20 & 1023; }
            set
            {
                // Negative input is taken by its magnitude and capped at 1023 so it fits the
                // field. A value of 0 is allowed, and Draw9 then skips the name.
                if (value < 0) value = -value;
                if (value > 1023) value = 1023;
                // Keeps the low 20 bits, which hold the other two heights, and writes the new
                // value into bits 20-29. For example, 250 stores 250<<20 there.
                this.textHeight = (this.textHeight & 0xFFFFF) | (value << 20);
            }
        }

        [Category("钢筋"), DisplayName("字高(直径)")]
        public int zhiJinH
        {
            get { return this.textHeight >> 10 & 1023; }
            set
            {
                if (value < 0) value = -value;
                if (value > 1023) value = 1023;
                // The mask 0x3FF003FF keeps bits 0-9 and 20-29, so only the middle field changes.
                this.textHeight = (this.textHeight & 0x3FF003FF) | (value << 10);
            }
        }

        [Category("钢筋"), DisplayName("字高(长度)")]
        public int lengthH
        {
            get { return this.textHeight & 1023; }
            set
            {
                // Unlike the other two heights, the length text height has a floor of 10.
                if (value < 10) value = 10;
                if (value > 1023) value = 1023;
                this.textHeight = (this.textHeight & 0x3FFFFC00) | value;
            }
        }

        [Category("钢筋"), DisplayName("单位")]
        public UNTI Danwei { get { return UNTI; } set { MultiLines.UNTI = value; } }

        /// <summary>
        /// The index is an end type stored in a MEndType nibble. Index 0 is the empty name for no
        /// mark. Draw4 and Draw5 turn 1-6 into extra polyline points and draw 7-9 as separate
        /// marks.
        /// </summary>
        static string[] ENDNAMES = new string[] { "", "平直", "90度钩", "45度钩", "135度钩", "135度钩加长", "直角弯钩", "圆弯钩", "45度圆斜钩", "三摺尺寸" };

        [Category("钢筋"), DisplayName("起端")]
        public string L_End
        {
            // With start type 9 and MEnd_L 300, the result is ENDNAMES[9] followed by "300". A
            // length of 0 adds nothing.
            get { int i = MEndType & 15; return ENDNAMES[i] + (i == 9 && MEnd_L != 0 ? (MEnd_L.ToString()) : ""); }
            set
            {
                // GuiFan clears MEnd_L before matching. A result of -1 leaves the type nibble as
                // it was.
                int i = this.GuiFan(value, ref MEnd_L);
                if (i != -1) MEndType = (byte)((MEndType & 240) | i);
            }
        }

        [Category("钢筋"), DisplayName("止端")]
        public string R_End
        {
            get { int i = MEndType >> 4; return ENDNAMES[i] + (i == 9 && MEnd_R != 0 ? (MEnd_R.ToString()) : ""); }
            set
            {
                int i = this.GuiFan(value, ref MEnd_R);
                if (i != -1) MEndType = (byte)((MEndType & 15) | (i << 4));
            }
        }

        [Category("钢筋"), DisplayName("备注")]
        public string BeiZhu
        {
            get { return this.BZText; }
            set
            {
                this.BZText = value.Trim(); 
            }
        }

        /// <summary>
        /// Maps typed end text to an ENDNAMES index. Blank text gives 0, text that starts with no
        /// known name gives -1, and for index 9 the first run of digits after the name becomes len.
        /// </summary>
        private int GuiFan(string value, ref ushort len)
        {
            len = 0;
            value = value.Trim().ToUpper();
            // len was already reset to 0, so a call keeps only the value it finds itself.
            if (value == "") return 0;
            int k = -1;
            for (int i = ENDNAMES.Length - 1; i >= 1; i--)
            {
                // The scan takes the first name that is a prefix, from the end of ENDNAMES. "135度钩加长"
                // comes after "135度钩", so text starting with the longer name resolves to index 5.
                if (value.StartsWith(ENDNAMES[i]))
                {
                    k = i;
                    break;
                }
            }
            if (k == -1) return k;
            if (k > 9) k -= 3;
            // For the higher types the "MM" unit text is removed, so only the number is left after
            // the name.
            if (k > 6)
            {
                value = value.Replace("mm", "");
                value = value.Replace("MM", "");
                value = value.Replace("Mm", "");
            }

            if (k == 9)
            {
                // The length is the number after the name (the getters write it right after it;
                // typed text may put "从" between), its unit already removed above.
                string reg = @"\d+";
                // Only the text after the matched name is searched. For ENDNAMES[9] followed by
                // "250MM", rest becomes "250" and len is 250.
                string rest = value.Substring(ENDNAMES[k].Length);
                if (Regex.IsMatch(rest, reg))
                {
                    Match v = Regex.Match(rest, reg);
                    len = (ushort)Text.Val(v.Value);
                }
            }
            return k;
        }
        #endregion

        /// <summary>
        /// Builds one polyline and draws it. Draw4 adds the start with any hook points before it,
        /// the loop adds the interior vertices with their C values, and Draw5 adds the finish with
        /// any hook points after it. Lengths and the label are then drawn on the same Geometry.
        /// </summary>
        public override void Draw(Geometry g)
        {
            // Each end adds at most three points, so six extra slots cover both ends.
            List<PolyPoint> pts = new List<PolyPoint>(Points.Length + 6);

            this.Draw4(g, pts);
            for (int i = 1; i < Points.Length - 1; i++)
            {
                pts.Add(Points[i].PT);
            }
            this.Draw5(g, pts);

            g.DrawPolyline(pts, this.LineWidth, false);

            this.Draw1(g);
            this.Draw9(g);
        }

        /// <summary>
        /// Draws the leader and its two texts, or makes grips for them. The JBZJ text carries any
        /// remark after a comma, and the name goes above the leader.
        /// </summary>
        public void Draw9(object g)//画编号之类的文字
        {
            int hh = this.zhiJinH;//直径字高
            int ch = this.nameTextH;


            // With both heights at 0, nothing is drawn and no text grips are made.
            if (hh == 0 && ch == 0) return;

            // The leader runs from NPoint2 on the bar to NPoint1, then 600 units to the right.
            if (g is Geometry)
            {
                (g as Geometry).DrawPolyline(
                    new Point2d[] { this.NPoint2, this.NPoint1, this.NPoint1 + new Vector2d(600, 0) }, 1, false
                    );
            }

            Point3d pt;

            Point2d doff;
            // When the name is shown, the JBZJ text is placed 30 below NPoint1. Otherwise it is
            // placed its own height plus 30 above.
            if (Name != "" && nameTextH > 0)
            {
                doff = NPoint1 + new Vector2d(50, -30);
            }
            else
            {
                doff = NPoint1 + new Vector2d(50, hh + 30);
            }
            pt = doff.To3d();
            if (g is Geometry)
            {
                // Written as JBZJ then ",remark". The text is tagged Grip.COM, the key under which
                // ReceiveInput reads name, JBZJ and remark back from this layout.
                string v = JBZJ.RepString + (BZText == "" ? "" : "," + BZText);
                ((Geometry)g).EditText(Grip.COM);
                ((Geometry)g).DrawString(v, pt, hh, 0, 0.7, 8);
            }
            else if (g is List<Grip>)
            {
                ((List<Grip>)g).Add(new FindTextGrip(this, pt + new Vector3d(hh / 2, -hh / 2, 0), Grip.DT));
            }

            if (Name != "" && nameTextH > 0)
            {
                if (g is Geometry)
                {
                    ((Geometry)g).EditText(Grip.NB);

                    ((Geometry)g).DrawString(Name, (NPoint1 + new Vector2d(50, 30)).To3d(), ch, 0, 0.7, 0);
                }
                else if (g is List<Grip>)
                {
                    // The name grip sits half the name height further right and up than the drawn
                    // text origin.
                    int fnh = ch / 2; doff = NPoint1 + new Vector2d(fnh + 50, fnh + 30);
                    ((List<Grip>)g).Add(new FindTextGrip(this, doff.To3d(), Grip.NB));
                }
            }
        }

        //加工尺寸
        public void Draw1(object g)
        {
            #region
            // Walks every segment once in order. Straight segments go to Draw3 and arcs are
            // measured here. Geometry gets length texts, a BookOutput gets each vertex, end name
            // and length, and a List<Grip> gets a grip per vertex plus a text grip per segment.
            // Only the grip walk builds a CHANG, which totals lengths and bend deductions for the
            // joint grips that Draw3 makes.
            CHANG c = (g is List<Grip> ? new CHANG((int)this.JBZJ.ZJ) : null);

            MPT sp = null, ep = null;
            for (int i = 0; i < Points.Length - 1; i++)
            {
                sp = Points[i];
                ep = Points[i + 1];
                int ui = i;
                if (g is List<Grip>)
                {
                    ((List<Grip>)g).Add(new Grip(this, sp.PT.To3d(), ui));
                }
                else if (g is BookOutput)
                {
                    (g as BookOutput).AddPoint(sp.PT.X, sp.PT.Y, sp.PT.C);
                    (g as BookOutput).AddJentou(i == 0 ? this.L_End : "", 0);
                }
                // For a straight segment, Draw3 writes the length or lengths, split at any joints.
                // The text grip is centred half a text height plus 30 off the segment.
                if (sp.PT.C == 0)
                {
                    this.Draw3(g, sp, ep, ui, c);
                    if (g is List<Grip>)
                    {
                        AddGrip(sp.PT.Point(), ep.PT.Point(), lengthH / 2 + 30, ui, g);
                    }
                    continue;
                }

                // An arc breaks the bend chain, so no bend angle is counted across it.
                if (c != null) c.Ignore();

                if (g is Geometry)
                {
                    ((Geometry)g).EditText(ui);
                }
                // CreatorArc returns null when no arc fits the two points and C; the chord length
                // is then used.
                object o = Arc2d.CreatorArc(sp.PT.Point(), ep.PT.Point(), sp.PT.C);
                if (o != null)
                {
                    Arc2d a = (Arc2d)o;
                    int len = (int)Math.Round(a.Length());
                    // A typed LEN replaces the measured length everywhere: in the text, in the
                    // export and in the CHANG total.
                    if (sp.LEN != SLength.ZERO) len = (int)sp.LEN;

                    if (g is Geometry)
                    {
                        // The text offset is the arc height plus 30, so the text stays clear of
                        // the curve.
                        Geometry.DrawLineString((Geometry)g, Text.ToUnitString(len.ToString(), (int)UNTI), sp.PT.Point(), ep.PT.Point(), this.lengthH, sp.PT.C < 0, a.Height() + 30, 0.7);
                    }
                    else if (g is BookOutput)
                    {
                        (g as BookOutput).AddLength(len);
                    }
                    else if (g is List<Grip>)
                    {
                        AddGrip(sp.PT.Point(), ep.PT.Point(), a.Height() + lengthH / 2 + 30, ui, g);
                    }
                    if (c != null) c.AddLen(len);

                }
                else
                {
                    SLength len = (int)Math.Round((sp.PT.Point() - ep.PT.Point()).Length());
                    if (sp.LEN != SLength.ZERO) len = sp.LEN;

                    if (g is Geometry)
                    {
                        Geometry.DrawLineString((Geometry)g, len.ToString((int)UNTI), sp.PT.Point(), ep.PT.Point(), this.lengthH, 30, 0.7);
                    }
                    else if (g is BookOutput)
                    {
                        (g as BookOutput).AddLength(len);
                    }
                    else if (g is List<Grip>)
                    {
                        AddGrip(sp.PT.Point(), ep.PT.Point(), lengthH / 2 + 30, ui, g);
                    }
                    if (c != null) c.AddLen(len);
                }
            }

            // ep is the end of the last segment, so the final vertex gets grip index
            // Points.Length-1 and the export gets the finish end name.
            if (g is List<Grip>)
            {
                ((List<Grip>)g).Add(new Grip(this, ep.PT.To3d(), (int)Points.Length - 1));
            }
            else if (g is BookOutput)
            {
                (g as BookOutput).AddPoint(ep.PT.X, ep.PT.Y, ep.PT.C);
                (g as BookOutput).AddJentou(this.R_End, 0);
            }

            // Lengths added after Draw3 made the last joint grip become that grip's Right value.
            // GetLen also empties the CHANG.
            if (c != null && c.Grip != null) c.Grip.Right = c.GetLen();
            #endregion
        }

        /// <summary>
        /// Places a FindTextGrip at the segment midpoint, moved off units along a perpendicular.
        /// The direction is multiplied by Geometry.Reading before it is turned 90 degrees. For
        /// segment (0,0)-(1000,0) with lengthH 200, Draw1 passes an off of 130, so the grip lands
        /// 130 from (500,0).
        /// </summary>
        void AddGrip(Point2d sp, Point2d ep, double off, int id, object gs)
        {
            SegmentLine2d l = new SegmentLine2d(sp, ep);
            Point2d fp = l.MidPoint;
            Vector2d vv = l.Vector().Normal();
            vv *= Geometry.Reading(vv);
            vv = vv.Rotate90();
            fp += vv * off;
            ((List<Grip>)gs).Add(new FindTextGrip(this, fp.To3d(), id));
        }

        /// <summary>
        /// Writes the length of one straight segment. Without joints this is the typed LEN or the
        /// rounded geometric length. With joints the segment is split into pieces, each measured
        /// from the far end of the previous lap to the far end of the next lap, so a lap counts in
        /// both pieces it joins.
        /// </summary>
        void Draw3(object g, MPT spt, MPT ept, int ui, CHANG CHANGS)
        {
            Point2d sp = (Point2d)spt, ep = (Point2d)ept;
            // A typed length without joints is used as it stands, but its direction still feeds
            // the bend chain.
            if (spt.Jtous == null && spt.LEN != SLength.ZERO)
            {
                if (g is Geometry)
                {
                    ((Geometry)g).EditText(ui);
                    Geometry.DrawLineString((Geometry)g, spt.LEN.ToString((int)UNTI), sp, ep, this.lengthH, 30, 0.7);
                }
                else if (g is BookOutput)
                {
                    (g as BookOutput).AddLength(spt.LEN);
                }
                if (CHANGS != null) CHANGS.AddLen(spt.LEN);


                if (CHANGS != null) CHANGS.AddVector((ep - sp).Normal());
                return;
            }

            Vector2d v = (ep - sp).Normal();
            // v is the unit direction, so dd is the segment length.
            double dd = v * (ep - sp);
            if (CHANGS != null) CHANGS.AddVector(v);

            int d2 = 0;
            if (spt.Jtous == null)
            {
                d2 = (int)Math.Round(dd);
                if (g is Geometry)
                {
                    ((Geometry)g).EditText(ui);
                    Geometry.DrawLineString((Geometry)g, Text.ToUnitString(d2.ToString(), (int)UNTI), sp, ep, this.lengthH, 30, 0.7);
                }
                else if (g is BookOutput)
                {
                    (g as BookOutput).AddLength(d2);
                }
                if (CHANGS != null) CHANGS.AddLen(d2);

                return;
            }
            // leno is the running distance to the last joint, either geometric or scaled from
            // LEN.Min. lessp and lessl are where the previous piece's text ends and that joint's
            // half lap.
            double leno = 0;
            Point2d lessp = sp;
            int lessl = 0;
            for (int i = 0; i < spt.Jtous.Count; i++)
            {
                double len = dd * spt.Jtous[i].X;
                double llen = 0;
                // With a typed length, pieces are scaled from LEN.Min by the joint fractions,
                // while the marks stay at the geometric positions.
                if (spt.LEN != SLength.ZERO)
                {
                    llen = (double)spt.LEN.Min * spt.Jtous[i].X;
                    double l = llen; llen -= leno; leno = l;
                }
                else
                {
                    llen = len - leno;
                    leno = len;
                }
                Point2d pt = sp + v * len;
                // jl is half the joint's lap LEN. A lap of 0 is drawn as a 160-long mark (80 each
                // side) and adds nothing to the lengths.
                int jl = spt.Jtous[i].LEN / 2;
                int half = jl == 0 ? 80 : jl;
                // Example: a 3000-long segment has one joint at X 0.5 with lap 400. Then jl is 200
                // and the first piece is 1500+0+200 = 1700. lessl becomes 200, and the tail is
                // round(3000-1500)+200 = 1700. The two pieces sum to the segment plus one lap.
                int dr = (int)(Math.Round(llen) + lessl + jl);

                if (g is Geometry)
                {
                    ((Geometry)g).DrawPolyline(new Point2d[]
                    {
                        pt-v*half,
                        pt+v*half
                    }, 100, false);
                    ((Geometry)g).EditText(new Tuple<int, int>(ui, i));
                    Geometry.DrawLineString((Geometry)g, Text.ToUnitString(dr.ToString(), (int)UNTI), lessp, pt + v * jl, this.lengthH, 30, 0.7);
                }
                else if (g is List<Grip>)
                {
                    // In the grip walk this piece closes the running CHANG total. GetLen, which
                    // also clears it, gives the joint grip the bar length since the start or the
                    // previous joint, with bend deductions included.
                    CHANGS.AddLen(dr);
                    CHANGS.Grip = new MulJeTouGrip(this, pt.To3d(), v, ui, i, CHANGS.GetLen());
                    ((List<Grip>)g).Add(CHANGS.Grip);
                }
                else if (g is BookOutput)
                {
                    (g as BookOutput).AddPoint(pt.X, pt.Y, 0);
                    (g as BookOutput).AddJentou("Q", 0);
                    (g as BookOutput).AddLength(dr);
                }
                // The next piece starts half a lap back from the joint, so its text overlaps the
                // lap.
                lessp = pt - v * jl; lessl = jl;
            }

            // The tail runs from the last joint to the segment end, with that joint's half lap
            // added. Its text is tagged (ui,-1), which ReceiveInput treats as the last piece.
            SLength len2=0;
            if (spt.LEN != SLength.ZERO)
            {
                SLength len1 = spt.LEN - (int)Math.Round(leno);
                len1 += lessl;
                len2 = len1;
            }
            else
            {
                len2 = (int)(Math.Round(dd - leno)) + lessl;
            }
            if (CHANGS != null) CHANGS.AddLen(len2);

            if (g is Geometry)
            {
                ((Geometry)g).EditText(new Tuple<int, int>(ui, -1));
                Geometry.DrawLineString((Geometry)g, len2.ToString((int)UNTI), lessp, ep, lengthH, 30, 0.7);
            }
            else if (g is BookOutput)
            {
                (g as BookOutput).AddLength(len2);
            }
        }

        /// <summary>
        /// Draws a 150-long stroke from the end point along v; Draw4 and Draw5 use it for type 9.
        /// </summary>
        void Draw6(Geometry g, Point2d sp, Vector2d v)
        {
            g.DrawPolyline(new Point2d[]
            {
                        sp,
                        sp + v * 150
            }, 100, false);
        }

        /// <summary>
        /// Draws three cross strokes, each 140 long and 70 apart along v, starting at the end
        /// point; used for type 7.
        /// </summary>
        void Draw7(Geometry g, Point2d sp, Vector2d v)
        {
            Vector2d v2 = v.Rotate90();
            for (int i = 0; i < 3; i++)
            {
                g.DrawLine(sp + v2 * 70, sp - v2 * 70);
                sp += v * 70;
            }
        }

        void Draw8(Geometry g, Point2d sp, Vector2d v)
        {
            sp += v * 30;
            // Adding v to the perpendicular slants the strokes and makes them longer than Draw7's;
            // they also start 30 in. Used for type 8.
            Vector2d v2 = v.Rotate90() + v;
            Point2d sp1 = sp + v2 * 70, sp2 = sp - v2 * 70;
            for (int i = 0; i < 3; i++)
            {
                g.DrawLine(sp1, sp2);
                sp1 += v * 70;
                sp2 += v * 70;
            }
        }


        /// <summary>
        /// Adds the start of the outline to pts. v1 is the direction from the start into the bar:
        /// toward Points[1], or along the arc tangent. Hook points go before the start, so the
        /// polyline runs hook first.
        /// </summary>
        void Draw4(Geometry g, List<PolyPoint> pts)//起端
        {
            int i = MEndType & 15;
            if (i == 0)
            {
                pts.Add(Points[0].PT);
                return;

            }
            Vector2d v1 = Vector2d.ZERO;
            Point2d sp = Points[0].PT.Point();
            if (Points[0].PT.C == 0)
            {
                Vector2d v = Points[1].PT.Point() - sp;
                v1 = v.Normal();
            }
            else
            {
                // For an arc start, the tangent is the radius direction turned 90 degrees,
                // reversed when C is positive. A null arc falls back to the chord direction.
                object o = Arc2d.CreatorArc(sp, Points[1].PT.Point(), Points[0].PT.C);
                if (o != null)
                {
                    Arc2d a = (Arc2d)o;
                    Vector2d v = a.Circle - sp;
                    Vector2d v2 = v.Normal();
                    v1 = v2.Rotate90();
                    if (Points[0].PT.C > 0)
                        v1 = v1.R();
                }
                else
                {
                    v1 = (Points[1].PT.Point() - sp).Normal();
                }
            }

            // Types 7-9 leave the outline alone and draw a separate mark at the start.
            if (i > 6)
            {
                pts.Add(Points[0].PT);
                if (i == 7) Draw7(g, sp, v1);
                else if (i == 8) Draw8(g, sp, v1);
                else if (i == 9) Draw6(g, sp, v1);
                return;
            }

            // Types 4-6 reuse the shapes of 1-3 with the perpendicular reversed, and k negates the
            // hook's curve value, giving the mirrored hook.
            Vector2d v2const = v1.Rotate90(); int k = 1;
            if (i > 3)
            {
                v2const = v2const.R();
                i -= 3;
                k = -1;
            }
            // On a straight start, types 2 and 3 begin their hook 70 along the bar. The first
            // vertex is then replaced by that point, keeping the original C.
            sp = (Points[0].PT.C == 0 && i != 1 ? sp + v1 * 70 : sp);
            switch (i)
            {
                case 1:
                    {
                        // Type 1 puts a 150-long tail perpendicular to the bar before the start.
                        pts.Add(new PolyPoint(sp + v2const * 150));
                        pts.Add(Points[0].PT);
                        break;
                    }
                case 2:
                    {
                        pts.Add(new PolyPoint(sp + v1 * 30 + v2const * 200));
                        // The middle point carries the curve value 0.6745*k for the segment into
                        // the bar; case 3 uses 1*k instead.
                        pts.Add(new PolyPoint(sp - v1 * 50 + v2const * 120, 0.6745 * k));
                        pts.Add(new PolyPoint(sp, Points[0].PT.C));
                        break;
                    }
                case 3:
                    {
                        pts.Add(new PolyPoint(sp + v1 * 70 + v2const * 140));
                        pts.Add(new PolyPoint(sp + v2const * 140, 1 * k));
                        pts.Add(new PolyPoint(sp, Points[0].PT.C));
                        break;
                    }
                default:
                    {
                        pts.Add(Points[0].PT);
                        break;
                    }
            }
        }

        /// <summary>
        /// Mirror of Draw4 for the finish. v1 points from the last vertex back along the bar, and
        /// hook points come after the end, so the polyline finishes on the hook.
        /// </summary>
        void Draw5(Geometry g, List<PolyPoint> pts)//止端
        {
            int i = MEndType >> 4;
            if (i == 0)
            {
                pts.Add(Points[Points.Length - 1].PT);
                return;
            }
            Vector2d v1 = Vector2d.ZERO;
            PolyPoint ept = Points[Points.Length - 1].PT;
            PolyPoint fp = Points[Points.Length - 2].PT;
            Point2d sp = ept.Point();
            int dis = 1;
            if (fp.C == 0)
            {
                Vector2d v = fp.Point() - sp;
                v1 = v.Normal();
            }
            else
            {
                object o = Arc2d.CreatorArc(fp.Point(), sp, fp.C);
                if (o != null)
                {
                    Arc2d a = (Arc2d)o;
                    Vector2d v = a.Circle - sp;
                    Vector2d vn = v.Normal();
                    v1 = vn.Rotate90();
                    if (fp.C > 0)
                        v1 = v1.R();
                    // On an arc last segment, dis flips only the direction given to the marks for
                    // types 7-9. Hook shapes use v1 as computed.
                    dis = -1;
                }
                else
                {
                    v1 = (fp.Point() - sp).Normal();
                }
            }


            if (i > 6)
            {
                pts.Add(Points[Points.Length - 1].PT);
                if (i == 7) Draw7(g, sp, v1 * dis);
                else if (i == 8) Draw8(g, sp, v1 * dis);
                else if (i == 9) Draw6(g, sp, v1 * dis);
                return;
            }

            Vector2d v2 = v1.Rotate90(); int k = 1;
            if (i > 3)
            {
                v2 = v2.R();
                i -= 3;
                k = -1;
            }
            // As in Draw4, a straight finish with type 2 or 3 starts its hook 70 back along the
            // bar.
            sp = (fp.C == 0 && i != 1 ? sp + v1 * 70 : sp);
            switch (i)
            {
                case 1:
                    {
                        pts.Add(ept);
                        pts.Add(new PolyPoint(sp - v2 * 150));
                        break;
                    }
                case 2:
                    {
                        // The points are in the reverse order of Draw4. The curve value sits on
                        // the first point because it belongs to the segment that starts there.
                        pts.Add(new PolyPoint(sp, 0.6745 * k));
                        pts.Add(new PolyPoint(sp - v1 * 50 - v2 * 120));
                        pts.Add(new PolyPoint(sp + v1 * 30 - v2 * 200));
                        break;
                    }
                case 3:
                    {
                        pts.Add(new PolyPoint(sp, 1 * k));
                        pts.Add(new PolyPoint(sp - v2 * 140));
                        pts.Add(new PolyPoint(sp + v1 * 70 - v2 * 140));
                        break;
                    }
                default:
                    {
                        pts.Add(ept);
                        break;
                    }
            }
        }

        /// <summary>
        /// Geometric length of segment i, ignoring LEN: the arc length for a curved segment, and
        /// the chord when it is straight or no arc fits. ReceiveInput uses it to tell whether a
        /// typed length differs from the drawn one.
        /// </summary>
        int Length(int i)
        {
            PolyPoint sp = (PolyPoint)Points[i];
            PolyPoint ep = (PolyPoint)Points[i + 1];
            if (sp.C == 0)
            {
                Vector2d v2 = sp.Point() - ep.Point();
                return (int)Math.Round(v2.Length());
            }
            object o = Arc2d.CreatorArc(sp.Point(), ep.Point(), sp.C);
            if (o != null)
            {
                Arc2d a2 = (Arc2d)o;
                return (int)Math.Round(a2.Length());
            }
            return (int)Math.Round((sp.Point() - ep.Point()).Length());
        }

        /// <summary>
        /// Write-only. Moving the label point also recomputes NPoint2 so the leader keeps touching
        /// the bar.
        /// </summary>
        public Point2d Point
        {
            set
            {
                NPoint1 = value;
                SetPoint2();
            }
        }

        void SetPoint2()
        {
            DbPolyline pl = ToDbPolyline();
            NPoint2 = pl.Lately(NPoint1);
        }

        /// <summary>
        /// Builds an open DbPolyline from the current vertices and C values, used for the
        /// nearest-point lookups in SetPoint2 and AddJeTou.
        /// </summary>
        public DbPolyline ToDbPolyline()
        {
            return new DbPolyline(Points.Select(p => p.PT).ToArray(), 1, false);
        }

        /// <summary>
        /// After the base data the layout is: a 0 byte, the vertex count and vertices, JBZJ, name,
        /// remark, both label points, MEndType, line width and packed heights. MEnd_L and MEnd_R
        /// follow only when their end type is 9. ReadFiele reads the same order, so the two must
        /// change together.
        /// </summary>
        public override void WriteFiele(SnowFile f)
        {
            base.WriteFiele(f);
            f.WriteByte(0);
            // Null and empty Points both write a count of 0, and reading a count of 0 gives back
            // null.
            if (Points == null || Points.Length == 0)
            {
                f.WriteInt32(0);
            }
            else
            {
                f.WriteInt32(Points.Length);
                for (int i = 0; i < Points.Length; i++)
                {
                    Points[i].Write(f);
                }
            }
            this.JBZJ.Write(f);
            f.WriteText(Name);
            f.WriteText(BZText);
            f.WritePoint2d(this.NPoint1);
            f.WritePoint2d(this.NPoint2);
            f.WriteByte(this.MEndType);
            f.WriteByte(this.lineWidth);
            f.WriteInt32(textHeight);
            if ((MEndType & 15) == 9)
            {
                f.WriteUInt16(MEnd_L);
            }
            if ((MEndType >> 4) == 9)
            {
                f.WriteUInt16(MEnd_R);
            }

        }

        public override void ReadFiele(SnowFile f)
        {
            base.ReadFiele(f);
            // The leading byte is read and discarded.
            f.ReadByte();
            int len = f.ReadInt32();
            if (len == 0)
            {
                Points = null;
            }
            else
            {
                Points = new MPT[len];
                for (int i = 0; i < len; i++)
                {
                    Points[i] = new MPT(f);
                }
            }
            this.JBZJ = f.ReadObject<SL_JB_ZJ>();
            Name = f.ReadText();
            BZText = f.ReadText();
            this.NPoint1 = f.ReadPoint2d();
            this.NPoint2 = f.ReadPoint2d();

            this.MEndType = (byte)f.ReadByte();
            this.lineWidth = (byte)f.ReadByte();
            this.textHeight = f.ReadInt32();
            // Whether the end lengths follow is decided from the MEndType just read, matching the
            // conditions in WriteFiele.
            if ((MEndType & 15) == 9)
            {
                MEnd_L = f.ReadUInt16();
            }
            if ((MEndType >> 4) == 9)
            {
                MEnd_R = f.ReadUInt16();
            }
        }

        /// <summary>
        /// Grip order is: a DTNB1 grip at NPoint1 when both texts are shown, then Draw1's vertex
        /// and length grips, then Draw9's text grips.
        /// </summary>
        public override void GetGripPoints(List<Grip> grips)
        {
            if (zhiJinH > 0 && nameTextH > 0)
            {
                grips.Add(new Grip(this, NPoint1.To3d(), Grip.DTNB1));
            }
            Draw1(grips);
            Draw9(grips);
        }

        /// <summary>
        /// Joint grips move by removing the joint and re-adding one at the drop point. Text grips
        /// dropped on another text entity take that text as input. The name grip moves the label,
        /// and a vertex grip moves one vertex.
        /// </summary>
        public override void MoveGripPoints(Grip g, Vector3d offset)
        {
            if (g is MulJeTouGrip)
            {
                MulJeTouGrip mg = g as MulJeTouGrip;
                MPT mt = Points[mg.ID1];
                JETOU mt2 = mt.Jtous[mg.ID2];

                // The joint is removed first, then AddJeTou places a new one on the segment
                // nearest the drop point. If that spot is refused (an arc, within 100 of an end,
                // or too close to another lap), the joint is gone.
                Points[mg.ID1].Remove(mg.ID2);


                Point3d mp = g.Point + offset;
                AddJeTou(mp.To2d());

                return;
            }
            else if (g is FindTextGrip)//计算长度之类的文字表达式
            {
                if (!g.entity.Equals(this)) return;
                // PointSele returns the text of the first IText under the drop point, or null.
                string txt = PointSele(g.Point + offset);
                if (txt != null)
                {
                    // For length grips (non-string data), only text whose value exceeds 10 is
                    // taken.
                    if (g.Data is string || Text.Val(txt) > 10)
                    {
                        if (g.Data is string)
                        {
                            if ((string)g.Data == Grip.DT)
                            {
                                // The JBZJ text grip first tries to read a JBZJ value; text
                                // without one becomes the remark instead.
                                txt = JB.Replace(txt, true);
                                SL_JB_ZJ? s = SL_JB_ZJ.Extract(ref txt, false);
                                if (s.HasValue) JBZJ = s.Value;
                                else BZText = txt.Trim();
                            }
                            else
                            {
                                ReceiveInput(txt, g.Data);
                            }
                            base.Created();
                        }
                        else
                        {
                            if (this.ReceiveInput(txt, g.Data))
                                base.Created();
                        }
                    }
                }
                return;
            }
            else
            {
                if (g.Data is string)
                {
                    string n = (string)g.Data;
                    if (n == Grip.NB)//移动编号处
                    {
                        // Going through Point updates NPoint2 as well.
                        this.Point = NPoint1 + offset;
                        return;
                    }
                }
                else if (g.Data is int)
                {
                    int i = (int)g.Data;
                    // Moves one vertex. Joints are stored as fractions of the segment, so their
                    // positions scale with it.
                    Points[i].MovePoint(offset.X, offset.Y);
                    return;

                }
            }
        }

        /// <summary>
        /// Returns null when the entity is not in a drawing.
        /// </summary>
        string PointSele(Point3d pt)
        {
            if (this.Doc() == null) return null;
            SnowDraw doc = (SnowDraw)this.Doc();
            string txt = null;
            // The callback keeps the first IText it meets and returns true for it, and false for
            // anything else.
            doc.SeleEntityFun(doc.FormPoint(pt), et =>
             {
                 if (txt == null && et is IText)
                 {
                     txt = (et as IText).Text;
                     return true;
                 }
                 return false;
             });
            return txt;
        }

        /// <summary>
        /// Moves every vertex position and both label points. MPT.Transform changes only X and Y,
        /// so C values and joint fractions are kept.
        /// </summary>
        public override void Transform(Matrax3d m)
        {
            for (int i = 0; i < Points.Length; i++)
            {
                Points[i].Transform(m);
            }
            NPoint1 = NPoint1.Transform(m);
            NPoint2 = NPoint2.Transform(m);
        }

        /// <summary>
        /// Applies typed text to the part named by data and reports whether anything changed. data
        /// is Grip.COM for the label text, Grip.NB for the name, an int segment index for a length,
        /// or a (segment, piece) pair for a joint piece length.
        /// </summary>
        public override bool ReceiveInput(string txt, object data)
        {
            if (data is string)
            {
                string st = data as string;
                string name = "";
                if (st == Grip.COM)//设计尺寸
                {
                    bool isChanged = false;
                    // Only while the bar has no name is a leading word followed by a space taken
                    // as the name. It is stored only if a JBZJ value is also found.
                    if (this.Name == "")
                    {
                        int vc = txt.IndexOf(' ');
                        if (vc > 0)
                        {
                            string nm = txt.Substring(0, vc).Trim();
                            if (nm != this.Name)
                            {
                                name = nm;
                                isChanged = true;
                            }
                            txt = txt.Substring(vc + 1);
                        }
                    }
                    txt = JB.Replace(txt, true);
                    SL_JB_ZJ? jbzj = SL_JB_ZJ.Extract(ref txt, true);
                    if (isChanged && jbzj.HasValue) this.Name = name;

                    // The remark is updated only when a JBZJ value was found.
                    if (jbzj.HasValue)
                    {
                        string[] _S = txt.Split(',');
                        // What follows the comma (as Draw writes it) becomes the remark.
                        string bzt = (_S != null && _S.Length > 1 ? _S[1].Trim() : "");
                        if (this.BZText != bzt)
                        {
                            this.BZText = bzt;
                            isChanged = true;
                        }
                    }
                    if (jbzj.HasValue && jbzj.Value != this.JBZJ)
                    {
                        this.JBZJ = jbzj.Value;
                        isChanged = true;
                    }
                    return isChanged;
                }
                else if (st == Grip.NB)//编号
                {
                    txt = txt.Trim();
                    if (txt != Name)
                    {
                        Name = txt;
                        return true;
                    }
                }
            }
            else if (data is int)
            {
                int i = (int)data;

                // Example, for segment i measuring 2500: typing 2500 (equal to the drawn length)
                // changes nothing, typing 2600 sets LEN to 2600, and blank or unreadable text
                // clears any LEN.
                SLength? l = SLength.Extract(ref txt, (int)UNTI, false);
                SLength len = l.HasValue ? l.Value : SLength.ZERO;

                MPT m = Points[i];
                bool flag = false;
                if (len == SLength.ZERO)
                {
                    if (m.LEN != SLength.ZERO)
                    {
                        m.LEN = 0;
                        flag = true;
                    }
                }
                else
                {
                    if (len != Length(i) && len.Min > 10 && m.LEN != len)
                    {
                        m.LEN = len;
                        flag = true;
                    }
                }
                Points[i] = m;
                return flag;
            }
            else if (data is Tuple<int, int>)
            {
                // Turns a typed piece length back into a joint position. Item2 -1 means the tail
                // after the last joint: the joints are mirrored so the tail becomes piece 0,
                // edited, then mirrored back.
                Tuple<int, int> tt = data as Tuple<int, int>;

                double trueLen = 0;
                if (Points[tt.Item1].LEN == SLength.ZERO)
                {
                    trueLen = ((Point2d)Points[tt.Item1 + 1] - (Point2d)Points[tt.Item1]).Length();
                }
                else trueLen = Points[tt.Item1].LEN.Min;

                int v2 = tt.Item2; bool d3 = tt.Item2 < 0;

                if (d3) { Points[tt.Item1].Reverse(); v2 = 0; }

                SLength? l = SLength.Extract(ref txt, (int)UNTI, false);
                SLength len = l.HasValue ? l.Value : SLength.ZERO;
                // The half laps at both ends of the piece are taken off to get the bare distance.
                // Example: a 3000 segment with one joint of lap 400 and 1200 typed for piece 0
                // gives l2 1000 and a new X of 1000/3000.
                double l2 = len.Min - Points[tt.Item1].Jtous[v2].L2;
                if (v2 > 0)
                {
                    l2 -= Points[tt.Item1].Jtous[v2 - 1].L2;
                }
                double leno = (v2 == 0 ? 0 : Points[tt.Item1].Jtous[v2 - 1].X * trueLen);

                leno += l2;

                // SetX runs Inspect on the moved joint, which drops it if it now breaks the
                // spacing rules. The method reports a change either way.
                Points[tt.Item1].SetX(v2, leno / trueLen, trueLen);

                if (d3) Points[tt.Item1].Reverse();

                return true;
            }
            return false;
        }

        /// <summary>
        /// Export sequence: Start, the header fields, Draw1's vertices, end names and lengths, then
        /// End.
        /// </summary>
        public void SendOut(BookOutput bk)
        {
            bk.Start();
            bk.SLJBZJ = this.JBZJ;
            bk.Name = this.Name;
            bk.BeiZhu = this.BZText;
            this.Draw1(bk);
            bk.End();
        }

        /// <summary>
        /// Appends the joint, then Inspect sorts by position and removes any joint that breaks the
        /// spacing rules, the new one included. It returns true regardless.
        /// </summary>
        bool AddJeTou(int k, JETOU j, double len)
        {
            MPT pt = this.Points[k];
            if (pt.Jtous == null) pt.Jtous = new List<JETOU>(1);
            pt.Jtous.Add(j);
            pt.Inspect(len);

            return true;
        }

        /// <summary>
        /// Adds a joint with no lap (TY 1, LEN 0) at the point on the bar nearest pf. Only straight
        /// segments take joints, and the point must lie at least 100 from both segment ends.
        /// Example: on a 1000-long segment, a point projecting 50 from the start is refused.
        /// </summary>
        public bool AddJeTou(Point2d pf)
        {
            DbPolyline pl = this.ToDbPolyline();
            int di = 0;
            // di receives the index of the segment that holds px.
            Point2d px = pl.Lately(pf, ref di);

            PolyPoint sp = (PolyPoint)Points[di], ep = (PolyPoint)Points[di + 1];

            if (sp.C != 0) return false;

            Vector2d v = (ep.Point() - sp.Point()).Normal();

            double l = v * (ep.Point() - sp.Point());
            double l2 = v * (px - sp.Point());
            if (l2 < 100 || l2 > l - 100) return false;
            JETOU jt = new JETOU(l2 / l, 1, 0);

            // Spacing is checked against the typed length when there is one, and otherwise against
            // the geometric length.
            return AddJeTou(di, jt, Points[di].LEN == SLength.ZERO ? l : Points[di].LEN.Min);
        }

        #region 内嵌支持类
        /// <summary>
        /// One vertex: the point PT, the typed length LEN of the segment that starts here (0 when
        /// none), and the joints on that segment. Jtous is set to null rather than left empty, and
        /// Inspect sorts it by X.
        /// </summary>
        internal class MPT
        {
            public PolyPoint PT;
            public SLength LEN;
            public List<JETOU> Jtous;


            public MPT(PolyPoint pt)
            {
                PT = pt;
                LEN = 0;
            }

            public static implicit operator MPT(PolyPoint v)
            {
                return new MPT(v);
            }
            public static explicit operator PolyPoint(MPT v)
            {
                return v.PT;
            }
            public static explicit operator Point2d(MPT v)
            {
                return v.PT.Point();
            }

            public void Transform(Matrax3d m)
            {
                Point2d pt = PT.Point().Transform(m);
                PT.X = pt.X;
                PT.Y = pt.Y;
            }

            public void Write(SnowFile f)
            {
                f.WritePolyPoint(PT);

                LEN.Write(f);

                if (Jtous == null || Jtous.Count == 0)
                {
                    f.WriteByte(0);
                }
                else
                {

                    // The count is stored in one byte, so at most 255 joints are written.
                    byte k = (byte)(Jtous.Count > 255 ? 255 : Jtous.Count);
                    f.WriteByte(k);
                    for (int i = 0; i < k; i++)
                    {
                        Jtous[i].Write(f);
                    }
                }
            }

            public MPT(SnowFile f)
            {
                PT = f.ReadPolyPoint();
                LEN = f.ReadObject<SLength>();
                // A count of 0 gives a null list, matching how Remove and Inspect leave an empty
                // one.
                int k = f.ReadByte();
                if (k == 0)
                {
                    Jtous = null;
                }
                else
                {
                    Jtous = new List<JETOU>(k);
                    for (int i = 0; i < k; i++)
                    {
                        Jtous.Add(new JETOU(f));
                    }
                }
            }

            /// <summary>
            /// Mirrors the joints end for end: each X becomes 1-X and the list is reversed, so
            /// ascending X stays ascending. For example, 0.2 and 0.7 become 0.3 and 0.8.
            /// </summary>
            public void Reverse()
            {
                if (Jtous == null) return;
                for (int i = 0; i < Jtous.Count; i++)
                {
                    Jtous[i] = Jtous[i].SetX(1 - Jtous[i].X);
                }
                Jtous.Reverse();
            }

            /// <summary>
            /// Empties to null, so code testing Jtous == null sees no joints.
            /// </summary>
            public void Remove(int i)
            {
                if (Jtous == null || i >= Jtous.Count) return;
                Jtous.RemoveAt(i);
                if (Jtous.Count == 0)
                {
                    Jtous = null;
                }
            }

            /// <summary>
            /// Sorts by X, then checks each joint from last to first, so a removal never shifts an
            /// index still to be checked.
            /// </summary>
            public void Inspect(double len)
            {
                if (Jtous == null) return;
                if (Jtous.Count == 0) { Jtous = null; return; }

                Jtous.Sort((a, b) => a.X.CompareTo(b.X));
                for (int i = Jtous.Count - 1; i >= 0; i--)
                {
                    Inspect(i, len);
                }
            }

            public void Inspect(int i, double len)
            {
                if (i == -1)
                {
                    this.Reverse();
                    this.SetX(0, 0, len);
                    this.Reverse();
                }

                // A joint must lie strictly inside the segment.
                if (Jtous[i].X <= 0 || Jtous[i].X >= 1)
                {
                    Remove(i); return;
                }
                double curl = len * Jtous[i].X;

                // Its lap must end at least 100 from both segment ends. Example: len 3000, X 0.05
                // and lap 200 give curl 150; 150-100 = 50 is under 100, so the joint is removed.
                if (curl - Jtous[i].L2 < 100 || curl + Jtous[i].L2 > len - 100)
                {
                    Remove(i);
                    return;
                }
                if (i > 0)
                {
                    // Its lap must also stay at least 100 clear of the laps on either side.
                    if (curl - Jtous[i].L2 < Jtous[i - 1].X * len + Jtous[i - 1].L2 + 100)
                    {
                        Remove(i); return;
                    }
                }
                if (i < Jtous.Count - 1)
                {
                    if (curl + Jtous[i].L2 > Jtous[i + 1].X * len - Jtous[i + 1].L2 - 100)
                    {
                        Remove(i);
                    }
                }
            }

            /// <summary>
            /// Replaces joint i's position and checks it at once. The list is not re-sorted here.
            /// </summary>
            public void SetX(int i, double x, double len)
            {
                Jtous[i] = Jtous[i].SetX(x);
                Inspect(i, len);
            }

            public void MovePoint(double x, double y)
            {
                PT.X += x;
                PT.Y += y;
            }
        }

        /// <summary>
        /// A joint on a segment. X is its position as a fraction of the segment length, TY is a
        /// type byte (AddJeTou uses 1), and LEN is the lap length, of which L2 is half.
        /// </summary>
        internal struct JETOU
        {
            public float X;
            public byte TY;
            public ushort LEN;

            public JETOU(double x, byte ty, int len)
            {
                X = (float)x;
                TY = ty;
                LEN = (ushort)len;
            }

            public int L2 { get { return LEN / 2; } }

            /// <summary>
            /// JETOU is a struct, so a new X means building a new value and storing it back in the
            /// list.
            /// </summary>
            public JETOU SetX(double x) { return new JETOU(x, TY, LEN); }

            public void Write(SnowFile f)
            {
                f.WriteFloat(X);
                f.WriteByte(TY);
                f.WriteUInt16(LEN);
            }

            public JETOU(SnowFile f)
            {
                X = f.ReadFloat();
                TY = (byte)f.ReadByte();
                LEN = (ushort)f.ReadUInt16();
            }
        }
        /// <summary>
        /// Collects one grip walk's pieces for the joint grips: lengths in LENS, bend angles in
        /// whole degrees in ANGS, and the last straight direction in myVE.
        /// </summary>
        private class CHANG
        {
            int ZJ;
            List<SLength> LENS;
            List<int> ANGS;
            Vector2d? myVE;

            public MulJeTouGrip Grip;

            public CHANG(int zj) { myVE = null; this.ZJ = zj; }

            public void AddLen(SLength len)
            {
                if (LENS == null) LENS = new List<SLength>(6);
                LENS.Add(len);
            }

            public void AddVector(Vector2d v)
            {
                if (!myVE.HasValue)
                {
                    myVE = v; return;
                }
                // Both vectors are unit directions, so the dot product is the cosine of the turn.
                // Perpendicular segments give acos(0), which is 90 degrees.
                double an = Math.Acos(v * myVE.Value);
                myVE = v;
                int d2 = (int)Math.Round(an / Math.PI * 180);
                if (ANGS == null) ANGS = new List<int>(4);
                ANGS.Add(d2);
            }

            /// <summary>
            /// With the last direction cleared, the next AddVector records no angle.
            /// </summary>
            public void Ignore()
            {
                myVE = null;
            }

            /// <summary>
            /// Sums the lengths since the last call and adds Koujian(angle)*ZJ for each bend,
            /// rounding the deduction total once. It then clears both lists but keeps myVE, so a
            /// bend across a joint grip still counts. With no lengths it returns 0 and leaves ANGS
            /// as it is.
            /// </summary>
            public SLength GetLen()
            {
                if (LENS == null) return (SLength)0;
                SLength len = 0;
                foreach (SLength l in LENS)
                {
                    len += l;
                }
                if (ANGS != null)
                {
                    double kouj = 0;
                    foreach (int d in ANGS)
                    {
                        kouj += Grand.ZJ.Koujian(d) * ZJ;
                    }
                    int ib = (int)Math.Round(kouj);
                    len += ib;
                }
                LENS = null; ANGS = null;

                return len;
            }
        }
        #endregion
    }
}
