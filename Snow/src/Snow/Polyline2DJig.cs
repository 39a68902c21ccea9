/*
 * Previews a 2D polyline as the cursor moves, drawing the list open with the stored color and
 * width.
 */
using System.Collections.Generic;
using Grand;

namespace Snow
{
	/// <summary>
	/// 移动鼠标实时显示二维多段线
	/// </summary>
	public class Polyline2DJig :DrawJig
	{
		private IList<Point2d> poly;
		private double width;
		private System.Drawing.Color color;
		public Polyline2DJig(Point2d basePoint, IList<Point2d> poly, System.Drawing.Color color, double width) : base(basePoint.To3d())
		{
			this.poly = poly;
			this.color = color;
			this.width = width;
		}
		/// <summary>
		/// WorldDraw事件
		/// </summary>
		/// <param name="pt">当前点坐标</param>
		/// <param name="g">图形对象</param>
		public override void WorldDraw(Point3d pt,Geometry g)
		{
			g.SetColor(color);
			// Overwrites the caller's last vertex in place, so the list needs at least one point
			// and keeps the latest cursor position.
			poly[poly.Count-1]=pt.To2d();
			g.DrawPolyline(poly,width,false);
		}
	}
}
