/*
 * Holds an optional count SL, a first and a second JB/ZJ pair, and an optional JJ value, and moves
 * them to and from text and a SnowFile. Create reads one leading token with a regular expression
 * and cuts it out of the string, and the string constructor and implicit conversion wrap it with
 * defaults. ToString and RepString rebuild the text, and Write and Read keep one fixed field
 * order.
 */
using System;
using System.Text;
using System.Text.RegularExpressions;

using Snow;
using Grand;

namespace BaseLib
{
    public struct SL_2JB_2ZJ_JJ
    {
        public UInt32  SL;
        JB _JB1;
        JB _JB2;
        ZJ _ZJ1;
        ZJ _ZJ2;
        public UInt32 JJ;
        private SL_2JB_2ZJ_JJ(int sl, JB j1, ZJ z1, JB j2, ZJ z2, int jj)
        {
            _JB1 = j1;
            _JB2 = j2;
            _ZJ1 = z1;
            _ZJ2 = z2;
            SL = (UInt32)sl;
            JJ = (UInt32)jj;
        }
        public SL_2JB_2ZJ_JJ(string v)
        {
            // These defaults stay if Create finds no match. The caller's string is not changed,
            // since only the constructor's own copy is passed by ref.
            _JB1 = _JB2 = (JB)1;
            _ZJ1 = _ZJ2 = (ZJ)0;
            SL = 0;
            JJ= 0;
            var x = Create(ref v);
            if (x != null)
    
            {
                _JB1 = x.Value._JB1;
                _JB2 = x.Value._JB2;
                _ZJ1 = x.Value._ZJ1;
                _ZJ2 = x.Value._ZJ2;
                SL = x.Value.SL;
                JJ = x.Value.JJ;
            }
        }
        public static SL_2JB_2ZJ_JJ? Create(ref string v,string rv= " ")
        {
            int sl = 0;
            JB j1 = (JB)0;
            ZJ z1 = (ZJ)0;
            JB j2 = (JB)0;
            ZJ z2 = (ZJ)0;
            int jj = 0;
            if (string.IsNullOrEmpty(v))
                return null;
            // Separators left in front by an earlier Create are skipped.
            string reg = @"^[\s,]*(\d+)?(" + Notation.JB + ")(" + Notation.ZJ + @")(\|(" + Notation.JB + ")?(" + Notation.ZJ + @"))?(@(\d+))?";
            // Group 1 holds the count and groups 2 and 3 the first pair. Group 4 is the whole '|'
            // part, with 5 an optional second JB and 6 its ZJ. Group 7 is the '@' part, with 8 its
            // digits.
            if (Regex.IsMatch(v, reg))
            {
                var km = Regex.Match(v, reg);
                // The second JB defaults to the first, and the second ZJ stays 0 when there is no
                // '|' part.
                j1 = j2 = (JB)km.Groups[2].Value;
                z1 = (ZJ)float.Parse(km.Groups[3].Value);
                if (km.Groups[5].Value != "")
                    j2 = (JB)km.Groups[5].Value;
                if (km.Groups[4].Value != "")
                    z2 = (ZJ)float.Parse(km.Groups[6].Value);
                // Convert.ToInt16 throws on a count or JJ above 32767.
                if (km.Groups[1].Value != "")
                    sl = Convert.ToInt16(km.Groups[1].Value);

                if (km.Groups[7].Value != "")
                        jj = Convert.ToInt16(km.Groups[8].Value); 
                        
                // Only the first match is replaced, by rv (a space by default), so calling Create
                // again on the same string reads the next token.
                v = new Regex(reg).Replace(v, rv,1);

                return new SL_2JB_2ZJ_JJ(sl, j1, z1, j2, z2, jj);
            }
            return null;
        }
        public override string ToString()
        {
            string s = (SL > 0 ? SL.ToString() : "") + _JB1.ToString() + _ZJ1.ToString();
            // The second pair is written only when ZJ2 is nonzero, and its JB only when it differs
            // from the first, which Create undoes by defaulting j2 to j1.
            if (_ZJ2 != 0f)
            {
                s += "|";
                if (_JB1 !=  _JB2)
                    s += _JB2.ToString();
                s += _ZJ2.ToString();
    
            }
            // A spacing of 150 appends "@150". A spacing of 0 appends nothing.
            return s + (JJ > 0 ? "@" + JJ.ToString() : "");
        }
        public string RepString
        {
            get
            {
                string s = (SL > 0 ? SL.ToString() : "") + _JB1.ToString() + _ZJ1.ToString();
                if (_ZJ2 != 0f)
                {
                    s += "|";
                    if (_JB1 != _JB2)
                        s += _JB2.RepString;
                    s += _ZJ2.ToString();
                }
                return s + (JJ > 0 ? "@" + JJ.ToString() : "");
            }
        }
        public static implicit operator SL_2JB_2ZJ_JJ(string v)
        {
            return new SL_2JB_2ZJ_JJ(v);
        }
        public JB_ZJ JBZJ1
        {
            get { return new JB_ZJ(_JB1, _ZJ1); }
        }
        public JB_ZJ JBZJ2
        {
            get { return new JB_ZJ(_JB2, _ZJ2); }
        }
        public int JB1
        {
            get { return _JB1.ToByte(); }
            set { _JB1 = (JB)value; }
        }
        public int JB2
        {
            get { return _JB2.ToByte(); }
            set { _JB2 = (JB)value; }
        }
        public float ZJ1
        {
            get { return (int)_ZJ1; }
            set { _ZJ1 = (ZJ)value; }
        }
        public float ZJ2
        {
            get { return (int)_ZJ2; }
            set { _ZJ2 = (ZJ)value; }
        }
        public bool is2ZJ
        {
            get { return  ZJ2 != 0f; }
        }
        public JB_ZJ this[int i]
        {
            get
            {
                // Any index below 1, negatives included, gives the first pair, and every other
                // index gives the second.
                if(i < 1)
                       return new JB_ZJ(_JB1, _ZJ1); 
                return new JB_ZJ(_JB2, _ZJ2);
            }
        }
        public void Write(SnowFile f)
        {

            // Read must take the fields in this same order: SL, JB1, ZJ1, JB2, ZJ2, JJ.
            f.Write(BitConverter.GetBytes(SL));
            _JB1.Write(f);
            _ZJ1.Write(f);
            _JB2.Write(f);
            _ZJ2.Write(f);
            f.Write(BitConverter.GetBytes(JJ));
        }
        public static SL_2JB_2ZJ_JJ Read(SnowFile f)
        {
            var _vb = new byte[4];
            f.Read(_vb, 0, 4);
            var sl = BitConverter.ToInt32(_vb, 0);
            var j1 = f.ReadObject<JB>();
            var z1 = f.ReadObject<ZJ>();
            var j2 = f.ReadObject<JB>();
            var z2 = f.ReadObject<ZJ>();
            _vb = new byte[4];
            f.Read(_vb, 0, 4);
            var jj = BitConverter.ToInt32(_vb, 0);
            return new SL_2JB_2ZJ_JJ(sl, j1, z1, j2, z2, jj);
        }
        public SL_2JB_2ZJ SL_2JB_2ZJ
        {
            get { return new SL_2JB_2ZJ((int)SL, _JB1, _ZJ1, _JB2, _ZJ2); }
        }
        public JB_2ZJ_JJ JB_2ZJ_JJ
        {
            get { return new JB_2ZJ_JJ(_JB1, _ZJ1,_JB2,_ZJ2,(int)JJ); }
        }
    }
}
