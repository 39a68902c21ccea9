// Bridge until 010_Snow's own Snow.Polygon/Point2d compile (requested in tools/requests/snow.md): only the area that 007 calls. Delete this file then.
using System.Collections.Generic;
using System.Linq;

namespace Snow
{
    public struct Point2d
    {
        public double X, Y;
        public Point2d(double x, double y) { X = x; Y = y; }
    }

    public class Polygon : List<Point2d>
    {
        public Polygon(IList<Point2d> ps) : base(ps) { }
        /// <summary>有向面积（逆时针为正）</summary>
        public double Area()
        {
            double a = 0;
            for (int i = 0; i < Count; i++)
            {
                Point2d p = this[i], q = this[(i + 1) % Count];
                a += p.X * q.Y - q.X * p.Y;
            }
            return a / 2;
        }
    }
}
