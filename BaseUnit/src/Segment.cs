using System;
using System.Collections.Generic;
using System.Linq;
using Grand;

namespace BaseUnit
{
    /// <summary>
    /// 立体公共点: a vertex of a Solid3d with its position relative to the other solid
    /// </summary>
    public class FacePoint
    {
        public Point3d Point;
        public PointStatus Status;

        public FacePoint(Point3d pt, PointStatus status)
        {
            Point = pt;
            Status = status;
        }

        public double X { get { return Point.X; } }
        public double Y { get { return Point.Y; } }
        public double Z { get { return Point.Z; } }

        /// <summary>
        /// 位置相同 within Solid3d.TOL on each axis
        /// </summary>
        public bool equals(FacePoint p)
        {
            return Math.Abs(X - p.X) < Solid3d.TOL && Math.Abs(Y - p.Y) < Solid3d.TOL && Math.Abs(Z - p.Z) < Solid3d.TOL;
        }

        public static Vector3d operator -(FacePoint p1, FacePoint p2)
        {
            return p1.Point - p2.Point;
        }
    }

    /// <summary>
    /// 立体公共点列表: a point already in the list (within tolerance) is not added again
    /// </summary>
    public class FacePointList : List<FacePoint>
    {
        public FacePointList()
        {
        }

        /// <summary>
        /// 复制 (each point copied)
        /// </summary>
        public FacePointList(FacePointList ps)
        {
            foreach (FacePoint p in ps) { base.Add(new FacePoint(p.Point, p.Status)); }
        }

        public int Add(Point3d pt)
        {
            return Add(pt, PointStatus.UNKNOWN);
        }

        /// <summary>
        /// Index of the point; an existing equal point takes the new status.
        /// </summary>
        public int Add(Point3d pt, PointStatus status)
        {
            FacePoint p = new FacePoint(pt, status);
            for (int i = 0; i < Count; i++)
            {
                if (this[i].equals(p))
                {
                    this[i].Status = status;
                    return i;
                }
            }
            base.Add(p);
            return Count - 1;
        }

        public Bound3d Bound()
        {
            return new Bound3d(this.Select(p => p.Point).ToList());
        }
    }

    /// <summary>
    /// 交线段: the part of the intersection line of two face planes that lies on one face, with
    /// what its ends and middle touch (vertex, edge or face)
    /// </summary>
    public class Segment
    {
        Line3d line;
        int index;

        public FacePoint StartPoint;
        public FacePoint EndPoint;
        public double StartDist;
        public double EndDist;
        public Point3d StartPos;
        public Point3d EndPos;
        public SegmentStatus StartType;
        public SegmentStatus EndType;
        public SegmentStatus MiddleType;

        /// <summary>
        /// a0..a2: the side of the other face's plane each vertex lies on (1, -1 or 0)
        /// </summary>
        public Segment(Line3d line, Face face, int a0, int a1, int a2)
        {
            this.line = line;
            index = 0;
            // A vertex on the plane is an end; it is both ends when the other two lie on one side.
            if (a0 == 0) { SetVertex(face.P1); if (a1 == a2) SetVertex(face.P1); }
            if (a1 == 0) { SetVertex(face.P2); if (a0 == a2) SetVertex(face.P2); }
            if (a2 == 0) { SetVertex(face.P3); if (a0 == a1) SetVertex(face.P3); }
            // Otherwise the edges whose vertices lie on opposite sides are cut.
            if (index != 2)
            {
                if (a0 * a1 == -1) SetEdge(face.P1, face.P2);
                if (a1 * a2 == -1) SetEdge(face.P2, face.P3);
                if (a2 * a0 == -1) SetEdge(face.P3, face.P1);
            }
        }

        /// <summary>
        /// 已定端数
        /// </summary>
        public int GetStrong()
        {
            return index;
        }

        /// <summary>
        /// 两段在交线上重叠
        /// </summary>
        public bool Intersect(Segment s)
        {
            return !(EndDist < s.StartDist + Solid3d.TOL || s.EndDist < StartDist + Solid3d.TOL);
        }

        double Dist(Point3d pt)
        {
            Vector3d v = pt - line.Point;
            double d = v.Length();
            return v * line.Vector < 0 ? -d : d;
        }

        void SetVertex(FacePoint p)
        {
            if (index == 0)
            {
                StartPoint = p;
                StartType = SegmentStatus.VERTEX;
                StartPos = p.Point;
                StartDist = Dist(p.Point);
                index++;
            }
            else if (index == 1)
            {
                EndPoint = p;
                EndType = SegmentStatus.VERTEX;
                EndPos = p.Point;
                EndDist = Dist(p.Point);
                index++;
                if (StartPoint.equals(EndPoint)) MiddleType = SegmentStatus.VERTEX;
                else if (StartType == SegmentStatus.VERTEX) MiddleType = SegmentStatus.EDGE;
                if (StartDist > EndDist) Swap();
            }
        }

        void SetEdge(FacePoint p1, FacePoint p2)
        {
            Point3d pt = line.Intersection(new Line3d(p2.Point - p1.Point, p1.Point));
            if (index == 0)
            {
                StartPoint = p1;
                StartType = SegmentStatus.EDGE;
                StartPos = pt;
                StartDist = Dist(pt);
                MiddleType = SegmentStatus.FACE;
                index++;
            }
            else if (index == 1)
            {
                EndPoint = p1;
                EndType = SegmentStatus.EDGE;
                EndPos = pt;
                EndDist = Dist(pt);
                MiddleType = SegmentStatus.FACE;
                index++;
                if (StartDist > EndDist) Swap();
            }
        }

        void Swap()
        {
            double d = StartDist; StartDist = EndDist; EndDist = d;
            SegmentStatus t = StartType; StartType = EndType; EndType = t;
            FacePoint p = StartPoint; StartPoint = EndPoint; EndPoint = p;
            Point3d q = StartPos; StartPos = EndPos; EndPos = q;
        }
    }
}
