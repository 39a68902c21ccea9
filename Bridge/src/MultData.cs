/*
 * Holds a chain of MPT points with a length for each segment, optional joints on points, and a
 * left and a right end style, and turns it into drawings, edits and exported records. The
 * constructors build the chain from a polyline, from a point list or from sizes; SetDrawBound then
 * measures the chain into boxData, which Draw and SuoFang read. Draw tags each label through
 * EditText with an int array {1,row,index,field}, and EditData receives those arrays back to
 * change a segment length, an end text or a joint. FindJieTou and EditData insert or remove points
 * and then call junFen to re-space collinear points. Read, Write and Copy share one field order,
 * and the two SendOut methods export to a BookOutput or a Hashtable.
 */
using Grand;

using Snow;

using System;

using System.Collections;

using System.Collections.Generic;

using System.Drawing;


using System.Linq;


using System.Text.RegularExpressions;



namespace Bridge

{
    public class MultData : IFileObject

    {

        /// <summary>
        /// Width and height of the points' bounding box, filled by SetDrawBound, which stores a
        /// zero side as 10. Draw centres the shape with it and SuoFang scales against it.
        /// </summary>
        internal double[] boxData;

        /// <summary>
        /// Row height override; Height returns the caller's value while this is 0.
        /// </summary>
        internal ushort height;

        /// <summary>
        /// The vertex chain. Each entry's LEN belongs to the segment from it to the next entry, so
        /// the last entry's LEN is never drawn or exported as a segment.
        /// </summary>
        internal MPT[] Points;

        /// <summary>
        /// Two end types packed in one byte: the low four bits hold the left end and the high four
        /// bits the right end, each an index into VerClass.ENDNAMES from 0 to 15, where 0 means no
        /// end is drawn.
        /// </summary>
        internal byte MEndType;
        /// <summary>
        /// When set, the end setters drop types above 6, the left end text is not drawn, EditData
        /// accepts only 界线 joints, and SendOut and FindJieTou take their fixed-shape branches.
        /// </summary>
        internal bool IsGuJin;

        /// <summary>
        /// Side text for each end, used in drawing and export; SendOut treats null and empty text
        /// differently.
        /// </summary>
        internal string MEnd_L;
        internal string MEnd_R;



        /// <summary>
        /// Reads and writes the left end as text. The getter joins the ENDNAMES entry for the low
        /// nibble with "__" and MEnd_L when that text is non-empty, and the setter parses through
        /// GuiFan.
        /// </summary>
        public string L_End

        {

            get

            {

                int word = MEndType & 0xF;

                return VerClass.ENDNAMES[word] + (string.IsNullOrEmpty(MEnd_L) ? "" : "__" + MEnd_L.ToString());

            }

            set

            {

                // GuiFan rewrites MEnd_L before the checks below, so the side text is replaced
                // even when the type is rejected or not recognised.
                int word = GuiFan(value, ref MEnd_L);

                // With IsGuJin set, only end types 0 to 6 are stored.
                if (IsGuJin && word > 6)

                    return;

                // -1 means no ENDNAMES prefix matched, so the type stays as it was; otherwise only
                // the low nibble is replaced, e.g. 0x52 set to 3 becomes 0x53.
                if (word != -1)

                    MEndType = (byte)((MEndType & 0xF0) | word);
            }
        }



        public string R_End

        {

            get

            {

                // Shifting right by 4 takes the high nibble, giving 0 to 15.
                int word = MEndType >> 4;
                return VerClass.ENDNAMES[word] + (string.IsNullOrEmpty(MEnd_R) ? "" : "__" + MEnd_R.ToString());

            }

            set
            {

                int word = GuiFan(value, ref MEnd_R);

                if (IsGuJin && word > 6)

                    return;

                // Keeps the low nibble and puts the new type in the high one, e.g. 0x52 with type
                // 3 becomes 0x32.
                if (word != -1)

                    MEndType = (byte)((MEndType & 0xF) | word << 4);
            }
        }



        /// <summary>
        /// Parses end text into an end type and writes any side text into len. Empty input gives
        /// type 0 with len null. Otherwise the trimmed, upper-cased text is compared by prefix
        /// against ENDNAMES from index 1, and the first hit wins.
        /// </summary>
        private int GuiFan(string value, ref string len)
        {

            len = null;

            if (string.IsNullOrEmpty(value))

                return 0;

            value = value.Trim().ToUpper();

            // Stays -1 when no entry is a prefix, and len is then left null.
            int word = -1;

            for (int i = 1; i < VerClass.ENDNAMES.Length; i++)

            {

                if (value.StartsWith(VerClass.ENDNAMES[i]))

                {

                    word = i;

                    // Indexes above 9 are lowered by 3, so a match at index 10 returns type 7 and
                    // one at index 11 returns type 8.
                    if (word > 9)
                        word -= 3;

                    break;

                }

            }

            if (word == -1)

                return word;

            // These replacements change only the local value, which is read again only by the type
            // 9 pattern below.
            if (word > 6)

            {

                value = value.Replace("⊥", "㎜");

                value = value.Replace("ㄏ", "㎜");

                value = value.Replace("Ⅴ", "㎜");

            }

            else if (word < 7)

            {

                // For types 1 to 6 the side text is a four-digit length found by this pattern. The
                // number must not follow ø directly and must be followed by a hyphen or
                // whitespace, so "1800 " yields 1800 but a number at the very end of the text is
                // not taken.
                Regex rgx = new Regex(@"(?<!ø)(1[5-9]00|[2-4000]\d{3}|5000)(?=[-\s])");

                if (rgx.IsMatch(value))

                {

                    var m = rgx.Match(value);

                    len = m.Groups[1].Value;

                    if (!string.IsNullOrEmpty(m.Groups[2].Value))

                        len += "[21倍]";

                }

                // Without a matched length the side text falls back to the ㎜ sign, so types 1 to 6
                // always leave len non-empty.
                if (string.IsNullOrEmpty(len))

                    len = "㎜";

            }

            if (word == 9)

            {

                // For type 9 the side text becomes everything after the first ˏ, ┏ or ト; if none
                // of these is present, len stays null.
                string pattern = @"(?<=(ˏ|┏|ト)).*";

                if (Regex.IsMatch(value, pattern))

                {

                    var m1 = Regex.Match(value, pattern);
                    len = m1.Groups[0].Value;

                }

            }

            return word;

        }
        /// <summary>
        /// Creates an empty shape with a two-slot box, no points and no end types; Read fills it,
        /// and Copy relies on that.
        /// </summary>
        public MultData()
        {

            boxData = new double[2];

            height = 0;

            Points = null;

            MEndType = 0;

            IsGuJin = false;

            MEnd_L = "";

            MEnd_R = "";

        }

