using System;
using System.Globalization;

namespace Cherry
{
    /// <summary>
    /// RGB 颜色（OpenGL glColor3ub 的三个字节）
    /// </summary>
    public struct Color3ub
    {
        public byte R, G, B;
        public Color3ub(byte r, byte g, byte b) { R = r; G = g; B = b; }
        /// <summary>
        /// In an unchecked context the cast keeps only the low byte: 300 becomes 44 and -1 becomes
        /// 255.
        /// </summary>
        public Color3ub(int r, int g, int b) { R = (byte)r; G = (byte)g; B = (byte)b; }
        /// <summary>由 "r,g,b" 文本构造</summary>
        public Color3ub(string s)
        {
            // Blank text, or fewer than three parts, leaves the colour white; parts after the
            // third are ignored.
            R = G = B = 255;
            if (string.IsNullOrWhiteSpace(s)) return;
            string[] v = s.Split(',');
            if (v.Length < 3) return;
            // byte.Parse throws on values above 255 or on non-numeric parts.
            R = byte.Parse(v[0].Trim()); G = byte.Parse(v[1].Trim()); B = byte.Parse(v[2].Trim());
        }
        /// <summary>由 AutoCAD 颜色号构造（1 红 2 黄 3 绿 4 青 5 蓝 6 洋红 7 白，其余灰）</summary>
        public Color3ub(int aci) : this(aci == 1 ? "255,0,0" : aci == 2 ? "255,255,0" : aci == 3 ? "0,255,0" : aci == 4 ? "0,255,255" : aci == 5 ? "0,0,255" : aci == 6 ? "255,0,255" : aci == 7 ? "255,255,255" : "128,128,128") { }
        public static implicit operator Color3ub(string s) { return new Color3ub(s); }
        public System.Drawing.Color ToColor() { return System.Drawing.Color.FromArgb(R, G, B); }
        /// <summary>
        /// The byte fields of System.Drawing.Color select the byte overload, so no truncation
        /// happens.
        /// </summary>
        static Color3ub N(System.Drawing.Color c) { return new Color3ub(c.R, c.G, c.B); }
        public static bool operator ==(Color3ub a, Color3ub b) { return a.R == b.R && a.G == b.G && a.B == b.B; }
        public static bool operator !=(Color3ub a, Color3ub b) { return !(a == b); }
        public override bool Equals(object o) { return o is Color3ub && (Color3ub)o == this; }
        /// <summary>
        /// Packs the three bytes into 24 bits, so different colours never share a hash.
        /// </summary>
        public override int GetHashCode() { return R << 16 | G << 8 | B; }
        public override string ToString() { return R + "," + G + "," + B; }

        /// <summary>
        /// Each call builds a new value from the System.Drawing colour; Green is 0,128,0, while
        /// Lime is 0,255,0.
        /// </summary>
        public static Color3ub Red { get { return N(System.Drawing.Color.Red); } }
        public static Color3ub White { get { return N(System.Drawing.Color.White); } }
        public static Color3ub Lime { get { return N(System.Drawing.Color.Lime); } }
        public static Color3ub Green { get { return N(System.Drawing.Color.Green); } }
        public static Color3ub Yellow { get { return N(System.Drawing.Color.Yellow); } }
        public static Color3ub Cyan { get { return N(System.Drawing.Color.Cyan); } }
        public static Color3ub Orchid { get { return N(System.Drawing.Color.Orchid); } }
        public static Color3ub DimGray { get { return N(System.Drawing.Color.DimGray); } }
        public static Color3ub Black { get { return N(System.Drawing.Color.Black); } }
        public static Color3ub SlateGray { get { return N(System.Drawing.Color.SlateGray); } }
        public static Color3ub Orange { get { return N(System.Drawing.Color.Orange); } }
        public static Color3ub Blue { get { return N(System.Drawing.Color.Blue); } }
        public static Color3ub Wheat { get { return N(System.Drawing.Color.Wheat); } }
        public static Color3ub Gray { get { return N(System.Drawing.Color.Gray); } }
        public static Color3ub Gold { get { return N(System.Drawing.Color.Gold); } }
        public static Color3ub Silver { get { return N(System.Drawing.Color.Silver); } }
        public static Color3ub Pink { get { return N(System.Drawing.Color.Pink); } }
        public static Color3ub Magenta { get { return N(System.Drawing.Color.Magenta); } }
        public static Color3ub DarkGray { get { return N(System.Drawing.Color.DarkGray); } }
        public static Color3ub LimeGreen { get { return N(System.Drawing.Color.LimeGreen); } }
        public static Color3ub LightPink { get { return N(System.Drawing.Color.LightPink); } }
        public static Color3ub HotPink { get { return N(System.Drawing.Color.HotPink); } }
        public static Color3ub GreenYellow { get { return N(System.Drawing.Color.GreenYellow); } }
        public static Color3ub Goldenrod { get { return N(System.Drawing.Color.Goldenrod); } }
        public static Color3ub DodgerBlue { get { return N(System.Drawing.Color.DodgerBlue); } }
        public static Color3ub Chocolate { get { return N(System.Drawing.Color.Chocolate); } }
    }
}
