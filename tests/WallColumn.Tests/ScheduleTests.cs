using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace WallColumn.Tests
{
    public class ScheduleTests
    {
        /// <summary>Grade C, which the texts carry as the code %%132, shows as its letter: 料表 → 柱表's picture and 墙柱大样's header
        /// (bars and ties under the detail) of a C detail take as much ink as those of the same detail in grade F, which is never coded.</summary>
        [Fact]
        public void GradeCodesShowAsLetters()
        {
            string dir = Path.Combine(Path.GetTempPath(), "wallcolumn-grade-" + Guid.NewGuid().ToString("N")) + "/";
            Engineering e = Sample.Storey().Engineering;
            foreach (string grade in new[] { "C", "F" })
            {
                QuaveroE d = Sample.Column();
                d.Name = "KZ" + grade;
                d.GuJin = new 柱大样.JB_ZJ_2_2JJ(grade + "8@100/200");
                foreach (Z_Bar z in d.Blocks.OfType<Z_Bar>()) z.JBZJ = grade + "25";
                d.SGao = -1;
                d.EGao = 100;
                e.QuaveroKu.Blocks.Add(d);
            }
            e.SaveZhu(dir, false, false);
            Ui.Run(dir + "主表.tiangd", form =>
            {
                Sample.Place(form, 0, 0, 0);
                Sample.Place(form, 5000, 0, 1);
                Ui.Menu(form, "料表", "柱表");
                Form book = Application.OpenForms.Cast<Form>().Single(f => f.Text == "料表 1F");
                Alike(((DataGridView)book.Controls[0]).Rows.Cast<DataGridViewRow>().Select(r => r.Cells[0].Value).OfType<Bitmap>().Select(p => Ink(p, 0, c => c.R < 128)));
                book.Close();
                Ui.Menu(form, "墙柱大样");
                var tree = (TreeView)Ui.Field(form.formAct, "treeView1");
                var drawing = (Cherry.Drawing)Ui.Field(form.formAct, "drawing");
                Alike(tree.Nodes.Cast<TreeNode>().Select(n =>
                {
                    tree.SelectedNode = n;
                    var b = new Bitmap(drawing.Width, drawing.Height);
                    drawing.DrawToBitmap(b, new Rectangle(0, 0, b.Width, b.Height));
                    return Ink(b, b.Height - 70, c => c.R > 200 && c.B > 200);
                }));
            });
            Directory.Delete(dir, true);
        }

        /// <summary>文件 → 打开旧版 opens an old project written as plain XML (not gzip): its storey and library detail.</summary>
        [Fact]
        public void OldPlainXmlProjectOpens()
        {
            string dir = Path.Combine(Path.GetTempPath(), "wallcolumn-old-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            Engineering.StartupPath = dir;
            Floor floor = Sample.Storey();
            floor.Engineering.QuaveroKu.Blocks.Add(Sample.Column());
            File.WriteAllText(Path.Combine(dir, "old.xml"), "<天工单柱>" + floor + floor.Engineering.QuaveroKu + "</天工单柱>");
            Ui.Run("", form =>
            {
                Ui.Open(Path.Combine(dir, "old.xml"));
                Ui.Menu(form, "文件", "打开旧版");
                Assert.Equal("1F", form.zhuForm.dgv.Rows[0].Cells[0].Value);
                Assert.Equal("KZ1", WallData.Engineering.QuaveroKu.Blocks.Single().Name);
            });
            Directory.Delete(dir, true);
        }

        /// <summary>The pixels from row top down that are inked.</summary>
        static int Ink(Bitmap b, int top, Func<Color, bool> inked) => Enumerable.Range(top * b.Width, (b.Height - top) * b.Width).Count(i => inked(b.GetPixel(i % b.Width, i / b.Width)));

        /// <summary>Two ink counts within 3% of each other (the letters C and F differ that little; the code %%132 is several characters).</summary>
        static void Alike(System.Collections.Generic.IEnumerable<int> ink)
        {
            int[] n = ink.ToArray();
            Assert.Equal(2, n.Length);
            Assert.InRange(n[0], n[1] * 0.97, n[1] * 1.03);
        }
    }
}
