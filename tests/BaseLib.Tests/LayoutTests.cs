/*
 * Checks the layout helpers against worked numbers: bar counts from a length and a spacing,
 * lengths read from text or rounded, a long bar cut into stock lengths with lap splices, a set of
 * bars between two edge lines, a save and load round trip, and a region traced among grid lines.
 * Each test builds its own objects, so none depends on another's state.
 */
using System.Collections.Generic;
using BaseLib;
using Grand;
using Xunit;

namespace BaseLib.Tests
{
    /// <summary>
    /// 布筋: counts from spacings, typed lengths, and a long bar split into stock lengths with lap
    /// splices.
    /// </summary>
    public class LayoutTests
    {
        [Fact]
        public void CountFromSpacingAddsABarForAThirdOfASpacing()
        {
            // 3000 at 200 is 15 spaces, so 16 bars. 3050 leaves 50 over, under a third of 200, so
            // it stays 16. 3100 leaves 100, over a third, so it gives 17. A zero length gives no
            // bars, not one.
            Assert.Equal(16, UtilityB.GetSL(3000, 200));
            Assert.Equal(16, UtilityB.GetSL(3050, 200));
            Assert.Equal(17, UtilityB.GetSL(3100, 200));
            Assert.Equal(0, UtilityB.GetSL(0, 200));
        }

        [Fact]
        public void TypedLengthsReadWithOrWithoutUnit()
        {
            string a = "3000", b = "2.5m";
            // A bare number is taken as it is, while a trailing m reads as metres, so 2.5m gives
            // 2500.
            Assert.Equal(3000, UtilityB.GetLen_2(ref a));
            Assert.Equal(2500, UtilityB.GetLen_2(ref b));
            // GetLen_1 rounds to tens: 1234.6 goes down to 1230 and 1235 goes up to 1240.
            Assert.Equal(1230, UtilityB.GetLen_1(1234.6));
            Assert.Equal(1240, UtilityB.GetLen_1(1235));
        }

        [Fact]
        public void LongBarIsSplicedAtStockLengths()
        {
            SteelLine l = new SteelLine(new SL_2JB_2ZJ("1C20"), new Point2d(0, 0), new Point2d(20000, 0));
            l.YuanCai = 9000;
            l.JeTouJiShuan(JointType.Daje, "500");
            Assert.Equal(2, l.JeTouCount);
            // Each splice is measured from the one before it: 9000 less half the 500 lap gives
            // 8750, then 9000 less a full lap gives 8500.
            Assert.Equal(8750, l.GetJeTou(0).X);
            Assert.Equal(8500, l.GetJeTou(1).X);

            List<object> rows = new List<object>();
            l.GetLiaoBiao(rows);
            JianTu j = (JianTu)rows[0];
            // The last piece is 20000 plus two 500 laps less two 9000 pieces, which is 3000.
            Assert.Equal(new[] { "9000", "9000", "3000" }, j.LEN);
            Assert.Equal(new[] { 500, 500 }, j.JSLEN);
        }

        [Fact]
        public void TaperedSetCountsBarsAndListsFirstAndLastLength()
        {
            SpecialLine s = new SpecialLine("C12@200", new Line2d(new Point2d(0, 0), new Vector2d(0, 1)),
                new Line2d(new Point2d(3000, 0), new Vector2d(1, 1)), new Point2d(1000, 0), new Point2d(1000, 1000));
            List<object> rows = new List<object>();
            s.GetLiaoBiao(rows);
            JianTu j = (JianTu)rows[0];
            // The picked 1000 at 200 spacing is 5 spaces, so 6 bars. At y 0 a bar spans x 0 to
            // 3000, and at y 1000 the 45° line lies at x 4000, which gives 3000|4000.
            Assert.Equal(6, j.SL);
            Assert.Equal(new[] { "3000|4000" }, j.LEN);
        }

        [Fact]
        public void SavedBarLoadsBackWithSplicesAndHooks()
        {
            SteelLine l = new SteelLine(new SL_2JB_2ZJ("1C20"), new Point2d(0, 0), new Point2d(20000, 0));
            l.YuanCai = 9000;
            l.LEnd = SteelEnd.NewEnd("2,1,45,700,0,200,0");
            l.REnd = new SteelEnd_6();
            l.JeTouJiShuan(JointType.Daje, "500");
            Snow.SnowFile f = new Snow.SnowFile();
            l.WriteFiele(f);
            // This rewinds the file so ReadFiele starts at the first byte WriteFiele wrote.
            f.Position = 0;
            SteelLine r = (SteelLine)UtilityB.Newobject("BaseLib.SteelLine");
            r.ReadFiele(f);

            List<object> a = new List<object>(), b = new List<object>();
            l.GetLiaoBiao(a);
            r.GetLiaoBiao(b);
            // The schedule rows are compared rather than fields, so the splices, the hook and the
            // lengths must all come back.
            Assert.Equal(((JianTu)a[0]).Data(true), ((JianTu)b[0]).Data(true));
            Assert.IsType<SteelEnd_6>(r.REnd);
        }

        // Grid lines drawn left to right and bottom to top, running past the corners of the cell
        // round (5,5); the next grid line up (y=12) bounds the cell above, not the cell itself.
        [Fact]
        public void RegionTracedRoundAPointStopsAtTheNearestGridLines()
        {
            var lines = new List<SegmentLine2d> { new SegmentLine2d(0, -5, 0, 15), new SegmentLine2d(10, -5, 10, 15),
                new SegmentLine2d(-5, 0, 15, 0), new SegmentLine2d(-5, 10, 15, 10), new SegmentLine2d(-5, 12, 15, 12) };
            Point2d[] pts = new BaseUnit.Reg.FindRegion(new Point2d(5, 5), lines).GetPoints();
            Assert.Equal(new[] { "10,5", "10,10", "0,10", "0,0" }, System.Array.ConvertAll(pts, p => p.X + "," + p.Y));
        }
    }
}