        /// <summary>
        /// Builds the chain from a polyline whose vertices carry extra data with segment lengths.
        /// Every point is shifted by V so that the bound's X1/Y2 corner lands at the origin. A
        /// vertex whose data gives several lengths has its segment cut into that many equal parts,
        /// and each new point gets a zero-length 界线 joint.
        /// </summary>
        internal MultData(Polyline Pol, GuiGeDanWei gui)

        {

            boxData = new double[2];

            height = 0;

            Points = null;

            MEndType = 0;

            IsGuJin = false;

            MEnd_L = "";

            MEnd_R = "";

            Bound2d b2 = new Bound2d(Pol.Points.Select(F => F.To2d()).ToList());

            var V = new Vector2d(-b2.X1, -b2.Y2);

            var ll = new List<MPT>();

            for (int i = 0; i < Pol.Points.Count; i++)

            {

                var e = Pol.GetExtraData(i);

                var v = Vector2d.XAxis;

                // The last vertex has no next point, so its direction stays the X axis.
                if (i < Pol.Points.Count - 1)

                    v = (Pol.Points[i + 1] - Pol.Points[i]).Normal();

                var L = e == null ? null : e.GetULength(Pol.Points[i].To2d(), v, (int)gui);

                if (L == null || L.Count <= 1)

                {

                    // Missing or empty length data gives a ZERO length, which Draw skips when
                    // labelling.
                    var N = L == null || L.Count == 0 ? ULength.ZERO : L[0];

                    ll.Add(new MPT()

                    {

                        PT = new PolyPoint(Pol.Points[i].To2d() + V, Pol.Points[i].C),

                        LEN = N

                    });

                }

                else

                {

                    ll.Add(new MPT()

                    {

                        PT = new PolyPoint(Pol.Points[i].To2d() + V, Pol.Points[i].C),

                        LEN = L[0]

                    });

                    int ct = L.Count;

                    // v is a unit vector, so the dot product is the segment length and p is one
                    // part of it: a 3000 segment with three lengths gives p = 1000 and new points
                    // at 1000 and 2000.
                    var p = v * (Pol.Points[i + 1] - Pol.Points[i]) / (ct);

                    for (int j = 1; j < ct; j++)

                    {

                        ll.Add(new MPT()

                        {

                            PT = new PolyPoint(Pol.Points[i].To2d() + v * p * j + V, Pol.Points[i].C),

                            LEN = L[j],

                            Jtous = new List<JieTou>() { new JieTou() { LEN = 0, TY = JieTouEnum.界线, X = 0 } }

                        });

                    }

                }

            }

            this.Points = ll.ToArray();

        }


        /// <summary>
        /// Builds a chain without joints from plain points. Each point's LEN is the rounded
        /// distance to the next point, e.g. (0,0) followed by (3,4) gives 5, and the last point
        /// keeps the MPT default.
        /// </summary>
        internal MultData(IList<Point2d> points, GuiGeDanWei gui)

        {

            boxData = new double[2];

            height = 0;

            Points = null;

            MEndType = 0;

            IsGuJin = false;

            MEnd_L = "";

            MEnd_R = "";

            Points = new MPT[points.Count];

            for (int i = 0; i < points.Count; i++)

            {

                Points[i] = new MPT(new PolyPoint(points[i]));

                if (i > 0)

                {

                    Points[i - 1].LEN = new ULength(UntilClass.RoundTo1((points[i] - points[i - 1]).Length()));

                }

            }

        }
        /// <summary>
        /// Builds a closed IsGuJin rectangle W wide and H deep. The top edge from (0,0) to (W,0) is
        /// split into as many equal parts as Xs gives lengths. The chain then runs to (W,-H) and
        /// (0,-H) and ends with a default MPT.
        /// </summary>
        internal MultData(int H, int W, ExtraData Xs, ExtraData Ys, ExtraData Fs, GuiGeDanWei gui)

        {

            boxData = new double[2];

            height = 0;

            Points = null;

            MEndType = 0;

            IsGuJin = false;

            MEnd_L = "";

            MEnd_R = "";

            // Large sizes are reduced by 100; smaller ones are kept as given.
            if (H > 150)

                H -= 100;

            if (W > 200)

                W -= 100;

            MEndType = 0;

            MEnd_L = null;

            MEnd_R = null;

            // The end texts are set while IsGuJin is still false, so the setters do not apply the
            // IsGuJin limit of types 0 to 6.
            L_End = "Ⅴ㎜";

            R_End = "Ⅴ㎜";

            IsGuJin = true;

            var xx = Xs.GetULength(default(Point2d), Vector2d.XAxis, (int)gui);

            var Pt = new Point2d();

            var Pt2 = new Point2d(0, -H);

            var ptlist = new List<Point2d>() { Pt };

            // Without lengths from Xs the top stays one segment. For example, W 1200 becomes 1100,
            // and two lengths put points at 0, 550 and 1100.
            int ct = xx == null || xx.Count == 0 ? 1 : xx.Count;

            var v = Vector2d.XAxis * W / ct;

            for (int i = 0; i < ct; i++)

            {

                ptlist.Add(ptlist.Last() + v);

            }

            var ptl = new List<MPT>();

            for (int i = 0; i < ptlist.Count; i++)

            {

                var mpt = new MPT() { PT = new PolyPoint(ptlist[i], 0) };

                // Only the inner top points get a type 7 joint; the two top corners get none.
                if (i > 0 && i < ptlist.Count - 1)

                {

                    mpt.Jtous = new List<JieTou>() { new JieTou(0, (JieTouEnum)Enum.ToObject(typeof(JieTouEnum), (byte)7), 0) };

                }

                if (i < ptlist.Count - 1 && xx != null && xx.Count > 0)

                    mpt.LEN = xx[i];

                ptl.Add(mpt);

            }

            // Ys sets the LEN of the top-right corner, which is the length of the right-hand
            // vertical segment.
            if (Ys != null)

                ptl.Last().LEN = Ys.GetULength((int)gui);

            // These additions rely on a conversion from PolyPoint to MPT for the lower corners.
            ptl.Add((MPT)new PolyPoint(W, -H));

            ptl.Add((MPT)new PolyPoint(0, -H));

            ptl.Add(new MPT());

            Points = ptl.ToArray();

        }

