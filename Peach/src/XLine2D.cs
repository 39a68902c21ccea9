/*
 * Represents a 2D segment as four public coordinate fields and answers geometry questions about it
 * against points, other segments and text rotations. Distance, closest-point, parallel and
 * perpendicular queries build an AutoCAD Line2d through the two endpoints and delegate to it, so
 * they see the unbounded line rather than the segment. Intersection tests instead use exact
 * cross-product signs plus bounding-box checks, and IntersectPt solves the two lines' slope
 * equations directly. Nothing is cached: every property recomputes from the current field values
 * on each call.
 */
using Autodesk.AutoCAD.Geometry;
using System;
using System.Runtime.CompilerServices;

namespace Peach
{
    public class XLine2D
    {
        public double X1;
        public double Y1;
        public double X2;
        public double Y2;
        public int Width;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public XLine2D(Point2d P1, Point2d P2)
        {
            X1 = P1.X;
            Y1 = P1.Y;
            X2 = P2.X;
            Y2 = P2.Y;
        }
        /// <summary>
        /// Only X and Y are copied; the Z of both points is dropped.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public XLine2D(Point3d P1, Point3d P2)
        {
            X1 = P1.X;
            Y1 = P1.Y;
            X2 = P2.X;
            Y2 = P2.Y;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public XLine2D(double nX1, double nY1, double nX2, double nY2)
        {
            X1 = nX1;
            Y1 = nY1;
            X2 = nX2;
            Y2 = nY2;
        }

        /// <summary>
        /// Point2d is a struct, so the getter hands back a fresh value and changing it has no
        /// effect on this segment; assign the property to move the start.
        /// </summary>
        public Point2d StartPoint
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                Point2d functionReturnValue = default(Point2d);
                functionReturnValue = new Point2d(X1, Y1);
                return functionReturnValue;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                X1 = value.X;
                Y1 = value.Y;
            }
        }

