/*
 * Implements a bent bar drawn as a polyline whose points each carry optional fixed segment
 * lengths, a bulge and a label shift along the segment. Constructors make two, three or four
 * points, and ReadFiele can rebuild any count stored in one byte. Draw puts a length label beside
 * every segment and places the quantity-and-diameter label, plus the name unless it ends in '&',
 * on the segment picked by mTextPt. WriteFiele and ReadFiele must keep the same field order.
 * GetLiaoBiao turns two-, three- and four-point shapes into one JianTu record and adds nothing for
 * other counts.
 */
using Grand;
using Snow;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;

namespace BaseLib
{
    public class SteelMLine : Entity
    {
        System.String mName;
        System.String mBz;
        /// <summary>
        /// Per-vertex data; Lenght and tPt describe the segment that starts at this vertex, not the
        /// one ending at it.
        /// </summary>
        class POINT
        {
            public Point2d Pt;
            public float Bulge;
            public uint[] Lenght;
            public sbyte tPt;
            public POINT() { }
            public POINT(Point2d pt) { Pt = pt; }
            public int LenCount => Lenght == null ? 0 : Lenght.Length;

            public static implicit operator PolyPoint(POINT v) => new PolyPoint(v.Pt.X, v.Pt.Y, v.Bulge);

            public void WriteFiele(SnowFile f)
            {
                f.WritePoint2d(Pt);
                // The mark byte packs the length count into its low two bits, sets 0x04 when a
                // bulge follows and 0x08 when tPt follows; ReadFiele unpacks the same layout.
                int mark = LenCount;
                if (Bulge != 0) mark |= 0x04;
                if (tPt != 0) mark |= 0x08;
                f.WriteByte((byte)mark);
                if ((mark & 0x04) != 0)
                    f.WriteFloat(Bulge);
                if ((mark & 0x08) != 0)
                    f.WriteByte((byte)tPt);
                for (int i = 0; i < LenCount; i++)
                    f.WriteUInt32(Lenght[i]);
            }
            public void ReadFiele(SnowFile f)
            {
                Pt = f.ReadPoint2d();
                // Fields are reset first so a reused POINT carries nothing over from earlier data
                // when flags are absent.
                Bulge = 0;
                tPt = 0;
                Lenght = null;
                int mark = f.ReadByte();
                if ((mark & 0x04) != 0)
                    Bulge = f.ReadFloat();

                if ((mark & 0x08) != 0)
                    tPt = (sbyte)(byte)f.ReadByte();

                mark = mark & 0x03;
                if (mark > 0)
                {
                    Lenght = new uint[mark];
                    for (int i = 0; i < LenCount; i++)
                        Lenght[i] = f.ReadUInt32();
                }
            }
        }
        SL_JB_2ZJ mJb;
        POINT[] mPoints;
        int mLineWidth;
        int mTextPt;
        string[] mExps;
        public SteelMLine()
        {
            mLineWidth = 10;
        }
        public SteelMLine(SL_JB_2ZJ jb, Point2d sp, Point2d ep)
        {
            mLineWidth = 10;
            this.mJb = jb;
            mPoints = new POINT[]
            {
                new POINT(sp),
                new POINT(ep)
            };
        }
        public SteelMLine(SL_JB_2ZJ jb, Point2d p1, Point2d p2, Point2d p3)
        {
            mLineWidth = 10;
            this.mJb = jb;
            mPoints = new POINT[]
            {
                new POINT(p1),
                new POINT(p2),
                new POINT(p3)
            };
        }
        public SteelMLine(SL_JB_2ZJ jb, Point2d p1, Point2d p2, Point2d p3, Point2d p4)
        {
            mLineWidth = 10;
            this.mJb = jb;
            mPoints = new POINT[]
            {
                new POINT(p1),
                new POINT(p2),
                new POINT(p3),
                new POINT(p4)
            };
        }
        [Category("钢筋"), EntityAttribute(Matching = true), DisplayName("编号")]
        public string NumString
        {
            get
            {
                if (mName != null)
                    return mName;
                return "";
            }
            set
            {
                // Blank or whitespace input clears the name to null, and the getter turns null
                // back into "".
                if (string.IsNullOrWhiteSpace(value))
                    mName = null;
                else
                    mName = value.Trim();
            }
        }
        [Category("钢筋"), EntityAttribute(Matching = true), DisplayName("备注")]
        public string BZstring
        {
            get
            {
                if (mBz != null)
                    return mBz;
                return "";
            }
            set
            {
                if (string.IsNullOrWhiteSpace(value))
                    mBz = null;
                else
                    mBz = value.Trim();
            }
        }
        [Category("钢筋"), EntityAttribute(Matching = true), DisplayName("数量直径")]
        public string JBZJString
        {
            get
            {
                return mJb.ToString();
            }
            set
            {
                // Text that Extract cannot parse leaves the current mJb unchanged.
                var jb = SL_JB_2ZJ.Extract(ref value);
                if (jb.HasValue)
                    mJb = jb.Value;
            }
        }

