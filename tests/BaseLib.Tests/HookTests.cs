using BaseLib;
using Xunit;

namespace BaseLib.Tests
{
    /// <summary>
    /// 弯钩: the shapes are rebuilt from the strings callers and settings hold, their lengths take
    /// off the bend deduction, and text edits change or replace the shape.
    /// </summary>
    public class HookTests
    {
        [Fact]
        public void NewEndReadsCallerTagsAndEveryShapesOwnString()
        {
            Assert.IsType<SteelEnd_2>(SteelEnd.NewEnd("2,1,45,700,0,200,0"));
            Assert.IsType<SteelEnd_1>(SteelEnd.NewEnd("1,0,90,700,0"));
            foreach (SteelEnd e in new SteelEnd[] { new SteelEnd_1(200), new SteelEnd_2(500, 200), new SteelEnd_3(), new SteelEnd_4(), new SteelEnd_6(), new SteelEnd_9() })
            {
                SteelEnd n = SteelEnd.NewEnd(e.GetString());
                Assert.True(SteelEnd.Identical(e, n), e.GetString());
                Assert.Equal(e.GetString(), n.GetString());
            }
        }

        [Fact]
        public void LengthTakesOffTheBendDeduction()
        {
            Assert.Equal(160, new SteelEnd_1(200, 90).Length(20));
            Assert.Equal(880, SteelEnd.NewEnd("2,0,45,700,0,200,0").Length(20));
            int l1 = 0, l2 = 0;
            new SteelEnd_1(50, 90).Length(20, ref l1, ref l2);
            Assert.Equal(new SteelEnd_1(50, 90).Length(20), l1);
        }

        [Fact]
        public void TextEditsSetLengthAddALegOrRemove()
        {
            SteelEnd e = new SteelEnd_1(200).ReceiveInput("300", 0);
            Assert.Equal(300, e.Length(0));
            SteelEnd z = e.ReceiveInput("300 150", 0);
            Assert.IsType<SteelEnd_2>(z);
            Assert.Equal(450, z.Length(0));
            Assert.Null(e.ReceiveInput("0", 0));
        }

        // 弯头 panel: a length set by its caller for a two-leg type, one number or none, is filled out as typed text is.
        [Fact]
        public void EndControlLengthSetForATwoLegTypeKeepsBothLegs()
        {
            BaseUnit.EndControl c = new BaseUnit.EndControl();
            c.Items.AddRange(new object[] { "0", "1", "2" });
            c.SelectedIndex = 2;
            c.Lenght = "300";
            Assert.Equal("300,200", c.Lenght);
            Assert.IsType<SteelEnd_2>(c.GetEnd());
            c.Lenght = "";
            Assert.Equal("200,200", c.Lenght);
            Assert.IsType<SteelEnd_2>(c.GetEnd());
        }
    }
}
