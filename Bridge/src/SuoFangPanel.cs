/*
 * Draws the panel's Width by Height frame in sky blue, with a filled square marker at the origin
 * corner and a circle at the opposite corner; the constructor starts it at the default point with
 * zero size.
 */
using Grand;
using Snow;
using System.Drawing;
using System.Windows.Forms;

namespace Bridge
{
    class SuoFangPanel : GripPanel
    {
        int rowIndex = -1;
        internal Point2d SP, EP;
        public SuoFangPanel() : base(default(Point2d), 0, 0, null)
        {
        }
        protected override void Draw(Geometry g)
        {
            g.PushMatrix();
            g.SetColor(Color.SkyBlue);
            g.DrawLine(new Point2d(0, 0), new Point2d(0, Height));
            g.DrawLine(new Point2d(0, 0), new Point2d(Width, 0));
            g.DrawLine(new Point2d(0, Height), new Point2d(Width, Height));
            g.DrawLine(new Point2d(Width, 0), new Point2d(Width, Height));
            g.FillRectangle(new Point2d(0, 0), 6, -6);
            g.DrawCircle(new Point3d(Width, Height, 0), 7);
            
            g.PopMatrix();
        }
    }
}
