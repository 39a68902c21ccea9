using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace WallColumn.Tests
{
    public class BookTests
    {
        /// <summary>料表 → 柱表 lists the placed column's picture (section, bar entries drawn from their picture text) and its bars and ties for the current storey.</summary>
        [Fact]
        public void ScheduleListsTheFloorsRows()
        {
            Ui.Run(Sample.Project(), form =>
            {
                Sample.Place(form, 0, 0);
                Ui.Menu(form, "料表", "柱表");
                Form book = Application.OpenForms.Cast<Form>().Single(f => f.Text == "料表 1F");
                var grid = (DataGridView)book.Controls[0];
                Assert.IsAssignableFrom<System.Drawing.Image>(grid.Rows[0].Cells[0].Value);
                var cells = grid.Rows.Cast<DataGridViewRow>().SelectMany(r => r.Cells.Cast<DataGridViewCell>().Skip(1)).Select(c => c.Value as string).ToList();
                Assert.Contains("KZ1", cells);
                Assert.Contains(cells, c => c != null && c.Contains("25"));
                book.Close();
            });
        }

        /// <summary>料表 → 加长表, given the length 1200 (no hooks) for C25 bars, lists the library detail YT1 that a plan label names, with its C25 bars.</summary>
        [Fact]
        public void ExtensionScheduleListsTheLabelledDetails()
        {
            string dir = Path.Combine(Path.GetTempPath(), "wallcolumn-yt-" + Guid.NewGuid().ToString("N")) + "/";
            Floor floor = Sample.Storey();
            floor.Blocks.Add(new Cherry.DBText("YT1", new Bamboo.Point2D(0, 0), 300));
            QuaveroE d = Sample.Column();
            d.Name = "YT1";
            d.SGao = -1;
            d.EGao = 100;
            floor.Engineering.QuaveroKu.Blocks.Add(d);
            floor.Engineering.SaveZhu(dir, false, false);
            Ui.Run(dir + "主表.tiangd", form =>
            {
                Ui.When<DataGridView>(g =>
                {
                    g.Rows.Add("C25", 0, 1200, 0);
                    g.FindForm().Controls.OfType<Button>().Single().PerformClick();
                }, g => g.FindForm().Text == "加长表");
                Ui.Menu(form, "料表", "加长表");
                Form book = Application.OpenForms.Cast<Form>().Single(f => f.Text == "料表 1F");
                var cells = ((DataGridView)book.Controls[0]).Rows.Cast<DataGridViewRow>().SelectMany(r => r.Cells.Cast<DataGridViewCell>().Skip(1)).Select(c => c.Value as string).ToList();
                Assert.Contains("YT1", cells);
                Assert.Contains("C25", cells);
                book.Close();
            });
            Directory.Delete(dir, true);
        }
    }
}
