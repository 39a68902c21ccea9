using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Grand;
using Snow;
using Xunit;

namespace Snow.Tests
{
    public class SnowTests
    {
        static Point2d P(double x, double y) => new Point2d(x, y);
        static Point3d P3(double x, double y) => new Point3d(x, y, 0);

        /// <summary>
        /// A 400 x 300 drawing showing world (0,0)-(400,300), in a shown Form.
        /// </summary>
        static (Form, SnowDraw) NewDrawing(params Entity[] es)
        {
            var form = new Form { ClientSize = new Size(400, 300) };
            var draw = new SnowDraw { Dock = DockStyle.Fill };
            form.Controls.Add(draw);
            form.Show();
            draw.AddEntityS(es);
            draw.Show(P3(0, 0), P3(400, 300));
            draw.Commit();
            Pump(200);
            return (form, draw);
        }

        static byte[] Bytes(Entity e)
        {
            var f = new SnowFile();
            e.WriteFiele(f);
            return f.ToArray();
        }

        [Fact]
        public void EachEntityKindReadsBackWhatItWrote()
        {
            var kinds = new Entity[]
            {
                new DbLine(P3(1, 2), P3(30, 40)),
                new DbArc(P3(5, 5), 10, 0.5, 2.5),
                new DbCircle(P3(7, 8), 9),
                new DbPolyline(new[] { new PolyPoint(0, 0, 0.5), new PolyPoint(10, 0), new PolyPoint(10, 10) }, 2, true),
                new DbText(P3(3, 4), "abc", 2.5, 1, 0.3, 0.8),
                new DbMText(P3(3, 4), "a\nb", 2.5, 1, 0.3, 0.8),
                new DbAlignedDim(P(0, 0), P(100, 50)) { Text = "<>", TypeName = "d" },
                new DbRotatedDim(P(0, 0), P(100, 50)) { Angle = 0.5, Text = "x", TypeName = "d" },
                new AcLine2D(P(1, 2), P(3, 4)),
                new AcCircle2D(P(1, 2), 3),
                new AcArc2D(P(1, 2), 3, 0.25, 1.5),
                new AcPolyline2D(new[] { new PolyPoint(0, 0, 0.4), new PolyPoint(5, 5) }, 2, true),
                new AcText("txt", P3(1, 1), 3),
                new AcMText("m\ntxt", P3(1, 1), 3),
                new AcDimAligned(P(0, 0), P(10, 0), P(5, 5)),
                new AcDimLinear(0.5, P(0, 0), P(10, 10), P(0, 20)),
                new UnknownEntity("X.Y", new byte[] { 1, 2, 3 }),
            };
            foreach (var e in kinds)
            {
                e.Color = Color.Red;
                e.Layer = "L1";
                byte[] written = Bytes(e);
                var f = new SnowFile(written);
                var back = (Entity)Activator.CreateInstance(e.GetType());
                back.ReadFiele(f);
                Assert.True(f.Position == written.Length, e.GetType().Name + " reads a different length than it writes");
                Assert.True(written.SequenceEqual(Bytes(back)), e.GetType().Name + " reads back other values");
                Assert.True(written.SequenceEqual(Bytes(e.Copy())), e.GetType().Name + " copies other values");
            }
        }

        // An unknown entity saved with an empty payload (read back as null) still restores into its
        // type, as the drawing reader does once the type is known; the blank stream reads as zeros.
        [Fact]
        public void UnknownEntityWithEmptyPayloadRestores()
        {
            var f = new SnowFile(Bytes(new UnknownEntity("Snow.DbLine", new byte[0])));
            var u = new UnknownEntity();
            u.ReadFiele(f);
            var line = new DbLine(P3(1, 2), P3(3, 4));
            u.Write(line);
            Assert.Equal(0, line.EndPoint().X, 6);
        }

