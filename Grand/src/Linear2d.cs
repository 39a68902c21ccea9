/*
 * Geometry contract for 2D linear entities: intersections, parallelism, length and nearest point.
 */
using System.Runtime.InteropServices;

namespace Grand
{
	public interface Linear2d
	{
		Point2d[] IntersectPoint(Line2d L);

		Point2d[] IntersectPoint(Linear2d L);

		/// <summary>
		/// The bool crosses interop as one byte.
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		bool isParallel(Linear2d L, double tol);

		double Length();

		Point2d DistLatelyPoint(Point2d pt);
	}
}
