using System;
using System.Text.RegularExpressions;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;

namespace Grand
{
    [TypeConverter(typeof(JB_2ZJ_2JJ_BTEConverter))]
    public struct JB_2ZJ_2JJ_BTE
    {
        byte mJB;
        uint mValue;
        const uint l16ZJ = 0x7f, l9JJ = 0x1ff;
        const uint g18ZJ = l16ZJ << 18, g25ZJ = l16ZJ << 25, g9JJ = l9JJ << 9;
        const uint if_511 = 511, if131071 = 131071, if131072 = 131072, if262143 = 262143;
        static string JBZJ2JJ2_t = @"^\s*(?<JB>[^-*/~`_\d\s\(].*?)\s*(?<ZJ1>[-+]?\d+(\.\d+)?)(\s*,\s*(?<ZJ2>[-+]?\d+(\.\d+)?)(\s*(?<CorLR>[CLR]))?)?\s*((=>(?<JJ1>\d+)(\,(?<JJ2>\d+))?)|(@\s*$|\s*$))
                                    # (?<JB>.*?)、(?<ZJ1>[-+]?\d+(\.\d+)?)、((=>(?<JJ1>\d+(\.\d+)?)|\s*$))";
        static Regex JBZJ2JJ2_m = new Regex(JBZJ2JJ2_t, RegexOptions.IgnorePatternWhitespace);
        public JB_2ZJ_2JJ_BTE(string txt)
        { var re = Extract(ref txt);
            if (re != null) { mJB = re.Value.mJB; mValue = re.Value.mValue; return; }
            mJB = 0; mValue = 0;
        }
        public static Nullable<JB_2ZJ_2JJ_BTE> Extract(ref string v,bool del=false)
        { if (v == null) return null;
            if (string.IsNullOrEmpty(v)) return null;
            if (JBZJ2JJ2_m.IsMatch(v))
            { Match m = JBZJ2JJ2_m.Match(v);
                JB_2ZJ_2JJ_BTE re = new JB_2ZJ_2JJ_BTE();
                re.JB =(JB)m.Groups["JB"].Value;
                re.ZJ1=(ZJ) float.Parse(m.Groups["ZJ1"].Value);
                if (m.Groups["ZJ2"].Value != "") re.ZJ2=(ZJ) float.Parse(m.Groups["ZJ2"].Value);
                re.JJ1=(int) Text.Val(m.Groups["JJ1"].Value);
                re.JJ2=(int) Text.Val(m.Groups["JJ2"].Value);
                string clr = m.Groups["CorLR"].Value.ToUpper();
                if (clr != "") { ZJ zj = re.ZJ2; if (!zj.IsZero) { if (clr == "C") re.mJB = (byte)((re.mJB & 0xcf) | 0x10); else if (clr == "L") re.mJB = (byte)((re.mJB & 0xcf) | 0x20); else if (clr == "R") re.mJB = (byte)((re.mJB & 0xcf) | 0x30); } }
                if (del == true) v = JBZJ2JJ2_m.Replace(v, "", 1);
                return re;
            }
            return null;
        }
        public JB_ZJ JBZJ1 { get { return new JB_ZJ(JB, ZJ1); } }
        public JB_ZJ JBZJ2 { get { return new JB_ZJ(JB, !ZJ2.IsZero ? ZJ2 : ZJ1); } }
        public JB JB { get { return (JB)(mJB & 0xf); } set { mJB = (byte)((mJB & 0xf0) | (value.V & 0xf)); } }
        public ZJ ZJ1 { get { int v = (int)(mValue >> 18) & 0x7f; if ((mJB & 0x40) > 0) v |= 0x80; return new ZJ() { V = (byte)v }; }
            set
            { int v = value.V; int p = 0; if ((v & 0x80) > 0) p = 0x40; int mp = p;
                mJB = (byte)((mJB & (~0x40)) | mp); v &= 0x7f; v <<= 18;
                mValue = (mValue & (~g18ZJ)) | (uint)v;
            }
        }
        public ZJ ZJ2
        { get { var v = (int)(mValue >> 25) & 0x7f; if ((mJB & 0x80) > 0) v |= 0x80; return new ZJ() { V = (byte)v }; }
            set { int v = value.V; int p = 0; if ((v & 0x80) > 0) p = 0x80; int mp = p;
                mJB = (byte)((mJB & ~0x80) | mp); v &= 0x7f; v <<= 25;
                mValue = (mValue & ~g25ZJ) | (uint)v;
            }
        }
        public int JJ1 { get { var hr = (int)(mValue & if131072); if (hr == if131072) return (int)(mValue & if131071); else return (int)(mValue & if_511); }
            set { if (value < 0) value = -value; value = value & 131071; var hr = (int)(mValue & if131072); if (hr == if131072) { if (value > if_511) mValue = (mValue & ~if131071) | (uint)value; else mValue = (mValue & ~if262143) | (uint)value; } else { if (value > if_511) mValue = (mValue & ~if262143) | (uint)(value | if131072); else mValue = (mValue & ~if262143) | (uint)value; } }
        }
        public int JJ2 {
            get
            { var hr = (int)(mValue & if131072); if (hr == if131072) return 0; else return (int)((mValue >> 9) & if_511); }
            set { var hr = (int)(mValue & if131072); if (hr == if131072) return; if (value < 0) value = -value; if (value > 255) value = 255; mValue = (mValue & ~g9JJ) | ((uint)value << 9); }
        }
        public int Seat 
        { get 
            { var v = ZJ2; if (v.IsZero) return 0; 
                return (mJB & 0x30) >> 4; 
            } 
        }
        public JB_2ZJ_JJ Bottom
        {
            get
            {
                var s = this;
                if (Seat == 1 || Seat == 3) return new JB_2ZJ_JJ(s.JB, (ZJ)(Math.Max((int)ZJ1, (int)ZJ2)), JJ1);
                else if (Seat == 2) return new JB_2ZJ_JJ(s.JB, (ZJ)(Math.Min((int)ZJ1, (int)ZJ2)), JJ1);
                return new JB_2ZJ_JJ(s.JB, ZJ1, ZJ2, JJ1);
            }
        }
        public JB_2ZJ_JJ Middle
        {
            get
            {
                var s = this;
                if (Seat > 0) return new JB_2ZJ_JJ(s.JB, (ZJ)(Math.Min((int)ZJ1, (int)ZJ2)), JJ2 == 0? JJ1:JJ2);
                return new JB_2ZJ_JJ(s.JB, ZJ1, ZJ2, JJ2 == 0? JJ1:JJ2);                
            }
        }
        public JB_2ZJ_JJ Top
        {
            get
            {
                var s = this;
                if (Seat == 2 || Seat == 3) return new JB_2ZJ_JJ(s.JB, (ZJ)(Math.Max((int)ZJ1, (int)ZJ2)), JJ1);
                else if (Seat == 1) return new JB_2ZJ_JJ(s.JB, (ZJ)(Math.Min((int)ZJ1, (int)ZJ2)), JJ1);
                return new JB_2ZJ_JJ(s.JB, ZJ1, ZJ2, JJ1);
            }
        }
        public override string ToString()
        { string re = JBZJString(true); if (re == "") return ""; re +=JJString();
            switch (Seat) { default: break; case 1: re += "C"; break; case 2: re += "L"; break; case 3: re += "R"; break; }
            return re;
        }
        public string JBZJString(bool isABC)
        { var jb = JB; var zj1 = ZJ1; var zj2 = ZJ2;
          if (zj1.IsZero) return "";
          string re = (!isABC? jb.RepString : jb.ToString() )+zj1;
          if (!zj2.IsZero) re += "," + zj2;
          return re;
        }
        public string RepString
        {get {
                var jb = JB; var zj1 = ZJ1; var zj2 = ZJ2;
                if (zj1.IsZero) return "";
                string re = jb.RepString + zj1;
                if (!zj2.IsZero) re += "," + zj2;
                re += JJString(); ;
                switch (Seat)
                {
                    default: break; case 1: re += "C"; break; case 2: re += "L"; break; case 3: re += "R"; break;
                }
                return re;
            } 
        }
        public string JJString()
        { var jj1 = JJ1; var jj2 = JJ2; if (jj1 == 0) return "";
            if (jj2 > 0) return "=>" + jj1 + "," + jj2;
            return "=>" + jj1;
        }
        public byte[] GetBytes()
        { var re = new byte[5];
            re[0] = mJB;var bs = BitConverter.GetBytes(mValue); Array.Copy(bs, 0, re, 1, bs.Length);
            return re;
        }
        public JB_2ZJ_2JJ_BTE(byte[] bs) { mJB = bs[0]; mValue = BitConverter.ToUInt32(bs, 1);}

