using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Bamboo;
using Cherry;

namespace WallColumn.Tests
{
    /// <summary>A saved project for the jobs that start from one: storey 1F (3 m) and the library detail KZ1 (600x600, 4C25, C8@100/200 ties).</summary>
    static class Sample
    {
        public static string Project()
        {
            string dir = Path.Combine(Path.GetTempPath(), "wallcolumn-" + System.Guid.NewGuid().ToString("N")) + "/";
            Floor floor = Storey();
            Engineering e = floor.Engineering;
            QuaveroE d = Column();
            d.SGao = -1;
            d.EGao = 100;
            e.QuaveroKu.Blocks.Add(d);
            e.LianJie.Add(new ZuJinLineS(0, new List<Floor> { floor }, "C25", JointType.搭接));
            e.SaveZhu(dir, false, false);
            return dir + "主表.tiangd";
        }

        /// <summary>The storey grid of a project, with no rows.</summary>
        public static DataGridView Grid()
        {
            var g = new DataGridView { AllowUserToAddRows = false };
            foreach (string c in new[] { "楼层", "底标高", "层高", "文件", "标高" }) g.Columns.Add(c, c);
            return g;
        }

        /// <summary>Storey 1F (3 m), the one row of a new project made the current one.</summary>
        public static Floor Storey()
        {
            DataGridView grid = Grid();
            var e = WallData.Engineering = new Engineering(grid);
            var floor = new Floor { Name = "1F", SBGAO = 0, CENGAO = 3, Engineering = e };
            grid.Rows[grid.Rows.Add("1F", 0, "3", "", 0)].Tag = floor;
            return floor;
        }

        /// <summary>Detail KZ1: 600x600, 4C25, C8@100/200 ties.</summary>
        public static QuaveroE Column()
        {
            var d = new QuaveroE("KZ1");
            d.Blocks.Add(new ColumnBox(new Point2D(0, 0), new Point2D(600, 0), new Point2D(600, 600), new Point2D(0, 600)));
            foreach (var p in new[] { new Point2D(38, 38), new Point2D(562, 38), new Point2D(562, 562), new Point2D(38, 562) })
                d.Blocks.Add(new Z_Bar("C25", p));
            d.Blocks.Add(new ColumnGuJin(new Point2D(38, 38, 4), new Point2D(38, 562), new Point2D(562, 562), new Point2D(562, 38), new Point2D(38, 38)));
            d.GuJin = new WallColumn.柱大样.JB_ZJ_2_2JJ("C8@100/200");
            return d;
        }

        /// <summary>Places KZ1 (or the library's detail at that index of the 放置柱 menu) at (x, y) on the current storey through 放置柱 and ends the tool with a right click.</summary>
        public static void Place(FormMain form, double x, double y, int item = 0)
        {
            var place = form.zhuForm.MainMenuStrip.Items.OfType<ToolStripMenuItem>().First(i => i.Text == "放置柱");
            place.ShowDropDown();
            place.DropDownItems[item].PerformClick();
            Ui.Mouse(form.zhuForm.drawing, x, y);
            Ui.Mouse(form.zhuForm.drawing, x + 5000, y + 5000, MouseButtons.Right);
        }

        /// <summary>Places KZ1 at the origin, clicks it on the plan and picks the item named from its right-click menu; returns the placed column.</summary>
        public static QuaveroT PlaceAndOpen(FormMain form, string item)
        {
            Cherry.Drawing plan = form.zhuForm.drawing;
            Place(form, 0, 0);
            QuaveroT col = plan.OfType<QuaveroT>().Single();
            plan.ShowAll();
            Ui.Mouse(plan, col);
            Ui.Mouse(plan, col, MouseButtons.Right);
            Ui.Item(form.zhuForm, "cMenu", item);
            return col;
        }
    }
}