        // A 100 square less the 100 square set on its corner leaves an L of six corners and three
        // quarters of its area, whether the outline holds a near-duplicate vertex or repeats its
        // first point at the end.
        [Fact]
        public void DifferenceDropsNearDuplicateVertices()
        {
            var b = new List<PolyPoint> { new PolyPoint(50, 50), new PolyPoint(150, 50), new PolyPoint(150, 150), new PolyPoint(50, 150) };
            var twin = new List<PolyPoint> { new PolyPoint(0, 0), new PolyPoint(100, 0), new PolyPoint(100, 0.5), new PolyPoint(100, 100), new PolyPoint(0, 100) };
            var closed = new List<PolyPoint> { new PolyPoint(0, 0), new PolyPoint(100, 0), new PolyPoint(100, 100), new PolyPoint(0, 100), new PolyPoint(0, 0) };
            foreach (var a in new[] { twin, closed })
            {
                var rest = PolyPoint.Difference(a, b);
                Assert.Equal(new[] { 6 }, rest.Select(r => r.Count));
                Assert.Equal(7500, Math.Abs(PolyPoint.GetArea(rest[0])), 0);
            }
        }

        // A square topped by a half circle has the same area, of opposite sign, walked clockwise
        // (the arc's bulge negative) as walked counter-clockwise.
        [Fact]
        public void AreaOfClockwiseArcOutlineIsNegated()
        {
            var ccw = new List<PolyPoint> { new PolyPoint(0, 0), new PolyPoint(100, 0), new PolyPoint(100, 100, 1), new PolyPoint(0, 100) };
            var cw = new List<PolyPoint> { new PolyPoint(0, 0), new PolyPoint(0, 100, -1), new PolyPoint(100, 100), new PolyPoint(100, 0) };
            Assert.Equal(-PolyPoint.GetArea(ccw), PolyPoint.GetArea(cw), 6);
        }

        // An 8 square whose right side bows out a little, an arc under 10 long, counts that side by
        // its chord, one at least, so it keeps the square's 64.
        [Fact]
        public void AreaCountsShortArcEdge()
        {
            var small = new List<PolyPoint> { new PolyPoint(0, 0), new PolyPoint(8, 0, 0.1), new PolyPoint(8, 8), new PolyPoint(0, 8) };
            Assert.Equal(64, PolyPoint.GetArea(small), 0);
        }

        // A triangle whose corner sits on the square's lower edge cuts a corner off the square:
        // the edge is split at that corner, so the rest is a five-cornered outline.
        [Fact]
        public void DifferenceSplitsEdgeAtTouchingCorner()
        {
            var a = new List<PolyPoint> { new PolyPoint(0, 0), new PolyPoint(100, 0), new PolyPoint(100, 100), new PolyPoint(0, 100) };
            var b = new List<PolyPoint> { new PolyPoint(50, 0), new PolyPoint(150, 50), new PolyPoint(150, -50) };
            var rest = PolyPoint.Difference(a, b);
            Assert.Equal(new[] { 5 }, rest.Select(r => r.Count));
            Assert.Equal(9375, Math.Abs(PolyPoint.GetArea(rest[0])), 0);
        }

        // A square topped by a clockwise half circle, less a slot cut down into the arc's top:
        // the arc's pieces keep the outline's order, so one outline of eight corners comes back.
        [Fact]
        public void DifferenceKeepsClockwiseArcPiecesInOrder()
        {
            var a = new List<PolyPoint> { new PolyPoint(0, 0), new PolyPoint(0, 100, -1), new PolyPoint(100, 100), new PolyPoint(100, 0) };
            var b = new List<PolyPoint> { new PolyPoint(40, 120), new PolyPoint(60, 120), new PolyPoint(60, 200), new PolyPoint(40, 200) };
            var rest = PolyPoint.Difference(a, b);
            Assert.Equal(new[] { 8 }, rest.Select(r => r.Count));
        }

