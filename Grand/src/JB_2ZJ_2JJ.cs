/*
 * Packs a rebar grade, up to two diameters and up to two spacings into one byte (mJB) and one
 * UInt32 (mValue). Property setters mask and shift each part into place, and getters reassemble
 * it. A bit flag in mValue switches between a single wide spacing and two narrow spacings. Extract
 * parses text such as a grade, diameter, optional second diameter and a parenthesised spacing
 * pair. The string constructor, the implicit conversion and JB_2ZJ_2JJConverter all go through
 * Extract. ToString/RepString write the value back as text, and GetBytes and the byte[]
 * constructor convert it to and from five raw bytes.
 */
using System;
using System.ComponentModel;
using System.Text;
using System.Text.RegularExpressions;

namespace Grand
{
    /// <summary>
    /// 级别、两个直径和两个间距
    /// </summary>
    [TypeConverter(typeof(JB_2ZJ_2JJConverter))]
    public struct JB_2ZJ_2JJ
    {

        /// <summary>
        /// The low 4 bits hold the grade, bit 6 holds ZJ1's top bit and bit 7 holds ZJ2's top bit.
        /// </summary>
        private byte mJB;
        /// <summary>
        /// Bits 25-31 hold ZJ2's low 7 bits and bits 18-24 hold ZJ1's. Bit 17 flags wide-spacing
        /// mode, in which bits 0-16 are JJ1. Otherwise bits 0-8 are JJ1 and bits 9-16 are JJ2.
        /// </summary>
        private UInt32 mValue;
        /// <summary>
        /// Group 2 is the first diameter and group 4 the optional second diameter. Group 6 is the
        /// first spacing and group 8 the optional second spacing. The closing parenthesis is
        /// optional.
        /// </summary>
        private static string JBZJ2JJ2_t = JB.Exp + ZJ.Exp + "(," + ZJ.Exp + @")?(\(([0-9]{1,4})(,([0-9]{1,4}))?\)?)?";
        private static Regex JBZJ2JJ2_m = new Regex(JBZJ2JJ2_t);

