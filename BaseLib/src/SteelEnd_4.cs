/*
 * Models an end shape with three legs: the first leaves pt at angle, the second runs along nn and
 * the third runs along n, and a negative len_3_1 marks the reversed form. The packing constructor,
 * the comma text of GetString and the binary WriteFiele and ReadFiele all carry the same fields,
 * and ReceiveInput edits them one leg at a time. GetLine and DrawWg build the same points p0, p1
 * and p2, so the outline and its labels line up.
 */
using System;
using System.Collections.Generic;
using Grand;
using Snow;


namespace BaseLib
{
    public class SteelEnd_4 : SteelEnd
    {
        /// <summary>
        /// Each leg has a main length (_1) and an optional second length (_2), where 0 means there
        /// is no second length.
        /// </summary>
        ushort len_1_1 = 200, len_1_2;
        short len_2_1 = 300, len_2_2;
        short len_3_1 = 200, len_3_2;
        byte angle = 45;

        /// <summary>
        /// Each int packs two lengths: the low 16 bits give the main length and the high 16 bits
        /// the second one. For example, (250 &lt;&lt; 16) | 300 gives 300 and 250, and a second
        /// length equal to the main one becomes 0.
        /// </summary>
        public SteelEnd_4(int len1, int len2, int len3, int a = 90,bool isup=false)
        {
            len1 = Math.Abs(len1);
            len_1_1 = (ushort)(len1 & 0xffff);
            len_1_2 = (ushort)(len1 >> 16);
            if (len_1_1 == len_1_2) len_1_2 = 0;

            len1 = Math.Abs(len2);
            len_2_1 = (short)(len1 & 0xffff);
            len_2_2 = (short)(len1 >> 16);
            if (len_2_1 == len_2_2) len_2_2 = 0;

            len1 = Math.Abs(len3);
            len_3_1 = (short)(len1 & 0xffff);
            len_3_2 = (short)(len1 >> 16);
            if (len_3_1 == len_3_2) len_3_2 = 0;
            if (len3 < 0) len_3_1 = (short)(-len_3_1);

            // This goes through the setter, so any value outside 10 to 80, including the default
            // 90, leaves angle at 45.
            Angle = a;
            isUP = isup;
        }

        public SteelEnd_4(SnowFile f) { ReadFiele(f); }
        public SteelEnd_4() { }
        /// <summary>
        /// Reads the GetString layout. Index 0 is the type tag and is skipped. angle is assigned
        /// directly, so the 10 to 80 range is not checked here.
        /// </summary>
        public SteelEnd_4(string v)
        {
            string[] ss = v.Split(',');

            isUP = ss[1].Val() > 0;
            angle = (byte)ss[2].Val();
            len_1_1 = (ushort)ss[3].Val();
            len_1_2 = (ushort)ss[4].Val();
            len_2_1 = (short)ss[5].Val();
            len_2_2 = (short)ss[6].Val();
            len_3_1 = (short)ss[7].Val();
            len_3_2 = (short)ss[8].Val();
        }
        /// <summary>
        /// 比较是否为同种零件(位置无意义)
        /// </summary>
        internal override bool Identical(SteelEnd e)
        {
            if (!(e is SteelEnd_4)) return false;
            SteelEnd_4 ee = (SteelEnd_4)e;
            return this.isUP == ee.isUP && len_1_1 == ee.len_1_1 && len_1_2 == ee.len_1_2 && len_2_1 == ee.len_2_1
                && len_2_2 == ee.len_2_2 && len_3_1 == ee.len_3_1 && len_3_2 == ee.len_3_2 && angle == ee.angle;
        }

        public int Angle
        {
            get { return angle; }
            set
            {
                value = Math.Abs(value);
                if (value > 80 || value < 10) return;
                angle = (byte)(value);
            }
        }

        public override int GetAngle() { return angle; }

        public override int GetHeight()
        {
            // A first leg with a second length has no single height, so 0 is returned. Otherwise
            // the result is sin(angle) times len_1_1, truncated: 45 and 200 give 141.
            if (len_1_2 > 0) return 0;
            return (int)(Math.Sin(Angle / 180d * Math.PI) * len_1_1);
        }

        public override string GetValue(int i)
        {
            switch (i)
            {
                case 0: return angle.ToString();
                case 1: return len_1_1.ToString() + (len_1_2 > 0 ? "," + len_1_2 : "");
                case 2: return len_2_1.ToString() + (len_2_2 > 0 ? "," + len_2_2 : "");
                case 3: return len_3_1.ToString() + (len_3_2 > 0 ? "," + len_3_2 : "");
                default: return "";
            }
        }

