/*
 * Merges 2D segments into groups that lie on one line. A gModel is built from one segment's two
 * points and keeps the direction from the first to the second, plus that direction turned 90
 * degrees. IsCollinear tests another gModel against that line and, when it passes, appends that
 * model's points, so repeated calls grow one group. Sort then orders the gathered points along the
 * direction.
 */
using Grand;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

using System.Drawing;
using Lorvinia;
using Etable;

namespace Bridge
{

    public struct SpacePoint
    {
        public double X;
        public double Y;
        public SpacePoint(Point2d pt)
        {
            X = pt.X; Y = pt.Y;
        }
        public SpacePoint(double x, double y)
        {
            X = x; Y = y;
        }

        public void Offset(double x, double y)
        {
            // Shifts the point by (-x, -y), so passing an origin makes the point relative to it.
            X -= x;
            Y -= y;
        }

        public SpacePoint Mid(SpacePoint p1)
        {
            return new SpacePoint(X + (p1.X - X) * 0.5, Y + (p1.Y - Y) * 0.5);
        }
        public Point2d To2d()
        {
            return new Point2d(X, Y);
        }

        public System.Drawing.PointF GPt()
        {
            // Y is negated for drawing surfaces whose Y axis grows downward.
            return new System.Drawing.PointF((float)X, -(float)Y);
        }
        public static Vector2d operator -(SpacePoint p1, SpacePoint p2)
        {
            return new Vector2d(p1.X - p2.X, p1.Y - p2.Y);
        }
        public static SpacePoint operator +(SpacePoint p1, Vector2d V)
        {
            return new SpacePoint(p1.X + V.X, p1.Y + V.Y);
        }
    }

    public class gModel
    {
        internal List<SpacePoint> Points;
        internal Vector2d vector;//方向
        internal Vector2d vectorR;//方向

        public gModel(SpacePoint p1, SpacePoint p2)
        {
            Points = new List<SpacePoint>();
            Points.Add(p1);
            Points.Add(p2);
            vector = (p2 - p1).Normal();
            vectorR = vector.Rotate90();//左方向向量
        }

        public void Sort()
        {
            if (Points.Count == 0) return;
            var bpt = Points[0];
            Points.Sort((a, b) =>
            {
                // The key is the projection onto vector measured from the old first point, so
                // points behind that point get negative keys and sort first.
                return ((a - bpt) * vector).CompareTo((b - bpt) * vector);
            });
        }
        public bool IsCollinear(gModel model)
        {
            // Abs lets segments that run the opposite way count as parallel too.
            if (Math.Abs(model.vector * vector) < 0.9997) return false;//判断平行

            // Sorts the argument in place so that its first and last points are its ends along its
            // own direction.
            model.Sort();

            // These are the signed sideways distances of those two ends from this line, measured
            // along vectorR.
            double len1 = (model.Points[0] - Points[0]) * vectorR;
            double len2 = (model.Points.Last() - Points[0]) * vectorR;
            if (Math.Abs(len1) > 10.0 || Math.Abs(len2) > 10.0) return false;//距离判断

            int state = sanTai(len1);
            int state2 = sanTai(len2);
            // Example: len1 = 3 and len2 = 8 lie on one side and differ by 5, so they merge. len1
            // = 3 and len2 = -2 straddle the line and differ by 5, so they merge under the looser
            // 15 limit.
            if (state == state2)
            {
                if (state2 != 0)
                {
                    if (Math.Abs(len1 - len2) > 5.0) return false;
                    Points.AddRange(model.Points);
                    return true;
                }
                else
                {
                    Points.AddRange(model.Points);
                    return true;
                }
            }
            else
            {
                if (Math.Abs(len1 - len2) > 15.0) return false;
                Points.AddRange(model.Points);
                return true;
            }
        }
        int sanTai(double len)
        {
            // Offsets under 1 count as lying on the line itself.
            if (Math.Abs(len) < 1) return 0;
            return len > 0 ? 1 : -1;
        }


    }

}
