using System.Collections;
using System.Collections.Generic;
using System.Drawing;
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
            // Other test classes may have put their own host in SnowAttribute.Command.
            Snow.SnowAttribute.Command = (System.Func<string, object, object>)System.Delegate.CreateDelegate(typeof(System.Func<string, object, object>), host, "Command");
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
        public void MoveToLayerWithOnlyAColourChosenMovesThatColour()
        {
            Host();
            Snow.AcLine2D red = new Snow.AcLine2D(new Point2d(0, 0), new Point2d(100, 0)) { Color = Color.Red };
            Snow.AcLine2D blue = new Snow.AcLine2D(new Point2d(0, 50), new Point2d(100, 50)) { Color = Color.Blue };
            FormLayer f = new FormLayer();
            f.Show();
            typeof(FormLayer).GetMethod("LoadData", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(f, new object[] { new List<Snow.Entity> { red, blue } });
            object panel = typeof(FormLayer).GetField("colorPanel1", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(f);
            foreach (object swatch in (IEnumerable)panel.GetType().GetField("lData", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(panel))
            {
                PropertyInfo color = swatch.GetType().GetProperty("Color", BindingFlags.Instance | BindingFlags.NonPublic);
                if (((Color)color.GetValue(swatch)).ToArgb() == Color.Red.ToArgb())
                    swatch.GetType().GetProperty("IsSelect", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(swatch, true);
            }
            ((TextBox)typeof(FormLayer).GetField("TxtLayer", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(f)).Text = "钢筋";

            // The confirming message box is closed as soon as it shows.
            Timer close = new Timer { Interval = 200 };
            close.Tick += (s, e) => { foreach (Form m in Application.OpenForms.Cast<Form>().Where(m => m.GetType().Name == "MessageBoxForm").ToList()) m.Close(); };
            close.Start();
            typeof(FormLayer).GetMethod("BtnQueDing_Click", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(f, new object[] { null, System.EventArgs.Empty });
            close.Stop();
            f.Close();

            Assert.Equal("钢筋", red.Layer);
            Assert.NotEqual("钢筋", blue.Layer);
        }

        [Fact]
        public void StrokesAreReadIntoALabelThatTheProofWindowTurnsIntoTexts()
        {
            MForm h = Host();
            FileCatalog catalog = Find<FileCatalog>(h).Single();
            TreeView tree = Find<TreeView>(catalog).Single();
            catalog.AddDrawing("识别", null);
            typeof(FileCatalog).GetMethod("treeView1_AfterSelect", BindingFlags.Instance | BindingFlags.NonPublic, null, new[] { typeof(object), typeof(TreeNodeMouseClickEventArgs) }, null)
                .Invoke(catalog, new object[] { tree, new TreeNodeMouseClickEventArgs(tree.Nodes[tree.Nodes.Count - 1], MouseButtons.Left, 1, 0, 0) });
            Application.DoEvents();
            Snow.SnowDraw draw = (Snow.SnowDraw)Snow.SnowAttribute.Command("ActiveDoc", null);
            // A hand-drawn "1" (stem and flag) and a ring, which the glyph matcher reads as O.
            draw.AddEntity(new Snow.AcLine2D(new Point2d(0, 0), new Point2d(0, 200)));
            draw.AddEntity(new Snow.AcLine2D(new Point2d(-30, 170), new Point2d(0, 200)));
            draw.AddEntity(new Snow.AcCircle2D(new Point2d(150, 100), 80));

            MethodInfo ocr = typeof(Extension).Assembly.GetType("Bridge.XEOCR").GetMethod("OcrData", BindingFlags.Static | BindingFlags.NonPublic, null, new[] { typeof(Point2d), typeof(Point2d), typeof(Vector2d), typeof(Snow.SnowDraw) }, null);
            IList labels = (IList)ocr.Invoke(null, new object[] { new Point2d(-100, -100), new Point2d(300, 300), Vector2d.XAxis, draw });

            Assert.Equal("1O", labels.Cast<OcrEditEntity>().Single().Text);

            // Proofreading: a line break typed in the proof window gives two texts, and confirming
            // removes the label and, with 删除原线 set, the strokes under it.
            OcrEditEntity label = labels.Cast<OcrEditEntity>().Single();
            draw.AddEntity(label);
            ProofForm proof = new ProofForm();
            proof.Show();
            proof.LoadData(new List<Snow.Entity> { label });
            OcrProof panel = Find<OcrProof>(proof).Single();
            ListBox list = (ListBox)typeof(OcrProof).GetField("OcrList", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(panel);
            list.SelectedIndex = 0;
            ((TextBox)typeof(OcrProof).GetField("textBox1", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(panel)).Text = "1O\r\n2";
            typeof(OcrProof).GetMethod("BtnOne_Click", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(panel, new object[] { null, System.EventArgs.Empty });
            proof.Close();

            List<Snow.Entity> left = draw.ToList();
            Assert.Equal(new[] { "1O", "2" }, left.OfType<Snow.AcText>().Select(t => t.Text).ToArray());
            Assert.Empty(left.Where(e => !(e is Snow.AcText)));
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
