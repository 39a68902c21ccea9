/*
 * Draws glyph paths onto a GDI+ Graphics by scaling each glyph point, shifting it by the origin,
 * flipping y, applying a transform and drawing with the given pen. MoveTo only records the current
 * point in glyph units. LineTo and CurveTo draw from that point and then store their end point, so
 * a figure's first segment starts wherever the last MoveTo left it.
 */
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;
using Grand;
namespace GraphicsPlotting
{
	/// <summary>
	/// mscurve interface for Graphics curve drawing.
	/// For internal use only.
	/// </summary>

	internal class GraphicsLinePlotter:PathSinks.GlyphPathSink
	{
		private System.Drawing.Graphics graphics;	
		private System.Drawing.Pen pen;
		private System.Drawing.PointF drawPoint;
		private Grand.Matrax3d transform;
		private Grand.Point2d currentPoint; //current move-to point
		private Grand.Vector2d offset;
		private double scaleY = 1.0, scaleX = 1.0;
		/// <summary>
		/// The width factor is folded into the horizontal scale; scale 10 with widthFactor 0.8
		/// gives scaleX 8 and scaleY 10.
		/// </summary>
		internal GraphicsLinePlotter(System.Drawing.Graphics graphics, System.Drawing.Pen pen, Grand.Matrax3d transform, Grand.Point2d origin, 
			double scale, double widthFactor)//conv with y
		{
			this.graphics=graphics; this.pen=pen; this.transform=transform;
			scaleY=scale;
			offset=new Grand.Vector2d(origin.X,origin.Y);
			scaleX=widthFactor*scale;
		}
        internal override Point2d GetCurrentPoint()
		{
			return currentPoint;
		}
        internal override void MoveTo(Point2d a)
		{
			currentPoint=a;
		}
        internal override void LineTo(Point2d a)
		{
			// Y is subtracted so glyph y-up becomes screen y-down; with origin (100,200), scale
			// 10, width factor 1 and point (1,2), b is (110,180).
			Point2d b=new Point2d(offset.X+a.X*scaleX, offset.Y-a.Y*scaleY);	
			Point2d start=new Point2d(offset.X+currentPoint.X*scaleX, offset.Y-currentPoint.Y*scaleY);
			// The transform acts on points that are already scaled and shifted, not on raw glyph
			// units.
			Point2d c=transform*start;
			Point2d d=transform*b;
			graphics.DrawLine(pen, (float)c.X, (float)c.Y, (float)d.X, (float)d.Y);
			currentPoint=a;
		}
        internal override void CurveTo(Point2d a, Point2d b, Point2d c)
		{
			// Control points are mapped like LineTo ends and drawn as a cubic Bezier curve.
			Point2d p0=transform*new Point2d(offset.X+currentPoint.X*scaleX, offset.Y-currentPoint.Y*scaleY);
			Point2d p1=transform*new Point2d(offset.X+a.X*scaleX, offset.Y-a.Y*scaleY);
			Point2d p2=transform*new Point2d(offset.X+b.X*scaleX, offset.Y-b.Y*scaleY);
			Point2d p3=transform*new Point2d(offset.X+c.X*scaleX, offset.Y-c.Y*scaleY);
			graphics.DrawBezier(pen, (float)p0.X, (float)p0.Y, (float)p1.X, (float)p1.Y, (float)p2.X, (float)p2.Y, (float)p3.X, (float)p3.Y);
			// Storing the end point lets the next segment continue from the curve's end.
			currentPoint=c;
		}
	}
}
