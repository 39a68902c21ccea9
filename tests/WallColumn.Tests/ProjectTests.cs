using System.IO;
using System.Linq;
using System.Windows.Forms;
using Bamboo;
using Cherry;
using WallColumn;
using Xunit;

namespace WallColumn.Tests
{
    public class ProjectTests
    {
        static DataGridView Grid()
        {
            var g = new DataGridView { AllowUserToAddRows = false };
            foreach (string c in new[] { "楼层", "底标高", "层高", "文件", "标高" }) g.Columns.Add(c, c);
            return g;
        }

        /// <summary>A saved project opens again with its storeys, the storey's plan and the detail library.</summary>
        [Fact]
        public void SavedProjectOpensAgain()
        {
            string dir = Path.Combine(Path.GetTempPath(), "wallcolumn-test-" + System.Guid.NewGuid().ToString("N")) + "/";
            var e = WallData.Engineering = new Engineering(Grid());
            var floor = new Floor { Name = "1F", SBGAO = 0, CENGAO = 3, Engineering = e };
            floor.Blocks.Add(new DBText("KZ1", new Point2D(100, 200), 300));
            e.dgv1.Rows[e.dgv1.Rows.Add("1F", 0, "3", "", 0)].Tag = floor;
            var detail = new QuaveroE("KZ1");
            detail.Blocks.Add(new ColumnBox(new Point2D(0, 0), new Point2D(600, 0), new Point2D(600, 600), new Point2D(0, 600)));
            detail.Blocks.Add(new Z_Bar("C25", new Point2D(38, 38)));
            e.QuaveroKu.Blocks.Add(detail);
            var splice = new ZuJinLineS(0, new System.Collections.Generic.List<Floor> { floor }, "C25", JointType.搭接);
            e.LianJie.Add(splice);
            e.SaveZhu(dir, false, false);

            var e2 = WallData.Engineering = new Engineering(Grid());
            e2.OpenFile_new(dir + "主表.tiangd");
            Assert.Equal(1, e2.dgv1.Rows.Count);
            Floor f = e2.GetFloorIndex(0);
            Assert.Equal("1F", f.Name);
            Assert.Equal("KZ1", f.Blocks.OfType<DBText>().Single().TextString);
            QuaveroE d = e2.QuaveroKu.Blocks.Single();
            Assert.Equal("KZ1", d.Name);
            Assert.Equal(4, d.Blocks.OfType<ColumnBox>().Single().Count);
            Assert.Equal(25f, d.Blocks.OfType<Z_Bar>().Single().JBZJ.ZJ);
            var s2 = e2.LianJie.OfType<ZuJinLineS>().Single();
            Assert.Equal(splice.JIN_B.ToString(), s2.JIN_B.ToString());
            Assert.Equal(splice.JIN_T.ToString(), s2.JIN_T.ToString());
            Directory.Delete(dir, true);
        }
    }
}
