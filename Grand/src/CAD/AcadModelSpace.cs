/*
 * Draws entities in a late-bound model space object and returns each new object wrapped in an
 * AcadEntity. Every method turns Point2d values into double arrays with Z fixed at 0, because the
 * late-bound Add members take three-coordinate points, then calls GetObjectValue with the member
 * name and the argument array. The polyline method instead flattens its points into a single array
 * of X and Y pairs.
 */
using Microsoft.VisualBasic;
using System.Runtime.CompilerServices;

namespace Grand.CAD
{
    public class AcadModelSpace : AcadObject
    {
        // Methods
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal AcadModelSpace(object obj) : base(obj)
        {
        }

        /// <summary>
        /// 绘制直线
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public AcadEntity AddLine(Point2d sp, Point2d ep)
        {
           // Both ends get Z = 0, so the line always lies in the XY plane regardless of any
           // elevation.
           return   new AcadEntity(this.GetObjectValue("AddLine", new object[] { new double[] { sp.X, sp.Y, 0 }, new double[] { ep.X, ep.Y, 0 } }));
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public AcadEntity AddLine(double x1,double y1, double x2, double y2)
        {
            // Same as the Point2d overload but takes raw coordinates, avoiding Point2d
            // construction by the caller.
            return new AcadEntity(this.GetObjectValue("AddLine", new object[] { new double[] { x1, y1, 0 }, new double[] { x2, y2, 0 } }));
        }

        /// <summary>
        /// 绘制单行文字
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public AcadEntity AddText(string text, Point2d pt,double heigth)
        {
            // The height argument is passed through unchanged after the insertion point array, in
            // the order text, point, height.
            return new AcadEntity( this.GetObjectValue("AddText", new object[] { text,new double[] { pt.X, pt.Y, 0 },heigth }));
        }

        /// <summary>
        /// 绘制 的二维多段线
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public AcadEntity AddLightWeightPolyline(System.Collections.Generic.IList<Point2d> pts)
        {
            // The array holds two doubles per vertex with no Z, so n points give length 2n; an
            // empty list gives an empty array.
            double[] coordinate = new double[pts.Count * 2];
            int index = 0;
            for (int i = 0; i < pts.Count; i++)
            {
                // Example: points (0,0) and (10,5) become {0, 0, 10, 5}, X before Y for each
                // vertex.
                coordinate[index++] = pts[i].X;
                coordinate[index++] = pts[i].Y;
            }
            return new AcadEntity(this.GetObjectValue("AddLightWeightPolyline", new object[] { coordinate }));
        }

        /// <summary>
        /// 绘制弧线
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public AcadEntity AddArc(Point2d center, double radius, double startAngle, double endAngle)
        {
            double[] point = new double[] { center.X, center.Y, 0 };
            // Radius and both angles are passed through unconverted, so they must already be in
            // whatever units the late-bound AddArc expects.
            object[] obj2 = new object[] { point, radius, startAngle, endAngle };
            return new AcadEntity(this.GetObjectValue("AddArc", obj2));
        }

        /// <summary>
        /// 绘制aligned样式标注
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public AcadEntity AddDimAligned(Point2d extLine1Point,Point2d extLine2Point,Point2d textPosition)
        {
            double[] point1 = new double[] { extLine1Point.X, extLine1Point.Y, 0 };
            double[] point2 = new double[] { extLine2Point.X, extLine2Point.Y, 0 };
            double[] point3 = new double[] { textPosition.X, textPosition.Y, 0 };
            // The three points go in the fixed order first extension line point, second extension
            // line point, text position.
            return new AcadEntity(this.GetObjectValue("AddDimAligned", new object[] { point1, point2, point3 }));
        }



        /// <summary>
        /// 绘制rotated样式的标注
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public AcadEntity AddDimRotated(Point2d XLine1Point, Point2d XLine2Point, Point2d DimLineLocation, double RotationAngle)
        {
            double[] point1 = new double[] { XLine1Point.X, XLine1Point.Y, 0 };
            double[] point2 = new double[] { XLine2Point.X, XLine2Point.Y, 0 };
            double[] point3 = new double[] { DimLineLocation.X, DimLineLocation.Y, 0 };
            // The rotation angle follows the three points as a fourth argument and is passed
            // through unconverted.
            return new AcadEntity(this.GetObjectValue("AddDimRotated", new object[] { point1, point2, point3 ,RotationAngle}));
        }






    }
}
