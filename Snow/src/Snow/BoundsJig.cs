using Grand;

namespace Snow
{
	/// <summary>
	/// Rubber-band selection preview from a fixed base point to the cursor. Its style depends on
	/// whether the cursor is left of the base point.
	/// </summary>
	public class BoundsJig :DrawJig
	{
		/// <summary>
		/// The base point of the jig
		/// </summary>
		public Point3d Point;
		/// <summary>
		/// Create a new jig with the given base point. The other point will be the current mouse
		/// location
		/// </summary>
		/// <param name="pt">The base point of the rectangle</param>
		public BoundsJig(Point3d pt)
		{
			Point=pt;
		}
		/// <summary>
		/// Draw the jig entities during editing
		/// </summary>
		/// <param name="pt">The current 2d location of the mouse cursor</param>
		/// <param name="g">A geometry object to add them to</param>
		/// <remarks>The rectangle is filled as a translucent quad and outlined with four lines.</remarks>
		public override void WorldDraw(Point3d pt, Geometry g)
		{
			// Build a 2d bounds rectangle from the base point and the current point
			Bound2d r=new Bound2d(Point.To2d(),pt.To2d());
			// Enable blending for the translucent fill
			GlInteropWrappers.OpenGlInterop.GlEnable(GlInteropWrappers.OpenGlInterop.GL_BLEND);

			// This test repeats at each style change below. All three must use the same condition,
			// or the dashed-line state is enabled without being turned off again.
			if (Point.X>pt.X)
			{
				// If the point is to the left, show the rectangle in green
				GlInteropWrappers.OpenGlInterop.GlColor4d(0,255,0,0.3);
			}
			else
			{
				// If the point is to the right, show the rectangle in blue
				GlInteropWrappers.OpenGlInterop.GlColor4d(0,0,255,0.3);
			}
			// The corners are emitted in order around the rectangle, so the fill quad does not
			// cross itself.
			GlInteropWrappers.OpenGlInterop.GlBegin(GlInteropWrappers.OpenGlInterop.GL_QUADS);
			GlInteropWrappers.OpenGlInterop.GlVertex2d(r.X1,r.Y1);
			GlInteropWrappers.OpenGlInterop.GlVertex2d(r.X2,r.Y1);
			GlInteropWrappers.OpenGlInterop.GlVertex2d(r.X2,r.Y2);
			GlInteropWrappers.OpenGlInterop.GlVertex2d(r.X1,r.Y2);
			GlInteropWrappers.OpenGlInterop.GlEnd();

			// Disable blending again
			GlInteropWrappers.OpenGlInterop.GlDisable(GlInteropWrappers.OpenGlInterop.GL_BLEND);

			// Dashing applies only to the outline drawn below, not to the fill. Blending is
			// already off at this point.
			if (Point.X>pt.X)
			{
				// If the point is to the left, draw the outline dashed
				GlInteropWrappers.OpenGlInterop.GlEnable(GlInteropWrappers.OpenGlInterop.GL_LINE_STIPPLE);
			}

			// Draw the 4 lines to make up the rectangle in white
			g.SetColor(System.Drawing.Color.White);
			g.DrawLine(r.X1,r.Y1,r.X2,r.Y1);
			g.DrawLine(r.X2,r.Y1,r.X2,r.Y2);
			g.DrawLine(r.X2,r.Y2,r.X1,r.Y2);
			g.DrawLine(r.X1,r.Y2,r.X1,r.Y1);

			// This pairs with the enable above so later drawing is not left dashed.
			if (Point.X>pt.X)
			{
				GlInteropWrappers.OpenGlInterop.GlDisable(GlInteropWrappers.OpenGlInterop.GL_LINE_STIPPLE);
			}
		}	
	}
}
