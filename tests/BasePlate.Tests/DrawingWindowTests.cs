using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using BasePlate;
using EControls;
using Grand;
using OfficeToolStrip;
using Snow;
using Xunit;
using static Rebar.Tests.MainProgram;

namespace BasePlate.Tests
{
    // The drawing window's jobs on the main window as Program.Main makes it: drawings added and opened
    // from the catalogue, commands typed into the drawing's command line, clicks given to the drawing.
    public class DrawingWindowTests : IDisposable
    {
        // The window is shared by every test of the process: each test here leaves it with no drawings.
        public void Dispose()
        {
            Catalog.CloseForm();
            Field<EProject>(Main, "project").DrawingS.Clear();
            Pump(100);
        }

        // A new drawing holding these entities, added to the catalogue and opened by a click on its node.
        static void Open(params Entity[] es)
        {
            Catalog.AddDrawing("添加新图纸", es.ToList());
            Rebar.Tests.MainProgram.Open(Tree.Nodes[Tree.Nodes.Count - 1]);
        }

        // Text typed into the drawing's command line (clear of the main window's status strip), then Enter.
        static void Type(string text)
        {
            TextBox line = Find<TextBox>(Find<EFormMDI>(Main).Single().CurrentForm).Single();
            StatusStrip strip = Field<StatusStrip>(Main, "statusStrip1");
            Assert.False(line.RectangleToScreen(line.ClientRectangle).IntersectsWith(strip.RectangleToScreen(strip.ClientRectangle)));
            line.Text = text;
            Call(line, "OnKeyDown", new KeyEventArgs(Keys.Enter));
            Pump(200);
        }

        // The name the drawing registered for one of Snow's edit commands.
        static string NameOf(string method) => Field<Dictionary<string, SnowDraw.CommandVoid>>(Draw, "myCommandS").First(k => k.Value.Method.Name == method).Key;

        // A click on the drawing, released as a user's is.
        static void Click(double x, double y, MouseButtons b = MouseButtons.Left) => Rebar.Tests.MainProgram.Click(x, y, b, true);

        // "l" typed into the command line, three clicks and a right click draw two lines.
        [Fact]
        public void TypedNameDrawsLines()
        {
            Open();
            Type("l");
            Click(0, 0); Click(200, 0); Click(200, 100);
            Click(0, 0, MouseButtons.Right);
            Idle();
            Assert.Equal(2, All<AcLine2D>().Count);
        }

        // A click on a line selects it, and the property panel (图属性) shows it.
        [Fact]
        public void ClickSelectsLineIntoPropertyPanel()
        {
            Open(Line(-200, 0, 200, 0));
            AcLine2D line = All<AcLine2D>().Single();
            Click(100, 0);
            Assert.Same(line, Draw.SeleEntityS.Single());
            Assert.Same(line, All(Main).OfType<PropertyGrid>().First(g => g.SelectedObject != null).SelectedObject);
        }

        // A clicked line is moved by the move command's name and two points, then deleted by the delete command's name.
        [Fact]
        public void EditCommandsMoveAndDeleteSelection()
        {
            Open(Line(-200, 0, 200, 0));
            AcLine2D line = All<AcLine2D>().Single();
            Click(100, 0);
            Type(NameOf("MoveSelection"));
            Click(0, 0); Click(0, 100);
            Idle();
            Assert.Equal(new Point2d(-200, 100), line.Start);
            Click(100, 100);
            Type(NameOf("DeleteSelection"));
            Idle();
            Assert.Empty(All<AcLine2D>());
        }

        // The view turned by view rotation's number and a typed 30.
        static void TurnView()
        {
            Type(NameOf("SetUcsRotation"));
            Draw.SetMouseString("30", 0);
            Call(Draw, "OnKeyDown", new KeyEventArgs(Keys.Enter));
            Idle();
        }

