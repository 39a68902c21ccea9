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

        /// <summary>料表 → 加长表, given the length 1200 (no hooks) for C25 bars, lists the library detail YT1 that a plan label names, with its C25 bars;
        /// its picture draws the bars' entry with each piece (number and size, shape, count) clear of the next.</summary>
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
                // Its picture's entry 1#C25▄1200×4, between the section and the detail, in the columns inked across the middle and not
                // 30 pixels above or below (where the outlines' sides run): three pieces, each clear of the next by 5 or more blank columns.
                var p = (System.Drawing.Bitmap)((DataGridView)book.Controls[0]).Rows[0].Cells[0].Value;
                Func<int, int, bool> ink = (x, y) => p.GetPixel(x, p.Height / 2 + y).R < 128;
                string row = new string(Enumerable.Range(0, p.Width).Select(x => Enumerable.Range(-15, 30).Any(y => ink(x, y)) && !ink(x, -30) && !ink(x, 30) ? '#' : '.').ToArray());
                Assert.Equal(3, System.Text.RegularExpressions.Regex.Split(row.Trim('.'), @"\.{5,}").Length);
                book.Close();
            });
            Directory.Delete(dir, true);
        }
    }
}
