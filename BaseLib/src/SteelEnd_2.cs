/*
 * Models a two-leg bent steel end. Its state is a first leg (len_1_1, with an optional second
 * value len_1_2), a signed second leg (len_2_1, with optional len_2_2), a byte angle, and the isUP
 * flag. Instances are built from packed ints, a comma string or a SnowFile. They are written back
 * through GetString and WriteFiele, and ReceiveInput edits them from typed text. GetLine and
 * DrawWg share the same leg geometry. Length and GetNumber both read the sign of len_2_1, exposed
 * as isFan.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Snow;
using Grand;

namespace BaseLib
{
    /// <summary>新端一</summary>
    public class SteelEnd_2 : SteelEnd
    {
        /// <summary>
        /// Each length argument packs two values: the low 16 bits are the main value and the high
        /// 16 bits are the optional second value. For example, 0x00C801F4 gives 500 and 200. A
        /// second value equal to the main one is cleared to 0. The Angle setter ignores values
        /// outside 10..135, so the default of 90 set first stays in that case.
        /// </summary>
        public SteelEnd_2(int len1, int len2, int a = 90, bool isup = false)
        {
            len_1_1 = 500; len_2_1 = 200; angle = 90;

            len1 = Math.Abs(len1);
            len_1_1 = (UInt16)(len1 & 0x0000ffff);
            len_1_2 = (UInt16)((len1 & 0xffff0000) >> 16);
            if (len_1_1 == len_1_2)
                len_1_2 = 0;

            // The sign of len2 is dropped before splitting and put back on len_2_1 only. For
            // example, -300 gives len_2_1 = -300 and len_2_2 = 0.
            len1 = Math.Abs(len2);
            len_2_1 = (Int16)(len1 & 0x0000ffff);
            len_2_2 = (Int16)(len1 >> 16);
            if (len_2_1 == len_2_2)
                len_2_2 = 0;
            if (len2 < 0) len_2_1 = (Int16)(-len_2_1);

            Angle = a;
            isUP = isup;
        }
        public SteelEnd_2(SnowFile f) { len_1_1 = 500; len_2_1 = 200; angle = 90; ReadFiele(f); }
        public SteelEnd_2() { len_1_1 = 500; len_2_1 = 200; angle = 90; }
        /// <summary>
        /// Expects the layout produced by GetString: vs[0] is the type tag and is not read, then
        /// isUP, angle, and the four lengths. Fewer than seven comma fields throws
        /// IndexOutOfRangeException. The values are cast directly, with no range check.
        /// </summary>
        public SteelEnd_2(string v)
        {
            len_1_1 = 500;
            len_2_1 = 200;
            angle = 90;
            var vs = v.Split(',');
            isUP = Text.Val(vs[1]) > 0;
            angle = (byte)Text.Val(vs[2]);
            len_1_1 = (UInt16)Text.Val(vs[3]);
            len_1_2 = (UInt16)Text.Val(vs[4]);
            len_2_1 = (Int16)Text.Val(vs[5]);
            len_2_2 = (Int16)Text.Val(vs[6]);
        }
        /// <summary>
        /// A value of 0 means the first leg has no second value.
        /// </summary>
        private UInt16 len_1_1;
        private UInt16 len_1_2;
        /// <summary>
        /// Signed: a negative value marks the reversed bend tested by isFan.
        /// </summary>
        private Int16 len_2_1;
        private Int16 len_2_2;
        private byte angle;

        /// <summary>
        /// Indices 0..4 map to angle and the four lengths. Other indices read as 0, and writes to
        /// them are ignored. The setter casts without the 10..135 check that Angle applies.
        /// </summary>
        public override int this[int i]
        {
            get
            {
                switch (i)
                {
                    case 0: return angle;
                    case 1: return len_1_1;
                    case 2: return len_1_2;
                    case 3: return len_2_1;
                    case 4: return len_2_2;
                }
                return 0;
            }
            set
            {
                switch (i)
                {
                    case 0: angle = (byte)value; break;
                    case 1: len_1_1 = (UInt16)value; break;
                    case 2: len_1_2 = (UInt16)value; break;
                    case 3: len_2_1 = (Int16)value; break;
                    case 4: len_2_2 = (Int16)value; break;
                }
            }
        }
        /// <summary>
        /// Equal only when the other end is a SteelEnd_2 and all five lengths and angle, plus isUP,
        /// match.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal override bool Identical(SteelEnd e)
        {
            if (!(e is SteelEnd_2))
                return false;
            SteelEnd_2 e2 = (SteelEnd_2)e;
            return isUP == e2.isUP && len_1_1 == e2.len_1_1 && len_1_2 == e2.len_1_2 &&
                len_2_1 == e2.len_2_1 && len_2_2 == e2.len_2_2 && angle == e2.angle;
        }
        public int Angle
        {
            get { return angle; }
            // Takes the absolute value and silently keeps the old angle when the result is outside
            // 10..135. For example, -45 is stored as 45, while 150 is ignored.
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { value = Math.Abs(value); if (value > 135 || value < 10) return; angle = (byte)value; }
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override int GetAngle()
        {
            return angle;
        }
        /// <summary>
        /// Returns 0 whenever the first leg has a second value. Otherwise it returns the vertical
        /// rise sin(angle)·len_1_1, truncated. For example, angle 90 with length 500 gives 500.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override int GetHeight()
        {
            if (len_1_2 > 0) return 0;
            return (int)((Math.Sin(Angle / 180.0 * Math.PI)) * len_1_1);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override String GetValue(int i)
        {
            switch (i)
            {
                case 0: return angle.ToString();
                // Shows "main/second" only when the second value is non-zero. The second-leg text
                // at case 2 keeps the sign of len_2_1.
                case 1: return len_1_1.ToString() + (len_1_2 > 0 ? $"/{len_1_2}" : "");
                case 2: return len_2_1.ToString() + (len_2_2 > 0 ? $"/{len_2_2}" : "");
            }
            return "";
        }
        /// <summary>
        /// Codes: a 90° bend gives 7 or 8, a 90° bend with a negative second leg gives 11 or 12,
        /// and any other angle gives 5 or 6. isUP selects the even code. The sign of len_2_1 is
        /// only checked at 90°.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override int GetNumber()
        {
            if (Angle == 90)
            {
                if (len_2_1 < 0)
                {
                    if (isUP) return 12;
                    return 11;
                }
                if (isUP) return 8;
                return 7;
            }
            if (isUP)
                return 6;
            return 5;
        }
        /// <summary>
        /// Returns the code, then the first leg, then the second leg as a magnitude, each with
        /// "/second" appended when a second value exists.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal override string[] LiaoBiao()
        {
            var ss = new string[3];
            ss[0] = GetNumber().ToString();
            ss[1] = len_1_1.ToString();
            ss[2] = Math.Abs(len_2_1).ToString();
            if (len_1_2 > 0) ss[1] += "/" + len_1_2;
            if (len_2_2 != 0) ss[2] += "/" + Math.Abs(len_2_2);
            return ss;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override string GetString()
        {
            // Leads with tag 2, and its field order matches the string constructor.
            return string.Format("2,{0},{1},{2},{3},{4},{5}", isUP ? 1 : 0, Angle, len_1_1, len_1_2, len_2_1, len_2_2);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void GetLine(Grand.Point2d pt, Grand.Vector2d n, Grand.Vector2d nn, List<PolyPoint> ps, bool isL, int lw)
        {
            if (isL) n = n.R();
            if (isUP) nn = nn.R();
            var s = angle * 0.01745329251994329576923690768489;
            var cx = Math.Cos(s) * len_1_1;
            var cy = Math.Sin(s) * len_1_1;
            var p21 = pt + ((nn * cy) + (n * cx));
            var p22 = p21 + n * len_2_1;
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
            // isz is taken from the direction n before it is flipped, and it later sets which side
            // each label sits on.
            var isz = Geometry.Reading(n);
            if (isL) n = n.R();
            if (isUP) nn = nn.R();
            var s = angle * 0.01745329251994329576923690768489;
            var cx = Math.Cos(s) * len_1_1;
            var cy = Math.Sin(s) * len_1_1;
            var p21 = pt + ((nn * cy) + (n * cx));
            var p22 = p21 + n * len_2_1;

            string s1 = len_1_1 + (len_1_2 > 0 ? "\\X\\" + len_1_2 : "");
            string s2 = Math.Abs(len_2_1) + (len_2_2 > 0 ? "\\X\\" + len_2_2 : "");

            // Each label sits at its leg's midpoint, pushed 80 units sideways. The side depends on
            // isL, isUP and isz. The second leg uses the opposite offset sign, and it flips again
            // when len_2_1 is negative.
            n = p21 - pt;
            var p = pt + n * 0.5; n = n.Normal(); var v = n * Geometry.Reading(n); n = n.Rotate90();
            if (!isL) n = n.R();
            if (!isUP) n = n.R();
            p += n * 80.0 * isz;

            // The tuple tags the following text with the side (2 or 3), the leg index (0 or 1) and
            // obj.
            geom.EditText(new Tuple<int, int, object>(isL ? 2 : 3, 0, obj));
            geom.DrawString(s1, p.To3d(), 100.0, v.Angle(), 0.7, 5);

            n = p22 - p21;
            p = p21 + n * 0.5; n = n.Normal(); v = n * Geometry.Reading(n); n = n.Rotate90();
            if (!isL) n = n.R();
            if (!isUP) n = n.R();
            if (len_2_1 < 0)
                isz = -isz;
            p += n * -80.0 * isz;
            geom.EditText(new Tuple<int, int, object>(isL ? 2 : 3, 1, obj));
            geom.DrawString(s2, p.To3d(), 100.0, v.Angle(), 0.7, 5);
        }
        /// <summary>
        /// Writes tag byte 2 before the base data. ReadFiele begins at the base data, so the tag
        /// must already be consumed before it is called. The field order must stay identical in
        /// both methods.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void WriteFiele(SnowFile f)
        {
            f.WriteByte((Byte)2);
            base.WriteFiele(f);
            f.WriteUInt16(len_1_1);
            f.WriteUInt16(len_1_2);
            f.WriteInt16(len_2_1);
            f.WriteInt16(len_2_2);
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
        /// <summary>
        /// Returns the sum of the first leg and the magnitude of the second leg. Unless NoYanShen
        /// is set, it subtracts GetKoujian for the angle and for the complementary angle (180−angle
        /// when isFan, otherwise the same angle again), clamped at 0.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override int Length(int zj)
        {
            int l = len_1_1 + Math.Abs(len_2_1);
            if (NoYanShen) return l;
            int jia = isFan ? 180 - angle : angle;
            zj = GetKoujian(angle, zj) + GetKoujian(jia, zj);
            if (l < zj)
                return 0;
            return l - zj;
        }
        /// <summary>
        /// L2 uses each leg's second value, falling back to the main value. For example, with 500/0
        /// and -200/150: L1 = 700 and L2 = 500 + 150 = 650.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void Length(int zj, ref int L1, ref int L2)
        {
            L1 = len_1_1 + Math.Abs(len_2_1);
            L2 = len_1_2 == 0 ? len_1_1 : len_1_2;
            L2 = L2 + (len_2_2 == 0 ? Math.Abs(len_2_1) : Math.Abs(len_2_2));
            if (NoYanShen) return;
            int jia = isFan ? 180 - angle : angle;
            zj = GetKoujian(angle, zj) + GetKoujian(jia, zj);
            L1 -= zj;
            L2 -= zj;
            if (L1 < 0) L1 = 0;
            if (L2 < 0) L2 = 0;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override SteelEnd ReceiveInput(string txt, int f)
        {
            // Blank text cannot start with "s", so blank input with f == 0 always toggles isUP.
            bool isup = txt.StartsWith("s");//上弯
            if (f == 0) //顺序变弯夹具
            {
                if (txt.Trim() == "")
                {
                    if (!isup) isUP = !isUP;
                    return this;
                }
                // GetLen_4 takes txt by ref, and only a positive result changes the angle.
                var a = UtilityB.GetLen_4(ref txt);
                if (a > 0) Angle = a;
            }
            int L1 = 0; int L2 = 0;
            FormatA(ref txt, ref L1, ref L2, true);
            if (f == 0) //顺序变弯夹具
            {
                // A negative L1 flips isUP, and both values are stored as magnitudes.
                if (L1 == 0) return this; //如果 为空 则不修改 ，不能设置 0
                if (L1 < 0) isUP = !isUP;
                len_1_1 = (UInt16)Math.Abs(L1);
                len_1_2 = (UInt16)Math.Abs(L2);
            }
            else //Z弯夹具
            {
                // Empty input replaces this end with a type-1 end that carries only isUP, angle
                // and the first leg.
                if (L1 == 0)
                    return NewEnd($"1,{(isUP ? 1 : 0)},{angle},{len_1_1},{len_1_2}");
                if (isup)
                {
                    len_2_1 = (Int16)L1;
                    if (Math.Abs(L1) == Math.Abs(L2)) L2 = 0;
                    len_2_2 = (Int16)Math.Abs(L2);
                }
                else
                {
                    // Keeps the existing sign of len_2_1, inverted by a negative input. For
                    // example, -200 edited with -300 becomes 300.
                    var kj = len_2_1 < 0;

                    if (L1 < 0 && !isup) kj = !kj;
                    L1 = Math.Abs(L1);
                    if (L1 == Math.Abs(L2)) L2 = 0;
                    if (kj) L1 = -L1;

                    len_2_1 = (Int16)L1;
                    len_2_2 = (Int16)Math.Abs(L2);
                }
            }
            return this;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override string ToString()
        {
            return $"2,{angle},{len_1_1},{len_1_2},{len_2_1},{len_2_2}";
        }

        /// <summary>Z弯</summary>
        public bool isFan
        {
            // True exactly when len_2_1 is negative. This drives the complementary angle in Length
            // and codes 11 and 12 in GetNumber.
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return len_2_1 < 0; }
        }
    }
}
