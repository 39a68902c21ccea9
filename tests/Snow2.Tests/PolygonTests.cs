using System;
using System.Linq;
using Grand;
using Snow;
using Polygon = Snow.Polygon;
using Xunit;

namespace Snow2.Tests
{
    public class PolygonTests
    {
        static Polygon Square(double x, double y, double size)
        {
            return new Polygon(new[] { new Point2d(x, y), new Point2d(x + size, y), new Point2d(x + size, y + size), new Point2d(x, y + size) });
        }

        static double Area(PolygonList ps) { return ps.Sum(p => Math.Abs(p.Area())); }

        // Two squares overlapping by half: the operators give intersection, union, difference
        // and the exclusive part.
        [Fact]
        public void BooleanOperatorsOfOverlappingSquares()
        {
            Polygon a = Square(0, 0, 100), b = Square(50, 0, 100);
            Assert.Equal(5000, Area(a & b), 6);
            Assert.Equal(15000, Area(a + b), 6);
            Assert.Equal(5000, Area(a - b), 6);
            Assert.Equal(2, (a | b).Count);
            Assert.Equal(10000, Area(a | b), 6);
        }
    }
}
