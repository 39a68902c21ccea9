/*
 * Builds a one-sided offset outline of a polyline of bulged vertices and reports it through the
 * ArcAdded and LineAdded callbacks instead of returning geometry. The constructor feeds each
 * vertex through AddPoint, which drops short steps and merges nearly collinear straight segments
 * while recording each segment's unit direction and the side each inner vertex turns to. Build
 * walks the segments in order: BuildFirstSegment draws the start cap and first piece, the loop
 * draws the inner pieces, and BuildLastSegment draws the last piece and end cap. Each step passes
 * its end point on so that AddJoin can bridge the next gap with an arc. Both callbacks must be set
 * before Build runs on two or more points.
 */
using System;
using System.Collections.Generic;
using Snow;
using Grand;

namespace App.Offsetting
{
    class OffsetPolyline
    {
        /// <summary>
        /// Serves two roles: the step threshold in AddPoint and the offset distance used throughout
        /// Build.
        /// </summary>
        internal double MinSegmentLength;

        /// <summary>
        /// Invariant kept by AddPoint: once two points exist, directions holds one entry fewer than
        /// points, and turnSides two fewer, so turnSides[i] is the turn at points[i + 1].
        /// </summary>
        List<PolyPoint> points;
        List<Vector2d> directions;
        List<int> turnSides;

        /// <summary>
        /// Cap size in steps of a quarter of PI (45 degrees), as AddCap computes its angle from it.
        /// </summary>
        int startCapSteps;
        int endCapSteps;

        /// <summary>
        /// Receives the centre, start angle and end angle; no radius is passed.
        /// </summary>
        internal Action<Point2d, double, double> ArcAdded;
        internal Action<Point2d, Point2d> LineAdded;

        /// <summary>
        /// AddPoint runs while MinSegmentLength is still 10, so filtering always uses 10; the cap
        /// steps and c are assigned only afterwards, and c affects only Build.
        /// </summary>
        internal OffsetPolyline(IList<PolyPoint> pts, int a, int b, double c)
        {
            startCapSteps = 3;
            endCapSteps = 3;
            MinSegmentLength = 10;

            points      = new List<PolyPoint>(pts.Count);
            directions  = new List<Vector2d> (pts.Count);
            turnSides   = new List<int>      (pts.Count);

            for (int i = 0; i < pts.Count; i++)
            {
                AddPoint(pts[i]);
            }

            startCapSteps = a;
            endCapSteps = b;
            MinSegmentLength = c;
        }

        void AddPoint(PolyPoint a)
        {
            if (points.Count == 0)
            {
                points.Add(a);
            }
            else
            {
                var vector = a.To2d() - points[points.Count - 1].To2d();
                // A step is kept if either coordinate difference reaches the threshold, not its
                // length: (6, 8) with threshold 10 is dropped although its length is 10.
                if (Math.Abs(vector.X) >= MinSegmentLength || Math.Abs(vector.Y) >= MinSegmentLength)
                {
                    vector = vector.Normal();
                    if (directions.Count > 0)
                    {
                        // Two straight segments whose unit directions have a dot product above
                        // 0.9998 are merged. The middle point is removed and a is
                        // added again, so it is tested against the new last segment.
                        if (directions[directions.Count - 1] * vector > 0.9998000264167786 && points[points.Count - 2].Bulge == 0.0 && points[points.Count - 1].Bulge == 0.0)
                        {
                            points.RemoveAt(points.Count - 1);
                            directions.RemoveAt(directions.Count - 1);
                            if (turnSides.Count > 0)
                            {
                                turnSides.RemoveAt(turnSides.Count - 1);
                            }
                            AddPoint(a);
                            return;
                        }
                        // Stores the side of the new direction relative to the previous one, which
                        // Build later compares with the sign of bulges.
                        turnSides.Add(directions[directions.Count - 1].Position(vector));
                    }
                    points.Add(a);
                    directions.Add(vector);
                }
            }
        }

        /// <summary>
        /// Draws a rounded join centred at a from c round to d, skipped when the two ends are
        /// within 1 unit on both axes; e below zero reverses the sweep by swapping the ends.
        /// </summary>
        void AddJoin(Point2d a, double b, Point2d c, Point2d d, int e)
        {
            if (Math.Abs(c.X - d.X) >= 1.0 || Math.Abs(c.Y - d.Y) >= 1.0)
            {
                if (e < 0)
                {
                    Overt.Swap(ref c, ref d);
                }
                Vector2d vector = c - a;
                Vector2d vector2 = d - a;
                this.ArcAdded(a, vector.Angle(), vector2.Angle());
            }
        }

        int Sign(double a)
        {
            if (a > 0.0)
            {
                return 1;
            }
            if (a < 0.0)
            {
                return -1;
            }
            return 0;
        }

