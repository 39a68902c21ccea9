/*
 * Holds one or two grade/diameter pairs in a single value. It can parse them from text, print them
 * back and read or write them through IWriteObject/IReadObject. The first pair lives in Value1.
 * The optional second pair is packed into the UInt16 Value2, where 0 means there is no second
 * pair. Extract builds a JB_2ZJ from the first regex match in a string, and the implicit string
 * conversion calls it. The indexer and the JB2/ZJ2 properties unpack Value2 through getJBZJ2, and
 * they fall back to the first pair when there is no second one.
 */
using System;
using System.Text.RegularExpressions;

namespace Grand
{
    public struct JB_2ZJ : IFileObject
    {
        /// <summary>
        /// The static constructor builds this pattern from JB.Exp and ZJ.Exp. It uses the named
        /// groups JB1 and ZJ1, plus an optional comma-led JB2/ZJ2 pair.
        /// </summary>
        internal static readonly string Exp;
        /// <summary>
        /// The static constructor leaves this null, so the first Extract call compiles it and later
        /// calls reuse it.
        /// </summary>
        internal static Regex ExpRegex;
        internal JB_ZJ Value1;
        /// <summary>
        /// The high byte holds the second JB.V and the low byte the second ZJ.V. For example, JB.V
        /// 2 and ZJ.V 20 pack to (2&lt;&lt;8)|20 = 532.
        /// </summary>
        internal UInt16 Value2;
        public JB_2ZJ(JB jb, ZJ zj)
        {
            Value1 = new JB_ZJ(jb, zj);
            Value2 = 0;
        }
        public JB_2ZJ(JB jb, ZJ zj, JB jb2, ZJ zj2)
        {
            Value1 = new JB_ZJ(jb, zj);
            Value2 = 0;
            // A second pair is kept only when the first diameter is nonzero and the second pair
            // differs from the first, so a repeated pair stays absent.
            if (zj != 0)
            {
                if (jb != jb2 || zj != zj2)
                {
                    setJBZJ2(new JB_ZJ(jb2, zj2));
                }
            }
        }
        public static JB_2ZJ? Extract(ref string txt, bool del = false)
        {
            if (txt == null) return null;
            if (ExpRegex == null)
            {
                ExpRegex = new Regex(Exp);
            }
            if (ExpRegex.IsMatch(txt))
            {
                Match m = ExpRegex.Match(txt);
                JB jb1 = (JB)m.Groups["JB1"].Value;
                ZJ zj1 = (ZJ)float.Parse(m.Groups["ZJ1"].Value);
                JB jb2 = jb1;
                // The optional groups are empty when there is no comma part. The second pair then
                // copies the first, and the constructor drops it as a duplicate.
                if (m.Groups["JB2"].Value != "")
                {
                    jb2 = (JB)m.Groups["JB2"].Value;
                }
                ZJ zj2 = zj1;
                if (m.Groups["ZJ2"].Value != "")
                {
                    zj2 = (ZJ)float.Parse(m.Groups["ZJ2"].Value);
                }
                if (del)
                {
                    // The count of 1 removes only the first match from the caller's string.
                    txt = ExpRegex.Replace(txt, "", 1);
                }
                return new JB_2ZJ(jb1, zj1, jb2, zj2);
            }
            return null;
        }
        private JB_ZJ getJBZJ2()
        {
            // A zero Value2 means there is no second pair, so the first pair is returned in its
            // place.
            if (Value2 == 0)
                return Value1;
            JB jb = default(JB);
            ZJ zj = default(ZJ);
            jb.V = (byte)(Value2 >> 8);
            zj.V = (byte)(Value2 & 255);
            return new JB_ZJ(jb, zj);
        }
        private void setJBZJ2(JB_ZJ v)
        {
            // Value2 is reset to absent when the pair equals Value1 or has a zero grade or
            // diameter byte, so a stored second pair always has two nonzero bytes.
            if (v == Value1 || v.JB.V == 0 || v.ZJ.V == 0)
            {
                Value2 = 0;
                return;
            }
            UInt16 jb = v.JB.V;
            UInt16 zj = v.ZJ.V;
            Value2 = (UInt16)((jb << 8) | zj);
        }

