/*
 * Models a bar end with two legs. The first leg leaves the bar at angle (10 to 80 degrees when set
 * through Angle), and the second runs along the bend normal. Each leg has a primary length and an
 * optional second length, where 0 means none. Three sources build the values: packed ints, the
 * binary file or comma text. GetString and WriteFiele write back the layouts that the string
 * constructor and ReadFiele read. GetLine and DrawWg compute the same two corner points. Length
 * subtracts two bend deductions, and ReceiveInput edits the first leg when f is 0 and the second
 * leg for any other f.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Snow;
using Grand;

namespace BaseLib
{
    /// <summary>新端二</summary>
    public class SteelEnd_3 : SteelEnd
    {
        /// <summary>
        /// Same 16-bit packing as SteelEnd_2, but here the sign of len2 is discarded, so this end
        /// has no Z-bend form.
        /// </summary>
        public SteelEnd_3(int len1, int len2, int a = 90, bool isup = false)
        {
            // Both lengths are overwritten below, so only the angle default can survive, when
            // Angle rejects a.
            len_1_1 = 200; len_2_1 = 500; angle = 45;
            // Math.Abs throws OverflowException for int.MinValue.
            len1 = Math.Abs(len1);
            len_1_1 = (UInt16)(len1 & 0x0000ffff);
            len_1_2 = (UInt16)((len1 & 0xffff0000) >> 16);
            // Equal halves count as one value: 0x012C012C gives 300 and 300, so len_1_2 becomes 0.
            if (len_1_1 == len_1_2)
                len_1_2 = 0;

            len1 = Math.Abs(len2);
            len_2_1 = (Int16)(len1 & 0x0000ffff);
            // The Int16 casts keep 16 bits, so a half above 32767 is stored as a negative number.
            len_2_2 = (Int16)(len1 >> 16);
            if (len_2_1 == len_2_2)
                len_2_2 = 0;

            // Out-of-range angles (not 10..80) keep the default of 45.
            Angle = a;
            isUP = isup;
        }
        /// <summary>
        /// The caller has already read the type byte, and ReadFiele then overwrites every default
        /// set here.
        /// </summary>
        public SteelEnd_3(SnowFile f) { len_1_1 = 200; len_2_1 = 500; angle = 45; ReadFiele(f); }
        public SteelEnd_3() { len_1_1 = 200; len_2_1 = 500; angle = 45; }
        /// <summary>
        /// Reads the GetString layout: field 0 is the type tag and is skipped. Fewer than seven
        /// comma fields throws IndexOutOfRangeException.
        /// </summary>
        public SteelEnd_3(string v)
        {
            len_1_1 = 200;
            len_2_1 = 500;
            angle = 45;
            var vs = v.Split(',');
            isUP = Text.Val(vs[1]) > 0;
            // A direct write bypasses the 10..80 check on Angle.
            angle = (byte)Text.Val(vs[2]);
            len_1_1 = (UInt16)Text.Val(vs[3]);
            len_1_2 = (UInt16)Text.Val(vs[4]);
            len_2_1 = (Int16)Text.Val(vs[5]);
            len_2_2 = (Int16)Text.Val(vs[6]);
        }
        /// <summary>
        /// len_1_x belongs to the first leg and len_2_x to the second. A second value of 0 means
        /// the leg has only its primary length.
        /// </summary>
        private UInt16 len_1_1;
        private UInt16 len_1_2;
        private Int16 len_2_1;
        private Int16 len_2_2;
        private byte angle;

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal override bool Identical(SteelEnd e)
        {
            // Only another SteelEnd_3 can match. All six stored values, including isUP, must then
            // be equal.
            if (!(e is SteelEnd_3))
                return false;
            SteelEnd_3 e2 = (SteelEnd_3)e;
            return isUP == e2.isUP && len_1_1 == e2.len_1_1 && len_1_2 == e2.len_1_2 &&
                len_2_1 == e2.len_2_1 && len_2_2 == e2.len_2_2 && angle == e2.angle;
        }
        public int Angle
        {
            get { return angle; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { value = Math.Abs(value); if (value > 80 || value < 10) return; angle = (byte)value; }
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override int GetAngle()
        {
            return angle;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override int GetHeight()
        {
            // sin(45°)·200 = 141.4, which truncates to 141.
            if (len_1_2 > 0) return 0;
            return (int)((Math.Sin(Angle / 180.0 * Math.PI)) * len_1_1);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override String GetValue(int i)
        {
            switch (i)
            {
                // Indexes 0, 1 and 2 give the angle, the first leg and the second leg. A second
                // value appears as "a/b", and any other index gives "".
                case 0: return angle.ToString();
                case 1: return len_1_1.ToString() + (len_1_2 > 0 ? $"/{len_1_2}" : "");
                case 2: return len_2_1.ToString() + (len_2_2 > 0 ? $"/{len_2_2}" : "");
            }
            return "";
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override int GetNumber()
        {
            // 13 is the down variant and 14 the up variant, whatever the angle.
            return isUP ? 14 : 13;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal override string[] LiaoBiao()
        {
            var ss = new string[3];
            ss[0] = GetNumber().ToString();
            ss[1] = len_1_1.ToString();
            // The int constructor and ReceiveInput store len_2_1 without a sign, so it is printed
            // as it stands.
            ss[2] = len_2_1.ToString();
            if (len_1_2 > 0) ss[1] += "/" + len_1_2;
            if (len_2_2 > 0) ss[2] += "/" + len_2_2;
            return ss;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override string GetString()
        {
            // The leading 3 is the type tag, and the field order must match the string
            // constructor.
            return string.Format("3,{0},{1},{2},{3},{4},{5}", isUP ? 1 : 0, Angle, len_1_1, len_1_2, len_2_1, len_2_2);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void GetLine(Grand.Point2d pt, Grand.Vector2d n, Grand.Vector2d nn, List<PolyPoint> ps, bool isL, int lw)
        {
            if (isL) n = n.R();
            if (isUP) nn = nn.R();
            // With angle 45 and len_1_1 200, cx and cy are both about 141.4, so p21 lies 141.4
            // along n and 141.4 along nn from pt.
            var s = angle * 0.01745329251994329576923690768489;
            var cx = Math.Cos(s) * len_1_1;
            var cy = Math.Sin(s) * len_1_1;
            var p21 = pt + ((nn * cy) + (n * cx));
            // Unlike SteelEnd_2, the second segment runs along the bend normal nn rather than
            // along the bar direction.
            var p22 = p21 + nn * len_2_1;
            // A left end adds its points in reverse, the same as the other end types.
            if (isL)
            {
                ps.Add(new PolyPoint(p22)); ps.Add(new PolyPoint(p21));
            }
            else
            {
                ps.Add(new PolyPoint(p21)); ps.Add(new PolyPoint(p22));
            }
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void DrawWg(Geometry geom, Grand.Point2d pt, Grand.Vector2d n, Grand.Vector2d nn, bool isL, int lw, object obj = null)
        {
            // The text-side sign is read from the unmirrored direction.
            var isz = Geometry.Reading(n);
            if (isL) n = n.R();
            if (isUP) nn = nn.R();
            var s = angle * 0.01745329251994329576923690768489;
            var cx = Math.Cos(s) * len_1_1;
            var cy = Math.Sin(s) * len_1_1;
            var p21 = pt + ((nn * cy) + (n * cx));
            var p22 = p21 + nn * len_2_1;

            string s1 = len_1_1 + (len_1_2 > 0 ? "\\X\\" + len_1_2 : "");
            string s2 = len_2_1 + (len_2_2 > 0 ? "\\X\\" + len_2_2 : "");

            n = p21 - pt;
            var p = pt + n * 0.5; n = n.Normal(); var v = n * Geometry.Reading(n); n = n.Rotate90();
            if (!isL) n = n.R();
            if (!isUP) n = n.R();
            // The first-leg label sits at the leg midpoint, offset 80 units from the line.
            p += n * 80.0 * isz;
            // Segment index 0 lets a click on this label edit the first leg.
            geom.EditText(new Tuple<int, int, object>(isL ? 2 : 3, 0, obj));
            geom.DrawString(s1, p.To3d(), 100.0, v.Angle(), 0.7, 5);

            n = p22 - p21;
            p = p21 + n * 0.5; n = n.Normal(); v = n * Geometry.Reading(n); n = n.Rotate90();
            if (!isL) n = n.R();
            if (!isUP) n = n.R();
            // The second label gets the same offset sign as the first, with no flip for a backward
            // leg.
            p += n * 80.0 * isz;
            geom.EditText(new Tuple<int, int, object>(isL ? 2 : 3, 1, obj)); 
            geom.DrawString(s2, p.To3d(), 100.0, v.Angle(), 0.7, 5);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void WriteFiele(SnowFile f)
        {
            // Type tag 3, consumed by the reader before ReadFiele is called.
            f.WriteByte((Byte)3);
            base.WriteFiele(f);
            f.WriteUInt16(len_1_1);
            f.WriteUInt16(len_1_2);
            f.WriteInt16(len_2_1);
            f.WriteInt16(len_2_2);
            // The angle byte is written last, and ReadFiele reads it last.
            f.WriteByte(angle);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void ReadFiele(SnowFile f)
        {
            base.ReadFiele(f);
            len_1_1 = f.ReadUInt16();
            len_1_2 = f.ReadUInt16();
            len_2_1 = f.ReadInt16();
            len_2_2 = f.ReadInt16();
            angle = (byte)f.ReadByte();
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override int Length(int zj)
        {
            // Angle 30 deducts GetKoujian(30, zj) + GetKoujian(60, zj) from len_1_1 + len_2_1.
            int l = len_1_1 + len_2_1;
            if (NoYanShen) return l;
            // The deductions come from angle and its complement 90−angle. 45° uses two 45°
            // deductions.
            zj = GetKoujian(angle, zj) + GetKoujian(90 - angle, zj);
            // A deduction larger than the straight sum gives 0, not a negative length.
            if (l < zj)
                return 0;
            return l - zj;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void Length(int zj, ref int L1, ref int L2)
        {
            // L2 uses each leg's second value and falls back to the primary value where the second
            // is 0. With 200/250 and 500, L1 is 700 and L2 is 750.
            L1 = len_1_1 + Math.Abs(len_2_1);
            L2 = len_1_2 == 0 ? len_1_1 : len_1_2;
            L2 = L2 + (len_2_2 == 0 ? len_2_1 : len_2_2);
            if (NoYanShen) return;
            zj = GetKoujian(angle, zj) + GetKoujian(90 - angle, zj);
            L1 -= zj;
            L2 -= zj;
            // Both results are clamped at 0 after the shared deduction.
            if (L1 < 0) L1 = 0;
            if (L2 < 0) L2 = 0;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override SteelEnd ReceiveInput(string txt, int f)
        {
            // The "s" prefix is checked on the raw text before the angle and lengths are parsed
            // from it.
            bool isup = txt.StartsWith("s");//上弯
            if (f == 0) //顺序变弯夹具
            {
                // Empty input only toggles the bend side, and it does so only without the "s"
                // prefix.
                if (txt.Trim() == "")
                {
                    if (!isup) isUP = !isUP;
                    return this;
                }
                var a = UtilityB.GetLen_4(ref txt);
                // Only a positive parsed angle is applied, and the Angle setter can still reject
                // it.
                if (a > 0) Angle = a;
            }
            int L1 = 0; int L2 = 0;
            FormatA(ref txt, ref L1, ref L2, false);
            // Empty or zero input leaves the end unchanged for both edit modes.
            if (L1 == 0) return this; //如果 为空 则不修改

            if (f == 0) //顺序变弯夹具
            {
                // A negative value flips the side only when no "s" prefix was given.
                if (L1 < 0 && !isup) isUP = !isUP;
                len_1_1 = (UInt16)Math.Abs(L1);
                len_1_2 = (UInt16)Math.Abs(L2);
            }
            else
            {
                // The second leg is stored without its sign, so a negative entry never reverses
                // it.
                len_2_1 = (Int16)Math.Abs(L1);
                len_2_2 = (Int16)Math.Abs(L2);
            }

            return this;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override string ToString()
        {
            // Unlike GetString, this omits isUP, so its fields sit one place earlier than the
            // string constructor expects.
            return $"3,{angle},{len_1_1},{len_1_2},{len_2_1},{len_2_2}";
        }
    }
}
