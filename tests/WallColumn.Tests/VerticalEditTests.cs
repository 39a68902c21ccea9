using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace WallColumn.Tests
{
    public class VerticalEditTests
    {
        /// <summary>Places KZ1, opens 竖向编辑 from its menu and clicks a toolbar button there; returns the editor's bar drawing.</summary>
        static Cherry.Drawing Editor(FormMain form, string button)
        {
            Sample.PlaceAndOpen(form, "竖向编辑");
            ((ToolStripButton)Ui.Field(form.formAct, button)).PerformClick();
            return (Cherry.Drawing)Ui.Field(form.formAct, "drawing2");
        }

        /// <summary>弯钩 with the hook formula 12*Z: a click on a C25 bar above its splice gives it a 300 top hook, one below a 300 bottom hook; the bar at (38, 38) is labelled 45 (its angle round the detail's origin) right of its lower segment.</summary>
        [Fact]
        public void HookToolSetsTheClickedEndsHook()
        {
            Ui.Run(Sample.Project(), form =>
            {
                Cherry.Drawing d = Editor(form, "button_wangou");
                ((ToolStripComboBox)Ui.Field(form.formAct, "textBox_wangou")).Text = "12*Z";
                V_Bar bar = d.OfType<V_Bar>().First();
                Cherry.ZAN.StartData();
                d.DrawToBitmap(new System.Drawing.Bitmap(d.Width, d.Height), d.ClientRectangle);
                var texts = Cherry.ZAN.DataS.Where(t => "TEXT".Equals(t[0]) && (double)t[2] == bar.X + 150 && (double)t[3] == (bar.SY + bar.CY) / 2).Select(t => t[1]).ToList();
                Cherry.ZAN.EndData();
                Assert.Equal(new Bamboo.Point2D(38, 38), bar.Point);
                Assert.Equal(new object[] { "45" }, texts);
                Ui.Mouse(d, bar.X, bar.EY - 100);
                Assert.Equal(300, bar.TWG);
                Ui.Mouse(d, bar.X, bar.SY + 100);
                Assert.Equal(300, bar.BWG);
            });
        }

        /// <summary>延伸 with the length 500 typed: a click on a bar's upper part lengthens it by 500 at the top.</summary>
        [Fact]
        public void ExtendToolLengthensTheClickedEnd()
        {
            Ui.Run(Sample.Project(), form =>
            {
                Cherry.Drawing d = Editor(form, "button_yanshen");
                Ui.Type(d, "500");
                V_Bar bar = d.OfType<V_Bar>().First();
                double ey = bar.EY;
                Ui.Mouse(d, bar.X, ey - 100);
                Assert.Equal(ey + 500, bar.EY);
            });
        }

        /// <summary>封顶 with the hook formula 12*l1: a click on a C25 bar gives it a 300 top hook and moves its splice up to the storey's top (3000) plus the cap height (-100).</summary>
        [Fact]
        public void CapToolEndsTheBarWithAHook()
        {
            Ui.Run(Sample.Project(), form =>
            {
                Cherry.Drawing d = Editor(form, "button_fengding");
                ((ToolStripComboBox)Ui.Field(form.formAct, "textBox_wangou")).Text = "12*l1";
                V_Bar bar = d.OfType<V_Bar>().First();
                Ui.Mouse(d, bar.X, bar.EY - 100);
                Assert.Equal(300, bar.TWG);
                Assert.Equal(2900, bar.CY);
            });
        }

        /// <summary>竖向编辑: a C25 bar's lower end dragged up to its splice leaves it only its upper segment; the split grip 200 below, dragged to that segment's middle, splits it there, so the bar has a lower segment again.</summary>
        [Fact]
        public void SplitGripGivesAnUpperOnlyBarItsLowerSegment()
        {
            Ui.Run(Sample.Project(), form =>
            {
                Sample.PlaceAndOpen(form, "竖向编辑");
                var d = (Cherry.Drawing)Ui.Field(form.formAct, "drawing2");
                V_Bar bar = d.OfType<V_Bar>().First();
                Ui.Mouse(d, bar.X, (bar.CY + bar.EY) / 2);
                Ui.Drag(d, bar.X, bar.SY, bar.X, bar.CY);
                Assert.Equal(bar.CY, bar.SY);
                double cy = bar.CY, mid = (bar.CY + bar.EY) / 2;
                Ui.Mouse(d, bar.X, mid);
                Ui.Drag(d, bar.X, cy - 200, bar.X, mid);
                Assert.Equal(cy, bar.SY);
                Assert.InRange(bar.CY, mid - 50, mid + 50);
            });
        }

        /// <summary>竖向编辑: the ties' column clicked, its dense zone's top grip dragged from 1900 down to 1500 widens the top dense zone, so KZ1 takes 26 ties (24 before).</summary>
        [Fact]
        public void DraggingTheDenseZoneGripCountsMoreTies()
        {
            Ui.Run(Sample.Project(), form =>
            {
                QuaveroT col = Sample.PlaceAndOpen(form, "竖向编辑");
                var d = (Cherry.Drawing)Ui.Field(form.formAct, "drawing2");
                GuJinData ties = d.OfType<GuJinData>().Single();
                Ui.Mouse(d, ties.X + 100, 1200);
                Ui.Drag(d, ties.X + 100, ties.Jm1Y, ties.X + 100, 1500);
                Ui.Mouse(d, ties.X + 100, 2500, null);
                Assert.InRange(ties.Jm1Y, 1450, 1550);
                Assert.Equal(26, col.GuJinDataS.Single().SL);
            });
        }

        /// <summary>竖向编辑: the ties' top grip dragged from the top down to 1000 takes the no-tie zone along, so the zone keeps its height below the new top.</summary>
        [Fact]
        public void DraggingTheTopGripMovesTheNoTieZone()
        {
            Ui.Run(Sample.Project(), form =>
            {
                Sample.PlaceAndOpen(form, "竖向编辑");
                var d = (Cherry.Drawing)Ui.Field(form.formAct, "drawing2");
                GuJinData ties = d.OfType<GuJinData>().Single();
                double lh = ties.TY - ties.LY;
                Ui.Mouse(d, ties.X + 100, 1200);
                Ui.Drag(d, ties.X + 100, ties.TY, ties.X + 100, 1000);
                Assert.InRange(ties.TY, 950, 1050);
                Assert.Equal(lh, ties.TY - ties.LY, 3);
            });
        }

        /// <summary>角筋植锚 with the anchor formula 500: KZ1's four bars stand at the outline's corners, so each is re-anchored, its start put 500 below the storey base.</summary>
        [Fact]
        public void CornerAnchorMovesTheCornerBars()
        {
            Ui.Run(Sample.Project(), form =>
            {
                WallData.Engineering.Setting.zm_Cr = "500";
                Cherry.Drawing d = Editor(form, "button_jiaojin_zhimao");
                Assert.All(d.OfType<V_Bar>(), bar => Assert.Equal(-500, bar.SY));
            });
        }
    }
}
