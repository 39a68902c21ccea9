/*
 * Holds a mesh's storage and the helper types used when one mesh is cut by another. A mesh keeps a
 * point list, a linked list of faces that refer to points by index, and a bounding box.
 * TriangleFace classifies points against its plane and tests whether two faces cross. It builds
 * one LineCut per face for the line both planes share, and Subdivide compares the two.
 * BoundaryLoop grows a ring of indices from faces that share an edge and an equal normal.
 */
using Grand;
using System;
using System.Collections.Generic;
using System.Text;

namespace Snow
{
    public partial class Tnetwork
    {
        #region Built-in methods
        /// <summary>
        /// Only bounds is set here; points and faces stay null until assigned, as Cube and Clone
        /// do.
        /// </summary>
        public Tnetwork()
        {
            this.bounds = Bound3d.Infinity;
        }
        #endregion
        private const double Tolerance = 1E-10;

        #region LineCut
        /// <summary>
        /// One triangle's span along a cut line, with ends A and B kept so that DistanceA ≤
        /// DistanceB. EdgeA and EdgeB hold the mesh index of an end's vertex, or of the start
        /// vertex of the edge it crosses.
        /// </summary>
        private class LineCut
        {
            public Line3d CutLine;
            public Point3d PointA;
            public Point3d PointB;
            public double DistanceA;
            public double DistanceB;
            public IntersectionKind KindA;
            public IntersectionKind KindB;
            public int EdgeA;
            public int EdgeB;

            /// <summary>
            /// u gives each vertex's side of the other plane: 1, −1, or 0 for on it. A lone
            /// touching vertex whose other two vertices share a side is added twice, so PointCount
            /// returns 0. Edges with strictly opposite signs become edge ends. For u = (0, 1, −1)
            /// the ends are vertex 0 and the crossing on edge 1–2.
            /// </summary>
            public LineCut(Line3d a, Tnetwork.TriangleFace k, int[] u)
            {
                this.CutLine = a;

                int q = 0;
                if (u[0] == 0)
                {
                    AddVertexPoint(k, 0, ref q);
                    if (u[1] == u[2])
                    {
                        AddVertexPoint(k, 0, ref q);
                    }
                }

                if (u[1] == 0)
                {
                    AddVertexPoint(k, 1, ref q);
                    if (u[0] == u[2])
                    {
                        AddVertexPoint(k, 1, ref q);
                    }
                }

                if (u[2] == 0)
                {
                    AddVertexPoint(k, 2, ref q);
                    if (u[0] == u[1])
                    {
                        AddVertexPoint(k, 2, ref q);
                    }
                }

                if (q == 2)
                {
                    return;
                }

                if (u[0] == 1 && u[1] == -1 ||
                    u[0] == -1 && u[1] == 1)
                {
                    AddEdgePoint(k, 0, 1, ref q);
                }
                if (u[1] == 1 && u[2] == -1 ||
                    u[1] == -1 && u[2] == 1)
                {
                    AddEdgePoint(k, 1, 2, ref q);
                }
                if (u[2] == 1 && u[0] == -1 ||
                    u[2] == -1 && u[0] == 1)
                {
                    AddEdgePoint(k, 2, 0, ref q);
                }
            }

            /// <summary>
            /// Spans must share more than SmallDistance: [0, 2] and [2, 5] only touch, so the
            /// result is false.
            /// </summary>
            public bool Overlaps(LineCut l)
            {
                if ((this.DistanceB < l.DistanceA + LineCut.SmallDistance) || (l.DistanceB < this.DistanceA + LineCut.SmallDistance))
                {
                    return false;
                }
                return true;
            }

            /// <summary>
            /// 0 when both ends are the same vertex, 1 when they are distinct vertices, which means
            /// the span is a triangle edge, and otherwise 2.
            /// </summary>
            public int PointCount()
            {
                if (this.KindA == IntersectionKind.Vertex && this.KindB == IntersectionKind.Vertex)
                {
                    if (this.EdgeA == this.EdgeB)
                    {
                        return 0;
                    }
                    return 1;
                }
                return 2;
            }

