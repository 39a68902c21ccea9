using System.Linq;
using Bamboo;
using WallColumn;
using Xunit;

namespace WallColumn.Tests
{
    public class RuleTests
    {
        /// <summary>Stirrups of a 3 m pier at @100/200 with 550 dense zones at both ends: 6 + 9 + 6.</summary>
        [Fact]
        public void StirrupCountSplitsDenseAndNormalZones()
        {
            var g = new GuJinData(100, 200, 0) { BY = 0, TY = 3000, LY = 3000, Jm2Y = 550, Jm1Y = 2450 };
            Assert.Equal(21, g.SL);
            Assert.Equal(6, g.gs1);
            Assert.Equal(9, g.gs2);
            Assert.Equal(6, g.gs3);
        }

        /// <summary>The same pier strengthened at @100 from 400 up to the top: the one gap left, 50 to 400, is filled at @100 only (3 ties), so 11 extra ties, not 12.</summary>
        [Fact]
        public void StrengthenedSpanToTheTopFillsTheGapOnce()
        {
            var g = new GuJinData(100, 200, 0) { BY = 0, TY = 3000, LY = 3000, Jm2Y = 550, Jm1Y = 2450 };
            g.Cal_Jiagu_SL(new System.Collections.Generic.List<double> { 400, 3000 }, 100);
            Assert.Equal(11, g.gsJG);
        }

        /// <summary>Schedule of a 600x600 column with 4C25 and C8@100/200 ties on a 3 m storey: one bar row, one tie row.</summary>
        [Fact]
        public void ScheduleRowsOfAColumn()
        {
            Floor floor = Sample.Storey();
            var d = Sample.Column();
            var t = new QuaveroT(d);
            floor.SetQuaveroT(t);
            floor.Blocks.Add(t);

            var rows = t.GetData_T(null, null);
            var bars = rows.Single(r => r.ZJ == "C25");
            Assert.Equal(4, bars.SL);
            Assert.Equal(3000, bars.L);
            var ties = rows.Single(r => r.ZJ == "C8");
            Assert.Equal(550, ties.W);
            Assert.Equal(550, ties.H);
            Assert.Equal(24, ties.SL);
        }
    }
}