        /// <summary>
        /// 从文本中提取此类型的定义
        /// </summary>
        public JB_2ZJ_2JJ(string txt)
        {
            JB_2ZJ_2JJ? jb_zj_2 = Extract(ref txt);
            if (jb_zj_2 != null)
            {
                mJB = jb_zj_2.Value.mJB;
                mValue = jb_zj_2.Value.mValue;
            }
            else
            {
                mJB = 0;
                mValue = 0;
            }

        }
        public static JB_2ZJ_2JJ? Extract(ref string v,bool del = false)
        {
            if (v == null) return null;
            if (String.IsNullOrEmpty(v)) return null;
            if (JBZJ2JJ2_m.IsMatch(v))
            {
                var m = JBZJ2JJ2_m.Match(v);
                JB_2ZJ_2JJ jBZJ2JJ = new JB_2ZJ_2JJ();

                // The numbered groups assume that JB.Exp and ZJ.Exp add no capturing groups of
                // their own.
                jBZJ2JJ.JB = (JB)m.Groups[1].Value;
                jBZJ2JJ.ZJ1 = (ZJ)float.Parse(m.Groups[2].Value);
                // A second diameter is set only when its group matched; otherwise ZJ2 stays
                // zero, which means it is absent.
                if (m.Groups[4].Value != "") jBZJ2JJ.ZJ2 = (ZJ)float.Parse(m.Groups[4].Value);
                // JJ1 must be set before JJ2, because every JJ1 setter branch clears the bits
                // where JJ2 is stored.
                jBZJ2JJ.JJ1 = (int)Text.Val(m.Groups[6].Value);
                jBZJ2JJ.JJ2 = (int)Text.Val(m.Groups[8].Value);
                if (del) v = JBZJ2JJ2_m.Replace(v, "", 1);
                return jBZJ2JJ;
            }
            else
            {
                return null;
            }
        }
        public JB_ZJ JBZJ1
        {
            get
            {
                return new JB_ZJ(JB, ZJ1);
            }
        }
        public JB_ZJ JBZJ2
        {
            get
            {
                var jb = JB;
                var zj = ZJ2;
                // With no second diameter, the first diameter stands in for it.
                if (!zj.IsZero) return new JB_ZJ(jb, zj);
                return new JB_ZJ(jb, ZJ1);
            }
        }
        /// <summary>
        /// 钢筋级别
        /// </summary>
        public JB JB
        {
            set
            {
                // The low 4 bits of mJB hold the grade; the upper bits hold the diameters' top
                // bits and are kept as they are.
                mJB &= 0b11110000;
                // Adding works like OR here, because the low nibble was just cleared.
                mJB += (byte)(value.V & 0b00001111);
            }
            get
            {
                return (JB)(mJB & 0b00001111);
            }
        }
        /// <summary>
        /// 第一直径
        /// </summary>
        public ZJ ZJ1
        {
            set
            {
                int ZJ = value.V;
                // The diameter byte is split in two. For example, V 200 (0b11001000) sets mJB bit
                // 6 and stores its low 7 bits, 72, at bits 18-24.
                int t = ZJ & 0b10000000;
                if (t > 0)
                    t = 0b01000000;
                mJB &= 0b10111111;
                mJB += (byte)t;

                ZJ &= 0b01111111;
                ZJ <<= 18;
                // UInt32.MaxValue minus the mask is the mask's complement, so only bits 18-24 are
                // cleared.
                mValue &= UInt32.MaxValue - 0b00000001111111000000000000000000;
                mValue += (UInt32)ZJ;
            }
            get
            {
                int zj = (int)mValue;
                zj &= 0b00000001111111000000000000000000;
                zj >>= 18;
                int t = mJB & 0b01000000;
                if (t > 0)
                    zj |= 0b10000000;
                ZJ Temp = default(ZJ);
                Temp.V = (byte)zj;
                return Temp;
            }
        }
        /// <summary>
        /// 第二直径
        /// </summary>
        public ZJ ZJ2
        {
            set
            {
                int ZJ = value.V;
                // The top bit goes to mJB bit 7 and the low 7 bits to mValue bits 25-31.
                int t = ZJ & 0b10000000;
                if (t > 0)
                    t = 0b10000000;
                mJB &= 0b01111111;
                mJB += (byte)t;

                ZJ &= 0b01111111;
                ZJ <<= 25;
                mValue &= UInt32.MaxValue - 0b11111110000000000000000000000000;
                mValue += (UInt32)ZJ;
            }
            get
            {
                int zj = (int)mValue;
                // The int shift can carry bit 31 in as a sign bit. The 0x7F mask keeps only the 7
                // diameter bits.
                zj >>= 25;
                zj &= 0b01111111;
                int t = mJB & 0b10000000;
                if (t > 0)
                    zj |= 0b10000000;
                ZJ Temp = default(ZJ);
                Temp.V = (byte)zj;
                return Temp;
            }
        }
        /// <summary>
        /// A spacing of at most 511 uses narrow mode and leaves room for JJ2. A larger one sets bit
        /// 17 and takes bits 0-16, which forces JJ2 to 0. For example, 1000 switches to wide mode.
        /// </summary>
        public int JJ1
        {
            set
            {
                // The spacing is made positive and cut to 17 bits, so the largest value stored is
                // 131071.
                if (value < 0) value = -value;
                value &= 0b00000000000000011111111111111111;
                int t = (int)mValue & 0b00000000000000100000000000000000;
                if (t == 0b00000000000000100000000000000000)
                {
                    // In wide mode a large value keeps the flag. A value of 511 or less clears
                    // bits 0-17, which returns to narrow mode with JJ2 at 0.
                    if (value > 511)
                    {
                        mValue &= 0b11111111111111100000000000000000;
                        mValue += (UInt32)value;
                    }
                    else
                    {
                        mValue &= 0b11111111111111000000000000000000;
                        mValue += (UInt32)value;
                    }

                }
                else
                {
                    if (value > 511)
                    {
                        // Clearing bits 0-17 first also erases any JJ2, and then the wide flag is
                        // added on top.
                        mValue &= 0b11111111111111000000000000000000;
                        mValue += (UInt32)value;
                        mValue += 0b00000000000000100000000000000000;
                    }
                    else
                    {
                        mValue &= 0b11111111111111000000000000000000;
                        mValue += (UInt32)value;
                    }
                }

            }
            get
            {
                int t = (int)mValue & 0b00000000000000100000000000000000;
                if (t == 0b00000000000000100000000000000000)
                {
                    return (int)(mValue) & 0b00000000000000011111111111111111;
                }
                else
                {
                    return (int)(mValue) & 0b00000000000000000000000111111111;
                }

            }
        }
        public int JJ2
        {
            set
            {
                int t = (int)mValue & 0b00000000000000100000000000000000;
                // In wide mode there is no room for JJ2, so the assignment is ignored.
                if (t == 0b00000000000000100000000000000000)
                {
                    return;
                }
                else
                {
                    if (value < 0) value = -value;
                    // The value is clamped to 255 so it fits in the 8 bits from bit 9 to bit 16.
                    if (value > 255) value = 255;

                    mValue &= 0b11111111111111000000000111111111;
                    mValue += (UInt32)(value << 9);
                }

            }
            get
            {
                int t = (int)mValue & 0b00000000000000100000000000000000;
                if (t == 0b00000000000000100000000000000000)
                {
                    return 0;
                }
                else
                {
                    // For example, JJ1 200 and JJ2 150 store 200 + (150<<9) = 77000, and (77000 >>
                    // 9) & 511 gives back 150.
                    return (int)(mValue >> 9) & 0b00000000000000000000000111111111;
                }

            }
        }
        public override string ToString()
        {
            // An empty grade/diameter part also suppresses the spacing text.
            var s = JBZJString(true);
            if (s == "") return "";
            return s + JJString();
        }
        public string JBZJString(bool isABC)
        {
            JB jb = JB;
            ZJ zj1 = ZJ1;
            ZJ zj2 = ZJ2;
            // A zero first diameter marks the value as empty, so nothing is written.
            if (zj1.IsZero) return "";
            // When isABC is true the grade is written with ToString, and otherwise with its
            // RepString form.
            var s = (isABC ? jb.ToString() : jb.RepString) + zj1;
            if (!zj2.IsZero) s += "," + zj2;
            return s;
        }
        public string RepString
        {
            get
            {
                JB jb = JB;
                ZJ zj1 = ZJ1;
                ZJ zj2 = ZJ2;
                if (zj1.IsZero) return "";
                string s = jb.RepString + zj1;
                if (!zj2.IsZero) s += "," + zj2;
                return s + JJString();
            }
        }
        /// <summary>
        /// 生成间距描述文本
        /// </summary>
        public string JJString()
        {
            int jj1 = JJ1;
            int jj2 = JJ2;
            // A JJ1 of zero means no spacing, and then JJ2 is not shown either.
            if (jj1 == 0) return "";
            // The text has no closing parenthesis, for example "(200,150". This still matches
            // Extract's pattern, where ")" is optional.
            if (jj2 > 0)
                return "(" + jj1 + "," + jj2;
            else
                return "(" + jj1;
        }
        /// <summary>
        /// 生成bytes
        /// </summary>
        public byte[] GetBytes()
        {
            // Byte 0 is mJB and bytes 1-4 are mValue, in BitConverter's byte order for the
            // platform.
            byte[] r = new byte[5];
            r[0] = mJB;
            byte[] bsv = BitConverter.GetBytes(mValue);
            Array.Copy(bsv, 0, r, 1, bsv.Length);
            return r;
        }
        public JB_2ZJ_2JJ(byte[] bs)
        {
            // This reverses GetBytes and needs at least 5 bytes, with the value starting at index
            // 0.
            mJB = bs[0];
            mValue = BitConverter.ToUInt32(bs, 1);
        }
        public static implicit operator JB_2ZJ_2JJ(String v)
        {
            var jb = Extract(ref v);
            if (jb != null) return jb.Value;
            return new JB_2ZJ_2JJ();
        }

