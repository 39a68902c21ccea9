/*
 * Works out whether drawing calls touch or fall inside a pixel clip rectangle, without rendering
 * them. Each Geometry drawing call is mapped to window pixels through the model, view and
 * projection matrices. It then lands in slot 0, 1 or 2 of crossingCounts: ClassifySegment,
 * ClipViewport.GetClip or ClipViewport.CheckIntersection picks the slot. Segments fed through the
 * pen (arcs, circles, glyph strokes) go through GetClip and may also set visibilityState early.
 * The caller reads the outcome with ConsumeVisibility, which also resets the counters. Model
 * transforms are stacked with PushMatrix/PopMatrix, and colour and blend calls are ignored.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Runtime.CompilerServices;
using App.StrokeFonts;
using Grand;
using LineDrawing;
using Painting;
using Snow.Graphics;
using Tessellation;
using Viewing;

namespace Snow.Selection {

/// <summary>
/// Acts as a Geometry painter, and as an ILineSink so that glyph strokes can be fed back into it
/// point by point.
/// </summary>
internal class ClipTestPainter : Snow.Geometry, ILineSink
{
    /// <summary>
    /// First and latest projected vertex of the circle being tessellated; null marks that no vertex
    /// has arrived yet.
    /// </summary>
    private Point[] mLinePoints;

	/// <summary>
	/// 0 while undecided, 1 once a stroke makes the item visible in normal mode, -1 once a stroke
	/// rules it out in invertMode; cleared by ConsumeVisibility.
	/// </summary>
	protected int visibilityState;

	protected ClipViewport viewport;

	/// <summary>
	/// Slot 0 holds the current pen position in pixels, used as the start of the next LineTo
	/// segment.
	/// </summary>
	private Point[] mPointTemp;

    /// <summary>
    /// Value passed to OnCircleBegin; EndPolyline closes the circle only when it equals 2.
    /// </summary>
    private uint mPolyIndex;

	protected Matrax3d projectionMatrix;

	protected Matrax3d viewMatrix;

	/// <summary>
	/// Window size in pixels that ToScreenPoint scales projected coordinates by.
	/// </summary>
	protected int mWindowWidth;

	protected int viewHeight;

	protected Matrax3d modelMatrix;

	/// <summary>
	/// Saved model matrices for PushMatrix/PopMatrix.
	/// </summary>
	protected Stack<Matrax3d> matrixStack;

	/// <summary>
	/// Corners of the clip rectangle in pixels, derived from the ClipViewport in the constructor.
	/// </summary>
	protected Point clipMin;

	protected Point clipMax;

	/// <summary>
	/// When set, an item counts only if all its pieces land in slot 1; otherwise any piece in slot
	/// 1 or 2 is enough.
	/// </summary>
	protected bool invertMode;

	/// <summary>
	/// Tally of classified pieces indexed by classification 0, 1 or 2; every index written into it
	/// must stay in that range.
	/// </summary>
	protected uint[] crossingCounts;

	[MethodImpl(MethodImplOptions.NoInlining)]
	internal ClipTestPainter(ViewportRenderer pDataBase, Dictionary<string, DimType> pDimTypes, int uWidth, int uHeight, bool isPolygonProject, ClipViewport pixelBound) : base(pDataBase, pDimTypes)
	{
		// Only slot 0 of this three-element buffer is used, as the pen position.
		this.mPointTemp = new Point[3];
		this.modelMatrix = Matrax3d.Normal;
		this.matrixStack = new Stack<Matrax3d>();
		// With no renderer, the view and projection fall back to Matrax3d.Normal.
		this.projectionMatrix = ((pDataBase != null) ? pDataBase.ProjectionMatrix : Matrax3d.Normal);
		this.viewMatrix = ((pDataBase != null) ? pDataBase.ViewMatrix : Matrax3d.Normal);
		this.mWindowWidth = uWidth;
		this.viewHeight = uHeight;
		// clipMax is exclusive-style corner: origin plus width and height, e.g. X 10, width 20
		// gives clipMax.X 30.
		this.clipMin = new Point(pixelBound.GetX(), pixelBound.GetY());
		this.clipMax = new Point(pixelBound.GetX() + pixelBound.GetWidth(), pixelBound.GetY() + pixelBound.GetHeight());
		this.viewport = pixelBound;
		this.invertMode = isPolygonProject;
		uint[] array = new uint[3];
		crossingCounts = array;
		// A nonzero inherited BaseScale is applied as a rotation about Z to the starting model
		// matrix, so every later point carries it.
		bool flag = BaseScale != 0.0;
		if (flag)
		{
			Rotated(Vector3d.ZAxis, BaseScale);
		}
	}

	/// <summary>
	/// Maps a model-space point to window pixels: model, then view, then projection, then scaling
	/// by the window size with Y flipped.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	protected Point ToScreenPoint(Point3d pPoint)
	{
		Point3d point3d = this.modelMatrix * pPoint;
		Point3d point3d2 = this.viewMatrix * point3d;
		point3d = this.projectionMatrix * point3d2;
		int num = mWindowWidth;
		point3d.X *= (double)num;
		int num2 = viewHeight;
		point3d.Y *= (double)num2;
		// With width 800 and height 600, projected (0,0) gives pixel (400,300) and (1,1) gives
		// (800,0); the top of the projection maps to pixel row 0.
		return new Point((int)(((double)mWindowWidth + point3d.X) * 0.5), (int)(((double)viewHeight - point3d.Y) * 0.5));
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	internal void SetPenPosition(Point3d pPoint)
	{
		mPointTemp[0] = ToScreenPoint(pPoint);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void MoveTo(Point2d p0)
	{
		SetPenPosition(p0.To3d());
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	private void MoveTo(Point p0)
	{
		mPointTemp[0] = p0;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	internal void LineToScreen(Point3d pPoint)
	{
	    var p1 = ToScreenPoint(pPoint);
	    LineTo(p1);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void LineTo(Point2d p1)
	{
		LineToScreen(p1.To3d());
	}

	/// <summary>
	/// Classifies the segment from the pen position to p1 with GetClip, updates visibilityState and
	/// moves the pen to p1.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	private void LineTo(Point p1)
	{
	    var n1 = viewport.GetClip(mPointTemp[0], p1);
	    if (invertMode)
	    {
	        // In invertMode any piece not in slot 1 rejects the item; in normal mode any piece in
	        // slot 1 or 2 marks it visible.
	        if (n1 != 1)
	        {
	            visibilityState = -1;
	        }
	    }
	    else if (n1 > 0)
	    {
	        visibilityState = 1;
	    }
	    // GetClip's result is used directly as an index, so it must be 0, 1 or 2.
	    crossingCounts[n1] += 1U;
	    mPointTemp[0] = p1;
	}

	/// <summary>
	/// Returns 1 when both endpoints pass the corner test, 0 when the segment's box misses the clip
	/// box or no edge is crossed, and 2 when it crosses one of the four clip edges.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	protected int ClassifySegment(Point a, Point b)
	{
	    // Checked first so a segment passing for both endpoints is never reported as crossing.
	    if (Utility.IsPointOnSegment(clipMin, clipMax, a) && Utility.IsPointOnSegment(clipMin, clipMax, b))
	    {
	        return 1;
	    }
	    // Overlap of X ranges: segment X from 5 to 8 against clip X 10 to 30 gives max(10,5)=10
	    // above min(30,8)=8, so the segment is rejected with 0.
	    var num = (a.X < b.X) ? a.X : b.X;
	    var num2 = (a.X > b.X) ? a.X : b.X;
	    var num3 = (clipMin.X > num) ? clipMin.X : num;
	    var num4 = (clipMax.X < num2) ? clipMax.X : num2;
	    if (num3 > num4)
	    {
	        return 0;
	    }
	    num = ((a.Y < b.Y) ? a.Y : b.Y);
	    num2 = ((a.Y > b.Y) ? a.Y : b.Y);
	    num3 = ((clipMin.Y > num) ? clipMin.Y : num);
	    num4 = ((clipMax.Y < num2) ? clipMax.Y : num2);
	    if (num3 > num4)
	    {
	        return 0;
	    }
	    // The four edge tests below use corner pairs: left (clipMin to minX,maxY), maxY edge,
	    // right (clipMax to maxX,minY) and minY edge.
	    var point = new Point(clipMin.X, clipMax.Y);
	    if (Utility.SegmentsIntersect(clipMin, point, a, b))
	    {
	        return 2;
	    }
	    var point2 = new Point(clipMin.X, clipMax.Y);
	    if (Utility.SegmentsIntersect(point2, clipMax, a, b))
	    {
	        return 2;
	    }
	    var point3 = new Point(clipMax.X, clipMin.Y);
	    if (Utility.SegmentsIntersect(clipMax, point3, a, b))
	    {
	        return 2;
	    }
	    var point4 = new Point(clipMax.X, clipMin.Y);
	    if (Utility.SegmentsIntersect(clipMin, point4, a, b))
	    {
	        return 2;
	    }
	    return 0;
	}

	/// <summary>
	/// Relates triangle a, b, c to the clip rectangle: 0 when apart, 2 when all three edges cross
	/// the rectangle, and 1 otherwise when any edge touches it or a rectangle corner lies inside
	/// the triangle.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	protected int DoJudgeLine(Point a, Point b, Point c)
	{
		int num = a.X;
		int num2 = a.X;
		int num3 = a.Y;
		int num4 = a.Y;
		num = ((num <= b.X) ? num : b.X);
		num3 = ((num3 <= b.Y) ? num3 : b.Y);
		num2 = ((num2 >= b.X) ? num2 : b.X);
		num4 = ((num4 >= b.Y) ? num4 : b.Y);
		num = ((num <= c.X) ? num : c.X);
		num3 = ((num3 <= c.Y) ? num3 : c.Y);
		num2 = ((num2 >= c.X) ? num2 : c.X);
		num4 = ((num4 >= c.Y) ? num4 : c.Y);
		// Rejects when the triangle's bounding box lies wholly to one side of the clip rectangle.
		bool flag = (num < clipMin.X && num2 < clipMin.X) || (num > clipMax.X && num2 > clipMax.X) || (num3 < clipMin.Y && num4 < clipMin.Y) || (num3 > clipMax.Y && num4 > clipMax.Y);
		int result;
		if (flag)
		{
			result = 0;
		}
		else
		{
			int num5 = this.ClassifySegment(a, b);
			int num6 = this.ClassifySegment(b, c);
			int num7 = this.ClassifySegment(c, a);
			// Only all three edges returning 2 give 2; a mix such as 2, 2, 0 falls through to 1.
			bool flag2 = num5 == 2 && num6 == 2 && num7 == 2;
			if (flag2)
			{
				result = 2;
			}
			else
			{
				bool flag3 = num5 != 0 || num6 != 0 || num7 != 0;
				if (flag3)
				{
					result = 1;
				}
				else
				{
					// With no edge touching, the rectangle can still lie wholly inside the
					// triangle, so each of its four corners is tested for containment.
					bool flag4 = Utility.IsPointInPolygon(a, b, c, clipMin);
					if (flag4)
					{
						result = 1;
					}
					else
					{
						bool flag5 = Utility.IsPointInPolygon(a, b, c, clipMax);
						if (flag5)
						{
							result = 1;
						}
						else
						{
							Point pPoint = new Point(clipMax.X, clipMin.Y);
							bool flag6 = Utility.IsPointInPolygon(a, b, c, pPoint);
							if (flag6)
							{
								result = 1;
							}
							else
							{
								Point pPoint2 = new Point(clipMin.X, clipMax.Y);
								bool flag7 = Utility.IsPointInPolygon(a, b, c, pPoint2);
								if (flag7)
								{
									result = 1;
								}
								else
								{
									result = 0;
								}
							}
						}
					}
				}
			}
		}
		return result;
	}

    /// <summary>
    /// Projects four points, takes their pixel bounding box and asks the clip viewport how it
    /// relates; callers pass the corners of a box, not a triangle, and treat 0 as disjoint.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    private int GetTriangleRelationWithWindow(Point3d pt1, Point3d pt2, Point3d pt3, Point3d window3D)
    {
        var pixelBound = new ClipViewport(ToScreenPoint(pt1));
        pixelBound.Extend(ToScreenPoint(pt2));
        pixelBound.Extend(ToScreenPoint(pt3));
        pixelBound.Extend(ToScreenPoint(window3D));
        return viewport.CheckIntersection(pixelBound);
    }

	/// <summary>
	/// Turns the current visibilityState and counters into a yes/no for one item and then clears
	/// them, so it must be called once per item before the next item is measured.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	internal bool ConsumeVisibility()
	{
		bool result = false;
		if (this.invertMode)
		{
			if (this.visibilityState == 0)
			{
				// invertMode: true only if something landed in slot 1 and nothing in slots 0 or 2,
				// e.g. {0,3,0} is true but {0,3,1} is false; a state of -1 gives false.
				result = this.crossingCounts[1] > 0U && this.crossingCounts[0] == 0U && this.crossingCounts[2] == 0U;
			}
		}
		else if (this.visibilityState == 0)
		{
			// Normal mode: any piece in slot 1 or 2 is enough, e.g. {4,0,1} is true; a state
			// already set by LineTo also gives true.
			result = this.crossingCounts[1] > 0U || this.crossingCounts[2] != 0U;
		}
		else
		{
			result = true;
		}
		// Reset happens on every call, whatever the result.
		this.visibilityState = 0;
		this.crossingCounts[0] = 0U;
		this.crossingCounts[1] = 0U;
		this.crossingCounts[2] = 0U;
		return result;
	}

	/// <summary>
	/// Colour and blending have no effect on the hit test, so these are no-ops.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	public override void SetColor(Color pColor)
	{
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public override void SetColor(byte r, byte g, byte b, byte a)
	{
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public override void SetColor(byte r, byte g, byte b)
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

	[MethodImpl(MethodImplOptions.NoInlining)]
	public override void PushMatrix()
	{
		this.matrixStack.Push(this.modelMatrix);
	}

	/// <summary>
	/// Popping an empty stack is ignored and leaves the model matrix unchanged.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	public override void PopMatrix()
	{
		bool flag = this.matrixStack.Count > 0;
		if (flag)
		{
			Matrax3d matrax3d = this.matrixStack.Pop();
			this.modelMatrix = matrax3d;
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void MultiplyModelMatrix(Matrax3d mtx)
	{
		this.modelMatrix *= mtx;
	}

	/// <summary>
	/// Each transform is multiplied on the right of the model matrix, so the newest transform is
	/// applied to points first in ToScreenPoint.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	public override void Translated(Point3d offset)
	{
		Vector3d pVector3d = new Vector3d(offset.X, offset.Y, offset.Z);
		Matrax3d matrax3d = Matrax3d.CreateTranslated(pVector3d);
		Matrax3d matrax3d2 = this.modelMatrix * matrax3d;
		this.modelMatrix = matrax3d2;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public override void Rotated(Vector3d axis, double angle)
	{
		// A zero angle skips building a rotation matrix.
		bool flag = angle != 0.0;
		if (flag)
		{
			Matrax3d matrax3d = Matrax3d.CreateRotate(axis, angle);
			Matrax3d matrax3d2 = this.modelMatrix * matrax3d;
			this.modelMatrix = matrax3d2;
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public override void Scaled(double sx, double sy, double sz)
	{
		Matrax3d matrax3d = Matrax3d.CreateScaled(sx, sy, sz);
		Matrax3d matrax3d2 = this.modelMatrix * matrax3d;
		this.modelMatrix = matrax3d2;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public override void DrawLine(Point2d p0, Point2d p1, double angle, double avgScale)
	{
		this.DrawLine(p0.To3d(), p1.To3d());
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public override void DrawLine(Point2d p0, Point2d p1)
	{
		this.DrawLine(p0.To3d(), p1.To3d());
	}

	/// <summary>
	/// Counts one piece per line directly from ClassifySegment; unlike LineTo this never changes
	/// visibilityState.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	public override void DrawLine(Point3d p0, Point3d p1)
	{
		var a = ToScreenPoint(p0);
		var b = ToScreenPoint(p1);
		crossingCounts[ClassifySegment(a, b)] += 1U;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public override void DrawLine(double x0, double y0, double x1, double y1)
	{
		Point3d pPoint = new Point3d(x1, y1, 0.0);
		Point3d pPoint2 = new Point3d(x0, y0, 0.0);
		this.DrawLine(pPoint2, pPoint);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	protected virtual void OnTextClipped(string text, Point3d position, double height, double angle, double widthScale, int align)
	{
	}

	/// <summary>
	/// Measures single-line text glyph by glyph, stopping once the outcome is settled; nothing is
	/// done if visibilityState is already decided or the text is null or empty.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	public override void DrawString(string text, Point3d position, double height, double angle, double widthScale, int align)
	{
		bool flag = visibilityState != 0;
		if (!flag)
		{
			bool flag2 = text == null || text.Length == 0;
			if (!flag2)
			{
				StrokeGlyph[] array = new StrokeGlyph[text.Length];
				double[] array2 = new double[text.Length];
				double num = 0.0;
				int num2;
				for (num2 = 0; num2 < text.Length; num2++)
				{
					array[num2] = Rain.TextStyle.Default.GetGlyph(text[num2]);
					array2[num2] = array[num2].GetAdvance(height, widthScale);
					num += array2[num2];
				}
				double num3 = 0.0;
				double num4 = 0.0;
				// Low two bits pick horizontal alignment (1 centre, 2 right) and the next two bits
				// vertical (1 middle, 2 offset by the full height); align 5 centres both ways.
				int num5 = align & 3;
				int num6 = align >> 2 & 3;
				bool flag3 = num5 == 1;
				if (flag3)
				{
					num3 = -num * 0.5;
				}
				else
				{
					bool flag4 = num5 == 2;
					if (flag4)
					{
						num3 = -num;
					}
				}
				bool flag5 = num6 == 1;
				if (flag5)
				{
					num4 = -height * 0.5;
				}
				else
				{
					bool flag6 = num6 == 2;
					if (flag6)
					{
						num4 = -height;
					}
				}
				// Passed by reference to every glyph call, so its value carries across glyphs.
				int num7 = 0;
				PushMatrix();
				Translated(position);
				Rotated(new Vector3d(0.0, 0.0, 1.0), angle);
			    // Quick reject on the whole text box; a disjoint box counts as one item in slot 0
			    // without touching the glyphs.
			    var rectRelationship = GetTriangleRelationWithWindow(new Point3d(num3, num4, 0.0),
			        new Point3d(num3 + num, num4, 0.0), new Point3d(num3 + num, num4 + height, 0.0),
			        new Point3d(num3, num4 + height, 0.0));
			    if (rectRelationship == 0)
				{
					crossingCounts[0] += 1U;
				}
				else
				{
					// Counters from earlier items are saved and zeroed so each glyph's
					// ConsumeVisibility sees only its own strokes; they are restored after the
					// loop.
					uint[] array3 = new uint[]
					{
						crossingCounts[0],
						crossingCounts[1],
						crossingCounts[2]
					};
					crossingCounts[0] = (crossingCounts[1] = (crossingCounts[2] = 0U));
					int num8;
					for (num8 = 0; num8 < array.Length; num8++)
					{
						// This instance is the stroke sink, so strokes arrive through
						// MoveTo/LineTo and feed visibilityState and the counters.
						array[num8].DrawArcMeasured(this, new Point2d(num3, num4), height, widthScale, ref num7);
						bool flag7 = num7 > 0;
						if (flag7)
						{
							// In normal mode the first visible glyph makes the whole text visible
							// and stops; in invertMode the first failing glyph rejects it, and
							// glyphs that pass are counted in slot 1.
							bool flag8 = ConsumeVisibility();
							if (flag8)
							{
								bool flag9 = !invertMode;
								if (flag9)
								{
									visibilityState = 1;
									this.OnTextClipped(text, position, height, angle, widthScale, align);
									break;
								}
								array3[1] += 1U;
							}
							else
							{
								bool flag10 = invertMode;
								if (flag10)
								{
									visibilityState = -1;
									break;
								}
								array3[0] += 1U;
							}
						}
						// Advances the pen origin by this glyph's width for the next glyph.
						num3 += array2[num8];
					}
					// After a break, the saved counters plus any tallies added in the loop become
					// the item's counters.
					crossingCounts[0] = array3[0];
					crossingCounts[1] = array3[1];
					crossingCounts[2] = array3[2];
				}
				PopMatrix();
			}
		}
	}

	/// <summary>
	/// Multi-line version of DrawString: newline glyphs start a new line, lines are aligned within
	/// the widest line, and the same glyph-by-glyph test runs.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	public override void DrawMString(string text, Point3d pos, double height, double rotate, double widthScale, int align)
	{
	    if (text?.Length > 0)
	    {
	        // One end point per line: the line's width and its baseline offset; num counts the
	        // lines.
	        var array = new Point2d[text.Length + 1];
	        var num = 0;
	        var num2 = 0.0;
	        var num3 = 0.0;
	        var num4 = 0.0;
	        // Line spacing is 1.2 times the text height, so with height 10 each new line starts 12
	        // lower.
	        var num5 = height * 1.2;
	        var array2 = new StrokeGlyph[text.Length];
	        var array3 = new double[text.Length];
	        for (var i = 0; i < text.Length; i++)
	        {
	            array2[i] = Rain.TextStyle.Default.GetGlyph(text[i]);
	            array3[i] = array2[i].GetAdvance(height, widthScale);
	            // The glyph's Character, not the source char, decides line breaks.
	            if (array2[i].Character == '\n')
	            {
	                array[num++] = new Point2d(num2, num4);
	                num4 -= num5;
	                num3 = Math.Max(num3, num2);
	                num2 = 0.0;
	            }
	            else
	            {
	                num2 += array3[i];
	            }
	        }
	        // num3 ends as the widest line; for "ab\ncd" with height 10 the last baseline is at
	        // -12.
	        num3 = Math.Max(num3, num2);
	        array[num++] = new Point2d(num2, num4);
	        var num6 = 0.0;
	        var num7 = 0.0;
	        // Total block height: height 10 with last baseline -12 gives 22.
	        var num8 = height - num4;
	        var num9 = align & 3;
	        var num10 = align >> 2 & 3;
	        if (num9 == 1)
	        {
	            num6 = -num3 * 0.5;
	        }
	        else if (num9 == 2)
	        {
	            num6 = -num3;
	        }
	        // num4 becomes the baseline shift for every line; with two lines of height 10 the
	        // first baseline lands at 1 for middle, -10 for vertical 2, and 12 otherwise, so the
	        // box spans num7 to num7 + num8.
	        if (num10 == 1)
	        {
	            num7 = -num8 * 0.5;
	            num4 = num8 * 0.5 - height;
	        }
	        else if (num10 == 2)
	        {
	            num7 = -num8;
	            num4 = -height;
	        }
	        else
	        {
	            // Default alignment puts the last line's baseline at 0 and the earlier lines above
	            // it.
	            num4 = -num4;
	        }
	        PushMatrix();
	        Translated(pos);
	        Rotated(new Vector3d(0.0, 0.0, 1.0), rotate);
	        var triangleRelationWithWindow = GetTriangleRelationWithWindow(new Point3d(num6, num7, 0.0), new Point3d(num6 + num3, num7, 0.0), new Point3d(num6 + num3, num7 + num8, 0.0), new Point3d(num6, num7 + num8, 0.0));
	        if (triangleRelationWithWindow == 0)
	        {
	            crossingCounts[0] += 1U;
	        }
	        else
	        {
	            var array4 = new uint[]
	            {
	                crossingCounts[0],
	                crossingCounts[1],
	                crossingCounts[2]
	            };
	            crossingCounts[0] = (crossingCounts[1] = (crossingCounts[2] = 0U));
	            for (var j = 0; j < num; j++)
	            {
	                var value = array[j];
	                if (num9 == 1)
	                {
	                    value.X = num6 + (num3 - value.X) * 0.5;
	                }
	                else if (num9 == 2)
	                {
	                    value.X = num6 + (num3 - value.X);
	                }
	                else
	                {
	                    value.X = num6;
	                }
	                value.Y += num4;
	                array[j] = value;
	            }
	            // Drawing starts at the first line's start point; each newline jumps to the next
	            // entry.
	            num6 = array[0].X;
	            num7 = array[0].Y;
	            var num11 = 1;
	            var num12 = 0;
	            for (var k = 0; k < array2.Length; k++)
	            {
	                var tf = array2[k];
	                // Newline glyphs draw nothing and do not advance along the line.
	                if (tf.Character == '\n')
	                {
	                    num6 = array[num11].X;
	                    num7 = array[num11].Y;
	                    num11++;
	                }
	                else
	                {
	                    // Same early-exit rules as DrawString, applied to each non-newline glyph.
	                    tf.DrawArcMeasured(this, new Point2d(num6, num7), height, widthScale, ref num12);
	                    if (num12 > 0)
	                    {
	                        var visible = ConsumeVisibility();
	                        if (visible)
	                        {
	                            if (!invertMode)
	                            {
	                                visibilityState = 1;
	                                OnTextClipped(text, pos, height, rotate, widthScale, align);
	                                break;
	                            }
	                            array4[1] += 1U;
	                        }
	                        else
	                        {
	                            if (invertMode)
	                            {
	                                visibilityState = -1;
	                                break;
	                            }
	                            array4[0] += 1U;
	                        }
	                    }
	                    num6 += array3[k];
	                }
	            }
	            crossingCounts[0] = array4[0];
	            crossingCounts[1] = array4[1];
	            crossingCounts[2] = array4[2];
	        }
	        PopMatrix();
	    }
	}

	/// <summary>
	/// Width-aware polylines are handed to the inherited DrawPolylineW with this painter as target.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	public override void DrawPolyline(IList<PolyPoint> ps, double width, bool isClosed)
	{
		this.DrawPolylineW(this, ps, width, isClosed);
	}

	/// <summary>
	/// Width is ignored; only the centre line is tested.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	public override void DrawPolyline(IList<Point2d> ps, double width, bool isClosed)
	{
		this.DrawPolyline(ps, isClosed);
	}

	/// <summary>
	/// Fewer than two points count nothing; otherwise one piece per segment, plus the closing
	/// segment when closed, e.g. three closed points give three pieces.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	public override void DrawPolyline(IList<Point2d> ps, bool isClosed)
	{
	    if (ps != null && ps.Count >= 2)
	    {
	        var point2d = ps[0];
	        var point3d = point2d.To3d();
	        var point = this.ToScreenPoint(point3d);
	        var p = point;
	        Point p2 = default(Point);
	        for (var i = 1; i < ps.Count; i++)
	        {
	            var point2d2 = ps[i];
	            var point3d2 = point2d2.To3d();
	            p2 = ToScreenPoint(point3d2);
	            crossingCounts[ClassifySegment(p, p2)] += 1U;
	            p = p2;
	        }
	        if (isClosed)
	        {
	            crossingCounts[ClassifySegment(p, point)] += 1U;
	        }
	    }
	}

	/// <summary>
	/// Same segment counting for 3D points.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	public override void DrawPolyline(IList<Point3d> ps, bool isClosed)
	{
	    if (ps?.Count >= 2)
	    {
	        var pPoint = ps[0];
	        var point = this.ToScreenPoint(pPoint);
	        var p = point;
	        Point p2 = default(Point);
	        for (var i = 1; i < ps.Count; i++)
	        {
	            var pPoint2 = ps[i];
	            p2 = ToScreenPoint(pPoint2);
	            crossingCounts[ClassifySegment(p, p2)] += 1U;
	            p = p2;
	        }
	        if (isClosed)
	        {
	            crossingCounts[ClassifySegment(p, point)] += 1U;
	        }
	    }
	}

	/// <summary>
	/// Polygons with fewer than three points are ignored; in normal mode with IsseleFill set the
	/// filled area is tested, otherwise only the outline.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	public override void FillPolyline(IList<Point2d> ps)
	{
	    if (ps == null || ps.Count < 3)
	    {
	        return;
	    }
	    // A fill covering the whole clip rectangle has no edge crossing it, so the area itself
	    // must be tested in this mode.
	    if (this.IsseleFill && !this.invertMode)
	    {
	        var array = new Point[ps.Count];
	        var bounds = ClipViewport.Empty;
	        for (var i = 0; i < ps.Count; i++)
	        {
	            array[i] = this.ToScreenPoint(ps[i].To3d());
	            bounds.Extend(array[i]);
	        }
	        var num = this.viewport.CheckIntersection(bounds);
	        // A CheckIntersection result of 0 or 1 is counted as is; only 2 goes on to the exact
	        // region test.
	        if (num < 2)
	        {
	            crossingCounts[num] += 1U;
	            return;
	        }
	        
	        // The pixel outline is closed back to its first point to form the filled region.
	        var graphicsPath = new GraphicsPath();
			for (var j = 1; j < ps.Count; j++)
			{
				graphicsPath.AddLine(array[j - 1], array[j]);
			}
			graphicsPath.AddLine(array[ps.Count - 1], array[0]);
			
			var rect = new Rectangle(clipMin.X, clipMin.Y, 
			    clipMax.X - clipMin.X, 
			    clipMax.Y - clipMin.Y);
			var region = new Region(graphicsPath);
			
			// Region.IsVisible counts the fill as slot 2 if any part of the clip rectangle lies in
			// it; if none does, nothing is counted.
			var flag2 = region.IsVisible(rect);
			if (flag2)
			{
				crossingCounts[2] += 1U;
			}
			region.Dispose();
			graphicsPath.Dispose();
	    }
	    else
	    {
	        // Counts each outline edge, closing back to the first point.
	        DrawPolyline(ps, true);
	    }
	}

	/// <summary>
	/// Hatch types 1 to 3 generate hatch lines and test each through DrawHatchSegment; any other
	/// type counts nothing.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	public override void FillPolyline(IList<Point2d> ps, int type, double k)
	{
		Func<Point2d, Point2d, bool> func = this.DrawHatchSegment;
		bool flag = type > 0 && type < 4;
		if (flag)
		{
			switch (type)
			{
			case 1:
				HatchFill.FillHatch(ps, k, func);
				return;
			case 2:
				Snow.PolylinePainterB.FillPolyline(ps, k, func);
				return;
			case 3:
				Snow.PolylinePainterC.FillPolyline(ps, k, func);
				break;
			default:
				return;
			}
		}
	}

	/// <summary>
	/// Types 1 and 3 hatch through DrawPolyHatchSegment and type 2 does nothing; any other type
	/// flattens the outline and tests the fill.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	public override void FillPolyline(IList<PolyPoint> ps, int type, double k)
	{
		Func<Point2d, Point2d, bool> func = this.DrawPolyHatchSegment;
		bool flag = type > 0 && type < 4;
		if (flag)
		{
			switch (type)
			{
			case 1:
                HatchFill.FillHatchFromPolyPoints(ps, k, func);
				return;
			case 3:
				Snow.PolylinePainterC.FillPolyline(ps, k, func);
				return;
			default:
				return;
			}
		}
		// Flattening pairs each vertex with the one before it, starting with the last, so three
		// points give the pairs (2,0), (0,1), (1,2).
		var list = new List<Point2d>();
		var num = 0;
		var num2 = ps.Count - 1;
		while (num < ps.Count)
		{
			// A bulge on the earlier vertex turns its edge into arc points; if the arc cannot be
			// built, only that vertex is kept.
			bool flag2 = ps[num2].Bulge != 0.0;
			if (flag2)
			{
			    var polyPoint = ps[num2];
				var array = Arc2d.AnalysisArc(polyPoint.To2d(), ps[num].To2d(), ps[num2].Bulge, Snow.Geometry.SUBDIVIDE);
				bool flag3 = array == null || array.Length < 2;
				if (flag3)
				{
					list.Add(ps[num2].To2d());
				}
				else
				{
					list.AddRange(array);
				}
			}
			else
			{
				list.Add(ps[num2].To2d());
			}
			// Moves the pair forward: the current index becomes the previous one.
			num2 = num++;
		}
		this.FillPolyline(list);
	}

	/// <summary>
	/// Tessellator callbacks: begin stores the value checked at the end, each vertex extends the
	/// pen path, and the end may close it.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	private void OnCircleBegin(uint number)
	{
		mPolyIndex = number;
	}

	/// <summary>
	/// Vertices are projected when they arrive, so the translation to the circle centre must still
	/// be on the matrix stack.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	private void OnCircleVertex(double x, double y)
	{
	    // The first vertex only positions the pen; later ones draw through LineTo and can set
	    // visibilityState.
	    if (mLinePoints == null)
	    {
	        this.mLinePoints = new Point[2];
	        var point = ToScreenPoint(new Point3d(x, y, 0.0));
	        this.mLinePoints[0] = point;
	        this.mLinePoints[1] = point;
	        MoveTo(this.mLinePoints[0]);
	        return;
	    }
		this.mLinePoints[1] = this.ToScreenPoint(new Point3d(x, y, 0.0));
		this.LineTo(this.mLinePoints[1]);
	}

	/// <summary>
	/// Closes back to the first vertex only when the begin value was 2.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	private void EndPolyline()
	{
		bool flag = mPolyIndex == 2U;
		if (flag)
		{
			this.LineTo(this.mLinePoints[0]);
		}
	}

	/// <summary>
	/// Tests a circle by quick-rejecting the box of its four extreme points, then tessellating it
	/// about the origin with the centre applied as a translation.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	public override void DrawCircle(Point3d center, double r)
	{
	    var right = new Point3d(center.X + r, center.Y, 0.0);
	    var top = new Point3d(center.X, center.Y + r, 0.0);
	    var left = new Point3d(center.X - r, center.Y, 0.0);
	    var bottom = new Point3d(center.X, center.Y - r, 0.0);
	    // A disjoint box counts one piece in slot 0 and skips tessellation.
	    var num = this.GetTriangleRelationWithWindow(right, top, left, bottom);
	    if (num == 0)
	    {
	        this.crossingCounts[0]++;
	        return;
	    }
	    this.PushMatrix();
	    this.Translated(center);
	    // Clearing the vertex buffer makes the first emitted vertex start a new pen path.
	    this.mLinePoints = null;
		CircleTessellator.EmitCircleStrip(r, Snow.Geometry.SUBDIVIDE,
			new CircleTessellator.BeginHandler(this.OnCircleBegin),
			new CircleTessellator.VertexHandler(this.OnCircleVertex),
			new CircleTessellator.EndHandler(this.EndPolyline));
		// Restores the model matrix that was in effect before the centre translation.
		this.PopMatrix();
    }

	/// <summary>
	/// Filled circles, cylinders and polygon lists are not tested and count nothing.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	public override void FillCircle(Point3d center, double r)
	{
	}

	/// <summary>
	/// Quick-rejects on the arc's bounds, then tessellates it and feeds the points through the pen
	/// path.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	public override void DrawArc(Point3d o, double startAngle, double endAngle, double radius, double avgScale = 1.0)
	{
	    var value = new Arc2d(o.To2d(), endAngle, radius, startAngle);
	    var bounds = value.Bounds();
	    var num = this.GetTriangleRelationWithWindow(new Point3d(bounds.X1, bounds.Y1, 0.0),
	        new Point3d(bounds.X2, bounds.Y1, 0.0), new Point3d(bounds.X2, bounds.Y2, 0.0),
	        new Point3d(bounds.X1, bounds.Y2, 0.0));
	    if (num == 0)
	    {
	        this.crossingCounts[0]++;
	        return;
	    }
	    var array = Arc2d.AnalysisArc(o.To2d(), startAngle, endAngle, radius, Snow.Geometry.SUBDIVIDE);
	    // Too few arc points leave the counters unchanged.
	    if (array == null || array.Length < 2)
	    {
	        return;
	    }
	    this.MoveTo(array[0]);
	    for (var i = 1; i < array.Length; i++)
	    {
	        this.LineTo(array[i]);
	    }
	}

    /// <summary>
    /// Forwards to the bulge overload, passing startAngle as the bulge and ignoring middleAngle.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
	public override void DrawArc(Point2d o, Point2d p, double startAngle, double middleAngle)
	{
		this.DrawArc(o, p, startAngle);
	}

	/// <summary>
	/// When no arc can be built from the bulge, the chord is tested as a straight line instead.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	public override void DrawArc(Point2d p1, Point2d p2, double bulge)
	{
		Arc2d? arc2d = Arc2d.CreatorArc(p1, p2, bulge);
		bool flag = arc2d == null;
		if (flag)
		{
			this.DrawLine(p1, p2);
		}
		else
		{
			var arc2d2 = arc2d.Value;
			var bounds = arc2d2.Bounds();
			var num = this.GetTriangleRelationWithWindow(new Point3d(bounds.X1, bounds.Y1, 0.0), new Point3d(bounds.X2, bounds.Y1, 0.0), new Point3d(bounds.X2, bounds.Y2, 0.0), new Point3d(bounds.X1, bounds.Y2, 0.0));
			bool flag2 = num == 0;
			if (flag2)
			{
				this.crossingCounts[0]++;
			}
			else
			{
				var array = Arc2d.AnalysisArc(p1, p2, bulge, Snow.Geometry.SUBDIVIDE);
				bool flag3 = array == null || array.Length < 2;
				if (!flag3)
				{
					this.MoveTo(array[0]);
					for (var i = 1; i < array.Length; i++)
					{
						this.LineTo(array[i]);
					}
				}
			}
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public override void DrawCylinder(Point3d pp1, Point3d pp2, double radius, double x)
	{
	}

	/// <summary>
	/// Uses only the polygon's bounding box; results 0 and 1 are counted, while 2 adds nothing.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	public override void DrawPolygon(Polygon plg, int num)
	{
	    var bound = plg.Bound;
	    var num2 = GetTriangleRelationWithWindow(new Point3d(bound.X1, bound.Y1, 0.0),
	        new Point3d(bound.X2, bound.Y1, 0.0), new Point3d(bound.X2, bound.Y2, 0.0),
	        new Point3d(bound.X1, bound.Y2, 0.0));
	    if (num2 != 2)
	    {
	        this.crossingCounts[num2]++;
	    }
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public override void DrawPolygonList(PolygonList plg, int num)
	{
	}

	/// <summary>
	/// Tests the outline of a 3D polygon, always closing it; two points give two pieces, one each
	/// way.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	public override void FillPolyline(IList<Point3d> ps)
	{
	    if (ps?.Count >= 2)
	    {
	        var pPoint = ps[0];
	        var point = this.ToScreenPoint(pPoint);
	        var p = point;
	        Point p2 = default(Point);
	        for (var i = 1; i < ps.Count; i++)
	        {
	            var pPoint2 = ps[i];
	            p2 = ToScreenPoint(pPoint2);
	            crossingCounts[ClassifySegment(p, p2)] += 1U;
	            p = p2;
	        }
	        crossingCounts[ClassifySegment(p, point)] += 1U;
	    }
	}

	/// <summary>
	/// Hatch callbacks: each hatch segment is counted as a line, and false is returned to the hatch
	/// routine.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	private bool DrawHatchSegment(Point2d p0, Point2d p1)
	{
		DrawLine(p0, p1);
		return false;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	private bool DrawPolyHatchSegment(Point2d p0, Point2d p1)
	{
		this.DrawLine(p0, p1);
		return false;
	}
}
}
