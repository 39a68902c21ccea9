using App.StrokeFonts;
using ShxFonts;

namespace Rain
{
    /// <summary>
    /// The stroke font every text is drawn and measured with: the SHX font, then the big font for
    /// the characters it lacks, then the built-in '?' glyph.
    /// </summary>
    internal class TextStyle
    {
        internal static readonly TextStyle Default = new TextStyle("txt.shx", "hztxt.shx");

        private readonly ShxFont font;
        private readonly ShxFont bigFont;

        internal TextStyle(string fontName, string bigFontName)
        {
            font = ShxFont.Default ?? (ShxFont.Default = ShxFont.Load(fontName));
            bigFont = ShxFont.Fallback ?? (ShxFont.Fallback = ShxFont.Load(bigFontName));
        }

        internal StrokeGlyph GetGlyph(char c)
        {
            return font?.GetGlyph(c) ?? bigFont?.GetGlyph(c) ?? StrokeGlyph.Default;
        }
    }
}
