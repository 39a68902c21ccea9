/*
 * Finds where a line cuts a triangle from each vertex's value in sides (0 on the line, 1 or -1 off
 * it) and stores the cut as two ends ordered by distance along the line. The constructor adds
 * vertices lying on the line first, then crossings of edges whose ends have opposite signs if two
 * ends are not yet found. AddVertex and AddEdgeCrossing fill the first slot, then the second, and
 * ignore any further call. Overlaps and ClassifyCase read the finished ends.
 */
using System.Runtime.CompilerServices;
using Grand;

using Snow.Triangles;
using Snow.Vertices;

namespace Snow.Cutting
{
	// 仅当前程序集内部可见
    internal class TriangleCut
    {
        public Line3d Line;

        // 拆分点
        public Point3d FirstPoint;

        public Point3d SecondPoint;

        // 由 Line 测得的距离（交换后为较小值）
        public double FirstDistance;

        // 由 Line 测得的距离（交换后为较大值）
        public double SecondDistance;

        // 拆分点的来源：顶点或边
        public IntersectionKind FirstKind;

        /// <summary>
        /// Edge when both ends are vertices, Interior once any end is an edge crossing; SwapEnds
        /// leaves it unchanged.
        /// </summary>
        public IntersectionKind ResultKind;
        public IntersectionKind SecondKind;

		// 拆分点对应的三角形顶点
        public Vertex2 FirstSource;
        public Vertex2 SecondSource;

		/// <summary>
		/// Number of filled ends, from 0 to 2.
		/// </summary>
		private int pointCount;

		// tolerance for the overlap test
		public static double Tolerance;

		// How many of the two ends were found.
		public int Count()
		{
			return pointCount;
		}


		[MethodImpl(MethodImplOptions.NoInlining)]
		public TriangleCut(Line3d line, Triangle triangle, int[] sides)
		{
			this.Line = line;
			this.pointCount = 0;
			if (sides[0] == 0)
			{
				this.AddVertex(triangle[0]);
				// A vertex on the line whose other two vertices have equal sides values only
				// touches the triangle, so it becomes both ends and ClassifyCase returns 0.
				if (sides[1] == sides[2])
				{
					this.AddVertex(triangle[0]);
				}
			}
			if (sides[1] == 0)
			{
				this.AddVertex(triangle[1]);
				if (sides[0] == sides[2])
				{
					this.AddVertex(triangle[1]);
				}
			}
			if (sides[2] == 0)
			{
				this.AddVertex(triangle[2]);
				if (sides[0] == sides[1])
				{
					this.AddVertex(triangle[2]);
				}
			}
			// For example, sides (0,1,-1) gives vertex 0 plus the crossing on edge 1–2.
			if (this.pointCount != 2)
			{
				if ((sides[0] == 1 && sides[1] == -1) || (sides[0] == -1 && sides[1] == 1))
				{
					this.AddEdgeCrossing(triangle[0], triangle[1]);
				}
				if ((sides[1] == 1 && sides[2] == -1) || (sides[1] == -1 && sides[2] == 1))
				{
					this.AddEdgeCrossing(triangle[1], triangle[2]);
				}
				if ((sides[2] == 1 && sides[0] == -1) || (sides[2] == -1 && sides[0] == 1))
				{
					this.AddEdgeCrossing(triangle[2], triangle[0]);
				}
			}
		}


		[MethodImpl(MethodImplOptions.NoInlining)]
		public bool Overlaps(TriangleCut other)
		{
			// Ends form distance intervals along Line; intervals that only touch or overlap by
			// less than Tolerance do not count, e.g. [0,1] and [1,2] give false.
			if (this.SecondDistance < other.FirstDistance + Tolerance || other.SecondDistance < this.FirstDistance + Tolerance)
			{
				return false;
			}
			return true;
		}


		[MethodImpl(MethodImplOptions.NoInlining)]
		public int ClassifyCase()
		{
			// 0 when both ends are the same vertex, 1 for two different vertices, 2 when any end
			// is an edge crossing.
			if (this.FirstKind == IntersectionKind.Vertex && this.SecondKind == IntersectionKind.Vertex)
			{
				if (this.FirstSource == this.SecondSource)
				{
					return 0;
				}
				return 1;
			}
			else
			{
				return 2;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private bool AddVertex(Vertex2 vertex)
		{
			if (this.pointCount == 0)
			{
				this.FirstSource = vertex;
				this.FirstKind = IntersectionKind.Vertex;
				this.FirstDistance = this.Line.Distance(vertex.Point());
				this.FirstPoint = this.FirstSource.Point();
				this.pointCount++;
				return true;
			}
			if (this.pointCount == 1)
			{
				this.SecondSource = vertex;
				this.SecondKind = IntersectionKind.Vertex;
				this.SecondDistance = this.Line.Distance(vertex.Point());
				this.SecondPoint = this.SecondSource.Point();
				this.pointCount++;
				this.ResultKind = ((this.FirstKind == IntersectionKind.Vertex) ? IntersectionKind.Edge : IntersectionKind.Interior);
				// Keeps FirstDistance no greater than SecondDistance, which Overlaps relies on.
				if (this.FirstDistance > this.SecondDistance)
				{
					this.SwapEnds();
				}
				return true;
			}
			return false;
		}
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		private bool AddEdgeCrossing(Vertex2 start, Vertex2 end)
		{
			// The edge runs from start along end minus start; start is recorded as the source.
			Line3d l = new Line3d(start.Point(), end.Point() - start.Point());
			if (this.pointCount == 0)
			{
				this.FirstSource = start;
				this.FirstKind = IntersectionKind.Edge;
				this.FirstPoint = this.Line.Intersection(l);
				this.FirstDistance = this.Line.Distance(this.FirstPoint);
				this.ResultKind = IntersectionKind.Interior;
				this.pointCount++;
				return true;
			}
			if (this.pointCount == 1)
			{
				this.SecondSource = start;
				this.SecondKind = IntersectionKind.Edge;
				this.SecondPoint = this.Line.Intersection(l);
				this.SecondDistance = this.Line.Distance(this.SecondPoint);
				this.ResultKind = IntersectionKind.Interior;
				this.pointCount++;
				if (this.FirstDistance > this.SecondDistance)
				{
					this.SwapEnds();
				}
				return true;
			}
			return false;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void SwapEnds()
		{
			double firstDistance = this.FirstDistance;
			this.FirstDistance = this.SecondDistance;
			this.SecondDistance = firstDistance;
			IntersectionKind firstKind = this.FirstKind;
			this.FirstKind = this.SecondKind;
			this.SecondKind = firstKind;
			Vertex2 firstSource = this.FirstSource;
			this.FirstSource = this.SecondSource;
			this.SecondSource = firstSource;
			Point3d firstPoint = this.FirstPoint;
			this.FirstPoint = this.SecondPoint;
			this.SecondPoint = firstPoint;
		}

		/// <summary>
		/// Tolerance is a public static, so a change affects Overlaps for every instance.
		/// </summary>
		static TriangleCut()
		{
			Tolerance = 1.000000013351432E-10;
		}
	}
}
