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
    // Bridge's jobs on the main window as Program.Main makes it: MForm loads the plug-in from
    // DLL/EditDll.dat, each test opens a new drawing from the catalogue, and MForm.Command answers
    // the plug-in's commands.
    public class JobTests
    {
        static void Line(double x1, double y1, double x2, double y2) => Draw.AddEntity(new AcLine2D(new Point2d(x1, y1), new Point2d(x2, y2)));
        static void Text(string t, double x, double y) => Draw.AddEntity(new AcText(t, new Point3d(x, y, 0), 30));

        // A schedule drawn as lines and texts (编号/长度/数量 header, two rows, or the nine given
        // texts row by row, "" for an empty cell), picked for table recognition.
        static TableEntity Schedule(params string[] cells)
        {
            if (cells.Length == 0) cells = new[] { "编号", "长度", "数量", "N1", "1200", "4", "N2", "800", "6" };
            NewDrawing();
            foreach (var y in new[] { 300, 200, 100, 0 }) Line(0, y, 900, y);
            foreach (var x in new[] { 0, 300, 600, 900 }) Line(x, 0, x, 300);
            for (int i = 0; i < 9; i++) if (cells[i] != "") Text(cells[i], 50 + 300 * (i % 3), 230 - 100 * (i / 3));
            Draw.ShowAll();
            Press("表格识别");
            Click(-100, 400); Click(1000, -100);
            RightClick();
            Until(() => All<TableEntity>().Count > 0);
            return All<TableEntity>().Single();
        }

        // The schedule becomes one TableEntity on its top left corner, holding the rows' texts.
        [Fact]
        public void ScheduleTableRecognised()
        {
            var te = Schedule();
            var t = te.DataTable;
            Assert.Equal(2, t.RowCount);
            Assert.Equal("1200", t[2, 0].Text);
            Assert.Equal("6", t[3, 1].Text);
            Assert.IsType<MultData>(t[1, 0].Text);
            Assert.Equal(new Point3d(0, 300, 0), te.inPt);
        }

        // A 名称 heading is the sketch column; the 长度 heading beside it stays the length column.
        [Fact]
        public void ScheduleNameHeadingKeepsLengthColumn()
        {
            var t = Schedule("名称", "长度", "数量", "N1", "1200", "4", "N2", "800", "6").DataTable;
            Assert.IsType<MultData>(t[1, 0].Text);
            Assert.Equal("1200", t[2, 0].Text);
        }

        // A row with an empty sketch cell is sent to the schedule, and so are the rows after it.
        [Fact]
        public void ScheduleRowWithoutSketchSent()
        {
            var te = Schedule("编号", "长度", "数量", "", "C16", "4", "N2", "C20", "6");
            var book = new BookOutput();
            Call(te, "SendOut", book);
            Assert.Equal(3, book.Position);
        }

        // A recognised table's column grip drags that column's width.
        [Fact]
        public void TableColumnGripDragsWidth()
        {
            var t = Schedule().DataTable;
            Idle();
            Click(450, 300);
            Click(t.Columns[0].Width, 300);
            Click(200, 300);
            Assert.InRange(t.Columns[0].Width, 190, 210);
        }

        // Strokes in a picked window are read by the glyph matcher into one label (OcrEditEntity).
        [Fact]
        public void StrokesReadIntoLabel()
        {
            NewDrawing();
            Draw.AddEntity(new AcPolyline2D(new[] { new Point2d(0, 300), new Point2d(0, 0), new Point2d(150, 0) }));
            Draw.AddEntity(new AcCircle2D(new Point2d(300, 150), 120));
            Draw.AddEntity(new AcPolyline2D(new[] { new Point2d(450, 300), new Point2d(600, 300), new Point2d(500, 0) }));
            Draw.ShowAll();
            Press("水平识别");
            Click(-50, 350); Click(700, -50);
            Until(() => All<OcrEditEntity>().Count > 0);
            RightClick();
            Assert.Equal("LO7", All<OcrEditEntity>().Single().Text);
        }

        // The proofreading window lists the picked label; its text, edited over two lines, is
        // confirmed into one text a line in place of the label and its strokes.
        [Fact]
        public void LabelProofreadIntoTexts()
        {
            NewDrawing();
            Draw.AddEntity(new AcCircle2D(new Point2d(300, 150), 120));
            Draw.ShowAll();
            Press("水平识别");
            Click(100, 350); Click(500, -50);
            Until(() => All<OcrEditEntity>().Count > 0);
            RightClick();
            Press("校对");
            Click(0, 400); Click(600, -100);
            RightClick();
            Until(() => Application.OpenForms.OfType<ProofForm>().Any());
            var f = Application.OpenForms.OfType<ProofForm>().Single();
            f.Controls.Find("textBox1", true)[0].Text = "N1\r\n2C16";
            ((Button)f.Controls.Find("BtnAll", true)[0]).PerformClick();
            Until(() => All<AcText>().Count > 0);
            Assert.Equal(new[] { "N1", "2C16" }, All<AcText>().Select(t => t.Text).OrderBy(t => t.Length));
            Assert.Empty(All<OcrEditEntity>());
            Assert.Empty(All<AcCircle2D>());
            Assert.True(f.IsDisposed);
        }
    
        // The stock-length form opens on the defaults; a range typed as "40-36" in the first row is
        // kept in the drawing on closing, saved with the project, and after reopening the project
        // the bar tools' lookup finds that row for C38.
        [Fact]
        public void StockLengthRangeSavedWithDrawing()
        {
            string path = System.IO.Path.GetTempFileName();
            System.IO.File.Copy(System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../BasePlate/samples/BridgeJobs.db"), path, true);
            var open = typeof(MForm).GetMethod("myOpenFile", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);
            open.Invoke(Main, new object[] { path });
            NewDrawing();
            var timer = new Timer { Interval = 200 };
            timer.Tick += (s, e) =>
            {
                var f = Application.OpenForms.OfType<setting>().FirstOrDefault();
                if (f == null) return;
                timer.Stop();
                f.Data.CurrentCell = f.Data.Rows[0].Cells[0];
                f.Data.BeginEdit(true);
                f.Data.EditingControl.Text = "40-36";
                f.Data.EndEdit();
                f.Close();
            };
            timer.Start();
            Press("原材长度设置");
            Assert.NotNull(SnowAttribute.Command("getpara", "Args"));
            SnowAttribute.Command("save", null);

            open.Invoke(Main, new object[] { path });
            Open(Tree.Nodes[Tree.Nodes.Count - 1]);
            string t = "C38";
            var rule = Setup.FindYCModel(JB_ZJ.Extract(ref t).Value);
            Assert.Equal("36~40", rule.JZ);
            Assert.Equal(9000, rule.Length);
        }
    
        // The blank new row's delete, from its row header's menu in the stock-length form, removes
        // no row and leaves the form working.
        [Fact]
        public void NewRowDeleteKeepsRows()
        {
            NewDrawing();
            int rows = -1, after = -2;
            var timer = new Timer { Interval = 200 };
            timer.Tick += (s, e) =>
            {
                var f = Application.OpenForms.OfType<setting>().FirstOrDefault();
                if (f == null) return;
                timer.Stop();
                rows = f.Data.Rows.Count;
                try
                {
                    Call(f, "dgv_yuancai_CellMouseDown", f.Data, new DataGridViewCellMouseEventArgs(-1, f.Data.NewRowIndex, 5, 5, new MouseEventArgs(MouseButtons.Right, 1, 5, 5, 0)));
                    var menu = Field<ContextMenuStrip>(f, "contextMenuStrip1");
                    Call(menu, "OnItemClicked", new ToolStripItemClickedEventArgs(menu.Items[0]));
                    after = f.Data.Rows.Count;
                }
                finally { f.Close(); }
            };
            timer.Start();
            Press("原材长度设置");
            Assert.Equal(rows, after);
        }

        // The move-to-layer window groups the picked entities by kind; with only the line kind
        // marked, the lines go to the named layer and the circle stays.
        [Fact]
        public void PickedLinesMovedToLayer()
        {
            NewDrawing();
            Line(0, 0, 500, 0);
            Line(0, 100, 500, 100);
            Draw.AddEntity(new AcCircle2D(new Point2d(250, 300), 100));
            Draw.ShowAll();
            Press("图层转移");
            Click(-100, 500); Click(600, -100);
            RightClick();
            Until(() => Application.OpenForms.OfType<FormLayer>().Any());
            var f = Application.OpenForms.OfType<FormLayer>().Single();
            var kinds = Field<LayerListBox>(f, "layerListBox1").Items.Cast<LayerListBoxItem>().ToList();
            Assert.Equal(2, kinds.Count);
            kinds.Single(k => k.Text == "线段").IsSelect = true;
            Field<TextBox>(f, "TxtLayer").Text = "钢筋";
            CloseMessageBox();
            Field<Button>(f, "BtnQueDing").PerformClick();
            Assert.All(All<AcLine2D>(), l => Assert.Equal("钢筋", l.Layer));
            Assert.NotEqual("钢筋", All<AcCircle2D>().Single().Layer);
            f.Close();
        }
    
        // Three touching lines picked as one bar become a MultiLines through their four corners;
        // being longer than one stock length, it gets a joint by itself, and the joint command adds
        // one more where picked.
        [Fact]
        public void LinesTracedIntoBarWithJoints()
        {
            NewDrawing();
            Line(0, 0, 0, 3000);
            Line(0, 3000, 20000, 3000);
            Line(20000, 0, 20000, 3000);
            Draw.ShowAll();
            Press("钢筋");
            Click(10000, 3000);
            Until(() => All<MultiLines>().Count > 0);
            var bar = All<MultiLines>().Single();
            Assert.Equal(4, bar.Points.Length);
            int joints() => bar.Points.Sum(p => p.Jtous == null ? 0 : p.Jtous.Count);
            int before = joints();
            Assert.True(before > 0);
            Press("接头");
            Click(2000, 3000);
            Until(() => joints() > before);
            Assert.Equal(before + 1, joints());
        }

        // A segment whose typed length is cleared (empty text typed for it) still takes a picked
        // joint, a quarter along when picked a quarter along.
        [Fact]
        public void JointOnSegmentWithoutTypedLength()
        {
            NewDrawing();
            Line(0, 0, 0, 1000);
            Line(0, 1000, 4000, 1000);
            Draw.ShowAll();
            Press("钢筋");
            Click(2000, 1000);
            Until(() => All<MultiLines>().Count > 0);
            var bar = All<MultiLines>().Single();
            bar.ReceiveInput("", 1);
            Press("接头");
            Click(1000, 1000);
            Until(() => bar.Points[1].Jtous != null);
            Assert.Equal(0.25, Assert.Single(bar.Points[1].Jtous).X, 2);
        }

        // Two picked corners give a stirrup ring; its corner grip drags that corner.
        [Fact]
        public void StirrupRingFromCorners()
        {
            NewDrawing();
            Line(0, 0, 1000, 600);
            Draw.ShowAll();
            Press("箍筋");
            Click(0, 0); Click(1000, 600);
            Until(() => All<RingSleeve>().Count > 0);
            var r = Field<Point2d[]>(All<RingSleeve>().Single(), "mPoint");
            Assert.True((r[0] - new Point2d(1000, 600)).Length() < 5 && (r[2] - new Point2d(0, 0)).Length() < 5);
            var corner = r[2];
            Idle();
            Click(500, 0);
            Click(1000, 600);
            Click(1000, 1500);
            Assert.True(r[0].Y > 1200);
            Assert.Equal(corner, r[2]);
        }
    
        // Whole-page reading finds a table row's cell edge and reads the strokes to its right, across
        // the edge, into one label in reading order, with the progress window shown meanwhile and
        // closed at the end.
        [Fact]
        public void PageReadIntoLabels()
        {
            NewDrawing();
            Line(-50, 400, -50, -100);
            Draw.AddEntity(new AcPolyline2D(new[] { new Point2d(0, 300), new Point2d(0, 0), new Point2d(150, 0) }));
            Draw.AddEntity(new AcPolyline2D(new[] { new Point2d(250, 300), new Point2d(400, 300), new Point2d(300, 0) }));
            Draw.ShowAll();
            Press("整篇识别");
            Click(-100, 500); Click(600, -200);
            RightClick();
            Until(() => All<OcrEditEntity>().Count > 0);
            Assert.EndsWith("L7", All<OcrEditEntity>().Single().Text);
            Until(() => !Application.OpenForms.OfType<Etable.OcrDialog>().Any());
            Assert.Empty(Application.OpenForms.OfType<Etable.OcrDialog>());
        }
    
        // Bar lines picked by their layer become one MultiLines through their corners.
        [Fact]
        public void DrawnBarLinesBecomeBar()
        {
            NewDrawing();
            foreach (var (a, b) in new[] { (new Point2d(0, 0), new Point2d(0, 1000)), (new Point2d(0, 1000), new Point2d(5000, 1000)), (new Point2d(5000, 1000), new Point2d(5000, 0)) })
                Draw.AddEntity(new AcLine2D(a, b) { Layer = "筋" });
            Line(2000, 0, 3000, 0);
            Draw.ShowAll();
            Press("线变筋");
            Click(-500, 1500); Click(5500, -500);
            RightClick();
            Click(2500, 1000);
            RightClick();
            RightClick();
            Until(() => All<MultiLines>().Count > 0);
            var bar = All<MultiLines>().Single();
            Assert.Equal(new[] { new Point2d(0, 0), new Point2d(0, 1000), new Point2d(5000, 1000), new Point2d(5000, 0) }, bar.Points.Select(p => (Point2d)p));
        }

        // Bar lines with no length texts, longer than one stock length (12000), get their joints by
        // themselves on the long side.
        [Fact]
        public void LongDrawnBarLinesGetJoints()
        {
            NewDrawing();
            foreach (var (a, b) in new[] { (new Point2d(0, 0), new Point2d(0, 1000)), (new Point2d(0, 1000), new Point2d(30000, 1000)), (new Point2d(30000, 1000), new Point2d(30000, 0)) })
                Draw.AddEntity(new AcLine2D(a, b) { Layer = "筋" });
            Draw.ShowAll();
            Press("线变筋");
            Click(-500, 1500); Click(30500, -500);
            RightClick();
            Click(15000, 1000);
            RightClick();
            RightClick();
            Until(() => All<MultiLines>().Count > 0);
            var bar = All<MultiLines>().Single();
            Assert.Equal(2, bar.Points[1].Jtous.Count);
        }
    
        // The glyph-feature window opens over the main window through its MainBestForm answer.
        [Fact]
        public void FeatureWindowShownByHost()
        {
            NewDrawing();
            Press("文字特征");
            var f = Main.OwnedForms.OfType<Etable.FeaturesFom>().Single();
            Assert.True(f.Visible);
            f.Close();
        }

        // A bar's leader grip drags the leader's corner to the picked point.
        [Fact]
        public void BarLeaderDraggedByGrip()
        {
            NewDrawing();
            Line(0, 0, 0, 3000);
            Line(0, 3000, 20000, 3000);
            Draw.ShowAll();
            Press("钢筋");
            Click(10000, 3000);
            Until(() => All<MultiLines>().Count > 0);
            var bar = All<MultiLines>().Single();
            Point2d p = bar.NPoint1;
            Idle();
            Click(5000, 3000);
            Click(p.X, p.Y);
            Click(p.X + 2000, p.Y + 1000);
            Idle();
            Assert.True((bar.NPoint1 - new Point2d(p.X + 2000, p.Y + 1000)).Length() < 50);
        }

        // The proofreading window brings the label it selects first to the middle of the drawing.
        [Fact]
        public void ProofWindowShowsFirstLabel()
        {
            NewDrawing();
            Draw.AddEntity(new AcCircle2D(new Point2d(3000, 3000), 120));
            Line(-20000, -20000, 20000, 20000);
            Draw.ShowAll();
            Press("水平识别");
            Click(2800, 3200); Click(3200, 2800);
            Until(() => All<OcrEditEntity>().Count > 0);
            RightClick();
            Press("校对");
            Click(2700, 3300); Click(3300, 2700);
            RightClick();
            Until(() => Application.OpenForms.OfType<ProofForm>().Any());
            Pump(300);
            var p = Draw.FormPoint(new Point3d(3000, 3000, 0));
            Application.OpenForms.OfType<ProofForm>().Single().Close();
            Assert.InRange(p.X, Draw.ClientSize.Width / 2 - 5, Draw.ClientSize.Width / 2 + 5);
            Assert.InRange(p.Y, Draw.ClientSize.Height / 2 - 5, Draw.ClientSize.Height / 2 + 5);
        }

        // The move command cancelled at its target point leaves no undo record open.
        [Fact]
        public void MoveCancelledAtTargetClosesRecord()
        {
            NewDrawing();
            Line(0, 0, 1000, 0);
            Draw.ShowAll();
            UserControl1.Command(MainTool.MoveEntity, true);
            Pump(300);
            Click(500, 0);
            RightClick();
            Click(0, 0);
            RightClick();
            Idle();
            Assert.Null(Field<object>(Draw, "recordS"));
        }

        // A 30000 bar in 12000 stock gets splices at about 10988 and 22976; its second splice is
        // dragged left to 15000, which would make the piece after it longer than the stock length.
        static MultiLines DragSpliceTooFar()
        {
            NewDrawing();
            Line(0, 0, 0, 1000);
            Line(0, 1000, 30000, 1000);
            Draw.ShowAll();
            Press("钢筋");
            Click(15000, 1000);
            Until(() => All<MultiLines>().Count > 0);
            var bar = All<MultiLines>().Single();
            Idle();
            Click(5000, 1000);
            Click(30000 * bar.Points[1].Jtous[1].X, 1000);
            Click(15000, 1000);
            Idle();
            return bar;
        }

        // A 23100 segment after a 1000 leg, in 12000 stock, keeps its second splice at about 22976,
        // 124 from its end, so no piece is longer than the stock length.
        [Fact]
        public void SpliceNearSegmentEndKept()
        {
            NewDrawing();
            Line(0, 0, 0, 1000);
            Line(0, 1000, 23100, 1000);
            Draw.ShowAll();
            Press("钢筋");
            Click(11000, 1000);
            Until(() => All<MultiLines>().Count > 0);
            Assert.Equal(2, All<MultiLines>().Single().Points[1].Jtous.Count);
        }

        // The dragged splice stays on the bar.
        [Fact]
        public void SpliceDraggedTooFarKept()
        {
            Assert.Equal(2, DragSpliceTooFar().Points[1].Jtous.Count);
        }

        // The dragged splice stops where the piece after it is one stock length long, at 18012.
        [Fact]
        public void SpliceDraggedTooFarStopsAtStockLength()
        {
            Assert.InRange(30000 * DragSpliceTooFar().Points[1].Jtous[1].X, 18000, 18025);
        }

        // Bar lines picked by a layer that none of the picked lines is on give no bar, and the
        // command ends.
        [Fact]
        public void BarLinesOfOtherLayerGiveNoBar()
        {
            NewDrawing();
            Draw.AddEntity(new AcLine2D(new Point2d(0, 0), new Point2d(5000, 0)) { Layer = "筋" });
            Draw.AddEntity(new AcLine2D(new Point2d(0, 2000), new Point2d(5000, 2000)) { Layer = "线" });
            Draw.ShowAll();
            Press("线变筋");
            Click(-500, 500); Click(5500, -500);
            RightClick();
            Click(2500, 2000);
            RightClick();
            RightClick();
            Idle();
            Assert.Empty(All<MultiLines>());
        }

        // A read bar line's layer count, after a space, stays apart from the bar after a '/' or '+'.
        [Theory]
        [InlineData("C12/C10 2", "C12/C10 x 2")]
        [InlineData("C12+C10 2", "C12+C10 x 2")]
        public void BarLineLayerCountKeptApart(string read, string text)
        {
            var ocr = new XEOCR(new List<Entity>(), new Vector2d(1, 0));
            Assert.Equal(text, typeof(XEOCR).GetMethod("xiuZheng", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).Invoke(ocr, new object[] { read }));
        }
    }
}
