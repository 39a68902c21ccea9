/*
 * Holds an optional count SL, one JB/ZJ pair and an optional JJ value, with text parsing,
 * formatting, file storage and conversions like the two-pair form. A token is accepted only when
 * it has a count or an '@' value.
 */
using System;
using System.Text.RegularExpressions;

using Snow;
using Grand;

namespace BaseLib
{
    public struct SL_JB_ZJ_JJ
    {
        public UInt32 SL;
        private JB _JB;
        private ZJ _ZJ;
        public UInt32 JJ;
        private SL_JB_ZJ_JJ(int sl,JB j1,ZJ z1,int jj)
        {
            _JB = j1;
            _ZJ = z1;
            SL = (UInt32)sl;
            JJ = (UInt32)jj;
        }
        public SL_JB_ZJ_JJ(string v)
        {
            // These defaults remain when Create returns null, which leaves SL and JJ at 0 so that
            // ToString gives an empty string.
            _JB = (JB)1;
            _ZJ = (ZJ)0;
            SL = 0;
            JJ = 0;
            var x = Create(ref v);
            if (x != null)
            {
                _JB = x.Value._JB;
                _ZJ = x.Value._ZJ;
                SL = x.Value.SL;
                JJ = x.Value.JJ;
            }
        }
        public float ZJ
        {
            get { return (int)_ZJ; }
            set { _ZJ = (ZJ)value; }
        }
        public JB JB
        {
            get { return _JB; }
            set { _JB = value; }
        }
        public static SL_JB_ZJ_JJ? Create(ref string v, string rv = " ")
        {
            int sl = 0;
            JB jb = (JB)0;
            ZJ zj = (ZJ)0;
            int jj = 0;
            if (string.IsNullOrEmpty(v))
                return null;
            // Unlike the two-pair pattern, this one skips no leading spaces or commas, so the
            // token must start the string.
            string reg = @"^(\d+)?(" + Notation.JB + ")(" + Notation.ZJ + @")(@(\d+))?";
            if (Regex.IsMatch(v, reg))
            {
                var km = Regex.Match(v, reg);
                jb = (JB)km.Groups[2].Value;
                zj = (ZJ)float.Parse(km.Groups[3].Value);
                if (km.Groups[1].Value != "")
                    sl = Convert.ToInt16(km.Groups[1].Value);

                if (km.Groups[4].Value != "")
                    jj = Convert.ToInt16(km.Groups[5].Value);
                // A pair with neither a count nor an '@' value returns null and leaves v
                // unchanged. A count of "0" with no '@' part is rejected the same way, since sl
                // parses to 0.
                if(sl == 0 && jj == 0)
                    return null;
                v = new Regex(reg).Replace(v, rv, 1);
                return new SL_JB_ZJ_JJ(sl, jb, zj, jj);
            }
            return null;
        }
        public override string ToString()
        {
            // An empty result here matches Create's rule that rejects tokens with both values 0.
            if (SL == 0 && JJ == 0)
                return "";
            string s =  (SL > 0 ? SL.ToString() : "") + _JB.ToString() + _ZJ.ToString() ;
            return s + (JJ > 0 ? "@" + JJ.ToString() : "");
        }
        public string RepString
        {
            get
            {
                if (SL == 0 && JJ == 0)
                    return "";
                string s = (SL > 0 ? SL.ToString() : "") + _JB.RepString + _ZJ.ToString();
                return s + (JJ > 0 ? "@" + JJ.ToString() : "");
            }
        }
        public static implicit operator SL_JB_ZJ_JJ(string v)
        {
          
            return new SL_JB_ZJ_JJ(v);
        }

        public JB_ZJ JBZJ
        {
            get { return new JB_ZJ(_JB, _ZJ); }
        }
        public void Write(SnowFile f)
        {
          
            // Read must mirror this order: SL, JB, ZJ, JJ, with the two integers going through
            // WriteInt32 and ReadInt32.
            f.WriteInt32((int)SL);
            _JB.Write(f);
            _ZJ.Write(f);
            f.WriteInt32((int)JJ);
        }
        public static SL_JB_ZJ_JJ Read(SnowFile f)
        {
            var sl = f.ReadInt32();
            var j1 = f.ReadObject<JB>();
            var z1 = f.ReadObject<ZJ>();
            var jj = f.ReadInt32();
            return new SL_JB_ZJ_JJ(sl, j1, z1,  jj);
        } 
        public SL_2JB_2ZJ SL_2JB_2ZJ
        {
            // The second pair is filled with (JB)0 and (ZJ)0, and JJ is dropped.
            get { return new SL_2JB_2ZJ((int)SL, _JB, _ZJ, (JB)0, (ZJ)0); }
        }
        public JB_2ZJ_JJ JB_2ZJ_JJ
        {
            // SL is dropped here, and the second pair is zero.
            get { return new JB_2ZJ_JJ(_JB, _ZJ, (JB)0,(ZJ)0,(int)JJ); }
        }
    }
}
