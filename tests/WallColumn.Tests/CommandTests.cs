using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace WallColumn.Tests
{
    public class CommandTests
    {
        static void Command(FormMain form, string text, QuaveroT col)
        {
            Cherry.Drawing plan = form.zhuForm.drawing;
            Ui.Type(plan, text);
            Bamboo.Box2D b = col.DBox();
            Ui.Mouse(plan, b.X1 - 100, b.Y1 - 100);
            Ui.Mouse(plan, b.X2 + 100, b.Y2 + 100);
            Ui.Mouse(plan, b.X2 + 100, b.Y2 + 100, MouseButtons.Right);
        }

        /// <summary>Commands typed on the plan, applied to the column boxed after them: GJSC lengthens the bars, XDZD sets their bottom anchorage, GJGZ moves their foot, JMLL..N adds the lap zone, ZJL numbers the column.</summary>
        [Fact]
        public void TypedCommandsChangeTheBars()
        {
            Ui.Run(Sample.Project(), form =>
            {
                Sample.Place(form, 0, 0);
                form.zhuForm.drawing.ShowAll();
                QuaveroT col = form.zhuForm.drawing.OfType<QuaveroT>().Single();
                Z_Bar bar = col.Arcs[0];
                long ey = bar.EY;
                Command(form, "GJSC+100", col);
                Assert.Equal(ey + 100, bar.EY);
                Command(form, "XDZD+2000", col);
                Assert.Equal(bar.CY + 2000 - bar.Joint.Length, bar.EY);
                Command(form, "GJGZ+20", col);
                Assert.Equal(20, bar.CY);
                Command(form, "JMLL+800N", col);
                Assert.Equal(bar.CY - 800, bar.SY);
                Command(form, "ZJL3", col);
                Assert.StartsWith("3.", col.Name);
            });
        }
    }
}
