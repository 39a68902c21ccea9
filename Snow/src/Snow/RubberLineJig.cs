/*
 * Jig that, on each WorldDraw call, draws a white line from the stored anchor point to the point
 * passed in; pf goes only to the base DrawJig.
 */
using System.Drawing;

namespace Snow
{
    public class RubberLineJig : DrawJig
    {
        internal Grand.Point3d anchorPoint;

        public RubberLineJig(Grand.Point3d? pf, Grand.Point3d pt)
            : base(pf)
        {
            anchorPoint = pt;
        }
        public override void WorldDraw(Grand.Point3d pt, Geometry g)
        {
            g.SetColor(Color.White);
            g.DrawLine(anchorPoint, pt);
        }
    }
}