        public static bool operator ==(JB_2ZJ_2JJ j1, JB_2ZJ_2JJ j2)
        {
            // The comparison is on the raw packed bits, so every grade, diameter and spacing bit
            // must match.
            if (j1.mJB == j2.mJB)
            {
                return j1.mValue == j2.mValue;
            }
            else
            {
                return false;
            }
        }
        public static bool operator !=(JB_2ZJ_2JJ j1, JB_2ZJ_2JJ j2)
        {
            if (j1.mJB == j2.mJB)
            {
                return j1.mValue != j2.mValue;
            }
            else
            {
                return true;
            }
        }

        public override bool Equals(object obj)
        {
            if (obj is JB_2ZJ_2JJ)
            {
                return (JB_2ZJ_2JJ)obj == this;
            }
            else
            {
                return false;
            }
        }
    }
    public class JB_2ZJ_2JJConverter : TypeConverter
    {
        /// <summary>
        /// Strings go through Extract. A string that does not match, or any value that is not a
        /// string, becomes the default value, whose zero first diameter prints as empty.
        /// </summary>
        public override object ConvertFrom(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value)
        {

            if (value is string)
            {
                string txt = value as string;
                JB_2ZJ_2JJ? jb_zj_2 = JB_2ZJ_2JJ.Extract(ref txt);
                if (jb_zj_2 != null)
                {
                    return jb_zj_2.Value;
                }
                return new JB_2ZJ_2JJ();
            }
            else
            {
                return new JB_2ZJ_2JJ();
            }
        }
    }
}
