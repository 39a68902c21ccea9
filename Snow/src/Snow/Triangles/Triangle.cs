/*
 * Represents a triangle over shared Vertex2 objects with a stored normal, and tests it against
 * another triangle for intersection. TryIntersect first compares bounds. It then uses Side, built
 * on SignedDistance and the stored normal, to place each triangle's vertices against the other's
 * plane. Only when both triangles straddle each other's plane does it build a TriangleCut for each
 * along a line uv, keeping them if they overlap. Equality accepts the same vertices in any cyclic
 * rotation.
 */
using System;
using System.Linq;

namespace Snow.Triangles
{
	using Snow.Vertices;
    using Snow.VertexCollections;

	class Triangle
	{
		Vertex2[] vertices;
        private Grand.Vector3d normal;

        public Triangle(Vertex2 first, Vertex2 second, Vertex2 third)
        {
            // The normal comes from edges ab and ac leaving vertex 0 and is normalized once here;
            // it is not recomputed if the shared vertices are later transformed.
            vertices = new[] { first, second, third };
            Grand.Vector3d ab = vertices[1].Point() - vertices[0].Point();
            Grand.Vector3d ac = vertices[2].Point() - vertices[0].Point();
            normal = (ab % ac).Normal();
        }

        /// <summary>
        /// Takes the given normal as is, without normalizing it or checking it against the
        /// vertices.
        /// </summary>
        internal Triangle(Vertex2 first, Vertex2 second, Vertex2 third, Grand.Vector3d nor)
        {
            vertices = new[] { first, second, third };
            normal = nor;
        }

        public Vertex2 this[int index]
        {
            get
            {
                // Wraps any integer into 0..2, so -1 gives 2 and 4 gives 1; callers can step
                // around the triangle without bounds checks.
                while (index < 0)
                {
                    index += 3;
                }
                while (index > 2)
                {
                    index -= 3;
                }
                return vertices[index];
            }
        }

        public override bool Equals(object obj)
        {
            bool ret = false;

            if (obj is Triangle)
            {
                Triangle x = obj as Triangle;
                // The branches below accept the same vertex order or either cyclic shift; the
                // reversed order (opposite winding) does not match. Vertex2.Equals is used, which
                // for Vertex2 arguments falls back to the base comparison.
                if (vertices == null || x.vertices == null)
                {
                    ret = false;
                }
                else if (this[0].Equals(x[0]) &&
                    this[1].Equals(x[1]) &&
                    this[2].Equals(x[2]))
                {
                    ret = true;
                }
                else if (this[0].Equals(x[1]) &&
                    this[1].Equals(x[2]) &&
                    this[2].Equals(x[0]))
                {
                    ret = true;
                }
                else if (this[0].Equals(x[2]) &&
                    this[1].Equals(x[0]) &&
                    this[2].Equals(x[1]))
                {
                    ret = true;
                }
            }

            return ret;
        }

        public override int GetHashCode()
        {
            // A constant value keeps hashing consistent with Equals, under which rotated triangles
            // compare equal.
            return (0);
        }

        public Grand.Bound3d Bounds()
        {
            Grand.Bound3d ret;

            if (vertices == null)
            {
                ret = Grand.Bound3d.Infinity;
            }
            else
            {
                ret = new Grand.Bound3d(vertices[0].Point(),
                    vertices[1].Point(),
                    vertices[2].Point());
            }

            return ret;
        }

        public Grand.Vector3d Normal2()
        {
            return normal;
        }

        double SignedDistance(Grand.Point3d point)
        {
            Grand.Vector3d nor = Normal2();
            // Multiplies the stored normal with the offset from vertex 0 using the * operator;
            // positive results lie on the normal's side.
            return nor * (point - vertices[0].Point());
        }

        int Side(Grand.Point3d point)
        {
            double d = SignedDistance(point);

            // Distances within 1e-10 count as on the plane: d = 2e-10 gives 1, and d = 5e-11 gives
            // 0.
            const double epsilon = 1e-10;

            if (d > epsilon)
            {
                return 1;
            }
            else if (d < -epsilon)
            {
                return -1;
            }

            return 0;
        }
        internal bool TryIntersect(Triangle other, out Snow.Cutting.TriangleCut cut, out Snow.Cutting.TriangleCut otherCut)
        {
            cut = null;
            otherCut = null;

            // Cheap rejection before any plane tests; both out values stay null on every false
            // return.
            if (!Bounds().Intersect(other.Bounds()))
            {
                return false;
            }

            int[] sides = new[]{
                other.Side(this[0].Point()),
                other.Side(this[1].Point()),
                other.Side(this[2].Point())};

            // All three vertices on one side, or all on the plane, means this triangle does not
            // cross the other's plane: sides {1, 1, 1} and {0, 0, 0} both return here, while {1,
            // 0, -1} continues.
            if ((sides[0] == sides[1]) && (sides[1] == sides[2]))
            {
                return false;
            }

            int[] sides2 = new[]{
                Side(other[0].Point()),
                Side(other[1].Point()),
                Side(other[2].Point())};

            if ((sides2[0] == sides2[1]) && (sides2[1] == sides2[2]))
            {
                return false;
            }

            // uv is built from two Line3d values, each made from one triangle's vertex 0 and
            // normal. Both cuts are taken along it, each with its own side array.
            Grand.Line3d uv = new Grand.Line3d(new Grand.Line3d(this[0].Point(), Normal2()),
                new Grand.Line3d(other[0].Point(), other.Normal2()));

            Snow.Cutting.TriangleCut he0 =
                new Snow.Cutting.TriangleCut(uv, this, sides);
            Snow.Cutting.TriangleCut he1 =
                new Snow.Cutting.TriangleCut(uv, other, sides2);

            // The cuts are assigned to the out parameters only when they overlap.
            if (!he0.Overlaps(he1))
            {
                return false;
            }

            cut = he0;
            otherCut = he1;

            return true;
        }

        public Grand.Point3d Centroid()
        {
            // Each coordinate is divided by 3 before summing, which gives the mean of the three
            // vertices.
            Grand.Point3d ret =
                new Grand.Point3d(
                    vertices[0].X() / 3 +
                    vertices[1].X() / 3 +
                    vertices[2].X() / 3,
                    vertices[0].Y() / 3 +
                    vertices[1].Y() / 3 +
                    vertices[2].Y() / 3,
                    vertices[0].Z() / 3 +
                    vertices[1].Z() / 3 +
                    vertices[2].Z() / 3);
            return ret;
        }
	}
}
