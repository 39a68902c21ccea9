using System.IO;
using Grand;
using Snow;
using Xunit;

namespace Snow2.Tests
{
    public class TextAndExportTests
    {
        // Text is measured glyph by glyph through the stroke font; with no SHX file at hand every
        // character takes the built-in glyph, so the width grows with the count and the height.
        [Fact]
        public void TextWidthFollowsGlyphCountAndHeight()
        {
            Bound3d one = new AcText("A", new Point3d(), 100).BoundingBox();
            Bound3d three = new AcText("ABC", new Point3d(), 100).BoundingBox();
            Bound3d big = new AcText("A", new Point3d(), 200).BoundingBox();
            double w1 = one.RTPoint.X - one.LBPoint.X;
            Assert.True(w1 > 0);
            Assert.Equal(3 * w1, three.RTPoint.X - three.LBPoint.X, 6);
            Assert.Equal(2 * w1, big.RTPoint.X - big.LBPoint.X, 6);
        }

        // Exploding a two-line text gives one single-line text per line, the first line on top.
        [Fact]
        public void ExplodeSplitsMultiLineText()
        {
            var parts = new AcMText("AB\nCD", new Point3d(0, 0, 0), 100).Explode();
            Assert.Equal(2, parts.Count);
            var first = Assert.IsType<DbText>(parts[0]);
            var second = Assert.IsType<DbText>(parts[1]);
            Assert.Equal("CD", first.Text);
            Assert.Equal("AB", second.Text);
            Assert.True(second.Point.Y > first.Point.Y);
        }

        // The DWG export writes each drawn entity into the model with its points and sizes.
        [Fact]
        public void DwgExportWritesLineAndCircle()
        {
            string path = Path.Combine(Path.GetTempPath(), "snow2_export.dwg");
            File.Delete(path);
            Geometry g = Geometry.Get_DWG_Geometry();
            Geometry.Draw_DWG_Entity(g, new AcLine2D(new Point2d(0, 0), new Point2d(100, 50)));
            Geometry.Draw_DWG_Entity(g, new AcCircle2D(new Point2d(10, 20), 40));
            Geometry.Save_DWG_Geometry(g, path);
            string[] lines = File.ReadAllLines(path);
            int line = System.Array.IndexOf(lines, "LINE");
            int circle = System.Array.IndexOf(lines, "CIRCLE");
            Assert.True(line > 0 && circle > 0);
            string text = string.Join("|", lines);
            Assert.Contains("11|100|", text);
            Assert.Contains("40|40|", text);
        }
    }
}
