/*
 * Captures the first text item, drawn after an edit object is supplied, that the base clip test
 * reports visible. EditText stores the object; each DrawString or DrawMString then bumps
 * stringCount and, while an object is held, runs the base text test. That test either locks the
 * capture with the text, its model-space position and its layout, or clears the object. Once
 * isLocked is set, colour, EditText and text calls stop changing state.
 */
using System.Drawing;
using Grand;
using Snow;
using SnapTracing;
using Snow.Selection;
using TextFiltering;
using System.Reflection.Emit;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Collections.Generic;
using Snow.Graphics;
using Viewing;
namespace TextCapture
{
	class TextCapturer : ClipTestPainter
	{
		/// <summary>
		/// Set by EditText; while non-null, the next text call is tested, and a failed test sets it
		/// back to null.
		/// </summary>
		internal object textObject;
		/// <summary>
		/// Set on the first capture and never cleared in this class; it freezes colour, the text
		/// object and the captured fields.
		/// </summary>
		internal bool isLocked;
		internal string capturedText;
		internal Point3d textPosition;
		internal double textHeight;
		internal double textAngle;
		internal double textSpacing;
		internal int textAlignment;
		internal byte colorRed;
		internal byte colorGreen;
		internal byte colorBlue;
		/// <summary>
		/// Starts at -1, so the first text call, captured or not, makes it 0; it counts every text
		/// call made before the lock, including the capturing one.
		/// </summary>
		internal int stringCount;
		/// <summary>
		/// True when the capture came from DrawMString.
		/// </summary>
		internal bool isMultiLine;
		[MethodImpl(MethodImplOptions.NoInlining)]
		public TextCapturer(ViewportRenderer renderer, Dictionary<string, DimType> dimTypes, int width, int height, ClipViewport clipViewport)
			: base(renderer, dimTypes, width, height, false, clipViewport)
		{
			textObject = null;
			isLocked = false;
			stringCount = -1;
			isMultiLine = false;
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void SetColor(Color color)
		{
			SetColor(color.R, color.G, color.B);
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void SetColor(byte red, byte green, byte blue, byte alpha)
		{
			SetColor(red, green, blue);
		}
		/// <summary>
		/// Both other overloads end here. Black is stored as white, so (0,0,0) becomes
		/// (255,255,255), while any other value such as (0,0,1) is kept as given.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void SetColor(byte red, byte green, byte blue)
		{
			if (!isLocked)
			{
				if (red == 0)
				{
					if (green == 0)
					{
						if (blue == 0)
						{
							colorRed = 255;
							colorGreen = 255;
							colorBlue = 255;
							return ;
						}
					}
				}
				colorRed = red;
				colorGreen = green;
				colorBlue = blue;
			}
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void EditText(object text)
		{
			if (!isLocked)
			{
				textObject = text;
			}
		}
		/// <summary>
		/// Point-based lines never reach the base class.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void DrawLine(Point2d start, Point2d end, double startWidth, double endWidth)
		{
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void DrawLine(Point2d start, Point2d end)
		{
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void DrawLine(Point3d start, Point3d end)
		{
		}
		/// <summary>
		/// Lines given by coordinates are passed on at z = 0, but only while an edit object is held
		/// and nothing has been captured yet.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void DrawLine(double x1, double y1, double x2, double y2)
		{
			if (!isLocked)
			{
				if (textObject != null)
				{
					Point3d end = new Point3d(x2, y2, 0d);
					Point3d start = new Point3d(x1, y1, 0d);
					base.DrawLine(start, end);
				}
			}
		}
		/// <summary>
		/// With no object held, the call only counts. Otherwise the three crossingCounts entries
		/// are zeroed before base.DrawString, and the ConsumeVisibility result afterwards decides
		/// between capturing and dropping the object.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void DrawString(string text, Point3d position, double height, double angle, double spacing, int alignment)
		{
			if (!isLocked)
			{
				if (textObject == null)
				{
					stringCount++;
				}
				else
				{
					stringCount++;
					crossingCounts[0] = 0;
					crossingCounts[1] = 0;
					crossingCounts[2] = 0;
					base.DrawString(text, position, height, angle, spacing, alignment);
					if (ConsumeVisibility())
					{
						capturedText = text;
						isMultiLine = false;
						isLocked = true;
						// The position is stored after modelMatrix; height, angle, spacing and
						// alignment are kept as passed.
						textPosition = modelMatrix*position;
						textHeight = height;
						textAngle = angle;
						textSpacing = spacing;
						textAlignment = alignment;
					}
					else
					{
						textObject = null;
					}
				}
			}
		}
		/// <summary>
		/// Same as DrawString, except that the base multiline call is used and isMultiLine is set.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void DrawMString(string text, Point3d position, double height, double angle, double spacing, int alignment)
		{
			if (!isLocked)
			{
				if (textObject == null)
				{
					stringCount++;
				}
				else
				{
					stringCount++;
					crossingCounts[0] = 0;
					crossingCounts[1] = 0;
					crossingCounts[2] = 0;
					base.DrawMString(text, position, height, angle, spacing, alignment);
					if (ConsumeVisibility())
					{
						capturedText = text;
						isMultiLine = true;
						isLocked = true;
						Point3d modelPosition = modelMatrix*position;
						textPosition = modelPosition;
						textHeight = height;
						textAngle = angle;
						textSpacing = spacing;
						textAlignment = alignment;
					}
					else
					{
						textObject = null;
					}
				}
			}
		}
		/// <summary>
		/// This and every polyline, fill, circle, arc, cylinder and polygon call below are ignored.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void DrawPolyline(IList<PolyPoint> points, double width, [MarshalAs(UnmanagedType.U1)] bool closed)
		{
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void DrawPolyline(IList<Point2d> points, double width, [MarshalAs(UnmanagedType.U1)] bool closed)
		{
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void DrawPolyline(IList<Point2d> points, [MarshalAs(UnmanagedType.U1)] bool closed)
		{
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void DrawPolyline(IList<Point3d> points, [MarshalAs(UnmanagedType.U1)] bool closed)
		{
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void FillPolyline(IList<Point2d> points)
		{
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void FillPolyline(IList<Point2d> points, int mode, double width)
		{
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void DrawCircle(Point3d center, double radius)
		{
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void FillCircle(Point3d center, double radius)
		{
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void DrawArc(Point3d center, double radius, double startAngle, double endAngle, double ratio = 1)
		{
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void DrawArc(Point2d start, Point2d end, double bulge, double width)
		{
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void DrawArc(Point2d start, Point2d end, double bulge)
		{
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void DrawCylinder(Point3d start, Point3d end, double startRadius, double endRadius)
		{
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void DrawPolygonList(PolygonList polygons, int style)
		{
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void DrawPolygon(Snow.Polygon polygon, int style)
		{
		}
	}
}
