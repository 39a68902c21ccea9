/*
 * Owns an OpenGL rendering context bound to one window and keeps the orthographic view used to
 * draw into it. The constructor gets the window's device context, sets a double-buffered RGBA
 * pixel format and creates the context. A frame starts with RenderShaded, RenderWireframe or
 * ApplyViewState, which make the context current and load the projection and view matrices. It
 * ends with ReleaseContext or ShutdownRendering, which flush, swap the buffers and release the
 * context. Zoom and ViewMatrix are changed by the mouse handlers and read by the coordinate
 * conversions. The class also draws snap markers with GDI and holds a shared transparent cursor.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Security;
using System.Windows.Forms;
using Grand;
using Snow.Interop;

namespace Snow.Graphics
{
	internal class ViewportRenderer : IDisposable
	{
		/// <summary>
		/// Describes a snap marker in window pixels; Extent is the half-length of the cross arms
		/// and DiagonalExtent the half-side of the square.
		/// </summary>
		internal struct SnapMarker
		{
			internal Point Center;

			internal int Style;

			internal int Extent;

			internal int DiagonalExtent;

			internal SnapMarker(Point center, int style, int extent, int diagonalExtent)
			{
				Center = center;
				Style = style;
				Extent = extent;
				DiagonalExtent = diagonalExtent;
			}
		}

		/// <summary>
		/// Comes from GetDC on windowHandle and is given back in Dispose, which is why the window
		/// handle is kept.
		/// </summary>
		private IntPtr deviceContext;

		/// <summary>
		/// IntPtr.Zero after Dispose, which is how Dispose knows it has already run.
		/// </summary>
		private IntPtr renderContext;

		private IntPtr windowHandle;

		private PixelFormatDescriptor pixelFormat;

		/// <summary>
		/// World units per pixel: with Zoom 1 and a width of 800, the x scale 2/(1*800) maps 800
		/// world units onto the clip range -1..1.
		/// </summary>
		internal double Zoom;

		/// <summary>
		/// The planes are symmetric at ±9000, so the depth translation term -(Far+Near)/(Far-Near)
		/// is 0 and the depth scale is 2/18000.
		/// </summary>
		internal double FarPlane;

		internal double NearPlane;

		internal double ViewRotation;

		internal Matrax3d ProjectionMatrix;

		internal Matrax3d ViewMatrix;

		/// <summary>
		/// Built once in the static constructor and shared by all instances.
		/// </summary>
		internal static Cursor BlankCursor;

		static ViewportRenderer()
		{
			BlankCursor = CreateBlankCursor();
		}

		internal ViewportRenderer(IntPtr handle)
		{
			Zoom = 1.0;
			FarPlane = 9000.0;
			NearPlane = -9000.0;
			windowHandle = handle;
			// The GL entry points are loaded before any other GL or WGL call below.
			GlInteropWrappers.OpenGlInterop.EnsureLoaded();
			deviceContext = Snow.Native.NativeMethods.GetDC(windowHandle);
			pixelFormat = new PixelFormatDescriptor();
			pixelFormat.Flags = PixelFormatDescriptor.PixelFormatFlags.DoubleBuffer | PixelFormatDescriptor.PixelFormatFlags.DrawToWindow | PixelFormatDescriptor.PixelFormatFlags.SupportOpenGl;
			pixelFormat.PixelType = PixelFormatDescriptor.PixelTypeKind.Rgba;
			// The pixel format index returned by this call is passed to the next two calls.
			int num = GlInteropWrappers.OpenGlInterop.DescribePixelFormat(deviceContext, pixelFormat);
			GlInteropWrappers.OpenGlInterop.TryDescribePixelFormat(deviceContext, num, pixelFormat);
			GlInteropWrappers.OpenGlInterop.WglDescribePixelFormat(deviceContext, num, (uint)pixelFormat.Size, pixelFormat);
			renderContext = GlInteropWrappers.OpenGlInterop.WglCreateContext(deviceContext);
			ViewMatrix = Matrax3d.Normal;
		}

		/// <summary>
		/// The device context is released only together with the context, so a second call does
		/// nothing but suppress finalization.
		/// </summary>
		public void Dispose()
		{
			if (renderContext != IntPtr.Zero)
			{
				GlInteropWrappers.OpenGlInterop.WglDeleteContext(renderContext);
				Snow.Native.NativeMethods.ReleaseDC(windowHandle, deviceContext);
				renderContext = IntPtr.Zero;
			}
			GC.SuppressFinalize(this);
		}

		internal void RecreateContext()
		{
			// renderContext is kept: the view's texture and display list live in it. The context
			// made here is deleted again at once, so none is left behind.
			IntPtr createdContext = GlInteropWrappers.OpenGlInterop.WglCreateContext(deviceContext);
			if (createdContext != IntPtr.Zero)
			{
				GlInteropWrappers.OpenGlInterop.WglDeleteContext(createdContext);
			}
		}

		/// <summary>
		/// Only makes the context current; it loads no matrices and sets no viewport.
		/// </summary>
		internal void MakeCurrent()
		{
			GlInteropWrappers.OpenGlInterop.WglMakeCurrent(deviceContext, renderContext);
		}

		/// <summary>
		/// Prepares a frame that clears only the colour buffer and uses ordinary alpha blending.
		/// </summary>
		internal void RenderShaded(Rectangle bounds)
		{
			// A zero width or height makes the scale term infinite, since these are double
			// divisions.
			ProjectionMatrix = new Matrax3d(2.0 / (Zoom * (double)bounds.Width), 0.0, 0.0, 0.0, 0.0, 2.0 / (Zoom * (double)bounds.Height), 0.0, 0.0, 0.0, 0.0, 2.0 / (FarPlane - NearPlane), (0.0 - (FarPlane + NearPlane)) / (FarPlane - NearPlane), 0.0, 0.0, 0.0, 1.0);
			GlInteropWrappers.OpenGlInterop.WglMakeCurrent(deviceContext, renderContext);
			GlInteropWrappers.OpenGlInterop.GlLoadIdentity();
			GlInteropWrappers.OpenGlInterop.GlViewport(0, 0, bounds.Width, bounds.Height);
			GlInteropWrappers.OpenGlInterop.GlMatrixMode(GlInteropWrappers.OpenGlInterop.GL_PROJECTION);
			GlInteropWrappers.OpenGlInterop.GlLoadMatrixd(ProjectionMatrix.ToArray());
			GlInteropWrappers.OpenGlInterop.GlMatrixMode(GlInteropWrappers.OpenGlInterop.GL_MODELVIEW);
			GlInteropWrappers.OpenGlInterop.GlLoadMatrixd(ViewMatrix.ToArray());
			GlInteropWrappers.OpenGlInterop.GlClearColor(0f, 0f, 0f, 0f);
			GlInteropWrappers.OpenGlInterop.GlClear(GlInteropWrappers.OpenGlInterop.GL_COLOR_BUFFER_BIT);
			GlInteropWrappers.OpenGlInterop.GlBlendFunc(GlInteropWrappers.OpenGlInterop.GL_SRC_ALPHA, GlInteropWrappers.OpenGlInterop.GL_ONE_MINUS_SRC_ALPHA);
			// The stipple patterns set here take effect only while EnableDrawState has the stipple
			// modes switched on.
			GlInteropWrappers.OpenGlInterop.GlLineStipple(3, 43690);
			GlInteropWrappers.OpenGlInterop.GlPolygonStipple(GlInteropWrappers.OpenGlInterop.PolygonStipplePattern);
		}

		/// <summary>
		/// Clears colour and depth, turns on depth testing with less-or-equal, and blends
		/// additively with source alpha. Depth testing stays on until ShutdownRendering turns it
		/// off.
		/// </summary>
		internal void RenderWireframe(Rectangle bounds)
		{
			ProjectionMatrix = new Matrax3d(2.0 / (Zoom * (double)bounds.Width), 0.0, 0.0, 0.0, 0.0, 2.0 / (Zoom * (double)bounds.Height), 0.0, 0.0, 0.0, 0.0, 2.0 / (FarPlane - NearPlane), (0.0 - (FarPlane + NearPlane)) / (FarPlane - NearPlane), 0.0, 0.0, 0.0, 1.0);
			GlInteropWrappers.OpenGlInterop.WglMakeCurrent(deviceContext, renderContext);
			GlInteropWrappers.OpenGlInterop.GlLoadIdentity();
			GlInteropWrappers.OpenGlInterop.GlViewport(0, 0, bounds.Width, bounds.Height);
			GlInteropWrappers.OpenGlInterop.GlMatrixMode(GlInteropWrappers.OpenGlInterop.GL_PROJECTION);
			GlInteropWrappers.OpenGlInterop.GlLoadMatrixd(ProjectionMatrix.ToArray());
			GlInteropWrappers.OpenGlInterop.GlMatrixMode(GlInteropWrappers.OpenGlInterop.GL_MODELVIEW);
			GlInteropWrappers.OpenGlInterop.GlLoadMatrixd(ViewMatrix.ToArray());
			GlInteropWrappers.OpenGlInterop.GlClearColor(0f, 0f, 0f, 0f);
			GlInteropWrappers.OpenGlInterop.GlClear(GlInteropWrappers.OpenGlInterop.GL_COLOR_BUFFER_BIT | GlInteropWrappers.OpenGlInterop.GL_DEPTH_BUFFER_BIT);
			GlInteropWrappers.OpenGlInterop.GlEnable(GlInteropWrappers.OpenGlInterop.GL_DEPTH_TEST);
			GlInteropWrappers.OpenGlInterop.GlDepthFunc(GlInteropWrappers.OpenGlInterop.GL_LEQUAL);
			GlInteropWrappers.OpenGlInterop.GlBlendFunc(GlInteropWrappers.OpenGlInterop.GL_SRC_ALPHA, GlInteropWrappers.OpenGlInterop.GL_ONE);
			GlInteropWrappers.OpenGlInterop.GlClear(GlInteropWrappers.OpenGlInterop.GL_DEPTH_BUFFER_BIT);
			// The clear depth set here applies to later clears, not to the ones already done
			// above.
			GlInteropWrappers.OpenGlInterop.GlClearDepth(1.0);
		}

		internal void ApplyViewState(Rectangle bounds)
		{
			ProjectionMatrix = new Matrax3d(2.0 / (Zoom * (double)bounds.Width), 0.0, 0.0, 0.0, 0.0, 2.0 / (Zoom * (double)bounds.Height), 0.0, 0.0, 0.0, 0.0, 2.0 / (FarPlane - NearPlane), (0.0 - (FarPlane + NearPlane)) / (FarPlane - NearPlane), 0.0, 0.0, 0.0, 1.0);
			// Like the render methods, this makes the renderer's context current before loading
			// matrices, so the GL calls that follow act on this renderer's context.
			GlInteropWrappers.OpenGlInterop.WglMakeCurrent(deviceContext, renderContext);
			GlInteropWrappers.OpenGlInterop.GlLoadIdentity();
			GlInteropWrappers.OpenGlInterop.GlViewport(0, 0, bounds.Width, bounds.Height);
			GlInteropWrappers.OpenGlInterop.GlMatrixMode(GlInteropWrappers.OpenGlInterop.GL_PROJECTION);
			GlInteropWrappers.OpenGlInterop.GlLoadMatrixd(ProjectionMatrix.ToArray());
			GlInteropWrappers.OpenGlInterop.GlMatrixMode(GlInteropWrappers.OpenGlInterop.GL_MODELVIEW);
			GlInteropWrappers.OpenGlInterop.GlLoadMatrixd(ViewMatrix.ToArray());
		}

		/// <summary>
		/// Ends a frame. The context is made not current, so MakeCurrent or a render method must
		/// run before the next GL call.
		/// </summary>
		internal void ReleaseContext()
		{
			GlInteropWrappers.OpenGlInterop.GlFlush();
			Snow.Native.NativeMethods.SwapBuffers(deviceContext);
			GlInteropWrappers.OpenGlInterop.WglMakeCurrent(IntPtr.Zero, IntPtr.Zero);
		}

		/// <summary>
		/// Same as ReleaseContext but first disables the depth test that RenderWireframe enabled.
		/// </summary>
		internal void ShutdownRendering()
		{
			GlInteropWrappers.OpenGlInterop.GlDisable(GlInteropWrappers.OpenGlInterop.GL_DEPTH_TEST);
			GlInteropWrappers.OpenGlInterop.GlFlush();
			Snow.Native.NativeMethods.SwapBuffers(deviceContext);
			GlInteropWrappers.OpenGlInterop.WglMakeCurrent(IntPtr.Zero, IntPtr.Zero);
		}

		/// <summary>
		/// The pixel deltas are scaled by Zoom, so a drag of one pixel moves the view by Zoom world
		/// units.
		/// </summary>
		internal virtual void MouseMove(double dx, double dy, double dz)
		{
			ViewMatrix.Move(Zoom * dx, Zoom * dy, 0.0);
		}

		/// <summary>
		/// Zooms about the mouse position. A positive delta zooms in by 0.67, a negative one out by
		/// 1.5, and zero changes nothing.
		/// </summary>
		internal virtual void MouseWheel(int delta, Point location, Rectangle bounds)
		{
			double width = bounds.Width;
			double height = bounds.Height;
			// The cursor's offset from the window centre in world units, with y flipped because
			// window y grows downward; for an 800x600 window, Zoom 1 and a cursor at (600,300),
			// this gives (200,0).
			double offsetX = Zoom * ((double)location.X - width * 0.5);
			double offsetY = Zoom * (height * 0.5 - (double)location.Y);
			double factor = 0.0;
			if (delta > 0)
			{
				Zoom *= 0.67;
				factor = -0.33;
			}
			else if (delta < 0)
			{
				Zoom *= 1.5;
				factor = 0.5;
			}
			// The factor is the zoom ratio minus one (0.67-1 and 1.5-1), so the shift equals the
			// change in the cursor's world offset. In the example above, zooming in moves the view
			// by -66 in x.
			ViewMatrix.Move(offsetX * factor, offsetY * factor, 0.0);
		}

		/// <summary>
		/// Turns on the line and polygon stipples whose patterns RenderShaded set.
		/// </summary>
		internal void EnableDrawState()
		{
			GlInteropWrappers.OpenGlInterop.GlEnable(GlInteropWrappers.OpenGlInterop.GL_LINE_STIPPLE);
			GlInteropWrappers.OpenGlInterop.GlEnable(GlInteropWrappers.OpenGlInterop.GL_POLYGON_STIPPLE);
		}

		internal void DisableDrawState()
		{
			GlInteropWrappers.OpenGlInterop.GlDisable(GlInteropWrappers.OpenGlInterop.GL_LINE_STIPPLE);
			GlInteropWrappers.OpenGlInterop.GlDisable(GlInteropWrappers.OpenGlInterop.GL_POLYGON_STIPPLE);
		}

		/// <summary>
		/// Converts a window pixel to a world point with z always 0.
		/// </summary>
		internal Point3d ScreenToWorld(Rectangle bounds, Point location)
		{
			int[] viewport = new int[4] { 0, 0, bounds.Width, bounds.Height };
			// The projection is rebuilt here from Zoom and bounds instead of read from
			// ProjectionMatrix, so this works even before any frame has been set up.
			double[] projection = new double[16]
			{
				2.0 / (Zoom * (double)bounds.Width),
				0.0,
				0.0,
				0.0,
				0.0,
				2.0 / (Zoom * (double)bounds.Height),
				0.0,
				0.0,
				0.0,
				0.0,
				2.0 / (FarPlane - NearPlane),
				(0.0 - (FarPlane + NearPlane)) / (FarPlane - NearPlane),
				0.0,
				0.0,
				0.0,
				1.0
			};
			double[] modelView = ViewMatrix.ToArray();
			double x = 0.0;
			double y = 0.0;
			double z = 0.0;
			// The y coordinate is flipped because window y grows downward and GL window y grows
			// upward.
			GlInteropWrappers.OpenGlInterop.GluUnProject(location.X, (double)viewport[3] - (double)location.Y, NearPlane, modelView, projection, viewport, ref x, ref y, ref z);
			return new Point3d(x, y, 0.0);
		}

		/// <summary>
		/// Uses the stored ProjectionMatrix, so bounds must match those of the last call that built
		/// it.
		/// </summary>
		internal Point WorldToScreen(Rectangle bounds, Point3d point)
		{
			Point3d point3d = ProjectionMatrix * (ViewMatrix * point);
			point3d.X *= (double)bounds.Width;
			point3d.Y *= (double)bounds.Height;
			// Clip coordinates are mapped to pixels and truncated. For example, clip (0.5,0.5) in
			// an 800x600 window gives (600,150).
			return new Point((int)(((double)bounds.Width + point3d.X) * 0.5), (int)(((double)bounds.Height - point3d.Y) * 0.5));
		}

		/// <summary>
		/// Draws with GDI on the given device context, not through OpenGL.
		/// </summary>
		internal static void DrawSnapMarker(IntPtr hdc, SnapMarker marker)
		{
			// Style bit 1 draws a cross and bit 2 a square, so 3 draws both. A negative style
			// passes this check and is read by its low bits.
			if (marker.Style == 0 || marker.Style > 3)
			{
				return;
			}
			Snow.Native.NativeMethods.SetROP2(hdc, 10);
			if ((marker.Style & 1) == 1)
			{
				Snow.Native.NativeMethods.MoveToEx(hdc, marker.Center.X - marker.Extent, marker.Center.Y, 0);
				Snow.Native.NativeMethods.LineTo(hdc, marker.Center.X + marker.Extent, marker.Center.Y);
				Snow.Native.NativeMethods.MoveToEx(hdc, marker.Center.X, marker.Center.Y - marker.Extent, 0);
				Snow.Native.NativeMethods.LineTo(hdc, marker.Center.X, marker.Center.Y + marker.Extent);
			}
			// Draws the square's four edges in turn: bottom, right, top and left, each from corner
			// to corner.
			if ((marker.Style & 2) == 2)
			{
				Snow.Native.NativeMethods.MoveToEx(hdc, marker.Center.X - marker.DiagonalExtent, marker.Center.Y + marker.DiagonalExtent, 0);
				Snow.Native.NativeMethods.LineTo(hdc, marker.Center.X + marker.DiagonalExtent, marker.Center.Y + marker.DiagonalExtent);
				Snow.Native.NativeMethods.MoveToEx(hdc, marker.Center.X + marker.DiagonalExtent, marker.Center.Y + marker.DiagonalExtent, 0);
				Snow.Native.NativeMethods.LineTo(hdc, marker.Center.X + marker.DiagonalExtent, marker.Center.Y - marker.DiagonalExtent);
				Snow.Native.NativeMethods.MoveToEx(hdc, marker.Center.X + marker.DiagonalExtent, marker.Center.Y - marker.DiagonalExtent, 0);
				Snow.Native.NativeMethods.LineTo(hdc, marker.Center.X - marker.DiagonalExtent, marker.Center.Y - marker.DiagonalExtent);
				Snow.Native.NativeMethods.MoveToEx(hdc, marker.Center.X - marker.DiagonalExtent, marker.Center.Y - marker.DiagonalExtent, 0);
				Snow.Native.NativeMethods.LineTo(hdc, marker.Center.X - marker.DiagonalExtent, marker.Center.Y + marker.DiagonalExtent);
			}
		}

		/// <summary>
		/// Makes a 16x16 fully transparent bitmap into a cursor, which gives an invisible pointer.
		/// </summary>
		private static Cursor CreateBlankCursor()
		{
			Bitmap bitmap = new Bitmap(16, 16);
			System.Drawing.Graphics graphics = System.Drawing.Graphics.FromImage(bitmap);
			graphics.Clear(Color.FromArgb(0, 0, 0, 0));
			// The cursor is built from an icon handle made from the bitmap, so the bitmap and
			// Graphics can be disposed once the cursor exists.
			Cursor result = new Cursor(bitmap.GetHicon());
			graphics.Dispose();
			bitmap.Dispose();
			return result;
		}
	}
}