        /// <summary>
        /// Draws a cap at c, where d is the offset point; a gives the cap angle in 45-degree steps
        /// and a negative a reverses the drawing order for end caps, and e mirrors the rotation.
        /// </summary>
        void AddCap(int a, double b, Point2d c, Point2d d, int e)
        {
            bool flag = false;
            if (a < 0)
            {
                flag = true;
                a = -a;
            }
            if (a != 0)
            {
                Vector2d vector = d - c;
                // For a = 3 this is 3/4 PI, 135 degrees; e == 1 turns it the other way.
                double num = Math.PI * ((double)a / 4f);
                if (e == 1)
                {
                    num = -num;
                }
                vector = vector.Rotate(num);
                Vector2d vector2 = vector.Rotate90();
                if (e == 1)
                {
                    vector2 = -vector2;
                }
                // point2d lies on the circle of radius |d - c| around c; the tick line drawn from
                // it is three times that radius long, e.g. 30 for offset 10.
                Point2d point2d = c + vector;
                // For end caps the arc is drawn first and the line runs outward, keeping the path
                // continuous from the last segment's end.
                if (flag)
                {
                    this.AddJoin(c, b, d, point2d, -e);
                    LineAdded.Invoke(point2d, point2d + vector2 * 3.0);
                    return;
                }
                LineAdded.Invoke(point2d + vector2 * 3.0, point2d);
                this.AddJoin(c, b, point2d, d, e);
            }
        }

        /// <summary>
        /// Emits the start cap and the offset of the first segment, returning in b the point where
        /// the next piece should join.
        /// </summary>
        void BuildFirstSegment(double a, out Point2d b)
        {
            var polyPoint = points[0];
            var polyPoint2 = points[1];
            int num = -1;
            if (polyPoint.Bulge != 0.0)
            {
                num = Sign(polyPoint.Bulge);
                // The bulge sign is forced to match the first turn side so that the arc is offset
                // on the same side as the rest of the outline.
                if (turnSides.Count > 0 && num != turnSides[0])
                {
                    polyPoint.Bulge *= -1.0;
                    num = -num;
                }
                var arc2d = Arc2d.CreatorArc(polyPoint.To2d(), polyPoint2.To2d(), polyPoint.Bulge);
                // With no arc built, b falls back to the raw second vertex and no end cap is drawn
                // even for a two-point line.
                if (arc2d == null)
                {
                    b = polyPoint2.To2d();
                    return;
                }
                var arc2d2 = arc2d.Value;
                // Growing the radius by the offset moves the arc outward by that distance.
                arc2d2.Radius += a;
                AddCap(this.startCapSteps, a, polyPoint.To2d(), (polyPoint.Bulge > 0.0) ? arc2d2.StartPoint : arc2d2.EndPoint, this.Sign(polyPoint.Bulge));
                this.ArcAdded(arc2d2.Circle, arc2d2.StartAngle, arc2d2.EndAngle);
                b = ((polyPoint.Bulge > 0.0) ? arc2d2.EndPoint : arc2d2.StartPoint);
            }
            else
            {
                var vector2d = directions[0].Rotate90() * a;
                // The perpendicular offset is flipped for a positive first turn; with no turns the
                // default side is kept.
                if (turnSides.Count > 0 && turnSides[0] > 0) 
					vector2d = -vector2d;
                AddCap(this.startCapSteps, a, polyPoint.To2d(), polyPoint.To2d() + vector2d, (turnSides.Count > 0) ? turnSides[0] : -1);
                LineAdded.Invoke(polyPoint.To2d() + vector2d, polyPoint2.To2d() + vector2d);
                b = polyPoint2.To2d() + vector2d;
            }
            // With only two points Build never calls BuildLastSegment, so the end cap is drawn
            // here.
            if (points.Count == 2)
            {
                AddCap(-endCapSteps, a, polyPoint2.To2d(), b, -num);
            }
        }

        /// <summary>
        /// Only reached with three or more points, so turnSides is not empty.
        /// </summary>
        void BuildLastSegment(double a, Point2d b)
        {
            var polyPoint  = points[points.Count - 2];
            var polyPoint2 = points[points.Count - 1];
            int i = turnSides[turnSides.Count - 1];
            if (polyPoint.Bulge != 0.0)
            {
                if (Sign(polyPoint.Bulge) != i)
                {
                    polyPoint.Bulge *= -1.0;
                }

                Arc2d? arc2d = Arc2d.CreatorArc(polyPoint.To2d(), polyPoint2.To2d(), polyPoint.Bulge);
                if (arc2d == null)
                {
                    return;
                }
                Arc2d value = arc2d.Value;
                value.Radius += a;

                Point2d point2d  = (polyPoint.Bulge > 0.0) ? value.StartPoint : value.EndPoint;
                Point2d point2d2 = (polyPoint.Bulge > 0.0) ? value.EndPoint : value.StartPoint;

                AddJoin(polyPoint.To2d(), a, b, point2d, i);
                ArcAdded.Invoke(value.Circle, value.StartAngle, value.EndAngle);
                b = point2d2;
            }
            else
            {
                var vector2d = directions[directions.Count - 1].Rotate90() * a;
                if (turnSides[turnSides.Count - 1] > 0)
                    vector2d = -vector2d;
                var segmentLine2d   = new SegmentLine2d(polyPoint.To2d() + vector2d, polyPoint2.To2d() + vector2d);

                AddJoin(polyPoint.To2d(), a, b, segmentLine2d.StartPoint, i);
                LineAdded.Invoke(segmentLine2d.StartPoint, segmentLine2d.EndPoint);
                b = segmentLine2d.EndPoint;
            }
            // The end cap side is the opposite of the last turn side.
            AddCap(-endCapSteps, a, polyPoint2.To2d(), b, -i);
        }

