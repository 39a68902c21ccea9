/*
 * Snap markers: each CatchPoint holds a 3D point and a display name, and Draw renders an orange
 * outline around the point's X and Y with OpenGL immediate-mode calls, ignoring Z. The argument z
 * scales every marker dimension, so one shape can be drawn at any size. Subclasses only replace
 * the name in their constructors and override Draw with their own shape; the base shape is two
 * concentric squares. Draw issues GL calls directly, so it must run where an OpenGL context is
 * current.
 */
using Grand;
using GlInteropWrappers;

namespace Snow
{
	/// <summary>
	/// 捕捉点
	/// </summary>
	public class CatchPoint
	{
		protected Point3d point;

		//构造函数
		public CatchPoint(Point3d pt) 
		{
			point = pt;
			// Subclass constructors run after this and overwrite name with their own label.
			name = "逗";
		}
		
		//获得数据
		public Point3d getPoint() => point;

		//修改点
		internal void SetPoint(Point3d a) => point = a;

		public string name;			//点名称
		/// <summary>
		/// The field is also public, so getName returns whatever was last assigned to it.
		/// </summary>
		public string getName() => name;


		public virtual void Draw( double z)
		{
			// Half-sizes are 5z and 4z: with z = 2 the squares are 20 and 16 units across, a
			// double outline whose lines sit one z apart.
			var h = 5 * z;				//大方框尺寸

			//绘制一个大方框
			OpenGlInterop.GlColor3ub(255, 127, 0);
			// GL_LINE_LOOP closes each outline by joining the last vertex back to the first.
			OpenGlInterop.GlBegin(OpenGlInterop.GL_LINE_LOOP);
			OpenGlInterop.GlVertex2d(point.X - h, point.Y - h);
			OpenGlInterop.GlVertex2d(point.X - h, point.Y + h);
			OpenGlInterop.GlVertex2d(point.X + h, point.Y + h);
			OpenGlInterop.GlVertex2d(point.X + h, point.Y - h);
			OpenGlInterop.GlEnd();

			//绘制一个小方框
			h = 4 * z;
			OpenGlInterop.GlBegin(OpenGlInterop.GL_LINE_LOOP);
			OpenGlInterop.GlVertex2d(point.X - h, point.Y - h);
			OpenGlInterop.GlVertex2d(point.X - h, point.Y + h);
			OpenGlInterop.GlVertex2d(point.X + h, point.Y + h);
			OpenGlInterop.GlVertex2d(point.X + h, point.Y - h);
			OpenGlInterop.GlEnd();
		}

	}

	/// <summary>
	/// 中点
	/// </summary>
	public class MidPoint : CatchPoint
	{
		public MidPoint(Point3d pt) : base(pt) { name = "中点"; }

        public override void Draw(double z)
        {
            // Two nested triangles with the apex above the point and the base below it,
            // half-widths 5z and 4z.
            var h = 5 * z;              //空心三角形尺寸

            //绘制一个三角形空心
            OpenGlInterop.GlColor3ub(255, 127, 0);
            OpenGlInterop.GlBegin(OpenGlInterop.GL_LINE_LOOP);
            OpenGlInterop.GlVertex2d(point.X - h, point.Y - h);
            OpenGlInterop.GlVertex2d(point.X, point.Y + h);
            OpenGlInterop.GlVertex2d(point.X + h, point.Y - h);
            OpenGlInterop.GlEnd();

            //绘制小一点的三角形
            h = 4 * z;
            OpenGlInterop.GlBegin(OpenGlInterop.GL_LINE_LOOP);
            OpenGlInterop.GlVertex2d(point.X - h, point.Y - h);
            OpenGlInterop.GlVertex2d(point.X, point.Y + h);
            OpenGlInterop.GlVertex2d(point.X + h, point.Y - h);
            OpenGlInterop.GlEnd();
        }
	}

	/// <summary>
	/// 最近点
	/// </summary>
	public class LatelyPoint : CatchPoint
	{
		public LatelyPoint(Point3d pt) : base(pt) { name = "最近点"; }

