using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Peach;
using Xunit;

namespace Peach.Tests
{
    public class PeachTests
    {
        private readonly Document doc;

        /// <summary>
        /// Settings gets a fresh 平板设置 so values set by one test do not carry into another; each
        /// test also gets a new, empty active document.
        /// </summary>
        public PeachTests()
        {
            new PeachApp().Initialize();
            平板窗口.Settings = new 平板设置();
            doc = Autodesk.AutoCAD.ApplicationServices.Application.DocumentManager.MdiActiveDocument = new Document();
        }

        private ObjectId Add(Entity e)
        {
            using (Transaction t = doc.Database.TransactionManager.StartTransaction())
            {
                var bt = (BlockTable)t.GetObject(doc.Database.BlockTableId, OpenMode.ForRead);
                ObjectId id = ((BlockTableRecord)t.GetObject(bt[BlockTableRecord.ModelSpace], OpenMode.ForWrite)).AppendEntity(e);
                t.Commit();
                return id;
            }
        }

        private List<Entity> Model()
        {
            using (Transaction t = doc.Database.TransactionManager.StartTransaction())
            {
                var bt = (BlockTable)t.GetObject(doc.Database.BlockTableId, OpenMode.ForRead);
                return ((BlockTableRecord)t.GetObject(bt[BlockTableRecord.ModelSpace], OpenMode.ForRead)).Select(id => (Entity)t.GetObject(id, OpenMode.ForRead)).ToList();
            }
        }

        private static Line BanLine()
        {
            var line = new Line(new Point3d(0, 0, 0), new Point3d(4000, 0, 0));
            line.XData = new ResultBuffer(new TypedValue(1001, "Steel"), new TypedValue(1071, 3), new TypedValue(1071, 100),
                new TypedValue(1000, "C10@200"), new TypedValue(1010, new Point3d(2000, 0, 0)));
            return line;
        }

        [Fact]
        public void SlabRebarDrawsTheBarBetweenLabelledLengthsAndErasesTheSketch()
        {
            var sketch = new Polyline();
            sketch.AddVertexAt(0, new Point2d(-1200, 1500), 0, 0, 0);
            sketch.AddVertexAt(1, new Point2d(1400, 1500), 0, 0, 0);
            ObjectId[] picked =
            {
                Add(new Line(new Point3d(0, 0, 0), new Point3d(0, 3000, 0))),
                Add(new Line(new Point3d(200, 0, 0), new Point3d(200, 3000, 0))),
                Add(sketch),
                Add(new DBText { TextString = "1200", Position = new Point3d(-700, 1600, 0) }),
                Add(new DBText { TextString = "1200", Position = new Point3d(700, 1600, 0) }),
                Add(new DBText { TextString = "C12@150", Position = new Point3d(-300, 1550, 0) }),
            };
            // The first queued set answers the selection prompt, the second the command's next
            // pick.
            doc.Editor.Input.Enqueue(picked);
            doc.Editor.Input.Enqueue(new[] { Add(new Line(new Point3d(-500, 0, 0), new Point3d(-500, 3000, 0))) });
            doc.Editor.Command("SLABREBAR");

            // The bar is expected at the Y of the "C12@150" text (1550), not at the sketch's 1500.
            Line bar = Model().OfType<Line>().Single(l => l.GetXDataForApplication("Steel") != null);
            // each side: 1200 to the support centre, less half the 200 support
            Assert.Equal(new Point3d(-1100, 1550, 0), bar.StartPoint);
            Assert.Equal(new Point3d(1300, 1550, 0), bar.EndPoint);
            TypedValue[] data = bar.XData.AsArray();
            Assert.Equal(11, data[1].Value);
            Assert.Equal("20C12", data[2].Value); // 3000 wide at 150, half a spacing clear at each edge
            // Only the sketch polyline and the spec text must be gone; the two "1200" labels are
            // not checked.
            Assert.DoesNotContain(Model(), e => e is Polyline || (e as DBText)?.TextString == "C12@150");
        }