        /// <summary>
        /// Nothing is drawn for fewer than two points; num is the offset distance.
        /// </summary>
        internal void Build()
        {
            if (points.Count >= 2)
            {
                Point2d b;
                double num = MinSegmentLength;
                BuildFirstSegment(num, out b);

                if (points.Count != 2)
                {
                    // Covers segments 1 to Count - 3; the last segment goes to BuildLastSegment.
                    for (int k = 1; k < points.Count - 2; k++)
                    {
                        var polyPoint = points[k];
                        // When the turns at both ends of a segment agree, the segment is offset on
                        // that side; otherwise it is an inflection and handled below.
                        if (polyPoint.Bulge != 0.0 && turnSides[k - 1] == turnSides[k])
                        {
                            if (Sign(polyPoint.Bulge) != turnSides[k - 1])
                            {
                                polyPoint.Bulge *= -1.0;
                            }
                            Arc2d? arc2d = Arc2d.CreatorArc(polyPoint.To2d(), points[k + 1].To2d(), polyPoint.Bulge);
                            if (arc2d == null)
                            {
                                // A failed arc ends the whole build, so no later segments and no
                                // end cap are drawn.
                                return;
                            }
                            var arc2d2 = arc2d.Value;
                            arc2d2.Radius += num;

                            var point2d = arc2d2.StartPoint;
                            var point2d2 = arc2d2.EndPoint;
                            if (polyPoint.Bulge < 0.0)
                                Overt.Swap<Point2d>(ref point2d, ref point2d2);

                            AddJoin(polyPoint.To2d(), num, b, point2d, turnSides[k - 1]);
                            ArcAdded.Invoke(arc2d2.Circle, arc2d2.StartAngle, arc2d2.EndAngle);
                            b = point2d2;
                        }
                        else if (turnSides[k - 1] == turnSides[k])
                        {
                            var vector2d = directions[k].Rotate90() * num;
                            if (turnSides[k - 1] > 0)
                                vector2d = -vector2d;

                            var point2d = polyPoint.To2d() + vector2d;
                            var point2d2 = points[k + 1].To2d() + vector2d;

                            AddJoin(polyPoint.To2d(), num, b, point2d, turnSides[k - 1]);
                            LineAdded.Invoke(point2d, point2d2);
                            b = point2d2;
                        }
                        else
                        {
                            // The small circle has the segment's first quarter as radius, so it
                            // passes through the vertex and the segment midpoint; a point where it
                            // meets the offset circle sees the vertex and the midpoint at a right
                            // angle, so the line from it through the midpoint touches the offset
                            // circle and crosses to the other side.
                            var point2d = points[k + 1].To2d();
                            var vector2d = (point2d - polyPoint.To2d()) / 4.0;
                            var circle2d  = new Circle2d(polyPoint.To2d(), num);
                            var circle2d2 = new Circle2d(polyPoint.To2d() + vector2d, vector2d.Length());
                            var point2ds = circle2d2.IntersectPoint((Linear2d)circle2d);
                            // The circles meet only while num is under half the segment: length
                            // 100 with num 10 gives a quarter of 25 and two points, while length
                            // 16 gives none, and the join then ends at the midpoint with no line.
                            if (point2ds == null || point2ds.Length == 1)
                            {
                                point2d = polyPoint.To2d() + vector2d * 2.0;
                                AddJoin(polyPoint.To2d(), num, b, point2d, turnSides[k - 1]);
                                b = point2d;
                            }
                            else
                            {
                                vector2d = directions[k];
                                // Of the two intersections, the one whose side relative to the
                                // segment matches the previous turn is rejected.
                                var point2d3 = (vector2d.Position(point2ds[0] - polyPoint.To2d()) == turnSides[k - 1]) ? point2ds[1] : point2ds[0];
                                // Mirrors the offset through the vertex so the line ends on the
                                // opposite side at the next vertex.
                                var point2d4 = point2d - (point2d3 - polyPoint.To2d());
                                AddJoin(polyPoint.To2d(), num, b, point2d3, turnSides[k - 1]);
                                LineAdded.Invoke(point2d3, point2d4);
                                b = point2d4;
                            }
                        }
                    }
                    BuildLastSegment(num, b);
                }
            }
        }

        /// <summary>
        /// Returns a new array of the filtered vertices, not offset geometry, or null when fewer
        /// than two remain.
        /// </summary>
        internal PolyPoint[] GetOffsetPoints()
        {
            if (points.Count >= 2)
            {
                return points.ToArray();
            }
            return null;
        }

        internal bool IsEmpty()
        {
            return points.Count < 2;
        }

        /// <summary>
        /// True only for exactly two vertices that both have bulge 1.
        /// </summary>
        bool IsUnitBulgePair()
        {
            return points.Count == 2 && points[0].Bulge == 1.0 && points[1].Bulge == 1.0;
        }
    }
}