        // A 100 cube and one moved onto its corner cut each other's faces; each cut face is split
        // into pieces that tile it, so the union's triangles keep both cubes' area. A cube moved
        // clear of the other is kept whole beside it.
        [Fact]
        public void UnionSplitsFacesIntoPiecesThatTileThem()
        {
            foreach (var by in new[] { new Vector3d(50, 50, 50), new Vector3d(30, 40, 50), new Vector3d(200, 0, 0) })
            {
                var moved = Snow.Bod.Solid.Cuboid(100, 100, 100);
                moved.Transform(Matrax3d.CreateTranslated(by));
                var u = Snow.Bod.Solid.Union(Snow.Bod.Solid.Cuboid(100, 100, 100), moved);
                var vts = (Point3d[])typeof(Snow.Bod.Solid).GetField("vts", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(u);
                var iis = (int[])typeof(Snow.Bod.Solid).GetField("iis", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(u);
                double area = 0;
                for (int i = 2; i < iis.Length; i += 3)
                    area += ((vts[iis[i - 1]] - vts[iis[i - 2]]) % (vts[iis[i]] - vts[iis[i - 2]])).Length() / 2;
                Assert.Equal(120000, area, 6);
            }
        }

        // The mesh union of a 100 cube and one moved (30,40,50) keeps the outside part of both
        // surfaces: each loses 70 x 60, 60 x 50 and 70 x 50 inside the other, so 2 x (60000 - 10700).
        [Fact]
        public void MeshUnionKeepsBothOutsideSurfaces()
        {
            var t1 = Tnetwork.Cube(new Point3d(0, 0, 0), Vector3d.ZAxis, 100, 100, 100);
            var t2 = Tnetwork.Cube(new Point3d(30, 40, 50), Vector3d.ZAxis, 100, 100, 100);
            Tnetwork.Union(ref t1, ref t2);
            var g = new TriangleArea();
            t1.Draw(g);
            Assert.Equal(98600, g.Area, 6);
        }

        // Sums the area of the triangles a mesh draws as three lines each.
        class TriangleArea : Geometry
        {
            internal double Area;
            List<Point3d> ps = new List<Point3d>();
            internal TriangleArea() : base(null) { }
            public override void SetColor(Color c) { }
            public override void DrawLine(Point3d sp, Point3d ep)
            {
                ps.Add(sp);
                if (ps.Count < 3) return;
                Area += ((ps[1] - ps[0]) % (ps[2] - ps[0])).Length() / 2;
                ps.Clear();
            }
        }

        // Mouse input as the control receives it.
        static void Mouse(SnowDraw draw, string what, MouseButtons button, Point3d at)
        {
            Point p = draw.FormPoint(at);
            var args = new MouseEventArgs(button, 1, p.X, p.Y, 0);
            typeof(Control).GetMethod(what, BindingFlags.Instance | BindingFlags.NonPublic, null, new[] { typeof(MouseEventArgs) }, null).Invoke(draw, new object[] { args });
        }

        static void Click(SnowDraw draw, Point3d at, MouseButtons button = MouseButtons.Left)
        {
            Pump(100);
            Mouse(draw, "OnMouseMove", MouseButtons.None, at);
            Mouse(draw, "OnMouseDown", button, at);
            Mouse(draw, "OnMouseUp", button, at);
            Pump(100);
        }

        // Lets the command thread run and reach its next prompt.
        static void Pump(int ms)
        {
            var until = DateTime.Now.AddMilliseconds(ms);
            while (DateTime.Now < until)
            {
                Application.DoEvents();
                System.Threading.Thread.Sleep(5);
            }
        }

        [Fact]
        public void LineCommandDrawsThePickedPoints()
        {
            var (form, draw) = NewDrawing();
            using (form)
            {
                draw.Command("l");
                Click(draw, P3(100, 100));
                Click(draw, P3(200, 150));
                Click(draw, P3(200, 150), MouseButtons.Right);
                var line = Assert.Single(draw.ToList());
                var seg = Assert.IsAssignableFrom<ISegment2D>(line);
                Assert.Equal(draw.GetPoint(draw.FormPoint(P3(100, 100))).X, seg.Start.X, 6);
                Assert.Equal(draw.GetPoint(draw.FormPoint(P3(200, 150))).Y, seg.End.Y, 6);
            }
        }

        // The trim and extend commands are registered under their string-table names,
        // which the stand-in table gives as the id numbers.
        [Fact]
        public void TrimAndExtendCommands()
        {
            var across = new DbLine(P3(50, 100), P3(350, 100));
            var wall = new DbLine(P3(200, 50), P3(200, 250));
            var (form, draw) = NewDrawing(across, wall);
            using (form)
            {
                // Trim: the wall is the cutting edge, the click on the right part cuts it away.
                draw.Command("5330");
                Click(draw, P3(200, 200));
                Click(draw, P3(200, 200), MouseButtons.Right);
                Click(draw, P3(300, 100));
                Click(draw, P3(300, 100), MouseButtons.Right);
                var kept = draw.ToList().OfType<ISegment2D>().Single(e => e != (ISegment2D)wall);
                Assert.Equal(50, Math.Min(kept.Start.X, kept.End.X), 6);
                Assert.Equal(200, Math.Max(kept.Start.X, kept.End.X), 6);

                // Extend: a short line picked near its end reaches the wall.
                var stub = new DbLine(P3(100, 200), P3(150, 200));
                draw.AddEntity(stub);
                draw.Commit();
                Pump(200);
                draw.Command("5342");
                Click(draw, P3(200, 60));
                Click(draw, P3(200, 60), MouseButtons.Right);
                Click(draw, P3(145, 200));
                Click(draw, P3(145, 200), MouseButtons.Right);
                Assert.Equal(200, stub.EndPoint().X, 6);

            }
        }

        // A picked point or a typed radius of a few units gives a circle of that radius.
        [Fact]
        public void CircleCommandDrawsSmallCircles()
        {
            var (form, draw) = NewDrawing();
            using (form)
            {
                draw.Command("c");
                Click(draw, P3(100, 100));
                Click(draw, P3(108, 100));
                var picked = Assert.IsType<AcCircle2D>(Assert.Single(draw.ToList()));
                Point3d centre = draw.GetPoint(draw.FormPoint(P3(100, 100)));
                Assert.Equal((draw.GetPoint(draw.FormPoint(P3(108, 100))) - centre).Length(), picked.Radius, 6);

                draw.Command("c");
                Click(draw, P3(200, 100));
                draw.SetMouseString("5", 0);
                Click(draw, P3(200, 100), MouseButtons.Right);
                Assert.Equal(2, draw.ToList().OfType<AcCircle2D>().Count());
                Assert.Contains(draw.ToList().OfType<AcCircle2D>(), c => c.Radius == 5);
            }
        }

        // Segments picked together with a trimmed one, but not cut themselves, stay in the drawing.
        [Fact]
        public void TrimKeepsPickedSegmentsThatAreNotCut()
        {
            var across = new DbLine(P3(50, 100), P3(350, 100));
            var wall = new DbLine(P3(200, 50), P3(200, 250));
            var beside = new DbLine(P3(250, 102), P3(350, 102));
            var (form, draw) = NewDrawing(across, wall, beside);
            using (form)
            {
                draw.Command("5330");
                Click(draw, P3(200, 200));
                Click(draw, P3(200, 200), MouseButtons.Right);
                // A crossing box, dragged right to left, picks both the crossed and the other line.
                Click(draw, P3(320, 110));
                Click(draw, P3(300, 95));
                Click(draw, P3(300, 95), MouseButtons.Right);
                var lines = draw.ToList().OfType<ISegment2D>().ToList();
                Assert.Equal(3, lines.Count);
                Assert.Contains(lines, l => l.Start.Y == 100 && Math.Max(l.Start.X, l.End.X) == 200);
                Assert.Contains(lines, l => l.Start.Y == 102 && l.Start.X == 250 && l.End.X == 350);
            }
        }

        // Printing draws the entities of a drawing range onto the page, y flipped (world up is page up).
        [Fact]
        public void PrintingDrawsTheRangeOntoThePage()
        {
            var line = new DbLine(P3(0, 75), P3(100, 75)) { Color = Color.Black };
            var (form, draw) = NewDrawing(line);
            using (form)
            using (var page = new Bitmap(200, 200))
            using (var g = System.Drawing.Graphics.FromImage(page))
            {
                g.Clear(Color.White);
                draw.PrintingEntity(g, null, P(0, 0), P(100, 100), new Rectangle(0, 0, 200, 200), true, 0, 1, 1);
                Func<int, bool> inked = y => Enumerable.Range(20, 160).All(x => page.GetPixel(x, y).ToArgb() != Color.White.ToArgb());
                Assert.True(inked(49) || inked(50) || inked(51));
                Assert.False(inked(150));
            }
        }

        // Undo takes back the last recorded group and redo puts it back.
        [Fact]
        public void UndoAndRedoOfAnAddedEntity()
        {
            var (form, draw) = NewDrawing(new DbLine(P3(0, 0), P3(10, 10)));
            using (form)
            {
                var circle = new DbCircle(P3(50, 50), 5);
                draw.StartRecord();
                draw.AddEntity(circle);
                draw.EndRecord();
                Assert.Equal(2, draw.Count());
                draw.PushRecord();
                Assert.DoesNotContain(circle, draw.ToList());
                Assert.Equal(1, draw.Count());
                draw.PopRecord();
                Assert.Contains(circle, draw.ToList());
            }
        }
    }
}
