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
        // holding the rows' texts.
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
            h.Close();
        }
    }
}
