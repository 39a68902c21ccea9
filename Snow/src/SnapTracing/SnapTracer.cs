/*
 * Finds a snap point near the cursor by replaying geometry through the painter's draw calls
 * instead of drawing it. Lines, polylines and polygons go through TraceSegment, which catches a
 * vertex or segment midpoint that passes the clip test; otherwise it keeps the segment, in model
 * coordinates, in traceSegments. Circles and arcs test their centre, ends and midpoint, and then
 * the nearest rim point, themselves. Once isCaught is set, later draw calls return without work.
 * GetCatchPoint is read after the drawing: it returns the direct catch or, failing that, a result
 * built from the kept segments.
 */
using System.Drawing;
using Snow;
using Grand;
using TextCapture;
using Snow.Selection;
using TextFiltering;
using System.Reflection.Emit;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Collections.Generic;
using Snow.Graphics;
using Viewing;
using Resources;
namespace SnapTracing
{
	class SnapTracer : ClipTestPainter
	{
		private Point cursorScreenPoint;
		/// <summary>
		/// Cursor position that the rim and nearest-point steps measure from; it is used as given,
		/// without modelMatrix.
		/// </summary>
		private Point3d cursorPoint;
		/// <summary>
		/// Direct snap result; while it is non-null, GetCatchPoint returns it ahead of anything
		/// built from traceSegments.
		/// </summary>
		internal CatchPoint catchPoint;
		/// <summary>
		/// Optional origin for the foot step in GetCatchPoint; when null, that step is skipped.
		/// </summary>
		private Point3d? basePoint;
		/// <summary>
		/// Set by TryCatchPoint and by the circle and arc catches; while true, the draw overrides
		/// return at once.
		/// </summary>
		private bool isCaught;
		/// <summary>
		/// Segments that ClassifySegment rated above zero without giving a catch, stored after
		/// modelMatrix; GetCatchPoint's fallbacks work only from these.
		/// </summary>
		private List<SegmentLine3d> traceSegments;
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal SnapTracer(ViewportRenderer renderer, Dictionary<string, DimType> dimTypes, int width, int height, ClipViewport clipViewport, Point3d cursor, Point3d? fromPoint)
			: base(renderer, dimTypes, width, height, false, clipViewport)
		{
			catchPoint = null;
			cursorScreenPoint = clipViewport.GetCenter();
			cursorPoint = cursor;
			traceSegments = new List<SegmentLine3d>();
			basePoint = fromPoint;
		}
		/// <summary>
		/// Catches point when its screen position passes the clip test against clipMin and clipMax,
		/// storing the model-space position (modelMatrix applied) and setting isCaught. The test
		/// uses the screen point passed in, so callers must pass the projection of the same point.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private bool TryCatchPoint(Point3d point, Point screenPoint)
		{
			bool caught;
			if (Utility.IsPointOnSegment(clipMin, clipMax, screenPoint))
			{
				Point3d modelPoint = modelMatrix*point;
				catchPoint = new CatchPoint(modelPoint);
				isCaught = true;
				caught = true;
			}
			else
			{
				caught = false;
			}
			return caught;
		}
		/// <summary>
		/// Tries the start vertex, then the end vertex, then the midpoint; a true result makes the
		/// polyline and polygon loops return. A segment rated zero or below by ClassifySegment is
		/// dropped without further tests.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private bool TraceSegment(Point3d start, Point startScreen, Point3d end, Point endScreen)
		{
			bool caught;
			if (TryCatchPoint(start, startScreen))
			{
				caught = true;
			}
			else if (TryCatchPoint(end, endScreen))
			{
				caught = true;
			}
			else
			{
				if (ClassifySegment(startScreen, endScreen) > 0)
				{
					SegmentLine3d segment = new SegmentLine3d(start, end);
					SegmentLine3d line = segment;
					// The midpoint is taken before modelMatrix is applied, so its screen test uses
					// the same projection as the vertices.
					Point3d middle = line.MidPoint();
					Point middleScreen = ToScreenPoint(middle);
					Point3d modelMiddle;
					if (Utility.IsPointOnSegment(clipMin, clipMax, middleScreen))
					{
						modelMiddle = modelMatrix*middle;
						catchPoint = new MidPoint(modelMiddle);
						return true;
					}
					// Both ends go through modelMatrix, so segments from draw calls made under
					// different model matrices share one space.
					Point3d modelEnd = modelMatrix*end;
					Point3d modelStart = modelMatrix*start;
					SegmentLine3d modelSegment = new SegmentLine3d(modelStart, modelEnd);
					traceSegments.Add(modelSegment);
				}
				caught = false;
			}
			return caught;
		}
		/// <summary>
		/// Returns one result in a fixed order: the direct catch, the intersection of the first two
		/// kept segments, a foot from basePoint, then the point nearest the cursor, else null. Each
		/// candidate built from kept segments is rotated about the Z axis by minus BaseScale and
		/// must pass the clip test after projection.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public CatchPoint GetCatchPoint()
		{
			CatchPoint result;
			Point3d intersection;
			SegmentLine3d second;
			Point intersectionScreen;
			Point3d from;
			Point3d foot;
			Point footScreen;
			Point3d nearest;
			Point nearestScreen;
			if (catchPoint != null)
			{
				result = catchPoint;
				// result is the stored catchPoint object itself, so the rotation is written back
				// into it through SetPoint.
				if (BaseScale != 0d)
				{
					result.SetPoint(Matrax3d.CreateRotate(Vector3d.ZAxis, - BaseScale)*result.getPoint());
				}
			}
			else
			{
				// Only the first two kept segments are intersected; a third or later segment never
				// takes part in this step.
				if (traceSegments.Count > 1)
				{
					intersection = default(Point3d);
					second = traceSegments[1];
					// If IntersectPoint reports no intersection, or the point fails the clip test,
					// control falls through to the foot step.
					if (traceSegments[0].IntersectPoint(second, ref intersection))
					{
						if (BaseScale != 0d)
						{
							intersection = Matrax3d.CreateRotate(Vector3d.ZAxis, - BaseScale)*intersection;
						}
						intersectionScreen = ToScreenPoint(intersection);
						if (Utility.IsPointOnSegment(clipMin, clipMax, intersectionScreen))
						{
							return new IntersectionPoint(intersection);
						}
					}
				}
				if (basePoint.HasValue)
				{
					// Segments are tried in the order they were kept, so the earliest one whose
					// foot passes the clip test wins.
					foreach (SegmentLine3d segment in traceSegments)
					{
						from = basePoint.Value;
						foot = segment.LatelyPoint(from);
						if (BaseScale != 0d)
						{
							foot = Matrax3d.CreateRotate(Vector3d.ZAxis, - BaseScale)*foot;
						}
						footScreen = ToScreenPoint(foot);
						if (Utility.IsPointOnSegment(clipMin, clipMax, footScreen))
						{
							// The foot is computed from segments already in model coordinates, so
							// it is returned as is, like the intersection and nearest results.
							return new VerticalPoint(foot);
						}
					}
				}
				// Last fallback; an empty traceSegments list reaches the null result.
				foreach (SegmentLine3d segment in traceSegments)
				{
					nearest = segment.LatelyPoint(cursorPoint);
					if (BaseScale != 0d)
					{
						nearest = Matrax3d.CreateRotate(Vector3d.ZAxis, - BaseScale)*nearest;
					}
					nearestScreen = ToScreenPoint(nearest);
					if (Utility.IsPointOnSegment(clipMin, clipMax, nearestScreen))
					{
						return new LatelyPoint(nearest);
					}
				}
				result = null;
			}
			return result;
		}
		/// <summary>
		/// The 2D ends are lifted to 3D and traced as one segment; the width arguments play no part
		/// in snapping.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void DrawLine(Point2d start, Point2d end, double startWidth, double endWidth)
		{
			if (isCaught)
			{
				return ;
			}
			Point3d endPoint = end.To3d();
			Point3d startPoint = start.To3d();
			DrawLine(startPoint, endPoint);
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void DrawLine(Point2d start, Point2d end)
		{
			if (isCaught)
			{
				return ;
			}
			Point3d endPoint = end.To3d();
			Point3d startPoint = start.To3d();
			DrawLine(startPoint, endPoint);
		}
		/// <summary>
		/// Projects both ends and traces the segment; the boolean from TraceSegment is not used
		/// here.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void DrawLine(Point3d start, Point3d end)
		{
			if (!isCaught)
			{
				Point startScreen = ToScreenPoint(start);
				Point endScreen = ToScreenPoint(end);
				TraceSegment(start, startScreen, end, endScreen);
			}
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void DrawLine(double x1, double y1, double x2, double y2)
		{
			if (isCaught)
			{
				return ;
			}
			DrawLine(new Point3d(x1, y1, 0d), new Point3d(x2, y2, 0d));
		}
		/// <summary>
		/// Text adds no snap candidates.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void DrawString(string text, Point3d position, double height, double angle, double spacing, int alignment)
		{
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void DrawMString(string text, Point3d position, double height, double angle, double spacing, int alignment)
		{
		}
		/// <summary>
		/// PolyPoint lists are handed to DrawPolylineW together with this tracer.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void DrawPolyline(IList<PolyPoint> points, double width, [MarshalAs(UnmanagedType.U1)] bool closed)
		{
			DrawPolylineW(this, points, width, closed);
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void DrawPolyline(IList<Point2d> points, double width, [MarshalAs(UnmanagedType.U1)] bool closed)
		{
			DrawPolyline(points, closed);
		}
		/// <summary>
		/// Lists that are null or shorter than two points are ignored. The first vertex is tested
		/// alone, and if it catches, no segment is traced. Each segment reuses the previous
		/// vertex's saved screen point, and the loop stops at the first segment that reports a
		/// catch.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void DrawPolyline(IList<Point2d> points, [MarshalAs(UnmanagedType.U1)] bool closed)
		{
			if (!isCaught)
			{
				if (points != null)
				{
					if (points.Count >= 2)
					{
						Point3d first;
						Point firstScreen;
						Point3d firstPoint;
						Point previousScreen;
						Point currentScreen;
						int index;
						Point3d current;
						Point3d currentPoint;
						Point3d previous;
						Point3d closingEnd;
						Point3d closingStart;
						Point2d firstVertex = points[0];
						first = firstVertex.To3d();
						firstScreen = ToScreenPoint(first);
						Point2d startVertex = points[0];
						firstPoint = startVertex.To3d();
						if (!TryCatchPoint(firstPoint, firstScreen))
						{
							previousScreen = firstScreen;
							currentScreen = default(Point);
							for (index = 1; index < points.Count; index++)
							{
								Point2d vertex = points[index];
								current = vertex.To3d();
								currentScreen = ToScreenPoint(current);
								Point2d sameVertex = points[index];
								currentPoint = sameVertex.To3d();
								Point2d previousVertex = points[index - 1];
								previous = previousVertex.To3d();
								if (TraceSegment(previous, previousScreen, currentPoint, currentScreen))
								{
									return ;
								}
								previousScreen = currentScreen;
							}
							// The closing last-to-first segment uses the saved first and last
							// screen points and is reached only when no earlier segment caught.
							if (closed)
							{
								Point2d closingVertex = points[0];
								closingEnd = closingVertex.To3d();
								closingStart = points[points.Count-1].To3d();
								TraceSegment(closingStart, previousScreen, closingEnd, firstScreen);
							}
						}
					}
				}
			}
		}
		/// <summary>
		/// Same steps as the Point2d overload, with the vertices already in 3D.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void DrawPolyline(IList<Point3d> points, bool closed)
		{
			if (!isCaught)
			{
				if (points != null)
				{
					if (points.Count >= 2)
					{
						Point3d first = points[0];
						Point firstScreen = ToScreenPoint(first);
						Point3d firstPoint = points[0];
						if (!TryCatchPoint(firstPoint, firstScreen))
						{
							Point previousScreen = firstScreen;
							Point currentScreen;
							currentScreen = default(Point);
							for (int index = 1; index < points.Count; index++)
							{
								Point3d current = points[index];
								currentScreen = ToScreenPoint(current);
								Point3d currentPoint = points[index];
								Point3d previous = points[index - 1];
								if (TraceSegment(previous, previousScreen, currentPoint, currentScreen))
								{
									return ;
								}
								previousScreen = currentScreen;
							}
							if (closed)
							{
								Point3d closingEnd = points[0];
								Point3d closingStart = points[points.Count-1];
								TraceSegment(closingStart, previousScreen, closingEnd, firstScreen);
							}
						}
					}
				}
			}
		}
		/// <summary>
		/// A fill is traced as its closed outline.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void FillPolyline(IList<Point2d> points)
		{
			DrawPolyline(points, true);
		}
		/// <summary>
		/// Filled shapes given with a mode and width add no candidates.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void FillPolyline(IList<Point2d> points, int mode, double width)
		{
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void FillPolyline(IList<PolyPoint> points, int mode, double width)
		{
		}
		/// <summary>
		/// Catches the centre when its screen point lies inside viewport, naming it from string
		/// table entry 1236. Otherwise the circle goes through the base draw, and if that reports
		/// it visible, the rim point nearest the cursor becomes the catch.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void DrawCircle(Point3d center, double radius)
		{
			if (isCaught)
			{
				return ;
			}
			Point centerScreen = ToScreenPoint(center);
			if (viewport.Contains(centerScreen))
			{
				catchPoint = new CatchPoint(modelMatrix*center);
				catchPoint.name = StringTable.GetString(1236);
				isCaught = true;
				return ;
			}
			// ConsumeVisibility is called before the base draw with its result ignored, and again
			// after it; only the second result decides the rim catch.
			ConsumeVisibility();
			base.DrawCircle(center, radius);
			if (ConsumeVisibility())
			{
				// Nearest rim point: the unit direction from the centre toward the cursor, scaled
				// by the radius. With centre (0,0), radius 2 and cursor (3,4), this gives
				// (1.2,1.6). The stored point has modelMatrix applied, as in the arc case.
				Vector2d offset = (cursorPoint.To2d() - center.To2d()).Normal()*radius;
				catchPoint = new LatelyPoint(modelMatrix*(center.To2d() + offset).To3d());
				isCaught = true;
			}
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void FillCircle(Point3d center, double radius)
		{
			DrawCircle(center, radius);
		}
		/// <summary>
		/// Tries, in order, the centre (named from entry 1244), the start point, the end point and
		/// the midpoint, each by viewport.Contains on its screen point. Failing all four, the base
		/// draw always runs with ratio 1, and a visible arc that contains the cursor yields its
		/// nearest rim point.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void DrawArc(Point3d center, double radius, double startAngle, double endAngle, double ratio = 1)
		{
			if (isCaught)
			{
				return ;
			}
			Point screenPoint = ToScreenPoint(center);
			if (viewport.Contains(screenPoint))
			{
				catchPoint = new CatchPoint(modelMatrix*center);
				catchPoint.name = StringTable.GetString(1244);
				isCaught = true;
			}
			else
			{
				Arc2d arc = new Arc2d(center.To2d(), startAngle, endAngle, radius);
				Point3d arcStart;
				Point3d arcEnd;
				Point3d arcMiddle;
				Vector2d offset;
				Point2d startVertex = arc.StartPoint;
				arcStart = startVertex.To3d();
				screenPoint = ToScreenPoint(arcStart);
				if (viewport.Contains(screenPoint))
				{
					catchPoint = new CatchPoint(modelMatrix*arcStart);
					isCaught = true;
				}
				else
				{
					Point2d endVertex = arc.EndPoint;
					arcEnd = endVertex.To3d();
					screenPoint = ToScreenPoint(arcEnd);
					if (viewport.Contains(screenPoint))
					{
						catchPoint = new CatchPoint(modelMatrix*arcEnd);
						isCaught = true;
					}
					else
					{
						Point2d middleVertex = arc.MidPoint;
						arcMiddle = middleVertex.To3d();
						screenPoint = ToScreenPoint(arcMiddle);
						if (viewport.Contains(screenPoint))
						{
							catchPoint = new MidPoint(modelMatrix*arcMiddle);
							isCaught = true;
						}
						else
						{
							ConsumeVisibility();
							base.DrawArc(center, radius, startAngle, endAngle, 1d);
							if (ConsumeVisibility() && arc.Contain(cursorPoint.To2d()))
							{
								// With arc centre (0,0), radius 5 and cursor (6,8), the unit
								// direction (0.6,0.8) times 5 gives the rim point (3,4).
								offset = (cursorPoint.To2d() - arc.Circle).Normal()*radius;
								catchPoint = new LatelyPoint(modelMatrix*(arc.Circle + offset).To3d());
								isCaught = true;
							}
						}
					}
				}
			}
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void DrawArc(Point2d start, Point2d end, double bulge, double width)
		{
			DrawArc(start, end, bulge);
		}
		/// <summary>
		/// Turns a bulge arc into centre, radius and angles; when CreatorArc gives no arc, the two
		/// points are traced as a straight line.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void DrawArc(Point2d start, Point2d end, double bulge)
		{
			if (isCaught)
			{
				return ;
			}
			Arc2d? arc = Arc2d.CreatorArc(start, end, bulge);
			if (!arc.HasValue)
			{
				DrawLine(start, end);
			}
			else
			{
				SnapTracer tracer = this;
				Point2d arcCenter = arc.Value.Circle;
				tracer.DrawArc(arcCenter.To3d(), arc.Value.Radius, arc.Value.StartAngle, arc.Value.EndAngle, 1d);
			}
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void DrawCylinder(Point3d start, Point3d end, double startRadius, double endRadius)
		{
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void DrawPolygonList(PolygonList polygons, int style)
		{
			if (!isCaught)
			{
				if (polygons != null)
				{
					// Every polygon in the list is traced in order.
					if (polygons.Count >= 1)
					{
						// After one polygon catches through TryCatchPoint, the later DrawPolygon
						// calls return at their own isCaught check.
						for (int index = 0; index < polygons.Count; index++)
						{
							DrawPolygon(polygons[index], style);
						}
					}
				}
			}
		}
		/// <summary>
		/// Same vertex loop as the Point2d polyline, but the closing segment is always traced; a
		/// polygon with fewer than two vertices is ignored.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void DrawPolygon(Snow.Polygon polygon, int style)
		{
			if (!isCaught)
			{
				if (polygon != null)
				{
					if (polygon.Count >= 2)
					{
						Point3d first;
						Point firstScreen;
						Point3d firstPoint;
						Point previousScreen;
						Point currentScreen;
						int index;
						Point3d current;
						Point3d currentPoint;
						Point3d previous;
						Point3d closingEnd;
						Point3d closingStart;
						Point2d firstVertex = polygon.At(0);
						first = firstVertex.To3d();
						firstScreen = ToScreenPoint(first);
						Point2d startVertex = polygon.At(0);
						firstPoint = startVertex.To3d();
						if (!TryCatchPoint(firstPoint, firstScreen))
						{
							previousScreen = firstScreen;
							currentScreen = default(Point);
							Point2d vertex;
							Point2d sameVertex;
							Point2d previousVertex;
							for (index = 1; index < polygon.Count; index++)
							{
								vertex = polygon.At(index);
								current = vertex.To3d();
								currentScreen = ToScreenPoint(current);
								sameVertex = polygon.At(index);
								currentPoint = sameVertex.To3d();
								previousVertex = polygon.At(index - 1);
								previous = previousVertex.To3d();
								if (TraceSegment(previous, previousScreen, currentPoint, currentScreen))
								{
									return ;
								}
								previousScreen = currentScreen;
							}
							Point2d closingVertex = polygon.At(0);
							closingEnd = closingVertex.To3d();
							// The closing segment starts at At(-1) with the last vertex's saved
							// screen point and ends at vertex 0.
							closingStart = polygon.At(- 1).To3d();
							TraceSegment(closingStart, previousScreen, closingEnd, firstScreen);
						}
					}
				}
			}
		}
	}
}
