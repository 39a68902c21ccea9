/*
 * Stores a 压筋 size as two 16-bit words: the top bit of the width word holds the Y/PY type and its
 * low 15 bits hold the width. The constructor, Type and Width mask with 0x7fff and 0x8000 so that
 * changing one part leaves the other intact. Extract parses the first bracketed size in text and
 * can remove it. ToString writes the size back in one fixed form, and Write/Read persist the raw
 * words, type bit included.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;

namespace Grand
{
	[StructLayout(LayoutKind.Sequential, Pack = 1, Size = 4)]
	public struct BeamYeSize : IFileObject
	{
		private UInt16 mWidth;

        private UInt16 mHeight;

		internal readonly static string Exp = @"\[\s*压筋(Y|PY)?\s*(\d+)\s*[*/xX]\s*(\d+)\s*\]";

		internal static Regex ExpRegex = null;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public BeamYeSize(BeamYeType t, int w, int h)
        {
            // Width is cut to 15 bits, so w = 40000 becomes 40000 & 0x7fff = 7232. Height is
            // simply truncated to 16 bits, so 70000 becomes 4464.
            this.mWidth = (UInt16)(w & 0x7fff);
            this.mHeight = (UInt16)h;
            if (t == BeamYeType.PY)
            {
                this.mWidth = (UInt16)(this.mWidth | 0x8000);
            }
        }

        public BeamYeType Type
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                if ((this.mWidth & 0x8000) > 0)
                {
                    return BeamYeType.PY;
                }
                return BeamYeType.Y;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                if (value == BeamYeType.PY)
                {
                    // Masks first and then sets the flag, so the width bits are kept.
                    this.mWidth = (UInt16)((this.mWidth & 0x7fff) | 0x8000);
                }
                else
                {
                    this.mWidth = (UInt16)(this.mWidth & 0x7fff);
                }
            }
        }

        public int Width
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return this.mWidth & 0x7fff; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // Saves the current type bit, stores the new value masked to 15 bits, and then
                // restores the bit.
                UInt16 t = (UInt16)(this.mWidth & 0x8000);
                this.mWidth = (UInt16)(value & 0x7fff);
                if (t > 0)
                {
                    this.mWidth = (UInt16)(this.mWidth | 0x8000);
                }
            }
        }

        public int Height
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return this.mHeight; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this.mHeight = (UInt16)value;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override string ToString()
        {
            // A zero width or height gives an empty string.
            if (this.Width == 0 || this.Height == 0)
            {
                return "";
            }
            if (this.Type == BeamYeType.PY)
            {
                // Always uses * as the separator, whichever of * / x X appeared in the parsed
                // text.
                return "[压筋PY" + this.Width + "*" + this.Height + "]";
            }
            return "[压筋Y" + this.Width + "*" + this.Height + "]";
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static BeamYeSize? Extract(ref string txt, bool del = false)
        {
            if (ExpRegex == null)
            {
                // Case-insensitive, so y, py and x also match.
                ExpRegex = new Regex(Exp, RegexOptions.IgnoreCase);
            }
            if (ExpRegex.IsMatch(txt))
            {
                Match m = ExpRegex.Match(txt);
                // Only a Y selects BeamYeType.Y. PY, and also a missing type letter as in
                // [压筋100*200], give PY.
                BeamYeType t = (m.Groups[1].Value.ToUpper() == "Y") ? BeamYeType.Y : BeamYeType.PY;
                // int.Parse throws on digit runs beyond int range. Values that do parse are then
                // narrowed by the constructor.
                int w = int.Parse(m.Groups[2].Value);
                int h = int.Parse(m.Groups[3].Value);
                if (del)
                {
                    // Removes only the first match.
                    txt = ExpRegex.Replace(txt, "", 1);
                }
                return new BeamYeSize(t, w, h);
            }
            return null;
        }

        #region IFileObject成员

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Write(IWriteObject f)
        {
            // The width word is written with its type bit, so Read restores both the width and the
            // type.
            f.WriteUInt16(this.mWidth);
            f.WriteUInt16(this.mHeight);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Read(IReadObject f)
        {
            this.mWidth = f.ReadUInt16();
            this.mHeight = f.ReadUInt16();
        }

        #endregion
    }
}
