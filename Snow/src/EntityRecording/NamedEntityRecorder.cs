/*
 * Finds which named entities have drawing that falls in a clip region built from two corner
 * points. Callers wrap each entity's drawing in StartName and EndName. Each supported draw call is
 * passed to the base clip test only while a name is set, and CommitEntity then reads the crossing
 * counters, records the name on a hit and zeroes the counters. Fill calls with a mode, cylinders,
 * polygons and polygon lists draw nothing and never commit, so they can never cause a hit.
 */
using System.Collections.Generic;
using Grand;
using Snow;
using System.Runtime.InteropServices;
using Snow.Selection;

namespace EntityRecording
{
	/// <summary>
	/// Collects the current name of each entity whose drawing the base clip test reports as hitting
	/// the region. Each name is added at most once per StartName, because it is cleared on commit.
	/// </summary>
	internal class NamedEntityRecorder:ClipTestPainter
	{
		/// <summary>
		/// Non-null only between StartName and either EndName or the first hit for that name. Every
		/// draw override checks it before testing anything.
		/// </summary>
		public object CurrentName;

		/// <summary>
		/// Names in the order their hits occurred. Calling StartName twice with the same name can
		/// record it twice, because only the current name is cleared and the list is never checked
		/// for duplicates.
		/// </summary>
		public List<object> Entities;