        /// <summary>
        /// Builds a five-point IsGuJin shape: a top edge from the origin to (W,0) with length len1,
        /// a right side with length len2, the two bottom corners and a default closing MPT. SendOut
        /// recognises this shape by its five points.
        /// </summary>
        internal MultData(ExtraData len1, ExtraData len2, int H, int W, GuiGeDanWei gui)

        {

            boxData = new double[2];

            height = 0;

            Points = null;

            MEndType = 0;

            IsGuJin = false;

            MEnd_L = "";

            MEnd_R = "";

            // Both sizes always lose 100 here.
            H -= 100;

            W -= 100;

            ULength l1 = len1 == null ? (ULength)0 : len1.GetULength((int)gui);

            Points = new MPT[] { new MPT()

            {

                LEN = l1},

                new MPT(){PT = new PolyPoint(W, 0) }

        };

            MEndType = 0;

            MEnd_L = null;

            MEnd_R = null;

            // Set while IsGuJin is still false, so the setters do not apply the IsGuJin limit.
            L_End = "ⅣⅣ‖";

            R_End = "√ⅣⅣ";

            IsGuJin = true;

            Points[1].LEN = len2 == null ? (ULength)0 : len2.GetULength((int)gui);

            // ArrayAdd appends through a ref parameter, so Points refers to the lengthened array
            // afterwards.
            UntilClass.ArrayAdd(ref Points, new MPT() { PT = new PolyPoint(W, -H) });

            UntilClass.ArrayAdd(ref Points, new MPT() { PT = new PolyPoint(0, -H) });

            UntilClass.ArrayAdd(ref Points, new MPT());

        }
        /// <summary>
        /// Draws the row into g under the name multrow followed by the row number: segment labels,
        /// joint marks, end hooks and then the polyline. The transform places the shape after
        /// column 0 and centres boxData within column 1 and within the row height, so SetDrawBound
        /// must run after the last change to Points.
        /// </summary>
        internal void Draw(Geometry g, int FontSize, int row, TableEntity tableEntity)

        {

            g.PushMatrix();

            int rowHeight = tableEntity.DataTable.RowHeight(row);

            g.Translated(new Point3d(

                tableEntity.DataTable.Columns[0].Width + (tableEntity.DataTable.Columns[1].Width - boxData[0]) * 0.5,

                -(rowHeight - boxData[1]) * 0.5,

                0));

            g.StartName("multrow" + row.ToString());

            int ct = Points == null ? 0 : Points.Length;

            // pts starts as the vertex list; drawLeft and drawRight then insert or append hook
            // points, so the final polyline includes the ends.
            var pts = new List<PolyPoint>();
            for (int i = 0; i < ct; i++)
            {
                pts.Add(Points[i].PT);

                // Segments whose LEN is ZERO get no label and no joint mark.
                if (i < ct - 1 && Points[i].LEN != ULength.ZERO)

                {

                    var P1 = pts[i].To2d();

                    var P2 = Points[i + 1].PT.To2d();

                    var v = (P2 - P1).Normal();

                    int jt = 0;

                    var mpt = Points[i];

                    // The label shows LEN plus half of each adjoining joint's LEN, using
                    // whole-number division into an int: joints of 35 and 40 add 17 + 20.
                    if (i < ct - 1 && Points[i + 1].PT.C == 0 && Points[i + 1].Jtous != null)

                        jt += Points[i + 1].Jtous[0].LEN / 2;

                    if (mpt.Jtous != null)

                        jt += mpt.Jtous[0].LEN / 2;

                    // Draw tags this label {1,row,i,0}; EditData later receives that array to edit
                    // this segment's length.
                    g.EditText(new int[] { 1, row, i, 0 });

                    Geometry.DrawLineString(g, (mpt.LEN + jt).ToString(), P1, P2, FontSize, 10, 0.7);

                    if (i < ct - 1)

                    {

                        if (mpt.Jtous == null || mpt.Jtous.Count == 0)

                            continue;

                        string zb = "";

                        // A non-界线 joint draws a thick tick along the segment and shows its
                        // length; a 界线 joint draws a thin perpendicular tick and shows only the
                        // type name.
                        if (mpt.Jtous[0].TY != JieTouEnum.界线)

                        {

                            zb = mpt.Jtous[0].LEN.ToString();

                            g.DrawLine(mpt.PT.To2d() - 10 * v, mpt.PT.To2d() + 10 * v, 5, 5);

                        }

                        else

                            g.DrawLine(mpt.PT.To2d() - 10 * v.Rotate90(), mpt.PT.To2d() + 10 * v.Rotate90(), 1, 1);

                        // Directions past 180 degrees are passed through R() before the angle is
                        // used for the text.
                        if (v.Angle() > 3.1415926)

                            v = v.R();

                        // Field 2 in this tag sends edits of this text to the joint branch of
                        // EditData.
                        g.EditText(new int[] { 1, row, i, 2 });

                        g.DrawString(mpt.Jtous[0].TY.ToString() + zb, mpt.PT.To3d(), 30, v.Angle(), 0.7, 1);

                    }

                }

            }

            // Each end is drawn before the polyline, so the points it adds are already in pts when
            // the line is drawn.
            g.SetColor(Color.Magenta);

            drawLeft(g, pts, row, rowHeight);

            g.SetColor(Color.Magenta);

            drawRight(g, pts, row, rowHeight);

            g.SetColor(Color.Magenta);

            g.DrawPolyline(pts, 1, false);

            g.EndName();

            g.PopMatrix();

        }
        /// <summary>
        /// Draws the left end for the low-nibble type. v1 is the start direction: along the first
        /// segment, or the tangent from the arc centre when the chain starts with an arc. Types 7
        /// to 9 go to drawDuanJieTou, and types 1 to 6 insert hook points at the front of pts.
        /// </summary>
        private void drawLeft(Geometry g, List<PolyPoint> pts, int row, int rowHeight)

