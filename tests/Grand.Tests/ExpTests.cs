using Grand;
using Xunit;

namespace Grand.Tests
{
    public class ExpTests
    {
        [Fact]
        public void EvaluatesFormulaWithBarDiameterVariable()
        {
            // as SpecialLine and the stair members call it: "35d" with d = 20
            Assert.Equal(700, Exp.Eval("35*d", false, new object[] { "d", 20 }), 6);
        }

        [Fact]
        public void DecimalPointReadsTheSameOnCommaCultureMachines()
        {
            var old = System.Threading.Thread.CurrentThread.CurrentCulture;
            try
            {
                // de-DE writes its decimals with a comma, yet "1.5" must still read as 1.5.
                System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("de-DE");
                Assert.Equal(3, Exp.Eval("1.5*2"), 6);
            }
            finally
            {
                // The culture is restored so later tests on this thread are unaffected.
                System.Threading.Thread.CurrentThread.CurrentCulture = old;
            }
        }
    }
}
