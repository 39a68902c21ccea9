/*
 * A grip that draws a blue circle of radius six times the zoom at the current mouse position, not
 * at its stored point.
 */
using System.Windows.Forms;
using Grand;
using System.Runtime.CompilerServices;

namespace BaseLib
{
	class FindTextGrip : Snow.Grip
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		public FindTextGrip(Snow.Entity e, Point3d pt, object t) : base(e, pt, t)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void Draw(Snow.Geometry g, double z)
		{
			double r = 6 * z;

			g.SetColor(0, 127, 255);

			Point3d pt = g.MousePoint();

			g.DrawCircle(pt, r);
		}

	}

}