        {

            int word = MEndType & 0xF;

            if (word == 0)

                return;

            Vector2d v1 = Vector2d.ZERO;

            Point2d p0 = Points[0].PT.Point();

            // A nonzero PT.C marks an arc from this point to the next; if Arc2d.CreatorArc returns
            // null, the chord direction is used.
            if (Points[0].PT.C == 0)

            {

                var v2 = Points[1].PT.Point() - p0;

                v1 = v2.Normal();

            }

            else

            {

                var t1 = Arc2d.CreatorArc(p0, Points[1].PT.Point(), Points[0].PT.C);

                if (t1 != null)

                {

                    var v2 = t1.Value.Circle - p0;

                    v2 = v2.Normal();

                    v1 = v2.Rotate90();

                    if (Points[0].PT.C > 0)

                        v1 = v1.R();

                }

                else

                {

                    var v2 = Points[1].PT.Point() - p0;

                    v1 = v2.Normal();

                }

            }

            if (word > 6)

            {

                drawDuanJieTou(g, p0, v1, word);

            }

            else

            {

                var v2 = v1.Rotate90();

                int fl = 1;

                // Types 4 to 6 reuse the shapes of types 1 to 3, with v2 passed through R() and fl
                // set to -1, which also swaps the label's start and end points below.
                if (word > 3)

                {

                    v2 = v2.R();

                    word -= 3;

                    fl = -1;

                }

                switch (word)

                {

                    case 1:

                        // Type 1 is one straight leg a third of the row height long: a row height
                        // of 300 gives 99 units.
                        pts.Insert(0, new PolyPoint(p0 + v2 * rowHeight * 0.33));

                        break;

                    case 2:

                        pts.Insert(0, new PolyPoint(p0 + v2 * 10));

                        // Type 2 adds a 10-unit leg and then a 50-unit leg along a 45-degree
                        // rotation.
                        pts.Insert(0, new PolyPoint(p0 + v2 * 10 + (fl == 1 ? v1 : v2).Rotate45() * 50));

                        break;

                    case 3:

                        pts.Insert(0, new PolyPoint(p0 + v2 * 15));

                        pts.Insert(0, new PolyPoint(p0 + v2 * 15 - v1.R() * 50));

                        break;

                }

                // With IsGuJin set, the left end text is not drawn.
                if (IsGuJin)

                    return;

                g.SetColor(Color.White);

                // Draw tags this label {1,row,1,1}; EditData case 1 treats index 1 as the left
                // end.
                g.EditText(new int[] { 1, row, 1, 1 });

                if (fl == -1)

                    Geometry.DrawLineString(g, MEnd_L, pts[0].To2d(), pts[1].To2d(), 30, 10, 0.7);

                else

                    Geometry.DrawLineString(g, MEnd_L, pts[1].To2d(), pts[0].To2d(), 30, 10, 0.7);

            }

        }

        /// <summary>
        /// Mirrors drawLeft for the high-nibble type using the last two points. v1 points from the
        /// last point back toward the one before it, and hook points are appended to pts instead of
        /// inserted.
        /// </summary>
        private void drawRight(Geometry g, List<PolyPoint> pts, int row, int rowHeight)

        {

            int word = MEndType >> 4;

            if (word == 0)

                return;

            Vector2d v1 = Vector2d.ZERO;

            PolyPoint p1 = Points[Points.Length - 1].PT;

            PolyPoint p0 = Points[Points.Length - 2].PT;

            Point2d p2 = p1.Point();

            // The arc flag is read from the second-to-last point, because C belongs to the segment
            // that starts at a point.
            if (p0.C == 0)

            {

                var v2 = p0.Point() - p2;

                v1 = v2.Normal();

            }

            else

            {

                var t1 = Arc2d.CreatorArc(p0.Point(), p2, p0.C);

                if (t1 != null)

                {

                    var v2 = t1.Value.Circle - p2;

                    v2 = v2.Normal();

                    v1 = v2.Rotate90();

                    if (p0.C > 0)

                        v1 = v1.R();

                }

                else

                {

                    var v2 = p0.Point() - p2;

                    v1 = v2.Normal();

                }

            }

            if (word > 6)

            {

                drawDuanJieTou(g, p2, v1, word);

            }

            else

            {

                var v2 = v1.Rotate90();

                int fl = 1;

                if (word > 3)

                {

                    v2 = v2.R();

                    word -= 3;

                    fl = -1;

                }

                p2 = p1.Point();

                switch (word)

                {

                    case 1:

                        pts.Add(new PolyPoint(p2 - v2 * rowHeight * 0.33));

                        break;

                    case 2:

                        pts.Add(new PolyPoint(p2 - v2 * 10));

                        p1 = new PolyPoint(p2 - v2 * 10 - (fl == 1 ? v2 : v1).Rotate45() * 50 * fl);

                        pts.Add(p1);

                        break;

                    case 3:

                        pts.Add(new PolyPoint(p2 - v2 * 15));

                        pts.Add(new PolyPoint(p2 - v2 * 15 - v1.R() * 50));

                        break;

                }

                g.SetColor(Color.White);

                // Tag index 0 makes EditData case 1 write MEnd_R.
                g.EditText(new int[] { 1, row, 0, 1 });

                if (fl == -1)

                    Geometry.DrawLineString(g, MEnd_R, pts[pts.Count - 2].To2d(), pts.Last().To2d(), 30, 10, 0.7);

                else

                    Geometry.DrawLineString(g, MEnd_R, pts.Last().To2d(), pts[pts.Count - 2].To2d(), 30, 10, 0.7);

            }

        }

