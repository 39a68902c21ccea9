/*
 * Holds a bar specification: a grade and diameter, an optional second grade and diameter, and one
 * or two spacings. It is parsed from text such as "C8@100/200" and written back by ToString as
 * "C8-100 200". ToStrJBZJ renders only the grade and diameter part, and RepString passes the full
 * text through ZAN.CR. ToJBZJ builds an Enchor.JB_ZJ_2JJ that is given only the first grade and
 * diameter plus both spacings.
 */
using System;
using System.Text.RegularExpressions;
using Enchor;
using Cherry;

namespace WallColumn.柱大样
{
    public class JB_ZJ_2_2JJ
    {
        JB jB;
        public JB JB
        {
            get { return jB; }
            set { jB = value; }
        }
        float zJ;
        public float ZJ
        {
            get { return zJ; }
            set { zJ = value; }
        }
        JB jB2;
        public JB JB2
        {
            get { return jB2; }
            set { jB2 = value; }
        }
        float zJ2;
        public float ZJ2
        {
            get { return zJ2; }
            set { zJ2 = value; }
        }
        int jJ;
        public int JJ
        {
            get { return jJ; }
            set { jJ = value; }
        }
        int jJ2;
        public int JJ2
        {
            get { return jJ2; }
            set { jJ2 = value; }
        }
        public string RepString
        {
            get
            {
                return ZAN.CR(this.ToString());
            }
        }
        public JB_ZJ_2_2JJ()
        {
        }
        /// <summary>
        /// Null or empty text, or text that does not match at its start, leaves every field at its
        /// default, so ZJ and JJ stay 0. Matching is done on the upper-cased text.
        /// </summary>
        public JB_ZJ_2_2JJ(string txt)
        {
            if (txt == null || txt == "")
                return;
            txt = txt.ToUpper();
            // Longer grade names come before their prefixes (HRB335E before HRB335 before HRB).
            // Otherwise a short prefix would match first.
            // Named groups are read below. The spacing follows "-" or "@" and the second spacing a
            // space, "/" or "-", so ToString's own "C8+10-100 200" reads back, as does "C8@100/200".
            string strPattern = @"^(?<JB>HPB235|HRB335E|HRB335|HRB400|HRB500|HTRB9|HPB|HRB|HTR|R|CPD|CPB|TVW|[A-F])(?<ZJ>\d{1,2}(?:\.\d)?)(?:[+＋、](?<JB2>HPB235|HRB335E|HRB335|HRB400|HRB500|HTRB9|HPB|HRB|HTR|R|CPD|CPB|TVW|[A-F])?(?<ZJ2>\d{1,2}(?:\.\d)?))?[-@](?<JJ>\d{1,3})(?:[ /-](?<JJ2>\d{1,3}))?";
            if (Regex.IsMatch(txt, strPattern))
            {
                Match mtc = Regex.Match(txt, strPattern);
                JB = (JB)mtc.Groups["JB"].Value;
                // For "C8+10@100/200" this reads JB "C", ZJ 8, ZJ2 10, JJ 100 and JJ2 200.
                ZJ = (float)EString.ToDouble(mtc.Groups["ZJ"].Value);
                ZJ2 = (float)EString.ToDouble(mtc.Groups["ZJ2"].Value);
                // A second grade is set only when a second diameter was read. "C8+10-100" has no
                // grade before 10, so JB2 copies JB. Without a second diameter, JB2 keeps its
                // default.
                if (ZJ2 > 0)
                {
                    string t1 = mtc.Groups["JB2"].Value;
                    if (t1 != "")
                        JB2 = (JB)mtc.Groups["JB2"].Value;
                    else
                        JB2 = JB;
                }
                JJ = EString.ToInt(mtc.Groups["JJ"].Value);
                JJ2 = EString.ToInt(mtc.Groups["JJ2"].Value);
            }
        }
        public JB_ZJ_2_2JJ(JB J, float Z, JB J2, float Z2, int j1, int j2)
        {
            JB = J; JB2 = J2; ZJ = Z; ZJ2 = Z2; JJ = j1; JJ2 = j2;
        }
        public override string ToString()
        {
            string t = ToStrJBZJ();
            t += @"-" + JJ;
            // A second spacing of 0 or less is left out, so "C8-100" comes back without a trailing
            // space.
            if (JJ2 > 0)
                t += @" " + JJ2;
            return t;
        }
        public string ToStrJBZJ()
        {
            string t = (String)JB + ZJ;
            if (ZJ2 > 0)
            {
                // The second grade is written only when it differs from the first, which matches
                // the parser defaulting a missing second grade to the first.
                if (JB == JB2)
                    t += @"+" + ZJ2;
                else
                    t += @"+" + (string)JB2 + ZJ2; 
            }
            return t;
        }
        public Enchor.JB_ZJ_2JJ ToJBZJ()
        {
            Enchor.JB_ZJ_2JJ J1 = new Enchor.JB_ZJ_2JJ(JB, ZJ, JJ, JJ2);
            J1.JJ2 = JJ2;
            return J1;
        }
    }
}
