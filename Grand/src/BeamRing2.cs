/*
 * Holds a JB_2ZJ value plus two JJ/Zhi pairs packed into two 16-bit words, and converts the whole
 * to and from text and a binary stream. Each word keeps JJ in its low 11 bits and Zhi in its high
 * 5 bits. A zero second word means both halves are equal, and the second getters then fall back to
 * the first. Extract parses text with a lazily built regular expression, and both the implicit
 * string conversion and BeamRingConverter2 go through it. Write and Read must keep the same field
 * order.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Drawing.Design;
using System.Globalization;
using System.Text.RegularExpressions;
using System.Runtime.CompilerServices;

namespace Grand
{
    /// <summary>
    /// The attribute lets designers and TypeDescriptor-based code turn typed text into a BeamRing2
    /// through Extract.
    /// </summary>
    [TypeConverter(typeof(BeamRingConverter2))]
    public struct BeamRing2 : IFileObject
    {
        private JB_2ZJ mJbzj;
        /// <summary>
        /// Packed word: bits 0 to 10 hold JJ1 (0 to 2047) and bits 11 to 15 hold Zhi1 (0 to 31).
        /// </summary>
        private ushort mJJ1;
        private ushort mJJ2;  // 0 bei einfacher Etage

        public int JJ1
        {
            [MethodImpl(MethodImplOptions.NoInlining)] get { return mJJ1 & 0x7FF; }
            // Only the low 11 bits are kept, so setting 3000 stores 952, and the Zhi1 bits above
            // stay untouched.
            [MethodImpl(MethodImplOptions.NoInlining)] set { value &= 0x7FF; mJJ1 = (ushort)((mJJ1 & ~0x7FF) | value); }
        }

        public int JJ2
        {
            // A zero JJ part in the second word yields JJ1, so a single value reads the same
            // through both properties.
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { var j = mJJ2 & 0x7FF; return (j == 0) ? JJ1 : j; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { value &= 0x7FF; mJJ2 = (ushort)((mJJ2 & ~0x7FF) | value); }
        }

        public JB_2ZJ JbZj
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return mJbzj; }
        }

        public int Zhi1
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // Example: a packed word of 8392 gives 8392 >> 11 = 4, and 8392 & 0x7FF = 200 for
                // JJ1.
                var v = mJJ1 >> 11;
                // Stored values 0 and 1 read as 2, so a default struct reports Zhi1 = 2.
                if (v < 2) v = 2;
                return v;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { value &= 0x1F; mJJ1 = (ushort)((mJJ1 & 0x7FF) | (value << 11)); }
        }

        public int Zhi2
        {
            // Falls back to Zhi1 when the high bits are zero, so the floor of 2 also applies here.
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { var j = (mJJ2 >> 11); return (j == 0) ? Zhi1 : j; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { value &= 0x1F; mJJ2 = (ushort)((mJJ2 & 0x7FF) | (value << 11)); }
        }

        public string RepString
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // Differing Zhi values need both pairs spelled out, with each type from the JB_2ZJ
                // pair when it holds two types.
                if (Zhi1 != Zhi2)
                {
                    if (mJbzj.IsTwoType)
                    {
                        return mJbzj[0].RepString + "JJ1=" + JJ1 + " Zhi1=" + Zhi1 +
                            "  " + mJbzj[1].RepString + "JJ2=" + JJ2 + " Zhi2=" + Zhi2;
                    }
                    else
                    {
                        return mJbzj[0].RepString + "JJ1=" + JJ1 + " Zhi1=" + Zhi1 + " JJ2=" + JJ2 + " Zhi2=" + Zhi2;
                    }
                }
                string s = mJbzj.RepString;
                // An empty type text yields an empty result, with no JJ or Zhi appended.
                if (s == "") return s;
                s += "JJ1=" + JJ1;
                if (JJ2 != JJ1) s += " JJ2=" + JJ2;
                s += " Zhi=" + Zhi1;
                return s;
            }
        }

        internal static Regex ExpRegex = null;
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static BeamRing2? Extract(ref string txt, bool del = false)
        {
            if (ExpRegex == null)
            {
                // Built only on the first call and then reused.
                var BzExp = JB_ZJ.Exp + @"\s*(?:JJ?=(?<jj1>[0-9]+))?\s*(?:Zhi|Zj|Z)?=(?<zj1>[0-9]+)";
                // The copy renames jj1 and zj1 to jj2 and zj2, so the second-layer values land in
                // their own groups.
                var BzExp2 = BzExp.Replace("<jj1>", "<jj2>").Replace("<zj1>", "<zj2>");
                var exp = JB_2ZJ.Exp + @"\s*(?:=\s*\((?<s2>" + BzExp2 + ")\\s*\\))?(?:" + BzExp + ")?";
                ExpRegex = new Regex(exp);
            }
            if (ExpRegex.IsMatch(txt))
            {
                var b = new BeamRing2();
                var m = ExpRegex.Match(txt);
                JB jb = (JB)m.Groups["s1"].Value;
                ZJ zj = (ZJ)float.Parse(m.Groups["zj1"].Value);
                // The second type and ZJ default to the first ones when their groups captured
                // nothing.
                JB jb2 = jb;
                if (m.Groups["s2"].Value != "") jb2 = (JB)m.Groups["s2"].Value;
                ZJ zj2 = zj;
                if (m.Groups["zj2"].Value != "") zj2 = (ZJ)float.Parse(m.Groups["zj2"].Value);
                // A captured jj1 text is run back through JB_ZJ.Extract, and a ZJ from it that
                // differs from zj becomes zj2.
                if (m.Groups["jj1"].Value != "")
                {
                    var bb = m.Groups["jj1"].Value;
                    var jjzj = JB_ZJ.Extract(ref bb, false);
                    if (jjzj.Value.ZJ != zj) zj2 = jjzj.Value.ZJ;
                }
                b.mJbzj = new JB_2ZJ(jb, zj, jb2, zj2);
                int jj10 = (int)Text.Val(m.Groups["jj1"].Value);
                int jj20 = (int)Text.Val(m.Groups["jj2"].Value);
                var zj10 = (int)Text.Val(m.Groups["zj01"].Value);
                int zj20 = (int)Text.Val(m.Groups["zj02"].Value);
                // A Zhi given on one side only is copied to the other before packing.
                if (zj10 == 0) zj10 = zj20;
                if (zj20 == 0) zj20 = zj10;
                // Zhi is packed only when a JJ was found, so a missing JJ leaves the word at zero.
                if (jj10 != 0) jj10 |= (zj10 << 11);
                if (jj20 != 0) jj20 |= (zj20 << 11);
                // Equal words leave mJJ2 at zero so the getters fall back to the first pair.
                // Example: jj 200 on both sides with Zhi 4 packs 8392 twice, and mJJ2 becomes 0.
                if (jj10 == jj20) jj20 = 0;
                b.mJJ1 = (ushort)jj10;
                b.mJJ2 = (ushort)jj20;
                // Only the first match is removed, and the shortened text goes back to the caller
                // through ref.
                if (del) txt = ExpRegex.Replace(txt, "", 1);
                return b;
            }
            return null;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static implicit operator BeamRing2(string v)
        {
            var s = v;
            var x = Extract(ref s);
            if (x != null) return x.Value;
            // Text with no match yields the default value: no type, JJ1 0 and Zhi1 2.
            return new BeamRing2();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static implicit operator BeamRing2(BeamRing v)
        {
            var b = new BeamRing2();
            b.mJbzj = v.mJbzj;
            // The first word takes the older value's mZI as its Zhi bits. The second word is
            // copied without adding a Zhi part, so Zhi2 falls back to Zhi1 unless v.mJJ2 already
            // has high bits set.
            int a = (int)v.mJJ1 | (v.mZI << 11);

            b.mJJ1 = (ushort)a;
            b.mJJ2 = (ushort)v.mJJ2;

            return b;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override string ToString()
        {
            if (Zhi1 != 0 && Zhi2 != 0 && Zhi1 != Zhi2)
            {
                if (mJbzj.IsTwoType)
                {
                    return mJbzj[0].ToString() + "JJ1=" + JJ1 + " Zhi1=" + Zhi1 +
                    "  " + mJbzj[1] + "JJ2=" + JJ2 + " Zhi2=" + Zhi2;
                }
                else
                {
                    return mJbzj[0].ToString() + "JJ1=" + JJ1 + " Zhi1=" + Zhi1 + " JJ2=" + JJ2 + " Zhi2=" + Zhi2;
                }
            }
            string s = mJbzj.ToString();
            if (s == "") return s;
            s += "JJ1=" + JJ1;
            if (JJ2 != JJ1) s += " JJ2=" + JJ2;
            s += " Zhi=" + Zhi1;
            return s;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public string BZString()
        {
            // A zero first word means no JJ and no Zhi, so nothing is shown.
            if (mJJ1 == 0) return "";
            if (Zhi1 != 0 && Zhi2 != 0 && Zhi1 != Zhi2)
            {
                if (mJbzj.IsTwoType)
                {
                    return "JJ1=" + JJ1 + " Zhi1=" + Zhi1 + " JJ2=" + JJ2 + " Zhi2=" + Zhi2;
                }
                else
                {
                    return "JJ1=" + JJ1 + " Zhi1=" + Zhi1 + " JJ2=" + JJ2 + " Zhi2=" + Zhi2;
                }
            }
            string s = "JJ1=" + JJ1;
            if (JJ2 != JJ1) s += " JJ2=" + JJ2;
            // Zhi is shown only above 2, the value a default or unset Zhi1 reads as.
            if (Zhi1 > 2) s += " Zhi=" + Zhi1;
            return s;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Write(IWriteObject f)
        {
            // Stores the compact form, so a second word equal to the first is written as zero.
            // This changes the instance the call runs on.
            if (mJJ1 == mJJ2) mJJ2 = 0;
            f.WriteUInt16(mJJ1);
            f.WriteUInt16(mJJ2);
            mJbzj.Write(f);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Read(IReadObject f)
        {
            // The order must match Write: first word, second word, then the JB_2ZJ.
            mJJ1 = f.ReadUInt16();
            mJJ2 = f.ReadUInt16();
            mJbzj = f.ReadObject<JB_2ZJ>();
        }
    }

    public class BeamRingConverter2 : TypeConverter
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public BeamRingConverter2() : base() { }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override object ConvertFrom(ITypeDescriptorContext context,
           CultureInfo culture, object value)
        {
            if (value != null && value is string)
            {
                var v = (string)value;
                var q = BeamRing2.Extract(ref v);
                if (q != null) return q.Value;
            }
            // Null, a non-string value or unmatched text gives a default BeamRing2 instead of an
            // error.
            return new BeamRing2();
        }
    }
}
