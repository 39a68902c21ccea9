using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace WallColumn.Tests
{
    public class ConnectTests
    {
        /// <summary>施工图 shows the project's splice diagram; 图纸CAD sends it, with the storey lines and names, to the CAD drawing at the picked point.</summary>
        [Fact]
        public void SpliceDiagramGoesToCad()
        {
            Ui.Run(Sample.Project(), form =>
            {
                Ui.Menu(form, "施工图");
                var view = (ConnectForm)form.formAct;
                ToCAD.Document.Clear();
                ToCAD.Utility.Picks.Enqueue(new double[] { 10000, 20000 });
                ((ToolStripButton)Ui.Field(view, "button_toCAD")).PerformClick();
                Assert.Contains(ToCAD.Document.Entities, e => e.ObjectName == ToCAD.Apption.TextStr && e.TextString == "1F");
                Assert.Contains(ToCAD.Document.Entities, e => e.ObjectName == ToCAD.Apption.LineStr && e.StartPoint[1] == 20000);
                ToCAD.Document.Clear();
            });
        }
    }
}
