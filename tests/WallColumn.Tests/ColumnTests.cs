using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace WallColumn.Tests
{
    public class ColumnTests
    {
        /// <summary>放置柱 puts KZ1 on the plan; after the right click a click selects it, its menu's 编辑大样 opens the editor, and a tie drawn there (长方箍筋) is the column's on return.</summary>
        [Fact]
        public void PlacedColumnIsSelectedAndEdited()
        {
            Ui.Run(Sample.Project(), form =>
            {
                Cherry.Drawing plan = form.zhuForm.drawing;
                Sample.Place(form, 0, 0);
                QuaveroT col = plan.OfType<QuaveroT>().Single();
                Assert.Null(plan.DrawEntity);
                plan.ShowAll();
                Ui.Mouse(plan, col);
                Assert.Same(col, plan.Selections.Single());
                Ui.Mouse(plan, col, MouseButtons.Right);
                Ui.Item(form.zhuForm, "cMenu", "编辑大样");
                var editor = (FormDaYanEdit)form.formAct;
                int ties = col.GuJins.Count;
                ((ToolStripButton)Ui.Field(editor, "button_juxing_gujin")).PerformClick();
                Cherry.Drawing d = (Cherry.Drawing)Ui.Field(editor, "drawing");
                Ui.Mouse(d, 100, 100);
                Ui.Mouse(d, 500, 400);
                Ui.Mouse(d, 500, 400, MouseButtons.Right);
                editor.Back();
                Assert.Equal(ties + 1, col.GuJins.Count);
            });
        }

        /// <summary>编辑大样 → 均分 with C25: the count 3 typed on the command line is the number of bars spread between the two corner bars picked.</summary>
        [Fact]
        public void TypedCountIsSpreadBetweenTwoBars()
        {
            Ui.Run(Sample.Project(), form =>
            {
                Sample.PlaceAndOpen(form, "编辑大样");
                var editor = (FormDaYanEdit)form.formAct;
                Cherry.Drawing d = (Cherry.Drawing)Ui.Field(editor, "drawing");
                ((ToolStripComboBox)Ui.Field(editor, "textBox_jbzj")).Text = "C25";
                ((ToolStripButton)Ui.Field(editor, "button_junfen")).PerformClick();
                Ui.Type(d, "3");
                Ui.Mouse(d, 38, 38);
                Ui.Mouse(d, 562, 38);
                Assert.Equal(7, d.OfType<Z_Bar>().Count);
            });
        }

        /// <summary>编辑大样 on a column whose detail has a label (放标注) opens the editor framed round the outline (300 margin, 500 on the right for the tie texts).</summary>
        [Fact]
        public void EditorOpensOnALabelledColumn()
        {
            Ui.Run(Sample.Project(), form =>
            {
                WallData.Engineering.QuaveroKu.Blocks[0].Blocks.Add(new Labeling(new Bamboo.Point2D(300, 300), new Bamboo.Point2D(900, 300), "C10@150"));
                Cherry.Drawing plan = form.zhuForm.drawing;
                Sample.Place(form, 0, 0);
                QuaveroT col = plan.OfType<QuaveroT>().Single();
                Ui.Mouse(plan, col);
                Ui.Mouse(plan, col, MouseButtons.Right);
                Ui.Item(form.zhuForm, "cMenu", "编辑大样");
                var d = (Cherry.Drawing)Ui.Field(form.formAct, "drawing");
                Assert.Equal(new Bamboo.Point2D(400, 300), d.ViewCenter);
            });
        }

        /// <summary>放置柱: the left arrow, pressed while KZ1 follows the cursor, mirrors it, so the column placed stands to the left of the picked point.</summary>
        [Fact]
        public void ArrowKeyMirrorsThePlacedColumn()
        {
            Ui.Run(Sample.Project(), form =>
            {
                Cherry.Drawing plan = form.zhuForm.drawing;
                var place = form.zhuForm.MainMenuStrip.Items.OfType<ToolStripMenuItem>().First(i => i.Text == "放置柱");
                place.ShowDropDown();
                place.DropDownItems[0].PerformClick();
                Ui.Mouse(plan, 0, 0, null);
                Ui.Key(plan, Keys.Left);
                Ui.Mouse(plan, 0, 0);
                Assert.Equal(-600, plan.OfType<QuaveroT>().Single().Boxs.DBox().X1);
            });
        }
    }
}