        // A click where the turned view shows a drawing point (a few pixels off it), the mouse resting there first.
        static void ClickTurned(double x, double y)
        {
            System.Drawing.Point p = Draw.FormPoint(Matrax3d.CreateRotate(Vector3d.ZAxis, Math.PI / 6) * new Point3d(x, y, 0));
            Call(Draw, "OnMouseMove", new MouseEventArgs(MouseButtons.None, 0, p.X + 3, p.Y - 2, 0));
            Pump(500);
            Call(Draw, "OnMouseDown", new MouseEventArgs(MouseButtons.Left, 1, p.X + 3, p.Y - 2, 0));
            Call(Draw, "OnMouseUp", new MouseEventArgs(MouseButtons.Left, 1, p.X + 3, p.Y - 2, 0));
            Pump(200);
        }

        // In a turned view the line command still snaps to a line's end.
        [Fact]
        public void TurnedViewSnapsToLineEnd()
        {
            Open(Line(-200, 0, 200, 0), Line(-200, -100, -200, 100));
            TurnView();
            Type("l");
            ClickTurned(200, 0);
            Click(0, 100); Click(0, 0, MouseButtons.Right);
            Idle();
            AcLine2D drawn = All<AcLine2D>().Single(l => l.Start.X > -200);
            Assert.Equal(200, drawn.Start.X, 6);
            Assert.Equal(0, drawn.Start.Y, 6);
        }

        // In a turned view a clicked line's end grip takes the click where the view shows it, and the next click moves it.
        [Fact]
        public void TurnedViewGripMovesLineEnd()
        {
            Open(Line(-200, 0, 200, 0), Line(-200, -100, -200, 100));
            AcLine2D line = All<AcLine2D>().First(l => l.End.X == 200);
            TurnView();
            ClickTurned(0, 0);
            ClickTurned(200, 0);
            ClickTurned(100, 100);
            Assert.True(line.End.Y > 90);
        }

        // A clicked circle scaled by the scale command's number, a base point and a typed 2 has twice the radius.
        [Fact]
        public void ScaleCommandScalesCircleRadius()
        {
            Open(new AcCircle2D(new Point2d(0, 0), 100), Line(-300, -300, 300, 300));
            AcCircle2D circle = All<AcCircle2D>().Single();
            Click(100, 0);
            Type(NameOf("ScaleSelection"));
            Click(0, 0);
            Draw.SetMouseString("2", 0);
            Call(Draw, "OnKeyDown", new KeyEventArgs(Keys.Enter));
            Idle();
            Assert.Equal(200, circle.Radius, 6);
        }

        // A clicked polyline whose segment bends clockwise (bulge -1) explodes, by the explode command's number, into
        // the arc it shows.
        [Fact]
        public void ExplodeKeepsClockwiseArc()
        {
            Open(new AcPolyline2D(new[] { new PolyPoint(-100, 0, -1), new PolyPoint(100, 0) }, 1, false), Line(-300, -300, 300, 300));
            Click(0, 100);
            Type(NameOf("ExplodeSelection"));
            Idle();
            Assert.Equal(100, All<DbArc>().Single().MidPoint.Y, 6);
        }

        // A clicked arc (as explode or a CAD file gives it) follows its end grip dragged to a new place.
        [Fact]
        public void ArcEndGripMovesArcEnd()
        {
            Open(new DbArc(new Point3d(0, 0, 0), 100, 0, Math.PI / 2), Line(-300, 300, 300, -300));
            DbArc arc = All<DbArc>().Single();
            Click(70.7, 70.7);
            Click(0, 100);
            Click(-100, 0);
            Assert.InRange(arc.EndPoint.X, -102, -98);
        }

        // A clicked quarter arc mirrored, by the mirror command's number, across the vertical axis through its centre is
        // the quarter on the other side (not the rest of the circle).
        [Fact]
        public void MirrorGivesMirroredArc()
        {
            Open(new AcArc2D(new Point2d(0, 0), 100, 0, Math.PI / 2), Line(-300, 300, 300, -300));
            Click(70.7, 70.7);
            Type(NameOf("MirrorSelection"));
            Click(0, 0); Click(0, 200);
            Idle();
            Assert.InRange(All<AcArc2D>().Last().MidPoint.X, -75, -65);
        }

