using Grand;

namespace Snow
{
	/// <summary>
	/// 显示二维矩形
	/// </summary>
	public class Rectang2DJig :DrawJig
	{
		private Point2d spoint;
		private double width;
		private System.Drawing.Color color;
		/// <summary>
		/// Rectang2DJig实例化方法
		/// </summary>
		/// <param name="sp">起始点</param>
		/// <param name="color">颜色</param>
		/// <param name="w">线宽</param>
		public Rectang2DJig(Point2d sp,System.Drawing.Color color,double w=1)
		{
			spoint=sp;
			width=w;
			this.color=color;
		}
		/// <summary>
		/// 移动鼠标实时显示矩形
		/// </summary>
		/// <param name="pt">当前点坐标</param>
		/// <param name="g">Geometry对象</param>
		public override void WorldDraw(Point3d pt,Geometry g)
		{
			// The rectangle spans from the start point to the cursor in either direction.
			Bound2d rect=new Bound2d(spoint,pt.To2d());
			g.SetColor(color);
			// The corners go around the rectangle in order. With closing enabled, the fourth edge
			// returns to the first corner.
			var pts=new Point2d[]{new Point2d(rect.X1,rect.Y1),new Point2d(rect.X2,rect.Y1),new Point2d(rect.X2,rect.Y2),new Point2d(rect.X1,rect.Y2),};
			g.DrawPolyline(pts,width,true);
		}
	}
}
