using System.Collections.Generic;
using BaseLib;
using Grand;
using Xunit;

namespace BaseLib.Tests
{
    /// <summary>
    /// 料表: the row a bar gives, and equal bars (also drawn the other way) merged into one row.
    /// </summary>
    public class CuttingListTests
    {
        /// <summary>
        /// Builds a 3C12 bar numbered A1 with the given hooks and returns the first row that
        /// GetLiaoBiao adds. The test relies on that first row being a JianTu.
        /// </summary>
        static JianTu Row(Point2d sp, Point2d ep, SteelEnd l, SteelEnd r)
        {
            SteelLine s = new SteelLine(new SL_2JB_2ZJ("3C12"), sp, ep);
            s.NumString = "A1";
            s.LEnd = l;
            s.REnd = r;
            List<object> rows = new List<object>();
            s.GetLiaoBiao(rows);
            return (JianTu)rows[0];
        }

        [Fact]
        public void BarGivesMarkHooksLengthsGradeAndCount()
        {
            JianTu j = Row(new Point2d(0, 0), new Point2d(6000, 0), new SteelEnd_1(200), new SteelEnd_1(150));
            string[] row = (string[])j.Data(true);
            // The length field joins the left hook, the straight run and the right hook with ';'
            // (200;6000;150). The count 3 comes from the "3C12" spec.
            Assert.Equal(new[] { "A1", "0101", "200;6000;150", "C12", "3", "", "" }, row);
            // With false, the first field (the mark) comes back empty.
            Assert.Equal("", ((string[])j.Data(false))[0]);
        }

        [Fact]
        public void ScheduleFindsEntitiesThatSendTheirOwnRows()
        {
            Assert.NotNull(OutLiaoBiaoTool.FindAction(new BaseUnit.GuJinRoad()));
            // A plain bar gives no action, so its rows are not sent by the entity itself.
            Assert.Null(OutLiaoBiaoTool.FindAction(new SteelLine()));
        }

        [Fact]
        public void EqualBarsMergeAlsoWhenDrawnBackwards()
        {
            JianTu a = Row(new Point2d(0, 0), new Point2d(6000, 0), new SteelEnd_1(200), new SteelEnd_1(150));
            // b runs from 6000 back to 0 with its hooks swapped and still counts as equal. c
            // differs only in its length (5000), so it does not.
            JianTu b = Row(new Point2d(6000, 500), new Point2d(0, 500), new SteelEnd_1(150), new SteelEnd_1(200));
            JianTu c = Row(new Point2d(0, 0), new Point2d(5000, 0), new SteelEnd_1(200), new SteelEnd_1(150));
            Assert.True(a.isTong(b));
            Assert.False(a.isTong(c));

            List<object> m = JianTu.MergeJianTu(new List<object> { a, b, c });
            Assert.Equal(2, m.Count);
            // a and b merge into one row with 3 + 3 = 6 bars, and c stays its own row.
            Assert.Equal(6, ((JianTu)m[0]).SL);

            // Plain string rows merge too. Their counts are added as text at index 4, so 4 + 5
            // gives "9".
            List<object> rows = JianTu.MergeJianTu(new List<object> {
                new[] { "", "10000", "3000", "C10", "4", "底筋@150", "" },
                new[] { "", "10000", "3000", "C10", "5", "底筋@150", "" } });
            Assert.Single(rows);
            Assert.Equal("9", ((string[])rows[0])[4]);
        }

        // Tapering (count-tied) bars keep their count; merging equal sets counts the sets, as WriteList does.
        [Fact]
        public void EqualTaperingBarsMergeIntoASetCount()
        {
            JianTu a = Row(new Point2d(0, 0), new Point2d(6000, 0), new SteelEnd_1(200), new SteelEnd_1(150));
            JianTu b = Row(new Point2d(0, 500), new Point2d(6000, 500), new SteelEnd_1(200), new SteelEnd_1(150));
            a.isSuoCi = b.isSuoCi = true;

            JianTu m = (JianTu)Assert.Single(JianTu.MergeJianTu(new List<object> { a, b }));
            // Each tapering set keeps its bar count 3, and the two equal sets show as "(2".
            Assert.Equal("3(2", ((string[])m.Data(true))[4]);
        }
    }
}