        public override int GetNumber()
        {
            // The code depends on isUP and on the sign of the third leg: 15 or 16 when it is
            // reversed, and 51 or 61 otherwise.
            if (len_3_1 < 0) return isUP ? 16 : 15;
            return isUP ? 61 : 51;
        }

        internal override string[] LiaoBiao()
        {
            string[] ss = new string[4];
            ss[0] = GetNumber().ToString();
            ss[1] = len_1_1.ToString();
            ss[2] = len_2_1.ToString();
            ss[3] = Math.Abs(len_3_1).ToString();

            if (len_1_2 > 0) ss[1] += "," + len_1_2;
            if (len_2_2 > 0) ss[2] += "," + len_2_2;
            if (len_3_2 != 0) ss[3] += "," + Math.Abs(len_3_2);
            return ss;
        }

        public override string GetString()
        {
            // The leading 4 is the type tag, the same byte WriteFiele writes.
            return string.Format("4,{0},{1},{2},{3},{4},{5},{6},{7}",
                isUP ? 1 : 0, Angle, len_1_1, len_1_2, len_2_1, len_2_2, len_3_1, len_3_2);
        }

        public override void GetLine(Point2d pt, Vector2d n, Vector2d nn, List<PolyPoint> ps, bool isL,int lw)
        {
            if (isL) n = n.R();
            if (isUP) nn = nn.R();
            double ag = angle * (Math.PI / 180);
            // The first leg puts w along n and h along nn: 45 and 200 give about 141.4 for each.
            double w = Math.Cos(ag) * len_1_1, h = Math.Sin(ag) * len_1_1;
            Point2d p0 = pt + nn * h + n * w, p1 = p0 + nn * len_2_1, p2 = p1 + n * len_3_1;

            // pt itself is not added, and for isL the points are listed in reverse order, from p2
            // back to p0.
            if (isL)
            {
                ps.Add(new PolyPoint(p2));
                ps.Add(new PolyPoint(p1));
                ps.Add(new PolyPoint(p0));
            }
            else
            {
                ps.Add(new PolyPoint(p0));
                ps.Add(new PolyPoint(p1));
                ps.Add(new PolyPoint(p2));
            }
        }

        public override void DrawWg(Geometry g, Point2d pt, Vector2d n, Vector2d nn, bool isL,int lw, object obj = null)
        {
            int r = Geometry.Reading(n);

            if (isL) n = n.R();
            if (isUP) nn = nn.R();
            double ag = angle * (Math.PI / 180);
            double w = Math.Cos(ag) * len_1_1, h = Math.Sin(ag) * len_1_1;
            Point2d p0 = pt + nn * h + n * w, p1 = p0 + nn * len_2_1, p2 = p1 + n * len_3_1;

            // The labels count from the tip: st3 is the first leg and st1 is the third leg, shown
            // without its sign.
            string st3 = len_1_1 + (len_1_2 > 0 ? "," + len_1_2 : "");
            string st2 = len_2_1 + (len_2_2 > 0 ? "," + len_2_2 : "");
            string st1 = Math.Abs(len_3_1) + (len_3_2 > 0 ? "," + len_3_2 : "");

            // Each label sits at its leg's midpoint and is moved 80*r to one side. nn becomes the
            // leg direction scaled by Reading, and DrawString takes its text angle from it.
            n = p0 - pt; Point2d pp = pt + n * 0.5; n = n.Normal(); nn = n * Geometry.Reading(n); n = n.Rotate90();
            if (!isL) n = n.R();
            if (!isUP) n = n.R();
            pp += n * 80 * r;
            g.EditText(new Tuple<int, int, object>(isL ? 2 : 3, 0, obj));
            g.DrawString(st3, pp.To3d(), 100, nn.Angle(), 0.7, 5);

            n = p1 - p0; pp = p0 + n * 0.5; n = n.Normal(); nn = n * Geometry.Reading(n); n = n.Rotate90();
            if (!isL) n = n.R();
            if (!isUP) n = n.R();
            if (len_3_1 > 0) n *= -1;
            pp += n * 80 * r;
            g.EditText(new Tuple<int, int, object>(isL ? 2 : 3, 1, obj));
            g.DrawString(st2, pp.To3d(), 100, nn.Angle(), 0.7, 5);

            n = p2 - p1; pp = p1 + n * 0.5; n = n.Normal(); nn = n * Geometry.Reading(n); n = n.Rotate90();
            if (!isL) n = n.R();
            if (!isUP) n = n.R();
            // r changes last, so only the third label is affected. Together with the -80 below, a
            // reversed third leg gets +80 times the original r.
            if (len_3_1 < 0) r = -r;
            pp += n * -80 * r;
            g.EditText(new Tuple<int, int, object>(isL ? 2 : 3, 2, obj));
            g.DrawString(st1, pp.To3d(), 100, nn.Angle(), 0.7, 5);
        }

