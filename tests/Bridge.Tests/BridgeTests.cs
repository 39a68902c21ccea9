using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using BasePlate;
using Grand;
using Xunit;

namespace Bridge.Tests
{
    public class BridgeTests
    {
        static MForm host;

        /// <summary>The main window as Program.Main makes it, with the plug-in loaded as MForm.Loaddll loads the ones EditDll.dat lists.</summary>
        static MForm Host()
        {
            if (host == null)
            {
                typeof(MForm).Assembly.GetType("BasePlate.Program").GetField("data").SetValue(null, new[] { "activate" });
                ConfigKeeper.Create(Path.Combine(Path.GetDirectoryName(typeof(MForm).Assembly.Location), "Config.xml"));
                host = new MForm();
                host.Loaddll(typeof(Extension).Assembly.Location);
                host.WindowState = FormWindowState.Normal;
                host.Show();
                Application.DoEvents();
            }
            return host;
        }

        static IEnumerable<T> Find<T>(Control c) where T : Control
        {
            foreach (Control k in c.Controls)
            {
                if (k is T) yield return (T)k;
                foreach (T t in Find<T>(k)) yield return t;
            }
        }

        static object Call(string type, string method, params object[] args)
        {
            MethodInfo m = typeof(Extension).Assembly.GetType(type).GetMethod(method, BindingFlags.Static | BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
            return m.Invoke(null, args);
        }

        [Fact]
        public void PluginCommandPanelOpensWithTheHost()
        {
            Form palette = Host().OwnedForms.Single();
            Assert.Single(Find<UserControl1>(palette));
            Assert.Single(Find<OcrControl>(palette));
        }

        [Fact]
        public void StockLengthRangeSavedWithTheDrawingIsFoundForABar()
        {
            MForm h = Host();
            FileCatalog catalog = Find<FileCatalog>(h).Single();
            TreeView tree = Find<TreeView>(catalog).Single();
            catalog.AddDrawing("桥梁", null);
            typeof(FileCatalog).GetMethod("treeView1_AfterSelect", BindingFlags.Instance | BindingFlags.NonPublic, null, new[] { typeof(object), typeof(TreeNodeMouseClickEventArgs) }, null)
                .Invoke(catalog, new object[] { tree, new TreeNodeMouseClickEventArgs(tree.Nodes[tree.Nodes.Count - 1], MouseButtons.Left, 1, 0, 0) });

            // The settings form as the panel opens it (its table is saved once the form is hidden): a
            // range typed backwards is stored lowest first.
            setting f = new setting();
            f.Show();
            DataGridView grid = Find<DataGridView>(f).Single();
            grid.Rows[0].Cells[0].Value = "20-16";
            typeof(setting).GetMethod("dgv_yuancai_CellEndEdit", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(f, new object[] { grid, new DataGridViewCellEventArgs(0, 0) });
            grid.Rows[0].Cells[1].Value = 6000;
            f.Hide();
            Call("Bridge.Setup", "Save", grid);
            f.Close();

            object model = Call("Bridge.Setup", "FindYCModel", new JB_ZJ("C18"));
            Assert.Equal("16~20", model.GetType().GetField("JZ", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(model));
            Assert.Equal(6000, model.GetType().GetField("Length", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(model));
        }
    }
}
