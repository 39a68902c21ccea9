using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

namespace WallColumn.Tests
{
    public class FileTests
    {
        /// <summary>文件 → 备份 writes a dated copy into the project folder; 导出 copies the project into the folder chosen.</summary>
        [Fact]
        public void BackupAndExport()
        {
            string results = Path.Combine(Path.GetTempPath(), "wallcolumn-res-" + System.Guid.NewGuid().ToString("N"));
            string to = results + "-export";
            Directory.CreateDirectory(to);
            Engineering.StartupPath = results;
            FormMain form = Ui.Start(Sample.Project());
            try
            {
                string name = WallData.Engineering.EngName;
                Ui.Menu(form, "文件", "备份");
                Assert.Single(Directory.GetFiles(Path.Combine(results, "results", name), "主表.tiangd", SearchOption.AllDirectories).Where(f => f.Contains("备份")));
                Ui.When<TreeView>(tree =>
                {
                    var dlg = (FolderBrowserDialog)Ui.Field(tree, "parentDialog");
                    ((Button)Ui.Field(dlg, "okButton")).PerformClick();
                    // The folder the user browsed to (Mono's tree can't be steered from here).
                    typeof(FolderBrowserDialog).GetField("selectedPath", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(dlg, to);
                });
                Ui.Menu(form, "文件", "导出");
                Assert.True(File.Exists(Path.Combine(to, name, "主表.tiangd")));
            }
            finally { form.Dispose(); Directory.Delete(results, true); Directory.Delete(to, true); }
        }
    }
}
