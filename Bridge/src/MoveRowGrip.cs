/*
 * A row-height grip that mirrors the column grip on the Y axis: Draw shows a red up-down arrow
 * icon, and SelectDraw previews a drag downward from baseY and leaves the resulting height in
 * MoveJL.
 */
using Snow;
using Grand;
using System.Drawing;
using System.Windows.Forms;

namespace Bridge
{
    class MoveRowGrip : Grip
    {
        private double baseY = 0.0;
        public short MoveJL = 0;
        public MoveRowGrip(double  Y, Point3d pt, object obj)
            : base(pt, obj)
        {
            baseY = Y;
        }
        public override void Draw(Geometry g, double z)
        {
            // Not drawn once ZoomNum exceeds 4; the icon is scaled by z about the grip point.
            if (g.ZoomNum > 4) return;
            g.SetColor(Color.Red);
            g.PushMatrix();
            g.Translated(this.Point);
            g.Scaled(z,z,1);
            g.DrawPolyline(new Point2d[]{
            new Point2d(0, -5),new Point2d(0, 5)},1,false);
            g.DrawPolyline(new Point2d[]{
            new Point2d(-10, 0),new Point2d(10, 0)},2,false);
            g.DrawPolyline(new Point2d[]{
            new Point2d(-4, 3),new Point2d(0, 5),new Point2d(4, 3)},2,true);
            g.DrawPolyline(new Point2d[]{
           new Point2d(-4, -3),new Point2d(0, -5),new Point2d(4, -3)},2,true);
            g.PopMatrix();
        }

        public override void SelectDraw(Geometry g, double z)
        {
            g.SetColor(Color.Blue);
            Point3d pt = g.MousePoint();
            // Height grows as the mouse moves to lower Y and is at least 100: with baseY 0 and the
            // mouse at -30, JL is 100 and the preview sits at -100.
            double JL = baseY -pt.Y;
            if (JL < 100) JL = 100;
            pt.Y = baseY -JL;
            // MoveJL holds the clamped height after UntilClass.YS, cast to short.
            this.MoveJL=(short)UntilClass.YS(JL);
            g.DrawLine(this.Point.To2d(), new Point2d(Point.X, pt.Y));
            g.PushMatrix();
            g.Translated(new Point3d(Point.X, pt.Y,0));
            g.Scaled(z, z, 1);
            g.DrawPolyline(new Point2d[]{
            new Point2d(0, -5),new Point2d(0, 5)},1,false);
            g.DrawPolyline(new Point2d[]{
            new Point2d(-10, 0),new Point2d(10, 0)},2,false);
            g.DrawPolyline(new Point2d[]{
            new Point2d(-4, 3),new Point2d(0, 5),new Point2d(4, 3)},2,true);
            g.DrawPolyline(new Point2d[]{
           new Point2d(-4, -3),new Point2d(0, -5),new Point2d(4, -3)},2,true);
            g.PopMatrix();

        }
    }
}
