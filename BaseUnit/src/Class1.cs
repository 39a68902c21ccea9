/*
 * Holds a triangle as three indices into a shared FacePointList and classifies it against the
 * faces of a Solid3d. Intersect discards pairs whose bounds miss or whose vertices all fall on one
 * side of the other plane, then builds a line from both planes and lets two Segment objects clip
 * it to each triangle. The TraceClassify variants cast a ray from the centroid and set Status
 * either from the count of hits or from the nearest hit face's orientation. SimpleClassify instead
 * copies the first decided vertex status. Plane and containment tests share the static tolerance
 * TOL.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Grand;

namespace BaseUnit
{
    public class Class1
    {
    }

    public class Face
    {
        /// <summary>
        /// The face stores no coordinates; P1..P3 read the shared list on every access, so edits to
        /// list entries or to these indices change the geometry of every face reading them.
        /// </summary>
        public FacePointList Points;
        public int Pi1, Pi2, Pi3;

        /// <summary>
        /// Set to UNKNOWN by the constructor and overwritten only by the classification methods.
        /// </summary>
        public FaceStatus Status;

        public Face(FacePointList ps, int v1, int v2, int v3)
        {
            Points = ps;
            this.Pi1 = v1;
            this.Pi2 = v2;
            this.Pi3 = v3;
            Status = FaceStatus.UNKNOWN;
        }

        /// <summary>
        /// Changes the indices only; Status keeps its previous value.
        /// </summary>
        public void SetValue(int v1, int v2, int v3)
        {
            this.Pi1 = v1;
            this.Pi2 = v2;
            this.Pi3 = v3;
        }

        public FacePoint P1
        {
            get { return Points[Pi1]; }
        }

        public FacePoint P2
        {
            get { return Points[Pi2]; }
        }

        public FacePoint P3
        {
            get { return Points[Pi3]; }
        }


        /// <summary>
        /// Indices above 2 are reduced mod 3, so this[4] returns P2; a negative index matches
        /// neither 0 nor 1 and falls through to P3.
        /// </summary>
        public Point3d this[int i]
        {
            get
            {
                if (i > 2) { i %= 3; }
                if (i == 0) { return P1.Point; }
                if (i == 1) { return P2.Point; }
                return P3.Point;
            }
        }

        /// <summary>
        /// Wraps in both directions: j = -1 becomes 2 and returns Pi3, j = 5 also becomes 2.
        /// </summary>
        public int GetPointID(int j)
        {
            while (j < 0) { j += 3; }
            while (j > 2) { j -= 3; }
            if (j == 0) { return Pi1; }
            if (j == 1) { return Pi2; }
            return Pi3;
        }

        /// <summary>
        /// Only values above 2 are wrapped, which isAdjacent relies on: with i = 2 the edge (i, i +
        /// 1) becomes (Pi3, Pi1).
        /// </summary>
        public int GetNum(int i)
        {
            if (i > 2) { i %= 3; }
            if (i == 0) { return Pi1; }
            if (i == 1) { return Pi2; }
            return Pi3;
        }


        /// <summary>
        /// Compares indices only, so two different indices holding the same coordinates are not
        /// reported as degenerate.
        /// </summary>
        public bool isLine
        {
            get
            {
                if (Pi1 == Pi2 && Pi2 == Pi3) { return true; }
                if (Pi1 == Pi2) { return true; }
                if (Pi1 == Pi3) { return true; }
                if (Pi2 == Pi3) { return true; }
                return false;
            }
        }


        /// <summary>
        /// Matches the same indices in the same cyclic order: (1,2,3) equals (2,3,1) but not the
        /// reversed (3,2,1).
        /// </summary>
        public bool equals_point(Face f)
        {
            if (Pi1 == f.Pi1 && Pi2 == f.Pi2 && Pi3 == f.Pi3) { return true; }
            if (Pi1 == f.Pi2 && Pi2 == f.Pi3 && Pi3 == f.Pi1) { return true; }
            if (Pi1 == f.Pi3 && Pi2 == f.Pi1 && Pi3 == f.Pi2) { return true; }
            return false;
        }

        /// <summary>
        /// Same rotation test as equals_point, but vertices are compared with FacePoint.equals, so
        /// faces from different lists can match.
        /// </summary>
        public bool equals(Face f)
        {
            var b1 = P1.equals(f.P1) && P2.equals(f.P2) && P3.equals(f.P3);
            var b2 = P1.equals(f.P2) && P2.equals(f.P3) && P3.equals(f.P1);
            var b3 = P1.equals(f.P3) && P2.equals(f.P1) && P3.equals(f.P2);
            if (b1 || b2 || b3) { return true; }
            return false;
        }

        /// <summary>
        /// Checks all 3×3 edge pairs and accepts a shared edge in either direction; sharing a
        /// single vertex returns false.
        /// </summary>
        public bool isAdjacent(Face f)
        {
            for (int i = 0; i < 3; i++)
            {
                for (int j = 0; j < 3; j++)
                {
                    if (f.GetNum(j) == GetNum(i) && f.GetNum(j + 1) == GetNum(i + 1)) { return true; }
                    if (f.GetNum(j) == GetNum(i + 1) && f.GetNum(j + 1) == GetNum(i)) { return true; }
                }
            }

            return false;
        }

        public Point3d CorePoint
        {
            // Centroid, dividing each coordinate by 3 before summing.
            get { return new Point3d(P1.X / 3 + P2.X / 3 + P3.X / 3, P1.Y / 3 + P2.Y / 3 + P3.Y / 3, P1.Z / 3 + P2.Z / 3 + P3.Z / 3); }
        }

        public Bound3d Bound
        {
            get { return new Bound3d(P1.Point, P2.Point, P3.Point); }
        }

        public Vector3d Normal
        {
            get
            {
                // The unit normal comes from u % v of the two edges leaving P1; TraceClassify3
                // depends on its sign, so swapping vertices changes results.
                var u = P2 - P1;
                var v = P3 - P1;
                return (u % v).Normal();
            }
        }

        /// <summary>
        /// Computes |u|·|v|·sin(θ)/2, with θ taken from the dot product of the unit edges;
        /// u=(1,0,0), v=(0,2,0) gives cos 0, θ=π/2, area 1.
        /// </summary>
        private double Area
        {
            get
            {
                var u = P2 - P1;
                var v = P3 - P1;
                var l1 = u.Length();
                var l2 = v.Length();
                var all = 0d;

                var uu = u.Normal();
                var vv = v.Normal();
                var cos = uu * vv;
                var tt = Math.Acos(cos);
                all = tt;

                return l1 * l2 * Math.Sin(all) / 2;
            }
        }

        /// <summary>
        /// Checks P1, P2, P3 in that order and takes the first INSIDE or OUTSIDE. Returns false
        /// with Status untouched when no vertex has either status.
        /// </summary>
        private bool SimpleClassify()
        {
            var s1 = P1.Status;
            var s2 = P2.Status;
            var s3 = P3.Status;
            if (s1 == PointStatus.INSIDE)
            {
                Status = FaceStatus.INSIDE;
                return true;
            }

            if (s1 == PointStatus.OUTSIDE)
            {
                Status = FaceStatus.OUTSIDE;
                return true;
            }

            if (s2 == PointStatus.INSIDE)
            {
                Status = FaceStatus.INSIDE;
                return true;
            }

            if (s2 == PointStatus.OUTSIDE)
            {
                Status = FaceStatus.OUTSIDE;
                return true;
            }

            if (s3 == PointStatus.INSIDE)
            {
                Status = FaceStatus.INSIDE;
                return true;
            }

            if (s3 == PointStatus.OUTSIDE)
            {
                Status = FaceStatus.OUTSIDE;
                return true;
            }

            return false;
        }

        /// <summary>
        /// Evaluates the plane equation n·x + d through P1. Because Normal is unit length this is
        /// the signed distance, positive on the side the normal points to.
        /// </summary>
        private double ComputeDistance(Point3d pt)
        {
            var v = Normal;
            var d = -(v.X * P1.X + v.Y * P1.Y + v.Z * P1.Z);
            return v.X * pt.X + v.Y * pt.Y + v.Z * pt.Z + d;
        }

        /// <summary>
        /// Points within TOL of the plane count as 0, so a vertex lying on the plane does not count
        /// toward either side.
        /// </summary>
        private int Direction(Point3d pt)
        {
            var d = ComputeDistance(pt);
            if (d > TOL)
            {
                return 1;
            }
            if (d < -TOL)
            {
                return -1;
            }
            return 0;
        }

        public bool Intersect(Face f, out Segment segment1, out Segment segment2)
        {
            segment1 = null;
            segment2 = null;
            // Cheap bounding-box rejection before any plane arithmetic.
            if (Bound.Intersect(f.Bound) == false)
            {
                return false;
            }

            // Signs of this face's vertices against f's plane; when all three agree the face lies
            // on one side, or all three are 0 for coplanar faces, and both cases return false.
            int a0 = f.Direction(P1.Point);
            int a1 = f.Direction(P2.Point);
            int a2 = f.Direction(P3.Point);

            if (a0 == a1 && a1 == a2)
            {
                return false;
            }

            // The same test from f's side, since either triangle may lie wholly beside the other's
            // plane.
            int b0 = Direction(f.P1.Point);
            int b1 = Direction(f.P2.Point);
            int b2 = Direction(f.P3.Point);

            if (b0 == b1 && b1 == b2)
            {
                return false;
            }

            // Both planes are passed as point-and-normal Line3d values, and each Segment gets the
            // shared line together with its own face and vertex signs.
            var line = new Line3d(new Line3d(P1.Point, Normal), new Line3d(f.P1.Point, f.Normal));
            var seg1 = new Segment(line, this, a0, a1, a2);
            var seg2 = new Segment(line, f, b0, b1, b2);

            // The out segments stay null on every false return and are set only when the two
            // clipped segments overlap.
            var rt = seg1.Intersect(seg2);
            if (rt == false)
            {
                return false;
            }

            segment1 = seg1;
            segment2 = seg2;
            return true;
        }

        /// <summary>
        /// Starts as OUTSIDE and casts a ray along +Z from the centroid; an odd count of distinct
        /// hits strictly below the centroid marks INSIDE. Every face is tested, and SAME can still
        /// be set.
        /// </summary>
        public void TraceClassify(Solid3d solid)
        {
            // Default result; the loop can only change it to SAME, and the parity test afterwards
            // decides INSIDE.
            Status = FaceStatus.OUTSIDE;
            var normal = Normal;
            var core = CorePoint;
            Line3d line = new Line3d(core, new Vector3d(0, 0, 1));
            var zs = new List<double>();
            for (int i = 0; i < solid.Faces.Count; i++)
            {
                var f = solid.Faces[i];
                var n = f.Normal;
                var cosp = Math.Abs(normal * n);

                // Faces nearly parallel to this one (|cos| > 0.999) that lie within TOL of the
                // centroid and contain it give SAME at once, which includes this face if it
                // belongs to solid.
                if (cosp > 0.999)
                {
                    var d = Math.Abs(normal * (f.P1.Point - core));
                    if (d < TOL)
                    {
                        if (f.HasPoint(core))
                        {
                            Status = FaceStatus.SAME;
                            return;
                        }
                    }
                }

                if (Status == FaceStatus.OUTSIDE)
                {
                    var inter = line.Intersection(n, f.P1.Point);
                    if (inter != null)
                    {
                        // Only hits below the centroid that fall inside f are kept, stored as
                        // positive depths.
                        if (inter.Value.Z < core.Z && f.HasPoint(inter.Value))
                        {
                            zs.Add(core.Z - inter.Value.Z);
                        }
                    }
                }

            }

            // Depths within TOL are merged: hits [1.0, 1.0, 3.0] give 2 distinct values, an even
            // count, so the face stays OUTSIDE.
            var dz = Overt.Distinct<double>(zs, (a1, a2) => { return Math.Abs(a1 - a2) < TOL; });
            if (dz.Count % 2 > 0)
            {
                Status = FaceStatus.INSIDE;
            }
        }

        public void TraceClassify2(Solid3d solid)
        {
            // Same scheme as TraceClassify, but the ray runs along +X and hits on the same face
            // are not merged before the count.
            Status = FaceStatus.OUTSIDE;
            var normal = Normal;
            var core = CorePoint;
            Line3d line = new Line3d(core, new Vector3d(1, 0, 0));
            var ds = new List<double>();
            for (int i = 0; i < solid.Faces.Count; i++)
            {
                var f = solid.Faces[i];
                var n = f.Normal;
                var cosp = Math.Abs(normal * n);
                if (cosp > 0.999)
                {
                    var d = Math.Abs(normal * (f.P1.Point - core));
                    if (d < TOL)
                    {
                        if (f.HasPoint(core))
                        {
                            Status = FaceStatus.SAME;
                            return;
                        }
                    }
                }

                var inter = line.Intersection(n, f.P1.Point);
                if (inter != null)
                {
                    // Only hits ahead of the centroid along +X that lie inside f count.
                    if (inter.Value.X > core.X && f.HasPoint(inter.Value))
                    {
                        ds.Add(inter.Value.X - core.X);
                    }
                }
            }

            if (ds.Count > 0)
            {
                // Hits closer than TOL are merged, so a ray through a shared edge is counted
                // once.
                var dd = Overt.Distinct<double>(ds, (a1, a2) => { return Math.Abs(a1 - a2) < TOL; });
                // For example, distances [2.0, 2.0] from a ray through a shared edge merge to one,
                // an odd count, so the face is INSIDE.
                if (dd.Count % 2 > 0)
                {
                    Status = FaceStatus.INSIDE;
                }
            }

        }

        /// <summary>
        /// Casts a ray along this face's own normal and classifies the face by the nearest hit face
        /// and whether its normal points the same way.
        /// </summary>
        public void TraceClassify3(Solid3d solid)
        {
            var core = CorePoint;
            var line = new Line3d(core, Normal);

            Face minimum = null;
            // Acts as the search limit: hits farther than this are never selected.
            double mindistance = 99999.9f;

            for (int i = 0; i < solid.Faces.Count; i++)
            {
                var f = solid.Faces[i];
                var n = f.Normal;
                var p = line.Intersection(n, f.P1.Point);
                if (p != null)
                {
                    var cosp = Math.Abs(n * line.Vector);
                    // Skips faces whose plane is nearly parallel to the ray, where the hit point
                    // is unstable.
                    if (cosp < TOL) { continue; }

                    var d = line.Distance(p.Value);
                    // A containing face at distance zero ends the search immediately; if this face
                    // is itself in solid.Faces it is found here, and the result is SAME.
                    if (Math.Abs(d) <= TOL)
                    {
                        if (f.HasPoint(p.Value) == false)
                        {
                            continue;
                        }

                        minimum = f;
                        mindistance = 0;
                        break;
                    }

                    // Hits with d ≤ -TOL are ignored; among the rest, the closest hit that lies
                    // inside its face is kept.
                    if (d > TOL && d < mindistance)
                    {
                        if (f.HasPoint(p.Value))
                        {
                            minimum = f;
                            mindistance = d;
                        }
                    }
                }
            }

            // No face hit: the face is OUTSIDE.
            if (minimum == null)
            {
                Status = FaceStatus.OUTSIDE;
                return;
            }

            // If |cosval| ≤ TOL none of the branches below runs, and Status keeps its previous
            // value.
            var cosval = minimum.Normal * line.Vector;
            if (Math.Abs(mindistance) < TOL)
            {
                if (cosval > TOL)
                {
                    Status = FaceStatus.SAME;
                    return;
                }
                if (cosval < -TOL)
                {
                    Status = FaceStatus.OPPOSITE;
                    return;
                }
            }
            else
            {
                if (cosval > TOL)
                {
                    Status = FaceStatus.INSIDE;
                    return;
                }

                if (cosval < -TOL)
                {
                    Status = FaceStatus.OUTSIDE;
                    return;
                }
            }
        }

        public bool HasPoint(Point3d point)
        {
            return PointinTriangle(point);
        }

        /// <summary>
        /// Solves for barycentric weights with dot products: alpha along P3-P1 and beta along
        /// P2-P1. Distance from the plane is not checked. For P1=(0,0,0), P2=(1,0,0), P3=(0,1,0)
        /// and pt=(0.25,0.25,0): c0=1, c1=0, c2=0.25, c3=1, c4=0.25, so alpha=beta=0.25, the sum is
        /// 0.5, and the result is true.
        /// </summary>
        private bool PointinTriangle(Point3d pt)
        {
            var a = P3.Point - P1.Point;
            var b = P2.Point - P1.Point;
            var v = pt - P1.Point;
            var c0 = a * a;
            var c1 = a * b;
            var c2 = a * v;
            var c3 = b * b;
            var c4 = b * v;
            var demo = 1.0f / (c0 * c3 - c1 * c1);
            var alpha = (c3 * c2 - c1 * c4) * demo;
            if (alpha < -TOL || alpha > (1 + TOL)) { return false; }
            var beta = (c0 * c4 - c1 * c2) * demo;
            if (beta < -TOL || beta > (1 + TOL)) { return false; }
            return (alpha + beta) <= (1 + TOL);
        }

        private enum LineStatus { UP, DOWN, ON, NONE }; 
        /// <summary>
        /// Public and static, so changing it alters every tolerance test on every face.
        /// </summary>
        public static double TOL = 0.0000000001;
        /// <summary>
        /// In the YZ plane, compares the line's Z at point.Y with point.Z. For (y0,z0)-(y2,z2) and
        /// point (y1,z0.5): k=1, b=0, z=1, giving UP. Returns NONE when the segment spans no Y
        /// range or point.Y lies outside it.
        /// </summary>
        private LineStatus linePositionInX(Point3d point, Point3d pointLine1, Point3d pointLine2)
        {
            if (Math.Abs(pointLine1.Y - pointLine2.Y) > TOL)
            {
                if (((point.Y >= pointLine1.Y) && (point.Y <= pointLine2.Y)) || ((point.Y <= pointLine1.Y) && (point.Y >= pointLine2.Y)))
                {
                    double k = (pointLine2.Z - pointLine1.Z) / (pointLine2.Y - pointLine1.Y);
                    double b = pointLine1.Z - k * pointLine1.Y;
                    double z = k * point.Y + b;
                    if (z > point.Z + TOL) { return LineStatus.UP; }
                    if (z < point.Z - TOL) { return LineStatus.DOWN; }
                    return LineStatus.ON;
                }
            }





            return LineStatus.NONE;
        }

        /// <summary>
        /// Same test in the XZ plane, using X as the parameter.
        /// </summary>
        private LineStatus linePositionInY(Point3d point, Point3d pointLine1, Point3d pointLine2)
        {
            if (Math.Abs(pointLine1.X - pointLine2.X) > TOL)
            {
                if (((point.X >= pointLine1.X) && (point.X <= pointLine2.X)) || ((point.X <= pointLine1.X) && (point.X >= pointLine2.X)))
                {
                    double k = (pointLine2.Z - pointLine1.Z) / (pointLine2.X - pointLine1.X);
                    double b = pointLine1.Z - k * pointLine1.X;
                    double z = k * point.X + b;
                    if (z > point.Z + TOL) { return LineStatus.UP; }
                    if (z < point.Z - TOL) { return LineStatus.DOWN; }
                    return LineStatus.ON;
                }
            }
            return LineStatus.NONE;
        }

        /// <summary>
        /// Same test in the XY plane, comparing the line's Y at pt.X with pt.Y.
        /// </summary>
        private LineStatus linePositionInZ(Point3d pt, Point3d sp, Point3d ep)
        {
            if (Math.Abs(sp.X - ep.X) > TOL)
            {
                if (((pt.X >= sp.X) && (pt.X <= ep.X)) || ((pt.X <= sp.X) && (pt.X >= ep.X)))
                {
                    double k = (ep.Y - sp.Y) / (ep.X - sp.X);
                    double b = sp.Y - k * sp.X;
                    double y = k * pt.X + b;
                    if (y > pt.Y + TOL) { return LineStatus.UP; }
                    if (y < pt.Y - TOL) { return LineStatus.DOWN; }
                    return LineStatus.ON;
                }
            }
            return LineStatus.NONE;
        }

        /// <summary>
        /// Variant of linePositionInZ that widens the X range by wc and uses wc instead of TOL for
        /// the ON band.
        /// </summary>
        private LineStatus linePositionInZ_2(Point3d pt, Point3d p1, Point3d p2, double wc)
        {
            if (Math.Abs(p1.X - p2.X) > TOL)
            {
                if (((pt.X > p1.X - wc) && (pt.X < p2.X + wc)) || ((pt.X < p1.X + wc) && (pt.X > p2.X - wc)))
                {
                    double k = (p2.Y - p1.Y) / (p2.X - p1.X);
                    double b = p1.Y - k * p1.X;
                    double y = k * pt.X + b;
                    if (y > pt.Y + wc) { return LineStatus.UP; }
                    if (y < pt.Y - wc) { return LineStatus.DOWN; }
                    return LineStatus.ON;
                }
            }
            return LineStatus.NONE;
        }

        /// <summary>
        /// Pre-rejects with the face's X/Y bounds widened by wc; Z is not checked here, and the
        /// final triangle test still uses TOL rather than wc.
        /// </summary>
        public bool isOnPoint(Point3d pt, double wc)
        {
            var bound = Bound;
            if (pt.X < bound.X1 - wc) { return false; }
            if (pt.X > bound.X2 + wc) { return false; }
            if (pt.Y < bound.Y1 - wc) { return false; }
            if (pt.Y > bound.Y2 + wc) { return false; }

            return PointinTriangle(pt);
        }
    }
}