        public SL_JB_2ZJ GetJB() => mJb;
 
        [Browsable(false)]
        public int Count => mPoints == null ? 0 : mPoints.Length;
        [Browsable(false)]
        public int TextPot
        {
            get { return mTextPt; }
            // The index wraps once by Count−1: with four points, −1 becomes 2 and 3 becomes 0;
            // with fewer than two points the value is ignored.
            set
            {
                if (Count < 2)
                    return;
                if (value < 0)
                    value += Count - 1;
                if (value >= Count - 1)
                    value -= Count - 1;
                mTextPt = value;
            }
        }


        public Point2d GetPoint(int i) => mPoints[i].Pt;




        /// <summary>
        /// Stores fixed lengths on the vertex that starts segment i; l1 of zero is ignored,
        /// negatives are made positive, and l2 of zero stores just one length.
        /// </summary>
        public void SetFixedLength(int i, int l1, int l2 = 0)
        {
            if (Count < 2)
                return;
            if (l1 == 0)
                return;
            if (i < 0)
                i += Count - 1;
            if (i > Count - 1)
                i -= Count - 1;
            POINT p = mPoints[i];
            if (l1 < 0)
                l1 = -l1;
            if (l2 < 0)
                l2 = -l2;
            if (l2 == 0)
                p.Lenght = new uint[] { (uint)l1 };
            else
                p.Lenght = new uint[] { (uint)l1, (uint)l2 };
        }
        public void SetTextPot(int i, double pt)
        {
            if (Count < 2)
                return;
            if (i < 0)
                i += Count - 1;
            if (i > Count - 1)
                i -= Count - 1;
            // The shift is stored in tenths, clamped to ±10 with its sign kept: 0.35 becomes 3 and
            // −2 becomes −10. Draw divides by 10 and scales the half-segment vector by it.
            int mark = pt < 0 ? -1 : 1;
            int ipt = (int)Math.Abs(pt * 10);
            if (ipt > 10) ipt = 10;
            mPoints[i].tPt = (sbyte)(ipt * mark);
        }
        public override void Draw(Geometry g)
        {
            if (Count == 0)
                return;
            PolyPoint[] pts = new PolyPoint[mPoints.Length];
            // The implicit POINT-to-PolyPoint conversion carries each vertex's bulge into the
            // polyline.
            for (int i = 0; i < mPoints.Length; i++)
                pts[i] = mPoints[i];
            g.DrawPolyline(pts, mLineWidth);
            // A stored index past the last point is clamped here rather than rejected.
            int textpt = Math.Min(mTextPt, Count - 1);
            for (int i = 1; i < Count; i++)
            {
                Vector2d vec = (mPoints[i].Pt - mPoints[i - 1].Pt) * 0.5;
                Vector2d vec_n = vec.Normal();

                string lenString = GetLenghtText(i - 1);

                Point2d p1 = mPoints[i - 1].Pt + vec;
                // vec_y is the segment normal multiplied by the Reading mark; the name and
                // quantity label sit on one side of the segment and the length label on the other.
                int mark = Vector2d.Reading(vec_n);
                Vector2d vec_y = vec_n * mark;
                if (mPoints[i - 1].tPt != 0)
                {
                    double tpt = mPoints[i - 1].tPt / 10d;
                    p1 = p1 + vec * tpt;
                }
                if (textpt == i - 1)
                {
                    Point2d tp = p1 + vec_y.Rotate90() * (mLineWidth / 2 + 10);
                    g.DrawString(JB_string(), tp.To3d(), 100, vec_y.Angle(), 0.7, 1);
                    // A name ending in '&' is not drawn here, because JB_string already puts it
                    // before the quantity text.
                    if (mName != null && mName.Length > 0 && mName[mName.Length - 1] != '&')
                    {

                        g.DrawString(mName, (tp + vec_y.Rotate90() * 100).To3d(), 100, vec_y.Angle(), 0.7, 1);
                    }

                }
                Point2d tp2 = p1 - vec_y.Rotate90() * (mLineWidth / 2 + 10);
                g.DrawString(lenString, tp2.To3d(), 100, vec_y.Angle(), 0.7, 9);
            }
        }
        string JB_string()
        {
            StringBuilder sb = new StringBuilder();
            // Requires more than one character, so a lone "&" adds no prefix.
            if (mName != null && mName.Length > 1 && mName[mName.Length - 1] == '&')
            {
                sb.Append(mName, 0, mName.Length - 1);
                sb.Append(' ');
            }
            sb.Append(mJb.RepString);
            if (mBz != null)
                sb.Append(mBz);            
            return sb.ToString();
        }
        string GetLenghtText(int i)
        {
            // Without fixed lengths, the measured segment length is truncated, not rounded as
            // GetLenght does.
            if (mPoints[i].LenCount == 0)
                return ((int)(mPoints[i + 1].Pt - mPoints[i].Pt).Length()).ToString();
            else if (mPoints[i].LenCount == 1)
                return mPoints[i].Lenght[0].ToString();
            return mPoints[i].Lenght[0] + "à" + mPoints[i].Lenght[1].ToString();
        }
        public int ExpCount => mExps == null ? 0 : mExps.Length;
        /// <summary>
        /// Blank text removes entry i only when it exists; other text goes through
        /// Overt.ArrayInsertAdd at i.
        /// </summary>
        public void SetExpString(int i, string text)
        {
            if (i < 0)
                return;
            if (string.IsNullOrWhiteSpace(text))
            {
                if (i < ExpCount)
                    Overt.ArrayRemoveAt(ref mExps, i);
            }
            else
                Overt.ArrayInsertAdd(ref mExps, i, text);
        }
        public string GetExpString(int i)
        {
            if (ExpCount == 0 || i < 0 || i >= ExpCount)
                return "";
            return mExps[i];
        }
        public override void GetGripPoints(List<Grip> grips)
        {
            for (int i = 0; i < Count; i++)
                grips.Add(new Grip(mPoints[i].Pt, i));
        }

