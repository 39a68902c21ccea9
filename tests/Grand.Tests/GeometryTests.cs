/*
 * Tests of the 2D and 3D geometry types: rounding, line, circle and arc intersections, arcs from a
 * bulge, bounding boxes, polygon cleanup and point location, polygon set union and difference, and
 * matrix products. The Near helpers compare coordinates to six decimal places, so results of
 * floating arithmetic pass within rounding.
 */
using System;
using Grand;
using Xunit;

namespace Grand.Tests
{
    public class GeometryTests
    {
        static void Near(double x, double y, Point2d p)
        {
            Assert.Equal(x, p.X, 6);
            Assert.Equal(y, p.Y, 6);
        }

        static void Near(double x, double y, double z, Point3d p)
        {
            Assert.Equal(x, p.X, 6);
            Assert.Equal(y, p.Y, 6);
            Assert.Equal(z, p.Z, 6);
        }

        [Fact]
        public void LengthRoundsToTheNearestStep()
        {
            // Round goes to the nearest multiple of the step: 17.9 is 3.58 steps of 5, so 20; 17.4
            // is 3.48 steps, so 15.
            Assert.Equal(20, Overt.Round(17.9, 5));
            Assert.Equal(15, Overt.Round(17.4, 5));
            Assert.Equal(3, Overt.Round(2.7, 1));
        }

        [Fact]
        public void LinesCrossAndParallelLinesDoNot()
        {
            var a = new Line2d(new Point2d(0, 0), new Point2d(2, 2));
            Near(1, 1, a.IntersectPoint(new Line2d(new Point2d(0, 2), new Point2d(2, 0))));
            // This line runs from (0,1) to (1,2) with slope 1, the same as a, so Intersect gives
            // null.
            Assert.Null(a.Intersect(new Line2d(new Point2d(0, 1), new Point2d(1, 2))));
        }

        [Fact]
        public void CircleMeetsLineInTwoPointsAndArcKeepsOnlyItsSpan()
        {
            var line = new Line2d(new Point2d(-10, 3), new Point2d(10, 3));
            Point2d[] ps = new Circle2d(new Point2d(0, 0), 5).IntersectPoint(line);
            Assert.Equal(2, ps.Length);
            // Line y = 3 meets the radius 5 circle where x squared is 25 - 9 = 16, so x is 4 and
            // -4, in either order.
            Assert.Equal(4, Math.Abs(ps[0].X), 6);
            Assert.Equal(-ps[0].X, ps[1].X, 6);

            // quarter arc from 0 to 90 degrees: only the right-hand crossing lies on it
            var arc = new Arc2d(new Point2d(0, 0), 0, Math.PI / 2, 5);
            ps = arc.IntersectPoint(line);
            Assert.Single(ps);
            Near(4, 3, ps[0]);
        }

        [Fact]
        public void CircleMeetsALongSegmentAndACircleTouchingInside()
        {
            var seg = new SegmentLine2d(new Point2d(-10, 3), new Point2d(10, 3));
            Point2d[] ps = seg.IntersectPoint(new Circle2d(new Point2d(0, 0), 5));
            Assert.Equal(2, ps.Length);
            Near(-4, 3, ps[0]);
            Near(4, 3, ps[1]);

            // radius 2 at (3,0) inside radius 5 at the origin: they touch at (5,0)
            ps = new Circle2d(new Point2d(3, 0), 2).IntersectPoint(new Circle2d(new Point2d(0, 0), 5));
            Assert.Single(ps);
            Near(5, 0, ps[0]);
        }

        [Fact]
        public void ArcFromBulgeRunsCounterClockwise()
        {
            // bulge 1 = half circle; positive bulge turns counter-clockwise from start to end
            Arc2d arc = Arc2d.CreatorArc(new Point2d(0, 0), new Point2d(2, 0), 1).Value;
            Near(1, 0, arc.Circle);
            // Bulge 1 spans a half circle on the chord (0,0) to (2,0), so the centre is (1,0), the
            // radius is half the chord, and the arc passes below through (1,-1).
            Assert.Equal(1, arc.Radius, 6);
            Near(1, -1, arc.MidPoint);
            // A bulge of 0 is a straight segment, so no arc is made; -1 turns the other way and
            // passes above, through (1,1).
            Assert.Null(Arc2d.CreatorArc(new Point2d(0, 0), new Point2d(2, 0), 0));
            Near(1, 1, Arc2d.CreatorArc(new Point2d(0, 0), new Point2d(2, 0), -1).Value.MidPoint);
        }

