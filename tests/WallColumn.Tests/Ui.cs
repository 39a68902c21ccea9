using System;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;

namespace WallColumn.Tests
{
    /// <summary>Drives the program's windows as a user would: menu clicks and answers to the dialogs they open.</summary>
    static class Ui
    {
        /// <summary>Starts the main window as Program.Main does (FormMain with the project path, or "").</summary>
        public static FormMain Start(string path = "")
        {
            CloseMessages();
            var form = new FormMain(path);
            form.Show();
            Application.DoEvents();
            return form;
        }

        /// <summary>Runs a job on the main window started on the project path, and closes the window after it.</summary>
        public static void Run(string path, Action<FormMain> job)
        {
            FormMain form = Start(path);
            try { job(form); }
            finally { form.Dispose(); }
        }

        /// <summary>Clicks a main-view menu item, given its path of captions.</summary>
        public static void Menu(FormMain form, params string[] path)
        {
            ToolStripItemCollection items = form.zhuForm.MainMenuStrip.Items;
            ToolStripMenuItem item = null;
            foreach (string p in path)
            {
                item = items.OfType<ToolStripMenuItem>().First(i => i.Text == p);
                items = item.DropDownItems;
            }
            item.PerformClick();
            Application.DoEvents();
        }

        /// <summary>Answers the next dialog of type T (found by its form, or for common dialogs by a control of type T, optionally one that fits which) once it shows.</summary>
        public static void When<T>(Action<T> answer, Func<T, bool> which = null) where T : Control
        {
            var timer = new Timer { Interval = 50 };
            timer.Tick += (s, e) =>
            {
                foreach (Form f in Application.OpenForms.Cast<Form>().ToList())
                {
                    T t = f as T ?? Find(f, which);
                    if (t == null || !f.Visible) continue;
                    timer.Stop();
                    answer(t);
                    return;
                }
            };
            timer.Start();
        }

        /// <summary>Answers the next open dialog with this file: its path typed as the name, then Open.</summary>
        public static void Open(string path)
        {
            // Mono's dialog starts in the desktop folder and refuses a typed name while that folder is missing.
            System.IO.Directory.CreateDirectory(Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory));
            When<ComboBox>(c =>
            {
                Form d = c.FindForm();
                Find<ComboBox>(d, b => b.DropDownStyle == ComboBoxStyle.DropDown).Text = path;
                Find<Button>(d, b => b.Text.Replace("&", "") == "Open").PerformClick();
            });
        }

        /// <summary>Closes every message box as it shows (the user reads it and clicks it away).</summary>
        public static Timer CloseMessages()
        {
            var timer = new Timer { Interval = 50 };
            timer.Tick += (s, e) =>
            {
                foreach (Form f in Application.OpenForms.Cast<Form>().Where(f => f.GetType().Name == "MessageBoxForm" && f.Visible).ToList())
                    f.Close();
            };
            timer.Start();
            return timer;
        }

        /// <summary>Moves the mouse to a drawing point and presses (and releases) a button there; null button only moves.</summary>
        public static void Mouse(Cherry.Drawing d, double x, double y, MouseButtons? button = MouseButtons.Left)
        {
            System.Drawing.Point p = d.ModeFormPoint(new Bamboo.Point3D(x, y, 0));
            Cursor.Position = d.PointToScreen(p);
            Invoke(d, "OnMouseMove", new MouseEventArgs(MouseButtons.None, 0, p.X, p.Y, 0));
            if (button == null) return;
            Invoke(d, "OnMouseDown", new MouseEventArgs(button.Value, 1, p.X, p.Y, 0));
            Invoke(d, "OnMouseUp", new MouseEventArgs(button.Value, 1, p.X, p.Y, 0));
            Application.DoEvents();
        }

        /// <summary>Presses the left button at one drawing point, moves to another with it held and releases it there.</summary>
        public static void Drag(Cherry.Drawing d, double x1, double y1, double x2, double y2)
        {
            Mouse(d, x1, y1, null);
            System.Drawing.Point p = d.ModeFormPoint(new Bamboo.Point3D(x1, y1, 0)), q = d.ModeFormPoint(new Bamboo.Point3D(x2, y2, 0));
            Invoke(d, "OnMouseDown", new MouseEventArgs(MouseButtons.Left, 1, p.X, p.Y, 0));
            Cursor.Position = d.PointToScreen(q);
            Invoke(d, "OnMouseMove", new MouseEventArgs(MouseButtons.Left, 0, q.X, q.Y, 0));
            Invoke(d, "OnMouseUp", new MouseEventArgs(MouseButtons.Left, 1, q.X, q.Y, 0));
            Application.DoEvents();
        }

        /// <summary>Clicks a drawing point twice, the second time as a double click.</summary>
        public static void DoubleClick(Cherry.Drawing d, double x, double y)
        {
            Mouse(d, x, y);
            System.Drawing.Point p = d.ModeFormPoint(new Bamboo.Point3D(x, y, 0));
            Invoke(d, "OnMouseDoubleClick", new MouseEventArgs(MouseButtons.Left, 2, p.X, p.Y, 0));
            Application.DoEvents();
        }

        /// <summary>Presses (and releases) a button on a placed column's centre.</summary>
        public static void Mouse(Cherry.Drawing d, QuaveroT col, MouseButtons? button = MouseButtons.Left) => Mouse(d, col.DBox().Center.X, col.DBox().Center.Y, button);

        /// <summary>Clicks the item with this caption of a window's context menu, given the menu's field name.</summary>
        public static void Item(object window, string menu, string text) => ((ContextMenuStrip)Field(window, menu)).Items.Cast<ToolStripItem>().First(i => i.Text == text).PerformClick();

        /// <summary>Types a command on the drawing's command line and presses Enter.</summary>
        public static void Type(Cherry.Drawing d, string text)
        {
            foreach (char c in text) Invoke(d, "OnKeyPress", new KeyPressEventArgs(c));
            Invoke(d, "OnKeyDown", new KeyEventArgs(Keys.Enter));
            Application.DoEvents();
        }

        /// <summary>Presses a key on a control as the message loop hands it over: first as a dialog key, then to the control.</summary>
        public static void Key(Control c, Keys k)
        {
            c.Focus();
            var m = Message.Create(c.Handle, 0x100, (IntPtr)k, IntPtr.Zero);
            if (!c.PreProcessMessage(ref m)) typeof(Control).GetMethod("WndProc", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(c, new object[] { m });
            Application.DoEvents();
        }

        static void Invoke(Control c, string method, EventArgs e)
        {
            typeof(Control).GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(c, new object[] { e });
        }

        static T Find<T>(Control c, Func<T, bool> which = null) where T : Control
        {
            foreach (Control k in c.Controls) { T t = k is T m && (which == null || which(m)) ? m : Find(k, which); if (t != null) return t; }
            return null;
        }

        public static object Field(object o, string name)
        {
            return o.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(o);
        }
    }
}