        public override void MoveGripPoints(Grip g, Vector3d offset)
        {
            int i = (int)g.Data;
            mPoints[i].Pt += offset;
        }
        public override void Transform(Matrax3d m)
        {
            for (int i = 0; i < Count; ++i)
            {
                mPoints[i].Pt = m * mPoints[i].Pt;
            }
        }
        public override void WriteFiele(SnowFile f)
        {
            base.WriteFiele(f);
            // A leading zero byte is written before the fields; ReadFiele reads it and discards it
            // so the positions stay aligned.
            f.WriteByte(0);
            f.WriteText(NumString, Encoding.UTF8);
            f.WriteText(BZstring, Encoding.UTF8);
            if (mExps == null)
                f.WriteByte(0);
            else
            {
                f.WriteByte((byte)mExps.Length);
                for (int i = 0; i < mExps.Length; i++)
                    f.WriteText(mExps[i], Encoding.UTF8);
            }
            f.WriteObject(mJb);
            f.WriteInt32(mLineWidth);
            // mTextPt and the point count are written as single bytes, matching the ReadByte calls
            // in ReadFiele.
            f.WriteByte((byte)mTextPt);
            f.WriteByte((byte)Count);
            for (int i = 0; i < Count; i++)
                mPoints[i].WriteFiele(f);
        }

