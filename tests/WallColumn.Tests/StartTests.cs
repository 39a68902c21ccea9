using System.Windows.Forms;
using WallColumn;
using Xunit;

namespace WallColumn.Tests
{
    public class StartTests
    {
        /// <summary>Main creates FormMain with an empty project path; its active view is the main column view.</summary>
        [Fact]
        public void MainWindowShowsTheColumnView()
        {
            var form = new FormMain("");
            try
            {
                form.Show();
                Application.DoEvents();
                Assert.Same(form.zhuForm, form.formAct);
                Assert.True(form.zhuForm.Visible);
                Assert.NotNull(WallData.Engineering);
                Assert.Same(form.zhuForm.drawing.UpTool, form.zhuForm.drawing.Tool);
            }
            finally { form.Dispose(); }
        }
    }
}