        // A two-line text whose lines break as Windows' Enter breaks them (\r\n), edited in place (a click and a double
        // click on it, a character typed, a click away), keeps its two lines.
        [Fact]
        public void InPlaceEditKeepsTextLines()
        {
            Open(new DbMText(new Point3d(0, 0, 0), "12\r\n34", 100, 0, 0, 0.7), Line(-300, 300, 300, -300));
            Click(10, 50);
            System.Drawing.Point p = Draw.FormPoint(new Point3d(10, 50, 0));
            Call(Draw, "OnMouseDoubleClick", new MouseEventArgs(MouseButtons.Left, 2, p.X, p.Y, 0));
            Call(Draw, "OnKeyDown", new KeyEventArgs(Keys.Right));
            typeof(SnowDraw).GetMethod("WndProc", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(Draw, new object[] { Message.Create(Draw.Handle, 0x102, (IntPtr)'5', IntPtr.Zero) });
            Click(-250, -250);
            Assert.Equal(new[] { "152", "34" }, All<DbMText>().Single().text.Split('\n'));
        }

        // A vertical aligned dimension drawn by d from top to bottom shows its number upright, outside its line: a click
        // there selects it.
        [Fact]
        public void AlignedDimensionDrawnDownwardsShowsNumberOutside()
        {
            NewDrawing(Line(-2000, -2000, 2000, 2000));
            Type("d");
            Click(0, 1000); Click(0, -1000); Click(-500, 0);
            Idle();
            Click(-630, 0);
            Assert.IsType<AcDimAligned>(Draw.SeleEntityS.Single());
        }

        // A vertical linear dimension measured from top to bottom keeps its number outside its line when moved by the
        // move command's number: a click there selects it.
        [Fact]
        public void MovedLinearDimensionKeepsNumberOutside()
        {
            NewDrawing(Line(-2000, -2000, 2000, 2000), new AcDimLinear(Math.PI / 2, new Point2d(0, 1000), new Point2d(0, -1000), new Point2d(-500, 0)));
            Click(-500, 500);
            Type(NameOf("MoveSelection"));
            Click(0, 500); Click(100, 500);
            Idle();
            Call(Draw, "OnKeyDown", new KeyEventArgs(Keys.Escape));
            Click(-530, 0);
            Assert.IsType<AcDimLinear>(Draw.SeleEntityS.Single());
        }

        // Dimensions from three drawings whose style of one name differs in each open in one drawing, each keeping a
        // style of its own.
        [Fact]
        public void ClashingDimensionStylesOpenInOneDrawing()
        {
            Open(Enumerable.Range(0, 3).Select(i =>
            {
                var from = new SnowDraw();
                from.DimTypeS["d"] = new DimType(0, 50, 100 + i);
                var dim = new AcDimAligned(new Point2d(0, 0), new Point2d(1000, 0), new Point2d(500, 300)) { DimTypeName = "d" };
                from.AddEntity(dim);
                return (Entity)dim;
            }).ToArray());
            Assert.Equal(3, All<AcDimAligned>().Select(d => d.DimTypeName).Distinct().Count());
        }

        // 红  色 picked in the colour box (编辑 tab) makes the selected line red.
        [Fact]
        public void ColourBoxRecoloursSelection()
        {
            Open(Line(-200, 0, 200, 0));
            AcLine2D line = All<AcLine2D>().Single();
            Click(100, 0);
            ComboBox shown = All(Main).OfType<ComboBox>().Single(c => c.Items.Contains("红  色"));
            shown.SelectedIndex = shown.Items.IndexOf("红  色");
            Assert.Equal(System.Drawing.Color.Red.ToArgb(), line.Color.ToArgb());
        }

        // 打印 on an open drawing asks for the region's corners and shows the print window (closed as a user would);
        // its sheet shows the region at one scale on both axes (the 400 x 200 line inks twice as wide as high).
        [Fact]
        public void PrintShowsPrintingForm()
        {
            Open(Line(-200, -100, 200, 100));
            bool shown = false;
            double ratio = 0;
            var timer = new Timer { Interval = 100 };
            timer.Tick += (s, e) =>
            {
                var f = Application.OpenForms.OfType<PrintingForm>().FirstOrDefault();
                if (f == null || !f.Visible) return;
                timer.Stop();
                shown = true;
                Panel sheet = f.Controls.OfType<Panel>().Single();
                var page = new System.Drawing.Bitmap(sheet.Width, sheet.Height);
                sheet.DrawToBitmap(page, sheet.ClientRectangle);
                var ink = (from x in Enumerable.Range(0, page.Width) from y in Enumerable.Range(0, page.Height)
                           where page.GetPixel(x, y).ToArgb() != System.Drawing.Color.White.ToArgb() select new System.Drawing.Point(x, y)).ToList();
                ratio = (double)(ink.Max(p => p.X) - ink.Min(p => p.X)) / (ink.Max(p => p.Y) - ink.Min(p => p.Y));
                f.Close();
            };
            timer.Start();
            Field<RibbonButton>(Main, "Button_print").PerformClick();
            Pump(200);
            Click(-250, -150); Click(250, 150);
            Until(() => shown);
            Idle();
            Assert.True(shown);
            Assert.Equal(2, ratio, 1);
        }

        // A double click on a drawing's tab closes the drawing's window and its tab.
        [Fact]
        public void DoubleClickedTabClosesDrawing()
        {
            Open();
            TabControl tabs = Find<TabControl>(Find<EFormMDI>(Main).Single()).Single();
            TabPage page = tabs.SelectedTab;
            Form form = Find<EFormMDI>(Main).Single().CurrentForm;
            System.Drawing.Rectangle r = tabs.GetTabRect(tabs.SelectedIndex);
            Call(tabs, "OnMouseDoubleClick", new MouseEventArgs(MouseButtons.Left, 2, r.X + r.Width / 2, r.Y + r.Height / 2, 0));
            Pump(200);
            Assert.DoesNotContain(page, tabs.TabPages.Cast<TabPage>());
            Assert.True(form.IsDisposed);
        }

        // A line shown in the property panel is let go when its drawing's window closes, so no edit there reaches the
        // closed drawing (its disposed control crashed the program on the edit's undo record).
        [Fact]
        public void ClosedDrawingLeavesPropertyPanel()
        {
            Open(Line(-200, 0, 200, 0));
            Click(100, 0);
            PropertyGrid grid = All(Main).OfType<PropertyGrid>().Single(g => g.SelectedObject is AcLine2D);
            Catalog.CloseForm();
            Pump(200);
            Assert.Null(grid.SelectedObject);
        }

        // A name Drawing.Name refuses (with a space) leaves the old name in the tree.
        [Fact]
        public void RefusedRenameKeepsOldName()
        {
            Open();
            TreeNode node = Tree.Nodes[Tree.Nodes.Count - 1];
            string old = node.Text;
            node.BeginEdit();
            Pump(100);
            All(Tree).OfType<TextBox>().Single().Text = "a b";
            node.EndEdit(false);
            Pump(100);
            Assert.Equal(old, node.Text);
        }

        // A saved project opens from the recent-file list (ribbon 打开's drop-down) into the catalogue, with its drawing's line.
        [Fact]
        public void RecentFileOpensProject()
        {
            EProject p = new EProject();
            p.AddDrawing("最近", new List<Entity> { Line(0, 0, 100, 0) });
            string path = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "recent-" + Guid.NewGuid().ToString("N") + ".db");
            p.SaveFile(path);
            Call(Main, "AddPath", path);
            Call(Main, "AddPathMenuItem");
            RibbonButton open = Field<RibbonButton>(Main, "Button_OpenFile");
            ((RibbonButton)open.DropDownItems.Cast<RibbonItem>().First(i => i.Text.Contains(System.IO.Path.GetFileName(path)))).PerformClick();
            Pump(200);
            Assert.Equal("最近", Tree.Nodes.Cast<TreeNode>().Single().Text);
            Assert.IsType<AcLine2D>(Field<EProject>(Main, "project").DrawingS.Single().EntityS.Single());
        }

