/*
 * Checks the Grand bar-notation value types. Each is built from text through an implicit
 * conversion, exposes the grade, diameter, count and spacing it reads, and prints a form that
 * parses back to an equal value. Further tests cover symbol replacement in free text, beam size
 * and annotation parsing, the designer TypeConverter of the two-diameter spacing type, and round
 * trips through FStream.
 */
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using Grand;
using Xunit;

namespace Grand.Tests
{
    public class BarTextTests
    {
        [Fact]
        public void GradeAndDiameterReadFromLettersSymbolsAndCodes()
        {
            // The string is converted implicitly.
            JB_ZJ a = "C20";
            Assert.Equal(3, a.JB.V);
            Assert.Equal(20, a.ZJ.ToInt32());
            Assert.Equal("C20", a.ToString());
            Assert.Equal("\u008420", a.RepString);
            // The letter, "%%" code and symbol spellings of the same bar compare equal.
            Assert.True(new JB_ZJ("%%13220") == a);
            Assert.True(new JB_ZJ("\u008420") == a);
            Assert.Equal(1, new JB_ZJ("Φ10").JB.V);
            Assert.Equal("A6.5", new JB_ZJ("A6.5").ToString());
            // Text holding no bar gives an empty value instead of throwing.
            Assert.True(new JB_ZJ("no bar").IsEmpty);
        }

        [Fact]
        public void ReplaceTurnsSymbolsToLettersAndBack()
        {
            // Without the flag, and with true, symbols are turned into letters; false turns
            // letters into the symbol.
            Assert.Equal("2C16@200", JB.Replace("2\u008416@200"));
            Assert.Equal("2C16@200", JB.Replace("2%%13216@200", true));
            Assert.Equal("2\u008416 KL1", JB.Replace("2C16 KL1", false));
        }

        [Fact]
        public void CountGradeDiameterExtractsAndCutsFromText()
        {
            string txt = "KL1 10C12 L=300";
            // Extract removes the matched "10C12" from txt through ref; true is passed as the
            // second argument.
            SL_JB_ZJ? s = SL_JB_ZJ.Extract(ref txt, true);
            Assert.Equal(10, s.Value.SL);
            Assert.Equal(3, s.Value.JB.V);
            Assert.Equal(12, s.Value.ZJ.ToInt32());
            // Only the notation is cut, so the spaces on both sides of it remain.
            Assert.Equal("KL1  L=300", txt);
            Assert.Equal("10C12", s.Value.ToString());
            // This text converts to the default SL_JB_ZJ value.
            Assert.True((SL_JB_ZJ)"杂径" == new SL_JB_ZJ());
        }

        [Fact]
        public void TwoBarNotationPrintsWhatItReads()
        {
            // After ";" a second diameter follows, with the same count and grade.
            SL_JB_2ZJ two = "4C25;22";
            Assert.True(two.IsTwoType);
            Assert.Equal("4C25;22", two.ToString());
            Assert.Equal(22, two[1].ZJ.ToInt32());
            SL_JB_2ZJ one = "4C25";
            Assert.False(one.IsTwoType);
            Assert.Equal("4C25", one.ToString());
        }

        [Fact]
        public void SpacingNotationReadsCallersTextAndWhatItPrints()
        {
            // the stair members' defaults
            JB_ZJ_JJ a = "C14@150";
            // The printed form separates diameter and spacing with "・" instead of "@".
            Assert.Equal("C14・150", a.ToString());
            Assert.True((JB_ZJ_JJ)a.ToString() == a);
            // Diameters joined by "-" are read as ZJ1 and ZJ2.
            JB_2ZJ_JJ b = "C8-10・200";
            Assert.Equal(8, b.ZJ1.ToInt32());
            Assert.Equal(10, b.ZJ2.ToInt32());
            Assert.Equal(200, b.JJ);
            // "@" input is accepted, and a single diameter fills ZJ1.
            Assert.Equal(18, ((JB_2ZJ_JJ)"C18@200").ZJ1.ToInt32());
        }

