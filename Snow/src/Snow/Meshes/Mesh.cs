/*
 * Builds a face-vertex mesh from a flat point list and a flat triangle index list, then writes it
 * back out. Construction wraps each point in a MeshVertex and each index triple in a MeshFace.
 * Each MeshFace registers itself in the Faces list of its three vertices. Export relies on those
 * lists: it numbers only the vertices used by a face, then writes each face's three indices from
 * those numbers, so the faces must exist before Export runs.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Snow.Meshes
{
    using Snow.Triangles;

    class Mesh
    {
        /// <summary>
        /// Vertices keep input order; faces hold references to these objects rather than integer
        /// indices.
        /// </summary>
        private List<MeshVertex> vertices;
        private List<MeshFace> faces;

        public Mesh()
        {
            vertices = new List<MeshVertex>();
            faces = new List<MeshFace>();
        }

        public Mesh(IList<Grand.Point3d> pts, IList<int> ts)
        {
            vertices = new List<MeshVertex>();
            faces = new List<MeshFace>();

            for (int i = 0; i < pts.Count; i++)
            {
                vertices.Add(new MeshVertex(pts[i]));
            }
            // Reads ts in triples (i-2, i-1, i) and ignores a trailing one or two indices: a count
            // of 7 yields faces from indices 0-2 and 3-5 only. Each index must be a valid position
            // in pts.
            for (int i = 2; i < ts.Count; i += 3)
            {
                int ai = ts[i - 2];
                int bi = ts[i - 1];
                int ci = ts[i + 0];
                MeshFace t =
                    new MeshFace(vertices[ai], vertices[bi], vertices[ci]);
                faces.Add(t);
            }
        }

        public void Export(List<Grand.Point3d> pts, List<int> ts)
        {
            for (int i = 0; i < vertices.Count; i++)
            {
                // Only vertices used by at least one face are appended, and each gets its new
                // position in pts as Index, offset by whatever pts already held. With pts holding
                // 5 points and vertices A, B, C, D where D is unused, A, B and C become 5, 6 and
                // 7, and D is dropped.
                if (vertices[i].Faces.Count > 0)
                {
                    vertices[i].Index = pts.Count;
                    pts.Add(vertices[i].Point);
                }
            }
            // Faces are written only after the first loop has set every Index, so each face vertex
            // carries its current position here.
            for (int i = 0; i < faces.Count; i++)
            {
                ts.Add(faces[i][0].Index);
                ts.Add(faces[i][1].Index);
                ts.Add(faces[i][2].Index);
            }
        }

        class MeshVertex
        {
            public Grand.Point3d Point;
            /// <summary>
            /// Filled by the MeshFace constructor; Export uses its count to decide whether the
            /// vertex is kept.
            /// </summary>
            public List<MeshFace> Faces;
            public int Index;

            public MeshVertex(Grand.Point3d v)
            {
                Faces = new List<MeshFace>();
                Point = v;
            }
        }

        class MeshFace
        {
            private MeshVertex first;
            private MeshVertex second;
            private MeshVertex third;

            public MeshFace(MeshVertex a, MeshVertex b, MeshVertex c)
            {
                // Each vertex gains this face in its Faces list; a vertex passed twice is listed
                // twice.
                a.Faces.Add(this);
                b.Faces.Add(this);
                c.Faces.Add(this);
                first = a;
                second = b;
                third = c;
            }

            public MeshVertex this[int index]
            {
                get
                {
                    switch (index)
                    {
                        case 0:
                            return first;
                        case 1:
                            return second;
                        case 2:
                            return third;
                    }
                    // Indices outside 0..2 throw, unlike Triangle's indexer, which wraps them.
                    throw new ArgumentException("index");
                }
                // Replaces a slot without changing any vertex's Faces list.
                set
                {
                    switch (index)
                    {
                        case 0:
                            first = value;
                            break;
                        case 1:
                            second = value;
                            break;
                        case 2:
                            third = value;
                            break;
                        default:
                            throw new ArgumentException("index");
                    }
                }
            }
        }
    }
}