        // A project whose drawings were saved in format version 2 (no dynamic fields after the entities) opens with all
        // of them.
        [Fact]
        public void Version2ProjectOpensEveryDrawing()
        {
            var f = new SnowFile();
            f.Write(new byte[20]); f.WriteInt32(1); f.WriteColor(Entity.DefaultColor); f.WriteInt32(0);
            f.WriteInt32(2);
            foreach (string name in new[] { "甲", "乙" })
            {
                f.WriteInt32(2); f.WriteString(name); f.WriteBool(true); f.WriteBool(true); f.WriteInt32(0); f.WriteInt32(0);
            }
            string path = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "v2-" + Guid.NewGuid().ToString("N") + ".db");
            System.IO.File.WriteAllBytes(path, f.ToArray());
            EProject p = new EProject();
            p.OpenFile(path);
            Assert.Equal(new[] { "甲", "乙" }, p.DrawingS.Select(d => d.Name));
        }

        // A recent file that no longer reads as a project shows its message and leaves the catalogue as empty as the
        // project then is, so no drawing shows there that 保存 would not write.
        [Fact]
        public void FailedRecentFileEmptiesCatalogue()
        {
            Open(Line(0, 0, 100, 0));
            string path = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "broken-" + Guid.NewGuid().ToString("N") + ".db");
            System.IO.File.WriteAllText(path, "not a project");
            Call(Main, "AddPath", path);
            Call(Main, "AddPathMenuItem");
            CloseMessageBox();
            RibbonButton open = Field<RibbonButton>(Main, "Button_OpenFile");
            ((RibbonButton)open.DropDownItems.Cast<RibbonItem>().First(i => i.Text.Contains(System.IO.Path.GetFileName(path)))).PerformClick();
            Pump(300);
            Assert.Empty(Tree.Nodes);
        }

        // 打开 CAD on a file that is not a drawing shows its message, and the program goes on.
        [Fact]
        public void BadCadFileShowsMessage()
        {
            string path = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "not-a-drawing.snd");
            System.IO.File.WriteAllText(path, "not a drawing");
            // Mono's open dialog starts in the last folder it used, else the desktop, and refuses a name typed while
            // that folder is missing; a user's desktop exists.
            System.IO.Directory.CreateDirectory(Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory));
            // The open dialog answered as a user would: the file's name typed, then Open.
            var timer = new Timer { Interval = 100 };
            timer.Tick += (s, e) =>
            {
                Form d = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.GetType().Name.Contains("DialogForm") && f.Visible);
                if (d == null) return;
                timer.Stop();
                All(d).OfType<ComboBox>().First(c => c.DropDownStyle == ComboBoxStyle.DropDown).Text = path;
                All(d).OfType<Button>().First(b => b.Text.Replace("&", "") == "Open").PerformClick();
            };
            timer.Start();
            string[] text = { null };
            var boxes = new Timer { Interval = 100 };
            boxes.Tick += (s, e) =>
            {
                Form f = Application.OpenForms.Cast<Form>().FirstOrDefault(x => x.GetType().Name.Contains("MessageBox"));
                if (f == null) return;
                boxes.Stop();
                // The message box draws its text itself: it is read from the box's string fields.
                text[0] = string.Join(" ", f.GetType().GetFields(BindingFlags.Instance | BindingFlags.NonPublic).Where(x => x.FieldType == typeof(string)).Select(x => x.GetValue(f)));
                f.Close();
            };
            boxes.Start();
            Field<RibbonButton>(Main, "Button_OpenDWG").PerformClick();
            Pump(300);
            Assert.Contains("无法打开", text[0]);
            Assert.True(Main.Visible);
        }
    }
}