        [Fact]
        public void BoundsCoverPointsAndTellSegmentsApart()
        {
            var b = new Bound2d(new[] { new Point2d(3, 1), new Point2d(-1, 4), new Point2d(2, -2) });
            // The box spans x from -1 to 3 and y from -2 to 4, giving width 4 and height 6.
            Assert.Equal(4, b.Width, 6);
            Assert.Equal(6, b.Height, 6);
            Assert.True(b.Contain(new Point2d(0, 0)));
            Assert.False(b.Contain(new Point2d(5, 0)));
            // The segment at y = 0 crosses the box although both its ends lie outside; the one at
            // y = 10 passes above it.
            Assert.True(b.Intersect(new Point2d(-5, 0), new Point2d(5, 0)));
            Assert.False(b.Intersect(new Point2d(-5, 10), new Point2d(5, 10)));
        }

        [Fact]
        public void PolygonDropsRepeatsAndStraightPointsAndLocatesPoints()
        {
            Polygon pol = Polygon.Create(new[] {
                new Point2d(0, 0), new Point2d(50, 0), new Point2d(100, 0), new Point2d(100, 100),
                new Point2d(100, 100), new Point2d(0, 100), new Point2d(0, 0) });
            // (50,0) lies straight between its neighbours, and the second (100,100) and the
            // closing (0,0) repeat other points, so four corners remain.
            Assert.Equal(4, pol.Count);
            Assert.Equal(1, pol.PointInPolygon(new Point2d(50, 50)));
            Assert.Equal(0, pol.PointInPolygon(new Point2d(150, 50)));
            // PointInPolygon gives 1 inside, 0 outside and -1 on an edge; (100,50) is on the right
            // side.
            Assert.Equal(-1, pol.PointInPolygon(new Point2d(100, 50)));
            // Three collinear points enclose no area, so Create returns null.
            Assert.Null(Polygon.Create(new[] { new Point2d(0, 0), new Point2d(1, 0), new Point2d(2, 0) }));
        }

        static Polygons Rect(double x1, double y1, double x2, double y2)
        {
            var p = new Polygons();
            p.Add(new[] { new Point2d(x1, y1), new Point2d(x2, y1), new Point2d(x2, y2), new Point2d(x1, y2) });
            return p;
        }

        [Fact]
        public void PolygonSetsUniteCrossingBarsAndCutInnerHoles()
        {
            // two bars crossing in a plus shape: one outline of 12 corners
            Polygons plus = Rect(0, 40, 100, 60) + Rect(40, 0, 60, 100);
            Assert.Equal(1, plus.Count);
            // Each of the four arms has two outer corners and each of the four notches between
            // arms one inner corner: 8 + 4 = 12.
            Assert.Equal(12, plus[0].Count);
            Assert.Equal(1, plus.PointInPolygon(new Point2d(50, 90)));
            Assert.Equal(0, plus.PointInPolygon(new Point2d(10, 10)));

            // a hole wholly inside the outline is cut out
            Polygons cut = Rect(0, 0, 100, 100) - Rect(40, 40, 60, 60);
            Assert.Equal(0, cut.PointInPolygon(new Point2d(50, 50)));
            Assert.Equal(1, cut.PointInPolygon(new Point2d(20, 50)));
        }

        [Fact]
        public void MatrixProductAppliesRightHandSideFirst()
        {
            Matrax3d m = Matrax3d.CreateTranslated(new Vector3d(10, 0, 0)) * Matrax3d.CreateRotateZ(Math.PI / 2);
            // The rotation acts first: (1,0,0) turns to (0,1,0) and then moves 10 in x to
            // (10,1,0); the other order would give (0,11,0).
            Near(10, 1, 0, m * new Point3d(1, 0, 0));
            Near(10, 1, new Point2d(1, 0).Transform(m));
            // A vector takes only the rotation, with no translation, so (1,0) becomes (0,1).
            Vector2d v = new Vector2d(1, 0).Transform(m);
            Assert.Equal(0, v.X, 6);
            Assert.Equal(1, v.Y, 6);
            Vector3d r = Matrax3d.CreateRotate(new Vector3d(0, 0, 2), Math.PI / 2) * new Vector3d(1, 0, 0);
            Assert.Equal(1, r.Y, 6);
            // TAngle adds the matrix's quarter turn to the given angle 0.2.
            Assert.Equal(Math.PI / 2 + 0.2, m.TAngle(0.2), 6);
        }
    }
}
