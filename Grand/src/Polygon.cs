/*
 * Stores a closed polygon as an array of Point2d vertices, with cleanup on creation and a
 * point-containment test. Create trims a raw point list: it drops closing points that repeat the
 * first, collapses neighbours within 1 unit of each other, and removes vertices collinear with
 * their kept neighbours, returning null when fewer than three remain. PointInPolygon walks every
 * edge, including the closing edge back to the first vertex, counting crossings of a ray toward +X
 * and reporting boundary hits separately. Reverse flips vertex order in place, and Clone and
 * ToArray hand out copies of the array.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Grand
{
    public class Polygon
    {
        /// <summary>
        /// 点集 (顺时针)
        /// </summary>
        internal Point2d[] mPoints;

        /// <summary>
        /// 无参数构造
        /// </summary>
        public Polygon()
        {
        }
        /// <summary>
        /// 构造
        /// </summary>
        /// <param name="pts">点集</param>
        public Polygon(IList<Point2d> pts)
        {
            // Copies the caller's list into a new array without the duplicate and collinear
            // cleanup that Create applies.
            mPoints = pts.ToArray();
        }

        /// <summary>
        /// 多边形点的数量
        /// </summary>
        public int Count
        {
            get
            {
                if (mPoints != null)
                    return mPoints.Length;
                else
                    return 0;
            }
        }
        /// <summary>
        /// 转换为点数组
        /// </summary>
        /// <returns></returns>
        public Point2d[] ToArray()
        {
            return mPoints.ToArray();
        }

        /// <summary>
        /// 访问多边形点
        /// </summary>
        /// <param name="i"></param>
        /// <returns></returns>
        public Point2d this[int i]
        {
            get
            {
                // The index is not wrapped; PointInPolygon maps index Count back to 0 itself.
                return mPoints[i];
            }
        }

        /// <summary>
        /// 改变多边形点的顺序
        /// </summary>
        public void Reverse()
        {
            // Empty or single-point polygons are left as they are; reversing switches the ring
            // between clockwise and counter-clockwise order.
            if (mPoints != null && mPoints.Length > 1)
                Array.Reverse(mPoints);
        }
        /// <summary>
        /// 克隆副本
        /// </summary>
        /// <returns></returns>
        public Polygon Clone()
        {
            Polygon pol = new Polygon();
            if (Count > 0)
            {
                // Copies the array so the clone and the original can be reversed independently.
                pol.mPoints = this.mPoints.ToArray();
            }
            return pol;
        }

        /// <summary>
        /// 判断点是否相等
        /// </summary>
        /// <param name="a"></param>
        /// <param name="b"></param>
        /// <returns></returns>
        private static bool EqualsPoint(Point2d a, Point2d b)
        {
            Vector2d d = a - b;
            // Distance test with tolerance 1.0: the early return rejects when the X difference
            // alone exceeds 1, then the squared distance must be at most 1, e.g. a=(3,4),
            // b=(3.6,4.8) gives 0.36+0.64=1.0 and counts as equal.
            if (Math.Abs(d.X) > 1.0 || Math.Abs(d.X) > 1.0)
                return false;
            return d.X * d.X + d.Y * d.Y <= 1.0;
        }
        /// <summary>
        /// 三点共线
        /// </summary>
        /// <param name="a"></param>
        /// <param name="b"></param>
        /// <param name="c"></param>
        /// <returns></returns>
        private static bool SlopesEqual(Point2d a, Point2d b, Point2d c)
        {
            Vector2d d1 = b - a;
            Vector2d d2 = c - a;
            // The three points count as collinear when d1 % d2 falls inside the open interval
            // (-1e-6, 1e-6).
            double v = d1 % d2;
            if (-1e-6 < v && v < 1e-6)
                return true;
            return false;
        }

        /// <summary>
        /// 基于点集创建
        /// </summary>
        /// <param name="pts"></param>
        /// <returns></returns>
        public static Polygon Create(IList<Point2d> pts)
        {
            // 检验
            if (pts == null || pts.Count < 3)
                return null;

            // 设置终点
            int e = pts.Count - 1;
            // Drops trailing points that coincide with the first, so an explicitly closed ring
            // (0,0),(10,0),(10,10),(0,0) ends at index 2.
            while (e > 0 && EqualsPoint(pts[0], pts[e])) { e--; }
            while (e > 0 && EqualsPoint(pts[e], pts[e - 1])) { e--; }        // 从尾向前,去掉重复的点
            if (e < 2)
                return null;

            // 设置起点
            int s = 0;
            // Skips leading duplicates so that s names the last copy of a repeated start point.
            while (s < e && EqualsPoint(pts[s], pts[s + 1])) { s++; }
            if (e - s < 2)
                return null;
            // The ring wraps from pts[e] back to pts[s], so a start vertex lying on the line from
            // pts[e] to pts[s+1] adds no corner and is skipped.
            while (s < e - 1 && SlopesEqual(pts[e], pts[s], pts[s + 1])) { s++; }  // 处理共线的点
            if (e - s < 2)
                return null;

            // 计算点集
            List<Point2d> points = new List<Point2d>(pts.Count);
            points.Add(pts[s]);
            int index = s;

            // An interior point is kept only if it differs from its successor and is not collinear
            // with the last kept point and the successor; testing against index rather than s-1
            // lets a whole run of collinear points collapse to its ends.
            for (s++; s < e; s++)
            {
                if (!EqualsPoint(pts[s], pts[s + 1]) && !SlopesEqual(pts[index], pts[s], pts[s + 1]))
                {
                    points.Add(pts[s]);
                    index = s;
                }
            }
            // The end point is appended without the collinearity test applied to interior points.
            points.Add(pts[e]);

            // Cleanup can still leave only two points, e.g. when every input point lies on one
            // line.
            if (points.Count < 3)
                return null;

            // 创建多边形
            Polygon pol = new Polygon();
            pol.mPoints = points.ToArray();
            return pol;
        }

        /// <summary>
        /// 判断点是否在多边形内
        /// </summary>
        /// <param name="pt">点</param>
        /// <returns>-1:在多边形的边上, 0:在多边形外,1:在多边形内</returns>
        public int PointInPolygon(Point2d pt)
        {
            // result flips between 0 and 1 at each crossing of the ray toward +X, so an odd count
            // means inside; for the square (0,0),(10,0),(10,10),(0,10) and pt (5,5) only edge
            // (10,0)-(10,10) crosses to the right, giving 1.
            int result = 0;
            if (Count < 3)
                return 0;
            var p1 = this[0];

            // Runs up to i == Count so the closing edge from the last vertex back to this[0] is
            // also tested.
            for (int i = 1; i <= Count; ++i)
            {
                var p2 = i == Count ? this[0] : this[i];
                // Boundary hit when pt equals vertex p2, or when the edge is horizontal at pt.Y
                // and pt lies between its ends in X.
                if (p2.Y == pt.Y && (p2.X == pt.X || p1.Y == pt.Y && ((p2.X > pt.X) == (p1.X < pt.X))))
                    return -1;
                // Only edges whose ends straddle y = pt.Y can cross the ray; the strict < puts a
                // vertex exactly on that line with the upper side, so a shared vertex is not
                // counted twice.
                if ((p1.Y < pt.Y) != (p2.Y < pt.Y))
                {
                    if (p1.X >= pt.X)
                    {
                        // Both ends lie right of pt, so the crossing is certainly to the right.
                        if (p2.X > pt.X)
                            result = 1 - result;
                        else
                        {
                            // d is the cross product of p1-pt and p2-pt: zero means pt lies on the
                            // edge, otherwise its sign compared with the edge's vertical direction
                            // tells whether the crossing lies right of pt.
                            double d = (p1.X - pt.X) * (p2.Y - pt.Y) - (p2.X - pt.X) * (p1.Y - pt.Y);
                            if (d == 0)
                                return -1;
                            if ((d > 0) == (p2.Y > p1.Y))
                                result = 1 - result;
                        }
                    }
                    else
                    {
                        // p1 is left of pt and p2 right of it, so the same cross-product test
                        // decides the side.
                        if (p2.X > pt.X)
                        {
                            double d = (p1.X-pt.X) * (p2.Y-pt.Y) - (p2.X-pt.X) * (p1.Y-pt.Y);
                            if (d == 0)
                                return -1;
                            if ((d > 0) == (p2.Y > p1.Y))
                                result = 1-result;
                        }
                    }
                }
                p1 = p2;
            }

            return result;
        }
    }
}
