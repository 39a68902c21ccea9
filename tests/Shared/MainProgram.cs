using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using BasePlate;
using Grand;
using Snow;

namespace Rebar.Tests
{
    /// <summary>The main window as Program.Main makes it, shown once for all tests of a process. The runner
    /// is run from the test's bin folder (test.sh), so Application.StartupPath is the program's folder and
    /// MForm's own Loaddll finds DLL/EditDll.dat there, and Config.xml lies beside it.
    /// The tests drive it through the helpers below, as a user would.</summary>
    public static class MainProgram
    {
        static MForm form;

        public static MForm Start()
        {
            if (form == null)
            {
                typeof(MForm).Assembly.GetType("BasePlate.Program").GetField("data").SetValue(null, new[] { "activate" });
                Application.EnableVisualStyles();
                Application.SetCompatibleTextRenderingDefault(false);
                Grand.ConfigKeeper.Create(System.IO.Path.Combine(Application.StartupPath, "Config.xml"));
                form = new MForm();
                form.Show();
                Application.DoEvents();
            }
            return form;
        }

        public static MForm Main => Start();

        // The current drawing's control, as MForm answers "editor".
        public static SnowDraw Draw => (SnowDraw)SnowAttribute.Command("editor", null);

        public static IEnumerable<Control> All(Control c) => c.Controls.Cast<Control>().SelectMany(x => new[] { x }.Concat(All(x)));
        public static IEnumerable<T> Find<T>(Control c) => All(c).OfType<T>();
        public static FileCatalog Catalog => Find<FileCatalog>(Main).Single();
        public static TreeView Tree => Find<TreeView>(Catalog).Single();

        // The entities of the current drawing of this kind.
        public static List<T> All<T>() { var l = new List<T>(); Draw.ForEach(e => { if (e is T t) l.Add(t); }); return l; }

        // A field of a window or control, by its name, and a method of it called with these arguments.
        public static T Field<T>(object o, string name) => (T)o.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(o);
        public static void Call(object o, string name, params object[] a) => o.GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.NonPublic, null, a.Select(x => x.GetType()).ToArray(), null).Invoke(o, a);

        // The panel of the push panel, as the main window placed it, opened as a click on its caption does.
        public static T Panel<T>() where T : Control
        {
            T c = Find<T>(Main).Single();
            XPanel.PushPanelItem item = Find<XPanel.PushPanelItem>(Main).Single(i => Find<T>(i).Contains(c));
            if (!item.Expanded) { item.Expanded = true; Pump(100); }
            return c;
        }

        // A drawing's node of the catalogue opened in the drawing area, as a click on it does.
        public static void Open(TreeNode node)
        {
            Call(Catalog, "treeView1_AfterSelect", node.TreeView, new TreeNodeMouseClickEventArgs(node, MouseButtons.Left, 1, 0, 0));
            Pump(200);
        }

        // A new drawing added from the catalogue, opened, and given these entities.
        public static SnowDraw NewDrawing(params Entity[] es)
        {
            Catalog.AddDrawing("添加新图纸", null);
            Open(Tree.Nodes[Tree.Nodes.Count - 1]);
            SnowDraw d = Draw;
            foreach (Entity e in es) d.AddEntity(e);
            if (es.Length > 0) d.ShowAll();
            return d;
        }

        // The mouse moved to a drawing point and pressed there (and released, if up).
        public static void Click(double x, double y, MouseButtons b = MouseButtons.Left, bool up = false)
        {
            System.Drawing.Point p = Draw.FormPoint(new Point3d(x, y, 0));
            Call(Draw, "OnMouseMove", new MouseEventArgs(MouseButtons.None, 0, p.X, p.Y, 0));
            Call(Draw, "OnMouseDown", new MouseEventArgs(b, 1, p.X, p.Y, 0));
            if (up) Call(Draw, "OnMouseUp", new MouseEventArgs(b, 1, p.X, p.Y, 0));
            Pump(200);
        }

        public static void RightClick() => Click(0, 0, MouseButtons.Right);

        // The button of the plug-in's panel with this caption.
        public static void Press(string text)
        {
            Main.OwnedForms.SelectMany(f => All(f)).OfType<Button>().First(x => x.Text == text).PerformClick();
            Pump(300);
        }

        // Closes the next message box once it shows, as a user would.
        public static void CloseMessageBox()
        {
            var timer = new Timer { Interval = 100 };
            timer.Tick += (s, e) =>
            {
                var f = Application.OpenForms.Cast<Form>().FirstOrDefault(x => x.GetType().Name.Contains("MessageBox"));
                if (f == null) return;
                timer.Stop();
                f.Close();
            };
            timer.Start();
        }

        // Waits for the drawing's command thread to end.
        public static void Idle()
        {
            Until(() => { var t = Field<System.Threading.Thread>(Draw, "graDecThread"); return t == null || !t.IsAlive; });
            Pump(100);
        }

        // Pumps until what is waited for is done, or the time is up.
        public static void Until(Func<bool> done, int ms = 5000)
        {
            var end = DateTime.Now.AddMilliseconds(ms);
            while (!done() && DateTime.Now < end) Pump(50);
        }

        public static void Pump(int ms)
        {
            var end = DateTime.Now.AddMilliseconds(ms);
            while (DateTime.Now < end) { Application.DoEvents(); System.Threading.Thread.Sleep(10); }
        }

        public static AcLine2D Line(double x1, double y1, double x2, double y2) => new AcLine2D(new Point2d(x1, y1), new Point2d(x2, y2));
    }
}
