/*
 * Exposes OpenGL, GLU and Apply.dll entry points as P/Invoke bindings, together with the numeric
 * constants passed to them, plus a few managed helpers that drive those bindings. Shape helpers
 * either hand geometry to a native routine or feed a GLU tessellator, and both routes call back
 * into GlBegin, a vertex call and GlEnd, so the output lands in the caller's current primitive
 * stream. The GL calls act on whichever rendering context is current on the calling thread, for
 * example one made current through WglMakeCurrent. Callback delegates and unmanaged vertex buffers
 * must stay valid for as long as native code may still use them, and TessellatePolygon3d is
 * arranged around that rule.
 */
using Grand;
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace GlInteropWrappers {
   internal static class OpenGlInterop {
      /// <summary>
      /// Module handle returned by LoadLibrary. EnsureLoaded loads the library only while this is
      /// zero, so a failed load that returns zero is retried on the next call.
      /// </summary>
      private static nint openGlModule;
      public static uint PixelFormatDrawFlags = 7170;
      public static uint PixelFormatTypeFlags = 7168;
      /// <summary>
      /// Selectors for the which argument of GluTessCallback. TessellatePolygon3d registers only
      /// the begin, vertex and end ids, and the Data variants go with the delegate shapes that
      /// carry an nint.
      /// </summary>
      public static int TessBeginCallbackId = 100100;
      public static int TessVertexCallbackId = 100101;
      public static int TessEndCallbackId = 100102;
      public static int TessErrorCallbackId = 100103;
      public static int TessEdgeFlagCallbackId = 100104;
      public static int TessCombineCallbackId = 100105;
      public static int TessBeginDataCallbackId = 100106;
      public static int TessVertexDataCallbackId = 100107;
      public static int TessEndDataCallbackId = 100108;
      public static int TessErrorDataCallbackId = 100109;
      public static int TessEdgeFlagDataCallbackId = 100110;
      public static int TessCombineDataCallbackId = 100111;
      /// <summary>
      /// Primitive modes passed to GlBegin. DrawArcOutline uses GL_LINE_STRIP, while tessellator
      /// and Apply.dll callbacks pass their own mode straight through.
      /// </summary>
      public static uint GL_POINTS = 0;
      public static uint GL_LINES = 1;
      public static uint GL_LINE_LOOP = 2;
      public static uint GL_LINE_STRIP = 3;
      public static uint GL_TRIANGLES = 4;
      public static uint GL_TRIANGLE_STRIP = 5;
      public static uint GL_TRIANGLE_FAN = 6;
      public static uint GL_QUADS = 7;
      public static uint GL_QUAD_STRIP = 8;
      public static uint GL_POLYGON = 9;
      public static uint GL_MODELVIEW = 5888;
      public static uint GL_PROJECTION = 5889;
      /// <summary>
      /// GL_COLOR_BUFFER_BIT and GL_LIGHT0 share the value 16384, but one is a clear mask and the
      /// other a light name, so they never meet in the same parameter.
      /// </summary>
      public static uint GL_COLOR_BUFFER_BIT = 16384;
      public static uint GL_SRC_ALPHA = 770;
      public static uint GL_ONE_MINUS_SRC_ALPHA = 771;
      public static uint GL_LINE_STIPPLE = 2852;
      public static uint GL_POLYGON_STIPPLE = 2882;
      public static uint GL_FRONT = 1028;
      public static uint GL_FRONT_AND_BACK = 1032;
      public static uint GL_EMISSION = 5632;
      public static uint GL_SHININESS = 5633;
      public static uint GL_SMOOTH = 7425;
      public static uint GL_LIGHTING = 2896;
      public static uint GL_LIGHT0 = 16384;
      public static uint GL_LIGHT1 = 16385;
      public static uint GL_AMBIENT = 4608;
      public static uint GL_DIFFUSE = 4609;
      public static uint GL_SPECULAR = 4610;
      public static uint GL_POSITION = 4611;
      public static uint GL_ONE = 1;
      public static uint GL_DEPTH_TEST = 2929;
      public static uint GL_LEQUAL = 515;
      public static uint GL_DEPTH_BUFFER_BIT = 256;
      public static uint GL_TEXTURE_2D = 3553;
      /// <summary>
      /// DrawRasterImageAt passes the literal 6407, the same value as GL_RGB, as its pixel format.
      /// </summary>
      public static uint GL_RGB = 6407;
      public static uint GL_RGBA = 6408;
      public static uint GL_UNSIGNED_BYTE = 5121;
      public static uint GL_TEXTURE_WRAP_S = 10242;
      public static uint GL_TEXTURE_WRAP_T = 10243;
      public static uint GL_REPEAT = 10497;
      public static uint GL_TEXTURE_MAG_FILTER = 10240;
      public static uint GL_TEXTURE_MIN_FILTER = 10241;
      public static uint GL_LINEAR = 9729;
      public static uint GL_BLEND = 3042;
      public static uint GL_MAX_TEXTURE_SIZE = 3379;
      /// <summary>
      /// Holds 128 bytes, the size of the 32 by 32 one-bit mask that glPolygonStipple reads. It is
      /// a public mutable array, so any write to it changes the stipple for every later
      /// GlPolygonStipple call that passes it.
      /// </summary>
      public static byte[] PolygonStipplePattern = new byte[] {
         51, 51, 51, 51, 204, 204, 204, 204,
         51, 51, 51, 51, 204, 204, 204, 204,
         51, 51, 51, 51, 204, 204, 204, 204,
         51, 51, 51, 51, 204, 204, 204, 204,
         51, 51, 51, 51, 204, 204, 204, 204,
         51, 51, 51, 51, 204, 204, 204, 204,
         51, 51, 51, 51, 204, 204, 204, 204,
         51, 51, 51, 51, 204, 204, 204, 204,
         51, 51, 51, 51, 204, 204, 204, 204,
         51, 51, 51, 51, 204, 204, 204, 204,
         51, 51, 51, 51, 204, 204, 204, 204,
         51, 51, 51, 51, 204, 204, 204, 204,
         51, 51, 51, 51, 204, 204, 204, 204,
         51, 51, 51, 51, 204, 204, 204, 204,
         51, 51, 51, 51, 204, 204, 204, 204,
         51, 51, 51, 51, 204, 204, 204, 204
      };
      /// <summary>
      /// Callback shapes for the Apply.dll routines: begin receives a primitive mode, vertex
      /// receives 2D coordinates and end takes nothing. Method groups such as GlBegin and
      /// GlVertex2d match them directly.
      /// </summary>
      private delegate void VertexCallback2d(double x, double y);
      private delegate void TessBeginCallback(uint mode);
      private delegate void EndCallback();
      /// <summary>
      /// Delegate shapes for the GluTessCallback overloads. The marshaller turns each one into a
      /// native function pointer, and that pointer is valid only while the delegate object stays
      /// reachable.
      /// </summary>
      public delegate void TessBeginDataCallback(uint mode, nint dt);
      public delegate void TessBeginIdCallback(uint mode);
      public delegate void TessVertexDataCallback(nint dt);
      public delegate void TessEndCallback();
      public delegate void TessCombineDataCallback(nint dt, nint dt2);
      [DllImport("opengl32.dll", EntryPoint = "wglDescribePixelFormat")]
      internal static extern int WglDescribePixelFormat(nint deviceContext, int pixelFormat, uint descriptorSize, [In, MarshalAs(UnmanagedType.LPStruct)] Snow.Interop.PixelFormatDescriptor descriptor);

      [DllImport("opengl32.dll", EntryPoint = "wglCreateContext")]
      internal static extern nint WglCreateContext(nint deviceContext);

      [DllImport("opengl32.dll", EntryPoint = "wglDeleteContext")]
      internal static extern bool WglDeleteContext(nint renderingContext);

      [DllImport("opengl32.dll", EntryPoint = "wglMakeCurrent")]
      internal static extern bool WglMakeCurrent(nint deviceContext, nint renderingContext);

      [DllImport("opengl32.dll", EntryPoint = "glColor3ub")]
      public static extern void GlColor3ub(byte red, byte green, byte blue);

      [DllImport("opengl32.dll", EntryPoint = "glColor4ub")]
      public static extern void GlColor4ub(byte red, byte green, byte blue, byte alpha);

      [DllImport("opengl32.dll", EntryPoint = "glColor4d")]
      public static extern void GlColor4d(double red, double green, double blue, double alpha);

      [DllImport("opengl32.dll", EntryPoint = "glColor3d")]
      public static extern void GlColor3d(double red, double green, double blue);

      [DllImport("opengl32.dll", EntryPoint = "glPopMatrix")]
      internal static extern void GlPopMatrix();

      [DllImport("opengl32.dll", EntryPoint = "glPushMatrix")]
      internal static extern void GlPushMatrix();

      [DllImport("opengl32.dll", EntryPoint = "glTranslated")]
      internal static extern void GlTranslated(double x, double y, double z);

      [DllImport("opengl32.dll", EntryPoint = "glRotated")]
      internal static extern void GlRotated(double angle, double x, double y, double z);

      [DllImport("opengl32.dll", EntryPoint = "glScaled")]
      internal static extern void GlScaled(double x, double y, double z);

      [DllImport("opengl32.dll", EntryPoint = "glBegin")]
      internal static extern void GlBegin(uint mode);

      [DllImport("opengl32.dll", EntryPoint = "glEnd")]
      internal static extern void GlEnd();

      [DllImport("opengl32.dll", EntryPoint = "glVertex2d")]
      internal static extern void GlVertex2d(double x, double y);

      [DllImport("opengl32.dll", EntryPoint = "glVertex3d")]
      internal static extern void GlVertex3d(double x, double y, double z);

      [DllImport("opengl32.dll", EntryPoint = "glNormal3d")]
      internal static extern void GlNormal3d(double x, double y, double z);

      [DllImport("opengl32.dll", EntryPoint = "glLoadIdentity")]
      internal static extern void GlLoadIdentity();

      [DllImport("opengl32.dll", EntryPoint = "glViewport")]
      internal static extern void GlViewport(int x, int y, int width, int height);

      [DllImport("opengl32.dll", EntryPoint = "glMatrixMode")]
      internal static extern void GlMatrixMode(uint mode);

      /// <summary>
      /// Reads 16 doubles in OpenGL's column-major order, so a row-major matrix has to be
      /// transposed before it is passed.
      /// </summary>
      [DllImport("opengl32.dll", EntryPoint = "glLoadMatrixd")]
      internal static extern void GlLoadMatrixd(double[] matrix);

      [DllImport("opengl32.dll", EntryPoint = "glMultMatrixd")]
      internal static extern void GlMultMatrixd(double[] matrix);

      [DllImport("opengl32.dll", EntryPoint = "glClearColor")]
      public static extern void GlClearColor(float red, float green, float blue, float alpha);

      [DllImport("opengl32.dll", EntryPoint = "glClear")]
      public static extern void GlClear(uint mask);

      [DllImport("opengl32.dll", EntryPoint = "glBlendFunc")]
      public static extern void GlBlendFunc(uint sourceFactor, uint destinationFactor);

      [DllImport("opengl32.dll", EntryPoint = "glFlush")]
      public static extern void GlFlush();

      [DllImport("opengl32.dll", EntryPoint = "glLineStipple")]
      public static extern void GlLineStipple(int factor, ushort pattern);

      /// <summary>
      /// Expects a 128-byte mask such as PolygonStipplePattern. It has effect only while
      /// GL_POLYGON_STIPPLE is enabled.
      /// </summary>
      [DllImport("opengl32.dll", EntryPoint = "glPolygonStipple")]
      public static extern void GlPolygonStipple(byte[] mask);

      [DllImport("opengl32.dll", EntryPoint = "glEnable")]
      public static extern void GlEnable(uint capability);

      [DllImport("opengl32.dll", EntryPoint = "glDisable")]
      public static extern void GlDisable(uint capability);

      [DllImport("opengl32.dll", EntryPoint = "glShadeModel")]
      public static extern void GlShadeModel(uint mode);

      [DllImport("opengl32.dll", EntryPoint = "glMaterialfv")]
      public static extern void GlMaterialfv(uint face, uint parameterName, float[] values);

      [DllImport("opengl32.dll", EntryPoint = "glMaterialf")]
      public static extern void GlMaterialf(uint face, uint parameterName, float value);

      [DllImport("opengl32.dll", EntryPoint = "glLightfv")]
      public static extern void GlLightfv(uint light, uint parameterName, float[] values);

      [DllImport("opengl32.dll", EntryPoint = "glDepthFunc")]
      public static extern void GlDepthFunc(uint function);

      [DllImport("opengl32.dll", EntryPoint = "glClearDepth")]
      public static extern void GlClearDepth(double depth);

      /// <summary>
      /// Selection-mode picking: the buffer receives hit records once GlRenderMode leaves selection
      /// mode, and the name stack calls tag what is drawn in between.
      /// </summary>
      [DllImport("opengl32.dll", EntryPoint = "glSelectBuffer")]
      public static extern void GlSelectBuffer(int size, uint[] buffer);

      [DllImport("opengl32.dll", EntryPoint = "glRenderMode")]
      public static extern int GlRenderMode(uint mode);

      [DllImport("opengl32.dll", EntryPoint = "glInitNames")]
      public static extern void GlInitNames();

      [DllImport("opengl32.dll", EntryPoint = "glPushName")]
      public static extern void GlPushName(uint name);

      [DllImport("opengl32.dll", EntryPoint = "glPopName")]
      public static extern void GlPopName();

      [DllImport("opengl32.dll", EntryPoint = "glLoadName")]
      public static extern void GlLoadName(uint name);

      [DllImport("opengl32.dll", EntryPoint = "glFinish")]
      public static extern void GlFinish();

      /// <summary>
      /// The viewport array holds four ints: x, y, width and height.
      /// </summary>
      [DllImport("Glu32.dll", EntryPoint = "gluPickMatrix")]
      public static extern void GluPickMatrix(double x, double y, double width, double height, int[] viewport);

      [DllImport("Glu32.dll", EntryPoint = "gluNewTess")]
      public static extern nint GluNewTess();

      [DllImport("Glu32.dll", EntryPoint = "gluDeleteTess")]
      public static extern void GluDeleteTess(nint tessellator);

      [DllImport("Glu32.dll", EntryPoint = "gluTessBeginPolygon")]
      public static extern void GluTessBeginPolygon(nint tessellator, nint polygonData);

      [DllImport("Glu32.dll", EntryPoint = "gluTessBeginContour")]
      public static extern void GluTessBeginContour(nint tessellator);

      /// <summary>
      /// vertexData is handed back unchanged to the vertex callback, so the memory it points to
      /// must stay valid until GluTessEndPolygon has returned.
      /// </summary>
      [DllImport("Glu32.dll", EntryPoint = "gluTessVertex")]
      public static extern void GluTessVertex(nint tessellator, double[] coordinates, nint vertexData);

      [DllImport("Glu32.dll", EntryPoint = "gluTessEndContour")]
      public static extern void GluTessEndContour(nint tessellator);

      [DllImport("Glu32.dll", EntryPoint = "gluTessEndPolygon")]
      public static extern void GluTessEndPolygon(nint tessellator);

      [DllImport("Glu32.dll", EntryPoint = "gluCylinder")]
      public static extern void GluCylinder(nint quadric, double baseRadius, double topRadius, double height, int slices, int stacks);

      [DllImport("Glu32.dll", EntryPoint = "gluNewQuadric")]
      public static extern nint GluNewQuadric();

      [DllImport("Glu32.dll", EntryPoint = "gluDeleteQuadric")]
      public static extern void GluDeleteQuadric(nint quadric);

      /// <summary>
      /// The five overloads bind the same native gluTessCallback entry and differ only in delegate
      /// type. The which id must match the delegate's signature.
      /// </summary>
      [DllImport("Glu32.dll", EntryPoint = "gluTessCallback")]
      public static extern void GluTessCallback(nint tessellator, int which, TessBeginIdCallback callback);

      [DllImport("Glu32.dll", EntryPoint = "gluTessCallback")]
      public static extern void GluTessCallback(nint tessellator, int which, TessEndCallback callback);

      [DllImport("Glu32.dll", EntryPoint = "gluTessCallback")]
      public static extern void GluTessCallback(nint tessellator, int which, TessVertexDataCallback callback);

      [DllImport("Glu32.dll", EntryPoint = "gluTessCallback")]
      public static extern void GluTessCallback(nint tessellator, int which, TessBeginDataCallback callback);

      [DllImport("Glu32.dll", EntryPoint = "gluTessCallback")]
      public static extern void GluTessCallback(nint tessellator, int which, TessCombineDataCallback callback);

      /// <summary>
      /// Writes the object-space point into the three ref arguments and leaves the matrices and
      /// viewport as they are.
      /// </summary>
      [DllImport("Glu32.dll", EntryPoint = "gluUnProject")]
      public static extern void GluUnProject(double windowX, double windowY, double windowZ, double[] modelMatrix, double[] projectionMatrix, int[] viewport, ref double objectX, ref double objectY, ref double objectZ);

      /// <summary>
      /// Native geometry routines that compute the outline themselves and report it through the
      /// begin, vertex and end callbacks.
      /// </summary>
      [DllImport("Apply.dll", EntryPoint = "DrawPolyLine")]
      private static extern void NativeDrawPolyLine(Point2d[] points, int count, bool closed, double width, TessBeginCallback begin, VertexCallback2d vertex, EndCallback end);

      [DllImport("Apply.dll", EntryPoint = "DrawPolyLineBulge")]
      private static extern void NativeDrawPolyLineBulge(Snow.PolyPoint[] points, int count, bool closed, double width, TessBeginCallback begin, VertexCallback2d vertex, EndCallback end);

      [DllImport("Apply.dll", EntryPoint = "DrawArcBulge")]
      private static extern void NativeDrawArcBulge(Point2d start, Point2d end, double bulge, TessBeginCallback begin, VertexCallback2d vertex, EndCallback finish);

      [DllImport("Apply.dll", EntryPoint = "DrawArcBulgeWidth")]
      private static extern void NativeDrawArcBulgeWidth(Point2d start, Point2d end, double bulge, double width, TessBeginCallback begin, VertexCallback2d vertex, EndCallback finish);

      [DllImport("Apply.dll", EntryPoint = "DrawCircle")]
      private static extern void NativeDrawCircle(double radius, int segments, TessBeginCallback begin, VertexCallback2d vertex, EndCallback end);

      [DllImport("opengl32.dll", EntryPoint = "glPixelStorei")]
      private static extern void GlPixelStorei(uint parameterName, int value);

      [DllImport("opengl32.dll", EntryPoint = "glRasterPos3d")]
      private static extern void GlRasterPos3d(double x, double y, double z);

      [DllImport("opengl32.dll", EntryPoint = "glDrawPixels")]
      private static extern void GlDrawPixels(int width, int height, uint format, uint type, float[,,] pixels);

      /// <summary>
      /// The byte[] overload uploads pixel data. The nint overload lets a caller pass a zero
      /// pointer, which allocates the texture storage without filling it.
      /// </summary>
      [DllImport("opengl32.dll", EntryPoint = "glTexImage2D")]
      internal static extern void GlTexImage2D(uint target, int level, int internalFormat, int width, int height, int border, uint format, uint type, byte[] pixels);

      [DllImport("opengl32.dll", EntryPoint = "glTexImage2D")]
      internal static extern void GlTexImage2D(uint target, int level, int internalFormat, int width, int height, int border, uint format, uint type, nint pixels);

      [DllImport("opengl32.dll", EntryPoint = "glGenTextures")]
      public static extern void GlGenTextures(int count, uint[] textures);

      [DllImport("opengl32.dll", EntryPoint = "glDeleteTextures")]
      public static extern void GlDeleteTextures(int count, uint[] textures);

      [DllImport("opengl32.dll", EntryPoint = "glBindTexture")]
      public static extern void GlBindTexture(uint target, uint texture);

      [DllImport("opengl32.dll", EntryPoint = "glTexParameteri")]
      public static extern void GlTexParameteri(uint target, uint parameterName, uint value);

      [DllImport("opengl32.dll", EntryPoint = "glDeleteLists")]
      public static extern void GlDeleteLists(uint list, int range);

      [DllImport("opengl32.dll", EntryPoint = "glGenLists")]
      public static extern uint GlGenLists(int range);

      [DllImport("opengl32.dll", EntryPoint = "glNewList")]
      public static extern void GlNewList(uint list, uint mode);

      [DllImport("opengl32.dll", EntryPoint = "glEndList")]
      public static extern void GlEndList();

      [DllImport("opengl32.dll", EntryPoint = "glCallList")]
      public static extern void GlCallList(uint list);

      [DllImport("opengl32.dll", EntryPoint = "glPushAttrib")]
      internal static extern void GlPushAttrib(uint mask);

      [DllImport("opengl32.dll", EntryPoint = "glPopAttrib")]
      internal static extern void GlPopAttrib();

      [DllImport("opengl32.dll", EntryPoint = "glGetIntegerv")]
      internal static extern void GlGetIntegerv(uint parameterName, int[] values);

      /// <summary>
      /// A second binding of the same glTexParameteri entry, taking an int value instead of a uint.
      /// Both pass a 32-bit value.
      /// </summary>
      [DllImport("opengl32.dll", EntryPoint = "glTexParameteri")]
      internal static extern void GlTexParameteri(uint target, uint parameterName, int value);

      /// <summary>
      /// Returns a GL boolean as a byte, where nonzero means the capability is enabled.
      /// </summary>
      [DllImport("opengl32.dll", EntryPoint = "glIsEnabled")]
      internal static extern byte GlIsEnabled(uint capability);

      [DllImport("opengl32.dll", EntryPoint = "glTexCoord2d")]
      internal static extern void GlTexCoord2d(double s, double t);

      [MethodImpl(MethodImplOptions.NoInlining)]
      internal static void EnsureLoaded() {
         // A nonzero handle means the library is already loaded, so repeated calls cost only this
         // check.
         if (openGlModule != IntPtr.Zero) {
            return;
         }

         openGlModule = Snow.Native.NativeMethods.LoadLibrary("opengl32.dll");
      }

      /// <summary>
      /// Forwards the device context, format index and descriptor to NativeMethods.SetPixelFormat
      /// and returns its result without any further check.
      /// </summary>
      [MethodImpl(MethodImplOptions.NoInlining)]
      internal static bool TryDescribePixelFormat(nint deviceContext, int pixelFormat, Snow.Interop.PixelFormatDescriptor descriptor) {
         return Snow.Native.NativeMethods.SetPixelFormat(deviceContext, pixelFormat, descriptor);
      }

      /// <summary>
      /// Pins the descriptor, passes its address to NativeMethods.ChoosePixelFormat and returns
      /// that call's integer result. An exception from the native call still reaches the caller,
      /// but only after the handle has been freed.
      /// </summary>
      [MethodImpl(MethodImplOptions.NoInlining)]
      internal static int DescribePixelFormat(nint deviceContext, Snow.Interop.PixelFormatDescriptor descriptor) {
         int result = 0;
         // Pinning keeps the descriptor at a fixed address while native code reads it.
         // GCHandle.Alloc throws if the object cannot be pinned.
         GCHandle handle = GCHandle.Alloc(descriptor, GCHandleType.Pinned);
         try {
            result = Snow.Native.NativeMethods.ChoosePixelFormat(deviceContext, handle.AddrOfPinnedObject());
         }
         finally {
            // Freeing inside finally releases the pin even when ChoosePixelFormat throws, so a
            // pinned object cannot build up in the heap.
            handle.Free();
         }
         return result;
      }

      /// <summary>
      /// Contributes a vertex only when called between GlBegin and GlEnd.
      /// </summary>
      [MethodImpl(MethodImplOptions.NoInlining)]
      internal static void EmitVertex2(Point2d point) {
         GlVertex2d(point.X, point.Y);
      }

      [MethodImpl(MethodImplOptions.NoInlining)]
      internal static void EmitVertex3(Point3d point) {
         GlVertex3d(point.X, point.Y, point.Z);
      }

      /// <summary>
      /// Tessellator vertex callback for 2D data: it copies a Point2d out of the unmanaged pointer
      /// and emits it, and it ignores a zero pointer.
      /// </summary>
      [MethodImpl(MethodImplOptions.NoInlining)]
      private static void OnTessVertex2d(nint vertexData) {
         if (vertexData == IntPtr.Zero) {
            return;
         }

         // PtrToStructure copies the bytes into a new Point2d, so the pointer must address memory
         // laid out as that struct.
         Point2d point = (Point2d)Marshal.PtrToStructure(vertexData, typeof(Point2d));
         GlVertex2d(point.X, point.Y);
      }

      /// <summary>
      /// Registered by TessellatePolygon3d. Each vertexData value is one of that method's 24-byte
      /// buffers, turned back into a Point3d and emitted.
      /// </summary>
      [MethodImpl(MethodImplOptions.NoInlining)]
      private static void OnTessVertex3d(nint vertexData) {
         if (vertexData == IntPtr.Zero) {
            return;
         }

         Point3d point = (Point3d)Marshal.PtrToStructure(vertexData, typeof(Point3d));
         GlVertex3d(point.X, point.Y, point.Z);
      }

      [MethodImpl(MethodImplOptions.NoInlining)]
      internal static void EmitPoints2d(System.Collections.Generic.IList<Point2d> pts) {
      }

      /// <summary>
      /// Triangulates one 3D contour with a GLU tessellator. The tessellator chooses primitive
      /// modes and vertex order, and they reach GL through GlBegin, OnTessVertex3d and GlEnd.
      /// </summary>
      [MethodImpl(MethodImplOptions.NoInlining)]
      internal static void TessellatePolygon3d(System.Collections.Generic.IList<Point3d> pts) {
         // A null list or fewer than three points returns without drawing anything and without
         // creating a tessellator.
         if (pts == null || pts.Count < 3) {
            return;
         }

         // Keeps every unmanaged buffer so that all of them can be freed once the tessellator can
         // no longer call back with them.
         nint[] vertexBuffers = new nint[pts.Count];
         nint tessellator = GluNewTess();
         // The delegates are held in locals rather than created inline, so the GC.KeepAlive calls
         // can keep them reachable while native code may still call them. GlBegin itself serves as
         // the begin callback and receives the mode the tessellator picks.
         TessBeginIdCallback beginCallback = GlBegin;
         TessVertexDataCallback vertexCallback = OnTessVertex3d;
         TessEndCallback endCallback = GlEnd;
         GluTessCallback(tessellator, TessBeginCallbackId, beginCallback);
         GluTessCallback(tessellator, TessVertexCallbackId, vertexCallback);
         GluTessCallback(tessellator, TessEndCallbackId, endCallback);

         // A zero polygon-data pointer is enough because none of the registered callbacks is a
         // Data variant.
         GluTessBeginPolygon(tessellator, IntPtr.Zero);

         GluTessBeginContour(tessellator);

         for (int i = 0; i < pts.Count; i++) {
            Point3d point = pts[i];
            // Allocates 24 bytes, room for three 8-byte doubles, for OnTessVertex3d to read back
            // as a Point3d.
            nint buffer = Marshal.AllocHGlobal(24);
            Marshal.StructureToPtr(point, buffer, fDeleteOld: true);
            // The coordinates drive the tessellation, while the buffer is the opaque data returned
            // to the vertex callback.
            GluTessVertex(tessellator, new double[3] { point.X, point.Y, point.Z }, buffer);
            vertexBuffers[i] = buffer;
         }

         GluTessEndContour(tessellator);

         // GLU runs the tessellation and calls the callbacks during GluTessEndPolygon, so this is
         // where the glBegin, glVertex and glEnd calls actually happen.
         GluTessEndPolygon(tessellator);

         GluDeleteTess(tessellator);
         // Keeps the delegates alive until after GluDeleteTess, so none can be collected while the
         // tessellator still holds its function pointer.
         GC.KeepAlive(beginCallback);
         GC.KeepAlive(vertexCallback);
         GC.KeepAlive(endCallback);

         // Buffers are freed only after the tessellator is deleted, because until then it may
         // still hold the pointers.
         foreach (nint buffer in vertexBuffers) {
            Marshal.FreeHGlobal(buffer);
         }
      }

      /// <summary>
      /// points.Length supplies the count, so a null array throws before any native call. The
      /// method groups become temporary delegates that live only for the duration of the call.
      /// </summary>
      [MethodImpl(MethodImplOptions.NoInlining)]
      internal static void DrawPolyLine2d(Point2d[] points, bool closed, double width) {
         NativeDrawPolyLine(points, points.Length, closed, width, GlBegin, GlVertex2d, GlEnd);
      }

      /// <summary>
      /// Works like DrawPolyLine2d, but each PolyPoint also goes to the native routine, which draws
      /// the bulged segments between them.
      /// </summary>
      [MethodImpl(MethodImplOptions.NoInlining)]
      internal static void DrawPolyLineBulge2d(Snow.PolyPoint[] points, bool closed, double width) {
         NativeDrawPolyLineBulge(points, points.Length, closed, width, GlBegin, GlVertex2d, GlEnd);
      }

      /// <summary>
      /// The native routine derives an arc between the two endpoints from the bulge value and emits
      /// it through the same begin, vertex and end callbacks.
      /// </summary>
      [MethodImpl(MethodImplOptions.NoInlining)]
      internal static void DrawArcBulge2d(Point2d start, Point2d end, double bulge) {
         NativeDrawArcBulge(start, end, bulge, GlBegin, GlVertex2d, GlEnd);
      }

      /// <summary>
      /// The same arc as DrawArcBulge2d, with a width passed through for the native routine to
      /// apply.
      /// </summary>
      [MethodImpl(MethodImplOptions.NoInlining)]
      internal static void DrawArcBulgeWidth2d(Point2d start, Point2d end, double bulge, double width) {
         NativeDrawArcBulgeWidth(start, end, bulge, width, GlBegin, GlVertex2d, GlEnd);
      }

      /// <summary>
      /// The native routine chooses the primitives. Radius and segment count are passed through
      /// unchecked.
      /// </summary>
      [MethodImpl(MethodImplOptions.NoInlining)]
      internal static void DrawCircle2d(double radius, int segments) {
         NativeDrawCircle(radius, segments, GlBegin, GlVertex2d, GlEnd);
      }

      /// <summary>
      /// Draws an arc as a line strip around the origin, with angles in radians. The step comes
      /// from a full turn divided by segments, so segments counts steps per full circle, not per
      /// arc. Example: radius 2, start 0, sweep π/2, segments 8 gives a step of π/4 and the
      /// vertices (2,0), (1.414,1.414) and finally (0,2).
      /// </summary>
      [MethodImpl(MethodImplOptions.NoInlining)]
      internal static void DrawArcOutline(double radius, double startAngle, double sweepAngle, int segments) {
         // A zero or negative sweep returns before GlBegin, so no empty primitive is emitted.
         if (sweepAngle <= 0.0) {
            return;
         }

         // Uses the absolute value, so a negative radius draws the same arc as its positive
         // counterpart.
         if (radius < 0.0) {
            radius = 0.0 - radius;
         }

         // A floor of 2 caps the step at π, so even a low segment count produces at least a coarse
         // outline.
         if (segments < 2) {
            segments = 2;
         }

         double step = (Math.PI * 2.0 / (double)segments);
         double angle = startAngle;
         double endAngle = startAngle + sweepAngle;
         GlBegin(GL_LINE_STRIP);

         // The loop stops before reaching endAngle. The vertex after it then closes the arc
         // exactly at the end angle, although a near-duplicate point can appear when rounding
         // leaves the last step just short of it.
         while (angle < endAngle) {
            GlVertex2d(radius * Math.Cos(angle), radius * Math.Sin(angle));
            angle += step;
         }

         double x = radius * Math.Cos(endAngle);
         double y = radius * Math.Sin(endAngle);
         GlVertex2d(x, y);

         GlEnd();
      }

      [MethodImpl(MethodImplOptions.NoInlining)]
      internal static void DrawRasterImageAt(Point3d position, float[,,] pixels) {
         // Sets a pixel-store parameter to 4 before the draw, so the pixel transfer below reads
         // the array under that setting.
         GlPixelStorei(3317u, 4);

         // The raster position passes through the current modelview and projection matrices, so
         // position is in object space, not window pixels.
         GlRasterPos3d(position.X, position.Y, position.Z);

         // The first array index is the row and the second is the column. Because the format is
         // GL_RGB's value, the third dimension is expected to hold three components per pixel,
         // read in row-major order.
         int width = pixels.GetLength(1);
         int height = pixels.GetLength(0);
         // glDrawPixels treats the first row it reads as the bottom of the image, so pixels[0, x,
         // c] appears at the lowest row.
         GlDrawPixels(width, height, 6407u, 5126u, pixels);
      }
   }
}
