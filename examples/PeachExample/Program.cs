/*
 * Loads the Peach assembly and starts it as AutoCAD would, then drives several of its commands
 * against fresh drawings and prints each drawing's entities and XData. Each scenario makes a new
 * active document with NewDrawing, adds entities through AddTo's transactions, queues the answers
 * the editor's prompts take in order, and runs a command through Run. Other steps call entity
 * methods such as Explode and the grip queries directly. Windows the commands open are driven
 * through their controls: a property grid is set through a property descriptor, and the wall
 * editor gets mouse, key and button events from a polling timer.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Reflection;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;
using Peach;
using Forms = System.Windows.Forms;

namespace PeachExample
{
    /// <summary>
    /// Plays AutoCAD for the Peach plug-in: loads its start class, then on a drawing made for each
    /// runs SLABREBAR, SLABLABEL (after a spec typed in the SLABSETTINGS window), an explode of the bar
    /// it drew, a grip drag and WALLOUTLINE (a wall end typed in the editor), printing what they leave.
    /// </summary>
    internal static class Program
    {
        private static void Main()
        {
            // The plug-in is found by assembly name, and its start class comes from the
            // assembly-level ExtensionApplicationAttribute; Activator needs that class to have a
            // public parameterless constructor.
            Assembly plugin = Assembly.Load("Peach");
            var start = plugin.GetCustomAttribute<ExtensionApplicationAttribute>();
            ((IExtensionApplication)Activator.CreateInstance(start.Type)).Initialize();

            // SLABREBAR: two support edges, a sketched bar, two length labels, a spec label; then the marker line.
            Document doc = NewDrawing();
            // All six entities go into one ObjectId[] entry, so a single selection prompt receives
            // them together, in this order.
            ObjectId[] picked =
            {
                Add(new Line(new Point3d(0, 0, 0), new Point3d(0, 3000, 0))),
                Add(new Line(new Point3d(200, 0, 0), new Point3d(200, 3000, 0))),
                Add(Sketch(-1200, 1500, 1400, 1500)),
                Add(new DBText { TextString = "1200", Position = new Point3d(-700, 1600, 0), Height = 250 }),
                Add(new DBText { TextString = "1200", Position = new Point3d(700, 1600, 0), Height = 250 }),
                Add(new DBText { TextString = "C12@150", Position = new Point3d(-300, 1550, 0), Height = 250 }),
            };
            ObjectId marker = Add(new Line(new Point3d(-500, 0, 0), new Point3d(-500, 3000, 0)));
            // The editor hands one queued entry to each prompt in turn: the first selection prompt
            // gets the six picks and the next one gets the marker. An entry of the wrong type, or
            // an empty queue, makes that prompt a cancel.
            doc.Editor.Input.Enqueue(picked);
            doc.Editor.Input.Enqueue(new[] { marker });
            Run(doc, "SLABREBAR");

            // EXPLODE of the bar SLABREBAR drew, as AutoCAD's EXPLODE would: the overrule gives the pieces.
            Line bar = Model(doc).OfType<Line>().First(l => l.GetXDataForApplication("Steel") != null);
            Console.WriteLine("EXPLODE");
            using (Transaction t = doc.Database.TransactionManager.StartTransaction())
            {
                var pieces = new DBObjectCollection();
                // Explode leaves the bar itself in the drawing, so the printout shows both the bar
                // and its pieces.
                bar.Explode(pieces);
                foreach (Entity e in pieces) AddTo(doc, e);
                t.Commit();
            }
            Print(doc);

            // SLABSETTINGS: the X spec typed in the slab window's grid.
            Console.WriteLine("SLABSETTINGS");
            // The command opens the settings window; Single then requires exactly one such window
            // to be open.
            doc.Editor.Command("SLABSETTINGS");
            var slab = Forms.Application.OpenForms.OfType<平板窗口>().Single();
            var grid = slab.Controls.OfType<Forms.PropertyGrid>().Single();
            Forms.GridItem root = grid.SelectedGridItem;
            while (root.Parent != null) root = root.Parent;
            Forms.GridItem x = Items(root).Single(g => g.Label == "XSpacingTable");
            // The value is written through the property descriptor straight into the selected
            // object, without editing it in the grid, and then read back the same way.
            x.PropertyDescriptor.SetValue(grid.SelectedObject, "C12@150");
            Console.WriteLine("  XSpacingTable = " + x.PropertyDescriptor.GetValue(grid.SelectedObject));
            slab.Close();

            // SLABLABEL: points a to f of a one-way slab.
            doc = NewDrawing();
            // Six points a to f are queued; e and f repeat the first and fourth corners.
            foreach (var p in new[] { P(0, 0), P(6000, 0), P(6000, 4000), P(0, 4000), P(0, 0), P(0, 4000) }) doc.Editor.Input.Enqueue(p);
            Run(doc, "SLABLABEL");

            // Grip drag: a slab bar line (kind 3) 2000 wide; its first width grip is pulled 500 out.
            doc = NewDrawing();
            Line ban = new Line(new Point3d(0, 0, 0), new Point3d(4000, 0, 0));
            // DXF group codes: 1001 names the registered application, 1071 holds 32-bit integers,
            // 1000 a string and 1010 a point.
            ban.XData = new ResultBuffer(new TypedValue(1001, "Steel"), new TypedValue(1071, 3), new TypedValue(1071, 100),
                new TypedValue(1000, "C10@200"), new TypedValue(1010, new Point3d(2000, 0, 0)));
            Add(ban);
            var grips = new GripDataCollection();
            // Grip points are asked for with a view unit size of 1, a grip size of 5 and a view
            // along +Z.
            ban.GetGripPoints(grips, 1, 5, new Vector3d(0, 0, 1), GetGripPointsFlags.GripPointsOnly);
            Console.WriteLine("GRIP: " + grips.Count + " grips, width grips at " + string.Join(" ", grips.Cast<GripData>().Take(2).Select(g => g.GripPoint)));
            var drag = new GripDataCollection();
            // Only the first grip is moved, 500 units in the -Y direction.
            drag.Add(grips[0]);
            ban.MoveGripPointsAt(drag, new Vector3d(0, -500, 0), MoveGripPointsFlags.Polar);
            Print(doc);

            // EXPLODE of that slab bar line.
            Console.WriteLine("EXPLODE");
            var banPieces = new DBObjectCollection();
            ban.Explode(banPieces);
            foreach (Entity e in banPieces) AddTo(doc, e);
            Print(doc);

            // WALLOUTLINE: the wall's two ends picked; in the editor its far end is clicked, 4000 typed, OK.
            doc = NewDrawing();
            doc.Editor.Input.Enqueue(P(0, 0));
            doc.Editor.Input.Enqueue(P(3000, 0));
            var timer = new Forms.Timer { Interval = 200 };
            // Forms.Timer ticks arrive through a message loop, and Main runs none of its own, so
            // they come while the command's editor window is pumping messages.
            timer.Tick += (s, e) =>
            {
                var editor = Forms.Application.OpenForms.OfType<牆面窗口>().FirstOrDefault();
                if (editor == null) return;
                // The timer stops before the actions, so the click, typing and OK happen exactly
                // once.
                timer.Stop();
                // The third vertex of the first shape is converted to screen coordinates for the
                // mouse events.
                PointF at = editor.CAD.ToScreen(((WallLevel)editor.CAD.Shapes[0])[2].Point);
                Call(editor.CAD, "OnMouseDown", new Forms.MouseEventArgs(Forms.MouseButtons.Left, 1, (int)at.X, (int)at.Y, 0));
                Call(editor.CAD, "OnMouseUp", new Forms.MouseEventArgs(Forms.MouseButtons.Left, 1, (int)at.X, (int)at.Y, 0));
                Forms.TextBox box = editor.CAD.Controls.OfType<Forms.TextBox>().Single();
                box.Text = "4000";
                // The typed text is sent with an Enter key press, and then the window's single
                // button is clicked.
                Call(box, "OnKeyDown", new Forms.KeyEventArgs(Forms.Keys.Enter));
                editor.Controls.OfType<Forms.Button>().Single().PerformClick();
            };
            timer.Start();
            try
            {
                Run(doc, "WALLOUTLINE");
            }
            catch (Exception e)
            {
                // The colour, layer and length text go by hidden member names.
                Console.WriteLine("  error: " + e.GetType().Name);
                // An exception skips the Print inside Run, so the drawing is printed here instead.
                Print(doc);
            }
        }

        /// <summary>
        /// Flattens the grid tree in pre-order: each child, then its descendants, so a category A
        /// holding X and Y gives A, X, Y.
        /// </summary>
        private static IEnumerable<Forms.GridItem> Items(Forms.GridItem item) => item.GridItems.Cast<Forms.GridItem>().SelectMany(g => new[] { g }.Concat(Items(g)));

        /// <summary>
        /// Looks up the protected handler whose single parameter type equals the argument's exact
        /// type. Because it is invoked on the control, an override in the control's own class is
        /// the one that runs.
        /// </summary>
        private static void Call(Forms.Control c, string method, EventArgs e) =>
            typeof(Forms.Control).GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic, null, new[] { e.GetType() }, null).Invoke(c, new object[] { e });

        private static Document NewDrawing()
        {
            // Replaces the active document, so later calls to Add write into this new drawing.
            return Application.DocumentManager.MdiActiveDocument = new Document();
        }

        private static Point3d P(double x, double y) => new Point3d(x, y, 0);

        /// <summary>
        /// A two-vertex polyline with zero bulge and zero widths.
        /// </summary>
        private static Polyline Sketch(double x1, double y1, double x2, double y2)
        {
            var pl = new Polyline();
            pl.AddVertexAt(0, new Point2d(x1, y1), 0, 0, 0);
            pl.AddVertexAt(1, new Point2d(x2, y2), 0, 0, 0);
            return pl;
        }

        private static ObjectId Add(Entity e) => AddTo(Application.DocumentManager.MdiActiveDocument, e);

        private static ObjectId AddTo(Document doc, Entity e)
        {
            using (Transaction t = doc.Database.TransactionManager.StartTransaction())
            {
                var bt = (BlockTable)t.GetObject(doc.Database.BlockTableId, OpenMode.ForRead);
                var ms = (BlockTableRecord)t.GetObject(bt[BlockTableRecord.ModelSpace], OpenMode.ForWrite);
                ObjectId id = ms.AppendEntity(e);
                // The new entity is registered with the transaction before the commit.
                t.AddNewlyCreatedDBObject(e, true);
                t.Commit();
                return id;
            }
        }

        private static Entity[] Model(Document doc)
        {
            using (Transaction t = doc.Database.TransactionManager.StartTransaction())
            {
                var bt = (BlockTable)t.GetObject(doc.Database.BlockTableId, OpenMode.ForRead);
                var ms = (BlockTableRecord)t.GetObject(bt[BlockTableRecord.ModelSpace], OpenMode.ForRead);
                // ToArray runs inside the using block, so every entity is read before the
                // transaction is disposed.
                return ms.Select(id => (Entity)t.GetObject(id, OpenMode.ForRead)).ToArray();
            }
        }

        private static void Run(Document doc, string command)
        {
            Console.WriteLine(command);
            doc.Editor.Command(command);
            Print(doc);
        }

        private static void Print(Document doc)
        {
            foreach (Entity e in Model(doc))
            {
                string what;
                if (e is Line l) what = $"Line {l.StartPoint}-{l.EndPoint}";
                else if (e is Polyline p) what = "Polyline " + string.Join(" ", Enumerable.Range(0, p.NumberOfVertices).Select(i => p.GetPoint2dAt(i))) + (p.Thickness != 0 ? " thickness " + p.Thickness : "");
                else if (e is DBText x) what = $"Text \"{x.TextString}\" at {(x.HorizontalMode == TextHorizontalMode.TextLeft ? x.Position : x.AlignmentPoint)} h{x.Height}";
                else what = e.GetType().Name;
                Console.WriteLine($"  {what} layer {e.Layer}");
                ResultBuffer rb = e.XData;
                // XData is printed only for entities that carry it.
                if (rb != null) Console.WriteLine("    XData " + string.Join(" ", rb.AsArray().Select(v => v.ToString())));
            }
        }
    }
}
