using Grand;
using Snow;
using Xunit;

namespace Snow2.Tests
{
    public class TextTests
    {
        // Text is measured glyph by glyph through the stroke font (with no SHX file at hand, the
        // built-in glyph), so the width grows with the count and the height.
        [Fact]
        public void TextWidthFollowsGlyphCountAndHeight()
        {
            Bound3d one = new AcText("A", new Point3d(), 100).BoundingBox();
            Bound3d three = new AcText("AAA", new Point3d(), 100).BoundingBox();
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

        // A text edited in place to the plus-minus code and one digit is stored with the sign.
        [Fact]
        public void InPlaceEditTranslatesPlusMinusBeforeOneCharacter()
        {
            var d = new TestDraw();
            var text = new AcText("AB", new Point3d(0, 0, 0), 100);
            d.AddEntity(text);
            d.AddEntity(new AcLine2D(new Point2d(0, -500), new Point2d(1000, 500)));
            d.ShowAll();
            System.Drawing.Point on = d.FormPoint(new Point3d(20, 50, 0));
            d.Click(on);
            d.DoubleClick(on);
            foreach (char c in "%%P5") d.Type(c);
            d.Click(d.FormPoint(new Point3d(900, -400, 0)));
            Assert.Equal("\u00B15", text.Text);
            d.Form.Close();
        }
    }
}
