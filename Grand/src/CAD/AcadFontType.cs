/*
 * Immutable-by-convention value holding a typeface name with bold and italic flags, used as the
 * argument and result of text style font reads and writes.
 */
using System.Runtime.CompilerServices;

namespace Grand.CAD
{
    public struct AcadFontType
    {
        public string Typeface;
        public bool Bold;
        public bool Italic;
        /// <summary>
        /// The one-argument form leaves both style flags false, giving a plain regular font.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public AcadFontType(string nTypeface)
        {
            this.Typeface = nTypeface;
            this.Bold = false;
            this.Italic = false;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public AcadFontType(string nTypeface, bool nBold, bool nItalic)
        {
            this.Typeface = nTypeface;
            this.Bold = nBold;
            this.Italic = nItalic;
        }


    }
}
