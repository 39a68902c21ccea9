/*
 * Exercises the Forming canvas through a subclass that opens its protected mouse and message
 * handlers to the tests. It covers hit testing of each figure kind, window against crossing
 * selection, point snapping, undo and redo of adds, deletes, grip moves, drags and text edits,
 * commands whose worker thread is pumped from the UI thread, thumbnail rendering and edge
 * splitting in Network. Shape lets a test hand the canvas any Monitor primitive without a
 * dedicated figure class. Because the view starts at the default transform, each test writes pixel
 * positions as world (x, −y).
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;
using Forming;
using Grand;
using Xunit;

namespace Forming.Tests
{
    /// <summary>
    /// The canvas with its mouse and message handlers opened to the tests. Its view starts at the
    /// default transform, so world (x, y) is pixel (x, -y).
    /// </summary>
    class View : Forming
    {
        /// <summary>
        /// CreateControl gives the view a handle, which Type needs for its messages and the
        /// commands need for reaching the UI thread.
        /// </summary>
        internal View() { Size = new Size(400, 400); CreateControl(); }

        internal void Down(int x, int y, MouseButtons b = MouseButtons.Left) { OnMouseDown(new MouseEventArgs(b, 1, x, y, 0)); }
        internal void Move(int x, int y, MouseButtons b = MouseButtons.Left) { OnMouseMove(new MouseEventArgs(b, 0, x, y, 0)); }
        internal void Up(int x, int y) { OnMouseUp(new MouseEventArgs(MouseButtons.Left, 1, x, y, 0)); }
        internal void DoubleClick(int x, int y) { OnMouseDoubleClick(new MouseEventArgs(MouseButtons.Left, 2, x, y, 0)); }
        internal void Type(string s)
        {
            foreach (char c in s)
            {
                // Each character is sent to WndProc as the wParam of a message built on the view's
                // handle, one message per character.
                Message m = Message.Create(Handle, 258, (IntPtr)c, IntPtr.Zero);
                WndProc(ref m);
            }
        }
        /// <summary>Lets a command's worker thread reach the UI thread.</summary>
        internal static void Pump()
        {
            // About 200 ms of message pumping. Commands run on a worker thread that posts back to
            // this thread, so nothing it queues happens until DoEvents runs.
            for (int i = 0; i < 20; i++) { Application.DoEvents(); Thread.Sleep(10); }
        }
    }

    /// <summary>Figures drawing the other primitives a Monitor offers.</summary>
    class Shape : Figure
    {
        internal Action<Monitor> Drawing;
        /// <summary>
        /// Draw calls the delegate, so a Shape whose Drawing was never set throws on its first
        /// draw.
        /// </summary>
        protected override void Draw(Monitor g) { Drawing(g); }
    }

    public class HitTests
    {
        /// <summary>
        /// A square of half-side r around the point, 6 × 6 by default; this is the pick tolerance
        /// the hit tests rely on.
        /// </summary>
        static Boundf Box(float x, float y, float r = 3)
        {
            return new Boundf(new Pointf(x - r, y - r), new Pointf(x + r, y + r));
        }

        static bool Hit(Figure f, float x, float y)
        {
            var v = new View();
            v.Editor.Add(f);
            // Passing false asks for a crossing search. A hit means exactly one figure was found,
            // and each call builds a new view holding only this figure.
            return v.Editor.FindEntityAll(Box(x, y), false, null).Count == 1;
        }

        [Fact]
        public void EachFigureKindIsPickedOnItsOutlineOnly()
        {
            Assert.True(Hit(new fLine(new Pointf(0, 0), new Pointf(100, 0)), 50, 0));
            // 10 units off the line is well beyond the box's half-size of 3.
            Assert.False(Hit(new fLine(new Pointf(0, 0), new Pointf(100, 0)), 50, 10));
            // The first character of a 40 high text sits 0..28 by 0..40 from its point.
            Assert.True(Hit(new fText(new Pointf(0, 0), "AB", 40), 14, 20));
            Assert.False(Hit(new fText(new Pointf(0, 0), "AB", 40), 200, 20));
            // Half circle from (0,0) to (100,0) through (50,-50).
            Func<Shape> arc = () => new Shape { Drawing = g => g.DrawArc(new Pointf(0, 0), new Pointf(100, 0), 1) };
            Assert.True(Hit(arc(), 50, -50));
            // The arc's centre lies inside the curve but not on it.
            Assert.False(Hit(arc(), 50, 0));
            Func<Shape> poly = () => new Shape { Drawing = g => g.DrawPolyline(new[] { new Pointf(0, 0), new Pointf(100, 0), new Pointf(100, 100) }, 0, true) };
            // (50, 50) lies on the closing side from (100, 100) back to (0, 0), so this hit
            // depends on the closed flag being true.
            Assert.True(Hit(poly(), 50, 50));
            // (80, 20) is inside the triangle but 20 from the two nearest sides, so an inside
            // point alone does not count.
            Assert.False(Hit(poly(), 80, 20));
            Func<Shape> disc = () => new Shape { Drawing = g => g.FillCircle(new Pointf(0, 0), 20) };
            // A filled circle is hit at its centre; (30, 30) is about 42 away, outside radius 20.
            Assert.True(Hit(disc(), 0, 0));
            Assert.False(Hit(disc(), 30, 30));
            // A bar outline runs 10 units off its centre line.
            Func<Shape> bar = () => new Shape { Drawing = g => g.Around(new[] { new VertexF(new Pointf(0, 0), 0), new VertexF(new Pointf(200, 0), 0) }, 0, 0, 0, 0) };
            Assert.True(Hit(bar(), 100, 10));
            // 40 is 30 beyond the outline at 10.
            Assert.False(Hit(bar(), 100, 40));
            // Two vertices with bulge 1 make a ring, here of radius 50 + 10 about (50, 0).
            Func<Shape> ring = () => new Shape { Drawing = g => g.Around(new[] { new VertexF(new Pointf(0, 0), 1), new VertexF(new Pointf(100, 0), 1) }, 0, 0, 0, 0) };
            Assert.True(Hit(ring(), 50, 60));
            // The ring's centre is 60 from the ring, so it is not hit.
            Assert.False(Hit(ring(), 50, 0));
        }

        [Fact]
        public void WindowTakesWholeFiguresCrossingTakesTouchedOnes()
        {
            var v = new View();
            v.Editor.Add(new fLine(new Pointf(0, 0), new Pointf(100, 0)));
            v.Editor.Add(new fLine(new Pointf(0, 10), new Pointf(300, 10)));
            // The box spans x −5 to 150. The first line lies wholly inside it; the second runs on
            // to x 300.
            var box = new Boundf(new Pointf(-5, -5), new Pointf(150, 15));
            Assert.Single(v.Editor.FindEntityAll(box, true, null));
            Assert.Equal(2, v.Editor.FindEntityAll(box, false, null).Count);
        }
    }

    public class SnapTests
    {
        [Fact]
        public void SnapsToEndCentreAndNearestPoint()
        {
            var v = new View();
            v.Editor.Add(new fLine(new Pointf(0, -100), new Pointf(200, -100)));
            v.Editor.Add(new Shape { Drawing = g => g.FillCircle(new Pointf(300, -300), 5) });
            Func<float, float, Pointf> snap = (x, y) =>
                v.Editor.FindPoint(new Pointf(x, y), new Boundf(new Pointf(x - 10, y - 10), new Pointf(x + 10, y + 10)), null);
            // (202, −98) is within reach of the end point (200, −100).
            Assert.Equal(new Pointf(200, -100), snap(202, -98));
            Assert.Equal(new Pointf(300, -300), snap(302, -301));
            // (100, −100) is both the midpoint and the foot of the perpendicular, 4 below the
            // pick.
            Assert.Equal(new Pointf(100, -100), snap(100, -96));
            // Nothing within reach: the point comes back as given.
            Assert.Equal(new Pointf(100, -150), snap(100, -150));
        }
    }

    public class UndoTests
    {
        /// <summary>
        /// Reads from Entitys rather than a kept reference, because undo may put a different object
        /// there.
        /// </summary>
        static fLine Line(View v) { return (fLine)v.Entitys[0]; }

        [Fact]
        public void AddAndDeleteAreUndoneAndRedone()
        {
            var v = new View();
            var l = new fLine(new Pointf(0, 0), new Pointf(100, 0));
            v.Editor.Add(l);
            v.Revoke();
            Assert.Equal(0, v.Entitys.Count);
            v.Redo();
            Assert.Equal(1, v.Entitys.Count);
            v.Editor.Remove(l);
            Assert.Equal(0, v.Entitys.Count);
            v.Revoke();
            // Undoing a delete restores the same object, not a copy.
            Assert.Same(l, v.Entitys[0]);
            v.Redo();
            Assert.Equal(0, v.Entitys.Count);
        }

        [Fact]
        public void ANewEditAfterUndoLeavesNothingToRedo()
        {
            var v = new View();
            v.Editor.Add(new fLine(new Pointf(0, 0), new Pointf(100, 0)));
            v.Revoke();
            var l = new fLine(new Pointf(0, -50), new Pointf(100, -50));
            v.Editor.Add(l);
            // The add after Revoke drops the undone add, so Redo has nothing to redo and the list
            // still holds only l.
            v.Redo();
            Assert.Equal(1, v.Entitys.Count);
            Assert.Same(l, v.Entitys[0]);
        }

        [Fact]
        public void GripMoveIsUndoneAndRedone()
        {
            var v = new View();
            v.Editor.Add(new fLine(new Pointf(50, -100), new Pointf(250, -100)));
            // Pixel (150, 100) is world (150, −100), the middle of the line.
            v.Down(150, 100);           // select the line
            v.Down(250, 100);           // take its end grip
            // Pixel (300, 150) is world (300, −150), the new end point.
            v.Down(300, 150);           // drop it
            Assert.Equal(new Pointf(300, -150), Line(v).End);
            v.Revoke();
            Assert.Equal(new Pointf(250, -100), Line(v).End);
            v.Redo();
            Assert.Equal(new Pointf(300, -150), Line(v).End);
        }

        [Fact]
        public void DragIsUndoneAndRedone()
        {
            var v = new View();
            v.Editor.Add(new fLine(new Pointf(50, -100), new Pointf(250, -100)));
            // The press lands on the line, so the move and release drag it instead of opening a
            // window.
            v.Down(150, 100);
            v.Move(170, 130);
            v.Up(170, 130);
            // A pixel offset of (+20, +30) is a world offset of (+20, −30), so the start moves
            // from (50, −100) to (70, −130).
            Assert.Equal(new Pointf(70, -130), Line(v).Start);
            v.Revoke();
            Assert.Equal(new Pointf(50, -100), Line(v).Start);
            v.Redo();
            Assert.Equal(new Pointf(70, -130), Line(v).Start);
        }

        [Fact]
        public void TextEditIsUndoneAndRedone()
        {
            var v = new View();
            var t = new fText(new Pointf(50, -150), "AB", 40);
            v.Editor.Add(t);
            // Pixel (60, 130) is world (60, −130): 10 right and 20 up from the text's point,
            // inside its first character.
            v.Down(60, 130);            // select the text
            v.DoubleClick(60, 130);     // open the editor, caret at the end
            v.Type("C");
            v.Down(350, 350);           // a click elsewhere ends the edit
            // t is checked directly because the edit changes the text in place.
            Assert.Equal("ABC", t.Text);
            v.Revoke();
            // After undo the figure is read again from Entitys instead of through t.
            Assert.Equal("AB", ((fText)v.Entitys[0]).Text);
            v.Redo();
            Assert.Equal("ABC", ((fText)v.Entitys[0]).Text);
        }
    }

    public class CommandTests
    {
        [Fact]
        public void LineCommandDrawsALinePerClickUntilCancelled()
        {
            var v = new View();
            v.Command("line");
            // Each Pump after an event lets the command's worker thread take that event before the
            // next one is sent.
            View.Pump();
            v.Down(50, 50);
            View.Pump();
            v.Down(150, 50);
            View.Pump();
            // The three left clicks make two segments, each starting where the previous one ended.
            v.Down(150, 150);
            View.Pump();
            v.Down(150, 150, MouseButtons.Right);
            View.Pump();
            Assert.Equal(2, v.Entitys.Count);
            // Pixel (150, 150) is world (150, −150), the last click.
            Assert.Equal(new Pointf(150, -150), ((fLine)v.Entitys[1]).End);
        }

        [Fact]
        public void DeleteCommandRemovesFiguresInsideTheWindow()
        {
            var v = new View();
            v.Editor.Add(new fLine(new Pointf(50, -50), new Pointf(100, -100)));
            v.Editor.Add(new fLine(new Pointf(50, -50), new Pointf(390, -50)));
            v.Command("delete");
            View.Pump();
            // Pixels (20, 20) and (200, 200) are world (20, −20) and (200, −200).
            v.Down(20, 20);             // an empty spot starts the window
            View.Pump();
            v.Down(200, 200);           // left to right: only whole figures
            View.Pump();
            v.Down(200, 200, MouseButtons.Right);
            View.Pump();
            // Only the first line fits inside the window; the second reaches x 390 and stays.
            Assert.Equal(1, v.Entitys.Count);
            Assert.Equal(new Pointf(390, -50), ((fLine)v.Entitys[0]).End);
        }
    }

    public class PhotographTests
    {
        [Fact]
        public void ThumbnailShowsWhiteFiguresInBlack()
        {
            // The figures are fitted into a 100 × 60 bitmap.
            Bitmap b = Monitor.Photograph(new Figure[] { new fLine(new Pointf(0, 0), new Pointf(1000, 500)) }, 100, 60);
            // The line runs corner to corner, so the middle pixel is on it.
            bool dark = false;
            // Rows 25 to 35 of column 50 are scanned instead of a single pixel, so a line a pixel
            // or two off the exact middle still counts.
            for (int y = 25; y <= 35; y++) dark |= b.GetPixel(50, y).R < 128;
            Assert.True(dark);
        }
    }

    public class NetworkTests
    {
        /// <summary>
        /// Reads the count of the private mEdges collection by reflection, since the edges are not
        /// otherwise exposed.
        /// </summary>
        static int Edges(Network n) { return ((System.Collections.ICollection)typeof(Network).GetField("mEdges", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(n)).Count; }

        // A segment ending on a sloped edge splits that edge; one running on past both of its ends
        // keeps only its two outer pieces. Either way three edges.
        [Theory]
        [InlineData(1500, 500, 1500, 3000)]
        [InlineData(-1500, -500, 4500, 1500)]
        public void SegmentMeetingSlopedEdgeSplitsAtSharedPoints(float x1, float y1, float x2, float y2)
        {
            var n = new Network();
            // The sloped edge follows y = x/3.
            n.Add(new Pointf(0, 0), new Pointf(3000, 1000));
            // In the first case (1500, 500) lies on the sloped edge, splitting it in two, and the
            // new segment makes three. In the second case both ends also satisfy y = x/3, so the
            // segment overlaps the whole edge.
            n.Add(new Pointf(x1, y1), new Pointf(x2, y2));
            Assert.Equal(3, Edges(n));
        }
    }
}
