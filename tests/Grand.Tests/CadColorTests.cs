using System.Drawing;
using Grand.CAD;
using Xunit;

namespace Grand.Tests
{
    public class CadColorTests
    {
        [Fact]
        public void ColourMapsToNearestPaletteIndex()
        {
            // as the DWG export asks for it
            Assert.Equal(1, AcadUtility.GetTrueColor(255, 0, 0));
            // A near-red colour still maps to 1, so the match is to the nearest index, not an
            // exact one.
            Assert.Equal(1, AcadUtility.GetTrueColor(250, 4, 3));
            Assert.Equal(7, AcadUtility.GetTrueColor(Color.White));
            Assert.Equal(2, AcadUtility.GetTrueColor(255, 255, 0));
        }
    }
}
