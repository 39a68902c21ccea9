using System.Collections.Generic;
using System.Windows.Forms;
using Grand;
using Xunit;
using static Rebar.Tests.MainProgram;

namespace BaseLib.Tests
{
    /// <summary>A bar's own edits in a drawing of the main window as Program.Main makes it.</summary>
    public class BarEditTests
    {
        // A 20000 bar spliced at the 9000 stock length (splices 8750 and 17250 from its start): its end grip
        // picked and 3000 typed towards the start shortens it to 17000, and the splice then past its end goes.
        [Fact]
        public void EndGripTypedLengthDropsASplicePastTheNewEnd()
        {
            SteelLine l = new SteelLine(new SL_2JB_2ZJ("1C20"), new Point2d(0, 0), new Point2d(20000, 0)) { YuanCai = 9000 };
            l.JeTouJiShuan(JointType.Daje, "500");
            NewDrawing(l);
            Click(5000, 0, MouseButtons.Left, true);
            Click(20000, 0, MouseButtons.Left, true);
            Click(15000, 0, MouseButtons.None);
            ComponentTests.Type("3000");
            Call(Draw, "OnKeyDown", new KeyEventArgs(Keys.Enter));
            Pump(300);
            Assert.Equal(17000, l.EndPoint.X, 0);
            List<object> rows = new List<object>();
            l.GetLiaoBiao(rows);
            Assert.Equal(new[] { "9000", "8500" }, ((JianTu)rows[0]).LEN);
        }

        // 延伸 (5342) of a bar with a custom length range to a line 1000 past its end: picked near its start it
        // stays as it is, picked near its end it reaches the line and both custom lengths grow by 1000.
        [Fact]
        public void ExtendReachesOnlyTheBoundaryOnThePickedSide()
        {
            SteelLine l = new SteelLine(new SL_2JB_2ZJ("1C20"), new Point2d(0, 0), new Point2d(3000, 0)) { CustomLen_1 = 2500, CustomLen_2 = 3000 };
            NewDrawing(l, Line(4000, -1000, 4000, 1000));
            foreach (double x in new[] { 300, 2700 })
            {
                Draw.Command("5342");
                Pump(300);
                Click(4000, 800, MouseButtons.Left, true);
                Click(4000, 800, MouseButtons.Right, true);
                Click(x, 0, MouseButtons.Left, true);
                Click(x, 0, MouseButtons.Right, true);
                Idle();
                Assert.Equal(0, l.StartPoint.X, 0);
            }
            Assert.Equal(4000, l.EndPoint.X, 0);
            Assert.Equal(3500u, l.CustomLen_1);
        }
    }
}