        public Point2d EndPoint
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                Point2d functionReturnValue = default(Point2d);
                functionReturnValue = new Point2d(X2, Y2);
                return functionReturnValue;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                X2 = value.X;
                Y2 = value.Y;
            }
        }

        public double Angle
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // Direction of the vector from start to end, measured from the X axis; Positive
                // uses it to rotate geometry onto that axis.
                return StartPoint.GetVectorTo(EndPoint).Angle;
            }
        }

        public double Slope
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // Plain double division, so a vertical segment gives an infinite slope and a
                // zero-length one gives NaN. Example: (0,0)-(2,4) gives 2.
                return (Y2 - Y1) / (X2 - X1);
            }
        }

        public Point2d Middle
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                Point2d functionReturnValue = default(Point2d);
                functionReturnValue = new Point2d((X2 + X1) / 2, (Y2 + Y1) / 2);
                return functionReturnValue;
            }
        }

        public double Length
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return Math.Sqrt(Math.Pow(X1 - X2, 2) + Math.Pow(Y1 - Y2, 2));
            }
        }

        public double Length2
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // Squared length, without the square root, for cheap comparisons. Example:
                // (0,0)-(3,4) gives 25 where Length gives 5.
                return Math.Pow(X1 - X2, 2) + Math.Pow(Y1 - Y2, 2);
            }
        }

        public Line2d Line
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return new Line2d(StartPoint, EndPoint);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool IsParallelTo(XLine2D L, double wc)
        {
            Line2d L1 = Line;
            Line2d L2 = L.Line;
            // wc is passed as the first Tolerance value and the second is zero.
            Tolerance tol = new Tolerance(wc, 0);
            return L1.IsParallelTo(L2, tol);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool IsParallelTo(Autodesk.AutoCAD.DatabaseServices.DBText Text, double wc)
        {
            Point2d pt;
            Point2d pt1;
            Point3d ptc3d;

            ptc3d = Text.Position;
            pt = new Point2d(ptc3d.X, Text.Position.Y);
            var ang = Text.Rotation;
            // Builds a second point 100 units along the text's rotation so the text direction can
            // be compared as a segment.
            pt1 = new Point2d(pt.X + 100 * Math.Cos(ang), pt.Y + 100 * Math.Sin(ang));

            return IsParallelTo(new XLine2D(pt, pt1), wc);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public double GetDistanceTo(Point2d pt)
        {
            return Line.GetDistanceTo(pt);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public double GetDistanceTo(Point3d pt)
        {
            var pt2 = new Point2d(pt.X, pt.Y);
            return Line.GetDistanceTo(pt2);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public Point2d GetClosestPointTo(Point2d pt)
        {
            return Line.GetClosestPointTo(pt).Point;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool IsOn(Point2d pt, double wc = 0)
        {
            // The distance limit is fixed at 1 unit to the unbounded line, while wc only widens
            // the bounding box in Contains. Example: for (0,0)-(10,0) and point (5,0.5) the
            // distance passes, but with wc 0 Contains rejects Y 0.5 because the box has zero
            // height.
            if (GetDistanceTo(pt) > 1)
                return false;
            return Contains(pt, wc);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public int CrossProduct(Point2d Pt)
        {
            double vec_x1, vec_x2, vec_y1, vec_y2;
            double Res;
            vec_x1 = (Pt.X - X1);
            vec_x2 = (X2 - X1);
            vec_y1 = (Pt.Y - Y1);
            vec_y2 = (Y2 - Y1);
            // Exact sign of (Pt - start) crossed with (end - start), with no tolerance. Example:
            // segment (0,0)-(1,0) and Pt (0,1) gives 0*0 - 1*1 = -1, so points to the left of the
            // direction return -1.
            Res = vec_x1 * vec_y2 - vec_y1 * vec_x2;
            if (Res < 0)
                return -1;
            if (Res > 0)
                return 1;
            return 0;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool Contains(Point2d Pt, double wc = 0)
        {
            // Inclusive box test, expanded by wc on every side; the non-short-circuit & evaluates
            // all four comparisons.
            return Pt.X >= Math.Min(X1, X2) - wc & Pt.X <= Math.Max(X1, X2) + wc & Pt.Y >= Math.Min(Y1, Y2) - wc & Pt.Y <= Math.Max(Y1, Y2) + wc;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool IsPerpendicularTo(XLine2D L, double wc)
        {
            Line2d L1, L2;
            Tolerance tol;
            L1 = Line;
            L2 = L.Line;
            tol = new Tolerance(wc, 0);
            return L1.IsPerpendicularTo(L2, tol);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public int isIntersect(XLine2D line)
        {
            int c1, c2, c3, c4;
            c1 = CrossProduct(line.StartPoint);
            c2 = CrossProduct(line.EndPoint);
            c3 = line.CrossProduct(StartPoint);
            c4 = line.CrossProduct(EndPoint);
            // Returns 1 only for a proper crossing, where each segment's endpoints fall strictly
            // on opposite sides of the other's line.
            if ((c1 > 0 & c2 < 0 | c1 < 0 & c2 > 0) & (c3 > 0 & c4 < 0 | c3 < 0 & c4 > 0))
                return 1;
            // An endpoint on the other's line counts only if it is inside the other segment's
            // bounding box. Returns 3 when both endpoints of one segment sit on the other's line (collinear
            // overlap), else 2 for a touch.
            if (c1 == 0 & Contains(line.StartPoint))
                return c2 == 0 ? 3 : 2;
            // Checks run in a fixed order and the first match decides the result, so the other
            // segment's start point takes precedence.
            if (c2 == 0 & Contains(line.EndPoint))
                return c1 == 0 ? 3 : 2;
            if (c3 == 0 & line.Contains(StartPoint))
                return c4 == 0 ? 3 : 2;
            if (c4 == 0 & line.Contains(EndPoint))
                return c3 == 0 ? 3 : 2;
            return 0;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool Projection(XLine2D L)
        {
            int i = 0;
            Point2d pt1, pt2, pt3, pt4;
            // Both closest points lie on L's unbounded line, so L.IsOn reduces here to L's
            // bounding-box check with wc 0.
            pt1 = L.GetClosestPointTo(StartPoint);
            pt2 = L.GetClosestPointTo(EndPoint);
            if (L.IsOn(pt1))
                i = checked(i + 1);
            if (L.IsOn(pt2))
                i = checked(i + 1);
            if (i > 1)
                return true;

            // The count carries over, so one endpoint projecting onto L plus one of L's endpoints
            // projecting onto this segment also returns true.
            pt3 = GetClosestPointTo(L.StartPoint);
            pt4 = GetClosestPointTo(L.EndPoint);
            if (IsOn(pt3))
                i = checked(i + 1);
            if (IsOn(pt4))
                i = checked(i + 1);
            return i > 1;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public XLine2D Positive()
        {
            double x = Angle;
            double Cos, Sin, TmpX;
            double dX, dY;
            Sin = Math.Sin(x);
            Cos = Math.Cos(x);
            dX = X2 - X1;
            dY = Y2 - Y1;
            // Rotating by -Angle maps the end point onto the X axis through the start, so TmpX is
            // X1 plus the length. Example: (1,1)-(4,5) has cos 0.6 and sin 0.8, giving TmpX =
            // 3*0.6 + 4*0.8 + 1 = 6, a horizontal segment of length 5.
            TmpX = dX * Cos + dY * Sin + X1;
            return new XLine2D(X1, Y1, TmpX, Y1);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public Point2d Positive(Point2d pt)
        {
            var ang = Angle;
            double Cos, Sin, TmpX, TmpY;
            double dX, dY;
            Sin = Math.Sin(ang);
            Cos = Math.Cos(ang);
            dX = pt.X - X1;
            dY = pt.Y - Y1;
            TmpX = dX * Cos + dY * Sin + X1;
            // Rotates pt about the start by -Angle into the frame where the segment runs along +X.
            // Example: segment (0,0)-(0,2) at angle pi/2 maps pt (0,1) to (1,0).
            TmpY = -dX * Sin + dY * Cos + Y1;
            return new Point2d(TmpX, TmpY);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public Point2d IntersectPt(XLine2D line)
        {
            double x, y;
            x = 0;
            y = 0;
            // A segment counts as vertical when its X values match after rounding to two decimals;
            // its X1 is then used as the intersection X.
            if (Math.Round(X1, 2) == Math.Round(X2, 2))
            {
                x = X1;
                y = line.Slope * (x - line.X1) + line.Y1;
            }
            else if (Math.Round(line.X1, 2) == Math.Round(line.X2, 2))
            {
                x = line.X1;
                y = Slope * (x - X1) + Y1;
            }
            else
            {
                // Equates the two point-slope forms. Example: (0,0)-(2,2) with slope 1 and
                // (0,2)-(2,0) with slope -1 give x = 2 / 2 = 1, then y = 1.
                x = (line.Y1 - Y1 + Slope * X1 - line.Slope * line.X1) / (Slope - line.Slope);
                y = Slope * (x - X1) + Y1;
            }
            Point2d ret;
            ret = new Point2d(x, y);
            return ret;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public double Plenght(Point2d pt)
        {
            // Returns the squared distance to the unbounded line, so points beyond an end still
            // measure perpendicular. Example: segment (0,0)-(10,0) and pt (20,3) give closest
            // point (20,0) and a result of 9.
            var pr = GetClosestPointTo(pt);
            var dx = pt.X - pr.X;
            var dy = pt.Y - pr.Y;
            return Math.Pow(dx, 2) + Math.Pow(dy, 2);
        }
    }
}
