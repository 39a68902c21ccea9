/*
 * Finds where drawn geometry crosses the infinite line through one straight segment, outside that
 * segment's ends, and keeps the nearest crossing on each side. It stands in for a renderer:
 * drawing calls are reduced to MoveTo/LineTo on a current point, with each point first mapped
 * through a transform kept by PushMatrix/PopMatrix and Translated/Rotated/Scaled. Each straight
 * span is tested against the line, and any crossing goes to RecordCrossing, which keeps entryPoint
 * (nearest before the start) and exitPoint (nearest past the end). When the tracked line is an
 * arc, no crossings are recorded, so both stay null.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using Snow;
using Snow.Graphics;
using Grand;
using LineDrawing;

namespace SectionTracking
{
	internal class SectionIntersectionTracker:Geometry, ILineSink
	{
		/// <summary>
		/// Transform applied to every incoming point; the transform calls multiply it in place and
		/// the stack saves and restores it.
		/// </summary>
		protected Matrax3d currentMatrix;
		protected Stack<Matrax3d> TransformStack;
		bool isArc;
		Arc2d arc;
		Point2d startPoint;
		Point2d endPoint;
		Vector2d direction;
		Vector2d normal;
		double length;
		/// <summary>
		/// Null until a crossing is found before the start; with exitPoint, this is the result read
		/// by callers.
		/// </summary>
		internal Point2d? entryPoint;
		internal Point2d? exitPoint;
		double entryDistance;
		double exitDistance;
		Point2d currentPoint;

		internal SectionIntersectionTracker(Linear2d line)
			: base((ViewportRenderer)null, (Dictionary<string, DimType>)null)
		{
			currentMatrix = Matrax3d.Normal;
			TransformStack = new Stack<Matrax3d>();
			startPoint = Point2d.ZERO;
			endPoint = Point2d.ZERO;
			direction = Vector2d.ZERO;
			normal = Vector2d.ZERO;
			entryPoint = null;
			exitPoint = null;
			currentPoint = Point2d.ZERO;
			if (line is Arc2d)
			{
				isArc = true;
				arc = (Arc2d)line;
				return;
			}
			// Any Linear2d that is not an Arc2d is cast here, so a type that is neither throws
			// InvalidCastException.
			SegmentLine2d segmentLine2d = (SegmentLine2d)line;
			isArc = false;
			startPoint = segmentLine2d.StartPoint;
			endPoint = segmentLine2d.EndPoint;
			direction = (endPoint - startPoint).Normal();
			normal = direction.Rotate90();
			// Projection of the segment onto its own direction, which is its length when Normal()
			// yields a unit vector; RecordCrossing treats 0..length as the segment itself.
			length = direction * (endPoint - startPoint);
		}

		void RecordCrossing(Point2d point)
		{
			if (isArc)
			{
				return;
			}
			// Signed position along the line from startPoint; for a segment from (0,0) to (10,0),
			// a crossing at x=-3 gives -3 and one at x=12 gives 12.
			double value = direction * (point - startPoint);
			if (value < 0.0)
			{
				// Larger negative means closer to the start: a crossing at -1 replaces one at -3.
				// Values from 0 to length fall through both branches and are dropped.
				if (entryPoint == null || value > this.entryDistance)
				{
					this.entryDistance = value;
					entryPoint = new Point2d?(point);
					return;
				}
			}
			else if (value > length && (exitPoint == null || value < this.exitDistance))
			{
				this.exitDistance = value;
				exitPoint = new Point2d?(point);
			}
		}

		internal void MoveTo2(Point3d point)
		{
			currentPoint = currentMatrix * point.To2d();
		}

		public void MoveTo(Point2d point)
		{
			currentPoint = currentMatrix * point;
		}

		internal void LineTo2(Point3d point)
		{
			LineTo(point.To2d());
		}

		public void LineTo(Point2d point)
		{
			point = currentMatrix * point;
			if (!isArc)
			{
				// Signed distances of both span ends from the tracked line, measured along its
				// normal.
				double startSide = normal * (currentPoint - startPoint);
				double endSide = normal * (point - startPoint);
				// Sign treats values within 0.01 of zero as on the line, so two ends both near it
				// are skipped, and one end near it with the other off it still counts as a
				// crossing.
				if (Sign(startSide) != Sign(endSide))
				{
					// Fraction of the way from currentPoint where the side distance reaches zero;
					// for sides 2 and -6, t = 2/8 = 0.25. Unequal signs keep the denominator
					// nonzero.
					double t = startSide / (startSide - endSide);
					Point2d crossing = currentPoint + (point - currentPoint) * t;
					RecordCrossing(crossing);
				}
			}
			currentPoint = point;
		}

		/// <summary>
		/// Moves the current point without testing for a crossing, so bulged spans add no entry or
		/// exit point.
		/// </summary>
		void BulgeTo(Point2d point, double bulge)
		{
			currentPoint = currentMatrix * point;
		}

		int Sign(double value)
		{
			if (-0.01 < value && value < 0.01)
			{
				return 0;
			}
			if (!(value > 0.0))
			{
				return -1;
			}
			return 1;
		}

		/// <summary>
		/// Colour and blend calls leave the tracking state untouched.
		/// </summary>
		public override void SetColor(Color color)
		{
		}

		public override void SetColor(byte red, byte green, byte blue, byte alpha)
		{
		}

		public override void SetColor(byte red, byte green, byte blue)
		{
		}

		public override void EnableBlend()
		{
		}

		public override void DisableBlend()
		{
		}

		public override void PushMatrix()
		{
			TransformStack.Push(currentMatrix);
		}

		public override void PopMatrix()
		{
			// Popping with nothing saved keeps the current transform rather than throwing.
			if (TransformStack.Count != 0)
			{
				Matrax3d matrax3d = TransformStack.Pop();
				currentMatrix = matrax3d;
			}
		}

		public override void Translated(Point3d offset)
		{
			currentMatrix *= Matrax3d.CreateTranslated(new Vector3d(offset.X, offset.Y, offset.Z));
		}

		public override void Rotated(Vector3d axis, double angle)
		{
			// A zero angle skips building a rotation matrix.
			if (angle != 0.0)
			{
				currentMatrix *= Matrax3d.CreateRotate(axis, angle);
			}
		}

		public override void Scaled(double x, double y, double z)
		{
			currentMatrix *= Matrax3d.CreateScaled(x, y, z);
		}

		public override void DrawLine(Point2d start, Point2d end, double startWidth, double endWidth)
		{
			// Widths are dropped; the line goes through the 3D path and is tested like any other.
			DrawLine(start.To3d(), end.To3d());
		}

		public override void DrawLine(Point2d start, Point2d end)
		{
			MoveTo(start);
			LineTo(end);
		}

		public override void DrawLine(Point3d start, Point3d end)
		{
			MoveTo2(start);
			LineTo2(end);
		}

		public override void DrawLine(double x1, double y1, double x2, double y2)
		{
			MoveTo(new Point2d(x1, y1));
			LineTo(new Point2d(x2, y2));
		}

		protected virtual void DrawTextCore(string text, Point3d position, double height, double angle, double widthFactor, int alignment)
		{
		}

		public override void DrawString(string text, Point3d position, double height, double angle, double widthFactor, int alignment)
		{
		}

		public override void DrawMString(string text, Point3d position, double height, double angle, double widthFactor, int alignment)
		{
		}

		public override void DrawPolyline(IList<PolyPoint> ps, double width, bool closed)
		{
			if (ps == null || ps.Count < 2)
			{
				return;
			}
			MoveTo(ps[0].To2d());
			for (int i = 1; i < ps.Count; i++)
			{
				// The bulge stored on the earlier vertex decides whether the span to this vertex
				// is straight.
				if (ps[i - 1].Bulge == 0.0)
				{
					LineTo(ps[i].To2d());
				}
				else
				{
					BulgeTo(ps[i].To2d(), ps[i - 1].Bulge);
				}
			}
			if (closed)
			{
				// The closing span uses the last vertex's bulge, matching how the spans inside the
				// loop are chosen.
				if (ps[ps.Count - 1].Bulge == 0.0)
				{
					LineTo(ps[0].To2d());
					return;
				}
				BulgeTo(ps[0].To2d(), ps[ps.Count - 1].Bulge);
			}
		}

		public override void DrawPolyline(IList<Point2d> ps, double width, bool closed)
		{
			DrawPolyline(ps, closed);
		}

		public override void DrawPolyline(IList<Point2d> ps, bool closed)
		{
			// Fewer than two points draw nothing and leave the current point unchanged.
			if (ps != null && ps.Count >= 2)
			{
				MoveTo(ps[0]);
				for (int i = 1; i < ps.Count; i++)
				{
					LineTo(ps[i]);
				}
				if (closed)
				{
					LineTo(ps[0]);
				}
			}
		}

		public override void DrawPolyline(IList<Point3d> ps, bool closed)
		{
			if (ps != null && ps.Count >= 2)
			{
				MoveTo2(ps[0]);
				for (int i = 1; i < ps.Count; i++)
				{
					LineTo2(ps[i]);
				}
				if (closed)
				{
					LineTo2(ps[0]);
				}
			}
		}

		public override void FillPolyline(IList<Point2d> ps)
		{
		}

		public override void FillPolyline(IList<Point2d> ps, int mode, double value)
		{
		}

		public override void FillPolyline(IList<PolyPoint> ps, int mode, double value)
		{
		}

		public override void DrawCircle(Point3d center, double radius)
		{
		}

		public override void FillCircle(Point3d center, double radius)
		{
		}

		public override void DrawArc(Point3d center, double radius, double startAngle, double endAngle, double precision = 1.0)
		{
			Arc2d arc2d = new Arc2d(center.To2d(), startAngle, endAngle, radius);
			arc2d.Bounds();
		}

		public override void DrawArc(Point2d start, Point2d end, double bulge, double width)
		{
			DrawArc(start, end, bulge);
		}

		public override void DrawArc(Point2d start, Point2d end, double bulge)
		{
			Arc2d? arc2d = Arc2d.CreatorArc(start, end, bulge);
			if (arc2d == null)
			{
				DrawLine(start, end);
				return;
			}
			arc2d.Value.Bounds();
		}

		public override void DrawCylinder(Point3d start, Point3d end, double radius, double height)
		{
		}

		public override void DrawPolygon(Snow.Polygon polygon, int color)
		{
			var bound = polygon.Bound;
		}

		public override void DrawPolygonList(PolygonList polygons, int color)
		{
		}
	}
}
