using System.Linq;
using System.Windows.Forms;
using BasePlate;
using EControls;
using OfficeToolStrip;
using Xunit;
using static Rebar.Tests.MainProgram;

namespace BasePlate.Tests
{
    public class MainWindowTests
    {
        [Fact]
        public void MainWindowShowsRibbonTabsCatalogueAndProperties()
        {
            // Start comes from the statically imported MainProgram, so every test here gets a main
            // window of its own.
            MForm f = Start();
            Ribbon ribbon = Find<Ribbon>(f).Single();
            string[] tabs = ribbon.TabControl.TabPages.Cast<TabPage>().Select(p => p.Text).ToArray();
            // The captions are compared exactly and in order, inner spaces included.
            Assert.Equal(new[] { "文件", "构 件", "识  别", "编 辑", "分布筋", "图  库", "帮助" }, tabs);
            Assert.Single(Find<FileCatalog>(f));
            Assert.NotEmpty(Find<PropertyGrid>(f));
        }

        [Fact]
        public void PluginPanelOpensWithTheMainWindow()
        {
            // The plugin palette must be the only form the main window owns.
            Form palette = Start().OwnedForms.Single();
            Assert.Single(Find<Bridge.UserControl1>(palette));
        }

        [Fact]
        public void NewDrawingFromTheCatalogueOpensInTheDrawingArea()
        {
            MForm f = Start();
            FileCatalog catalog = Find<FileCatalog>(f).Single();
            TreeView tree = Find<TreeView>(catalog).Single();
            catalog.AddDrawing("添加新图纸", null);
            // The same name added twice still gives two nodes.
            catalog.AddDrawing("添加新图纸", null);
            Assert.Equal(2, tree.Nodes.Count);
            Assert.NotEqual("", tree.Nodes[1].Text);

            Open(tree.Nodes[0]);

            EFormMDI mdi = Find<EFormMDI>(f).Single();
            Assert.IsType<JCForm>(mdi.CurrentForm);
            // The drawing area must hold the very object the Snow command table hands out for
            // "editor".
            Assert.Same(((JCForm)mdi.CurrentForm).GetSnowDraw, Snow.SnowAttribute.Command("editor", null));
        }
    }
}