        /// <summary>

        /// 绘制交接缝起点，终点

        /// </summary>

        /// <param name="g"></param>

        /// <param name="sp">交缝起点，终点</param>

        /// <param name="v">起点终点单位向量</param>

        /// <param name="t">格式</param>

        private void drawDuanJieTou(Geometry g, Point2d sp, Vector2d v, int t)

        {

            // Type 7 draws three 60-unit crossbars 30 apart, starting at sp and moving along v.
            // Type 8 steps 30 in and draws three slanted bars along v plus its perpendicular. Type
            // 9 draws a 10-unit stub of width 5. Other values draw nothing.
            switch (t)

            {

                case 7:

                    {

                        var v2 = v.Rotate90();

                        for (int i = 0; i < 3; i++)

                        {

                            g.DrawLine(sp + v2 * 30, sp - v2 * 30);

                            sp += v * 30;

                        }

                    }

                    break;

                case 8:

                    {

                        sp += v * 30;

                        // v2 is not normalised, so each slanted bar is about 85 units long (2 × 30
                        // × √2).
                        var v2 = v.Rotate90() + v;

                        var p1 = sp + v2 * 30;

                        var p2 = sp - v2 * 30;

                        for (int i = 0; i < 3; i++)

                        {

                            g.DrawLine(p1, p2);

                            p1 += v * 30; p2 += v * 30;

                        }

                    }

                    break;

                case 9:

                    g.DrawPolyline(new Point2d[] { sp, sp + v * 10 }, 5, false);

                    break;

            }

        }
        /// <summary>
        /// Measures the point bounds into boxData. A zero width or height becomes 10, so Draw and
        /// SuoFang never work with a zero box. When Points is null, the old box stays.
        /// </summary>
        internal void SetDrawBound()

        {

            var bd = Bound2d.Infinity;

            if (Points == null)

                return;

            for (int i = 0; i < Points.Length; i++)

            {

                bd.Add(Points[i].PT.To2d());

            }

            boxData[0] = bd.Width == 0 ? 10 : bd.Width;

            boxData[1] = bd.Height == 0 ? 10 : bd.Height;

        }


        /// <summary>
        /// Applies a text edit identified by a tag array made by Draw. data[2] is the point index,
        /// or 1 for the left end and 0 for the right end, and data[3] picks the field.
        /// </summary>
        internal void EditData(int[] data, string txt, JB_ZJ zJ)

        {

            switch (data[3])

            {

                case 0://长度

                    // MPT is a reference type (FindJieTou assigns it null), so setting m1.LEN
                    // changes the stored point.
                    var m1 = Points[data[2]];

                    var m2 = UntilClass.EvalInput(txt, zJ.ZJ.ToInt32());

                    // EvalInput's second entry carries the value. Null or * leaves the length
                    // unchanged, and text that is not an integer makes int.Parse throw.
                    if (m2[1] != null && m2[1] != "*")

                    {

                        m1.LEN = (ULength)int.Parse(m2[1]);

                    }

                    break;

                case 1://左右端

                    // Only the matched part of the text is kept as the end text, and the end type
                    // nibble is not changed here. Text with no match leaves everything as it was.
                    var r = new Regex(@"((mm|cm|dm|m)①|[2-6][①-③]及?)?(⊥t?|Ⅴt?|(ti|vi|ⅴi|Ⅴi|Vi|vI|Ⅴi|ⅴi|㏂i|t|㏂|ㄏ|ⅴ|Ⅴ|v|ˏi?|[V∨]([VⅤ∨|ⅰ][VⅤ∨|ⅰ])?i|①②)([\- ]?(1[5-9]00|[2-4]000㎜|[0-4]?[0-9]{3}))?");



                    if (!r.IsMatch(txt))

                        break;

                    var m3 = r.Match(txt);

                    if (data[2] == 1)

                        MEnd_L = m3.Value;

                    else

                        MEnd_R = m3.Value;

                    break;

                case 2://接头

                    var jtm = JieTou.Extract(txt);

                    // Text that is not a joint removes the point: its length is added to the
                    // previous segment and the remaining collinear points are re-spaced.
                    if (!jtm.HasValue)

                    {

                        var M4 = Points[data[2] - 1];

                        M4.LEN += Points[data[2]].LEN;

                        UntilClass.ArrayRemove(ref Points, data[2]);

                        junFen(data[2] - 1);

                    }

                    else

                    {

                        // IsGuJin shapes accept only 界线 joints.
                        if (jtm.Value.TY != JieTouEnum.界线 && IsGuJin)

                            break;

                        var M4 = Points[data[2]];

                        // JieTou is a value type (Extract returns a nullable), so the edited copy
                        // must be written back into the list.
                        var jt = M4.Jtous[0];

                        // A LEN of 65535 and a TY of 0 mean keep the current value, so a partial
                        // entry changes just one field.
                        if (jtm.Value.LEN != 65535)

                            jt.LEN = jtm.Value.LEN;

                        if ((byte)jtm.Value.TY != 0)

                            jt.TY = jtm.Value.TY;

                        M4.Jtous[0] = jt;

                    }

                    break;

            }

        }

