using System;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace WallColumn.Tests
{
    public class DetailTests
    {
        /// <summary>Opens 墙柱大样 with the library's KZ1 selected; returns its drawing.</summary>
        static Cherry.Drawing KZ1(FormMain form)
        {
            Ui.Menu(form, "墙柱大样");
            var tree = (TreeView)Ui.Field(form.formAct, "treeView1");
            tree.SelectedNode = tree.Nodes[0];
            return (Cherry.Drawing)Ui.Field(form.formAct, "drawing");
        }

        /// <summary>墙柱大样 → KZ1 → 删除: a box round a corner bar, which the tie also crosses, deletes both.</summary>
        [Fact]
        public void BoxDeleteRemovesEverythingBoxed()
        {
            Ui.Run(Sample.Project(), form =>
            {
                Cherry.Drawing d = KZ1(form);
                ((ToolStripButton)Ui.Field(form.formAct, "button_delete")).PerformClick();
                Ui.Mouse(d, 500, 500);
                Ui.Mouse(d, 620, 620);
                Ui.Mouse(d, 620, 620, MouseButtons.Right);
                Assert.Empty(d.OfType<ColumnGuJin>());
                Assert.Equal(3, d.OfType<Z_Bar>().Count);
            });
        }

        /// <summary>墙柱大样 → KZ1 → 交筋 with C20: the corner bars go 38 inside the outline's corners, where KZ1's bars already stand, so none is added.</summary>
        [Fact]
        public void CornerBarsGoInsideTheOutline()
        {
            Ui.Run(Sample.Project(), form =>
            {
                Cherry.Drawing d = KZ1(form);
                ((ToolStripComboBox)Ui.Field(form.formAct, "textBox_jbzj")).Text = "C20";
                ((ToolStripButton)Ui.Field(form.formAct, "button_jiaojin")).PerformClick();
                Assert.Equal(4, d.OfType<Z_Bar>().Count);
            });
        }

        /// <summary>墙柱大样 → KZ1: the outline's width, 600, is written under its dimension line (the text a double click edits).</summary>
        [Fact]
        public void OutlineDimensionIsWritten()
        {
            Ui.Run(Sample.Project(), form =>
            {
                Cherry.Drawing d = KZ1(form);
                var b = new System.Drawing.Bitmap(d.Width, d.Height);
                d.DrawToBitmap(b, new System.Drawing.Rectangle(0, 0, b.Width, b.Height));
                System.Drawing.Point p1 = d.ModeFormPoint(new Bamboo.Point3D(250, -110, 0)), p2 = d.ModeFormPoint(new Bamboo.Point3D(350, -185, 0));
                Assert.Contains(Enumerable.Range(p1.X, p2.X - p1.X).SelectMany(x => Enumerable.Range(p1.Y, p2.Y - p1.Y).Select(y => b.GetPixel(x, y))), c => c.G > 200 && c.R < 100);
            });
        }

        /// <summary>墙柱大样 → KZ1: a line drawn with 画直线, then 偏移 by 100 typed, clicking the line and then above it, is copied 100 above it, on the side clicked.</summary>
        [Fact]
        public void OffsetCopiesTheLineOnTheSideClicked()
        {
            Ui.Run(Sample.Project(), form =>
            {
                Cherry.Drawing d = KZ1(form);
                ((ToolStripButton)Ui.Field(form.formAct, "button_line")).PerformClick();
                Ui.Mouse(d, 100, 300);
                Ui.Mouse(d, 500, 300);
                Ui.Mouse(d, 500, 300, MouseButtons.Right);
                ((ToolStripButton)Ui.Field(form.formAct, "button_pianyi")).PerformClick();
                Ui.Type(d, "100");
                Ui.Mouse(d, 300, 300);
                Ui.Mouse(d, 300, 450);
                double[] ys = d.OfType<DBLine2>().Select(l => l.StartPoint.Y).ToArray();
                Assert.Equal(100, Math.Round(ys[1] - ys[0]));
            });
        }

        /// <summary>墙柱大样 → KZ1: the tie is drawn round the outside of the corner bar at (38, 562), its arc closing the corner (the point at 135° on the arc is inked red).</summary>
        [Fact]
        public void TieCornerIsDrawnRoundTheBar()
        {
            Ui.Run(Sample.Project(), form =>
            {
                Cherry.Drawing d = KZ1(form);
                d.ShowAll(new Bamboo.Box2D(-20, 480, 100, 620));
                var b = new System.Drawing.Bitmap(d.Width, d.Height);
                d.DrawToBitmap(b, new System.Drawing.Rectangle(0, 0, b.Width, b.Height));
                System.Drawing.Point p = d.ModeFormPoint(new Bamboo.Point3D(38 - 20 / Math.Sqrt(2), 562 + 20 / Math.Sqrt(2), 0));
                Assert.Contains(Enumerable.Range(-2, 5).SelectMany(i => Enumerable.Range(-2, 5).Select(j => b.GetPixel(p.X + i, p.Y + j))), c => c.R > 200 && c.G < 50 && c.B < 50);
            });
        }

        /// <summary>墙柱大样 → 拾取柱大样 from a CAD drawing (scale 30) holding only four C25 bars, 800 by 400 apart, and no outline: the outline made for them is their box grown by 38 on every side, 900 by 500.</summary>
        [Fact]
        public void PickedBarsWithoutOutlineGetTheirBox()
        {
            Ui.Run(Sample.Project(), form =>
            {
                ToCAD.Document.Clear();
                foreach (var p in new[] { new[] { 0, 0 }, new[] { 24000, 0 }, new[] { 24000, 12000 }, new[] { 0, 12000 } })
                    ToCAD.Document.AddCircle(p[0], p[1], 300);
                ToCAD.Document.AddText("4C25", new double[] { 1000, 1000, 0 }, 300);
                Ui.Menu(form, "墙柱大样");
                ((ToolStripItem)Ui.Field(form.formAct, "textBox_bili")).Text = "30";
                ((ToolStripButton)Ui.Field(form.formAct, "button_shiqu")).PerformClick();
                var d = (Cherry.Drawing)Ui.Field(form.formAct, "drawing");
                Bamboo.Box2D b = d.OfType<ColumnBox>().Single().DBox();
                Assert.Equal(900, b.Width);
                Assert.Equal(500, b.Height);
                ToCAD.Document.Clear();
            });
        }
    }
}
