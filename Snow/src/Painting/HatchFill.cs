/*
 * Draws hatching inside a closed outline by handing each inside span to a draw callback. The
 * outline is either plain points or bulged polyline points, which are turned into lines and arcs.
 * Two families of parallel lines, at 45 and 135 degrees, are laid over its bounding box. Each
 * line's crossings with the outline are sorted and passed to draw in pairs, and draw returning
 * true stops all hatching at once.
 */
using System;
using System.Collections.Generic;
using Grand;
using Snow;
namespace Painting {
	static class HatchFill {
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static void FillHatch(IList<Grand.Point2d> pts, double a, Func<Grand.Point2d, Grand.Point2d, bool> draw) {
			var bounds = new Grand.Bound2d(pts);
			var offset = a * 5d;
			a *= 10d;
			//45度
			var bottomStart = new Grand.Point2d(bounds.X1 + offset, bounds.Y1);
			var sideStart = new Grand.Point2d(bounds.X1, bounds.Y1 + offset);
			// Starts along the bottom edge, followed by starts up the left edge, together reach
			// the 45-degree lines that cross the box. Angle135 is passed in as the normal of these
			// lines.
			while (bottomStart.X < bounds.X2) {
				if (HatchLine(bottomStart, Grand.Vector2d.Angle135, pts, draw)) { return; }
				bottomStart.X += a;
			}
			while (sideStart.Y < bounds.Y2) {
				if (HatchLine(sideStart, Grand.Vector2d.Angle135, pts, draw)) { return; }
				sideStart.Y += a;
			}
			//135度
			bottomStart = new Grand.Point2d(bounds.X2 - offset, bounds.Y1);
			sideStart = new Grand.Point2d(bounds.X2, bounds.Y1 + offset);
			while (bottomStart.X > bounds.X1) {
				if (HatchLine(bottomStart, Grand.Vector2d.Angle45, pts, draw)) { return; }
				bottomStart.X -= a;
			}
			while (sideStart.Y < bounds.Y2) {
				if (HatchLine(sideStart, Grand.Vector2d.Angle45, pts, draw)) { return; }
				sideStart.Y += a;
			}
		}
		static Comparison<Grand.Point2d> pointComparison;
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private static bool HatchLine(Grand.Point2d a, Grand.Vector2d b, IList<Grand.Point2d> pts, Func<Grand.Point2d, Grand.Point2d, bool> draw) {
			var crossings = new List<Grand.Point2d>();
			for (int i = 0; i < pts.Count; i++) {
				var previous = i == 0 ? pts.Count - 1 : i - 1;
				var previousDistance = b * (pts[previous] - a);
				var currentDistance = b * (pts[i] - a);
				var previousSide = previousDistance > 0 ? 1 : previousDistance < 0 ? -1 : 0;
				var currentSide = currentDistance > 0 ? 1 : currentDistance < 0 ? -1 : 0;
				if (previousSide != currentSide) {
					// A vertex on the line counts only from an edge whose other end is positive. A
					// vertex the outline passes through therefore counts once. A vertex that only
					// touches the line counts zero times or twice, and twice gives an empty span.
					if (previousSide == 0) {
						if (currentSide > 0) {
							crossings.Add(pts[previous]);
						}
					} else if (currentSide == 0) {
						if (previousSide > 0) {
							crossings.Add(pts[i]);
						}
					} else {
						// Distances 2 and -1 give a ratio of 2/3, so the crossing lies two thirds
						// of the way from the previous vertex.
						var ratio = previousDistance / (previousDistance - currentDistance);
						crossings.Add(pts[previous] + (pts[i] - pts[previous]) * ratio);
					}
				}
			}
			if (crossings.Count > 1) {
				// The delegate is made once and cached; the order follows Point2d's < and >
				// operators.
				crossings.Sort(pointComparison ?? (pointComparison = new Comparison<Point2d>(ComparePoints)));

				// Sorted crossings alternate between entering and leaving the outline, so pairs
				// 0-1, 2-3 and so on are inside spans. An odd last crossing is dropped.
				for (int i = 0; i < crossings.Count; i += 2) {
					if (i + 1 >= crossings.Count) { break; }
					if (draw(crossings[i], crossings[i + 1])) {
						return true;
					}
				}
			}
			return false;
		}
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		static int ComparePoints(Grand.Point2d a, Grand.Point2d b) {
			return a < b ? -1 : a > b ? 1 : 0;
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static void FillHatchFromPolyPoints(IList<Snow.PolyPoint> pts, double a, Func<Grand.Point2d, Grand.Point2d, bool> draw) {
			// Each edge takes its Bulge from its start point. Index 0 pairs with the last point,
			// which adds the closing edge.
			var bounds = Grand.Bound2d.Infinity;
			var segments = new List<Grand.Linear2d>(pts.Count + 1);
			for (int i = 0; i < pts.Count; i++) {
				var previousIndex = i == 0 ? pts.Count - 1 : i - 1;
				var start = pts[previousIndex];
				var end = pts[i];
				if (start.Bulge == 0) {
					segments.Add(new Grand.SegmentLine2d(start.X, start.Y, end.X, end.Y));
					bounds.Add(start.To2d());
					bounds.Add(end.To2d());
				} else {
					var arc = Grand.Arc2d.CreatorArc(start.To2d(), end.To2d(), start.Bulge);
					// If CreatorArc gives no arc, the edge falls back to a straight segment.
					if (arc == null) {
						segments.Add(new Grand.SegmentLine2d(start.X, start.Y, end.X, end.Y));
						bounds.Add(start.To2d());
						bounds.Add(end.To2d());
					} else {
						segments.Add(arc.Value);
						bounds.Merge(arc.Value.Bounds());
					}
				}
			}
			var offset = a * 5d;
			a *= 10d;
			//45度
			var bottomStart = new Grand.Point2d(bounds.X1 + offset, bounds.Y1);
			var sideStart = new Grand.Point2d(bounds.X1, bounds.Y1 + offset);
			while (bottomStart.X < bounds.X2) {
				// Here the vector is the line's direction and is rotated into the normal inside,
				// hence Angle45 for this 45-degree family.
				if (HatchLineOnCurves(bottomStart, Grand.Vector2d.Angle45, segments, draw)) { return; }
				bottomStart.X += a;
			}
			while (sideStart.Y < bounds.Y2) {
				if (HatchLineOnCurves(sideStart, Grand.Vector2d.Angle45, segments, draw)) { return; }
				sideStart.Y += a;
			}
			//135度
			bottomStart = new Grand.Point2d(bounds.X2 - offset, bounds.Y1);
			sideStart = new Grand.Point2d(bounds.X2, bounds.Y1 + offset);
			while (bottomStart.X > bounds.X1) {
				if (HatchLineOnCurves(bottomStart, Grand.Vector2d.Angle135, segments, draw)) { return; }
				bottomStart.X -= a;
			}
			while (sideStart.Y < bounds.Y2) {
				if (HatchLineOnCurves(sideStart, Grand.Vector2d.Angle135, segments, draw)) { return; }
				sideStart.Y += a;
			}
		}
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private static bool HatchLineOnCurves(Grand.Point2d a, Grand.Vector2d b, List<Grand.Linear2d> ls, Func<Grand.Point2d, Grand.Point2d, bool> draw) {
			var crossings = new List<Grand.Point2d>();
			var normal = b.Rotate90();
			for (int i = 0; i < ls.Count; i++) {
				if (ls[i] is SegmentLine2d) {
					var segment = (SegmentLine2d)ls[i];
					var startDistance = normal * (segment.StartPoint - a);
					var endDistance = normal * (segment.EndPoint - a);
					var startSide = startDistance > 0 ? 1 : startDistance < 0 ? -1 : 0;
					var endSide = endDistance > 0 ? 1 : endDistance < 0 ? -1 : 0;
					if (startSide != endSide) {
						if (startSide == 0) {
							if (endSide > 0) {
								crossings.Add(segment.StartPoint);
							}
						} else if (endSide == 0) {
							if (startSide > 0) {
								crossings.Add(segment.EndPoint);
							}
						} else {
							var ratio = startDistance / (startDistance - endDistance);
							crossings.Add(segment.StartPoint + (segment.EndPoint - segment.StartPoint) * ratio);
						}
					}
				} else {
					var arc = (Grand.Arc2d)ls[i];
					// Arc crossings come straight from IntersectPoint, without the endpoint rule
					// applied to straight segments.
					var arcCrossings = arc.IntersectPoint(new Grand.Line2d(b, a));
					if (arcCrossings != null) {
						crossings.AddRange(arcCrossings);
					}
				}
			}
			if (crossings.Count > 1) {
				crossings.Sort(curvePointComparison ?? (curvePointComparison = new Comparison<Point2d>(CompareCurvePoints)));
				for (int i = 0; i < crossings.Count; i += 2) {
					if (i + 1 >= crossings.Count) { break; }
					if (draw(crossings[i], crossings[i + 1])) {
						return true;
					}
				}
			}
			return false;
		}
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		static int CompareCurvePoints(Grand.Point2d a, Grand.Point2d b) {
			return a < b ? -1 : a > b ? 1 : 0;
		}
		static Comparison<Grand.Point2d> curvePointComparison;
	}
}
