/*
 * A column-width grip: Draw shows a red double-arrow icon at the grip point, and SelectDraw,
 * during a drag, draws a blue line from the grip to the mouse X and leaves the resulting width in
 * MoveJL.
 */
using Snow;
using Grand;
using System.Drawing;
using System.Windows.Forms;

namespace Bridge
{
    class MoveColGrip : Grip
    {
        /// <summary>
        /// baseX is the X from which the dragged width is measured.
        /// </summary>
        private double baseX = 0.0;
        public short MoveJL = 0;
        public MoveColGrip(double X, Point3d pt, object obj)
            : base(pt, obj)
        {
            baseX = X;   
        }
        public override void Draw(Geometry g, double z)
        {
            // Hidden once ZoomNum exceeds 4; otherwise the icon is drawn scaled by z around the
            // grip point.
            if (g.ZoomNum > 4) return;
            g.SetColor(Color.Red);
            g.PushMatrix();
            g.Translated(this.Point);
            g.Scaled(z,z,1);
            g.DrawPolyline(new Point2d[]{
            new Point2d(0, -10),new Point2d(0, 10)},2,false);
            g.DrawPolyline(new Point2d[]{
            new Point2d(-5, 0),new Point2d(5, 0)},1,false);
            g.DrawPolyline(new Point2d[]{
            new Point2d(-3, -4),new Point2d(-5, 0),new Point2d(-3, 4)},2,true);
            g.DrawPolyline(new Point2d[]{
            new Point2d(3, -4),new Point2d(5, 0),new Point2d(3, 4)},2,true);
            g.PopMatrix();
        }
        public override void SelectDraw(Geometry g, double z)
        {
            g.SetColor(Color.Blue);
            Point3d pt = g.MousePoint();
            // Width is the mouse X minus baseX, at least 100: with baseX 500 and the mouse at 550,
            // JL becomes 100 and the preview is drawn at 600, not under the mouse.
            double JL = pt.X - baseX;
            
            if (JL < 100) JL = 100;
            pt.X = baseX+JL;
            this.MoveJL = (short)UntilClass.YS(JL);
            g.DrawLine(this.Point.To2d(), new Point2d(pt.X, Point.Y));
            g.PushMatrix();
            g.Translated(new Point3d(pt.X, Point.Y,0));
            g.Scaled(z, z, 1);
            g.DrawPolyline(new Point2d[]{
            new Point2d(0, -20),new Point2d(0, 20)},2,false);
            g.DrawPolyline(new Point2d[]{
            new Point2d(-5, 0),new Point2d(5, 0)},1,false);
            g.DrawPolyline(new Point2d[]{
            new Point2d(-3, -4),new Point2d(-5, 0),new Point2d(-3, 4)},2,true);
            g.DrawPolyline(new Point2d[]{
            new Point2d(3, -4),new Point2d(5, 0),new Point2d(3, 4)},2,true);
            g.PopMatrix();
        }
    }
}
