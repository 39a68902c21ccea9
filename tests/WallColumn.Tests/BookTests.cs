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
    }
}