        public override void Draw(double z)
        {
            // Each size draws two triangles meeting near the point, one opening upward and one
            // downward, forming an hourglass; the outer pair touches the point itself while the
            // inner pair puts its apexes z above and below it.
            double h = 5 * z;              //大菱形尺寸

            //绘制一个大菱形
            OpenGlInterop.GlColor3ub(255, 127, 0);
            OpenGlInterop.GlBegin(OpenGlInterop.GL_LINE_LOOP);
            OpenGlInterop.GlVertex2d(point.X, point.Y);
            OpenGlInterop.GlVertex2d(point.X - h, point.Y + h);
            OpenGlInterop.GlVertex2d(point.X + h, point.Y + h);
            OpenGlInterop.GlEnd();

            OpenGlInterop.GlBegin(OpenGlInterop.GL_LINE_LOOP);
            OpenGlInterop.GlVertex2d(point.X, point.Y);
            OpenGlInterop.GlVertex2d(point.X - h, point.Y - h);
            OpenGlInterop.GlVertex2d(point.X + h, point.Y - h);
            OpenGlInterop.GlEnd();

            //绘制一个小菱形
            h = 4 * z;
            OpenGlInterop.GlColor3ub(255, 127, 0);
            OpenGlInterop.GlBegin(OpenGlInterop.GL_LINE_LOOP);
            OpenGlInterop.GlVertex2d(point.X, point.Y + z);
            OpenGlInterop.GlVertex2d(point.X - h, point.Y + h);
            OpenGlInterop.GlVertex2d(point.X + h, point.Y + h);
            OpenGlInterop.GlEnd();

            OpenGlInterop.GlBegin(OpenGlInterop.GL_LINE_LOOP);
            OpenGlInterop.GlVertex2d(point.X, point.Y - z);
            OpenGlInterop.GlVertex2d(point.X - h, point.Y - h);
            OpenGlInterop.GlVertex2d(point.X + h, point.Y - h);
            OpenGlInterop.GlEnd();
        }
	}

	/// <summary>
	/// 垂点
	/// </summary>
	public class VerticalPoint : CatchPoint
	{
		public VerticalPoint(Point3d pt) : base(pt) { name = "垂点"; }

        public override void Draw(double z)
        {
            // Open LINE_STRIP paths: the outer one traces an L-shaped band one z thick along the
            // left and bottom, 5z to 6z from the point, left open at its top end; the inner one
            // traces a band one z thick hugging the point, with arms reaching 6z left and down,
            // left open at its left end.
            double h1 = 6 * z;              //大直角尺寸
            double h2 = 5 * z;              //小直角尺寸


            //绘制一个大直角
            OpenGlInterop.GlColor3ub(255, 127, 0);
            OpenGlInterop.GlBegin(OpenGlInterop.GL_LINE_STRIP);
            OpenGlInterop.GlVertex2d(point.X - h1, point.Y + h1);
            OpenGlInterop.GlVertex2d(point.X - h1, point.Y - h1);
            OpenGlInterop.GlVertex2d(point.X + h1, point.Y - h1);
            OpenGlInterop.GlVertex2d(point.X + h1, point.Y - h2);
            OpenGlInterop.GlVertex2d(point.X - h2, point.Y - h2);
            OpenGlInterop.GlVertex2d(point.X - h2, point.Y + h1);
            OpenGlInterop.GlEnd();

            //绘制一个小直角
            OpenGlInterop.GlBegin(OpenGlInterop.GL_LINE_STRIP);
            OpenGlInterop.GlVertex2d(point.X - h1, point.Y);
            OpenGlInterop.GlVertex2d(point.X, point.Y);
            OpenGlInterop.GlVertex2d(point.X, point.Y - h1);
            OpenGlInterop.GlVertex2d(point.X - z, point.Y - h1);
            OpenGlInterop.GlVertex2d(point.X - z, point.Y - z);
            OpenGlInterop.GlVertex2d(point.X - h1, point.Y - z);
            OpenGlInterop.GlEnd();
        }
	}

	/// <summary>
	/// 交点
	/// </summary>
	public class IntersectionPoint : CatchPoint
	{
		public IntersectionPoint(Point3d pt) : base(pt) { name = "交点"; }

        public override void Draw(double z)
        {
            // Four separate segments in two parallel pairs; the first pair lies on y = x + 0.5z
            // and y = x - 0.5z relative to the point, and the last pair mirrors it on the falling
            // diagonal, drawing an X out of doubled lines.
            double h1 = 6 * z;                //>交叉线尺寸
            double h2 = 5.5 * z;              //xX交叉线尺寸

            OpenGlInterop.GlColor3ub(255, 127, 0);
            OpenGlInterop.GlBegin(OpenGlInterop.GL_LINE_STRIP);
            OpenGlInterop.GlVertex2d(point.X - h1, point.Y - h2);
            OpenGlInterop.GlVertex2d(point.X + h2, point.Y + h1);
            OpenGlInterop.GlEnd();

            OpenGlInterop.GlBegin(OpenGlInterop.GL_LINE_STRIP);
            OpenGlInterop.GlVertex2d(point.X - h2, point.Y - h1);
            OpenGlInterop.GlVertex2d(point.X + h1, point.Y + h2);
            OpenGlInterop.GlEnd();

            OpenGlInterop.GlBegin(OpenGlInterop.GL_LINE_STRIP);
            OpenGlInterop.GlVertex2d(point.X - h1, point.Y + h2);
            OpenGlInterop.GlVertex2d(point.X + h2, point.Y - h1);
            OpenGlInterop.GlEnd();

            OpenGlInterop.GlBegin(OpenGlInterop.GL_LINE_STRIP);
            OpenGlInterop.GlVertex2d(point.X - h2, point.Y + h1);
            OpenGlInterop.GlVertex2d(point.X + h1, point.Y - h2);
            OpenGlInterop.GlEnd();
        }
	}
}