        [Fact]
        public void SlabRebarSplitsABarLongerThanStockIntoTwoStaggeredBarsWithJoints()
        {
            // Supports at 0, 6000 and 12000, each 200 wide.
            var picked = new[] { 0, 200, 6000, 6200, 12000, 12200 }.Select(x => Add(new Line(new Point3d(x, 0, 0), new Point3d(x, 3000, 0)))).ToList();
            picked.Add(Add(new DBText { TextString = "C12@150", Position = new Point3d(3000, 1550, 0) }));
            doc.Editor.Input.Enqueue(picked.ToArray());
            doc.Editor.Input.Enqueue(new[] { Add(new Line(new Point3d(3000, 0, 0), new Point3d(3000, 3000, 0))) });
            doc.Editor.Command("SLABREBAR");

            Line[] bars = Model().OfType<Line>().Where(l => l.GetXDataForApplication("Steel") != null).ToArray();
            Assert.Equal(2, bars.Length);
            // The two bars are staggered 600 apart in Y, and their first joints (X of the tenth
            // data value) must not line up.
            Assert.Equal(600, bars[0].StartPoint.Y - bars[1].StartPoint.Y);
            double[] firstJoints = bars.Select(b => ((Point3d)b.XData.AsArray()[9].Value).X).ToArray();
            Assert.NotEqual(firstJoints[0], firstJoints[1]);
        }

        [Fact]
        public void SlabLabelCountsTheBarsAcrossTheSpanAtTheSpecTypedInTheSlabWindow()
        {
            doc.Editor.Command("SLABSETTINGS");
            var window = System.Windows.Forms.Application.OpenForms.OfType<平板窗口>().Single();
            var grid = window.Controls.OfType<PropertyGrid>().Single();
            // SelectedGridItem may be any row; climbing to the root lets Items search the whole
            // grid.
            GridItem root = grid.SelectedGridItem;
            while (root.Parent != null) root = root.Parent;
            GridItem x = Items(root).Single(g => g.Label == "XSpacingTable");
            x.PropertyDescriptor.SetValue(grid.SelectedObject, "C12@150");
            window.Close();

            // Four corners of a 6000 x 4000 slab, then two picks 4000 apart; 4000 / 150 ≈ 26.7,
            // and 27 bars are expected.
            foreach (var p in new[] { new Point3d(0, 0, 0), new Point3d(6000, 0, 0), new Point3d(6000, 4000, 0), new Point3d(0, 4000, 0), new Point3d(0, 0, 0), new Point3d(0, 4000, 0) })
                doc.Editor.Input.Enqueue(p);
            doc.Editor.Command("SLABLABEL");

            DBText label = Model().OfType<DBText>().Single();
            Assert.EndsWith(" 27C12@150 400", label.TextString);
            Assert.Equal(new Point3d(6000, 2000, 0), label.AlignmentPoint);
        }

        // A two-way slab picked first across its lower and upper supports (a-d, a vertical first
        // edge), then across its left and right ones (e-h): both labels sit at the slab's centre.
        [Fact]
        public void SlabLabelOfATwoWaySlabPickedUpwardsSitsAtTheSlabCentre()
        {
            // Inner faces lie at 200 and 4000 vertically, 200 and 6000 horizontally: (200 + 4000)
            // / 2 = 2100 and (200 + 6000) / 2 = 3100.
            foreach (var p in new[] { new Point3d(3000, 0, 0), new Point3d(3000, 200, 0), new Point3d(3000, 4000, 0), new Point3d(3000, 4200, 0),
                new Point3d(0, 2000, 0), new Point3d(200, 2000, 0), new Point3d(6000, 2000, 0), new Point3d(6200, 2000, 0) })
                doc.Editor.Input.Enqueue(p);
            doc.Editor.Command("SLABLABEL");

            Point3d[] at = Model().OfType<DBText>().Select(t => t.AlignmentPoint).ToArray();
            Assert.Equal(2, at.Length);
            Assert.Equal(new Point3d(3100, 2100, 0), new Point3d((at[0].X + at[1].X) / 2, (at[0].Y + at[1].Y) / 2, 0));
        }

        private static IEnumerable<GridItem> Items(GridItem item) => item.GridItems.Cast<GridItem>().SelectMany(g => new[] { g }.Concat(Items(g)));

