using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace WallColumn.Tests
{
    public class NewProjectTests
    {
        /// <summary>楼层表 → 从CAD拾取 reads the storey texts, 保存修改 makes the storeys, 保存 writes the project, which opens again from Main's argument.</summary>
        [Fact]
        public void NewProjectFromPickedStoreyTexts()
        {
            string dir = Path.Combine(Path.GetTempPath(), "wallcolumn-new-" + System.Guid.NewGuid().ToString("N"));
            Engineering.StartupPath = dir;
            ToCAD.Document.Clear();
            // The README's drawing for this program: two storey rows of texts and the window that picks them.
            ToCAD.Utility.Picks.Clear();
            ToCAD.Document.Load(Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, "../../stubs/ToCAD/wallcolumn-drawing.txt"));
            FormMain form = Ui.Start();
            try
            {
                Ui.When<窗体.Form楼层表>(t =>
                {
                    ((Button)Ui.Field(t, "buttonCAD")).PerformClick();
                    ((ComboBox)Ui.Field(t, "ComboBox_kz")).SelectedIndex = 0;
                    ((ComboBox)Ui.Field(t, "ComboBox_tong")).SelectedIndex = 0;
                    ((Button)Ui.Field(t, "buttonYes")).PerformClick();
                });
                Ui.Menu(form, "楼层表");
                DataGridView dgv = form.zhuForm.dgv;
                Assert.Equal(new[] { "2F", "1F" }, dgv.Rows.Cast<DataGridViewRow>().Select(r => (string)r.Cells[0].Value));
                Ui.When<FormFileName>(f => { f.DialogResult = DialogResult.Yes; });
                Ui.Menu(form, "保存");
            }
            finally { form.Dispose(); }
            string main = Directory.GetFiles(dir, "主表.tiangd", SearchOption.AllDirectories).Single();
            form = Ui.Start(main);
            try
            {
                Assert.Equal(new[] { "2F", "1F" }, form.zhuForm.dgv.Rows.Cast<DataGridViewRow>().Select(r => (string)r.Cells[0].Value));
            }
            finally { form.Dispose(); Directory.Delete(dir, true); }
        }

        /// <summary>楼层表: a storey height typed without a number is refused at 保存修改 (its cell is marked), so closing the table makes no storey.</summary>
        [Fact]
        public void StoreyHeightWithoutNumberIsRefused()
        {
            Ui.Run("", form =>
            {
                Ui.When<窗体.Form楼层表>(t =>
                {
                    var grid = (DataGridView)Ui.Field(t, "dgv1");
                    grid.Rows.Add("1F", "0", "层高");
                    ((ComboBox)Ui.Field(t, "ComboBox_kz")).SelectedIndex = 0;
                    ((ComboBox)Ui.Field(t, "ComboBox_tong")).SelectedIndex = 0;
                    ((Button)Ui.Field(t, "buttonYes")).PerformClick();
                    t.Close();
                });
                Ui.Menu(form, "楼层表");
                Assert.Equal(0, form.zhuForm.dgv.Rows.Count);
            });
        }
    }
}