		/// <summary>
		/// Only the two corners are turned into a ClipViewport for the base. All other arguments
		/// are passed through unchanged.
		/// </summary>
		internal NamedEntityRecorder(Snow.Graphics.ViewportRenderer renderer, Dictionary<string, DimType> dimTypes, int width, int height, bool isPolygonProject, System.Drawing.Point corner1, System.Drawing.Point corner2)
			: base(renderer, dimTypes, width, height, isPolygonProject, new Viewing.ClipViewport(corner1, corner2))
		{
			Entities = new List<object>();
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public override void StartName(object name)
		{
			// Replacing an earlier name loses nothing, because hits are committed after each
			// primitive and nothing stays pending between calls.
			CurrentName = name;
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public override void EndName()
		{
			// Draw calls made after this and before the next StartName are ignored.
			CurrentName = null;
		}

		/// <summary>
		/// Public, so it can also be called directly. With no name set, it only resets the
		/// counters.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public void CommitEntity()
		{
			// Counters 1 and 2 both mark a hit. Counter 0 alone does not.
			if (crossingCounts[1] > 0u || crossingCounts[2] > 0u)
			{
				// A hit with no current name is dropped, but the counters below are still reset.
				if (CurrentName != null)
				{
					Entities.Add(CurrentName);
					// Clearing the name stops later primitives of the same entity from adding it
					// again and makes them skip drawing.
					CurrentName = null;
				}
			}
			// All counters reset after every primitive, so each primitive is judged on its own
			// crossings.
			crossingCounts[2] = 0u;
			crossingCounts[1] = 0u;
			crossingCounts[0] = 0u;
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public override void DrawLine(Point2d start, Point2d end, double startWidth, double endWidth)
		{
			// Drawing outside a named block, or after its name was already recorded, is skipped
			// entirely.
			if (CurrentName != null)
			{
				// The commit must come after the base call so that it judges the counters this
				// primitive just produced.
				base.DrawLine(start, end, startWidth, endWidth);
				CommitEntity();
			}
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public override void DrawLine(Point2d start, Point2d end)
		{
			if (CurrentName != null)
			{
				// Each overload follows the same order: test with the base, then commit. Adding a
				// new primitive override needs both steps, or its hits are lost or carried into
				// the next primitive.
				base.DrawLine(start, end);
				CommitEntity();
			}
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public override void DrawLine(Point3d start, Point3d end)
		{
			if (CurrentName != null)
			{
				base.DrawLine(start, end);
				CommitEntity();
			}
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public override void DrawLine(double x1, double y1, double x2, double y2)
		{
			if (CurrentName != null)
			{
				base.DrawLine(x1, y1, x2, y2);
				CommitEntity();
			}
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public override void DrawString(string text, Point3d position, double height, double angle, double widthFactor, int alignment)
		{
			if (CurrentName != null)
			{
				// Text is tested as one primitive, so a hit anywhere in the string records the
				// name.
				base.DrawString(text, position, height, angle, widthFactor, alignment);
				CommitEntity();
			}
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public override void DrawMString(string text, Point3d position, double height, double angle, double widthFactor, int alignment)
		{
			if (CurrentName != null)
			{
				base.DrawMString(text, position, height, angle, widthFactor, alignment);
				CommitEntity();
			}
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public override void DrawPolyline(IList<Point2d> ps, double width, [MarshalAs(UnmanagedType.U1)] bool closed)
		{
			if (CurrentName != null)
			{
				// A whole polyline is one primitive, so a hit on any segment records the entity.
				base.DrawPolyline(ps, width, closed);
				CommitEntity();
			}
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public override void DrawPolyline(IList<Point2d> ps, [MarshalAs(UnmanagedType.U1)] bool closed)
		{
			if (CurrentName != null)
			{
				base.DrawPolyline(ps, closed);
				CommitEntity();
			}
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public override void DrawPolyline(IList<PolyPoint> ps, double width, [MarshalAs(UnmanagedType.U1)] bool closed)
		{
			if (CurrentName != null)
			{
				base.DrawPolyline(ps, width, closed);
				CommitEntity();
			}
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public override void DrawPolyline(IList<Point3d> ps, [MarshalAs(UnmanagedType.U1)] bool closed)
		{
			if (CurrentName != null)
			{
				base.DrawPolyline(ps, closed);
				CommitEntity();
			}
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public override void FillPolyline(IList<Point2d> ps)
		{
			if (CurrentName != null)
			{
				// Only this fill overload is tested. The mode and value overload below does
				// nothing.
				base.FillPolyline(ps);
				CommitEntity();
			}
		}

		/// <summary>
		/// Empty, so fills drawn this way never reach the clip test and never count as hits.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public override void FillPolyline(IList<Point2d> ps, int mode, double value)
		{
		}

		/// <summary>
		/// A radius of exactly 1.0 passes the check below.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public override void DrawCircle(Point3d center, double radius)
		{
			// Circles with radius below 1 are never tested, so entities made only of such circles
			// are never collected.
			if (radius >= 1.0 && CurrentName != null)
			{
				base.DrawCircle(center, radius);
				CommitEntity();
			}
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public override void FillCircle(Point3d center, double radius)
		{
			// Filled circles have no radius check, unlike outline circles, so a filled circle of
			// radius 0.5 can still record its entity.
			if (CurrentName != null)
			{
				base.FillCircle(center, radius);
				CommitEntity();
			}
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public override void DrawArc(Point2d start, Point2d end, double bulge, double width)
		{
			if (CurrentName != null)
			{
				base.DrawArc(start, end, bulge, width);
				CommitEntity();
			}
		}

		/// <summary>
		/// The default value does not matter, because the base always receives 1.0.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public override void DrawArc(Point3d center, double radius, double startAngle, double endAngle, double precision = 1.0)
		{
			if (CurrentName != null)
			{
				// Precision is always forced to 1.0, whatever the caller passed.
				base.DrawArc(center, radius, startAngle, endAngle, 1.0);
				CommitEntity();
			}
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public override void DrawArc(Point2d start, Point2d end, double bulge)
		{
			if (CurrentName != null)
			{
				// A bulge overload without width is committed the same way as the overload with
				// width above.
				base.DrawArc(start, end, bulge);
				CommitEntity();
			}
		}

		/// <summary>
		/// Empty, so cylinders are never tested and never record their entity.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public override void DrawCylinder(Point3d start, Point3d end, double radius, double height)
		{
		}

		/// <summary>
		/// Polygon lists are skipped in the same way and never reach the clip test.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public override void DrawPolygonList(PolygonList polygons, int color)
		{
		}

		/// <summary>
		/// Single polygons are skipped as well. An entity drawn only with polygons is never
		/// collected.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public override void DrawPolygon(Snow.Polygon polygon, int color)
		{
		}
	}
}
