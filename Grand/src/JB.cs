using System;
using System.Text;
using System.Text.RegularExpressions;

namespace Grand
{
    /// <summary>
    /// 钢筋级别 (bar grade) 1..9. Its text is the letter A..I (ToString), its drawn form the
    /// symbol character 130..138 of the drawing font (RepString), which the text editor also takes
    /// typed as "%%130".."%%138". "Φ" reads as grade 1. 0 is no grade.
    /// </summary>
    public struct JB : IFileObject
    {
        public byte V;

        /// <summary>
        /// Pattern of a grade in text; group 1 holds it (no other capturing group).
        /// </summary>
        public static readonly string Exp = "(%%13[0-8]|[\u0082-\u008A]|[A-I]|[Φφ])";

        public static readonly JB NONE = new JB();

        static Regex CodeRegex = new Regex("%%13([0-8])|[\u0082-\u008A]");
        static Regex LetterRegex = new Regex("(?<![A-Za-z])[A-I](?=\\d)");

        public JB(byte v)
        {
            V = v;
        }

        public string RepString
        {
            get { return V == 0 ? "" : ((char)(129 + V)).ToString(); }
        }

        public override string ToString()
        {
            return V == 0 ? "" : ((char)('A' + V - 1)).ToString();
        }

        public byte ToByte()
        {
            return V;
        }

        /// <summary>
        /// toText true: the drawn symbols (characters 130..138 or "%%130".."%%138") become the
        /// grade letters the patterns read. false: a grade letter that stands before a number (and
        /// after no other letter) becomes its drawn symbol.
        /// </summary>
        public static string Replace(string txt, bool toText = true)
        {
            if (string.IsNullOrEmpty(txt)) return txt;
            if (toText)
                return CodeRegex.Replace(txt, m => ((JB)m.Value).ToString());
            return LetterRegex.Replace(txt, m => ((JB)m.Value).RepString);
        }

        public void Write(IWriteObject f)
        {
            f.WriteByte(V);
        }

        public void Read(IReadObject f)
        {
            V = (byte)f.ReadByte();
        }

        /// <summary>
        /// Text that is no grade gives 0.
        /// </summary>
        public static implicit operator JB(string txt)
        {
            JB jb = new JB();
            if (string.IsNullOrEmpty(txt)) return jb;
            txt = txt.Trim();
            if (txt.Length == 5 && txt.StartsWith("%%13") && txt[4] >= '0' && txt[4] <= '8')
                jb.V = (byte)(txt[4] - '0' + 1);
            else if (txt.Length == 1 && txt[0] >= '\u0082' && txt[0] <= '\u008A')
                jb.V = (byte)(txt[0] - 129);
            else if (txt.Length == 1 && txt[0] >= 'A' && txt[0] <= 'I')
                jb.V = (byte)(txt[0] - 'A' + 1);
            else if (txt.Length == 1 && txt[0] >= 'a' && txt[0] <= 'i')
                jb.V = (byte)(txt[0] - 'a' + 1);
            else if (txt == "Φ" || txt == "φ")
                jb.V = 1;
            return jb;
        }

        public static implicit operator JB(int v)
        {
            return new JB((byte)v);
        }

        public static explicit operator int(JB jb)
        {
            return jb.V;
        }

        public static bool operator ==(JB j1, JB j2)
        {
            return j1.V == j2.V;
        }

        public static bool operator !=(JB j1, JB j2)
        {
            return j1.V != j2.V;
        }

        public static bool operator ==(JB j1, int v)
        {
            return j1.V == v;
        }

        public static bool operator !=(JB j1, int v)
        {
            return j1.V != v;
        }

        public override bool Equals(object obj)
        {
            return obj is JB && ((JB)obj).V == V;
        }

        public override int GetHashCode()
        {
            return V;
        }
    }

    /// <summary>
    /// 钢筋直径 (bar diameter) in mm. V holds the whole millimetres; bit 0x80 adds a half (6.5 is
    /// 6 | 0x80), so diameters up to 127.5 fit.
    /// </summary>
    public struct ZJ : IFileObject
    {
        public byte V;

        /// <summary>
        /// Pattern of a diameter in text; group 1 holds it (no other capturing group).
        /// </summary>
        public static readonly string Exp = "(\\d+(?:\\.\\d+)?)";

        /// <summary>
        /// The same without a group.
        /// </summary>
        public static readonly string Exp2 = "\\d+(?:\\.\\d+)?";

        public static readonly ZJ NONE = new ZJ();

        public bool IsZero
        {
            get { return V == 0; }
        }

        public float Value
        {
            get { return (V & 0x7f) + ((V & 0x80) != 0 ? 0.5f : 0f); }
        }

        public int ToInt32()
        {
            return (int)Value;
        }

        public override string ToString()
        {
            return Value.ToString(System.Globalization.CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Share of the bar diameter a bend of the given angle (degrees) takes off the length
        /// (弯曲扣减).
        /// </summary>
        public static double Koujian(int angle)
        {
            if (angle < 25) return 0;
            if (angle < 40) return 0.35;
            if (angle < 55) return 0.5;
            if (angle < 80) return 0.85;
            if (angle < 120) return 2;
            if (angle < 160) return 2.83;
            return 4;
        }

        public void Write(IWriteObject f)
        {
            f.WriteByte(V);
        }

        public void Read(IReadObject f)
        {
            V = (byte)f.ReadByte();
        }

        /// <summary>
        /// Rounds to the nearest half millimetre; below 0 gives 0.
        /// </summary>
        public static implicit operator ZJ(float d)
        {
            ZJ zj = new ZJ();
            if (!(d > 0)) return zj;
            int h = (int)Math.Round(d * 2, MidpointRounding.AwayFromZero);
            if (h > 255) h = 255;
            zj.V = (byte)((h >> 1) | ((h & 1) << 7));
            return zj;
        }

        public static explicit operator ZJ(int d)
        {
            return (float)d;
        }

        public static explicit operator int(ZJ zj)
        {
            return zj.ToInt32();
        }

        public static explicit operator float(ZJ zj)
        {
            return zj.Value;
        }

        public static bool operator ==(ZJ z1, ZJ z2)
        {
            return z1.V == z2.V;
        }

        public static bool operator !=(ZJ z1, ZJ z2)
        {
            return z1.V != z2.V;
        }

        public static bool operator ==(ZJ z1, int v)
        {
            return z1.Value == v;
        }

        public static bool operator !=(ZJ z1, int v)
        {
            return z1.Value != v;
        }

        public static bool operator ==(ZJ z1, float v)
        {
            return z1.Value == v;
        }

        public static bool operator !=(ZJ z1, float v)
        {
            return z1.Value != v;
        }

        public static bool operator >(ZJ z1, int v)
        {
            return z1.Value > v;
        }

        public static bool operator <(ZJ z1, int v)
        {
            return z1.Value < v;
        }

        public override bool Equals(object obj)
        {
            return obj is ZJ && ((ZJ)obj).V == V;
        }

        public override int GetHashCode()
        {
            return V;
        }
    }
}
