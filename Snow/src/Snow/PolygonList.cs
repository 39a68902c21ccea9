using System.Collections.Generic;
using System.Linq;

using Grand;

namespace Snow
{
    /// <summary>
    /// Represents a list of polygons.
    /// </summary>
    public class PolygonList : List<Polygon>
    {
        #region Methods

        /// <summary>
        /// Returns an area of the polygon list.
        /// </summary>
        /// <returns>Area.</returns>
        public double Area()
        {
            // An empty list has area zero; otherwise this is the plain sum of each polygon's area,
            // so overlapping polygons are counted again for each overlap.
            if (this.Count == 0)
            {
                return 0;
            }
            else
            {
                double area = 0;

                foreach (Polygon polygon in this)
                {
                    area += polygon.Area();
                }

                return area;
            }
        }

        /// <summary>
        /// Returns a bound of the polygon list.
        /// </summary>
        public Bound2d Bound
        {
            get
            {
                // An empty list returns a default Bound2d rather than a box built from points.
                if (this.Count == 0)
                {
                    return new Bound2d();
                }
                else
                {
                    // The first bound is taken as the starting box and the rest are merged into
                    // it.
                    Bound2d bound = this[0].Bound;

                    for (int i = 1; i < this.Count; i++)
                    {
                        Bound2d b = this[i].Bound;
                        bound.Merge(b);
                    }

                    return bound;
                }
            }
        }

        /// <summary>
        /// Cоunts up all points.
        /// </summary>
        public int AllCount
        {
            get
            {
                int count = 0;

                for (int i = 0; i < this.Count; i++)
                {
                    // This sums the points in every polygon, for example polygons of 4 and 3
                    // points give 7.
                    count += this[i].Count;
                }

                return count;
            }
        }

        /// <summary>
        /// Representing in a string.
        /// </summary>
        public override string ToString()
        {
            string str = "Snow.PolygonList";

            if (this.Count == 0)
            {
                return str;
            }
            else
            {
                // Count and area are written only for a non-empty list, followed by one line per
                // polygon with its index.
                str += " count = " + this.Count;
                str += " area = " + this.Area();

                for (int i = 0; i < this.Count; i++)
                {
                    str += "\r\n" + "polygon" + " index = " + i + " : ";
                    str += this[i].ToString();
                }

                return str;
            }
        }

        #endregion

        #region Operators

        /// <summary>
        /// Union of polygon lists.
        /// </summary>
        /// <param name="a">First polygon list.</param>
        /// <param name="b">Second polygon list.</param>
        public static PolygonList operator +(PolygonList a, PolygonList b)
        {
            // The operators pass the function number to Let: 1 is union, 2 difference, 0
            // intersection and 3 exclusive-or, which is why the | operator uses 3 here.
            return a.Let(1, b);
        }

        /// <summary>
        /// Union of polygon list and polygon.
        /// </summary>
        /// <param name="a">Polygon list.</param>
        /// <param name="b">Polygon.</param>
        public static PolygonList operator +(PolygonList a, Polygon b)
        {
            return a.Let(1, b);
        }

        /// <summary>
        /// Difference of polygon lists.
        /// </summary>
        /// <param name="a">First polygon list.</param>
        /// <param name="b">Second polygon list.</param>
        public static PolygonList operator -(PolygonList a, PolygonList b)
        {
            return a.Let(2, b);
        }

        /// <summary>
        /// Difference of polygon list and polygon.
        /// </summary>
        /// <param name="a">Polygon list.</param>
        /// <param name="b">Polygon.</param>
        public static PolygonList operator -(PolygonList a, Polygon b)
        {
            return a.Let(2, b);
        }

        /// <summary>
        /// Intersection of polygon lists.
        /// </summary>
        /// <param name="a">First polygon list.</param>
        /// <param name="b">Second polygon list.</param>
        public static PolygonList operator &(PolygonList a, PolygonList b)
        {
            return a.Let(0, b);
        }

        /// <summary>
        /// Intersection of polygon list and polygon.
        /// </summary>
        /// <param name="a">Polygon list.</param>
        /// <param name="b">Polygon.</param>
        public static PolygonList operator &(PolygonList a, Polygon b)
        {
            return a.Let(0, b);
        }

