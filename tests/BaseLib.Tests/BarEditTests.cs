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
    }
}
