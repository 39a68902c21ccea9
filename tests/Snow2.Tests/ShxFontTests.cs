using System;
using System.IO;
using System.Reflection;
using Snow;
using Xunit;

namespace Snow2.Tests
{
    public class ShxFontTests
    {
        // An SHX shapes 1.0 file: font record 0 (10 above, 2 below), then 'A' (pen down, 4 units
        // east, pen up, 2 east) and 'B' (the same, twice as long).
        static byte[] Font()
        {
            var m = new MemoryStream();
            var w = new BinaryWriter(m);
            w.Write(System.Text.Encoding.ASCII.GetBytes("AutoCAD-86 shapes 1.0\r\n\x1A"));
            w.Write((ushort)0); w.Write((ushort)66); w.Write((ushort)3);
            byte[][] shapes =
            {
                new byte[] { (byte)'t', 0, 10, 2, 0, 0 },
                new byte[] { (byte)'A', 0, 1, 0x40, 2, 0x20, 0 },
                new byte[] { (byte)'B', 0, 1, 0x80, 2, 0x40, 0 },
            };
            ushort[] codes = { 0, 65, 66 };
            for (int i = 0; i < 3; i++) { w.Write(codes[i]); w.Write((ushort)shapes[i].Length); }
            foreach (var s in shapes) w.Write(s);
            return m.ToArray();
        }

        // The font file's glyphs are read and measured in text heights: the advance follows the
        // strokes' length over the font's height, the text height and the width factor; a
        // character the font lacks has no glyph.
        [Fact]
        public void GlyphAdvanceFollowsShapeStrokes()
        {
            string path = Path.Combine(Path.GetTempPath(), "snow2test.shx");
            File.WriteAllBytes(path, Font());
            Type type = typeof(SnowDraw).Assembly.GetType("ShxFonts.ShxFont");
            object font = Activator.CreateInstance(type, BindingFlags.NonPublic | BindingFlags.Instance, null, new object[] { path }, null);
            MethodInfo getGlyph = type.GetMethod("GetGlyph", BindingFlags.NonPublic | BindingFlags.Instance);
            object a = getGlyph.Invoke(font, new object[] { 'A' });
            object b = getGlyph.Invoke(font, new object[] { 'B' });
            Assert.Null(getGlyph.Invoke(font, new object[] { 'C' }));
            MethodInfo advance = a.GetType().GetMethod("GetAdvance", BindingFlags.NonPublic | BindingFlags.Instance);
            double wa = (double)advance.Invoke(a, new object[] { 10.0, 1.0 });
            double wb = (double)advance.Invoke(b, new object[] { 10.0, 1.0 });
            // 6 units across in a font 10 units above the baseline: 0.6 of the text height.
            Assert.Equal(6, wa, 5);
            Assert.Equal(2 * wa, wb, 5);
            Assert.Equal(2 * wa, (double)advance.Invoke(a, new object[] { 20.0, 1.0 }), 5);
            Assert.Equal(0.5 * wa, (double)advance.Invoke(a, new object[] { 10.0, 0.5 }), 5);
        }

        // A big font reads its shape codes in its own code page: code B0A1 is '가' in the font named
        // for code page 949 and '啊' in the Chinese GB big font.
        [Fact]
        public void BigFontsReadCodesInTheirCodePage()
        {
            var m = new MemoryStream();
            var w = new BinaryWriter(m);
            w.Write(System.Text.Encoding.ASCII.GetBytes("AutoCAD-86 bigfont 1.0\r\n\x1A\0\0"));
            w.Write((ushort)1); w.Write((ushort)0);
            w.Write((ushort)0xB0A1); w.Write((ushort)2); w.Write((uint)39);
            w.Write(new byte[] { 0, 0 });
            Type type = typeof(SnowDraw).Assembly.GetType("ShxFonts.ShxFont");
            MethodInfo getGlyph = type.GetMethod("GetGlyph", BindingFlags.NonPublic | BindingFlags.Instance);
            foreach (var (name, c) in new[] { ("font_949.shx", '\uAC00'), ("gbcbig.shx", '\u554A') })
            {
                string path = Path.Combine(Path.GetTempPath(), name);
                File.WriteAllBytes(path, m.ToArray());
                object font = Activator.CreateInstance(type, BindingFlags.NonPublic | BindingFlags.Instance, null, new object[] { path }, null);
                Assert.True(getGlyph.Invoke(font, new object[] { c }) != null, name);
            }
        }
    }
}
