/*
 * Measures the extent of drawn geometry instead of drawing it. Each overridden draw call reduces
 * its shape to a few points, such as endpoints, the corners of a box or a circle's four extreme
 * points. Those points pass through AddPoint, which transforms them by the current model matrix
 * and adds them to Points. Text and circles wrap their points in PushMatrix and PopMatrix so that
 * the local translation and rotation reach only those points. When the renderer is built with
 * notVisual true, a call made while Mode is GMode.NotVisual adds nothing.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Grand;
using Snow;
using Snow.Selection;
using App.StrokeFonts;


namespace CadRendering
{
	internal class CadGraphicsRenderer : ClipTestPainter
	{
		/// <summary>
		/// Accumulated extent of everything drawn so far, in the space produced by modelMatrix;
		/// callers read it after drawing.
		/// </summary>
		internal Grand.Bound3d Points;

		/// <summary>
		/// When true, each drawing override returns at once while Mode equals GMode.NotVisual; when
		/// false, Mode is ignored.
		/// </summary>
		bool notVisual;

		/// <summary>
		/// Points starts at Bound3d.Infinity, and each later AddPoint call adds to it.
		/// </summary>
		internal CadGraphicsRenderer(Dictionary<string, DimType> dimTypes, bool notVisual)
			: base(null, dimTypes, 0, 0, false, Viewing.ClipViewport.Empty)
		{
			Points = Grand.Bound3d.Infinity;
			this.notVisual = notVisual;
		}

		/// <summary>
		/// Every other overload funnels through this one, so the model matrix is applied once per
		/// point and every shape lands in the same space.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		void AddPoint(Grand.Point3d p)
		{
			this.Points.Add(this.modelMatrix * p);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		void AddPoint(Grand.Point2d p)
		{
			// 2D points are lifted to z = 0 before the transform.
			Grand.Point3d p3d = new Grand.Point3d(p.X, p.Y, 0);
			AddPoint(p3d);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		void AddPoint(double x, double y, double z)
		{
			Grand.Point3d p3d = new Grand.Point3d(x, y, z);
			AddPoint(p3d);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void DrawLine(Point2d beginPoint, Point2d endPoint, double pixel, double width)
		{
			if(this.notVisual && this.Mode == GMode.NotVisual) {
				return;
			}
			// v is perpendicular to the segment; both the +v and -v sides are added, so the
			// direction chosen by Rotate90 does not change the result.
			Vector2d v = (endPoint - beginPoint).Normal().Rotate90();
			// Half of pixel sets the offset at the begin point and half of width sets it at the
			// end, giving a quad. For example, begin (0,0), end (10,0), pixel 2 and width 4 add
			// (0,±1) and (10,±2).
			pixel = Math.Abs(pixel / 2);
			width = Math.Abs(width / 2);

			Vector2d v1 = v * pixel;
			Point2d p2 = beginPoint + v1;
			this.AddPoint(p2);
			Vector2d v2 = v * pixel;
			p2 = beginPoint - v2;
			this.AddPoint(p2);
			Vector2d v3 = v * width;
			p2 = endPoint - v3;
			this.AddPoint(p2);
			Vector2d v4 = v * width;
			p2 = endPoint + v4;
			this.AddPoint(p2);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void DrawLine(Point2d pointBegin, Point2d pointEnd)
		{
			if(this.notVisual && this.Mode == GMode.NotVisual) {
				return;
			}
			this.AddPoint(pointBegin);
			this.AddPoint(pointEnd);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void DrawLine(Point3d pointBegin, Point3d pointEnd)
		{
			if(this.notVisual && this.Mode == GMode.NotVisual) {
				return;
			}
			this.AddPoint(pointBegin);
			this.AddPoint(pointEnd);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void DrawLine(double a, double b, double c, double d)
		{
			if(this.notVisual && this.Mode == GMode.NotVisual) {
				return;
			}
			// The four doubles are read as two 2D points at z = 0.
			this.AddPoint(a, b, 0);
			this.AddPoint(c, d, 0);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void DrawString(string s, Grand.Point3d p, double h, double a, double slope, int align)
		{
			if(this.notVisual && this.Mode == GMode.NotVisual) {
				return;
			}
			if(s == null || s.Length == 0) {
				return;
			}
			// Only the summed advance is used below; the per-glyph arrays are not read after this
			// loop.
			StrokeGlyph[] charInfo = new StrokeGlyph[s.Length];
			double[] charWidth = new double[s.Length];
			double width = 0;
			for(int i = 0; i < s.Length; i++) {
				charInfo[i] = Rain.TextStyle.Default.GetGlyph(s[i]);
				charWidth[i] = charInfo[i].GetAdvance(h, slope);
				width += charWidth[i];
			}
			double offsetX = 0;
			double offsetY = 0;
			// The low two bits of align select the horizontal placement (1 centre, 2 right), and
			// the next two bits select the vertical placement (1 middle, 2 full height). For
			// example, align 6 with width 10 and h 4 gives offsetX -10 and offsetY -2, so the
			// corners are (-10,-2), (0,-2), (0,2) and (-10,2).
			int hAlign = align & 0x3;
			int vAlign = (align >> 2) & 0x3;
			if(hAlign == 1) {
				offsetX = -width * 0.5f;
			}
			else if(hAlign == 2) {
				offsetX = -width;
			}
			if(vAlign == 1) {
				offsetY = -h * 0.5f;
			}
			else if(vAlign == 2) {
				offsetY = -h;
			}

			// The box corners are added between the push and the pop, so the move to p and the
			// rotation by a about Z apply only to them.
			this.PushMatrix();
			this.Translated(p);
			this.Rotated(new Vector3d(0, 0, 1), a);
			this.AddPoint(offsetX, offsetY, 0);
			this.AddPoint(offsetX + width, offsetY, 0);
			this.AddPoint(offsetX + width, offsetY + h, 0);
			this.AddPoint(offsetX, offsetY + h, 0);
			this.PopMatrix();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void DrawMString(string s, Grand.Point3d p, double h, double a, double slop, int align)
		{
			if(this.notVisual && this.Mode == GMode.NotVisual) {
				return;
			}
			if(s == null || s.Length == 0) {
				return;
			}
			double width = 0;
			double maxWidth = 0;
			double offsetY = 0;
			// Each line break moves the baseline down by 1.2 times the text height.
			double vSpace = h * 1.2f;
			StrokeGlyph[] charInfo = new StrokeGlyph[s.Length];
			double[] charWidth = new double[s.Length];
			for(int i = 0; i < s.Length; i++) {
				charInfo[i] = Rain.TextStyle.Default.GetGlyph(s[i]);
				charWidth[i] = charInfo[i].GetAdvance(h, slop);
				// A newline ends the current line: its width goes into maxWidth and is reset, and
				// the newline's own advance is not counted.
				if(charInfo[i].Character == '\n') {
					offsetY -= vSpace;
					maxWidth = Math.Max(maxWidth, width);
					width = 0;
				}
				else {
					width += charWidth[i];
				}
			}
			// This folds in the last line, which has no trailing newline.
			maxWidth = Math.Max(maxWidth, width);

			double offsetX = 0;
			double offsetTop = 0;
			// offsetY is zero or negative, so the total height grows with each break. For example,
			// "ab\ncd" with h 10 gives offsetY -12 and totalHeight 22; if the line widths are 6
			// and 8, maxWidth is 8.
			double totalHeight = h - offsetY;
			int hAlign = align & 0x3;
			int vAlign = (align >> 2) & 0x3;
			if(hAlign == 1) {
				offsetX = -maxWidth * 0.5f;
			}
			else if(hAlign == 2) {
				offsetX = -maxWidth;
			}
			// Vertical alignment shifts the whole block by 0, half or all of totalHeight, and the
			// rectangle spans upward from offsetTop.
			if(vAlign == 1) {
				offsetTop = -totalHeight * 0.5f;
			}
			else if(vAlign == 2) {
				offsetTop = -totalHeight;
			}

			this.PushMatrix();
			this.Translated(p);
			this.Rotated(new Vector3d(0, 0, 1), a);
			this.AddPoint(offsetX, offsetTop, 0);
			this.AddPoint(offsetX + maxWidth, offsetTop, 0);
			this.AddPoint(offsetX + maxWidth, offsetTop + totalHeight, 0);
			this.AddPoint(offsetX, offsetTop + totalHeight, 0);
			this.PopMatrix();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void DrawPolyline(IList<Snow.PolyPoint> ps, double lineWidth, bool close)
		{
			if(this.notVisual && this.Mode == GMode.NotVisual) {
				return;
			}
			// Polylines of PolyPoint values go through DrawPolylineW, with this renderer passed as
			// the target.
			DrawPolylineW(this, ps, lineWidth, close);
		}


		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void DrawPolyline(IList<Grand.Point2d> ps, double lineWidth, bool close)
		{
			if(this.notVisual && this.Mode == GMode.NotVisual) {
				return;
			}
			// Only the vertices are added. The closing segment joins existing vertices, so close
			// adds nothing to the extent, and lineWidth does not widen it here.
			foreach(Point2d p in ps) {
				this.AddPoint(p);
			}
		}


		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void DrawPolyline(IList<Grand.Point2d> ps, bool close)
		{
			if(this.notVisual && this.Mode == GMode.NotVisual) {
				return;
			}
			foreach(Point2d p in ps) {
				this.AddPoint(p);
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void DrawPolyline(IList<Grand.Point3d> ps, bool close)
		{
			if(this.notVisual && this.Mode == GMode.NotVisual) {
				return;
			}
			foreach(Point3d p in ps) {
				this.AddPoint(p);
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void FillPolyline(IList<Grand.Point2d> ps)
		{
			if(this.notVisual && this.Mode == GMode.NotVisual) {
				return;
			}
			// A filled area lies inside the box of its vertices, so filling reduces to adding
			// those vertices.
			this.DrawPolyline(ps, true);
		}


		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void FillPolyline(IList<Grand.Point3d> ps)
		{
			if(this.notVisual && this.Mode == GMode.NotVisual) {
				return;
			}
			this.DrawPolyline(ps, false);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void FillPolyline(IList<Grand.Point2d> ps, int rule, double miterLimit)
		{
			if(this.notVisual && this.Mode == GMode.NotVisual) {
				return;
			}
			this.DrawPolyline(ps, true);
		}


		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void FillPolyline(IList<Snow.PolyPoint> ps, int rule, double miterLimit)
		{
			if(this.notVisual && this.Mode == GMode.NotVisual) {
				return;
			}
			// The PolyPoint fill is routed through the width-aware polyline path with a line width
			// of 1.
			this.DrawPolyline(ps, 1, true);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void FillPolyline(IList<Grand.Point2d> ps, double lineWidth, bool close)
		{
			if(this.notVisual && this.Mode == GMode.NotVisual) {
				return;
			}
			this.DrawPolyline(ps, close);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void DrawCircle(Grand.Point3d center, double radius)
		{
			if(this.notVisual && this.Mode == GMode.NotVisual) {
				return;
			}
			// Circles with a radius below 1 add no points.
			if(radius >= 1) {
				this.PushMatrix();
				this.Translated(center);
				// The four axis extremes around the translated centre bound the circle. For
				// example, centre (5,5) and radius 2 give (7,5), (3,5), (5,7) and (5,3).
				this.AddPoint(radius, 0, 0);
				this.AddPoint(-radius, 0, 0);
				this.AddPoint(0, radius, 0);
				this.AddPoint(0, -radius, 0);
				this.PopMatrix();
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void FillCircle(Grand.Point3d center, double radius)
		{
			if(this.notVisual && this.Mode == GMode.NotVisual) {
				return;
			}
			this.DrawCircle(center, radius);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void DrawArc(Grand.Point3d center, double radius, double a1, double a2, double pixel = 1)
		{
			if(this.notVisual && this.Mode == GMode.NotVisual) {
				return;
			}
			// As with circles, arcs with a radius below 1 add nothing.
			if(radius >= 1) {
				// The centre's Z is dropped by To2d, and the corners of the arc's 2D bound are
				// added at z = 0 without a local translation.
				Arc2d arc = new Arc2d(center.To2d(), a1, a2, radius);
				Bound2d bound = arc.Bounds();
				this.AddPoint(bound.X1, bound.Y1, 0);
				this.AddPoint(bound.X2, bound.Y1, 0);
				this.AddPoint(bound.X2, bound.Y2, 0);
				this.AddPoint(bound.X1, bound.Y2, 0);
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void DrawArc(Grand.Point2d ps, Grand.Point2d pe, double bulge, double pixel)
		{
			if(this.notVisual && this.Mode == GMode.NotVisual) {
				return;
			}
			// The pixel value is not used; this overload forwards to the plain bulge form.
			this.DrawArc(ps, pe, bulge);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void DrawArc(Grand.Point2d ps, Grand.Point2d pe, double bulge)
		{
			if(this.notVisual && this.Mode == GMode.NotVisual) {
				return;
			}
			Arc2d? arc = Arc2d.CreatorArc(ps, pe, bulge);
			// When CreatorArc yields no arc, only the two endpoints are added, as for a straight
			// chord.
			if(arc == null) {
				this.AddPoint(ps);
				this.AddPoint(pe);
				return;
			}
			// The arc is rebuilt as centre, radius and angles, so the radius-below-1 rule above
			// also applies here.
			this.DrawArc(arc.Value.Circle.To3d(), arc.Value.Radius, arc.Value.StartAngle, arc.Value.EndAngle);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void DrawCylinder(Grand.Point3d p1, Grand.Point3d p2, double d, double angle)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void DrawPolygonList(Snow.PolygonList ps, int state)
		{
			if(this.notVisual && this.Mode == GMode.NotVisual) {
				return;
			}
			// Only the four corners of the polygon list's 2D bound are added, whatever its inner
			// shape; state does not affect the result.
			Bound2d bound = ps.Bound;
			Point2d p1 = new Point2d(bound.X1, bound.Y1);
			this.AddPoint(p1);
			Point2d p2 = new Point2d(bound.X2, bound.Y1);
			this.AddPoint(p2);
			Point2d p3 = new Point2d(bound.X2, bound.Y2);
			this.AddPoint(p3);
			Point2d p4 = new Point2d(bound.X1, bound.Y2);
			this.AddPoint(p4);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void DrawPolygon(Snow.Polygon ps, int state)
		{
			if(this.notVisual && this.Mode == GMode.NotVisual) {
				return;
			}
			// As for polygon lists, the extent comes from the corners of the shape's 2D bound.
			Bound2d bound = ps.Bound;
			Point2d p1 = new Point2d(bound.X1, bound.Y1);
			this.AddPoint(p1);
			Point2d p2 = new Point2d(bound.X2, bound.Y1);
			this.AddPoint(p2);
			Point2d p3 = new Point2d(bound.X2, bound.Y2);
			this.AddPoint(p3);
			Point2d p4 = new Point2d(bound.X1, bound.Y2);
			this.AddPoint(p4);
		}
	}
}