        public override void WriteFiele(SnowFile f)
        {
            // ReadFiele does not read the tag byte back, so the tag must already be consumed
            // before it runs. Both methods must use the same field order.
            f.WriteByte(4);
            base.WriteFiele(f);
            f.WriteUInt16(len_1_1);
            f.WriteUInt16(len_1_2);
            f.WriteInt16(len_2_1);
            f.WriteInt16(len_2_2);
            f.WriteInt16(len_3_1);
            f.WriteInt16(len_3_2);
            f.WriteByte(angle);
        }

        public override void ReadFiele(SnowFile f)
        {
            base.ReadFiele(f);
            len_1_1 = f.ReadUInt16();
            len_1_2 = f.ReadUInt16();
            len_2_1 = f.ReadInt16();
            len_2_2 = f.ReadInt16();
            len_3_1 = f.ReadInt16();
            len_3_2 = f.ReadInt16();
            angle = (byte)f.ReadByte();
        }

        public override int Length(int zj)
        {
            int l = len_1_1 + len_2_1 + Math.Abs(len_3_1);
            if (NoYanShen) return l;  //不用延伸
            // One allowance is taken for each bend (angle, 90 - angle and 90), and a total below 0
            // is returned as 0.
            zj = GetKoujian(angle, zj) + GetKoujian(90 - angle, zj) + GetKoujian(90, zj);
            if (l < zj) return 0;
            return l - zj;
        }

        public override void Length(int zj, ref int L1, ref int L2)
        {
            L1 = len_1_1 + len_2_1 + Math.Abs(len_3_1);
            // L2 uses each second length, falling back to the main one when it is 0. For example,
            // 200/250, 300/0 and -200/0 give L1 = 700 and L2 = 750.
            L2 = (len_1_2 == 0 ? len_1_1 : len_1_2);
            L2 += (len_2_2 == 0 ? len_2_1 : len_2_2);
            L2 += (len_3_2 == 0 ? Math.Abs(len_3_1) : Math.Abs(len_3_2));

            if (NoYanShen) return;  //不用延伸
            zj = GetKoujian(angle, zj) + GetKoujian(90 - angle, zj) + GetKoujian(90, zj);
            L1 -= zj; L2 -= zj;
            if (L1 < 0) L1 = 0;
            if (L2 < 0) L2 = 0;
        }

        public override SteelEnd ReceiveInput(string txt, int f)
        {
            // f picks the field: 0 sets the first leg and the angle, 1 sets the second leg, and
            // any other value sets the third leg.
            bool fan = txt.StartsWith("-");
            if (f == 0)
            {
                if (txt.Trim() == "")
                {
                    if (!fan) isUP = !isUP;
                    return this;
                }
                int a = UtilityB.GetLen_4(ref txt);
                if (a > 0) this.Angle = a;
            }

            int a1 = 0, a2 = 0;
            SteelEnd.FormatA(ref txt, ref a1, ref a2, false);
            // If no main length was parsed, the object is returned unchanged.
            if (a1 == 0) return this;

            if (f == 0)
            {
                if (a1 < 0 && !fan) isUP = !isUP; //下包另一端就是上包了
                len_1_1 = (ushort)(Math.Abs(a1));
                len_1_2 = (ushort)(Math.Abs(a2));
            }
            else if (f == 1)
            {
                len_2_1 = (short)(Math.Abs(a1));
                len_2_2 = (short)(Math.Abs(a2));
            }
            else if (fan)
            {
                len_3_1 = (short)(a1);//反曲,两个数一样就以一个数为准,负数表示反曲
                if (Math.Abs(a1) == Math.Abs(a2)) a2 = 0;
                len_3_2 = (short)(Math.Abs(a2));
            }
            else
            {
                // Without a leading minus, a negative a1 toggles the current reversal. For
                // example, with -200 stored, typing -150 gives 150.
                bool isFan = len_3_1 < 0;
                if (a1 < 0) isFan = !isFan;
                a1 = Math.Abs(a1);
                if (a1 == Math.Abs(a2)) a2 = 0;
                if (isFan) a1 = -a1;
                len_3_1 = (short)a1;
                len_3_2 = (short)(Math.Abs(a2));
            }
            return this;
        }

        public override string ToString()
        {
            return "下包";
        }

        /// <summary>
        /// 是否反曲
        /// </summary>

        public bool isFan { get { return len_3_1 < 0; } }
    }
}
