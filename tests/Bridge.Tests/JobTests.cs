using System.Linq;
using Grand;
using Snow;
using Xunit;

namespace Bridge.Tests
{
    public class JobTests
    {
        static void Line(Host h, double x1, double y1, double x2, double y2) => h.Draw.AddEntity(new AcLine2D(new Point2d(x1, y1), new Point2d(x2, y2)));
        static void Text(Host h, string t, double x, double y) => h.Draw.AddEntity(new AcText(t, new Point3d(x, y, 0), 30));

        // A schedule drawn as lines and texts (编号/长度/数量 header, two rows) becomes one TableEntity
        // on its top left corner, holding the rows' texts; a column grip drags that column's width.
        [Fact]
        public void ScheduleTableRecognised()
        {
            var h = new Host();
            foreach (var y in new[] { 300, 200, 100, 0 }) Line(h, 0, y, 900, y);
            foreach (var x in new[] { 0, 300, 600, 900 }) Line(h, x, 0, x, 300);
            Text(h, "编号", 50, 230); Text(h, "长度", 350, 230); Text(h, "数量", 650, 230);
            Text(h, "N1", 50, 130); Text(h, "1200", 350, 130); Text(h, "4", 650, 130);
            Text(h, "N2", 50, 30); Text(h, "800", 350, 30); Text(h, "6", 650, 30);
            h.Draw.ShowAll();
            h.Press("表格识别");
            h.Click(-100, 400); h.Click(1000, -100);
            h.RightClick();
            Host.Until(() => h.All<TableEntity>().Count > 0);
            var t = h.All<TableEntity>().Single().DataTable;
            Assert.Equal(2, t.RowCount);
            Assert.Equal("1200", t[2, 0].Text);
            Assert.Equal("6", t[3, 1].Text);
            Assert.IsType<MultData>(t[1, 0].Text);
            var te = h.All<TableEntity>().Single();
            Assert.Equal(new Point3d(0, 300, 0), te.inPt);
            h.Idle();
            h.Click(450, 300);
            h.Click(t.Columns[0].Width, 300);
            h.Click(200, 300);
            Assert.InRange(t.Columns[0].Width, 190, 210);
            h.Close();
        }
    
        // Strokes in a picked window are read by the glyph matcher into one label (OcrEditEntity).
        [Fact]
        public void StrokesReadIntoLabel()
        {
            var h = new Host();
            h.Draw.AddEntity(new AcPolyline2D(new[] { new Point2d(0, 300), new Point2d(0, 0), new Point2d(150, 0) }));
            h.Draw.AddEntity(new AcCircle2D(new Point2d(300, 150), 120));
            h.Draw.AddEntity(new AcPolyline2D(new[] { new Point2d(450, 300), new Point2d(600, 300), new Point2d(500, 0) }));
            h.Draw.ShowAll();
            h.Press("水平识别");
            h.Click(-50, 350); h.Click(700, -50);
            Host.Until(() => h.All<OcrEditEntity>().Count > 0);
            h.RightClick();
            Assert.Equal("LO7", h.All<OcrEditEntity>().Single().Text);
            h.Close();
        }

        // The proofreading window lists the picked label; its text, edited over two lines, is
        // confirmed into one text a line in place of the label and its strokes.
        [Fact]
        public void LabelProofreadIntoTexts()
        {
            var h = new Host();
            h.Draw.AddEntity(new AcCircle2D(new Point2d(300, 150), 120));
            h.Draw.ShowAll();
            h.Press("水平识别");
            h.Click(100, 350); h.Click(500, -50);
            Host.Until(() => h.All<OcrEditEntity>().Count > 0);
            h.RightClick();
            h.Press("校对");
            h.Click(0, 400); h.Click(600, -100);
            h.RightClick();
            Host.Until(() => System.Windows.Forms.Application.OpenForms.OfType<ProofForm>().Any());
            var f = System.Windows.Forms.Application.OpenForms.OfType<ProofForm>().Single();
            f.Controls.Find("textBox1", true)[0].Text = "N1\r\n2C16";
            ((System.Windows.Forms.Button)f.Controls.Find("BtnAll", true)[0]).PerformClick();
            Host.Until(() => h.All<AcText>().Count > 0);
            Assert.Equal(new[] { "N1", "2C16" }, h.All<AcText>().Select(t => t.Text).OrderBy(t => t.Length));
            Assert.Empty(h.All<OcrEditEntity>());
            Assert.Empty(h.All<AcCircle2D>());
            Assert.True(f.IsDisposed);
            h.Close();
        }
    