        /// <summary>
        /// Spaces out evenly the points lying on the line through Points[p] and Points[p+1]. Points
        /// within about 4.4 degrees of that direction and 5 units of the line are collected with
        /// their distance along it and sorted. All but the two outermost points are then moved to
        /// equal steps between those two.
        /// </summary>
        private void junFen(int p)
        {

            var p0 = Points[p].PT.To2d();

            var v0 = (Points[p + 1].PT.To2d() - p0).Normal();

            var v2 = v0.Rotate90();

            var l = new List<Tuple<MPT, double>>();
            for (int i = 0; i < Points.Length; i++)

            {

                if (p == i)

                {

                    l.Add(new Tuple<MPT, double>(Points[i], 0));

                    continue;

                }

                Point2d pt = Points[i].PT.To2d();

                Vector2d v3 = pt - p0;

                if (Math.Abs(v3.Normal() * v0) < 0.997)

                    continue;

                if (Math.Abs(v3 * v2) > 5)

                    continue;

                l.Add(new Tuple<MPT, double>(Points[i], v3 * v0));

            }

            // With fewer than three points there is nothing between the ends to move.
            if (l.Count < 3)

                return;

            l.Sort((a, b) => a.Item2.CompareTo(b.Item2));

            // v4 is the signed step. The first entry has the smallest distance, so v4 is negative
            // and subtracting it walks forward: distances 0, 300 and 1000 give v4 = -500 and move
            // the middle point to 500.
            var v4 = v0 * (l[0].Item1.PT.To2d() - l.Last().Item1.PT.To2d());

            v4 /= l.Count - 1;

            for (int i = 1; i < l.Count - 1; i++)

            {

                Point2d po = l[0].Item1.PT.To2d() - v0 * v4 * i;

                var li = l[i].Item1;

                li.PT.X = po.X;

                li.PT.Y = po.Y;

            }

        }
        /// <summary>
        /// Returns the stored row height, or H when none is stored (height 0).
        /// </summary>
        internal int Height(int H)
        {
            if (height == 0)
                return H;
            else
                return height;
        }
        /// <summary>
        /// Writes the shape to book. IsGuJin shapes send a fixed code and selected lengths. Other
        /// shapes send an optional left hook point, then each point with its length and joint text,
        /// then an optional right hook point.
        /// </summary>
        internal void SendOut(BookOutput book)
        {

            if (IsGuJin)
            {

                // Five points is the shape made by the len1/len2 constructor, and only its two
                // lengths are sent.
                var is0 = Points.Length == 5;

                if (is0)
                {

                    book.AddBH("4750^600");

                    book.AddLength(Points[0].LEN.Max, Points[0].LEN.Min);

                    book.AddLength(Points[1].LEN.Max, Points[1].LEN.Min);

                }

                else

                {

                    var ll = new List<int>();

                    int i = 0;

                    for (i = 0; i < Points.Length; i++)

                    {

                        var v = Points[i + 1].PT - Points[i].PT;

                        var v0 = v.Normal();

                        // The walk stops at the first near-vertical segment (|cos| above 0.9997).
                        // i then indexes that segment, whose length is sent first.
                        if (Math.Abs(Vector2d.YAxis * v0) > 0.9997)

                        {

                            break;

                        }

                        ll.Add(Points[i].LEN.Max);

                    }

                    // With two top lengths, the larger is sent as a length and the other as text:
                    // 400 and 700 send 700 and text 400, and a tie picks index 1. With any other
                    // count, index 1 is chosen.
                    int ji = ll.Count == 2 ? (ll[0] > ll[1] ? 0 : 1) : 1;

                    book.AddBH(ll.Count == 2 ? "4750^1150" : "4750^600");

                    book.AddLength(Points[i].LEN.Max, Points[i].LEN.Min);

                    book.AddLength(ll[ji], 0);

                    ll.RemoveAt(ji);

                    var ss2 = new string[ll.Count];

                    for (int j = 0; j < ll.Count; j++)

                        ss2[j] = ll[j].ToString();

                    book.AddText(ss2);

                }

                return;

            }

            int word = MEndType & 0xF;

            int word2 = MEndType >> 4;

            // An end counts here when its type is above 6, or when its non-null text is empty or
            // contains 二维码. Such ends are exported as joint text on the end point instead of as a
            // hook point. A null text with a type of 6 or less gives false and also skips the hook
            // below.
            bool 二维码左 = (word > 6 || (word < 7 && MEnd_L != null && (MEnd_L.ToLower().Contains("二维码") || string.IsNullOrEmpty(MEnd_L))));
            bool 二维码右 = (word2 > 6 || (word2 < 7 && MEnd_R != null && (MEnd_R.ToLower().Contains("二维码") || string.IsNullOrEmpty(MEnd_R))));
            bool bj = false;

            if ((!二维码左) && MEnd_L != null)
            {
                MPT p = Points[0];
                // The ENDNAMES entry must parse as an integer, or int.Parse throws, and it is
                // negated and used as degrees (0.01745329 converts to radians). An entry of 90
                // turns the backward first-segment direction by -90 degrees, and the hook point
                // goes 160 units away with Y negated.
                int jiaodu = int.Parse(VerClass.ENDNAMES[word]) * -1;
                Vector2d hv = p.PT - Points[1].PT;
                hv = hv.Normal();
                Vector2d vv = hv.Rotate(jiaodu * 0.01745329) * 160;
                Point2d p3 = p.PT.To2d() + vv;
                book.AddPoint(p3.X, -p3.Y, 0);
                book.AddJentou("", 0);
                bj = true;

            }

            int i2 = 0;

            for (i2 = 0; i2 < Points.Length; i2++)

            {

                if (bj)
                {

                    // The hook length follows the first point's entry; text that is not an integer
                    // is exported as 0.
                    int lenL;

                    int.TryParse(MEnd_L, out lenL);

                    book.AddLength(lenL, 0);

                    bj = false;

                }

                var p = Points[i2];

                book.AddPoint(p.PT.X, p.PT.Y, p.PT.C);

                if (i2 < Points.Length - 1)

                    book.AddLength(p.LEN.Max, p.LEN.Min);

                // The end points carry MEnd_L or MEnd_R followed by the ENDNAMES entry. Other
                // points carry their first joint's text or an empty string, so every point sends
                // one joint entry.
                if (i2 == 0 & 二维码左)

                    book.AddJentou(MEnd_L + VerClass.ENDNAMES[(MEndType & 0xF)], 0);

                else if (i2 == Points.Length - 1 & 二维码右)

                    book.AddJentou(MEnd_R + VerClass.ENDNAMES[(MEndType >> 4)], 0);

                else if (p.Jtous != null && p.Jtous.Count > 0)

                    book.AddJentou(p.Jtous[0].ToString(), 0);

                else

                    book.AddJentou("", 0);

            }
            // i2 equals Points.Length after the loop, so i2 - 1 and i2 - 2 are the last two
            // points. The right hook's length comes from MEnd_R, or 0 when that text is not an
            // integer.
            if ((!二维码右) && MEnd_R != null)
            {

                MPT p = Points[i2 - 1];

                int jiaodu = int.Parse(VerClass.ENDNAMES[word2]) * -1;

                Vector2d hv = p.PT - Points[i2 - 2].PT;

                hv = hv.Normal();

                Vector2d vv = hv.Rotate(jiaodu * 0.01745329) * 160;

                Point2d p2 = p.PT.To2d() + vv;

                book.AddPoint(p2.X, -p2.Y, 0);

                book.AddJentou("", 0);

                int lenR;

                int.TryParse(MEnd_R, out lenR);

                book.AddLength(lenR, 0);

            }

        }




