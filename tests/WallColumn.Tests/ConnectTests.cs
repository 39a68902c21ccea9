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
                ConnectForm view = Application.OpenForms.OfType<ConnectForm>().Single();
                ToCAD.Document.Clear();
                ToCAD.Utility.Picks.Enqueue(new double[] { 10000, 20000 });
                ((ToolStripButton)Ui.Field(view, "button_toCAD")).PerformClick();
                Assert.Contains(ToCAD.Document.Entities, e => e.ObjectName == ToCAD.Apption.TextStr && e.TextString == "1F");
                Assert.Contains(ToCAD.Document.Entities, e => e.ObjectName == ToCAD.Apption.LineStr && e.StartPoint[1] == 20000);
                ToCAD.Document.Clear();
                view.Close();
            });
        }

        /// <summary>施工图: a double click on a run's bar label opens its text for editing; C28 typed there, and the toolbar clicked, is the run's bar and the text box goes.</summary>
        [Fact]
        public void RunLabelIsEdited()
        {
            Ui.Run(Sample.Project(), form =>
            {
                Ui.Menu(form, "施工图");
                ConnectForm view = Application.OpenForms.OfType<ConnectForm>().Single();
                var d = (Cherry.Drawing)Ui.Field(view, "drawing1");
                ZuJinLineS run = d.OfType<ZuJinLineS>().Single();
                Ui.DoubleClick(d, run.X + 500, run.Bottom - 350);
                d.Controls.OfType<TextBox>().Single().Text = "C28";
                view.ActiveControl = (ToolStrip)Ui.Field(view, "toolStrip1");
                Application.DoEvents();
                Assert.Equal("C28", run.JBZJ.ToString());
                Assert.Empty(d.Controls.OfType<TextBox>());
                view.Close();
            });
        }

        /// <summary>施工图 opens in a window of its own: once it is closed, the main view is shown again.</summary>
        [Fact]
        public void ClosingTheDiagramShowsThePlan()
        {
            Ui.Run(Sample.Project(), form =>
            {
                Ui.Menu(form, "施工图");
                Application.OpenForms.OfType<ConnectForm>().Single().Close();
                Application.DoEvents();
                Assert.True(form.zhuForm.Visible);
            });
        }
    }
}
