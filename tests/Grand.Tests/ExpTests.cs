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
    }
}