        // The wall's far end typed 4000 from its start; the outline is written up to the first of
        // its hidden-named members (the colour and layer come after the polyline and its thickness).
        [Fact]
        public void WallOutlineEditedInTheEditorLandsAsAPolyline()
        {
            doc.Editor.Input.Enqueue(new Point3d(0, 0, 0));
            doc.Editor.Input.Enqueue(new Point3d(3000, 0, 0));
            // The editor is driven from a timer tick because Command does not return while the
            // window is open; ticks before the window exists do nothing.
            var timer = new Timer { Interval = 200 };
            timer.Tick += (s, e) =>
            {
                var window = System.Windows.Forms.Application.OpenForms.OfType<牆面窗口>().FirstOrDefault();
                if (window == null) return;
                timer.Stop();
                // wall[2] is the far end at (3000,0), matching the point order of the expected
                // outline.
                var wall = (WallLevel)window.CAD.Shapes[0];
                PointF at = window.CAD.ToScreen(wall[2].Point);
                Mouse(window.CAD, "OnMouseDown", at);
                Mouse(window.CAD, "OnMouseUp", at);
                TextBox box = window.CAD.Controls.OfType<TextBox>().Single();
                box.Text = "4000";
                // OnKeyDown is protected, so Enter is delivered by reflection.
                typeof(Control).GetMethod("OnKeyDown", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).Invoke(box, new object[] { new KeyEventArgs(Keys.Enter) });
                window.Controls.OfType<Button>().Single().PerformClick();
            };
            timer.Start();
            System.Exception error = Record.Exception(() => doc.Editor.Command("WALLOUTLINE"));

            // The command is expected to end in MissingMethodException; the polyline must still be
            // in the model.
            Assert.IsType<System.MissingMethodException>(error);
            Polyline outline = Model().OfType<Polyline>().Single();
            Assert.Equal(10, outline.Thickness);
            // The wall is 150 deep; its far corners follow the typed 4000, not the picked 3000.
            var expected = new[] { new Point2d(0, 150), new Point2d(0, 0), new Point2d(4000, 0), new Point2d(4000, 150) };
            for (int i = 0; i < 4; i++)
            {
                Assert.Equal(expected[i].X, outline.GetPoint2dAt(i).X, 2);
                Assert.Equal(expected[i].Y, outline.GetPoint2dAt(i).Y, 2);
            }
        }

        // A wall drawn up to the right shows up to the right in the editor (world Y up, as in the drawing).
        [Fact]
        public void WallOutlineEditorShowsTheWallTheWayUpOfTheDrawing()
        {
            doc.Editor.Input.Enqueue(new Point3d(0, 0, 0));
            doc.Editor.Input.Enqueue(new Point3d(3000, 1500, 0));
            var ink = new List<Point>();
            var timer = new Timer { Interval = 200 };
            timer.Tick += (s, e) =>
            {
                var window = System.Windows.Forms.Application.OpenForms.OfType<牆面窗口>().FirstOrDefault();
                if (window == null) return;
                timer.Stop();
                using (var b = new Bitmap(window.CAD.Width, window.CAD.Height))
                {
                    window.CAD.DrawToBitmap(b, new Rectangle(0, 0, b.Width, b.Height));
                    // X runs outermost, so ink is collected left to right and the last point is
                    // the rightmost.
                    for (int x = 0; x < b.Width; x++)
                        for (int y = 0; y < b.Height; y++)
                            if (b.GetPixel(x, y).R < 128) ink.Add(new Point(x, y));
                }
                window.Close();
            };
            timer.Start();
            doc.Editor.Command("WALLOUTLINE");

            // Screen Y grows downward, so a smaller Y on the right means the wall rises to the
            // right.
            Assert.True(ink.Last().Y < ink.First().Y);
        }

        /// <summary>
        /// The handlers are non-public, hence reflection; the point is cut to whole pixels.
        /// </summary>
        private static void Mouse(SmallCAD cad, string method, PointF at) =>
            typeof(SmallCAD).GetMethod(method, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).Invoke(cad, new object[] { new MouseEventArgs(MouseButtons.Left, 1, (int)at.X, (int)at.Y, 0) });

        [Fact]
        public void ExplodeOfASlabBarLineGivesBarCountAndLength()
        {
            Line line = BanLine();
            Add(line);
            var pieces = new DBObjectCollection();
            line.Explode(pieces);

            Assert.True(line.IsErased);
            Assert.Single(pieces.OfType<Polyline>());
            Assert.Equal(new[] { "11C10", "4000" }, pieces.OfType<DBText>().Select(t => t.TextString));
        }

