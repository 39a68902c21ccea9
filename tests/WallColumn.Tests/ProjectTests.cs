using System.IO;
using System.Linq;
using Bamboo;
using Cherry;
using WallColumn;
using Xunit;

namespace WallColumn.Tests
{
    public class ProjectTests
    {
        /// <summary>A saved project opens again with its storeys, the storey's plan and the detail library.</summary>
        [Fact]
        public void SavedProjectOpensAgain()
        {
            string dir = Path.Combine(Path.GetTempPath(), "wallcolumn-test-" + System.Guid.NewGuid().ToString("N")) + "/";
            Floor floor = Sample.Storey();
            var e = floor.Engineering;
            floor.Blocks.Add(new DBText("KZ1", new Point2D(100, 200), 300));
            var detail = new QuaveroE("KZ1");
            detail.Blocks.Add(new ColumnBox(new Point2D(0, 0), new Point2D(600, 0), new Point2D(600, 600), new Point2D(0, 600)));
            detail.Blocks.Add(new Z_Bar("C25", new Point2D(38, 38)));
            e.QuaveroKu.Blocks.Add(detail);
            var splice = new ZuJinLineS(0, new System.Collections.Generic.List<Floor> { floor }, "C25", JointType.搭接);
            e.LianJie.Add(splice);
            e.SaveZhu(dir, false, false);

            var e2 = WallData.Engineering = new Engineering(Sample.Grid());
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
