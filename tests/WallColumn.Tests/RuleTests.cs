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

        /// <summary>Without a normal-zone spacing the whole height is counted at the dense spacing.</summary>
        [Fact]
        public void StirrupCountWithOneSpacing()
        {
            var g = new GuJinData(100, 0, 0) { BY = 0, TY = 3000, LY = 3000, Jm2Y = 3000, Jm1Y = 3000 };
            Assert.Equal(30, g.SL);
        }

        /// <summary>A splice keeps its kind and lap through its text form; sleeves and butt welds have no lap.</summary>
        [Fact]
        public void SpliceTextAndLap()
        {
            Joint lap = new Joint(JointType.单焊, 350).ToString();
            Assert.Equal(JointType.单焊, lap.Type);
            Assert.Equal(350, lap.Length);
            Assert.Equal(0, new Joint(JointType.套筒, 500).Length);
            Assert.True(new Joint(JointType.对焊, 500).isC);
        }
    }
}