        public override void ReadFiele(SnowFile f)
        {
            base.ReadFiele(f);
            f.ReadByte();
            // Going through the properties trims the loaded text and turns blank text back into
            // null.
            NumString = f.ReadText(Encoding.UTF8);
            BZstring = f.ReadText(Encoding.UTF8);
            var cc = f.ReadByte();
            if (cc == 0)
                mExps = null;
            else
            {
                mExps = new string[cc];
                for (int i = 0; i < cc; i++)
                    mExps[i] = f.ReadText(Encoding.UTF8);
            }
            mJb = f.ReadObject<SL_JB_2ZJ>();
            mLineWidth = f.ReadInt32();
            mTextPt = f.ReadByte();
            cc = f.ReadByte();
            mPoints = new POINT[cc];
            for (int i = 0; i < Count; i++)
            {
                mPoints[i] = new POINT();
                mPoints[i].ReadFiele(f);
            }
        }
        //生成料表数据
        int[] GetLenght(int i)
        {
            if (mPoints[i].LenCount == 0)
            {
                // Measured lengths are rounded to the nearest 10: 1234 gives 1230 and 1236 gives
                // 1240.
                return new int[] { (int)((mPoints[i + 1].Pt - mPoints[i].Pt).Length() / 10d + 0.5) * 10 };
            }
            else if (mPoints[i].LenCount == 1)
                return new int[] { (int)mPoints[i].Lenght[0] };
            return new int[] { (int)mPoints[i].Lenght[0], (int)mPoints[i].Lenght[1] };
        }

