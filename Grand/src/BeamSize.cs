/*
 * Holds a beam width with one or two heights, parses them from text such as 30x60 or 30x60/50,
 * formats them back and stores them as three 16-bit words. Extract and the constructors keep the
 * smaller height first and a zero second height for a single height. The implicit string
 * conversion and BeamSizeConverter both go through Extract, and Write and Read share one field
 * order.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Drawing.Design;
using System.Globalization;
using System.Text.RegularExpressions;
using System.Runtime.CompilerServices;

namespace Grand
{
    [TypeConverter(typeof(BeamSizeConverter))]
    public struct BeamSize : IFileObject
    {
        private ushort mWidth;
        private ushort mHeight1;
        /// <summary>
        /// Zero means a single height; otherwise it is expected to be the larger height.
        /// </summary>
        private ushort mHeight2;

        /// <summary>
        /// Each number has two or three digits and the slash is optional, so 30x6050 backtracks to
        /// width 30 with heights 60 and 50.
        /// </summary>
        internal static readonly string Exp = @"(?<s1>(?:[0-9]{2,3}))x(?<s2>(?:[0-9]{2,3}))((?:/)?(?<s3>(?:[0-9]{2,3})))?";
        public static readonly string Exp2 = Exp + @"\s*x\s*(?<s1>(?:[0-9]{2,3}))x(?<s2>(?:[0-9]{2,3}))((?:/)?(?<s3>(?:[0-9]{2,3})))?";

        public int MaxHeight
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return Math.Max(mHeight1, mHeight2); }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public BeamSize(int w, int h)
        {
            // Casts keep the low 16 bits, so values above 65535 wrap in the default unchecked
            // context.
            mWidth = (ushort)w;
            mHeight1 = (ushort)h;
            mHeight2 = 0;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public BeamSize(int w, int h1, int h2)
        {
            mWidth = (ushort)w;
            // Heights are sorted. Example: (30, 60, 50) stores 50 and 60, and (30, 0, 60) first
            // gets 0 and 60, then copies 60 down and clears the second, giving 30x60.
            mHeight1 = (ushort)Math.Min(h1, h2);
            mHeight2 = (ushort)(Math.Max(h1, h2));
            if (mHeight1 == 0) mHeight1 = mHeight2;
            if (mHeight1 == mHeight2) mHeight2 = 0;
        }

        internal static Regex ExpRegex = null;
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static BeamSize? Extract(ref string txt, bool del = false)
        {
            // Built only on the first call and then reused.
            if (ExpRegex == null) ExpRegex = new Regex(Exp);
            if (ExpRegex.IsMatch(txt))
            {
                var m = ExpRegex.Match(txt);
                // Group numbers count only the unnamed group first, then the named groups s1, s2,
                // s3 in order. That makes 2 the width, 3 the first height and 4 the optional
                // second height.
                var w = int.Parse(m.Groups[2].Value);
                var h1 = int.Parse(m.Groups[3].Value);
                // A missing third number gives 0, which the constructor keeps as a single height.
                var h2 = (m.Groups[4].Value == "") ? 0 : int.Parse(m.Groups[4].Value);
                if (del) txt = ExpRegex.Replace(txt, "", 1);
                return new BeamSize(w, h1, h2);
            }
            return null;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static implicit operator BeamSize(string v)
        {
            string s = v;
            var x = Extract(ref s);
            if (x != null) return x.Value;
            return new BeamSize();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override string ToString()
        {
            // Width or first height of zero, as in a default struct, gives empty text.
            if (mWidth == 0 || mHeight1 == 0) return "";
            return mHeight2 == 0
                ? mWidth + "x" + mHeight1
                : mWidth + "x" + mHeight1 + "/" + mHeight2;
        }

        public int Width
        { 
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return mWidth; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { mWidth = (ushort)value; } 
        }

        public int Height1
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return mHeight1; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { mHeight1 = (ushort)value; if (mHeight1 == 0 || mHeight1 == mHeight2) mHeight2 = 0; } 
        }

        public int Height2 
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return mHeight2; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { mHeight2 = (ushort)value; if (mHeight1 == mHeight2) mHeight2 = 0; } 
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Write(IWriteObject f)
        {
            // Read must take the three words in this same order.
            f.WriteUInt16(mWidth);
            f.WriteUInt16(mHeight1);
            f.WriteUInt16(mHeight2);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Read(IReadObject f)
        {
            mWidth = f.ReadUInt16();
            mHeight1 = f.ReadUInt16();
            mHeight2 = f.ReadUInt16();
        }
    }

    public class BeamSizeConverter : TypeConverter
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public BeamSizeConverter() : base() { }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override object ConvertFrom(ITypeDescriptorContext context,
           CultureInfo culture, object value)
        {
            if (value != null && value is string)
            {
                var v = (string)value;
                var q = BeamSize.Extract(ref v);
                if (q != null) return q.Value;
            }
            // Null, a non-string value or unmatched text gives a default BeamSize, which formats
            // as empty text.
            return new BeamSize();
        }
    }
}
