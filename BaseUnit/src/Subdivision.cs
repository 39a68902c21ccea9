/*
 * Triangulates polygon contours with the GLU tessellator from Glu32.dll and appends the triangles
 * as Face objects to a caller-supplied list. Calls go BeginPolygon, an optional SetNormal, AddPath
 * for each contour, then EndPolygon. Inside that sequence GLU invokes _Begin, _Vertex and _End,
 * which rebuild triangles from vertex indices passed through as user data. Every contour point is
 * appended to the shared FacePointList, so the new faces index that list. Dispose frees the native
 * tessellator.
 */
using System;
using System.Collections.Generic;

using System.Runtime.InteropServices;
using Grand;

namespace BaseUnit
{
    public class Subdivision : IDisposable
    {
        private const int GLU_BEGIN = 100100;
        private const int GLU_VERTEX = 100101;
        private const int GLU_END = 100102;
        private const int GLU_ERROR = 100103;

        private const uint GL_TRIANGLES = 4;
        private const uint GL_TRIANGLE_STRIP = 5;
        private const uint GL_TRIANGLE_FAN = 6;

        /// <summary>
        /// Zero when gluNewTess failed; AddPath and Dispose check for this.
        /// </summary>
        private IntPtr Tess;
        private FacePointList mList;
        private List<Face> mFaces;

        /// <summary>
        /// Primitive type reported by GLU for the current batch.
        /// </summary>
        private uint mMode;
        /// <summary>
        /// Counts buffered vertices (0 to 2) and, in strips, switches between 2 and 3 to track
        /// winding parity.
        /// </summary>
        private int State;
        int[] Points = new int[2];

        /// <summary>
        /// Delegates are held in fields so the garbage collector does not reclaim them while native
        /// code still holds their function pointers.
        /// </summary>
        private Call_Begin mBeginCallback;
        private Call_Vertex mVertexCallback;
        private Call_End mEndCallback;
        /// <summary>
        /// The error callback reuses the single-uint signature, since GLU passes it an error code.
        /// </summary>
        private Call_Begin mErrorCallback;

        internal Subdivision(FacePointList list,List<Face> fs)
        {
            mList = list;
            mFaces = fs;

            // On failure the constructor returns before registering callbacks.
            Tess = gluNewTess();
            if (Tess == IntPtr.Zero)
            {
                return;
            }

            mBeginCallback = new Call_Begin(this._Begin);
            mVertexCallback = new Call_Vertex(this._Vertex);
            mEndCallback = new Call_End(this._End);
            mErrorCallback = new Call_Begin(this._Error);

            gluTessCallback(Tess, GLU_BEGIN, mBeginCallback);
            gluTessCallback(Tess, GLU_VERTEX, mVertexCallback);
            gluTessCallback(Tess, GLU_END, mEndCallback);
            gluTessCallback(Tess, GLU_ERROR, mErrorCallback);
        }

        delegate void Call_Begin(uint mode);
        delegate void Call_End();
        delegate void Call_Vertex(IntPtr dt);

        [DllImport("Glu32.dll", EntryPoint = "gluNewTess")]
        static extern IntPtr gluNewTess();

        [DllImport("Glu32.dll", EntryPoint = "gluDeleteTess")]
        static extern void gluDeleteTess(IntPtr tess);

        [DllImport("Glu32.dll", EntryPoint = "gluTessBeginPolygon")]
        static extern void gluTessBeginPolygon(IntPtr tess, IntPtr polygonData);

        [DllImport("Glu32.dll", EntryPoint = "gluTessBeginContour")]
        static extern void gluTessBeginContour(IntPtr tess);

        [DllImport("Glu32.dll", EntryPoint = "gluTessVertex")]
        static extern void gluTessVertex(IntPtr tess, Double[] coords, IntPtr data);

        [DllImport("Glu32.dll", EntryPoint = "gluTessEndContour")]
        static extern void gluTessEndContour(IntPtr tess);

        [DllImport("Glu32.dll", EntryPoint = "gluTessEndPolygon")]
        static extern void gluTessEndPolygon(IntPtr tess);

        [DllImport("Glu32.dll", EntryPoint = "gluTessNormal")]
        static extern void gluTessNormal(IntPtr tess, double x, double y, double z);

        [DllImport("Glu32.dll", EntryPoint = "gluTessCallback")]
        static extern void gluTessCallback(IntPtr tess, int which, Call_Begin callback);

        [DllImport("Glu32.dll", EntryPoint = "gluTessCallback")]
        static extern void gluTessCallback(IntPtr tess, int which, Call_End callback);

        [DllImport("Glu32.dll", EntryPoint = "gluTessCallback")]
        static extern void gluTessCallback(IntPtr tess, int which, Call_Vertex callback);

        internal void BeginPolygon()
        {
            // No polygon data is passed, since the registered callbacks are the variants without
            // data.
            gluTessBeginPolygon(Tess, IntPtr.Zero);
        }

        internal void EndPolygon()
        {
            gluTessEndPolygon(Tess);
        }

        internal void SetNormal(Vector3d v)
        {
            // Fixes the projection normal; without it GLU derives one from the contour.
            gluTessNormal(Tess, v.X, v.Y, v.Z);
        }

        internal void AddPath(IList<Point3d> pts)
        {
            if (Tess == IntPtr.Zero) { return; }

            gluTessBeginContour(Tess);
            foreach (var pt in pts)
            {
                // The point's list index, not a pointer, is passed as the vertex data and comes
                // back in _Vertex.
                var i = mList.Add(pt, PointStatus.UNKNOWN);
                {
                    gluTessVertex(Tess, new double[] { pt.X, pt.Y, pt.Z }, new IntPtr(i));
                }
            }
            gluTessEndContour(Tess);
        }

        private void _Begin(uint mode)
        {
            State = 0;
            mMode = mode;
        }

        private void _End()
        {
            State = 0;
            mMode = 0;
        }

        /// <summary>
        /// The first two vertices are only buffered. In strips, the order alternates between
        /// (a,b,i) and (a,i,b) so all faces keep one winding: vertices 0,1,2,3 give (0,1,2) and
        /// then (1,3,2). In fans Points[0] stays the hub: 0,1,2,3 give (0,1,2) and (0,2,3).
        /// </summary>
        private void _Vertex(IntPtr dt)
        {
            var i = dt.ToInt32();
            if (State < 2)
            {
                Points[State++] = i;
                return;
            }

            if (mMode == GL_TRIANGLES)
            {
                mFaces.Add(new Face(mList, Points[0], Points[1], i));
                State = 0;
            }
            else if (mMode == GL_TRIANGLE_STRIP)
            {
                if (State == 2)
                {
                    mFaces.Add(new Face(mList, Points[0], Points[1], i));
                    State = 3;
                }
                else
                {
                    mFaces.Add(new Face(mList, Points[0], i, Points[1]));
                    State = 2;
                }
                Points[0] = Points[1];
                Points[1] = i;
            }
            else if (mMode == GL_TRIANGLE_FAN)
            {
                mFaces.Add(new Face(mList, Points[0], Points[1], i));
                Points[1] = i;
            }
        }

        /// <summary>
        /// Errors reported by GLU are ignored.
        /// </summary>
        private void _Error(uint mode)
        {

        }

        public void Dispose()
        {
            // Zeroing the handle makes repeated Dispose calls do nothing.
            if (Tess == IntPtr.Zero) { return; }

            gluDeleteTess(Tess);
            Tess = IntPtr.Zero;
        }
    }
}
