/*
 * Checks that the spec value types read and print the code texts and take a code out of running
 * text. It also checks that two bar entities apply typed edits to their spec, number and remark.
 */
using BaseLib;
using Xunit;

namespace BaseLib.Tests
{
    /// <summary>
    /// 钢筋标注: the value types read the texts the settings hold and read back what they print.
    /// </summary>
    public class NotationTests
    {
        [Fact]
        public void SpacingSpecsReadAndPrint()
        {
            // The string converts implicitly, and the grade letter C reads as 3 here and D as 4
            // below.
            JB_2ZJ_JJ a = "C20@200";
            Assert.Equal(3, a.JB1);
            Assert.Equal(20f, a.ZJ1);
            Assert.Equal(200u, a.JJ);
            Assert.Equal("C20@200", a.ToString());

            // A bracketed second letter and diameter fill JB2 and ZJ2, and printing keeps the
            // brackets.
            JB_2ZJ_JJ b = "C12(D14)@150";
            Assert.Equal(4, b.JB2);
            Assert.Equal(14f, b.ZJ2);
            Assert.Equal("C12(D14)@150", b.ToString());

            JB_ZJ_JJ c = "C10@150";
            Assert.Equal("C10@150", c.ToString());
            Assert.Equal(150u, c.JJ);
        }

        [Fact]
        public void CountedSpecsReadAndPrint()
        {
            SL_JB_ZJ_JJ a = new SL_JB_ZJ_JJ("6C18@150");
            Assert.Equal(6u, a.SL);
            Assert.Equal(18f, a.ZJ);
            Assert.Equal("6C18@150", a.ToString());

            SL_2JB_2ZJ_JJ b = new SL_2JB_2ZJ_JJ("4C18|20@200");
            Assert.Equal("4C18|20@200", b.ToString());

            // Square brackets hold the second diameter, as | does in the spec above.
            SL_2JB_2ZJ c = new SL_2JB_2ZJ("5C12[14]");
            Assert.Equal(5, c.SL);
            Assert.Equal(12f, (float)c.ZJ1);
            Assert.Equal(14f, (float)c.ZJ2);
            Assert.Equal("5C12[14]", c.ToString());
        }

        [Fact]
        public void BarLabelEditSetsNumberSpecAndRemark()
        {
            SteelLine l = new SteelLine(new SL_2JB_2ZJ("1C20"), new Grand.Point2d(0, 0), new Grand.Point2d(3000, 0));
            // The code 5C14 is taken out of the text. The text before it becomes the number with ^
            // added, and the text after it becomes the remark.
            Assert.True(l.ReceiveInput("A1 5C14板底", new System.Tuple<int, int, object>(1, 1, l)));
            Assert.Equal("5C14", l.JBZJ.ToString());
            Assert.Equal("A1^", l.NumString);
            Assert.Equal("板底", l.BZstring);
        }

        [Fact]
        public void PolylineBarTextEditSetsSpecAndRemark()
        {
            MultiLines m = new MultiLines();
            Assert.True(m.ReceiveInput("5C12,板底", Snow.Grip.COM));
            Assert.Equal("板底", m.BeiZhu);
            // The same text again returns false, as nothing changes, while a new diameter returns
            // true.
            Assert.False(m.ReceiveInput("5C12,板底", Snow.Grip.COM));
            Assert.True(m.ReceiveInput("5C14,板底", Snow.Grip.COM));
            Assert.True(m.ReceiveInput("L1", Snow.Grip.NB));
            Assert.Equal("L1", m.BianHao);
        }

        [Fact]
        public void PolylineBarEndTypesReadBackByName()
        {
            MultiLines m = new MultiLines();
            m.L_End = "135度钩加长";
            m.R_End = "135度钩";
            Assert.Equal("135度钩加长", m.L_End);
            Assert.Equal("135度钩", m.R_End);
        }

        [Fact]
        public void ExtractTakesTheCodeOutOfTheText()
        {
            string t = "A1 5C12备注";
            // Create cuts out the code and the space before it, and puts the given separator in
            // their place.
            SL_2JB_2ZJ? s = SL_2JB_2ZJ.Create(ref t, "#");
            Assert.Equal(5, s.Value.SL);
            Assert.Equal("A1#备注", t);

            string u = "C12@200C10@150";
            // Each Extract takes the first code and shortens the text, so repeated calls walk
            // through codes written back to back, and the next call gives null once none is left.
            JB_2ZJ_JJ? x = JB_2ZJ_JJ.Extract(ref u, true);
            JB_2ZJ_JJ? y = JB_2ZJ_JJ.Extract(ref u, true);
            Assert.Equal("C12@200", x.ToString());
            Assert.Equal("C10@150", y.ToString());

            Assert.Null(JB_2ZJ_JJ.Extract(ref u, true));

            string w = "C12@200,2C10@150";
            // A code without a count prints without one, and the comma after it is consumed, so
            // the next Create starts at 2C10@150.
            Assert.Equal("C12@200", SL_2JB_2ZJ_JJ.Create(ref w, " ").ToString());
            Assert.Equal("2C10@150", SL_2JB_2ZJ_JJ.Create(ref w, " ").ToString());
            Assert.Null(SL_2JB_2ZJ_JJ.Create(ref w, " "));
        }
    }
}