        public static implicit operator JB_2ZJ_2JJ_BTE (string v){ var re = Extract(ref v); if (re != null) return re.Value; return new JB_2ZJ_2JJ_BTE();}
        public static implicit operator JB_2ZJ_2JJ_BTE(JB_2ZJ_2JJ v) 
        { return new JB_2ZJ_2JJ_BTE(v.ToString()); }
        public static implicit operator JB_2ZJ_2JJ (JB_2ZJ_2JJ_BTE v)
        { return new JB_2ZJ_2JJ(v.ToString()); }
        public static bool operator ==(JB_2ZJ_2JJ_BTE j1, JB_2ZJ_2JJ_BTE j2)
        { if (j1.mJB == j2.mJB) { return j1.mValue == j2.mValue;} return false; }
        public static bool operator !=(JB_2ZJ_2JJ_BTE j1, JB_2ZJ_2JJ_BTE j2)
        { if (j1.mJB == j2.mJB) { return j1.mValue != j2.mValue; } return true; }
        public override bool Equals(Object obj) { if (obj is JB_2ZJ_2JJ_BTE) { return (JB_2ZJ_2JJ_BTE)obj == this; } return false;}
    }
    public class JB_2ZJ_2JJ_BTEConverter : TypeConverter
    { public override object ConvertFrom(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value)
        {
            if (value is string) { var v = value as string;var del=JB_2ZJ_2JJ_BTE.Extract(ref v); if (del ==null) return new JB_2ZJ_2JJ_BTE(); return del.Value; }
            return new JB_2ZJ_2JJ_BTE();
        }
    }
}
