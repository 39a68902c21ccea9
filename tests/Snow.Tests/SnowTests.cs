using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Grand;
using Snow;
using Xunit;

namespace Snow.Tests
{
    public class SnowTests
    {
        static (Form, SnowDraw) NewDrawing(params Entity[] es)
        {
            var form = new Form { ClientSize = new Size(400, 300) };
            var draw = new SnowDraw { Dock = DockStyle.Fill };
            form.Controls.Add(draw);
            form.Show();
            draw.AddEntityS(es);
            draw.Show(new Point3d(0, 0, 0), new Point3d(400, 300, 0));
            Application.DoEvents();
            return (form, draw);
        }

        [Fact]
        public void WindowSelectionTakesOnlyWhatLiesInside()
        {
            var inside = new DbLine(new Point3d(100, 100, 0), new Point3d(150, 120, 0));
            var crossing = new DbLine(new Point3d(120, 110, 0), new Point3d(300, 110, 0));
            var (form, draw) = NewDrawing(inside, crossing);
            using (form)
            {
                var window = draw.SeleEntity2(new Point3d(90, 90, 0), new Point3d(200, 200, 0), true, null);
                var cross = draw.SeleEntity2(new Point3d(90, 90, 0), new Point3d(200, 200, 0), false, null);
                Assert.Equal(new Entity[] { inside }, window);
                Assert.Equal(2, cross.Count);
            }
        }
    }
}
