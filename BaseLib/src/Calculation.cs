/*
 * Measures how far a set of points spreads along a line: each point is projected onto it, and the
 * extreme projections give the spread and its two end points, for a point list or for a polyline's
 * vertices.
 */
using System;
using System.Collections.Generic;
using Grand;
using Snow;
namespace BaseLib
{
    public static class Calculation
    {
        /// <summary>求线集在直线上“数投”的距离</summary>
        /// <param name="ps">点集</param>
        /// <param name="L">直线</param>
        public static double ProjectionPoint(IList<Point2d> ps, Line2d L, ref Point2d minP, ref Point2d maxP)
        {
            // Empty or null input returns 0, leaving minP and maxP as the caller passed them.
            if (ps == null || ps.Count == 0) return 0;

            // Dot product with L.Vector; it is a true distance only if L.Vector has unit length,
            // otherwise it is scaled by that length.
            double d0 = L.Vector * (ps[0] - L.Point);
            double min = d0;
            double max = d0;
            for (int i = 1; i < ps.Count; i++)
            {
                double d1 = L.Vector * (ps[i] - L.Point);
                min = Math.Min(min, d1);
                max = Math.Max(max, d1);
            }
            // E.g. L through (0,0) along (1,0) with points (2,5), (-1,3), (4,0): projections 2,
            // -1, 4 give minP (-1,0), maxP (4,0) and a result of 5.
            minP = L.Point + L.Vector * min;
            maxP = L.Point + L.Vector * max;
            return max - min;
        }
        /// <summary>求线集在直线上“数投”的距离</summary>
        /// <param name="ps">点集</param>
        /// <param name="L">直线</param>
        public static double ProjectionPoint(Snow.DbPolyline ps, Line2d L, ref Point2d minP, ref Point2d maxP)
        {
            if (ps == null || ps.PointCount == 0) return 0;

            double d0 = L.Vector * (ps.Point(0) - L.Point);
            double min = d0;
            double max = d0;
            for (int i = 1; i < ps.PointCount; i++)
            {
                double d1 = L.Vector * (ps.Point(i) - L.Point);
                min = Math.Min(min, d1);
                max = Math.Max(max, d1);
            }
            minP = L.Point + L.Vector * min;
            maxP = L.Point + L.Vector * max;
            return max - min;
        }
    }
}