        /// <summary>
        /// Fills book with parallel arrays: zb holds X,Y pairs, cd holds segment and hook lengths
        /// as text, and jt holds joint texts. Hashtable.Add throws on an existing key, so book must
        /// not already hold these keys.
        /// </summary>
        internal void SendOut(System.Collections.Hashtable book)
        {
            if (IsGuJin)

            {

                // IsGuJin shapes export only the code and the first two segment lengths.
                book.Add("bh", "4750^600");

                book.Add("csdl", new string[] { Points[0].LEN.ToString(), Points[1].LEN.ToString() });

                return;

            }
            List<float> zb = new List<float>();

            var cd = new List<string>();

            var jt = new List<string>();

            // doit appends one hook: its length text, an empty joint, and the point 160 units from
            // bpt along vn turned by jiaodu degrees, with Y negated.
            Action<Point2d, Vector2d, int, string> doit = (bpt, vn, jiaodu, len) =>

            {

                cd.Add(len);

                jt.Add("");

                vn = vn.Rotate(jiaodu * 0.01745329) * 160;

                bpt += vn;

                zb.Add((float)bpt.X);

                zb.Add((float)(-bpt.Y));

            };

            int word = MEndType & 0xF;

            int word2 = MEndType >> 4;

            bool isEWM = (word > 6 || (word < 7 && MEnd_L != null && (MEnd_L.ToLower().Contains("二维码") || string.IsNullOrEmpty(MEnd_L))));

            bool isEWM2 = (word2 > 6 || (word2 < 7 && MEnd_R != null && (MEnd_R.ToLower().Contains("二维码") || string.IsNullOrEmpty(MEnd_R))));

            // The left hook is added before the points, so its entries come first in all three
            // lists.
            if (!isEWM && MEnd_L != null)
            {

                MPT p = Points[0];

                doit(p.PT.To2d(), (p.PT - Points[1].PT).Normal(), int.Parse(VerClass.ENDNAMES[word]) * -1, MEnd_L);

            }
            int i = 0;

            for (i = 0; i < Points.Length; i++)

            {

                var p = Points[i];

                // MPT.AddBook appends this point's values to zb.
                p.AddBook(zb);

                if (i < Points.Length - 1)

                    cd.Add(p.LEN.ToString());

                if (i == 0 & isEWM)

                    jt.Add(MEnd_L + VerClass.ENDNAMES[(MEndType & 0xF)]);

                else if (i == Points.Length - 1 & isEWM2)

                    jt.Add(MEnd_R + VerClass.ENDNAMES[(MEndType >> 4)]);

                else if (p.Jtous != null && p.Jtous.Count > 0)

                    jt.Add(p.Jtous[0].ToString());

                else

                    jt.Add("");

            }

            if (!isEWM2 && MEnd_R != null)
            {
                MPT p = Points[i - 1];
                // Uses the last two points, as the BookOutput version does.
                doit(p.PT.To2d(), (p.PT - Points[i - 2].PT).Normal(), int.Parse(VerClass.ENDNAMES[word2]), MEnd_R);
            }
            book.Add("zb", zb.ToArray());

            book.Add("cd", cd.ToArray());

            book.Add("jt", jt.ToArray());

        }

        /// <summary>
        /// Finds or creates a point near pt. A click within 5 units of an existing inner vertex
        /// returns that vertex. A click on a straight segment inserts a new point at the segment's
        /// rounded midpoint and returns it; the new point gets a joint from the YCModel for zj, or
        /// a type 7 joint when isJieTou is false. Returns null for the first or last point, for arc
        /// segments and for misses.
        /// </summary>
        internal MPT FindJieTou(Point2d pt, JB_ZJ zj, bool isJieTou = true)

