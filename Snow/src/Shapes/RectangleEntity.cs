/*
 * Stores a rectangle as two opposite corners in any order. Whenever it draws or reports its
 * extents, it sorts them into minimum and maximum X and Y. Draw emits the four corners as a closed
 * OpenGL line loop in the XY plane, so the Z of the stored corners has no effect. The corner
 * getters return points with Z set to 0. SetSecondCorner replaces only the second corner, so the
 * rectangle can follow a moving point while the first corner stays put.
 */
using System;
using Snow;
using GlInteropWrappers;
using Grand;

namespace Shapes {
    [Obsolete("改用 AcPolyline2D")] internal class RectangleEntity: Snow.Entity {
        private Grand.Point3d _firstCorner;
        private Grand.Point3d _secondCorner;
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] public RectangleEntity(Grand.Point3d firstCorner, Grand.Point3d secondCorner) { this._firstCorner = firstCorner; this._secondCorner = secondCorner; }
        /// <summary>
        /// Each bound is picked on its own. Corners (5,1) and (2,4) give min (2,1) and max (5,4),
        /// and the loop runs (2,1), (2,4), (5,4), (5,1), then closes back to the start.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] public override void Draw(Snow.Geometry g) {
            double minX;
            if (this._firstCorner.X < this._secondCorner.X) { minX = this._firstCorner.X; }
            else { minX = this._secondCorner.X; }
            double minY;
            if (this._firstCorner.Y < this._secondCorner.Y) { minY = this._firstCorner.Y; }
            else { minY = this._secondCorner.Y; }
            double maxX;
            if (this._firstCorner.X > this._secondCorner.X) { maxX = this._firstCorner.X; }
            else { maxX = this._secondCorner.X; }
            double maxY;
            if (this._firstCorner.Y > this._secondCorner.Y) { maxY = this._firstCorner.Y; }
            else { maxY = this._secondCorner.Y; }
            OpenGlInterop.GlBegin(OpenGlInterop.GL_LINE_LOOP);
            OpenGlInterop.GlVertex2d(minX, minY);
            OpenGlInterop.GlVertex2d(minX, maxY);
            OpenGlInterop.GlVertex2d(maxX, maxY);
            OpenGlInterop.GlVertex2d(maxX, minY);
            OpenGlInterop.GlEnd();
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] public void SetSecondCorner(Grand.Point3d corner) { this._secondCorner = corner; }
        /// <summary>
        /// Uses the same sorting as Draw, so corners (5,1) and (2,4) give (2,1,0) here;
        /// GetMaxCorner below gives (5,4,0).
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] public Grand.Point3d GetMinCorner()
        { double y; if (this._firstCorner.Y < this._secondCorner.Y) { y = this._firstCorner.Y; } else { y = this._secondCorner.Y; } double x; if (this._firstCorner.X < this._secondCorner.X) { x = this._firstCorner.X; } else { x = this._secondCorner.X; } Grand.Point3d corner = new Grand.Point3d(x, y, 0); return corner; }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] public Grand.Point3d GetMaxCorner()
        { double y; if (this._firstCorner.Y > this._secondCorner.Y) { y = this._firstCorner.Y; } else { y = this._secondCorner.Y; } double x; if (this._firstCorner.X > this._secondCorner.X) { x = this._firstCorner.X; } else { x = this._secondCorner.X; } Grand.Point3d corner = new Grand.Point3d(x, y, 0); return corner; }
    }
}