        // The stock-length form opens on the defaults; a range typed as "40-36" in the first row is
        // kept with the drawing on closing, and the bar tools' lookup then finds that row for C38.
        [Fact]
        public void StockLengthRangeSavedWithDrawing()
        {
            var h = new Host();
            var timer = new System.Windows.Forms.Timer { Interval = 200 };
            timer.Tick += (s, e) =>
            {
                var f = System.Windows.Forms.Application.OpenForms.OfType<setting>().FirstOrDefault();
                if (f == null) return;
                timer.Stop();
                f.Data.CurrentCell = f.Data.Rows[0].Cells[0];
                f.Data.BeginEdit(true);
                f.Data.EditingControl.Text = "40-36";
                f.Data.EndEdit();
                f.Close();
            };
            timer.Start();
            h.Press("原材长度设置");
            string t = "C38";
            var rule = Setup.FindYCModel(JB_ZJ.Extract(ref t).Value);
            Assert.Equal("36~40", rule.JZ);
            Assert.Equal(9000, rule.Length);
            h.Close();
        }
    
        // The move-to-layer window groups the picked entities by kind; with only the line kind
        // marked, the lines go to the named layer and the circle stays.
        [Fact]
        public void PickedLinesMovedToLayer()
        {
            var h = new Host();
            Line(h, 0, 0, 500, 0);
            Line(h, 0, 100, 500, 100);
            h.Draw.AddEntity(new AcCircle2D(new Point2d(250, 300), 100));
            h.Draw.ShowAll();
            h.Press("图层转移");
            h.Click(-100, 500); h.Click(600, -100);
            h.RightClick();
            Host.Until(() => System.Windows.Forms.Application.OpenForms.OfType<FormLayer>().Any());
            var f = System.Windows.Forms.Application.OpenForms.OfType<FormLayer>().Single();
            var kinds = Host.Field<LayerListBox>(f, "layerListBox1").Items.Cast<LayerListBoxItem>().ToList();
            Assert.Equal(2, kinds.Count);
            kinds.Single(k => k.Text == "线段").IsSelect = true;
            Host.Field<System.Windows.Forms.TextBox>(f, "TxtLayer").Text = "钢筋";
            Host.CloseMessageBox();
            Host.Field<System.Windows.Forms.Button>(f, "BtnQueDing").PerformClick();
            Assert.All(h.All<AcLine2D>(), l => Assert.Equal("钢筋", l.Layer));
            Assert.NotEqual("钢筋", h.All<AcCircle2D>().Single().Layer);
            f.Close();
            h.Close();
        }
    
        // Three touching lines picked as one bar become a MultiLines through their four corners;
        // being longer than one stock length, it gets a joint by itself, and the joint command adds
        // one more where picked.
        [Fact]
        public void LinesTracedIntoBarWithJoints()
        {
            var h = new Host();
            Line(h, 0, 0, 0, 3000);
            Line(h, 0, 3000, 20000, 3000);
            Line(h, 20000, 0, 20000, 3000);
            h.Draw.ShowAll();
            h.Press("钢筋");
            h.Click(10000, 3000);
            Host.Until(() => h.All<MultiLines>().Count > 0);
            var bar = h.All<MultiLines>().Single();
            Assert.Equal(4, bar.Points.Length);
            int joints() => bar.Points.Sum(p => p.Jtous == null ? 0 : p.Jtous.Count);
            int before = joints();
            Assert.True(before > 0);
            h.Press("接头");
            h.Click(2000, 3000);
            Host.Until(() => joints() > before);
            Assert.Equal(before + 1, joints());
            h.Close();
        }