        {

            int ct = Points.Length;

            if (IsGuJin)

            {

                // For IsGuJin shapes only the leading horizontal run is searched. A run that ends
                // at index 3 returns null, and ct++ lets the loop reach the segment that ended the
                // run.
                for (int i = 0; i < ct - 1; i++)

                {

                    Vector2d v = (Points[i + 1].PT - Points[i].PT).Normal();

                    if (Math.Abs(v * Vector2d.XAxis) < 0.9997)

                    {

                        ct = i;

                        break;

                    }

                }

                if (ct == 3)

                    return null;

                ct++;

            }

            for (int i = 1; i < ct; i++)

            {

                // Segments that start with an arc (C nonzero) are skipped.
                if (Points[i - 1].PT.C != 0)

                    continue;

                Point2d p1 = Points[i].PT.Point();

                Point2d p2 = Points[i - 1].PT.Point();

                Bound2d bd = new Bound2d(p1, p2);

                if (!UntilClass.TContains(bd, pt, 10))

                    continue;

                if (UntilClass.PtSame(pt, p1, 5))

                {

                    if (i == Points.Length - 1)

                        return null;

                    return Points[i];

                }

                if (UntilClass.PtSame(pt, p2, 5))

                {

                    if (i == 1)

                        return null;

                    return Points[i - 1];

                }

                var v = p1 - p2;

                var v_n = v.Normal();

                var v2 = pt - p2;

                double D = v2 * v_n;

                // D is the click's distance along the segment and must fall within the segment
                // minus 1 unit; the click must also lie within 10 units of the line.
                if (D < 0 || D > v * v_n - 1)

                    continue;

                if (Math.Abs(v_n.Rotate90() * v2) > 10)

                    continue;

                // The new point goes to the rounded midpoint, not to the click; the click position
                // only decides how the length is split.
                int d0 = UntilClass.RoundTo1(v_n * v * 0.5);

                var p0 = p2 + v_n * d0;

                MPT nmpt = null;

                if (isJieTou)

                {

                    // Setup.FindYCModel supplies the joint type and the value passed as the third
                    // JieTou argument for this zj.
                    YCModel ycm = Setup.FindYCModel(zj);

                    nmpt = new MPT()

                    {

                        PT = new PolyPoint(p0),

                        LEN = Points[i - 1].LEN * (D / (v * v_n)),

                        Jtous = new List<JieTou>() { new JieTou(d0, ycm.JieTou, ycm.GetJLLen(zj.ZJ.ToInt32())) }

                    };

                }

                else

                {

                    nmpt = new MPT()

                    {

                        PT = new PolyPoint(p0),

                        LEN = Points[i - 1].LEN * (D / (v * v_n)),

                        Jtous = new List<JieTou>() { new JieTou(d0, (JieTouEnum)Enum.ToObject(typeof(JieTouEnum), 7), 0) }

                    };

                }

                // The length is split in proportion to the click: a 2000 segment with LEN 2000
                // clicked at D = 500 keeps 500 before the new point and gives the new point 1500.
                var le = Points[i - 1].LEN - nmpt.LEN;

                Points[i - 1].LEN = nmpt.LEN;

                nmpt.LEN = le;

                // After insertion, junFen re-spaces the collinear points around the split segment,
                // so the new point may move away from the midpoint.
                UntilClass.ArrayInsert(ref Points, i, nmpt);

                junFen(i - 1);

                return nmpt;

            }

            return null;

        }
        /// <summary>
        /// Scales all points in place from a size change of X and Y. Positive changes lose 10 and
        /// each is divided by the box size, and every coordinate then moves by that fraction
        /// relative to an anchor. With IsLeft the anchor is the box corner (K1,-K2) and Y is
        /// negated; otherwise the anchor is the origin and X is negated.
        /// </summary>
        internal void SuoFang(double X, double Y, bool IsLeft)

        {

            double K1 = boxData[0] == 0 ? 10 : boxData[0];

            double K2 = boxData[1] == 0 ? 10 : boxData[1];

            if (X > 0)

                X -= 10;

            if (Y > 0)

                Y -= 10;

            X /= K1;

            Y /= K2;

            if (X == 0 && Y == 0)

                return;

            Point2d p0 = new Point2d();

            if (IsLeft)

            {

                p0 = new Point2d(K1, -K2);

                Y = -Y;

            }

            else

            {

                X = -X;

            }
            // Example: K1 = 1000 and X = 210 give 0.2. Without IsLeft, X becomes -0.2 and a point
            // at 500 moves to 600. With IsLeft, a point at 0 moves to 200 and one at 1000 stays.
            // boxData is not updated here.
            for (int i = 0; i < Points.Length; i++)

            {

                var p = Points[i];

                if (X != 0)

                    p.PT.X += (p0.X - p.PT.X) * X;

                if (Y != 0)

                    p.PT.Y += (p0.Y - p.PT.Y) * Y;

                Points[i] = p;

            }

        }
        /// <summary>
        /// Only FStream readers work; any other IReadObject fails the cast.
        /// </summary>
        public void Read(IReadObject f)

        {

            read((FStream)f);

        }

        private void read(FStream fs)

        {

            // The field order matches write: version, end types, left and right text, points,
            // height, IsGuJin, and, from version 1, the two box values. A version 0 record leaves
            // boxData as it was.
            int ver = fs.ReadByte();

            MEndType = (byte)fs.ReadByte();

            MEnd_L = fs.ReadText(VerClass.TxtEncoding);

            MEnd_R = fs.ReadText(VerClass.TxtEncoding);

            Points = fs.ReadObjectArray<MPT>().ToArray();

            height = fs.ReadUInt16();

            IsGuJin = fs.ReadBool();
            if (ver > 0)

            {

                boxData = new double[] { fs.ReadDouble(), fs.ReadDouble() };

            }

        }



        public void Write(IWriteObject f)

        {

            write((FStream)f);

        }



        private void write(FStream fs)

        {

            // Version 1 marks that the two box values follow at the end.
            fs.WriteByte((byte)1);

            fs.WriteByte(MEndType);

            fs.WriteText(MEnd_L, VerClass.TxtEncoding);

            fs.WriteText(MEnd_R, VerClass.TxtEncoding);

            fs.WriteObjectArray(Points);

            fs.WriteUInt16(height);

            fs.WriteBool(IsGuJin);
            fs.WriteDouble(boxData[0]);

            fs.WriteDouble(boxData[1]);
        }
        /// <summary>
        /// Makes an independent copy by writing into an in-memory SnowFile and reading it back. The
        /// position must be reset to 0 before reading, and the stream is closed afterwards.
        /// </summary>
        internal MultData Copy()
        {
            var ms = new SnowFile();
            Write(ms);
            ms.Position = 0;
            MultData md = new MultData();
            md.Read(ms);
            ms.Close();
            return md;
        }
    }
}