        // A slab top bar (kind 11) 8000 long with one joint 3000 from its start lapped 600: its
        // pieces are labelled 3300 and 5300, so the lap mark spans 2700 to 3300.
        [Fact]
        public void ExplodeOfAJointedBarCentresTheLapMarkOnTheJoint()
        {
            var line = new Line(new Point3d(0, 0, 0), new Point3d(8000, 0, 0));
            line.XData = new ResultBuffer(new TypedValue(1001, "Steel"), new TypedValue(1071, 11), new TypedValue(1000, "10C12"), new TypedValue(1000, "GJ1"),
                new TypedValue(1000, ""), new TypedValue(1010, new Point3d()), new TypedValue(1010, new Point3d()), new TypedValue(1010, new Point3d(300, 300, 300)),
                new TypedValue(1040, 4000.0), new TypedValue(1010, new Point3d(3000, 0, 600)));
            Add(line);
            var pieces = new DBObjectCollection();
            line.Explode(pieces);

            Assert.Equal(new[] { "10%%13212GJ1", "3300", "5300" }, pieces.OfType<DBText>().Select(t => t.TextString));
            Polyline lap = pieces.OfType<Polyline>().First();
            // The lap mark is centred on the joint at 3000: 3000 ± 600 / 2.
            Assert.Equal(new[] { 2700.0, 3300.0 }, new[] { lap.GetPoint2dAt(0).X, lap.GetPoint2dAt(1).X }.OrderBy(x => x));
        }

        [Fact]
        public void DraggingAWidthGripStoresTheNewWidthAndCentresTheLine()
        {
            Line line = BanLine();
            Add(line);
            var grips = new GripDataCollection();
            line.GetGripPoints(grips, 1, 5, new Vector3d(0, 0, 1), GetGripPointsFlags.GripPointsOnly);
            var drag = new GripDataCollection();
            drag.Add(grips[0]);
            line.MoveGripPointsAt(drag, new Vector3d(0, -500, 0), MoveGripPointsFlags.Polar);

            // Dragging 500 outward widens 2000 to 2500; the line moves by half the drag, −250, to
            // stay centred.
            Assert.Equal(new Point3d(2500, 0, 0), line.XData.AsArray()[4].Value);
            Assert.Equal(new Point3d(0, -250, 0), line.StartPoint);
        }

        // A bar (kind 6) with a 300 hook and a 100 tail at its start: the tail's grip pulled 100 further out.
        [Fact]
        public void DraggingAHookTailGripOutLengthensTheTailWhereItIsDropped()
        {
            var line = new Line(new Point3d(0, 0, 0), new Point3d(6000, 0, 0));
            line.XData = new ResultBuffer(new TypedValue(1001, "Steel"), new TypedValue(1071, 6), new TypedValue(1041, 300.0), new TypedValue(1000, "C20@200"),
                new TypedValue(1012, new Point3d(0, 300, 100)), new TypedValue(1013, new Point3d(0, 0, 0)));
            Add(line);
            var grips = new GripDataCollection();
            line.GetGripPoints(grips, 1, 5, new Vector3d(0, 0, 1), GetGripPointsFlags.GripPointsOnly);
            var drag = new GripDataCollection();
            // Num 0 picks the tail grip at the start end.
            drag.Add(grips.OfType<ArcOffsetGrip>().Single(g => g.Num == 0));
            line.MoveGripPointsAt(drag, new Vector3d(-100, 0, 0), MoveGripPointsFlags.Polar);

            // The tail (Z) grows from 100 to 200 by the 100 drag; the hook (Y) stays 300.
            Assert.Equal(new Point3d(0, 300, 200), line.XData.AsArray()[4].Value);
        }

        [Fact]
        public void MovingAWallMovesItsPointsAndLabels()
        {
            var points = new List<double[]> { new double[] { 0, 150 }, new double[] { 0, 0 }, new double[] { 3000, 0 }, new double[] { 3000, 150 } };
            var left = new Y_Text("L", new PointF(10, 10), 120, 1);
            var wall = new WallLevel(points, 0, left, new Y_Text("R", new PointF(0, 0), 120, 1), new Y_Text("S", new PointF(0, 0), 120, 1));
            wall.Move(100, 50);

            Assert.Equal(new PointF(100, 50), wall[1].Point);
            // The label passed in is the one moved: (10,10) shifts to (110,60).
            Assert.Equal(new PointF(110, 60), left.InPoint);
        }
    }
}
