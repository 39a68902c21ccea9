using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace WallColumn.Tests
{
    public class TemplateTests
    {
        /// <summary>竖向编辑: a bar's right-click 设为参照 keeps it as a named template (PPForm); back on the plan, 匹配 → that template gives a selected column's bars its heights.</summary>
        [Fact]
        public void TemplateFromTheEditorIsAppliedOnThePlan()
        {
            Ui.Run(Sample.Project(), form =>
            {
                QuaveroT source = Sample.PlaceAndOpen(form, "竖向编辑");
                Cherry.Drawing plan = form.zhuForm.drawing;
                var ev = (EVForm)form.formAct;
                Cherry.Drawing d = (Cherry.Drawing)Ui.Field(ev, "drawing2");
                V_Bar bar = d.OfType<V_Bar>().First();
                // 3500 is the height the template must later carry over to the target column.
                bar.Varc.Z_Bar.EY = 3500;
                Ui.Mouse(d, bar.X, (bar.SY + bar.EY) / 2);
                // Registered before the right-click menu item opens PPForm, because that dialog
                // blocks until closed.
                Ui.When<PPForm>(p => { ((TextBox)Ui.Field(p, "textBox1")).Text = "T1"; ((Button)Ui.Field(p, "button1")).PerformClick(); });
                Ui.Mouse(d, bar.X, (bar.SY + bar.EY) / 2 + 300, MouseButtons.Right);
                Ui.Item(ev, "cMenuStrip_canzhao", "设为参照");
                ev.Back();

                Sample.Place(form, 3000, 0);
                plan.ShowAll();
                // The column placed at (3000, 0) is the only one other than the source.
                QuaveroT target = plan.OfType<QuaveroT>().Single(q => q != source);
                Ui.Mouse(plan, target);
                var match = form.zhuForm.MainMenuStrip.Items.OfType<ToolStripMenuItem>().First(i => i.Text == "匹配");
                match.ShowDropDown();
                // Matched by prefix, since the item shows the name "T1" with more text after it.
                match.DropDownItems.Cast<ToolStripItem>().Single(i => i.Text.StartsWith("T1")).PerformClick();
                Assert.All(target.Arcs, a => Assert.Equal(3500, a.EY));
            });
        }
    }
}
