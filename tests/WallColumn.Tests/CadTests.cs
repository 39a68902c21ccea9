using System.Linq;
using Cherry;
using WallColumn;
using Xunit;

namespace WallColumn.Tests
{
    public class CadTests
    {
        /// <summary>The plan is picked from the CAD drawing by a window: its lines and texts come over into the main view.</summary>
        [Fact]
        public void PlanPickedFromCad()
        {
            ToCAD.Document.Clear();
            ToCAD.Document.AddLine(new double[] { 0, 0, 0 }, new double[] { 1000, 0, 0 });
            ToCAD.Document.AddText("KZ1", new double[] { 100, 200, 0 }, 300);
            ToCAD.Document.AddLine(new double[] { 50000, 0, 0 }, new double[] { 51000, 0, 0 });
            ToCAD.Utility.Picks.Enqueue(new double[] { -100, -100, 2000, 2000 });
            var view = new ZhuForm(null, "");
            try
            {
                inCAD.拾取图(view, view.drawing);
                Assert.Equal(1000, view.drawing.OfType<DBLine>().Single().EndPoint.X);
                Assert.Equal("KZ1", view.drawing.OfType<DBText>().Single().TextString);
            }
            finally { view.Dispose(); ToCAD.Document.Clear(); }
        }
    }
}
