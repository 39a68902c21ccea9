/*
 * Models a drawn bar as an Entity built from an array of MPT vertices. Each vertex can carry a
 * length override and joints (Jtous), the bar has end-type codes for both ends, and a leader
 * carries a name and a JBZJ text. Draw builds the polyline from DrawLeft, the interior vertices
 * and DrawRight, then calls DrawLength and Draw9. DrawLength, Draw3 and Draw9 take an object, so
 * the same walk draws into a Geometry, fills a List<Grip>, or writes rows to a BookOutput. The
 * tags given to Geometry.EditText and FindTextGrip (a segment index, a Tuple, an int array, or
 * "直Ids"/"名Ids") return as the data of ReceiveInput and MoveGripPoints, which choose the field to
 * change by that type. The three text heights share one packed int and the two end types share one
 * byte, so their setters mask bits, and WriteFiele and ReadFiele must keep the same field order.
 */
using Grand;
using Snow;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace Bridge
{
    public class MultiLines : Entity
    {
        /// <summary>
        /// Vertices in drawing order; each holds PT (point and bulge), an optional length override
        /// LEN and an optional joint list Jtous. Most methods read Points[i + 1], so two or more
        /// vertices are expected; ReadFiele sets this to null when the stored count is zero.
        /// </summary>
        internal MPT[] Points;
        /// <summary>
        /// Bar specification: ZJ feeds bend terms and joint lengths, its JBZJ member selects the
        /// YCModel, and RepString is the text drawn at the leader.
        /// </summary>
        internal Grand.SL_JB_ZJ JBZJ;
        internal string Name;
        internal string BZText;
        /// <summary>
        /// NPoint1 is where the label texts sit and NPoint2 is the point on the bar the leader
        /// starts from; Draw9 draws NPoint2 to NPoint1 and then 600 units to the right.
        /// </summary>
        internal Point2d NPoint1;
        internal Point2d NPoint2;
        /// <summary>
        /// Pen width of the bar polyline; the LineWidth setter keeps it at 1 or more.
        /// </summary>
        internal byte lineWidth;
        /// <summary>
        /// Three 10-bit heights packed as name &lt;&lt; 20, diameter &lt;&lt; 10, length; each
        /// field holds 0 to 1023 and is changed only through nameTextH, zhiJinH and lengthH.
        /// </summary>
        internal int textHeight;

        /// <summary>
        /// Low nibble is the start end type and high nibble the end end type, both indexes into
        /// VerClass.ENDNAMES; 0 draws a plain end.
        /// </summary>
        internal byte MEndType;
        /// <summary>
        /// Number shown after the end name when that end's type is 9; it is written to and read
        /// from file only in that case.
        /// </summary>
        internal ushort MEnd_L;
        internal ushort MEnd_R;

        /// <summary>
        /// Defaults: no vertices, the VerClass.SJZ spec, width 50, and all three text heights 200,
        /// packed as (200 &lt;&lt; 20) + (200 &lt;&lt; 10) + 200.
        /// </summary>
        public MultiLines()
        {
            Points = null;
            JBZJ = VerClass.SJZ;
            Name = "";
            BZText = "";
            lineWidth = 50;
            textHeight = (200 << 20) + (200 << 10) + 200;

            MEndType = 0;
            Layer = "Tubing";
        }

        /// <summary>
        /// Builds vertices from a plain polyline and keeps each vertex's bulge. Every segment gets
        /// a length override equal to its rounded chord. The constructor then places the leader and
        /// adds automatic joints.
        /// </summary>
        public MultiLines(AcPolyline2D pl)
        {
            Points = null;
            JBZJ = VerClass.SJZ;
            Name = "";
            BZText = "";
            lineWidth = 50;
            textHeight = (200 << 20) + (200 << 10) + 200;

            MEndType = 0;
            Layer = "Tubing";
            // Replaces the width of 50 set above, so bars converted here draw at width 10.
            lineWidth = 10;

            Points = new MPT[pl.Count];
            Point2d temp = pl[0];
            var bound = new Bound2d(temp);
            for (int i = 0; i < pl.Count; i++)
            {
                Points[i] = new Snow.PolyPoint(pl[i], pl.GetBulge(i));

                if (i > 0)
                {
                    // LEN comes from the chord, so arc segments also get their straight distance
                    // rather than the arc length; the last vertex gets no LEN.
                    Points[i - 1].LEN = new ULength(UntilClass.RoundTo1((pl[i - 1] - pl[i]).Length()));
                }
                bound.Add(Points[i]);
            }

            // The label anchor sits just inside the bounding box: middle of the top edge for a
            // shape wider than tall, else middle of the right edge, both shifted by -1. E.g. box
            // (0,0)-(4000,1000) gives (1999, 999).
            if (bound.X2 - bound.X1 > bound.Y2 - bound.Y1)
            {
                temp = new Point2d(bound.X1 + (bound.X2 - bound.X1) * 0.5 - 1, bound.Y2 - 1);
            }
            else
            {
                temp = new Point2d(bound.X2 - 1, bound.Y1 + (bound.Y2 - bound.Y1) * 0.5 - 1);
            }
            // The Point setter stores NPoint1 and projects it onto the bar for NPoint2, which
            // reads Points, so the vertices must already be filled here.
            Point = temp;

            // Moves NPoint1 to 500 units from NPoint2 along their difference, with v.R() applied
            // first when either component is negative.
            Vector2d v = NPoint1 - NPoint2;

            if (v.Y < 0 || v.X < 0) v = v.R();
            NPoint1 = NPoint2 + v.Normal() * 500;

            // Runs after Points and JBZJ are set, because the joint split reads both the segment
            // lengths and the model for the spec.
            AddJieTou();
        }

        /// <summary>
        /// Builds from a Polyline carrying extra data: per-vertex length overrides chosen by guige,
        /// the name text with its leader (index -1), and the diameter text (index -2).
        /// </summary>
        internal MultiLines(Polyline pl, GuiGeDanWei guige)
        {
            Points = null;
            JBZJ = VerClass.SJZ;
            Name = "";
            BZText = "";
            lineWidth = 50;
            textHeight = (200 << 20) + (200 << 10) + 200;

            MEndType = 0;
            Layer = "Tubing";
            lineWidth = 10;
            // The length text height follows the source polyline's largest height; the lengthH
            // setter clamps it to 10..1023.
            lengthH = (int)pl.MaxHeigth;

            Points = new MPT[pl.Points.Count];
            Point2d temp = pl.Points[0].Point();
            var bound = new Bound2d(temp);
            for (int i = 0; i < pl.Points.Count; i++)
            {
                Points[i] = pl.Points[i];
                var expa = pl.GetExtraData(i);

                // Vertices without extra data keep the LEN that came with the source point.
                if (expa != null) Points[i].LEN = expa.GetULength((int)guige);
                bound.Add(Points[i]);
            }

            if (bound.X2 - bound.X1 > bound.Y2 - bound.Y1)
            {
                temp = new Point2d(bound.X1 + (bound.X2 - bound.X1) * 0.5 - 1, bound.Y2 - 1);
            }
            else
            {
                temp = new Point2d(bound.X2 - 1, bound.Y1 + (bound.Y2 - bound.Y1) * 0.5 - 1);
            }
            Point = temp;

            // int.MaxValue marks that no name or diameter text was found, so the two heights can
            // be cross-filled below.
            int namestartH = int.MaxValue;
            int zjstartH = int.MaxValue;
            var eda = pl.GetExtraData(-1);
            
            if (eda != null)
            {
                nameTextH = eda.Txt[0].Height;
                namestartH = nameTextH;
                BianHao = eda.Txt[0].Txt;
                // The name text's Tag is its leader polyline. Its second-last point becomes the
                // label point and its start point the attachment, replacing the pair set through
                // Point above.
                Polyline gannT = (Polyline)eda.Txt[0].Tag;
                NPoint1 = gannT.Points[gannT.Points.Count - 2].To2d();
                NPoint2 = gannT.SP;
            }
            else
            {
                // Without name data the leader is placed 500 units out, as in the other
                // constructor.
                Vector2d v = NPoint1 - NPoint2;

                if (v.Y < 0 || v.X < 0) v = v.R();
                NPoint1 = NPoint2 + v.Normal() * 500;
            }

            eda = pl.GetExtraData(-2);
            if (eda != null)
            {
                zhiJinH = eda.Txt[0].Height;

                // The diameter text object is cast to SL_JB_ZJ; without diameter data the default
                // VerClass.SJZ spec is kept.
                JBZJ = (SL_JB_ZJ)eda.Txt[0].Txt;
                zjstartH = zhiJinH;
            }
            else JBZJ = VerClass.SJZ;

            // When only one of the two texts exists, the missing height copies the found one, so
            // both labels use the same size.
            if (zjstartH == int.MaxValue && namestartH != int.MaxValue)
                zhiJinH = namestartH;

            if (namestartH == int.MaxValue && zjstartH != int.MaxValue)
                nameTextH = zjstartH;

            AddJieTou();
        }

        /// <summary>
        /// The name is trimmed on every assignment; a null value throws on Trim.
        /// </summary>
        [System.ComponentModel.DisplayName("编号")]
        [System.ComponentModel.Category("钢筋")]
        public string BianHao { get { return this.Name; } set { this.Name = value.Trim(); } }

        /// <summary>
        /// Math.Max turns 0 into 1, so the bar always draws with some width.
        /// </summary>
        [System.ComponentModel.Category("钢筋")]
        [System.ComponentModel.DisplayName("线宽")]
        public byte LineWidth { get { return lineWidth; } set { lineWidth = Math.Max((byte)1, value); } }

        /// <summary>
        /// Bits 20-29 of textHeight. The setter takes the absolute value, caps it at 1023, keeps
        /// the low 20 bits and replaces the top field; e.g. -300 stores 300.
        /// </summary>
        [System.ComponentModel.Category("钢筋")]
        [System.ComponentModel.DisplayName("字高(编号)")]
        public int nameTextH { get { return (textHeight >> 20) & 0b1111111111; } set { if (value < 0) value = -value; if (value > 0b1111111111) value = 0b1111111111; textHeight = (textHeight & 0b11111111111111111111) + (value << 20); } }
        /// <summary>
        /// Bits 10-19. The mask keeps bits 0-9 and 20-29, so only this field changes; same sign and
        /// cap rules as nameTextH.
        /// </summary>
        [System.ComponentModel.DisplayName("字高(直径)")]
        [System.ComponentModel.Category("钢筋")]
        public int zhiJinH { get { return (textHeight >> 10) & 0b1111111111; } set { if (value < 0) value = -value; if (value > 0b1111111111) value = 0b1111111111; textHeight = (textHeight & 0b111111111100000000001111111111) + (value << 10); } }
        /// <summary>
        /// Bits 0-9. Values below 10 are raised to 10 and values above 1023 are capped, so the
        /// length text height is never 0.
        /// </summary>
        [System.ComponentModel.DisplayName("字高(长度)")]
        [System.ComponentModel.Category("钢筋")]
        public int lengthH { get { return (textHeight & 0b1111111111); } set { if (value < 10) value = 10; if (value > 0b1111111111) value = 0b1111111111; textHeight = (textHeight & 0b111111111111111111110000000000) + (value); } }


        /// <summary>
        /// The getter appends MEnd_L only for type 9 with a nonzero number. The setter parses
        /// through GuiFan and, on a match, replaces only the low nibble, leaving the end type in
        /// the high nibble as it was.
        /// </summary>
        [System.ComponentModel.Category("钢筋")]
        [System.ComponentModel.DisplayName("起端")]
        public string L_End
        {
            get
            {
                int i = (MEndType & 0b1111);
                return VerClass.ENDNAMES[i] + ((i == 9 && MEnd_L != 0) ? MEnd_L.ToString() : "");
            }
            set
            {
                // GuiFan sets MEnd_L to 0 before parsing, so the number is cleared even when the
                // text is not recognised and the type stays the same.
                int guifan = GuiFan(value, ref MEnd_L);
                if (guifan != -1)
                    MEndType = (byte)((MEndType & 0b11110000) + guifan);
            }
        }

        /// <summary>
        /// Same as L_End for the high nibble and MEnd_R: the getter reads MEndType &gt;&gt; 4 and
        /// the setter shifts the parsed code left by 4.
        /// </summary>
        [System.ComponentModel.Category("钢筋")]
        [System.ComponentModel.DisplayName("止端")]
        public string R_End
        {
            get
            {
                int i = MEndType >> 4;
                return VerClass.ENDNAMES[i] + ((i == 9 && MEnd_R != 0) ? MEnd_R.ToString() : "");
            }
            set
            {
                int guifan = GuiFan(value, ref MEnd_R);
                if (guifan != -1)
                    MEndType = (byte)((MEndType & 0b1111) + (guifan << 4));
            }
        }

        /// <summary>
        /// Remark text, trimmed on assignment; Draw9 appends it to the spec text after a space.
        /// </summary>
        [System.ComponentModel.Category("钢筋")]
        [System.ComponentModel.DisplayName("备注")]
        public string BeiZhu { get { return BZText; } set { BZText = value.Trim(); } }

        /// <summary>
        /// Maps end text to a type code. Empty text gives 0. Otherwise the first ENDNAMES entry
        /// from index 1 that prefixes the trimmed, upper-cased text wins, or -1 when none does.
        /// Codes above 9 drop by 3, and code 9 also takes the first digit run into len. E.g. text
        /// prefixed by ENDNAMES[12] and containing 250 returns 9 with len 250.
        /// </summary>
        private int GuiFan(string value, ref ushort len)
        {
            len = 0;
            value = value.Trim().ToUpper();
            if (value == "") return 0;
            int j = -1;
            // The search starts at 1, so ENDNAMES[0] is never matched by name and only empty text
            // yields 0. An earlier entry that prefixes a later one wins.
            for (int i = 1; i < VerClass.ENDNAMES.Length; i++)
            {
                if (value.StartsWith(VerClass.ENDNAMES[i]))
                {
                    j = i;
                    break;
                }
            }
            if (j == -1) return j;

            if (j > 9) j -= 3;//[ 3 4 5 ]去掉，接着是 6 7 8
            // These replacements change only the local copy that the digit search below reads; the
            // returned code does not depend on them.
            if (j > 6)
            {
                value = value.Replace("下", "↓");
                value = value.Replace("上", "↑");
                value = value.Replace("上下", "↕");
            }

            if (j == 9)
            {
                // Only the first run of digits is used; Text.Val converts it and the ushort cast
                // stores it in 16 bits.
                System.Text.RegularExpressions.Regex r = new System.Text.RegularExpressions.Regex(@"\d+");
                if (r.IsMatch(value))
                {
                    System.Text.RegularExpressions.Match m = r.Match(value);
                    len = (ushort)Text.Val(m.Groups["0"].Value);
                }
            }

            return j;
        }
        /// <summary>
        /// Capacity Points.Length + 6 leaves room for the up to three points each end adds.
        /// Interior vertices are copied with their bulges, while the end helpers decide how the
        /// first and last vertex appear.
        /// </summary>
        public override void Draw(Geometry g)
        {
            List<PolyPoint> pts = new List<PolyPoint>(Points.Length + 6);
            DrawLeft(g, pts);
            for (int i = 1; i < Points.Length - 1; i++)
                pts.Add(Points[i].PT);
            DrawRight(g, pts);
            // The bar is drawn first, then length labels and joints, then the leader and its
            // texts.
            g.DrawPolyline(pts, LineWidth);

            DrawLength(g);

            Draw9(g);
        }
        /// <summary>
        /// g is a Geometry to draw on or a List&lt;Grip&gt; to fill; other objects only get the
        /// position math. Nothing is done when both the diameter and name heights are 0.
        /// </summary>
        internal void Draw9(object g)
        {
            int zjH = zhiJinH;
            int nameH = nameTextH;
            if (zjH == 0 && nameH == 0) return;

            if (g is Geometry)
            {
                ((Geometry)g).DrawPolyline(new Point2d[] { NPoint2, NPoint1, NPoint1 + new Vector2d(600, 0) });
            }

            // The spec text sits below the leader line (y offset -30) when a name is drawn above
            // it; otherwise it moves up by its own height plus 30. E.g. zjH 200 with no name puts
            // it at NPoint1 + (50, 230).
            Point3d p = (NPoint1 + ((Name != "" && nameTextH > 0) ? new Vector2d(50, -30) : new Vector2d(50, zjH + 30))).To3d();
            if (g is Geometry)
            {
                // The grip for this text is tagged "直Ids", which MoveGripPoints and ReceiveInput
                // treat as the spec and remark text.
                string txt = this.JBZJ.RepString + (this.BZText == "" ? "" : " " + this.BZText);
                ((Geometry)g).EditText(typeof(MultiLines));
                ((Geometry)g).DrawString(txt, p, zjH, 0, 0.7, 8);
            }
            else if (g is List<Grip>)
            {
                ((List<Grip>)g).Add(new FindTextGrip(p + new Vector3d(zjH / 2, -zjH / 2, 0), "直Ids"));
            }

            if (Name != "" && nameTextH > 0)
            {
                if (g is Geometry)
                {
                    ((Geometry)g).EditText(typeof(MultiLines));
                    ((Geometry)g).DrawString(Name, (NPoint1 + new Vector2d(50, 30)).To3d(), nameH, 0, 0.7, 0);
                }
                else if(g is List<Grip>)
                {
                    // The name grip is offset from the text insertion point by half the text
                    // height in both x and y.
                    int d = nameH / 2;
                    ((List<Grip>)g).Add(new FindTextGrip((NPoint1 + new Vector2d(50 + d, 30 + d)).To3d(), "名Ids"));
                }
            }
        }
        /// <summary>
        /// Walks every segment once, acting by the type of g. A Geometry gets length labels and
        /// joints, and a List&lt;Grip&gt; gets vertex, label and joint grips. A BookOutput gets one
        /// row per vertex with end names and lengths. A CHANG accumulator exists only for grips, so
        /// joint grips can carry the running length between joints.
        /// </summary>
        internal void DrawLength(object g)
        {
            // CHANG gets the bar diameter because the bend terms it adds depend on it.
            CHANG CHANGS = g is List<Grip> ? new CHANG(JBZJ.ZJ.ToInt32()) : null;

            MPT spt = null;
            MPT ept = null;
            int i;
            for (i = 0; i < Points.Length - 1; i++)
            {
                spt = Points[i];
                ept = Points[i + 1];
                // Vertex grips carry their index i, which MoveGripPoints uses to move Points[i].
                if (g is List<Grip>) ((List<Grip>)g).Add(new Grip(spt.PT.To3d(), i));
                else if(g is BookOutput)
                {
                    ((BookOutput)g).AddPoint(spt.PT.X, spt.PT.Y, spt.PT.C);
                    ((BookOutput)g).AddJentou(i == 0 ? this.L_End : "", 0);
                }
                // Straight segments go through Draw3, which also handles joints; arc segments are
                // labelled here and their joints are not drawn.
                if (spt.PT.C == 0)
                {
                    Draw3(g, spt, ept, i, CHANGS);
                    if (g is List<Grip>) AddGrip(spt.PT.Point(), ept.PT.Point(), this.lengthH / 2 + 30, i, g);
                }
                else
                {
                    if (g is Geometry) ((Geometry)g).EditText(i);
                    var a = Arc2d.CreatorArc(spt.PT.Point(), ept.PT.Point(), spt.PT.C);
                    if (a != null)
                    {
                        var arc = (Arc2d)a;
                        int len = (int)Math.Round(arc.Length());
                        // A nonzero LEN replaces the measured arc length; e.g. an arc measuring
                        // 1570.8 shows 1571 unless LEN is set.
                        if (spt.LEN != ULength.ZERO) len = spt.LEN;

                        if (g is Geometry)
                        {
                            Geometry.DrawLineString(((Geometry)g), len.ToString(), spt.PT.Point(), ept.PT.Point(), lengthH,
                                    spt.PT.C < 0, arc.Height() + 30, 0.7);
                        }
                        else if(g is BookOutput)
                        {
                            ((BookOutput)g).AddLength(len, 0);
                        }
                        else if (g is List<Grip>) AddGrip(spt.PT.Point(), ept.PT.Point(), arc.Height() + this.lengthH / 2 + 30, i, g);

                        if (CHANGS != null)
                        {
                            CHANGS.AddVector((ept.PT.Point() - spt.PT.Point()).Normal());
                            CHANGS.AddLen(len);
                        }
                    }
                    else
                    {
                        // When CreatorArc returns null the bulge gives no arc, so the chord length
                        // is used, again replaced by LEN when set.
                        ULength len = (ULength)Math.Round((spt.PT.Point() - ept.PT.Point()).Length());
                        if (spt.LEN != ULength.ZERO) len = spt.LEN;

                        if (g is Geometry)
                        {
                            Geometry.DrawLineString(((Geometry)g), len.ToString(), spt.PT.Point(), ept.PT.Point(), lengthH,
                                    30, 0.7);
                        }
                        else if (g is BookOutput)
                        {
                            ((BookOutput)g).AddLength(len.Max, 0);
                        }
                        else if (g is List<Grip>) AddGrip(spt.PT.Point(), ept.PT.Point(), this.lengthH / 2 + 30, i, g);

                        if (CHANGS != null)
                        {
                            CHANGS.AddLen(len);
                            CHANGS.AddVector((ept.PT.Point() - spt.PT.Point()).Normal());
                        }
                    }
                }
            }
            // After the loop i equals Points.Length - 1 and ept is the last vertex, so the final
            // grip gets the last index and BookOutput gets the end name.
            if (g is List<Grip>) ((List<Grip>)g).Add(new Grip(ept.PT.To3d(), i));
            else if (g is BookOutput)
            {
                ((BookOutput)g).AddPoint(ept.PT.X, ept.PT.Y, ept.PT.C);
                ((BookOutput)g).AddJentou(this.R_End, 0);
            }

            // The last joint grip made in Draw3 receives the length still accumulated after it,
            // from that joint to the bar end including bends.
            if (CHANGS != null && CHANGS.Grip != null)
                CHANGS.Grip.Right = CHANGS.GetLen();
        }
        /// <summary>
        /// Puts a text grip at the segment midpoint moved off by off along a perpendicular. The
        /// direction is multiplied by Geometry.Reading(v) before the 90° turn, so the side depends
        /// on the segment's reading direction.
        /// </summary>
        private void AddGrip(Point2d sp, Point2d ep, double off, int id, object gs)
        {
            SegmentLine2d sl = new SegmentLine2d(sp, ep);
            Point2d middle = sl.MidPoint;
            Vector2d v = sl.Vector().Normal();
            v *= Geometry.Reading(v);
            v = v.Rotate90();
            middle += v * off;
            ((List<Grip>)gs).Add(new FindTextGrip(middle.To3d(), id));
        }
        /// <summary>
        /// Handles one straight segment. Without joints it shows LEN or the measured length. With
        /// joints it splits the segment at each joint's fraction X, and each piece's length
        /// includes half of each adjoining joint's length.
        /// </summary>
        private void Draw3(object g, MPT spt, MPT ept, int ui, CHANG CHANGS)
        {
            Point2d sp = spt;
            Point2d ep = ept;
            // An override without joints is shown as written; BookOutput receives both LEN.Min and
            // LEN.Max.
            if (spt.Jtous == null && spt.LEN != ULength.ZERO)
            {
                if (g is Geometry)
                {
                    
                    ((Geometry)g).EditText(ui);
                    Geometry.DrawLineString(((Geometry)g), spt.LEN.ToString(), sp, ep, lengthH,
                               30, 0.7);
                }
                else if (g is BookOutput)
                {
                    ((BookOutput)g).AddLength(spt.LEN.Min, spt.LEN.Max);
                }
                if (CHANGS != null)
                {
                    CHANGS.AddLen(spt.LEN);
                    CHANGS.AddVector((ep - sp).Normal());
                }
            }
            else
            {

                Vector2d v = (ep - sp).Normal();
                // v is the unit direction, so v * (ep - sp) is the segment's length.
                double len = v * (ep - sp);
                if (CHANGS != null) CHANGS.AddVector(v);
                if (spt.Jtous == null)
                {
                    int zlen = (int)Math.Round(len);
                    if (g is Geometry)
                    {
                        ((Geometry)g).EditText(ui);
                        Geometry.DrawLineString(((Geometry)g), zlen.ToString(), sp, ep, lengthH,
                               30, 0.7);
                    }
                    else if (g is BookOutput)
                    {
                        ((BookOutput)g).AddLength(zlen, 0);
                    }
                    if (CHANGS != null) CHANGS.AddLen(zlen);
                }
                else
                {
                    // lastx holds the previous joint's distance and lastJLLen its half length;
                    // each piece counts the distance between joint centres plus the two half
                    // lengths.
                    double lastx = 0;
                    Point2d lsp = sp;
                    int lastJLLen = 0;
                    for (int i = 0; i < spt.Jtous.Count; i++)
                    {
                        // E.g. a 3000-long segment without LEN and one joint at X = 0.5 with LEN
                        // 800: x = 1500, olen = 1500, jieTouLen = 400, myLen = 1900, and the
                        // trailing piece below is 1500 + 400 = 1900.
                        double x = len * spt.Jtous[i].X;
                        double olen = 0;
                        // With an override, piece lengths use LEN.Min while the joint position p
                        // still uses the drawn length, so labels follow the nominal length.
                        if (spt.LEN != ULength.ZERO)
                        {
                            olen = spt.LEN.Min * spt.Jtous[i].X;
                            double n = olen;
                            olen -= lastx;
                            lastx = n;
                        }
                        else
                        {
                            olen = x - lastx;
                            lastx = x;
                        }
                        Point2d p = sp + v * x;
                        int jieTouLen = spt.Jtous[i].LEN / 2;
                        // A joint with zero length is still drawn with a half-width of 50 along
                        // the bar.
                        int jieTouDraLen = jieTouLen == 0 ? 50 : jieTouLen;
                        int myLen = (int)Math.Round(olen) + lastJLLen + jieTouLen;
                        if (g is Geometry)
                        {
                            var ge = (((Geometry)g));
                            string LEN = spt.Jtous[i].LEN.ToString();
                            // A 界线 joint is drawn as a cross tick of total length 60 with pen 2
                            // and shows no length after its type name.
                            if (spt.Jtous[i].TY == JieTouEnum.界线)
                            {
                                ge.DrawPolyline(new Point2d[]{p - v.Rotate90()*30, p + v.Rotate90()*30}, 2);
                                LEN = "";
                            }
                            else ge.DrawPolyline(new Point2d[] { p - v * jieTouDraLen, p + v * jieTouDraLen }, 50, false);
                            // Each text gets its own tag: Tuple(ui, i) for the piece before joint
                            // i, int[] {ui, i, 0} for the joint label, and Tuple(ui, -1) for the
                            // trailing piece; ReceiveInput branches on these exact types.
                            ge.EditText(new Tuple<int, int>(ui,i));
                            Geometry.DrawLineString(ge, myLen.ToString(), lsp, p + v * jieTouLen, lengthH,
                                  30, 0.7);

                            ge.EditText(new[] { ui, i, 0 });
                            ge.DrawString(spt.Jtous[i].TY.ToString() +LEN
                                , (p + v.Rotate90() * 30).To3d(), 30, v.Angle(), 0.7, 1);
                        }
                        else if (g is List<Grip>)
                        {
                            // GetLen returns the sum since the previous joint grip, including
                            // bends, and resets, so each joint grip holds the piece before it;
                            // CHANGS is non-null whenever g is a List<Grip>.
                            CHANGS.AddLen(myLen);
                            CHANGS.Grip = new MulJeTouGrip(p.To3d(), v, ui,i, CHANGS.GetLen());
                            ((List<Grip>)g).Add(CHANGS.Grip);
                        }
                        else if(g is BookOutput)
                        {
                            ((BookOutput)g).AddPoint(p.X, p.Y, 0);
                            ((BookOutput)g).AddJentou(spt.Jtous[i].TY.ToString(), 0);
                            ((BookOutput)g).AddLength(myLen, 0);
                        }
                        // The next label line starts half a joint length before this joint's
                        // centre, so consecutive labels overlap across the joint.
                        lsp = p - v *jieTouLen;
                        lastJLLen = jieTouLen;
                    }
                    // The trailing piece runs from the last joint to ep. Its length is the
                    // override minus the last joint's position when LEN is set, else the measured
                    // length minus it, plus the last joint's half length either way.
                    ULength l = 0;
                    if (spt.LEN != ULength.ZERO)
                    {
                        ULength num = spt.LEN - (int)Math.Round(lastx);
                        num += lastJLLen;
                        l = num;
                    }
                    else l = (int)Math.Round(len - lastx) + lastJLLen;
                    if (CHANGS != null) CHANGS.AddLen(l);
                    if (g is Geometry)
                    {
                        ((Geometry)g).EditText(new Tuple<int, int>(ui, -1));
                        Geometry.DrawLineString(((Geometry)g), l.ToString(), lsp, ep, lengthH,
                                    30, 0.7);
                    }else if(g is BookOutput)
                    {
                        ((BookOutput)g).AddLength(l.Max, l.Min);
                    }
                }
            }
        }
        /// <summary>
        /// End mark for type 9: a 150-long stroke of pen width 100 from the end point along v.
        /// </summary>
        private void Draw6(Geometry g, Point2d sp, Vector2d v)
        {
            g.DrawPolyline(new Point2d[] { sp, sp + v * 150 }, 100);
        }
        /// <summary>
        /// End mark for type 7: three 140-long ticks across the bar, 70 apart, starting at the end
        /// point.
        /// </summary>
        private void Draw7(Geometry g, Point2d sp, Vector2d v)
        {
            Vector2d v6 = v.Rotate90();
            for (int i = 0; i < 3; i++)
            {
                g.DrawLine(sp + v6 * 70, sp - v6 * 70);
                sp = sp + v * 70;
            }
        }
        /// <summary>
        /// End mark for type 8: starts 30 in from the end and draws three parallel slanted strokes
        /// along v plus its perpendicular, 70 apart.
        /// </summary>
        private void Draw8(Geometry g, Point2d sp, Vector2d v)
        {
            sp += v * 30;
            Vector2d v6 = v.Rotate90() + v;
            Point2d p1 = sp + v6 * 70;
            Point2d p2 = sp - v6 * 70;
            for (int i = 0; i < 3; i++)
            {
                g.DrawLine(p1, p2);
                p1 += v * 70;
                p2 += v * 70;
            }
        }
        /// <summary>
        /// Adds the start of the bar to pts. QXV is the direction leaving the start into the bar:
        /// toward Points[1] for a straight first segment, else the arc tangent from the
        /// centre-to-start radius, with R() applied for a positive bulge. Types 7-9 keep the vertex
        /// and draw a separate mark, while types 1-6 add a hook.
        /// </summary>
        private void DrawLeft(Geometry g, List<PolyPoint> pts)
        {
            int myLtype = MEndType & 0b1111;
            if (myLtype == 0)
            {
                pts.Add(Points[0].PT);
                return;
            }
            Vector2d QXV = Vector2d.ZERO;

            Point2d mp = Points[0].PT.Point();
            Vector2d v6;
            if (Points[0].PT.C == 0)
            {
                v6 = Points[1].PT.Point() - mp;
                QXV = v6.Normal();
            }
            else
            {
                var ccc = Arc2d.CreatorArc(mp, Points[1].PT.Point(), Points[0].PT.C);
                if (ccc != null)
                {
                    v6 = ((Arc2d)ccc).Circle - mp;
                    v6 = v6.Normal();
                    QXV = v6.Rotate90().Normal();
                    if (Points[0].PT.C > 0) QXV = QXV.R();
                }
                else
                {
                    // When the bulge gives no arc, the chord direction is used.
                    v6 = Points[1].PT.Point() - mp;
                    QXV = v6.Normal();
                }
            }
            if (myLtype > 6)
            {
                pts.Add(Points[0].PT);
                if (myLtype == 7) Draw7(g, mp, QXV);
                else if (myLtype == 8) Draw8(g, mp, QXV);
                else if (myLtype == 9) Draw6(g, mp, QXV);
            }
            else
            {
                var V2 = QXV.Rotate90();
                int dir = 1;
                // Types 4-6 reuse the shapes of 1-3 with V2 taken through R() and the hook bulge
                // negated.
                if (myLtype > 3)
                {
                    V2 = V2.R();
                    myLtype -= 3;
                    dir = -1;
                }
                // On a straight start, hooks 2 and 3 are based 70 units into the bar; type 1 and
                // arc starts keep the vertex.
                mp = Points[0].PT.C == 0 && myLtype != 1 ? mp + QXV * 70 : mp;
                switch (myLtype)
                {
                    // Type 1: a 150-long leg perpendicular to the bar, ending at the original
                    // vertex.
                    case 1:
                        pts.Add(new PolyPoint(mp + V2 * 150));
                        pts.Add(Points[0].PT);
                        break;
                    // Type 2: a tail point, then an arc with bulge 0.6745 * dir to mp, which
                    // carries the first segment's own bulge on into the bar.
                    case 2:
                        pts.Add(new PolyPoint(mp + QXV * 30 + V2 * 200));
                        pts.Add(new PolyPoint(mp - QXV * 50 + V2 * 120, 0.6745 * dir));
                        pts.Add(new PolyPoint(mp, Points[0].PT.C));
                        break;
                    // Type 3: a tail point 70 along and 140 out, then an arc with bulge 1.0 * dir
                    // to mp.
                    case 3:
                        pts.Add(new PolyPoint(mp + QXV * 70 + V2 * 140));
                        pts.Add(new PolyPoint(mp + V2 * 140, 1.0 * dir));
                        pts.Add(new PolyPoint(mp, Points[0].PT.C));
                        break;
                    default:
                        pts.Add(Points[0].PT);
                        break;
                }
            }
        }
        /// <summary>
        /// Mirror of DrawLeft for the last vertex. QXV points from the end back into the bar, and
        /// the hook points follow the vertex in reverse order. The hook's bulge is put on mp,
        /// because in this list a point's bulge shapes the segment after it.
        /// </summary>
        private void DrawRight(Geometry g, List<PolyPoint> pts)
        {
            int myLtype = (MEndType >> 4) & 0b1111;
            if (myLtype == 0)
            {
                pts.Add(Points[Points.Length - 1].PT);
                return;
            }
            Vector2d QXV = Vector2d.ZERO;
            var ept = Points[Points.Length - 1].PT;
            var spt = Points[Points.Length - 2].PT;

            Point2d mp = ept.Point();
            int dir = 1;
            Vector2d v6;
            if (spt.C == 0)
            {
                v6 = spt.Point() - mp;
                QXV = v6.Normal();
            }
            else
            {
                var ccc = Arc2d.CreatorArc(spt.Point(), mp, spt.C);
                if (ccc != null)
                {
                    v6 = ((Arc2d)ccc).Circle - mp;
                    v6 = v6.Normal();
                    QXV = v6.Rotate90().Normal();
                    if (spt.C > 0) QXV = QXV.R();
                    dir = -1;
                }
                else
                {
                    v6 = spt.Point() - mp;
                    QXV = v6.Normal();
                }
            }
            if (myLtype > 6)
            {
                pts.Add(Points[Points.Length - 1].PT);
                if (myLtype == 7) Draw7(g, mp, QXV);
                else if (myLtype == 8) Draw8(g, mp, QXV);
                else if (myLtype == 9) Draw6(g, mp, QXV);
            }
            else
            {
                var V2 = QXV.Rotate90();
                int dir2 = 1;
                if (myLtype > 3)
                {
                    V2 = V2.R();
                    myLtype -= 3;
                    dir2 = -1;
                }
                mp = spt.C == 0 && myLtype != 1 ? mp + QXV * 70 : mp;
                switch (myLtype)
                {
                    case 1:
                        pts.Add(ept);
                        pts.Add(new PolyPoint(mp - V2 * 150));
                        break;
                    case 2:
                        pts.Add(new PolyPoint(mp, 0.6745 * dir2));
                        pts.Add(new PolyPoint(mp - QXV * 50 - V2 * 120));
                        pts.Add(new PolyPoint(mp + QXV * 30 - V2 * 200));
                        break;
                    case 3:
                        pts.Add(new PolyPoint(mp, 1.0 * dir2));
                        pts.Add(new PolyPoint(mp - V2 * 140));
                        pts.Add(new PolyPoint(mp + QXV * 70 - V2 * 140));
                        break;
                    default:
                        pts.Add(ept);
                        break;
                }
            }
        }
        /// <summary>
        /// Measured length of segment i, rounded: straight distance, arc length, or the chord when
        /// the bulge gives no arc; LEN is not consulted.
        /// </summary>
        private int Length(int i)
        {
            var sp = (Snow.PolyPoint)Points[i];
            var ep = (Snow.PolyPoint)Points[i + 1];
            if (sp.C == 0)
            {
                return (int)Math.Round((sp.Point() - ep.Point()).Length());
            }
            else
            {
                var c = Arc2d.CreatorArc(sp.Point(), ep.Point(), sp.C);

                if (c != null)
                {
                    var ar = (Arc2d)c;
                    return ((int)Math.Round(ar.Length()));
                }
                else
                {
                    return (int)Math.Round((sp.Point() - ep.Point()).Length());
                }
            }
        }
        /// <summary>
        /// Write-only: sets the label point and projects it onto the bar for NPoint2; used by the
        /// constructors and by the "名Ids" grip move.
        /// </summary>
        public Point2d Point
        {
            set
            {
                NPoint1 = value;
                SetPoint2();
            }
        }
        private void SetPoint2()
        {
            var pl = this.ToDbPolyline();
            NPoint2 = pl.Lately(NPoint1);
        }
        /// <summary>
        /// Copies each vertex's PT into a new AcPolyline2D, used for nearest-point lookups.
        /// </summary>
        public AcPolyline2D ToDbPolyline()
        {
            Snow.PolyPoint[] pts = (from p in Points select p.PT).ToArray();
            return new AcPolyline2D(pts);
        }
        /// <summary>
        /// Collects a leader grip when both text heights are nonzero, then vertex, length and joint
        /// grips, then text grips. The leader grip is a plain Grip and is moved through its "名Ids"
        /// data, while the FindTextGrip with the same data is caught earlier in MoveGripPoints as a
        /// text pick.
        /// </summary>
        public override void GetGripPoints(List<Grip> grips)
        {
            if (zhiJinH > 0 && nameTextH > 0)
                grips.Add(new Grip(this.NPoint1.To3d(), "名Ids"));
            this.DrawLength(grips);
            Draw9(grips);
        }
        /// <summary>
        /// For joint p1 on vertex p, returns [vertex, joint] pairs for the neighbours before and
        /// after; a joint of -1 means the side runs to the bar end. When GetTou returns p1 itself,
        /// other vertices with joints are scanned. E.g. if that happens on both sides of a joint on
        /// vertex 2 of 5 and no other vertex has joints, the result is [0, -1] and [4, -1].
        /// </summary>
        private List<int[]> IsHaveJT(int p, int p1)
        {
            MPT mp = Points[p];
            int startP = p;
            int start = -1;
            int cisp1 = mp.GetTou(p1, true);
            if (cisp1 == p1)//上一个节头就是这 那么向后找
            {
                startP--;
                while (startP > -1)
                {
                    mp = Points[startP];
                    if (mp.Jtous != null)
                    {
                        start = mp.GetTou(0, false);
                        break;
                    }
                    startP--;
                }
            }
            else start = cisp1;

            int endP = p;
            int end = -1;

            mp = Points[p];
            int cisp2 = mp.GetTou(p1, false);
            if (cisp2 == p1)
            {
                endP = p + 1;
                while (endP < Points.Length - 1)
                {
                    mp = Points[endP];
                    if (mp.Jtous == null)
                    {
                        endP++;
                        continue;
                    }
                    end = mp.GetTou(0, true);
                    break;
                }
            }
            else end = cisp2;

            List<int[]> r = new List<int[]>();
            r.Add(new[] { startP < 0 ? 0 : startP, start });
            r.Add(new[] { endP, end });

            return r;
        }
        /// <summary>
        /// Builds the point list between two [vertex, joint] positions. A -1 joint starts or ends
        /// at the vertex itself, otherwise at vertex + X × (next vertex - vertex). Vertices after
        /// the start vertex are included.
        /// </summary>
        private List<PolyPoint> getPoly(int[] startdata, int[] enddata)
        {
            List<PolyPoint> pts = new List<PolyPoint>();
            for (int i = startdata[0]; i <= enddata[0]; i++)
            {
                PolyPoint mp = Points[i].PT;
                if (i == startdata[0] && startdata[1] == -1)
                    pts.Add(mp);
                else if (enddata[0] == i && enddata[1] == -1) pts.Add(mp);
                if (i > startdata[0])
                    pts.Add(mp);

                if (i == startdata[0] && startdata[1] != -1)
                {
                    Vector2d vv = Points[i + 1].PT - mp;
                    pts.Add(new PolyPoint(mp.To2d() + vv * Points[i].Jtous[startdata[1]].X)
                        );
                }
                if (i == enddata[0] && enddata[1] != -1)
                {
                    Vector2d vv = Points[i + 1].PT - mp;
                    pts.Add(new PolyPoint(mp.To2d() + vv * Points[i].Jtous[enddata[1]].X));
                }
            }

            return pts;
        }
        /// <summary>
        /// Finds the first straight segment in pts onto which pt projects within its length, stores
        /// its index in k and returns the projected point, or null. apts collects the points passed
        /// and ends with that point, so calcLen(apts) measures the move.
        /// </summary>
        private Point2d? Lately(List<PolyPoint> pts, Point2d pt, List<PolyPoint> apts, bool isLeft, ref int k)
        {
            // Reversal is in place, so callers pass a ToList copy and startpts stays usable
            // afterwards. After reversing, a segment's bulge sits on its far point, hence ept.C is
            // tested.
            if (isLeft) pts.Reverse();
            for (int i = 0; i < pts.Count; i++)
            {
                PolyPoint spt = pts[i];
                // The last index pairs with pts[0], so the segment from the last point back to the
                // first is also tested.
                PolyPoint ept = i == pts.Count - 1 ? pts[0] : pts[i + 1];

                apts.Add(spt);
                if ((!isLeft && spt.C == 0) || (isLeft && ept.C == 0))
                {
                    Point2d e0 = ept.Point();
                    Point2d e01 = spt.Point();

                    Vector2d v1 = e0 - e01;

                    Vector2d v2 = v1.Normal();

                    Vector2d v3 = pt - e01;

                    double tj = v2 * v3;

                    // tj is the distance along the segment; only values from 0 to its length
                    // count. E.g. segment (0,0)-(1000,0) and pt (300,80): tj = 300, result
                    // (300,0).
                    if (tj >= 0 && tj <= v1.Length())
                    {
                        k = i;
                        var jj2 = e01 + v1.Normal() * tj;
                        apts.Add(new PolyPoint(jj2));
                        return jj2;
                    }
                }
            }
            return null;
        }
        /// <summary>
        /// Length of a point chain: arcs by arc length and straight parts by distance, each
        /// rounded, plus a rounded GetKoujian term at every bend for the bar diameter. A segment
        /// whose bulge gives no arc is skipped together with its bend term.
        /// </summary>
        private int calcLen(List<PolyPoint> points)
        {
            int len = 0;
            int zj = JBZJ.ZJ.ToInt32();
            for (int i = 0; i < points.Count - 1; i++)
            {
                PolyPoint spt = points[i];
                PolyPoint ept = points[i + 1];
                if (spt.C != 0)
                {
                    var c = Arc2d.CreatorArc(spt.To2d(), ept.To2d(), spt.C);

                    if (c != null)
                    {
                        var ar = (Arc2d)c;
                        len += ((int)Math.Round(ar.Length()));
                    }
                    else continue;
                }
                else len += (int)Math.Round((spt.Point() - ept.Point()).Length());

                Vector2d rl = points[i + 1] - points[i];
                double Dr = rl.Length();
                rl = rl.Normal();

                if (i > 0)
                {
                    Vector2d rl2 = (points[i] - points[i - 1]).Normal();
                    len += UntilClass.RoundTo1(BaseLib.SteelEnd.GetKoujian(UntilClass.ToJiaoDu(rl2.Angle(rl)), zj));
                }
            }

            return len;
        }
        /// <summary>
        /// Walks from the last point backward and returns the point lying len along the chain,
        /// subtracting each segment and the bend term at each vertex passed; returns null when the
        /// chain is too short. Segments are treated as straight.
        /// </summary>
        private Point2d? calcLeft(List<PolyPoint> points, double len)
        {
            int t = points.Count - 1;
            for (int i = t; i > 0; i--)
            {
                PolyPoint spt = points[i];
                PolyPoint ept = points[i - 1];
                Vector2d rl = ept - spt;
                double Dr = rl.Length();
                if (Dr > len)
                {
                    return spt.To2d() + rl.Normal() * len;
                }
                len -= Dr;
                if (i < t)
                {
                    var v1 = (points[i] - points[i + 1]).Normal();
                    len -= UntilClass.RoundTo1(BaseLib.SteelEnd.GetKoujian(UntilClass.ToJiaoDu(v1.R().Angle(rl)), JBZJ.ZJ.ToInt32()));
                }
            }
            return null;
        }
        /// <summary>
        /// Same walk forward from the first point, with the bend term taken at every vertex after
        /// the first.
        /// </summary>
        private Point2d? calcRight(List<PolyPoint> points, double len)
        {
            int t = points.Count - 1;
            for (int i = 0; i < points.Count - 1; i++)
            {
                PolyPoint spt = points[i];
                PolyPoint ept = points[i + 1];
                Vector2d rl = ept - spt;
                double Dr = rl.Length();
                if (Dr > len)
                {
                    return spt.To2d() + rl.Normal() * len;
                }
                len -= Dr;
                if (i > 0)
                {
                    var v1 = (points[i] - points[i + 1]).Normal();
                    len -= UntilClass.RoundTo1(BaseLib.SteelEnd.GetKoujian(UntilClass.ToJiaoDu(v1.Angle(rl)), JBZJ.ZJ.ToInt32()));
                }
            }
            return null;
        }
        /// <summary>
        /// Dispatches on the grip: joint grips slide a joint along the bar, text grips copy nearby
        /// text into a field, the "名Ids" plain grip moves the label, and int-tagged grips move a
        /// vertex.
        /// </summary>
        public override void MoveGripPoints(Grip g, Vector3d offset)
        {
            if (g is MulJeTouGrip)
            {
                var jg = (MulJeTouGrip)g;

                // ycm.Length is the limit that the piece grown by the move must not exceed.
                YCModel ycm = Setup.FindYCModel(this.JBZJ.JBZJ);

                List<int[]> onj = this.IsHaveJT(jg.ID1, jg.ID2);
                int[] myStart = new[] { jg.ID1, jg.ID2 };

                // startpts runs from the previous joint or the bar start to this joint, and endpts
                // from this joint to the next joint or the bar end.
                List<PolyPoint> startpts = getPoly(onj[0], myStart);
                List<PolyPoint> endpts = getPoly(myStart, onj[1]);

                Point2d mp = (g.Point + offset).To2d();
                int kk = -1;
                int kk1 = -1;
                List<PolyPoint> apts = new List<PolyPoint>();
                List<PolyPoint> apts1 = new List<PolyPoint>();
                // The drop point is projected onto both sides; kk and kk1 stay -1 on the side it
                // did not land on.
                Point2d? jj = Lately(startpts.ToList(), mp, apts, true, ref kk);
                Point2d? jj1 = Lately(endpts.ToList(), mp, apts1, false, ref kk1);
                jg.SelDraw = null;
                if (jj == null && jj1 == null) return;
                // Half of the moved joint's length, added to the totals of the pieces next to it.
                int HALFCANGDU = this.Points[jg.ID1].Jtous[jg.ID2].LEN / 2;
                JieTouEnum JLTY = this.Points[jg.ID1].Jtous[jg.ID2].TY;
                if (kk != -1)
                {
                    // Moving toward the start lengthens the piece on the right: the old right
                    // piece plus the distance moved (apts), plus half joints at both ends. If the
                    // right piece alone is already over the limit, the move is dropped.
                    int rlen = calcLen(endpts) + HALFCANGDU;
                    if (onj[1][1] != -1)
                        rlen += this.Points[onj[1][0]].Jtous[onj[1][1]].LEN / 2;
                    if (rlen > ycm.Length) return;

                    int llen = calcLen(apts);
                    Point2d rmp = jj.Value;
                    // When the sum exceeds the limit, the joint stops where the right piece equals
                    // ycm.Length. E.g. limit 9000 and rlen 8200: calcLeft puts it 800 before the
                    // old joint.
                    if (llen + rlen > ycm.Length)
                    {
                        var n = calcLeft(startpts, ycm.Length - rlen);
                        if (n == null) return;
                        rmp = n.Value;
                        rlen = ycm.Length;
                        llen = 0;
                    }
                    // The old joint is removed first and re-added at the new point with the same
                    // type and full length, so AddJieTou finds its segment and fraction again.
                    this.Points[jg.ID1].Remove(jg.ID2);

                    Vector2d v = (apts[apts.Count - 2] - apts.Last()).Normal();
                    // SelDraw gives the grip a preview: direction, new point and the length of the
                    // grown piece.
                    jg.SelDraw = new Tuple<Vector2d, Point2d, int>(v, rmp, rlen + llen);

                    AddJieTou(rmp, JLTY, HALFCANGDU * 2);
                }
                else if (kk1 != -1)
                {
                    // Moving toward the end mirrors the branch above with left and right swapped,
                    // clamping through calcRight.
                    int llen = calcLen(startpts) + HALFCANGDU;
                    if (onj[0][1] != -1)
                        llen += this.Points[onj[0][0]].Jtous[onj[0][1]].LEN / 2;

                    int rlen = calcLen(apts1);
                    Point2d rmp = jj1.Value;
                    if (rlen + llen > ycm.Length)
                    {
                        var n = calcRight(endpts, ycm.Length - llen);
                        if (n == null) return;
                        rmp = n.Value;
                        llen = ycm.Length;
                        rlen = 0;
                    }
                    this.Points[jg.ID1].Remove(jg.ID2);

                    Vector2d v = (endpts[1] - endpts[0]).Normal();
                    jg.SelDraw = new Tuple<Vector2d, Point2d, int>(v, rmp, llen + rlen);

                    AddJieTou(rmp, JLTY, HALFCANGDU * 2);
                }
            }
            else if (g is FindTextGrip)
            {
                // Only text grips of this entity act. Text must be found at the drop point, and
                // grips with non-string data also need its value above 10.
                if (!g.entity.Equals(this)) return;
                string txt = PointSele(g.Point + offset);
                if (txt != null && (g.Data is string || Text.Val(txt) > 10))
                {
                    if (g.Data is string)
                    {
                        if ((string)g.Data == "直Ids")
                        {
                            // The picked string is normalised by JB.Replace and parsed as a spec;
                            // if none is found, the whole text becomes the remark.
                            txt = JB.Replace(txt, true);
                            SL_JB_ZJ? jb_zj = SL_JB_ZJ.Extract(ref txt, false);
                            if (jb_zj != null) this.JBZJ = (SL_JB_ZJ)jb_zj;
                            else this.BZText = txt.Trim();
                        }
                        else this.ReceiveInput(txt, g.Data);
                        // String-tagged grips call Created even when nothing changed; other tags
                        // do so only when ReceiveInput reports a change.
                        this.Created();
                    }
                    else
                    {
                        if (this.ReceiveInput(txt, g.Data))
                            this.Created();
                    }
                }
            }
            else if (g.Data is string)
            {
                string m = (string)g.Data;
                if (m == "名Ids")
                {
                    // Moves the label point and projects it onto the bar again for the attachment.
                    this.Point = NPoint1 + offset;
                }
            }
            else if (g.Data is int)
            {
                int i = (int)g.Data;
                // Only this vertex moves; joint fractions and LEN overrides stay as stored.
                Points[i].MovePoint(offset.X, offset.Y);
            }
        }

        /// <summary>
        /// Returns the text of the first IText or DbMText found in a 100 × 100 square around pt, or
        /// null without a document or text. Only the first hit sets txt, because later calls see it
        /// non-null.
        /// </summary>
        private string PointSele(Point3d pt)
        {
            if (this.Doc() == null) return null;
            SnowDraw dc = ((SnowDraw)this.Doc());
            string txt = null;
            Func<Entity, bool> v = o =>
            {
                if (txt == null && (o is IText || o is DbMText))
                {
                    txt = ((IText)o).Text;
                    return true;
                }
                return false;
            };

            dc.GetEditor.FindEntityAll(pt + new Vector3d(-50, -50, 0), pt + new Vector3d(50, 50, 0), false, v);

            return txt;
        }

        /// <summary>
        /// Applies edited text to the field named by data and returns whether anything changed.
        /// </summary>
        public override bool ReceiveInput(string txt, object data)
        {
            if (data is string)
            {
                string str = (string)data;
                string str2 = "";
                if (str == "直Ids")
                {
                    // With no name yet, a leading word before a space is taken as a candidate
                    // name; it is kept only if a spec also parses from the rest.
                    bool IsChanged = false;
                    if (this.Name == "")
                    {
                        int k = txt.IndexOf(' ');

                        if (k > 0)
                        {
                            string rName = txt.Substring(0, k).Trim();

                            if (rName != this.Name)
                            {
                                str2 = rName;
                                IsChanged = true;
                            }
                            txt = txt.Substring(k + 1);
                        }
                    }
                    txt = JB.Replace(txt, true);
                    SL_JB_ZJ? jb = SL_JB_ZJ.Extract(ref txt, true);

                    if (IsChanged && jb != null)
                        this.Name = str2;

                    if (jb != null)
                    {
                        // The remark is the second line left after the spec is taken out;
                        // single-line text clears the remark.
                        string[] lines = txt.Split('\n');
                        string rText;
                        if (lines == null || lines.Length <= 1) rText = "";
                        else rText = lines[1].Trim();

                        if (this.BZText != rText)
                        {
                            this.BZText = rText;
                            IsChanged = true;
                        }
                    }

                    if (jb != null && jb.Value != this.JBZJ)
                    {
                        this.JBZJ = jb.Value;
                        IsChanged = true;
                    }

                    return IsChanged;

                }
                // Any text, even empty, replaces the name when it differs.
                if (str == "名Ids")
                {
                    txt = txt.Trim();
                    if (txt != Name)
                    {
                        this.Name = txt;
                        return true;
                    }
                }
            }
            else
            {
                // An int is a segment index. Unparsable text or a zero length clears the override,
                // and a length with Min above 10 sets it. Min from 1 to 10 changes nothing.
                if (data is int)
                {
                    int i = (int)data;
                    ULength? len = ULength.Extract(txt, 0);

                    ULength myLen = len == null ? ULength.ZERO : len.Value;

                    MPT pt = this.Points[i];
                    bool changed = false;
                    if (myLen == ULength.ZERO)
                    {
                        if (pt.LEN != ULength.ZERO)
                        {
                            pt.LEN = 0;
                            changed = true;
                        }
                    }
                    else if (myLen.Min > 10)
                    {
                        if (pt.LEN != myLen)
                        {
                            pt.LEN = myLen;
                            changed = true;
                        }
                    }
                    // The edited vertex is stored back into the array.
                    this.Points[i] = pt;
                    return changed;
                }
                else if (data is Tuple<int, int>)
                {
                    // Tuple(segment, joint) edits the piece before joint Item2. Item2 -1 is the
                    // trailing piece: the joint list is reversed, joint 0 is edited, and the list
                    // is reversed back.
                    var tu = (Tuple<int, int>)data;
                    // oriLen is the override's Min, or the straight distance between the segment's
                    // two vertices.
                    double oriLen = 0;
                    if (Points[tu.Item1].LEN == ULength.ZERO)
                        oriLen = ((Point2d)Points[tu.Item1 + 1] - (Point2d)Points[tu.Item1]).Length();
                    else
                        oriLen = Points[tu.Item1].LEN.Min;
                    int itu = tu.Item2;
                    bool isReverse = tu.Item2 < 0;
                    if (isReverse)
                    {
                        Points[tu.Item1].Reverse();
                        itu = 0;
                    }
                    ULength? len = ULength.Extract(txt, 0);
                    ULength myLen = len == null ? ULength.ZERO : len.Value;

                    // The typed length minus the L2 values of this joint and the previous one,
                    // added to the previous joint's distance, gives the new distance; SetX stores
                    // it as a fraction. E.g. oriLen 3000, joint 0, typed 1900, L2 400: v = 1500,
                    // fraction 0.5.
                    double v = myLen.Min - Points[tu.Item1].Jtous[itu].L2;
                    if (itu > 0) v -= Points[tu.Item1].Jtous[itu - 1].L2;

                    double do2 = itu == 0 ? 0 : (Points[tu.Item1].Jtous[itu - 1].X * oriLen);
                    do2 += v;

                    Points[tu.Item1].SetX(itu, do2 / oriLen, oriLen);

                    if(isReverse)
                        Points[tu.Item1].Reverse();
                    // This branch always reports a change.
                    return true;
                }
                else if (data is int[])
                {
                    var its = (int[])data;
                    // int[] {segment, joint, 0} edits a joint label. Text that does not parse as a
                    // joint deletes the joint, and an emptied list becomes null so Draw3 treats
                    // the segment as having no joints.
                    if (its[2] == 0)
                    {
                        JieTou? jt = JieTou.Extract(txt);
                        var cpt = this.Points[its[0]];
                        if (jt == null)
                        {
                            cpt.Jtous.RemoveAt(its[1]);
                            if (cpt.Jtous.Count == 0)
                                cpt.Jtous = null;
                            return true;
                        }
                        JieTou newone = cpt.Jtous[its[1]];
                        // A parsed length of 65535 or a parsed type of 0 means the value was not
                        // given, so the old one is kept.
                        if (jt.Value.LEN != 65535)
                            newone.LEN = jt.Value.LEN;

                        if ((byte)jt.Value.TY != 0)
                        {
                            newone.TY = jt.Value.TY;
                        }
                        cpt.Jtous[its[1]] = newone;

                        return true;
                    }
                }
            }
            return false;
        }
        /// <summary>
        /// Transforms every vertex and both leader points, so bar and label move together.
        /// </summary>
        public override void Transform(Matrax3d m)
        {
            for (int i = 0; i < Points.Length; i++)
            {
                Points[i].Transform(m);
            }
            this.NPoint1 = this.NPoint1.Transform(m);
            this.NPoint2 = this.NPoint2.Transform(m);
        }
        /// <summary>
        /// After the base data, writes a zero byte, the vertex count (0 when null or empty) and
        /// vertices, spec, name, remark, both leader points, MEndType, lineWidth and packed
        /// textHeight. MEnd_L and MEnd_R follow only for type-9 ends.
        /// </summary>
        public override void WriteFiele(SnowFile f)
        {
            base.WriteFiele(f);
            f.WriteByte(0);
            if (Points == null || Points.Length == 0)
                f.WriteInt32(0);
            else
            {
                f.WriteInt32(Points.Length);
                for (int i = 0; i < Points.Length; i++)
                    Points[i].Write(f);
            }
            JBZJ.Write(f);
            f.WriteText(Name, VerClass.TxtEncoding);
            f.WriteText(BZText, VerClass.TxtEncoding);
            f.WritePoint2d(NPoint1);
            f.WritePoint2d(NPoint2);
            f.WriteByte(MEndType);
            f.WriteByte(lineWidth);
            f.WriteInt32(textHeight);
            if ((MEndType & 0b1111) == 9) f.WriteUInt16(MEnd_L);
            if ((MEndType >> 4) == 9) f.WriteUInt16(MEnd_R);
        }
        public override void ReadFiele(SnowFile f)
        {
            base.ReadFiele(f);
            // Skips the byte that WriteFiele writes as 0.
            f.ReadByte();
            int Pts = f.ReadInt32();
            if (Pts == 0)
                this.Points = null;
            else
            {
                this.Points = new MPT[Pts];
                for (int i = 0; i < Pts; i++)
                    Points[i] = new MPT(f);
            }
            this.JBZJ = f.ReadObject<SL_JB_ZJ>();
            this.Name = f.ReadText(VerClass.TxtEncoding);
            this.BZText = f.ReadText(VerClass.TxtEncoding);
            NPoint1 = f.ReadPoint2d();
            NPoint2 = f.ReadPoint2d();
            MEndType = (byte)f.ReadByte();
            lineWidth = (byte)f.ReadByte();
            textHeight = f.ReadInt32();

            // Same conditions as in WriteFiele, so the end numbers are read only when they were
            // written.
            if ((MEndType & 0b1111) == 9) MEnd_L = f.ReadUInt16();
            if ((MEndType >> 4) == 9) MEnd_R = f.ReadUInt16();
        }
        /// <summary>
        /// Writes one row per vertex and per joint between Start and End: the point with its bulge
        /// negated, an end name at the first and last vertex, and lengths. A segment without joints
        /// reports its length on reaching the next vertex, while a segment with joints reports each
        /// piece as Draw3 does.
        /// </summary>
        internal void SendOut(BookOutput bk)
        {
            bk.Start();
            bk.SLJBZJ = this.JBZJ;
            bk.Name = this.Name;
            bk.BeiZhu = this.BZText;

            int i = 0;
            for (i = 0; i < Points.Length; i++)
            {
                bool isend = i == Points.Length - 1;
                MPT djj = Points[i];
                bk.AddPoint(djj.PT.X, djj.PT.Y, -djj.PT.C);
                if (i == 0)
                {
                    if ((MEndType & 0b1111) > 0)
                        bk.AddJentou(VerClass.ENDNAMES[MEndType & 0b1111], 0);
                    else  bk.AddJentou("", 0);
                }
                else if (isend)
                {
                    if ((MEndType >> 4) > 0)
                        bk.AddJentou(VerClass.ENDNAMES[MEndType >> 4], 0);
                    else  bk.AddJentou("", 0);
                }
                else
                {
                    bk.AddJentou("", 0);
                }

                // Looks back at the segment ending here; segments with joints were fully reported
                // while at their start vertex.
                if (i > 0 &&
                    (Points[i - 1].Jtous == null || Points[i - 1].Jtous.Count == 0)
                    )
                {
                    var xx = Points[i - 1];

                        if ((xx.Jtous == null || xx.Jtous.Count == 0) && xx.LEN != ULength.ZERO)
                        {
                            bk.AddLength(xx.LEN.Max, xx.LEN.Min);
                        }
                        else
                        {
                            bk.AddLength(Length(i - 1),0);
                        }
                    
                }
                if (djj.Jtous != null
                    && djj.Jtous.Count != 0 &&
                    !isend)
                {
                    Vector2d v = Points[i + 1].PT - djj.PT;
                    int jvlen = UntilClass.RoundTo1(v.Length());
                    v = v.Normal();
                    double lastx = 0;
                    Point2d mp = djj.PT.To2d();
                    Point2d rmp = mp;
                    int lastjllen = 0;
                    for (int j = 0; j < djj.Jtous.Count; j++)
                    {
                        // Same piece arithmetic as Draw3, but on the rounded straight length
                        // jvlen.
                        double x = jvlen * djj.Jtous[j].X;
                        double olen = 0;
                        if (djj.LEN != ULength.ZERO)
                        {
                            olen = djj.LEN.Min * djj.Jtous[j].X;
                            double n = olen;
                            olen -= lastx;
                            lastx = n;
                        }
                        else
                        {
                            olen = x - lastx;
                            lastx = x;
                        }
                        Point2d p = mp + v * x;
                        int jllen = djj.Jtous[j].LEN / 2;
                        int jdrllen = jllen == 0 ? 50 : jllen;
                        int mylen = (int)Math.Round(olen) + lastjllen + jllen;
                        bk.AddPoint(p.X, p.Y ,0);
                        // 界线 joints are reported by name only; others by their description
                        // followed by their length.
                        bk.AddJentou(djj.Jtous[j].TY == JieTouEnum.界线 ?
                            djj.Jtous[j].TY.ToString() : EnumHelper.GetDescription(djj.Jtous[j].TY) + djj.Jtous[j].LEN.ToString(), 0);
                        bk.AddLength(mylen, 0);
                        rmp = p - v * jllen;
                        lastjllen = jllen;
                        // After the last joint, the trailing piece to the next vertex is reported
                        // with Max and Min.
                        if (j == djj.Jtous.Count - 1)
                        {
                            ULength l = (ULength)jvlen;
                            if (djj.LEN != ULength.ZERO)
                            {
                                l = djj.LEN - (int)Math.Round(lastx);
                                l += lastjllen;
                            }
                            else l = (int)Math.Round(jvlen - lastx) + lastjllen;
                            bk.AddLength(l.Max, l.Min);
                        }
                    }
                }
            }
            bk.End();
        }
        /// <summary>
        /// Adds one Hashtable per bar with name, spec text and remark, plus the arrays XY, len
        /// (piece lengths as text), typ (end or joint names) and hd (negated bulges). Bars whose
        /// spec has SL 0 are skipped.
        /// </summary>
        internal void SendOut(System.Collections.ArrayList arrayList)
        {
            if (JBZJ.SL == 0) return;
            System.Collections.Hashtable mt = new System.Collections.Hashtable();
            arrayList.Add(mt);
            mt.Add("edes", Name);
            mt.Add("ejb", JBZJ.ToString());
            mt.Add("ebz", BZText);

            System.Collections.Generic.List<float> vt = new System.Collections.Generic.List<float>();
            System.Collections.Generic.List<string> slent = new System.Collections.Generic.List<string>();
            System.Collections.Generic.List<string> slend = new System.Collections.Generic.List<string>();
            System.Collections.Generic.List<float> hudu = new System.Collections.Generic.List<float>();
            System.Collections.Generic.List<float> jioiaodu = new System.Collections.Generic.List<float>();
            int i = 0;
            for (i = 0; i < Points.Length; i++)
            {
                bool isend = i == Points.Length - 1;
                MPT djj = Points[i];
                // Vertex coordinates come from AddBook; joint points below append x and -y
                // directly.
                djj.AddBook(vt);
                // hd gets one entry per segment start, so the last vertex adds none; each joint
                // adds a 0 below.
                if (!isend) hudu.Add((float)-djj.PT.C);
                if (i == 0)
                {
                    if ((MEndType & 0b1111) > 0)
                        slend.Add(VerClass.ENDNAMES[MEndType & 0b1111]);
                    else slend.Add("");
                }
                else if (isend)
                {
                    if ((MEndType >> 4) > 0)
                        slend.Add(VerClass.ENDNAMES[MEndType >> 4]);
                    else slend.Add("");
                }
                else
                {
                    slend.Add("");
                    Vector2d v1 = (Points[i + 1].PT - djj.PT).Normal();
                    Vector2d v2 = (djj.PT - Points[i - 1].PT).Normal();

                    // Turning angle at an interior vertex, scaled by 180/π.
                    float jd = (float)((v1.Angle(v2) / Math.PI) * 180);
                    jioiaodu.Add(jd);
                }

                if (i > 0 &&
                    (Points[i - 1].Jtous == null || Points[i - 1].Jtous.Count == 0)
                    )
                {
                    var xx = Points[i - 1];

                        if ((xx.Jtous == null || xx.Jtous.Count == 0) && xx.LEN != ULength.ZERO)
                        {
                            slent.Add(xx.LEN.ToString());
                        }
                        else
                        {
                            slent.Add(Length(i - 1).ToString());
                        }

                }
                if (djj.Jtous != null
                    && djj.Jtous.Count != 0 &&
                    !isend)
                {
                    Vector2d v = Points[i + 1].PT - djj.PT;
                    int jvlen = UntilClass.RoundTo1(v.Length());
                    v = v.Normal();
                    double lastx = 0;
                    Point2d mp = djj.PT.To2d();
                    Point2d rmp = mp;
                    int lastjllen = 0;
                    for (int j = 0; j < djj.Jtous.Count; j++)
                    {
                        double x = jvlen * djj.Jtous[j].X;
                        double olen = 0;
                        if (djj.LEN != ULength.ZERO)
                        {
                            olen = djj.LEN.Min * djj.Jtous[j].X;
                            double n = olen;
                            olen -= lastx;
                            lastx = n;
                        }
                        else
                        {
                            olen = x - lastx;
                            lastx = x;
                        }
                        Point2d p = mp + v * x;
                        int jllen = djj.Jtous[j].LEN / 2;
                        int jdrllen = jllen == 0 ? 50 : jllen;
                        int mylen = (int)Math.Round(olen) + lastjllen + jllen;
                        vt.Add((float)p.X);
                        vt.Add((float)-p.Y);
                        slend.Add(djj.Jtous[j].TY == JieTouEnum.界线 ?
                            djj.Jtous[j].TY.ToString() : EnumHelper.GetDescription(djj.Jtous[j].TY) + djj.Jtous[j].LEN.ToString());
                        slent.Add(mylen.ToString());
                        jioiaodu.Add(0);
                        hudu.Add(0);
                        rmp = p - v * jllen;
                        lastjllen = jllen;
                        if (j == djj.Jtous.Count - 1)
                        {
                            ULength l = (ULength)jvlen;
                            if (djj.LEN != ULength.ZERO)
                            {
                                l = djj.LEN - (int)Math.Round(lastx);
                                l += lastjllen;
                            }
                            else l = (int)Math.Round(jvlen - lastx) + lastjllen;
                            slent.Add(l.ToString());
                        }
                    }
                }
            }

            mt.Add("XY", vt.ToArray());
            mt.Add("len", slent.ToArray());
            mt.Add("typ", slend.ToArray());
            mt.Add("hd", hudu.ToArray());
        }
        /// <summary>
        /// Hands the whole output to TableEntity.OutBook.
        /// </summary>
        public static void OutBook(Snow.Editor t, Grand.BookOutput book, System.Collections.Generic.List<object> es)
        {
            Bridge.TableEntity.OutBook(t, book, es);
            return;
        }
        /// <summary>
        /// Appends joint j to vertex k, creating the list on first use, then calls Inspect with the
        /// segment length used for fractions.
        /// </summary>
        private bool AddJieTou(int k, JieTou j, double len)
        {
            MPT e = Points[k];
            if (e.Jtous == null) e.Jtous = new System.Collections.Generic.List<JieTou>(1);
            e.Jtous.Add(j);
            e.Inspect(len);
            return true;
        }
        /// <summary>
        /// Projects pf onto the bar and adds a joint on the segment found. Arc segments and points
        /// within 100 of either segment end are rejected. E.g. on a 3000 segment, a projection 1200
        /// from its start gives X = 0.4, while 50 or 2950 returns false.
        /// </summary>
        public bool AddJieTou(Point2d pf, JieTouEnum jieTouEnum, int jtLen = -1)
        {
            var pl = this.ToDbPolyline();
            int k = 0;
            Point2d pt = pl.Lately(pf, ref k);
            PolyPoint fpt = (PolyPoint)Points[k];
            PolyPoint fpt2 = (PolyPoint)Points[k + 1];
            if (fpt.C != 0) return false;
            Vector2d v1 = (fpt2.Point() - fpt.Point()).Normal();
            double cd = v1 * (fpt2.Point() - fpt.Point());
            double cd2 = v1 * (pt - fpt.Point());
            if (cd2 < 100 || cd2 > cd - 100) return false;

            JieTou j = new JieTou();
            if (jieTouEnum != JieTouEnum.界线)
            {
                YCModel ycmo = Setup.FindYCModel(this.JBZJ.JBZJ);
                // Type 0 takes the model's joint type and a negative jtLen takes the model's joint
                // length for this diameter.
                j = new JieTou(cd2 / cd, jieTouEnum == 0 ? ycmo.JieTou : jieTouEnum, jtLen < 0 ? ycmo.GetJLLen(JBZJ.ZJ.ToInt32()) : jtLen);
            }
            else
            {
                // A 界线 joint is created with length 0.
                j = new JieTou(cd2 / cd, JieTouEnum.界线, 0);
            }
            // Inspect gets LEN.Min when an override exists, otherwise the drawn length.
            return AddJieTou(k, j, this.Points[k].LEN == ULength.ZERO ? cd : this.Points[k].LEN.Min);
        }
        /// <summary>
        /// Sets the type of the bar end that pt is at. PointIsInStart returning 0 changes nothing,
        /// -1 selects the start, and any other value the end. The type text is normalised first and
        /// then parsed by the L_End or R_End setter.
        /// </summary>
        internal bool XiuGaiDuanBu(string Type, Grand.Point3d pt)
        {
            int k = UntilClass.PointIsInStart(Points, pt.To2d());
            if (k == 0) return false;
            if (Type == "Ａ型") Type = "A";
            else Type = Type.Replace("起", "").Replace("止", "").Replace("上部", "");
            if (k == -1) L_End = Type;
            else R_End = Type;
            return true;
        }
        /// <summary>
        /// Splits the bar into pieces no longer than the model length. maxLen is ycm.Length minus
        /// half a joint, and bend terms build up in koujian. While the running total plus the
        /// current segment exceeds maxLen, a joint is added at the overflow point and the count
        /// restarts.
        /// </summary>
        internal void AddJieTou()
        {
            YCModel ycm = Setup.FindYCModel(this.JBZJ.JBZJ);
            int zj = JBZJ.ZJ.ToInt32();
            int jlLen = ycm.GetJLLen(zj);
            int maxLen = ycm.Length - jlLen / 2;
            ULength total = ULength.ZERO;
            double koujian = 0;
            for (int i = 0; i < Points.Length - 1; i++)
            {
                MPT mpt = Points[i];
                ULength segLen = mpt.LEN;
                if (segLen == ULength.ZERO) segLen += Length(i);
                Vector2d v = Points[i + 1].PT - Points[i].PT;
                v = v.Normal();
                if (i > 0)
                {
                    Vector2d lastV = (Points[i].PT - Points[i - 1].PT).Normal();
                    koujian += UntilClass.RoundTo1(BaseLib.SteelEnd.GetKoujian(UntilClass.ToJiaoDu(lastV.Angle(v)), zj));
                }
                int offset = 0;
                // E.g. ycm.Length 9000 and joint 800 give maxLen 8600; one straight 20000 segment
                // gets joints at offsets 8600 and 17200 (X = 0.43 and 0.86), leaving 2800 in
                // total.
                while ((total + segLen + UntilClass.RoundTo1(koujian)).Max > maxLen)
                {
                    // offset accumulates, so a second joint on the same segment is measured from
                    // the segment start, not from the first joint.
                    offset += maxLen - total.Max - UntilClass.RoundTo1(koujian);
                    int len = mpt.LEN == ULength.ZERO ? Length(i) : mpt.LEN.Min;
                    JieTou jt = new JieTou((double)offset / len, ycm.JieTou, jlLen);
                    AddJieTou(i, jt, len);
                    segLen = total + segLen - maxLen;
                    koujian = 0;
                    total = ULength.ZERO;
                }
                total += segLen;
            }
        }
        /// <summary>
        /// Collects piece lengths and turning angles while DrawLength walks the bar, so a run
        /// between joint grips includes the bend terms for the bar diameter.
        /// </summary>
        private class CHANG
        {
            private int ZJ;
            private System.Collections.Generic.List<ULength> LENS;
            private System.Collections.Generic.List<int> ANGS;
            private Vector2d? myVE;
            public MulJeTouGrip Grip;
            public CHANG(int zj)
            {
                LENS = null;
                ANGS = null;
                myVE = null;
                Grip = null;
                ZJ = zj;
            }
            public void AddLen(ULength len)
            {
                if (LENS == null)
                    LENS = new System.Collections.Generic.List<ULength>(6);
                LENS.Add(len);
            }
            /// <summary>
            /// The first vector only sets the reference. Each later one adds the angle to the
            /// previous vector, from the acos of their dot product converted by
            /// UntilClass.ToJiaoDu.
            /// </summary>
            public void AddVector(Vector2d v)
            {
                if (myVE == null)
                {
                    myVE = v;
                }
                else
                {
                    int ii = UntilClass.ToJiaoDu(Math.Acos(v * (Vector2d)myVE));
                    myVE = v;
                    if (ANGS == null)
                        ANGS = new System.Collections.Generic.List<int>(4);
                    ANGS.Add(ii);
                }
            }
            /// <summary>
            /// Forgets the previous direction, so the next AddVector starts a new chain without
            /// adding an angle.
            /// </summary>
            public void Ignore()
            {
                myVE = null;
            }

            /// <summary>
            /// Sums the lengths plus rounded GetKoujian terms for all angles, then clears both
            /// lists. Each call returns only what was added since the last call, or 0 when nothing
            /// was added.
            /// </summary>
            public ULength GetLen()
            {
                if (LENS == null) return 0;
                ULength llen = 0;
                foreach (ULength n in LENS)
                {
                    llen += n;
                }
                if (ANGS != null)
                {
                    double nlen = 0;
                    foreach (int n in ANGS)
                    {
                        nlen += UntilClass.RoundTo1(BaseLib.SteelEnd.GetKoujian(n, ZJ));
                    }
                    int nlen2 = (int)Math.Round(nlen);
                    llen += nlen2;
                }
                LENS = null;
                ANGS = null;
                return llen;
            }
        }
    }
}