            /// <summary>
            /// Fills end A, then end B, swapping the ends to keep DistanceA ≤ DistanceB. A third
            /// call changes nothing and returns false.
            /// </summary>
            private bool AddVertexPoint(Tnetwork.TriangleFace g, int u, ref int wb)
            {
                if (wb == 0)
                {
                    this.EdgeA = g.GetVertexIndex(u);
                    this.KindA = IntersectionKind.Vertex;
                    this.DistanceA = this.CutLine.Distance(g.GetPoint(u));
                    this.PointA = g.GetPoint(u);
                    wb++;
                    return true;
                }
                if (wb == 1)
                {
                    this.EdgeB = g.GetVertexIndex(u);
                    this.KindB = IntersectionKind.Vertex;
                    this.DistanceB = this.CutLine.Distance(g.GetPoint(u));
                    this.PointB = g.GetPoint(u);
                    wb++;
                    if (this.DistanceA > this.DistanceB)
                    {
                        this.SwapEnds();
                    }
                    return true;
                }
                return false;
            }

            /// <summary>
            /// Same filling order, but the point is where the cut line meets the line through
            /// corners u and P, and the stored index is corner u's.
            /// </summary>
            private bool AddEdgePoint(Tnetwork.TriangleFace g, int u, int P, ref int wb)
            {
                if (wb == 0)
                {
                    this.EdgeA = g.GetVertexIndex(u);
                    this.KindA = IntersectionKind.Edge;
                    this.PointA = this.CutLine.Intersection(new Line3d(g.GetPoint(u), g.GetPoint(P) - g.GetPoint(u)));
                    this.DistanceA = this.CutLine.Distance(this.PointA);
                    wb++;
                    return true;
                }
                if (wb == 1)
                {
                    this.EdgeB = g.GetVertexIndex(u);
                    this.KindB = IntersectionKind.Edge;
                    this.PointB = this.CutLine.Intersection(new Line3d(g.GetPoint(u), g.GetPoint(P) - g.GetPoint(u)));
                    this.DistanceB = this.CutLine.Distance(this.PointB);
                    wb++;
                    if (this.DistanceA > this.DistanceB)
                    {
                        this.SwapEnds();
                    }
                    return true;
                }
                return false;
            }

            private void SwapEnds()
            {
                double distanceA = this.DistanceA;
                this.DistanceA = this.DistanceB;
                this.DistanceB = distanceA;
                IntersectionKind kindA = this.KindA;
                this.KindA = this.KindB;
                this.KindB = kindA;
                int edgeA = this.EdgeA;
                this.EdgeA = this.EdgeB;
                this.EdgeB = edgeA;
                Point3d pointA = this.PointA;
                this.PointA = this.PointB;
                this.PointB = pointA;
            }

            public static double SmallDistance = 1.000000013351432E-10;
        }
        #endregion
        #region BoundaryLoop
        private class BoundaryLoop
        {
            private List<Point3d> points;

            private LinkedList<int> indices;

            private Vector3d normal;

            public BoundaryLoop(Tnetwork.TriangleFace g)
            {
                this.normal = g.Normal4;
                this.indices = new LinkedList<int>();
                this.indices.AddLast(g.VertexA);
                this.indices.AddLast(g.VertexB);
                this.indices.AddLast(g.VertexC);
                
            }

