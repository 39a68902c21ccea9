/*
 * Drives a SnowDraw control hosted in a real WinForms form with synthetic mouse events and
 * characters, then checks snapping, commands, grips, in-place text editing, window and crossing
 * picks, event selection and DWG round trips. TestDraw calls the control's protected handlers and
 * WndProc directly, then pumps the message loop so queued work runs before the test asserts. Each
 * test adds entities, calls ShowAll, and maps model points to pixels with FormPoint and back with
 * GetPoint. After Command starts a prompt, the clicks and SetMouseString calls that follow answer
 * its prompts in turn, so their order matters.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Grand;
using Snow;
using Xunit;

namespace Snow2.Tests
{
    // A drawing in a form, with the mouse driven by hand.
    class TestDraw : SnowDraw
    {
        /// <summary>
        /// The fixed 800 by 600 form, filled by the control, sets the pixel space that FormPoint
        /// maps model points into.
        /// </summary>
        internal Form Form = new Form { Width = 800, Height = 600 };

        internal TestDraw()
        {
            Dock = DockStyle.Fill;
            Form.Controls.Add(this);
            Form.Show();
            // The short pump lets the messages queued by Show run before a test adds entities.
            Pump(50);
        }

        /// <summary>
        /// Calls the protected handler directly, not through Windows, so no hit testing or mouse
        /// capture happens; the pump after a move is longer than after a click.
        /// </summary>
        internal void Move(Point p) { OnMouseMove(new MouseEventArgs(MouseButtons.None, 0, p.X, p.Y, 0)); Pump(500); }
        /// <summary>
        /// Sends only a mouse down with a click count of 1 and no mouse up, so one call counts as
        /// one click.
        /// </summary>
        internal void Click(Point p, MouseButtons b = MouseButtons.Left) { OnMouseDown(new MouseEventArgs(b, 1, p.X, p.Y, 0)); Pump(200); }

        internal void DoubleClick(Point p) { OnMouseDoubleClick(new MouseEventArgs(MouseButtons.Left, 2, p.X, p.Y, 0)); Pump(200); }
        /// <summary>
        /// Builds a window message carrying the character and hands it straight to WndProc; unlike
        /// the mouse helpers, it does not pump afterwards.
        /// </summary>
        internal void Type(char c) { var m = Message.Create(Handle, 0x102, (IntPtr)c, IntPtr.Zero); WndProc(ref m); }

        internal static void Pump(int ms)
        {
            var end = DateTime.Now.AddMilliseconds(ms);
            // Waits by wall clock for at least ms milliseconds, running DoEvents every 10 ms so
            // posted messages and timers are handled on this thread.
            while (DateTime.Now < end) { Application.DoEvents(); System.Threading.Thread.Sleep(10); }
        }
    }

    public class DrawingTests
    {
        // A point prompt snaps to the line end a few pixels from the cursor.
        [Fact]
        public void PointPromptSnapsToLineEnd()
        {
            var d = new TestDraw();
            d.AddEntity(new AcLine2D(new Point2d(0, 0), new Point2d(100, 0)));
            d.AddEntity(new AcLine2D(new Point2d(0, 0), new Point2d(0, 100)));
            d.ShowAll();
            PromptPointResult result = null;
            d.Command(ed => result = ed.GetPoint("p"));
            TestDraw.Pump(300);
            // The cursor sits 4 pixels right of and 3 pixels above the pixel of (100,0), which
            // puts it 5 pixels away on the screen.
            Point end = d.FormPoint(new Point3d(100, 0, 0));
            d.Move(new Point(end.X + 4, end.Y - 3));
            d.Click(new Point(end.X + 4, end.Y - 3));
            Assert.Equal(PromptStatus.OK, result.Status);
            // Nine decimals of agreement shows the result is the snapped line end, not the model
            // point under the offset cursor.
            Assert.Equal(100, result.Value.X, 9);
            Assert.Equal(0, result.Value.Y, 9);
            d.Form.Close();
        }

        // The offset command asks the distance, the entity and the side, and adds the moved copy.
        [Fact]
        public void OffsetCommandCopiesLineToPickedSide()
        {
            var d = new TestDraw();
            d.AddEntity(new AcLine2D(new Point2d(0, 0), new Point2d(1000, 0)));
            d.AddEntity(new AcLine2D(new Point2d(0, -500), new Point2d(0, 500)));
            d.ShowAll();
            d.Command(Command("EntityOffsetTools.OffsetCommands", "OffsetEntities"));
            TestDraw.Pump(300);
            // The typed "50" answers the distance prompt and the right click confirms it; the next
            // two clicks pick the line at its middle and then the side at y=300.
            d.SetMouseString("50", 0);
            d.Click(Point.Empty, MouseButtons.Right);
            d.Click(d.FormPoint(new Point3d(500, 0, 0)));
            d.Click(d.FormPoint(new Point3d(500, 300, 0)));
            d.Click(Point.Empty, MouseButtons.Right);
            // Keeps only horizontal lines, so the vertical line drops out and a count of 2 means
            // the original plus one copy.
            var lines = d.GetEditor.FindEntityAll(e => true).OfType<AcLine2D>().Where(l => l.Start.Y == l.End.Y).ToList();
            Assert.Equal(2, lines.Count);
            // A side picked at y=300 above a line at y=0 puts the copy 50 up, at full length out
            // to x=1000.
            Assert.Contains(lines, l => l.Start.Y == 50 && l.End.Y == 50 && l.End.X == 1000);
            // A small distance such as 5 gives its copy too.
            d.Command(Command("EntityOffsetTools.OffsetCommands", "OffsetEntities"));
            TestDraw.Pump(300);
            d.SetMouseString("5", 0);
            d.Click(Point.Empty, MouseButtons.Right);
            d.Click(d.FormPoint(new Point3d(500, 0, 0)));
            d.Click(d.FormPoint(new Point3d(500, -300, 0)));
            d.Click(Point.Empty, MouseButtons.Right);
            // With the side picked at y=-300, the copy lies 5 below the original, at y=-5.
            Assert.Contains(d.GetEditor.FindEntityAll(e => true).OfType<AcLine2D>(), l => l.Start.Y == -5 && l.End.Y == -5);
            d.Form.Close();
        }
    
        // A click selects the line and shows its grips; a click on the end grip starts the grip drag,
        // and the next click moves that end there.
        [Fact]
        public void GripDragMovesLineEnd()
        {
            var d = new TestDraw();
            var line = new AcLine2D(new Point2d(0, 0), new Point2d(100, 0));
            d.AddEntity(line);
            d.AddEntity(new AcLine2D(new Point2d(0, 0), new Point2d(0, 100)));
            d.ShowAll();
            // The first click on the middle of the line selects it, and the second lands on the
            // grip at its end (100,0).
            d.Click(d.FormPoint(new Point3d(50, 0, 0)));
            d.Click(d.FormPoint(new Point3d(100, 0, 0)));
            Point to = d.FormPoint(new Point3d(100, 50, 0));
            d.Click(to);
            Assert.Equal(0, line.Start.X, 9);
            // The expected Y comes from mapping the clicked pixel back to the model, because pixel
            // rounding keeps it from being exactly 50; the check that it is above 40 shows the end
            // really moved.
            Assert.Equal(d.GetPoint(to).Y, line.End.Y, 9);
            Assert.True(line.End.Y > 40);
            d.Form.Close();
        }

        // The move command takes the selection made before it, a base point and a target point.
        [Fact]
        public void MoveCommandMovesSelection()
        {
            var d = new TestDraw();
            var line = new AcLine2D(new Point2d(0, 0), new Point2d(100, 0));
            d.AddEntity(line);
            d.AddEntity(new AcLine2D(new Point2d(0, 0), new Point2d(0, 100)));
            d.ShowAll();
            d.Click(d.FormPoint(new Point3d(50, 0, 0)));
            d.Command(Command("EditCommands.ModifyCommands", "MoveSelection"));
            TestDraw.Pump(300);
            Point from = d.FormPoint(new Point3d(50, 50, 0)), to = d.FormPoint(new Point3d(50, 80, 0));
            d.Click(from);
            d.Click(to);
            // Both points share X=50, so the move is purely vertical; both ends start at Y=0 and
            // must therefore end up at Y=dy.
            double dy = d.GetPoint(to).Y - d.GetPoint(from).Y;
            Assert.True(dy > 20);
            Assert.Equal(dy, line.Start.Y, 9);
            Assert.Equal(dy, line.End.Y, 9);
            d.Form.Close();
        }

        // A double click on a text edits it in place; typed characters go in and a click elsewhere
        // commits them.
        [Fact]
        public void InPlaceEditChangesText()
        {
            var d = new TestDraw();
            var text = new AcText("AB", new Point3d(0, 0, 0), 100);
            d.AddEntity(text);
            d.AddEntity(new AcLine2D(new Point2d(0, -500), new Point2d(1000, 500)));
            d.ShowAll();
            Point on = d.FormPoint(new Point3d(20, 50, 0));
            d.Click(on);
            // The single click comes first, then the double click on the same text starts the
            // edit.
            d.DoubleClick(on);
            d.Type('X');
            // (900,-400) lies well away from the diagonal line, which passes through (900,400),
            // and from the text, so this click only ends the edit.
            d.Click(d.FormPoint(new Point3d(900, -400, 0)));
            Assert.NotEqual("AB", text.Text);
            Assert.Contains("X", text.Text);
            d.Form.Close();
        }

        // A pick prompt's rectangle dragged left to right takes only what lies wholly inside it,
        // dragged right to left also what it crosses.
        [Fact]
        public void PickPromptWindowAndCrossing()
        {
            var d = new TestDraw();
            var inside = new AcLine2D(new Point2d(0, 0), new Point2d(100, 0));
            var crossing = new AcLine2D(new Point2d(120, 20), new Point2d(300, 20));
            d.AddEntity(inside);
            d.AddEntity(crossing);
            d.AddEntity(new AcLine2D(new Point2d(0, -300), new Point2d(0, -200)));
            d.ShowAll();
            // The rectangle runs from (-50,-50) to (150,50) and holds all of the inside line; the
            // crossing line starts inside it at (120,20) but leaves it; the third line lies wholly
            // below it.
            Point low = d.FormPoint(new Point3d(-50, -50, 0)), high = d.FormPoint(new Point3d(150, 50, 0));
            PromptEntitySResult window = null, cross = null;
            d.Command(ed => window = ed.PickEntityS("p", null));
            TestDraw.Pump(300);
            // Going from low to high drags from the model's left to its right, which selects in
            // window mode.
            d.Click(low);
            d.Click(high);
            // Only the inside line is returned, as a one-element array.
            Assert.Equal(new Entity[] { inside }, window.Value);
            d.Command(ed => cross = ed.PickEntityS("p", null));
            TestDraw.Pump(300);
            // Reversing the order drags from right to left, which selects in crossing mode and
            // picks up the crossing line as well.
            d.Click(high);
            d.Click(low);
            Assert.Equal(2, cross.Value.Length);
            Assert.Contains(crossing, cross.Value);
            d.Form.Close();
        }

        // Selecting in event mode hands each picked entity to the callback and keeps picking
        // until a right click.
        [Fact]
        public void EventSelectionReportsEachPickUntilRightClick()
        {
            var d = new TestDraw();
            var a = new AcLine2D(new Point2d(0, 0), new Point2d(100, 0));
            var b = new AcLine2D(new Point2d(0, 50), new Point2d(100, 50));
            d.AddEntity(a);
            d.AddEntity(b);
            d.ShowAll();
            var picked = new System.Collections.Generic.List<Entity>();
            bool done = false;
            d.Command(ed => { ed.SelectEntitysInEvent("s", (e, box) => picked.Add(e), null); done = true; });
            TestDraw.Pump(300);
            d.Click(d.FormPoint(new Point3d(30, 0, 0)));
            d.Click(d.FormPoint(new Point3d(60, 50, 0)));
            // The command delegate has not finished yet, so SelectEntitysInEvent is still waiting
            // after both picks.
            Assert.False(done);
            d.Click(Point.Empty, MouseButtons.Right);
            Assert.True(done);
            // The callback received the two lines in the order they were clicked.
            Assert.Equal(new Entity[] { a, b }, picked);
            d.Form.Close();
        }

        // A drawing saved as DWG opens again with the same shapes in the same places (the
        // dimension comes back as its lines and text).
        [Fact]
        public void SaveDwgThenOpenKeepsShapes()
        {
            var d = new TestDraw();
            d.AddEntity(new AcLine2D(new Point2d(0, 0), new Point2d(1000, 0)));
            d.AddEntity(new AcPolyline2D(new[] { new PolyPoint(0, 100, 0.5), new PolyPoint(500, 100), new PolyPoint(500, 400) }));
            d.AddEntity(new AcArc2D(new Point2d(800, 300), 150, 0, Math.PI / 2));
            d.AddEntity(new AcCircle2D(new Point2d(200, 600), 80));
            d.AddEntity(new AcText("AB", new Point3d(600, 600, 0), 60));
            d.AddEntity(new AcDimAligned(new Point2d(0, -100), new Point2d(1000, -100), new Point2d(500, -300)));
            d.ShowAll();
            string path = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "snow2_roundtrip.dwg");
            // Removes any file left by an earlier run; File.Delete does not throw when the file is
            // missing.
            System.IO.File.Delete(path);
            d.SaveDWG(path);
            var back = new TestDraw();
            Assert.True(back.OpenDwg(path));
            var before = d.GetEditor.FindEntityAll(e => true);
            var after = back.GetEditor.FindEntityAll(e => true);
            // After reopening, the shapes come back as Db types rather than the Ac types that were
            // added.
            foreach (Type t in new[] { typeof(DbLine), typeof(DbPolyline), typeof(DbArc), typeof(DbCircle) })
                Assert.Contains(after, e => e.GetType() == t);
            // Comparing the overall bounding boxes to six decimals checks that the shapes as a
            // whole keep their place and extent.
            Bound2d b1 = Entity.GetListBoundingBox(before), b2 = Entity.GetListBoundingBox(after);
            Assert.Equal(b1.Start.X, b2.Start.X, 6);
            Assert.Equal(b1.Start.Y, b2.Start.Y, 6);
            Assert.Equal(b1.End.X, b2.End.X, 6);
            Assert.Equal(b1.End.Y, b2.End.Y, 6);
            Assert.Contains(after, e => e is IText t && t.Text == "AB");
            d.Form.Close();
            back.Form.Close();
        }

        // An arc and a circle drawn for DWG while a turned and scaled, or a mirrored, matrix is
        // current are written where they are drawn: centre, radius and angles all mapped.
        [Theory]
        [InlineData(Math.PI / 2, 2, 0, 200, 100)]
        [InlineData(0, -1, -100, 0, 50)]
        public void DwgArcAndCircleFollowTheMatrix(double turn, double scale, double cx, double cy, double r)
        {
            // In the first case the arc centre (100,0) is scaled by 2 to (200,0) and then turned a
            // quarter turn to (0,200); the radius becomes 100, and the angles 0 to π/2 turn to π/2
            // to π.
            Geometry g = Geometry.Get_DWG_Geometry();
            g.PushMatrix();
            g.Rotated(Vector3d.ZAxis, turn);
            // A negative scale mirrors X only, because Y takes the absolute value. In the second
            // case the centre becomes (-100,0) with radius 50, and the mirror maps an angle θ to
            // π-θ, so the arc again spans π/2 to π.
            g.Scaled(scale, Math.Abs(scale), 1);
            g.DrawArc(new Point3d(100, 0, 0), 50, 0, Math.PI / 2);
            g.DrawCircle(new Point3d(100, 0, 0), 50);
            g.PopMatrix();
            string path = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "snow2_matrix.dwg");
            Geometry.Save_DWG_Geometry(g, path);
            var back = new TestDraw();
            Assert.True(back.OpenDwg(path));
            var all = back.GetEditor.FindEntityAll(e => true);
            DbArc arc = Assert.Single(all.OfType<DbArc>());
            DbCircle circle = Assert.Single(all.OfType<DbCircle>());
            Assert.Equal(cx, arc.Circle.X, 6);
            Assert.Equal(cy, arc.Circle.Y, 6);
            Assert.Equal(r, arc.Radius, 6);
            // Angles are normalized before comparing, so the same direction written as a different
            // multiple of 2π still matches.
            Assert.Equal(Math.PI / 2, Arc2d.NormalizeAngle(arc.StartAngle), 6);
            Assert.Equal(Math.PI, Arc2d.NormalizeAngle(arc.EndAngle), 6);
            Assert.Equal(r, circle.Radius, 6);
            back.Form.Close();
        }

        // Text drawn for DWG while a turned and scaled matrix is current is written turned and
        // scaled with it.
        [Fact]
        public void DwgTextFollowsTheMatrix()
        {
            Geometry g = Geometry.Get_DWG_Geometry();
            // The scale by 2 takes the insertion point (100,0) to (200,0), and the turn takes it
            // to (0,200); the height grows from 10 to 20 and the angle becomes π/2.
            g.Rotated(Vector3d.ZAxis, Math.PI / 2);
            g.Scaled(2, 2, 1);
            g.DrawString("AB", new Point3d(100, 0, 0), 10, 0, 1, 0);
            string path = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "snow2_text.dwg");
            Geometry.Save_DWG_Geometry(g, path);
            var back = new TestDraw();
            Assert.True(back.OpenDwg(path));
            DbText text = Assert.Single(back.GetEditor.FindEntityAll(e => true).OfType<DbText>());
            Assert.Equal(200, text.Point.Y, 6);
            Assert.Equal(Math.PI / 2, text.Angle, 6);
            Assert.Equal(20, text.Height, 6);
            back.Form.Close();
        }

        // The rectangle command takes a typed "width,height" at the second corner prompt.
        [Fact]
        public void RectangleCommandTakesTypedSize()
        {
            var d = new TestDraw();
            d.AddEntity(new AcLine2D(new Point2d(0, 0), new Point2d(1000, 0)));
            d.AddEntity(new AcLine2D(new Point2d(0, 0), new Point2d(0, 1000)));
            d.ShowAll();
            d.Command("pl");
            TestDraw.Pump(300);
            d.Click(d.FormPoint(new Point3d(500, 500, 0)));
            // The typed "300,200" answers the second corner prompt as a width and height measured
            // from the clicked corner, and the right click confirms it.
            d.SetMouseString("300,200", 0);
            d.Click(Point.Empty, MouseButtons.Right);
            TestDraw.Pump(300);
            var rect = Assert.Single(d.GetEditor.FindEntityAll(e => true).OfType<AcPolyline2D>());
            Bound3d b = rect.BoundingBox();
            // Width and height are read as differences between the box corners, so they do not
            // depend on which corner came first.
            Assert.Equal(300, b.RTPoint.X - b.LBPoint.X, 6);
            Assert.Equal(200, b.RTPoint.Y - b.LBPoint.Y, 6);
            d.Form.Close();
        }

        // The built-in commands are internal and named by hidden strings: taken by their methods.
        static SnowDraw.CommandVoid Command(string type, string name)
        {
            // Assembly.GetType returns null for an unknown type name, so a wrong type or method
            // name ends in an exception here rather than in a null delegate.
            return (SnowDraw.CommandVoid)Delegate.CreateDelegate(typeof(SnowDraw.CommandVoid),
                typeof(SnowDraw).Assembly.GetType(type).GetMethod(name, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static));
        }
    }
}
