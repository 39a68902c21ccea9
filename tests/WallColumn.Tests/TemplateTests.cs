/*
 * Both tests save a template in the vertical editor of a placed column and apply it, through the
 * plan's 匹配 menu, to a second placed column. Each test opens 竖向编辑 on the first column and changes
 * a bar or the ties. It then arms Ui.When for PPForm before 设为参照 so the name is typed once that
 * dialog shows. Back() returns to the plan, where the second column is placed and selected. The
 * template is then picked from 匹配 by the name it was saved under.
 */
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
                // Raising the linked bar's top to 3500 here is what the template carries; the
                // target's default heights differ from it.
                V_Bar bar = d.OfType<V_Bar>().First();
                bar.Varc.Z_Bar.EY = 3500;
                Ui.Mouse(d, bar.X, (bar.SY + bar.EY) / 2);
                Ui.When<PPForm>(p => { ((TextBox)Ui.Field(p, "textBox1")).Text = "T1"; ((Button)Ui.Field(p, "button1")).PerformClick(); });
                // The right click lands 300 above the left click's point so it still hits the same
                // bar.
                Ui.Mouse(d, bar.X, (bar.SY + bar.EY) / 2 + 300, MouseButtons.Right);
                Ui.Item(ev, "cMenuStrip_canzhao", "设为参照");
                ev.Back();

                Sample.Place(form, 3000, 0);
                plan.ShowAll();
                // Excluding the source leaves only the column placed at x 3000; a third placed
                // column would make Single throw.
                QuaveroT target = plan.OfType<QuaveroT>().Single(q => q != source);
                Ui.Mouse(plan, target);
                var match = form.zhuForm.MainMenuStrip.Items.OfType<ToolStripMenuItem>().First(i => i.Text == "匹配");
                match.ShowDropDown();
                // Items are matched with StartsWith because the caption can hold more than the
                // typed name T1.
                match.DropDownItems.Cast<ToolStripItem>().Single(i => i.Text.StartsWith("T1")).PerformClick();
                // Every arc of the target must take the template's top, not just the first.
                Assert.All(target.Arcs, a => Assert.Equal(3500, a.EY));
            });
        }

        /// <summary>竖向编辑: the ties' 设为参照, taken with their no-tie zone lowered to 2000 (1000 high), applied by 匹配 to a column of other spacings (KZ2, C8@150/200), gives it that zone and, under it, a top dense zone as long as KZ1's.</summary>
        [Fact]
        public void TieTemplateKeepsTheDenseZoneUnderItsNoTieZone()
        {
            Ui.Run(Sample.Project(), form =>
            {
                QuaveroE kz2 = Sample.Column();
                kz2.Name = "KZ2"; kz2.GuJin = new 柱大样.JB_ZJ_2_2JJ("C8@150/200"); kz2.SGao = -1; kz2.EGao = 100;
                WallData.Engineering.QuaveroKu.Blocks.Add(kz2);
                QuaveroT source = Sample.PlaceAndOpen(form, "竖向编辑");
                var ev = (EVForm)form.formAct;
                Cherry.Drawing d = (Cherry.Drawing)Ui.Field(ev, "drawing2");
                GuJinData ties = d.OfType<GuJinData>().Single();
                // The top dense zone's length, measured before LY moves, is the value the target
                // must reproduce.
                double dense = ties.LY - ties.Jm1Y;
                ties.LY = 2000;
                Ui.Mouse(d, ties.X + 100, 1200);
                Ui.When<PPForm>(p => { ((TextBox)Ui.Field(p, "textBox1")).Text = "T2"; ((Button)Ui.Field(p, "button1")).PerformClick(); });
                Ui.Mouse(d, ties.X + 100, 1200, MouseButtons.Right);
                Ui.Item(ev, "cMenuStrip_canzhao", "设为参照");
                ev.Back();

                // KZ2's spacing (150 instead of KZ1's) means a dense zone recomputed from spacing
                // would differ in length.
                Sample.Place(form, 3000, 0, 1);
                Cherry.Drawing plan = form.zhuForm.drawing;
                plan.ShowAll();
                QuaveroT target = plan.OfType<QuaveroT>().Single(q => q != source);
                Ui.Mouse(plan, target);
                var match = form.zhuForm.MainMenuStrip.Items.OfType<ToolStripMenuItem>().First(i => i.Text == "匹配");
                match.ShowDropDown();
                match.DropDownItems.Cast<ToolStripItem>().Single(i => i.Text.StartsWith("T2")).PerformClick();
                GuJinData g = target.GuJinDataS.Single();
                Assert.Equal(2000, g.LY);
                // If KZ1's dense zone was 600, KZ2's Jm1Y must end at 1400, just under the no-tie
                // zone's bottom at 2000.
                Assert.Equal(dense, g.LY - g.Jm1Y);
            });
        }
    }
}