        public JB_ZJ this[int index]
        {
            get
            {
                // Index 0 gives the first pair and index 1 the second, which falls back to the
                // first. Any other index throws.
                switch (index)
                {
                    case 0:
                        return Value1;
                    case 1:
                        return getJBZJ2();
                }
                throw new IndexOutOfRangeException();
            }
            set
            {
                switch (index)
                {
                    case 0:
                        Value1 = value;
                        return;
                    case 1:
                        setJBZJ2(value);
                        return;
                }
                throw new IndexOutOfRangeException();
            }
        }
        /// <summary>
        /// 简谱音符
        /// </summary>
        public JB JB1 { get { return Value1.JB; } }
        public JB JB2 { get { return getJBZJ2().JB; } }
        /// <summary>
        /// 八度偏移
        /// </summary>
        public ZJ ZJ1 { get { return Value1.ZJ; } }
        public ZJ ZJ2 { get { return getJBZJ2().ZJ; } }
        public bool IsEmpty { get { return Value1.IsEmpty; } }
        public bool IsTwoType { get { return Value2 > 0; } }
        public string RepString
        {
            get
            {
                if (IsTwoType)
                {
                    var jz2 = this[1];
                    // When both pairs share a grade, only the second diameter follows a dash.
                    // Otherwise both full pairs are joined by a comma.
                    if (jz2.JB == Value1.JB)
                    {
                        return Value1.RepString + "-" + jz2.ZJ;
                    }
                    return Value1.RepString + "," + jz2.RepString;
                }
                return Value1.RepString;
            }
        }
        /// <summary>
        /// 生成描述文本
        /// </summary>
        public override string ToString()
        {
            if (IsTwoType)
            {
                var jz2 = this[1];
                // This uses the same dash or comma rule as RepString, but with the pairs' ToString
                // forms.
                if (jz2.JB == Value1.JB)
                {
                    return Value1 + "-" + jz2.ZJ;
                }
                return Value1 + "," + jz2;
            }
            return Value1.ToString();
        }
        public static bool operator ==(JB_2ZJ j1, JB_2ZJ j2)
        {
            // Both the first pair and the raw packed Value2 must match.
            if (j1.Value1 == j2.Value1)
            {
                return j1.Value2 == j2.Value2;
            }
            return false;
        }
        public static bool operator !=(JB_2ZJ j1, JB_2ZJ j2)
        {
            if (j1.Value1 == j2.Value1)
            {
                return j1.Value2 != j2.Value2;
            }
            return true;
        }
        public override bool Equals(object obj)
        {
            if (obj is JB_2ZJ)
            {
                return (JB_2ZJ)obj == this;
            }
            return false;
        }
        public override int GetHashCode()
        {
            // This agrees with ==, because equal values have equal Value1 and Value2.
            return Value1.GetHashCode() ^ Value2.GetHashCode();
        }

        public static implicit operator JB_2ZJ(String v)
        {
            // Text with no match gives the default value, whose Value1 is the default pair.
            var jb_zj = Extract(ref v);
            if (jb_zj != null) return jb_zj.Value;
            return new JB_2ZJ();
        }
        static JB_2ZJ()
        {
            Exp = string.Format(@"(?<JB1>{0})(?<ZJ1>{1})(,(?<JB2>{0})(?<ZJ2>{1}))?", JB.Exp, ZJ.Exp);
            ExpRegex = null;
        }

        public void Write(IWriteObject f)
        {
            // Read must take the fields in the same order: first the JB_ZJ object, then the
            // UInt16.
            Value1.Write(f);
            f.WriteUInt16(Value2);
        }

        public void Read(IReadObject f)
        {
            Value1 = f.ReadObject<JB_ZJ>();
            Value2 = f.ReadUInt16();
        }
    }
}
