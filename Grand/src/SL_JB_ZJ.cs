using System;
using System.Text.RegularExpressions;

namespace Grand
{
    /// <summary>
    /// 根数+级别+直径, e.g. "10C12": 10 bars of grade C, 12 mm. The one-bar twin of SL_JB_2ZJ.
    /// </summary>
    public struct SL_JB_ZJ : IFileObject
    {
        internal static readonly string Exp;
        internal static Regex ExpRegex;

        public int SL;
        public JB JB;
        public ZJ ZJ;

        /// <summary>
        /// The value left unset (no count, no bar).
        /// </summary>
        public static readonly SL_JB_ZJ 省 = new SL_JB_ZJ();

        static SL_JB_ZJ()
        {
            Exp = string.Format("(?<sl>\\d+)(?<jb>{0})(?<zj>{1})", JB.Exp, ZJ.Exp);
            ExpRegex = null;
        }

        public SL_JB_ZJ(int sl, JB jb, ZJ zj)
        {
            SL = sl;
            JB = jb;
            ZJ = zj;
        }

        /// <summary>
        /// The first "count grade diameter" in txt; del removes it from txt.
        /// </summary>
        public static SL_JB_ZJ? Extract(ref string txt, bool del = false)
        {
            if (txt == null)
                return null;
            if (ExpRegex == null)
                ExpRegex = new Regex(Exp);
            Match m = ExpRegex.Match(txt);
            if (!m.Success)
                return null;
            SL_JB_ZJ r = new SL_JB_ZJ(int.Parse(m.Groups["sl"].Value), (JB)m.Groups["jb"].Value,
                (ZJ)float.Parse(m.Groups["zj"].Value, System.Globalization.CultureInfo.InvariantCulture));
            if (del)
                txt = ExpRegex.Replace(txt, "", 1);
            return r;
        }

        public JB_ZJ JBZJ
        {
            get { return new JB_ZJ(JB, ZJ); }
        }

        public string RepString
        {
            get { return SL.ToString() + JB.RepString + ZJ.ToString(); }
        }

        public override string ToString()
        {
            return SL.ToString() + JB.ToString() + ZJ.ToString();
        }

        /// <summary>
        /// Text that cannot be parsed gives an all-zero value.
        /// </summary>
        public static implicit operator SL_JB_ZJ(string v)
        {
            SL_JB_ZJ? j = Extract(ref v);
            return j.HasValue ? j.Value : new SL_JB_ZJ();
        }

        /// <summary>
        /// The bar without its count, as SL_JB_2ZJ casts down.
        /// </summary>
        public static implicit operator JB_ZJ(SL_JB_ZJ v)
        {
            return v.JBZJ;
        }

        public static bool operator ==(SL_JB_ZJ j1, SL_JB_ZJ j2)
        {
            return j1.SL == j2.SL && j1.JB == j2.JB && j1.ZJ == j2.ZJ;
        }

        public static bool operator !=(SL_JB_ZJ j1, SL_JB_ZJ j2)
        {
            return !(j1 == j2);
        }

        public override bool Equals(object obj)
        {
            return obj is SL_JB_ZJ && (SL_JB_ZJ)obj == this;
        }

        public override int GetHashCode()
        {
            return SL ^ JB.GetHashCode() ^ (ZJ.GetHashCode() << 8);
        }

        public void Write(IWriteObject f)
        {
            f.WriteUInt16((ushort)SL);
            JB.Write(f);
            ZJ.Write(f);
        }

        public void Read(IReadObject f)
        {
            SL = f.ReadUInt16();
            JB = f.ReadObject<JB>();
            ZJ = f.ReadObject<ZJ>();
        }
    }
}
