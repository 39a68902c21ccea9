using System;
using System.Drawing;

namespace Peach
{
    public partial class WallLevel
    {
        /// <summary>Puts the wall's side label beside the middle of the wall Pt2-Pt3, along the wall.</summary>
        private void PlaceSideText()
        {
            X_LineF wallLine = new X_LineF(this[1].Point, this[2].Point);
            PointF middle = wallLine.Middle;
            sideText.InPoint = new PointF((float)(middle.X - Math.Sin(angle) * 200), (float)(middle.Y + Math.Cos(angle) * 200));
            sideText.Angle = (float)(-angle * 180 / Math.PI);
        }
    }
}
