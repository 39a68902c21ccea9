/*
 * Opens a window holding a View, a subclass of the Forming canvas, and scripts a session on it.
 * Figures are added through the Editor, and a command, a selection, a grip drag, undo and redo are
 * driven by synthetic mouse events and API calls. View records the world rectangle of each drawn
 * frame and uses it to turn world points into client pixels for those events. Program builds a
 * list of steps that a UI-thread timer runs one per tick, printing figure counts and line ends
 * after each, so each step depends on the ones before it.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Forming;
using Grand;

namespace FormingExample
{
    /// <summary>
    /// Puts the Forming canvas in a window and drives it through its own API: draws figures,
    /// selects one, moves a grip, undoes and redoes, and runs commands. Mouse input is fed to the
    /// control's own handlers, as a user's clicks would be. Prints each step; closes when done
    /// unless started with --stay.
    /// </summary>
    class View : Forming.Forming
    {
        internal Boundf Seen;

        internal View()
        {
            // The visible world rectangle of the last frame, used to turn world points into pixels.
            EndDraw = (fs, g) => Seen = g.ViewBound;
        }

        /// <summary>
        /// Maps a world point to a client pixel and flips Y, so the top of Seen is row 0. With Seen
        /// 600 wide and 500 high, X1 = -100 and Y2 = 400, in a 640x480 client, the point (200, 0)
        /// gives x = 300/600*640 = 320 and y = 400/500*480 = 384. Seen is set only by EndDraw, so
        /// results are meaningful only after a frame has been drawn.
        /// </summary>
        internal Point Pixel(Pointf p)
        {
            return new Point((int)Math.Round((p.X - Seen.X1) / Seen.Width * ClientSize.Width),
                (int)Math.Round((Seen.Y2 - p.Y) / Seen.Height * ClientSize.Height));
        }

        internal void Press(MouseButtons b, Pointf p)
        {
            Point q = Pixel(p);
            // The screen cursor goes to the same pixel as the event, so anything reading
            // Cursor.Position agrees with the event arguments.
            Cursor.Position = PointToScreen(q);
            // Down and up at one point with a click count of 1 make a single click, and no
            // mouse-move is sent between them.
            OnMouseDown(new MouseEventArgs(b, 1, q.X, q.Y, 0));
            OnMouseUp(new MouseEventArgs(b, 1, q.X, q.Y, 0));
        }

        /// <summary>
        /// With the default None this is a plain hover, while passing a held button makes it a drag
        /// step; the click count is 0 because no button changes.
        /// </summary>
        internal void MoveTo(Pointf p, MouseButtons b = MouseButtons.None)
        {
            Point q = Pixel(p);
            Cursor.Position = PointToScreen(q);
            OnMouseMove(new MouseEventArgs(b, 0, q.X, q.Y, 0));
        }
    }

    static class Program
    {
        static View view;
        static bool stay;

        static void Say(string s)
        {
            Console.WriteLine(s);
        }

        static string Show(Pointf p)
        {
            return "(" + p.X + ", " + p.Y + ")";
        }

        /// <summary>
        /// Gives the i-th fLine in the order ForEach visits figures, or null when there are fewer
        /// than i + 1 lines.
        /// </summary>
        static fLine Line(int i)
        {
            var ls = new List<fLine>();
            view.ForEach(f => { if (f is fLine) ls.Add((fLine)f); return false; });
            return i < ls.Count ? ls[i] : null;
        }

        static int Count { get { return view.Entitys.Count; } }

        /// <summary>
        /// Windows Forms needs a single-threaded apartment on its UI thread.
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            stay = args.Contains("--stay");
            Application.EnableVisualStyles();
            var form = new Form { Text = "Forming example", ClientSize = new Size(640, 480) };
            view = new View { Dock = DockStyle.Fill, BackColor = Color.Black };
            form.Controls.Add(view);
            view.FigureClickEntity += (s, f, p) => Say("  clicked " + f.GetType().Name + " at " + Show(p));
            view.SelectionClear += s => Say("  selection cleared");
            // Steps start only once the form is shown, so the view has its size and can draw
            // before Pixel is used.
            form.Shown += (s, e) => Run(form);
            Application.Run(form);
        }

        /// <summary>
        /// Steps run one per timer tick, so commands running on their worker thread get the UI
        /// thread between steps.
        /// </summary>
        static void Run(Form form)
        {
            var steps = new List<Action>
            {
                () =>
                {
                    Say("1. draw figures through Editor.Add");
                    // The two lines meet at (400, 0); the first runs along the X axis and is the
                    // one later selected and stretched.
                    Editor ed = view.Editor;
                    ed.Add(new fLine(new Pointf(0, 0), new Pointf(400, 0)));
                    ed.Add(new fLine(new Pointf(400, 0), new Pointf(400, 300)));
                    ed.Add(new fText(new Pointf(20, 100), "Forming", 40));
                    view.ShowBound(new Boundf(new Pointf(-100, -100), new Pointf(500, 400)));
                    Say("   figures: " + Count);
                },
                () =>
                {
                    Say("2. run the \"line\" command and click two points");
                    view.Command("line");
                },
                () => view.Press(MouseButtons.Left, new Pointf(0, 200)),
                () => view.Press(MouseButtons.Left, new Pointf(200, 300)),
                () => view.Press(MouseButtons.Right, new Pointf(200, 300)),
                () => Say("   figures: " + Count + ", new line " + Show(Line(2).Start) + "-" + Show(Line(2).End)),
                () =>
                {
                    Say("3. select the first line by clicking it");
                    // (200, 0) is the midpoint of the first line, away from its end grips.
                    view.Press(MouseButtons.Left, new Pointf(200, 0));
                    Say("   selected: " + view.SelectionSets.Length);
                },
                () =>
                {
                    Say("4. move its end grip from (400, 0) to (450, -50)");
                    // (400, 0) is the first line's end: this click picks the grip, the next two
                    // steps move without a button held, and the click at (450, -50) drops it.
                    view.Press(MouseButtons.Left, new Pointf(400, 0));
                },
                () => view.MoveTo(new Pointf(430, -30)),
                () => view.MoveTo(new Pointf(450, -50)),
                () =>
                {
                    view.Press(MouseButtons.Left, new Pointf(450, -50));
                    Say("   line end now " + Show(Line(0).End));
                },
                () =>
                {
                    view.Revoke();
                    Say("5. undo: line end " + Show(Line(0).End));
                },
                () =>
                {
                    view.Redo();
                    Say("   redo: line end " + Show(Line(0).End));
                },
                () =>
                {
                    Say("6. run a command through Command(Action<Editor>): delete every line");
                    view.Command(ed =>
                    {
                        // The box from (-1000, -1000) to (1000, 1000) covers every figure drawn
                        // here, and the predicate keeps only fLine figures, so the text stays.
                        var all = ed.FindEntityAll(new Boundf(new Pointf(-1000, -1000), new Pointf(1000, 1000)), false, f => f is fLine);
                        ed.Remove(all);
                        ed.Draw();
                    });
                },
                () => Say("   figures: " + Count),
                () =>
                {
                    view.Revoke();
                    Say("   undo: figures " + Count);
                },
                () =>
                {
                    view.Redo();
                    Say("   redo: figures " + Count);
                },
                () =>
                {
                    view.Revoke();
                    Say("   undo again: figures " + Count);
                },
            };
            int i = 0;
            // A Forms.Timer ticks on the UI thread. With 18 steps at 300 ms, the last step runs
            // about 5.4 s after Start and "done" is printed on the next tick.
            var timer = new Timer { Interval = 300 };
            timer.Tick += (s, e) =>
            {
                // i is captured by the lambda and advanced once per tick, so each step runs
                // exactly once and in list order.
                if (i < steps.Count) { steps[i++](); return; }
                timer.Stop();
                Say("done");
                if (!stay) form.Close();
            };
            timer.Start();
        }
    }
}