            /// <summary>
            /// Each ring edge runs from a node's predecessor (the last node for the first) to the
            /// node. The first ring edge matching one of g's edges, in either direction, gets g's
            /// third vertex inserted between its ends. Ring [A, B, C] with face (B, C, D) becomes
            /// [A, B, D, C]. A normal that differs under exact comparison, or no shared edge,
            /// returns false.
            /// </summary>
            public bool TryAddFace(Tnetwork.TriangleFace g)
            {
                if (this.normal != g.Normal4)
                {
                    return false;
                }
                LinkedListNode<int> linkedListNode = this.indices.First;
                while (linkedListNode != null)
                {
                    int u = (linkedListNode.Previous == null) ? this.indices.Last.Value : linkedListNode.Previous.Value;
                    int value = linkedListNode.Value;
                    if (g.VertexA == u && g.VertexB == value || g.VertexB == u && g.VertexA == value)
                    {
                        this.indices.AddBefore(linkedListNode, g.VertexC);
                        return true;
                    }
                    if (g.VertexB == u && g.VertexC == value || g.VertexC == u && g.VertexB == value)
                    {
                        this.indices.AddBefore(linkedListNode, g.VertexA);
                        return true;
                    }
                    if (g.VertexC == u && g.VertexA == value || g.VertexA == u && g.VertexC == value)
                    {
                        this.indices.AddBefore(linkedListNode, g.VertexB);
                        return true;
                    }
                    linkedListNode = linkedListNode.Next;
                }
                return false;
            }
        }
        #endregion
        #region TriangleFace
        /// <summary>
        /// The normal is stored as given, not computed from the vertices. Coordinates are read
        /// through Owner, so a face is only meaningful in the mesh whose points it indexes.
        /// </summary>
        private class TriangleFace
        {
            public int GetVertexIndex(int u)
            {
                int result;
                switch (u)
                {
                    case 0:
                        result = this.VertexA;
                        break;
                    case 1:
                        result = this.VertexB;
                        break;
                    case 2:
                        result = this.VertexC;
                        break;
                    default:
                        throw new System.ArgumentException(Resources.StringTable.GetString(3294));
                }
                return result;
            }

            public TriangleFace(Tnetwork a, int coN, int r1, int r2, Vector3d normal)
            {
                this.Owner = a;
                this.VertexA = coN;
                this.VertexB = r1;
                this.VertexC = r2;
                this.Normal4 = normal;
            }

            public Point3d GetPoint(int u)
            {
                Point3d result;
                switch (u)
                {
                    case 0:
                        result = this.Owner.points[this.VertexA];
                        break;
                    case 1:
                        result = this.Owner.points[this.VertexB];
                        break;
                    case 2:
                        result = this.Owner.points[this.VertexC];
                        break;
                    default:
                        throw new System.ArgumentException(Resources.StringTable.GetString(3278));
                }
                return result;
            }

            public Bound3d GetBounds()
            {
                return new Grand.Bound3d(this.GetPoint(0), this.GetPoint(1), this.GetPoint(2));
            }

            /// <summary>
            /// Degenerate means a repeated index, or a cross product whose squared length is below
            /// 1E-20.
            /// </summary>
            public bool IsDegenerate()
            {
                return this.VertexA == this.VertexB || this.VertexB == this.VertexC || this.VertexA == this.VertexC || ((this.GetPoint(1) - this.GetPoint(0)) % (this.GetPoint(2) - this.GetPoint(0))).LengthSqrd() < 1E-20;
            }

            /// <summary>
            /// Matches only under cyclic rotation; the reversed order, with the opposite winding,
            /// does not match.
            /// </summary>
            public bool IsSameAs(Tnetwork.TriangleFace k)
            {
                return (this.VertexA == k.VertexA && this.VertexB == k.VertexB && this.VertexC == k.VertexC) || (this.VertexA == k.VertexB && this.VertexB == k.VertexC && this.VertexC == k.VertexA) || (this.VertexA == k.VertexC && this.VertexB == k.VertexA && this.VertexC == k.VertexB);
            }

            /// <summary>
            /// A point within ±1E-10 of the plane counts as on it. The band scales with the length
            /// of Normal4.
            /// </summary>
            private int SideOf(Point3d w0)
            {
                double num = this.Normal4 * (w0 - this.GetPoint(0));
                int result;
                if (num > 1E-10)
                {
                    result = 1;
                }
                else if (num < -1E-10)
                {
                    result = -1;
                }
                else
                {
                    result = 0;
                }
                return result;
            }

