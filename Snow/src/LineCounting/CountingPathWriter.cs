using Grand;
namespace LineCounting {
	/// <summary>
	/// mscurve interface for line sink curve drawing, counting the drawn lines.
	/// For internal use only.
	/// </summary>
	internal class CountingPathWriter:PathSinks.GlyphPathSink {
		private Grand.Point2d currentPoint;
		private Grand.Vector2d offset;
		private double scaleY = 1.0, scaleX = 1.0;
		private LineDrawing.ILineSink sink;
		internal int LineCount;
		/// <summary>
		/// Coordinates are scaled and offset before they reach the sink; y is added, so the sink
		/// gets upward y.
		/// </summary>
		internal CountingPathWriter(LineDrawing.ILineSink sink, 
			Grand.Point2d origin,
			double scale, double widthFactor) {
			this.sink=sink; offset=new Grand.Vector2d(origin.X,origin.Y);
			scaleY=scale; scaleX=widthFactor*scale;
		}
        internal override Point2d GetCurrentPoint()
		{
			return currentPoint;
		}
        internal override void MoveTo(Point2d a)
		{
			currentPoint=a;
			sink.MoveTo(new Point2d(offset.X+a.X*scaleX,offset.Y+a.Y*scaleY));
		}
        internal override void LineTo(Point2d a)
		{
			currentPoint=a;
			// Only LineTo counts, so each curve adds eight and moves add nothing.
			LineCount++;
			sink.LineTo(new Point2d(offset.X+a.X*scaleX,offset.Y+a.Y*scaleY));
		}
        internal override void CurveTo(Point2d a, Point2d b, Point2d c)
		{
			// The cubic Bezier from the current point is flattened into 8 straight segments.
			FlattenCurve(a, b, c);
		}
		/// <summary>
		/// Left empty so appending a glyph and closing a figure neither draw nor count lines.
		/// </summary>
		internal override void AppendGlyph(PathSinks.GlyphPathSink a, bool b)
		{
		}
		internal override void CloseFigure(Point2d a)
		{
		}
	}
}
