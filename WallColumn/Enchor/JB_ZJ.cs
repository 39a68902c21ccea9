/*
 * Parses and prints rebar notation: a grade alone (JB), grade plus diameter, count plus grade plus
 * diameter, grade plus diameter plus spacing, and the same with a second spacing. Each struct
 * builds its regex from JB.Exp, and its string constructor takes the first match anywhere in the
 * text because nothing is anchored. On null or no match the fields stay empty or zero. ToString
 * returns an empty string whenever the diameter is zero, so an unparsed value prints as nothing.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;

namespace Enchor
{
    /// <summary>
    /// 钢筋级别（A/B/C/D 或 HPB300、1级 等文本）
    /// </summary>
    public struct JB
    {
        public string Name;
        /// <summary>
        /// A null argument is stored as an empty name. A default(JB) with a null Name also reads as
        /// empty through the string conversion, so the two compare equal.
        /// </summary>
        public JB(string s) { Name = s ?? ""; }
        public static explicit operator JB(string s) { return new JB(s); }
        public static implicit operator string(JB j) { return j.Name ?? ""; }
        /// <summary>
        /// Exact ordinal string comparison, so c and C, or C and HRB400, are different grades.
        /// </summary>
        public static bool operator ==(JB a, JB b) { return (string)a == (string)b; }
        public static bool operator !=(JB a, JB b) { return !(a == b); }
        public override bool Equals(object o) { return o is JB && (JB)o == this; }
        public override int GetHashCode() { return ((string)this).GetHashCode(); }
        public override string ToString() { return Name ?? ""; }
        /// <summary>级别的文本模式</summary>
        internal const string Exp = @"(?<JB>HPB\d+|HRB\d+F?|RRB\d+|CRB\d+|\d级|普筋|腐蚀筋|[A-Fa-f])";
    }

    /// <summary>
    /// 级别+直径，如 C25
    /// </summary>
    public struct JB_ZJ
    {
        public JB JB;
        public float ZJ;
        /// <summary>
        /// Because the match is unanchored, 4C25 is found at C25: at the digit 4 no grade
        /// alternative matches, so the search moves on and yields grade C, diameter 25.
        /// </summary>
        static readonly Regex R = new Regex(JB.Exp + @"\s*(?<ZJ>\d+(?:\.\d+)?)");
        public JB_ZJ(JB jb, float zj) { JB = jb; ZJ = zj; }
        public JB_ZJ(string s)
        {
            JB = new JB(""); ZJ = 0;
            if (s == null) return;
            Match m = R.Match(s);
            if (!m.Success) return;
            JB = (JB)m.Groups["JB"].Value;
            ZJ = float.Parse(m.Groups["ZJ"].Value, CultureInfo.InvariantCulture);
        }
        public static implicit operator JB_ZJ(string s) { return new JB_ZJ(s); }
        public static bool operator ==(JB_ZJ a, JB_ZJ b) { return a.JB == b.JB && a.ZJ == b.ZJ; }
        public static bool operator !=(JB_ZJ a, JB_ZJ b) { return !(a == b); }
        public override bool Equals(object o) { return o is JB_ZJ && (JB_ZJ)o == this; }
        public override int GetHashCode() { return ToString().GetHashCode(); }
        /// <summary>无直径</summary>
        public bool IsEmpty { get { return ZJ == 0; } }
        /// <summary>显示文本</summary>
        public string RepString { get { return ToString(); } }
        /// <summary>
        /// For example, grade C with diameter 25 prints as C25, and 12.5 prints as C12.5, with a
        /// dot in any culture.
        /// </summary>
        public override string ToString() { return ZJ == 0 ? "" : (string)JB + ZJ.ToString(CultureInfo.InvariantCulture); }
    }

    /// <summary>
    /// 根数+级别+直径，如 4C25
    /// </summary>
    public struct SL_JB_ZJ
    {
        public int SL;
        public JB JB;
        public float ZJ;
        /// <summary>
        /// The count must come first: 14C25 gives SL 14, grade C, diameter 25, while C25 alone
        /// fails and leaves all three fields empty or zero.
        /// </summary>
        static readonly Regex R = new Regex(@"(?<SL>\d+)\s*" + JB.Exp + @"\s*(?<ZJ>\d+(?:\.\d+)?)");
        public SL_JB_ZJ(int sl, JB jb, float zj) { SL = sl; JB = jb; ZJ = zj; }
        public SL_JB_ZJ(string s)
        {
            SL = 0; JB = new JB(""); ZJ = 0;
            if (s == null) return;
            Match m = R.Match(s);
            if (!m.Success) return;
            // A digit run beyond the int range makes int.Parse throw OverflowException.
            SL = int.Parse(m.Groups["SL"].Value);
            JB = (JB)m.Groups["JB"].Value;
            ZJ = float.Parse(m.Groups["ZJ"].Value, CultureInfo.InvariantCulture);
        }
        public static implicit operator SL_JB_ZJ(string s) { return new SL_JB_ZJ(s); }
        public JB_ZJ JBZJ { get { return new JB_ZJ(JB, ZJ); } }
        public static explicit operator JB_ZJ(SL_JB_ZJ s) { return new JB_ZJ(s.JB, s.ZJ); }
        public static explicit operator SL_JB_ZJ(JB_ZJ j) { return new SL_JB_ZJ(1, j.JB, j.ZJ); }
        /// <summary>根数增减</summary>
        public static SL_JB_ZJ operator +(SL_JB_ZJ s, int n) { return new SL_JB_ZJ(s.SL + n, s.JB, s.ZJ); }
        public static SL_JB_ZJ operator -(SL_JB_ZJ s, int n) { return new SL_JB_ZJ(s.SL - n, s.JB, s.ZJ); }
        /// <summary>级别与直径相同</summary>
        public static bool operator ==(SL_JB_ZJ s, JB_ZJ j) { return s.JB == j.JB && s.ZJ == j.ZJ; }
        public static bool operator !=(SL_JB_ZJ s, JB_ZJ j) { return !(s == j); }
        /// <summary>
        /// Falls back on the value-type field comparison, which does include SL, unlike the ==
        /// operator above.
        /// </summary>
        public override bool Equals(object o) { return base.Equals(o); }
        public override int GetHashCode() { return ToString().GetHashCode(); }
        public override string ToString() { return ZJ == 0 ? "" : SL + (string)JB + ZJ.ToString(CultureInfo.InvariantCulture); }
    }

    /// <summary>
    /// 级别+直径+间距，如 C8@200
    /// </summary>
    public struct JB_ZJ_JJ
    {
        public JB JB;
        public float ZJ1;
        public int JJ1;
        /// <summary>
        /// The separator may be @ or a hyphen: C8@200 and C8-200 both give grade C, diameter 8,
        /// spacing 200, and ToString always writes @.
        /// </summary>
        static readonly Regex R = new Regex(JB.Exp + @"\s*(?<ZJ>\d+(?:\.\d+)?)\s*[@-]\s*(?<JJ>\d+)");
        public JB_ZJ_JJ(JB jb, float zj, int jj) { JB = jb; ZJ1 = zj; JJ1 = jj; }
        public JB_ZJ_JJ(string s)
        {
            JB = new JB(""); ZJ1 = 0; JJ1 = 0;
            if (s == null) return;
            Match m = R.Match(s);
            if (!m.Success) return;
            JB = (JB)m.Groups["JB"].Value;
            ZJ1 = float.Parse(m.Groups["ZJ"].Value, CultureInfo.InvariantCulture);
            JJ1 = int.Parse(m.Groups["JJ"].Value);
        }
        public static implicit operator JB_ZJ_JJ(string s) { return new JB_ZJ_JJ(s); }
        public static implicit operator string(JB_ZJ_JJ j) { return j.ToString(); }
        public JB_ZJ JBZJ1 { get { return new JB_ZJ(JB, ZJ1); } }
        public override string ToString() { return ZJ1 == 0 ? "" : (string)JB + ZJ1.ToString(CultureInfo.InvariantCulture) + "@" + JJ1; }
    }

    /// <summary>
    /// 级别+直径+加密区/非加密区间距，如 C8@100/200
    /// </summary>
    public struct JB_ZJ_2JJ
    {
        public JB JB;
        public float ZJ;
        public int JJ;
        public int JJ2;
        static readonly Regex R = new Regex(JB.Exp + @"\s*(?<ZJ>\d+(?:\.\d+)?)\s*[@-]\s*(?<JJ>\d+)(?:\s*/\s*(?<JJ2>\d+))?");
        public JB_ZJ_2JJ(JB jb, float zj, int jj, int jj2) { JB = jb; ZJ = zj; JJ = jj; JJ2 = jj2; }
        public JB_ZJ_2JJ(string s)
        {
            JB = new JB(""); ZJ = 0; JJ = 0; JJ2 = 0;
            if (s == null) return;
            Match m = R.Match(s);
            if (!m.Success) return;
            JB = (JB)m.Groups["JB"].Value;
            ZJ = float.Parse(m.Groups["ZJ"].Value, CultureInfo.InvariantCulture);
            JJ = int.Parse(m.Groups["JJ"].Value);
            // The second spacing is optional: C8@100/200 gives JJ 100 and JJ2 200, while C8@100
            // leaves JJ2 at 0.
            JJ2 = m.Groups["JJ2"].Success ? int.Parse(m.Groups["JJ2"].Value) : 0;
        }
        public static implicit operator JB_ZJ_2JJ(string s) { return new JB_ZJ_2JJ(s); }
        public JB_ZJ JBZJ { get { return new JB_ZJ(JB, ZJ); } }
        public override string ToString()
        {
            if (ZJ == 0) return "";
            // The second spacing is printed only when it is positive and different from the first,
            // so JJ 100 with JJ2 100 prints C8@100.
            return (string)JB + ZJ.ToString(CultureInfo.InvariantCulture) + "@" + JJ + (JJ2 > 0 && JJ2 != JJ ? "/" + JJ2 : "");
        }
    }
}
