/*
 * Holds a growable list of Vertex2 objects that callers share by reference, with lookup-or-insert
 * by position, indexing, bulk transformation and bounds. FindOrAdd is the deduplicating path: it
 * scans the list using Vertex2's tolerant point comparison. Transform changes the shared vertex
 * objects in place, so every holder of them sees the new points.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Snow.VertexCollections
{
    using Snow.Vertices;

    class VertexList
    {
        List<Vertex2> vertices;

        public VertexList()
        {
            vertices = new List<Vertex2>();
        }

        /// <summary>
        /// Copies the references from pts into a new list; the vertex objects themselves are
        /// shared.
        /// </summary>
        internal VertexList(IList<Vertex2> pts)
        {
            vertices = new List<Vertex2>();
            vertices.AddRange(pts);
        }

        public Vertex2 FindOrAdd(Grand.Point3d point)
        {
            Vertex2 ret;

            // A linear scan that returns the first vertex within Vertex2.Equals' tolerance of
            // point, so near-duplicates resolve to the earlier vertex.
            for (int i = 0; i < vertices.Count; i++)
            {
                if (vertices[i].Equals(point))
                {
                    return vertices[i];
                }
            }

            ret = new Vertex2(point);
            vertices.Add(ret);

            return ret;
        }

        public int Count()
        {
            return vertices.Count;
        }

        public Vertex2 this[int index]
        {
            get
            {
                return vertices[index];
            }
            set
            {
                vertices[index] = value;
            }
        }

        public Grand.Point3d[] ToPoints()
        {
            Grand.Point3d[] ret;

            // An empty list yields null rather than an empty array.
            if (vertices.Count == 0)
            {
                ret = null;
            }
            else
            {
                ret = vertices.Select(vertex => vertex.Point()).ToArray();
            }

            return ret;
        }

        public void Transform(Grand.Matrax3d matrix)
        {
            foreach (Vertex2 i in vertices)
            {
                i.Transform(matrix);
            }
        }

        public Grand.Bound3d Bounds()
        {
            // Starts from Bound3d.Infinity and adds each point; with no vertices, that starting
            // value is returned.
            Grand.Bound3d ret = Grand.Bound3d.Infinity;

            foreach (Vertex2 i in vertices)
            {
                ret.Add(i.Point());
            }

            return ret;
        }

        public void RemoveMatching(Predicate<Vertex2> match)
        {
            // Only this list changes; triangles holding a removed vertex keep their reference to
            // it.
            vertices.RemoveAll(match);
        }
    }
}
