using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Snow;

namespace Bridge.Tests
{
    // The host as the main program joins the plug-in: a window with one drawing named "Entity",
    // SnowAttribute.Command answering the keys Bridge asks, and Extension.Loading run on the window.
    class Host : Form
    {
        internal SnowDraw Draw = new SnowDraw { Dock = DockStyle.Fill, Name = "Entity" };
        internal Dictionary<string, object> Stored = new Dictionary<string, object>();
        internal Form Shown2;

        static Host()
        {
            // As Program.Main: the settings file shipped beside the program, opened before the window is made.
            string f = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "BridgeTestsConfig.xml");
            System.IO.File.Copy(System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../009_BasePlate/Config.xml"), f, true);
            Grand.ConfigKeeper.Create(f);
        }

        internal Host()
        {
            Width = 900; Height = 700;
            Controls.Add(Draw);
            SnowAttribute.Command = Answer;
            Extension.Loading(this);
            Show();
            Pump(100);
        }

        object Answer(string key, object val)
        {
            switch (key.Trim().ToLower())
            {
                case "getsnowdraw": case "activedoc": case "textentity": return Draw;
                case "setsetupeject": var a = (object[])val; Stored[a[0] + "/" + a[1]] = a[2]; return null;
                case "getsetupeject": var b = (object[])val; Stored.TryGetValue(b[0] + "/" + b[1], out object v); return v;
                case "mainbestform": Shown2 = (Form)val; Shown2.Show(this); return null;
            }
            return null;
        }

        internal List<T> All<T>() { var l = new List<T>(); Draw.ForEach(e => { if (e is T t) l.Add(t); }); return l; }

        // The button of the plug-in's panel with this caption.
        internal void Press(string text)
        {
            var b = OwnedForms.SelectMany(f => All(f)).OfType<Button>().First(x => x.Text == text);
            b.PerformClick();
            Pump(300);
        }

        static IEnumerable<Control> All(Control c) => c.Controls.Cast<Control>().SelectMany(x => new[] { x }.Concat(All(x)));

        internal void Click(double x, double y, MouseButtons b = MouseButtons.Left)
        {
            var p = Draw.FormPoint(new Grand.Point3d(x, y, 0));
            Invoke("OnMouseMove", new MouseEventArgs(MouseButtons.None, 0, p.X, p.Y, 0));
            Invoke("OnMouseDown", new MouseEventArgs(b, 1, p.X, p.Y, 0));
            Pump(200);
        }

        internal void RightClick() => Click(0, 0, MouseButtons.Right);

        void Invoke(string m, MouseEventArgs e) =>
            typeof(SnowDraw).GetMethod(m, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).Invoke(Draw, new object[] { e });

        // A control of a plug-in window, by its field name.
        internal static T Field<T>(object o, string name) => (T)o.GetType().GetField(name, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(o);

        // Closes the next message box once it shows, as a user would.
        internal static void CloseMessageBox()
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
        internal void Idle() => Until(() => { var t = Field<System.Threading.Thread>(Draw, "graDecThread"); return t == null || !t.IsAlive; });

        // Pumps until the command on the drawing's thread has done what is waited for.
        internal static void Until(Func<bool> done, int ms = 5000)
        {
            var end = DateTime.Now.AddMilliseconds(ms);
            while (!done() && DateTime.Now < end) Pump(50);
        }

        internal static void Pump(int ms)
        {
            var end = DateTime.Now.AddMilliseconds(ms);
            while (DateTime.Now < end) { Application.DoEvents(); System.Threading.Thread.Sleep(10); }
        }
    }
}