        [Fact]
        public void TwoDiameterTwoSpacingNotationReadsWhatItPrints()
        {
            // Two diameters, then two spacings in brackets.
            JB_2ZJ_2JJ a = "C12,14(150,200)";
            Assert.Equal(12, a.ZJ1.ToInt32());
            Assert.Equal(14, a.ZJ2.ToInt32());
            Assert.Equal(150, a.JJ1);
            Assert.Equal(200, a.JJ2);
            Assert.True((JB_2ZJ_2JJ)a.ToString() == a);
            Assert.Equal("C12", ((JB_2ZJ_2JJ)"C12").ToString());
        }

        [Fact]
        public void BeamSizeReadsWidthAndHeightsAndPrintsWhatItReads()
        {
            // The text after "/" is the second height; the beam name in front is skipped.
            BeamSize s = "KL1 300x500/700";
            Assert.Equal(300, s.Width);
            Assert.Equal(500, s.Height1);
            Assert.Equal(700, s.Height2);
            Assert.Equal(700, ((BeamSize)s.ToString()).Height2);
        }

        [Fact]
        public void BeamAnnotationReadsSizeAndBarsBeforeTheHaunchBars()
        {
            // Size and bars are read in order; the last bar is expected as YeJin.
            var b = new BeamFocus("KL1 300x600 2C25 4C25 C12");
            Assert.Equal(300, b.Size.Width);
            Assert.Equal(600, b.Size.Height1);
            Assert.Equal("C12", b.YeJin);
        }

        [Theory]
        [InlineData("KL1 [扭NC12]", 12, true)]
        [InlineData("KL1 [扭C]", 0, false)]
        public void BeamAnnotationReadsTheTwistBarWithOrWithoutDiameter(string txt, int zj, bool n)
        {
            var b = new BeamFocus(txt);
            // The grade is read even when no diameter follows, as in the second case.
            Assert.Equal(3, b.Twist.JZ.JB.V);
            Assert.Equal(zj, b.Twist.JZ.ZJ.ToInt32());
            Assert.Equal(n, b.Twist.IsN);
        }

        [Fact]
        public void TwoDiameterSpacingConverterDescribesTheValueForDesignerCode()
        {
            JB_2ZJ_JJ a = "C8-10@200";
            // The converter turns the value into an InstanceDescriptor; d.Invoke rebuilds the
            // value from it.
            var d = (InstanceDescriptor)TypeDescriptor.GetConverter(a).ConvertTo(a, typeof(InstanceDescriptor));
            Assert.True((JB_2ZJ_JJ)d.Invoke() == a);
        }

        [Fact]
        public void BeamTypeReadsTheCodeBeforeTheNumber()
        {
            Assert.Equal(BeamType.KL, BeamFocus.ExtType("KL1"));
            Assert.Equal(BeamType.WKL, BeamFocus.ExtType("WKL2"));
            Assert.Equal(BeamType.JZLg, BeamFocus.ExtType("JZLg3"));
            Assert.Equal(BeamType.L, BeamFocus.ExtType("L4"));
        }

        [Fact]
        public void BarValuesSurviveTheFileStream()
        {
            var f = new FStream();
            f.WriteObject(new JB_ZJ("B6.5"));
            f.WriteObject((SL_JB_ZJ)"12D32");
            f.WriteText("梁", System.Text.Encoding.UTF8);
            byte[] bs = f.ToArray();
            // ToArray returns all the bytes written, as many as Length reports.
            Assert.Equal(f.Length, bs.Length);

            var r = new FStream(bs);
            Assert.Equal("B6.5", r.ReadObject<JB_ZJ>().ToString());
            Assert.Equal("12D32", r.ReadObject<SL_JB_ZJ>().ToString());
            Assert.Equal("梁", r.ReadText(System.Text.Encoding.UTF8));
            // Reading in the order written consumes every byte, so the next ReadByte returns −1.
            Assert.Equal(-1, r.ReadByte());
        }
    }
}