        /// <summary>
        /// Exclusive or of polygon lists.
        /// </summary>
        /// <param name="a">First polygon list.</param>
        /// <param name="b">Second polygon list.</param>
        public static PolygonList operator |(PolygonList a, PolygonList b)
        {
            return a.Let(3, b);
        }

        /// <summary>
        /// Exclusive or of polygon list and polygon.
        /// </summary>
        /// <param name="a">Polygon list.</param>
        /// <param name="b">Polygon.</param>
        public static PolygonList operator |(PolygonList a, Polygon b)
        {
            return a.Let(3, b);
        }

        #endregion

        #region Intersections

        /// <summary>
        /// Returns the polygon list corrected by boundaries.
        /// </summary>
        public PolygonList Correction()
        {
            // An empty list gives null, and so does a list whose polygons all correct to nothing,
            // so null means no outlines remain after correction.
            if (this.Count == 0)
            {
                return null;
            }

            PolygonList list = new PolygonList();

            for (int i = 0; i < this.Count; i++)
            {
                // One polygon can correct into several, so their results are all appended in the
                // original order.
                PolygonList cl = this[i].Correction();
                list.AddRange(cl);
            }

            if (list.Count == 0)
            {
                return null;
            }
            else
            {
                return list;
            }
        }

        /// <summary>
        /// Returns a boolean operation.
        /// </summary>
        /// <param name="function">Function of operation: 0 - intersection, 1 - unification, 2 - difference, 3 - xor.</param>
        /// <param name="list">Second polygon list.</param>
        private PolygonList Let(int function, PolygonList list)
        {
            // An empty operand gives null, not an empty list, for every operation, so even a union
            // with an empty list returns null and callers must check for it.
            if (this.Count == 0 || list.Count == 0)
            {
                return null;
            }

            List<List<Point2d>> cs = this.Select(a => (List<Point2d>)a).ToList();
            List<List<Point2d>> ls = list.Select(a => (List<Point2d>)a).ToList();

            // The operands go in as two groups, this list first and the argument second, so the
            // operation is applied as this list against the argument; for difference that means
            // the argument is cut out of this list.
            PolygonClipper bs = new PolygonClipper(0);
            bs.AddPaths(cs, true);
            bs.AddPaths(ls, false);

            List<List<Point2d>> points = new List<List<Point2d>>();
            // The function number is cast straight to ClipType, so 0 to 3 must keep matching
            // intersection, union, difference and xor in that order; the operators above depend on
            // that order. NonZero fill for both groups means overlapping or same-direction
            // outlines inside one list count as filled together.
            bs.Execute((ClipType)function, points, PolyFillType.NonZero, PolyFillType.NonZero);

            // When the operation leaves nothing, the result is null rather than an empty list,
            // matching the empty-input case.
            if (points.Count == 0)
            {
                return null;
            }

            PolygonList result = new PolygonList();
            for (int i = 0; i < points.Count; i++)
            {
                result.Add(new Polygon(points[i]));
            }

            return result;
        }

        /// <summary>
        /// Returns a boolean operation.
        /// </summary>
        /// <param name="function">Function of operation: 0 - intersection, 1 - unification, 2 - difference, 3 - xor.</param>
        /// <param name="polygon">Polygon.</param>
        private PolygonList Let(int function, Polygon polygon)
        {
            // Only this list is checked for being empty; the single polygon goes to the clipper as
            // it is.
            if (this.Count == 0)
            {
                return null;
            }

            List<List<Point2d>> cs = this.Select(a => (List<Point2d>)a).ToList();

            List<List<Point2d>> ls = new List<List<Point2d>>();
            // The polygon is added as a point list, the same conversion the list overload uses for
            // each of its members.
            ls.Add(polygon);

            PolygonClipper bs = new PolygonClipper(0);
            bs.AddPaths(cs, true);
            bs.AddPaths(ls, false);

            List<List<Point2d>> points = new List<List<Point2d>>();
            bs.Execute((ClipType)function, points, PolyFillType.NonZero, PolyFillType.NonZero);

            if (points.Count == 0)
            {
                return null;
            }

            PolygonList result = new PolygonList();
            for (int i = 0; i < points.Count; i++)
            {
                result.Add(new Polygon(points[i]));
            }

            return result;
        }

        #endregion
    }
}
