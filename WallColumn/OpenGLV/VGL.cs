// Renderer stand-in: the OpenGL calls of the 3-D views draw nothing here.
using System;
using Cherry;

namespace OpenGLV
{
    /// <summary>
    /// OpenGL 调用（替身：不绘制）
    /// </summary>
    public static class VGL
    {
        public const uint GL_LINES = 0x0001;
        public const uint GL_QUADS = 0x0007;
        public const uint GL_BLEND = 0x0BE2;
        public const uint GL_LINE_STIPPLE = 0x0B24;
        public static void glBegin(uint mode) { }
        public static void glEnd() { }
        public static void glEnable(uint cap) { }
        public static void glDisable(uint cap) { }
        public static void glVertex2d(double x, double y) { }
        public static void glVertex3d(double x, double y, double z) { }
        /// <summary>
        /// In OpenGL the alpha only has an effect while GL_BLEND is enabled.
        /// </summary>
        public static void glColor4d(double r, double g, double b, double a) { }
        public static void glTranslated(double x, double y, double z) { }
        public static void glRotated(double a, double x, double y, double z) { }
        public static void glPushMatrix() { }
        public static void glPopMatrix() { }
        /// <summary>
        /// Each bit of the pattern covers factor pixels along the line. It applies only while
        /// GL_LINE_STIPPLE is enabled.
        /// </summary>
        public static void glLineStipple(int factor, ushort pattern) { }
        public static void glDeleteLists(int list, int range) { }
        public static void Color3ub(Color3ub c) { }
        public static void AddMaterial(Color3ub c) { }
    }

    /// <summary>
    /// 三维视图相机：视线方向由绕 X、Y、Z 轴的转角累计
    /// </summary>
    public class GLCamera
    {
        public double AngleX, AngleY, AngleZ;
        /// <summary>
        /// Turns add up without being wrapped to any range, so repeated turns can pass 360. Each
        /// axis is kept separately.
        /// </summary>
        public void RotateLookMatrixX(double a) { AngleX += a; }
        public void RotateLookMatrixY(double a) { AngleY += a; }
        public void RotateLookMatrixZ(double a) { AngleZ += a; }
    }
}
