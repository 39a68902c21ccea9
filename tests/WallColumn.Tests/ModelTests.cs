using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace WallColumn.Tests
{
    public class ModelTests
    {
        /// <summary>三维 of a column: its first click on 全升高 builds the column with all its ties.</summary>
        [Fact]
        public void AllTiesButtonShowsAllTies()
        {
            Ui.Run(Sample.Project(), form =>
            {
                Sample.PlaceAndOpen(form, "三维");
                ((ToolStripButton)Ui.Field(form.formAct, "button_allGujin")).PerformClick();
                var model = ((Cherry.Drawing)Ui.Field(form.formAct, "drawing")).OfType<柱大样.Quavero3D>().Single();
                Assert.True((bool)Ui.Field(model, "drawAllGujin"));
            });
        }
    }
}