            /// <summary>
            /// Fails early on disjoint boxes or when either face's vertices all share one side
            /// value, which covers faces wholly on one side and coplanar faces. Both LineCuts use
            /// the same cutLine, so their distances can be compared.
            /// </summary>
            internal bool TryIntersect(Tnetwork.TriangleFace k, out Tnetwork.LineCut w, out Tnetwork.LineCut g)
            {
                w = null;
                g = null;
                Bound3d aABB = this.GetBounds();
                if (!aABB.IsUnion(k.GetBounds()))
                {
                    return false;
                }
                int[] sidesOfThis = new int[]
				{
					k.SideOf(this.GetPoint(0)),
					k.SideOf(this.GetPoint(1)),
					k.SideOf(this.GetPoint(2))
				};
                if (sidesOfThis[0] == sidesOfThis[1] && sidesOfThis[1] == sidesOfThis[2])
                {
                    return false;
                }
                int[] sidesOfOther = new int[]
				{
					this.SideOf(k.GetPoint(0)),
					this.SideOf(k.GetPoint(1)),
					this.SideOf(k.GetPoint(2))
				};
                if (sidesOfOther[0] == sidesOfOther[1] && sidesOfOther[1] == sidesOfOther[2])
                {
                    return false;
                }
                Line3d cutLine = new Line3d(new Line3d(this.Normal4, this.GetPoint(0)), new Line3d(k.Normal4, k.GetPoint(0)));
                Tnetwork.LineCut first = new Tnetwork.LineCut(cutLine, this, sidesOfThis);
                Tnetwork.LineCut second = new Tnetwork.LineCut(cutLine, k, sidesOfOther);
                if (!first.Overlaps(second))
                {
                    return false;
                }
                w = first;
                g = second;
                return true;
            }

            public Point3d Centroid()
            {
                return new Grand.Point3d(this.GetPoint(0).X / 3.0 + this.GetPoint(1).X / 3.0 + this.GetPoint(2).X / 3.0, this.GetPoint(0).Y / 3.0 + this.GetPoint(1).Y / 3.0 + this.GetPoint(2).Y / 3.0, this.GetPoint(0).Z / 3.0 + this.GetPoint(1).Z / 3.0 + this.GetPoint(2).Z / 3.0);
            }

            /// <summary>
            /// Barycentric weights along C − A (num7) and B − A (num8). The point is inside, edges
            /// included, when both weights are in [0, 1] and their sum is at most 1. Only the
            /// projection onto the plane matters: for A = (0,0,0), B = (1,0,0), C = (0,1,0) and p =
            /// (0.25, 0.25, 5), both weights are 0.25 and the result is true.
            /// </summary>
            public bool ContainsPoint(Point3d p)
            {
                Vector3d vector3d = this.GetPoint(2) - this.GetPoint(0);
                Vector3d vector3d2 = this.GetPoint(1) - this.GetPoint(0);
                Vector3d vector3d3 = p - this.GetPoint(0);
                double num = vector3d * vector3d;
                double num2 = vector3d * vector3d2;
                double num3 = vector3d * vector3d3;
                double num4 = vector3d2 * vector3d2;
                double num5 = vector3d2 * vector3d3;
                double num6 = 1.0 / (num * num4 - num2 * num2);
                double num7 = (num4 * num3 - num2 * num5) * num6;
                bool result;
                if (num7 < 0.0 || num7 > 1.0)
                {
                    result = false;
                }
                else
                {
                    double num8 = (num * num5 - num2 * num3) * num6;
                    if (num8 < 0.0 || num8 > 1.0)
                    {
                        result = false;
                    }
                    else
                    {
                        result = (num7 + num8 <= 1.0);
                    }
                }
                return result;
            }

            public Tnetwork Owner;

            public int VertexA;

            public int VertexB;

            public int VertexC;

            public Vector3d Normal4;
        }
        #endregion
        #region fields
        /// <summary>
        /// Faces index into this list, so removing or reordering entries would corrupt every face
        /// that refers to them.
        /// </summary>
        private List<Point3d> points; // ptList
        /// <summary>
        /// A linked list lets splitting replace a face in place and insert pieces after it
        /// mid-walk.
        /// </summary>
        private LinkedList<TriangleFace> faces; //trisList 
        /// <summary>
        /// SplitBy skips faces of the other mesh whose boxes miss this one.
        /// </summary>
        private Bound3d bounds; //AABB

        #endregion
    }
}
