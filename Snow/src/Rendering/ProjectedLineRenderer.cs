/*
 * Collects the points where drawn geometry crosses one fixed 2D line instead of rasterising
 * anything. Each drawing call maps its points through the current matrix: 2D points through
 * TransformPoint, and 3D points through ProjectPoint, which also drops them to 2D. It then builds
 * a segment or arc and hands it to CollectIntersections, which appends any crossings to the public
 * IntersectionPoints list. PushMatrix, PopMatrix, Translated, Rotated and Scaled act on that
 * matrix, so transforms must be set before the draw calls they should affect. Colour, blending,
 * names, text, fills, cylinders, polygons and wide lines are accepted and ignored.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Runtime.CompilerServices;
using Snow;
using Snow.Graphics;

namespace Rendering
{
	internal class ProjectedLineRenderer : Geometry
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		public ProjectedLineRenderer(Dictionary<string, DimType> dims, Grand.Line2d line) : base((ViewportRenderer)null, dims)
		{
			this.MatrixStack = new Stack<Grand.Matrax3d>();
			this.CurrentMatrix = Grand.Matrax3d.Normal;
			this.IntersectionPoints = new List<Grand.Point2d>();
			this.ClipLine = line;
		}

		/// <summary>
		/// Colour has no bearing on where curves cross the line, so all three overloads do nothing.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void SetColor(Color color)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void SetColor(byte red, byte green, byte blue, byte alpha)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void SetColor(byte red, byte green, byte blue)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void EnableBlend()
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void DisableBlend()
		{
		}

		/// <summary>
		/// Maps a 2D point into the space of ClipLine by multiplying the current matrix with it.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected Grand.Point2d TransformPoint(Grand.Point2d point)
		{
			return this.CurrentMatrix * point;
		}

		/// <summary>
		/// Applies the current matrix to a 3D point, then reduces the result to 2D with To2d so it
		/// can be tested against the 2D ClipLine.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected Grand.Point2d ProjectPoint(Grand.Point3d point)
		{
			return (this.CurrentMatrix * point).To2d();
		}

		/// <summary>
		/// The curve computes its own crossings with ClipLine, and a null result counts as no
		/// crossing. Points are only ever appended, so the list accumulates over every draw call.
		/// Nothing here removes repeated points, for example where two consecutive segments share a
		/// vertex lying on the line.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected void CollectIntersections(Grand.Linear2d curve)
		{
			Grand.Point2d[] points = curve.IntersectPoint(this.ClipLine);
			if (points != null)
			{
				this.IntersectionPoints.AddRange(points);
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void PushMatrix()
		{
			// Saves the current matrix so a later PopMatrix can restore it after nested
			// transforms.
			this.MatrixStack.Push(this.CurrentMatrix);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void PopMatrix()
		{
			// Popping with an empty stack leaves the current matrix as it is instead of letting
			// Stack.Pop throw InvalidOperationException.
			if (this.MatrixStack.Count != 0)
			{
				Grand.Matrax3d matrix = this.MatrixStack.Pop();
				this.CurrentMatrix = matrix;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void Translated(Grand.Point3d offset)
		{
			// CreateTranslated takes a vector, so the offset point's coordinates are copied into
			// one.
			Grand.Vector3d vector = new Grand.Vector3d(offset.X, offset.Y, offset.Z);
			Grand.Matrax3d translation = Grand.Matrax3d.CreateTranslated(vector);
			// The new transform is multiplied on the right of the current matrix, the same order
			// Rotated and Scaled use.
			Grand.Matrax3d matrix = this.CurrentMatrix * translation;
			this.CurrentMatrix = matrix;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void Rotated(Grand.Vector3d axis, double angle)
		{
			// A zero angle leaves the matrix untouched and skips building a rotation.
			if (angle != 0.0)
			{
				Grand.Matrax3d rotation = Grand.Matrax3d.CreateRotate(axis, angle);
				Grand.Matrax3d matrix = this.CurrentMatrix * rotation;
				this.CurrentMatrix = matrix;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void Scaled(double x, double y, double z)
		{
			Grand.Matrax3d scaling = Grand.Matrax3d.CreateScaled(x, y, z);
			Grand.Matrax3d matrix = this.CurrentMatrix * scaling;
			this.CurrentMatrix = matrix;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void StartName(object name)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void EndName()
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void EditText(object text)
		{
		}

		/// <summary>
		/// Lines with start and end widths add no crossings.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void DrawLine(Grand.Point2d start, Grand.Point2d end, double startWidth, double endWidth)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void DrawLine(Grand.Point2d start, Grand.Point2d end)
		{
			// Both ends go through the current matrix before the segment is built. The order of
			// the two calls does not matter because TransformPoint has no side effects.
			Grand.Point2d endPoint = this.TransformPoint(end);
			Grand.Point2d startPoint = this.TransformPoint(start);
			Grand.SegmentLine2d segment = new Grand.SegmentLine2d(startPoint, endPoint);
			this.CollectIntersections(segment);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void DrawLine(Grand.Point3d start, Grand.Point3d end)
		{
			Grand.Point2d endPoint = this.ProjectPoint(end);
			Grand.Point2d startPoint = this.ProjectPoint(start);
			Grand.SegmentLine2d segment = new Grand.SegmentLine2d(startPoint, endPoint);
			this.CollectIntersections(segment);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void DrawLine(double x1, double y1, double x2, double y2)
		{
			Grand.Point2d end = new Grand.Point2d(x2, y2);
			Grand.Point2d start = new Grand.Point2d(x1, y1);
			this.DrawLine(start, end);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void DrawString(string text, Grand.Point3d position, double height, double angle, double widthFactor, int alignment)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void DrawMString(string text, Grand.Point3d position, double height, double angle, double widthFactor, int alignment)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void DrawPolyline(IList<PolyPoint> ps, double width, bool closed)
		{
			// With fewer than two vertices there is no segment, so nothing is recorded.
			if (ps == null || ps.Count < 2)
			{
				return;
			}
			PolyPoint firstPoint = ps[0];
			Grand.Point2d point = firstPoint.Point();
			Grand.Point2d previous = this.TransformPoint(point);
			// A vertex's bulge describes the span from that vertex to the next one. It is
			// therefore read before the loop and refreshed only after each span is built.
			double bulge = ps[0].Bulge;
			Grand.Point2d current = default(Grand.Point2d);
			for (int i = 1; i < ps.Count; i++)
			{
				PolyPoint polyPoint = ps[i];
				Grand.Point2d nextPoint = polyPoint.Point();
				current = this.TransformPoint(nextPoint);
				// A nonzero bulge turns the span into an arc. If CreatorArc returns null, the span
				// contributes nothing; it does not fall back to a straight segment.
				if (bulge != 0.0)
				{
					object arc = Grand.Arc2d.CreatorArc(previous, current, bulge);
					if (arc != null)
					{
						this.CollectIntersections((Grand.Arc2d)arc);
					}
				}
				else
				{
					Grand.SegmentLine2d segment = new Grand.SegmentLine2d(previous, current);
					this.CollectIntersections(segment);
				}
				previous = current;
				bulge = ps[i].Bulge;
			}
			// The closing span uses the last vertex's bulge. For example, bulges [0, 0.5, 0] on
			// three closed vertices give 0→1 straight, 1→2 an arc with bulge 0.5, and 2→0
			// straight.
			if (closed)
			{
				if (bulge != 0.0)
				{
					PolyPoint startPolyPoint = ps[0];
					Grand.Point2d startPoint = startPolyPoint.Point();
					Grand.Point2d start = this.TransformPoint(startPoint);
					object closingArc = Grand.Arc2d.CreatorArc(previous, start, bulge);
					if (closingArc != null)
					{
						this.CollectIntersections((Grand.Arc2d)closingArc);
						return;
					}
				}
				else
				{
					Grand.Point2d startPoint = ps[0].Point();
					Grand.Point2d start = this.TransformPoint(startPoint);
					Grand.SegmentLine2d closingSegment = new Grand.SegmentLine2d(previous, start);
					this.CollectIntersections(closingSegment);
				}
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void DrawPolyline(IList<Grand.Point2d> ps, double width, bool closed)
		{
			// Width cannot change where the path crosses the line, so the call forwards without
			// it.
			this.DrawPolyline(ps, closed);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void DrawPolyline(IList<Grand.Point2d> ps, bool closed)
		{
			// Fewer than two points form no segment, so the call returns without recording
			// anything.
			if (ps == null || ps.Count < 2)
			{
				return;
			}
			Grand.Point2d firstPoint = ps[0];
			Grand.Point2d previous = this.TransformPoint(firstPoint);
			Grand.Point2d current = default(Grand.Point2d);
			for (int i = 1; i < ps.Count; i++)
			{
				Grand.Point2d nextPoint = ps[i];
				current = this.TransformPoint(nextPoint);
				Grand.SegmentLine2d segment = new Grand.SegmentLine2d(previous, current);
				this.CollectIntersections(segment);
				previous = current;
			}
			// When closed, a last segment runs from the final transformed point back to the first
			// one.
			if (closed)
			{
				Grand.Point2d startPoint = ps[0];
				Grand.Point2d start = this.TransformPoint(startPoint);
				Grand.SegmentLine2d closingSegment = new Grand.SegmentLine2d(previous, start);
				this.CollectIntersections(closingSegment);
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void DrawPolyline(IList<Grand.Point3d> ps, bool closed)
		{
			if (ps == null || ps.Count < 2)
			{
				return;
			}
			Grand.Point3d firstPoint = ps[0];
			// 3D vertices are projected one at a time, so every segment is tested in the projected
			// 2D plane.
			Grand.Point2d previous = this.ProjectPoint(firstPoint);
			Grand.Point2d current = default(Grand.Point2d);
			for (int i = 1; i < ps.Count; i++)
			{
				Grand.Point3d nextPoint = ps[i];
				current = this.ProjectPoint(nextPoint);
				Grand.SegmentLine2d segment = new Grand.SegmentLine2d(previous, current);
				this.CollectIntersections(segment);
				previous = current;
			}
			if (closed)
			{
				Grand.Point3d startPoint = ps[0];
				Grand.Point2d start = this.ProjectPoint(startPoint);
				Grand.SegmentLine2d segment = new Grand.SegmentLine2d(previous, start);
				this.CollectIntersections(segment);
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void FillPolyline(IList<Grand.Point2d> ps)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void FillPolyline(IList<Grand.Point2d> ps, int style, double width)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void FillPolyline(IList<PolyPoint> ps, int style, double width)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void FillPolyline(IList<Grand.Point2d> ps, double width, bool closed)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void FillPolyline(IList<Grand.Point3d> ps)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void DrawCircle(Grand.Point3d center, double radius)
		{
			Grand.Point2d projectedCenter = this.ProjectPoint(center);
			// Only the centre passes through the matrix. The radius is used as given, and the
			// circle is modelled as an arc spanning 0 to 2π radians.
			Grand.Arc2d circle = new Grand.Arc2d(projectedCenter, 0.0, 6.283185307179586, radius);
			this.CollectIntersections(circle);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void FillCircle(Grand.Point3d center, double radius)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void DrawArc(Grand.Point3d center, double radius, double startAngle, double endAngle, double ratio = 1.0)
		{
			// As with DrawCircle, only the centre is projected; the radius and both angles go to
			// Arc2d unchanged.
			Grand.Point2d projectedCenter = this.ProjectPoint(center);
			Grand.Arc2d arc = new Grand.Arc2d(projectedCenter, startAngle, endAngle, radius);
			this.CollectIntersections(arc);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void DrawArc(Grand.Point2d start, Grand.Point2d end, double bulge, double width)
		{
			Grand.Point2d endPoint = this.TransformPoint(end);
			// Both endpoints are transformed before the arc is built from the bulge. Width is
			// ignored, and a null arc records nothing.
			object arc = Grand.Arc2d.CreatorArc(this.TransformPoint(start), endPoint, bulge);
			if (arc != null)
			{
				this.CollectIntersections((Grand.Arc2d)arc);
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void DrawArc(Grand.Point2d start, Grand.Point2d end, double bulge)
		{
			Grand.Point2d endPoint = this.TransformPoint(end);
			object arc = Grand.Arc2d.CreatorArc(this.TransformPoint(start), endPoint, bulge);
			if (arc != null)
			{
				this.CollectIntersections((Grand.Arc2d)arc);
			}
		}

		/// <summary>
		/// Cylinders and polygons add no crossings.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void DrawCylinder(Grand.Point3d start, Grand.Point3d end, double startRadius, double endRadius)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void DrawPolygonList(PolygonList polygons, int mode)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void DrawPolygon(Polygon polygon, int mode)
		{
		}

		/// <summary>
		/// Applied to every point drawn and changed in place by the transform calls.
		/// </summary>
		protected Grand.Matrax3d CurrentMatrix;

		/// <summary>
		/// Holds the matrices saved by PushMatrix, most recent on top.
		/// </summary>
		protected Stack<Grand.Matrax3d> MatrixStack;

		/// <summary>
		/// The single line every drawn curve is tested against. It is set once in the constructor.
		/// </summary>
		protected Grand.Line2d ClipLine;

		/// <summary>
		/// Read by the caller after drawing. Nothing in this class clears it, so reuse needs an
		/// explicit Clear.
		/// </summary>
		public List<Grand.Point2d> IntersectionPoints;
	}
}