        public void GetLiaoBiao(List<object> outS)
        {
            // Count 0 or 1 yields nothing, and counts above four leave jt null, so nothing is
            // added.
            if (Count < 2)
                return;
            JianTu jt = null;
            string bz = BZstring;


            if (Count == 2)
            {
                jt = new JianTu();
                var s1 = GetLenght(0);
                if (s1.Length == 2)
                {
                    jt.LEN = new string[] { s1[0] + "à" + s1[1] };
                    // Two stored lengths make the LEN text "a à b" and set isSuoCi.
                    jt.isSuoCi = true;
                }
                else
                {
                    jt.LEN = new string[] { s1[0].ToString() };
                }
            }
            if (Count == 3)
            {
                jt = new JianTu();
                var s1 = GetLenght(0);
                var s2 = GetLenght(1);
                Vector2d v1 = (mPoints[1].Pt - mPoints[0].Pt);
                Vector2d v1n = (v1).Normal();
                Vector2d v2 = (mPoints[2].Pt - mPoints[1].Pt);
                Vector2d v2n = v2.Normal();

                // The leg with the larger maximum length becomes LEN and the other becomes the
                // bend entry; on a swap both normals are negated so that the directions are read
                // from the longer leg.
                if (s1.Max() < s2.Max())
                {
                    Overt.Swap(ref s1, ref s2);
                    Overt.Swap(ref v1n, ref v2n);
                    v1n = -v1n;
                    v2n = -v2n;
                }
                // The angle comes from Acos of the product of the two normals, truncated to whole
                // degrees; only 89 to 91 counts as a right angle.
                int angle = (int)(Math.Acos(v1n * v2n) / Math.PI * 180);
                int mark = v1n.Position(v2n) * -Vector2d.Reading(v1n);
                string[] wg = new string[2];
                var is90 = angle > 88 && angle < 92;
                wg[0] = mark > 0 ? (is90 ? "直90" : "弯") : (is90 ? "平90" : "弯");
                wg[1] = s2[0] + (s2.Length > 1 ? "à" + s2[1] : "");
                // The bend goes on LWG when Reading(v1n) is −1, otherwise on RWG; a non-right
                // angle such as 135 gives bz "∠135∠…" on the left or "弯135∠…" on the right.
                if (Vector2d.Reading(v1n) == -1)
                {

                    jt.LWG = wg;
                    if (!is90)
                        bz = "∠" + angle + "∠" + bz;
                }
                else
                {
                    jt.RWG = wg;
                    if (!is90)
                        bz = "弯" + angle + "∠" + bz;
                }
                jt.LEN = new string[] { (s1[0] + (s1.Length > 1 ? "à" + s1[1] : "")) };
                jt.isSuoCi = (s1.Length > 1 || s2.Length > 1);
            }
            if (Count == 4)
            {
                jt = new JianTu();
                int[][] s = new int[3][];
                s[0] = GetLenght(0);

                s[1] = GetLenght(1);

                s[2] = GetLenght(2);
                Vector2d[] vs = new Vector2d[3];
                vs[0] = (mPoints[1].Pt - mPoints[0].Pt).Normal();
                vs[1] = (mPoints[2].Pt - mPoints[1].Pt).Normal();
                vs[2] = (mPoints[3].Pt - mPoints[2].Pt).Normal();
                // When the middle segment reads −1, the legs are reversed and negated so that LWG
                // and RWG are built from a common orientation.
                if (Vector2d.Reading(vs[1]) == -1)
                {
                    System.Array.Reverse(s);
                    System.Array.Reverse(vs);
                    for (int i = 0; i < 3; i++)
                        vs[i] = -vs[i];
                }

                int angle = (int)(Math.Acos(vs[0] * vs[1]) / Math.PI * 180);
                int angle2 = (int)(Math.Acos(vs[1] * vs[2]) / Math.PI * 180);
                int mark = vs[1].Position(vs[0]);
                int mark2 = vs[1].Position(vs[2]);
                jt.LWG = new string[2];
                jt.RWG = new string[2];
                var is90 = angle > 88 && angle < 92;
                var is90_2 = angle2 > 88 && angle2 < 92;
                jt.LWG[0] = mark > 0 ? (is90 ? "直90" : "弯") : (is90 ? "平90" : "弯");
                // The sign test for the right bend is the reverse of the left bend's test, because
                // vs[2] is compared from the other side of vs[1].
                jt.RWG[0] = mark2 < 0 ? (is90_2 ? "直90" : "弯") : (is90_2 ? "平90" : "弯");
                jt.LWG[1] = s[0][0] + (s[0].Length > 1 ? "à" + s[0][1] : "");
                jt.RWG[1] = s[2][0] + (s[2].Length > 1 ? "à" + s[2][1] : "");
                // bz is rebuilt only when a bend is not a right angle; with angles 135 and 90 it
                // becomes "∠135∠" followed by the note.
                if (!is90 || !is90_2)
                {
                    bz = "";
                    if (!is90)
                        bz += "∠" + angle;
                    if (!is90_2)
                        bz += (is90 ? "" : "∠") + "∠" + angle2;
                    bz = bz + "∠" + BZstring;
                }
                jt.LEN = new string[] { (s[1][0] + (s[1].Length > 1 ? "à" + s[1][1] : "")) };
                jt.isSuoCi = (s[0].Length > 1 || s[1].Length > 1 || s[2].Length > 1);
            }
            // Only the two-, three- and four-point branches create jt; the number, note and mJb
            // values are applied to it here.
            if (jt != null)
            {
                jt.BH = NumString;
                // A trailing '&' (the inline-mark flag Draw reads) is left out of the schedule number.
                if (jt.BH.EndsWith("&"))
                    jt.BH = jt.BH.Substring(0, jt.BH.Length - 1);
                jt.BZ = bz;
                jt.SL = mJb.SL;
                jt.JB = mJb;
                outS.Add(jt);
            }
        }
    }
}
