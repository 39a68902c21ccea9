using Grand;
namespace ImagePlotting
{
	/// <summary>
	/// mscurve interface for Grand.Image vector path building.
	/// For internal use only.
	/// </summary>
	internal class ImageLinePlotter:PathSinks.GlyphPathSink
	{
		private Grand.EImage image;
		private Grand.Pointf drawPoint;
		private Grand.Point2d currentPoint;
		private Grand.Vector2d offset;
		private double scaleY=1.0, scaleX=1.0;
		internal ImageLinePlotter(Grand.EImage image, Grand.Point2d origin,
			double scale, double widthFactor)
		{
			this.image=image; scaleY=scale; offset=new Grand.Vector2d(origin.X,origin.Y);	scaleX=widthFactor*scale;
		}
        internal override Point2d GetCurrentPoint()
		{
			return currentPoint;
		}
        internal override void MoveTo(Point2d a)
		{
			currentPoint=a;
			// Unlike the screen plotter, y is added here, so the image path keeps the glyph's
			// upward y.
			a=new Point2d( offset.X+a.X*scaleX, offset.Y+a.Y*scaleY);
			image.MoveTo((float)a.X, (float)a.Y);
		}
        internal override void LineTo(Point2d a)
		{
			// The stored point stays in glyph units; only the value passed to the image is scaled.
			currentPoint=a;
			a=new Point2d(offset.X+a.X*scaleX, offset.Y+a.Y*scaleY);
			image.LineTo((float)a.X, (float)a.Y);
		}
        internal override void CurveTo(Point2d a, Point2d b, Point2d c)
		{
			// The cubic Bezier from the current point is flattened into 8 straight segments.
			FlattenCurve(a, b, c);
		}
	}
}
