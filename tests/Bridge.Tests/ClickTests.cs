using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using BasePlate;
using Grand;
using Snow;
using Xunit;

namespace Bridge.Tests
{
    // Bridge's jobs that rest on picks in the drawing, on the main window as Program.Main makes it.
    public class ClickTests
    {
        static MForm Main => Rebar.Tests.MainProgram.Start();
        static SnowDraw Draw => (SnowDraw)SnowAttribute.Command("editor", null);
        static IEnumerable<Control> All(Control c) => c.Controls.Cast<Control>().SelectMany(x => new[] { x }.Concat(All(x)));
        static List<T> All<T>() { var l = new List<T>(); Draw.ForEach(e => { if (e is T t) l.Add(t); }); return l; }

        // A new drawing from the catalogue, opened by a click on its node.
        static void NewDrawing()
        {
            FileCatalog catalog = All(Main).OfType<FileCatalog>().Single();
            TreeView tree = All(catalog).OfType<TreeView>().Single();
            catalog.AddDrawing("添加新图纸", null);
            typeof(FileCatalog).GetMethod("treeView1_AfterSelect", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic, null, new[] { typeof(object), typeof(TreeNodeMouseClickEventArgs) }, null)
                .Invoke(catalog, new object[] { tree, new TreeNodeMouseClickEventArgs(tree.Nodes[tree.Nodes.Count - 1], MouseButtons.Left, 1, 0, 0) });
            Pump(100);
        }

        static void Press(string text)
        {
            Main.OwnedForms.SelectMany(f => All(f)).OfType<Button>().First(x => x.Text == text).PerformClick();
            Pump(300);
        }

        static void Click(double x, double y, MouseButtons b = MouseButtons.Left)
        {
            var p = Draw.FormPoint(new Point3d(x, y, 0));
            foreach (var (m, a) in new[] { ("OnMouseMove", new MouseEventArgs(MouseButtons.None, 0, p.X, p.Y, 0)), ("OnMouseDown", new MouseEventArgs(b, 1, p.X, p.Y, 0)), ("OnMouseUp", new MouseEventArgs(b, 1, p.X, p.Y, 0)) })
                typeof(SnowDraw).GetMethod(m, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).Invoke(Draw, new object[] { a });
            Pump(200);
        }

        static void Until(Func<bool> done, int ms = 5000)
        {
            var end = DateTime.Now.AddMilliseconds(ms);
            while (!done() && DateTime.Now < end) Pump(50);
        }

        static void Pump(int ms)
        {
            var end = DateTime.Now.AddMilliseconds(ms);
            while (DateTime.Now < end) { Application.DoEvents(); System.Threading.Thread.Sleep(10); }
        }

        // Reading an area again replaces the label read there before (the window pick finds it).
        [Fact]
        public void ReReadReplacesLabel()
        {
            NewDrawing();
            Draw.AddEntity(new AcCircle2D(new Point2d(300, 150), 120));
            Draw.ShowAll();
            Press("水平识别");
            Click(100, 350); Click(500, -50);
            Until(() => All<OcrEditEntity>().Count > 0);
            Click(0, 0, MouseButtons.Right);
            OcrEditEntity first = All<OcrEditEntity>().Single();
            Press("水平识别");
            Click(100, 350); Click(500, -50);
            Until(() => !All<OcrEditEntity>().Contains(first));
            Click(0, 0, MouseButtons.Right);
            Assert.DoesNotContain(first, All<OcrEditEntity>());
            Assert.Single(All<OcrEditEntity>());
        }
    }
}