        // Two picked corners give a stirrup ring; its corner grip drags that corner.
        [Fact]
        public void StirrupRingFromCorners()
        {
            var h = new Host();
            Line(h, 0, 0, 1000, 600);
            h.Draw.ShowAll();
            h.Press("箍筋");
            h.Click(0, 0); h.Click(1000, 600);
            Host.Until(() => h.All<RingSleeve>().Count > 0);
            var r = Host.Field<Point2d[]>(h.All<RingSleeve>().Single(), "mPoint");
            Assert.True((r[0] - new Point2d(1000, 600)).Length() < 5 && (r[2] - new Point2d(0, 0)).Length() < 5);
            var corner = r[2];
            h.Idle();
            h.Click(500, 0);
            h.Click(1000, 600);
            h.Click(1000, 1500);
            Assert.True(r[0].Y > 1200);
            Assert.Equal(corner, r[2]);
            h.Close();
        }
    
        // Whole-page reading finds the line the strokes stand on and reads them into one label,
        // with the progress window shown meanwhile and closed at the end.
        [Fact]
        public void PageReadIntoLabels()
        {
            var h = new Host();
            h.Draw.AddEntity(new AcPolyline2D(new[] { new Point2d(0, 300), new Point2d(0, 0), new Point2d(150, 0) }));
            h.Draw.AddEntity(new AcCircle2D(new Point2d(300, 150), 120));
            h.Draw.AddEntity(new AcPolyline2D(new[] { new Point2d(450, 300), new Point2d(600, 300), new Point2d(500, 0) }));
            Line(h, -50, -50, 700, -50);
            h.Draw.ShowAll();
            h.Press("整篇识别");
            h.Click(-100, 400); h.Click(800, -100);
            h.RightClick();
            Host.Until(() => h.All<OcrEditEntity>().Count > 0);
            Assert.Contains("O", h.All<OcrEditEntity>().Single().Text);
            Host.Until(() => !System.Windows.Forms.Application.OpenForms.OfType<Etable.OcrDialog>().Any());
            Assert.Empty(System.Windows.Forms.Application.OpenForms.OfType<Etable.OcrDialog>());
            h.Close();
        }
    
        // Bar lines picked by their layer become one MultiLines through their corners.
        [Fact]
        public void DrawnBarLinesBecomeBar()
        {
            var h = new Host();
            foreach (var (a, b) in new[] { (new Point2d(0, 0), new Point2d(0, 1000)), (new Point2d(0, 1000), new Point2d(5000, 1000)), (new Point2d(5000, 1000), new Point2d(5000, 0)) })
                h.Draw.AddEntity(new AcLine2D(a, b) { Layer = "筋" });
            Line(h, 2000, 0, 3000, 0);
            h.Draw.ShowAll();
            h.Press("线变筋");
            h.Click(-500, 1500); h.Click(5500, -500);
            h.RightClick();
            h.Click(2500, 1000);
            h.RightClick();
            h.RightClick();
            Host.Until(() => h.All<MultiLines>().Count > 0);
            var bar = h.All<MultiLines>().Single();
            Assert.Equal(new[] { new Point2d(0, 0), new Point2d(0, 1000), new Point2d(5000, 1000), new Point2d(5000, 0) }, bar.Points.Select(p => (Point2d)p));
            h.Close();
        }
    
        // The glyph-feature window opens over the host through its MainBestForm answer.
        [Fact]
        public void FeatureWindowShownByHost()
        {
            var h = new Host();
            h.Press("文字特征");
            Assert.IsType<Etable.FeaturesFom>(h.Shown2);
            Assert.True(h.Shown2.Visible);
            h.Shown2.Close();
            h.Close();
        }
    }
}
