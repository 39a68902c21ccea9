using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using BasePlate;
using Grand;
using Snow;
using Xunit;
using static Rebar.Tests.MainProgram;

namespace Bridge.Tests
{
    // Bridge's jobs that rest on picks in the drawing, on the main window as Program.Main makes it.
    public class ClickTests
    {
        // A click on the drawing, released as a user's is.
        static void Click(double x, double y, MouseButtons b = MouseButtons.Left) => Rebar.Tests.MainProgram.Click(x, y, b, true);

        // 水平识别 of a window round a circle drawn on a new drawing; returns the one label read.
        static OcrEditEntity ReadLabel()
        {
            NewDrawing();
            Draw.AddEntity(new AcCircle2D(new Point2d(300, 150), 120));
            Draw.ShowAll();
            Press("水平识别");
            Click(100, 350); Click(500, -50);
            Until(() => All<OcrEditEntity>().Count > 0);
            Click(0, 0, MouseButtons.Right);
            return All<OcrEditEntity>().Single();
        }

        // Reading an area again replaces the label read there before (the window pick finds it).
        [Fact]
        public void ReReadReplacesLabel()
        {
            OcrEditEntity first = ReadLabel();
            Press("水平识别");
            Click(100, 350); Click(500, -50);
            Until(() => !All<OcrEditEntity>().Contains(first));
            Click(0, 0, MouseButtons.Right);
            Assert.DoesNotContain(first, All<OcrEditEntity>());
            Assert.Single(All<OcrEditEntity>());
        }

        // A label's corner grip dragged to a point puts that corner there.
        [Fact]
        public void LabelCornerDraggedToPoint()
        {
            var label = ReadLabel();
            Point2d c = label.mPoints[2];
            Idle();
            Click(300, c.Y);
            Click(c.X, c.Y);
            Click(c.X + 100, c.Y);
            Idle();
            Assert.InRange(label.mPoints[2].X, c.X + 98, c.X + 102);
        }

        // Automatic reading of an area that holds only a label read before (its strokes deleted)
        // drops the label and ends the command.
        [Fact]
        public void AutoReadOfLabelAloneEnds()
        {
            ReadLabel();
            Draw.RemoveAll(e => e is AcCircle2D);
            Press("自动识别");
            Click(100, 350); Click(500, -50);
            Idle();
            Assert.Empty(All<OcrEditEntity>());
        }
    }
}
