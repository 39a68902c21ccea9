/*
 * Supplies custom grips for AutoCAD lines that carry this application's XData, and turns grip
 * drags back into updated XData. GetGripPoints reads the record type from item 1 (3, 5 or 6) and
 * the stored values in items 2 to 5. From these it places width, extension, offset and
 * spacing-mark grips, then adds the line's standard grips. MoveGripPointsAt takes grips[0] as the
 * dragged grip, recomputes the affected values, and rewrites the whole record through
 * BarCounter.FromIndex inside a transaction from AcadHelper. GetMarkGripPoints turns the spacing
 * list into mark grips, and MoveMarkGrip or MoveMarkGripWithOffset turn moved marks back into a
 * comma-separated list rounded to steps of 50. Custom grips are removed before the base move, so
 * the base overrule handles only the line's own grips.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using Autodesk.AutoCAD;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.Colors;

namespace Peach
{
    /// <summary>
    /// Grip overrule for lines. Each override casts the entity to Line without a check, so any
    /// other entity type would throw InvalidCastException.
    /// </summary>
    public class OverrulelineGrip : GripOverrule
    {
        public OverrulelineGrip()
        {
        }

        /// <summary>
        /// Custom grips are added only when the record under Dux.Default.Appname has at least five
        /// items. They are added before the base call, so they come ahead of the line's standard
        /// grips in the collection.
        /// </summary>
        public override void GetGripPoints(Entity entity, GripDataCollection grips, double curViewUnitSize, int gripSize, Vector3d curViewDir, GetGripPointsFlags bitFlags)
        {
            Autodesk.AutoCAD.DatabaseServices.Line ent = (Line) entity;
            ResultBuffer rb = ent.GetXDataForApplication(Dux.Default.Appname);
            if ((rb != null)&& (rb.AsArray().Length >= 5))
            {
                Point3d p_Extension;
                Point3d[] p;
                ArcGrip aGrip;
                Point3d spot;
                Point3d jtou;
                ArcMidGrip aJtou;
                Point3d pout;
                object obj;
                // Item 1 holds the record type. ConditionalCompareObjectEqual compares by value,
                // so any numeric type holding 3 matches. Type 3 gets two grips across the line's
                // midpoint, one on each side, spaced by the width in item 4's X.
                if (Operators.ConditionalCompareObjectEqual(rb.Cast<TypedValue>().ElementAtOrDefault(1).Value, 3, false))
                {
                    obj = rb.Cast<TypedValue>().ElementAtOrDefault(4).Value;
                    // A null item 4 reads as the origin. That gives width 0 and puts both width
                    // grips on the midpoint.
                    p_Extension = (obj == null) ? default(Point3d) : (Point3d)obj;
                    p = GetEndGripPoints(ent, p_Extension.X);
                    aGrip = new ArcGrip();
                    aGrip.GripPoint = p[0];
                    grips.Add(aGrip);
                    aGrip = new ArcGrip();
                    aGrip.GripPoint = p[1];
                    grips.Add(aGrip);
                    // Mark grips (ArcMidGrip) show the spacing list held in item 3's text. A null
                    // result means that text yields no list, so no marks are added.
                    List<Point3d> markPoints = this.GetMarkGripPoints(ent, rb);
                    if (markPoints != null)
                    {
                        foreach (Point3d pointloop in markPoints)
                        {
                            jtou = pointloop;
                            aJtou = new ArcMidGrip();
                            aJtou.GripPoint = jtou;
                            grips.Add(aJtou);

                        }
                    }

                }
                else if (Operators.ConditionalCompareObjectEqual(rb.Cast<TypedValue>().ElementAtOrDefault(1).Value, 5, false))
                {
                    obj = rb.Cast<TypedValue>().ElementAtOrDefault(4).Value;
                    // A missing item 4 reads as the origin, so the extension used below is 0.
                    pout = (obj == null) ? default(Point3d) : (Point3d)obj;
                    X_LineD LC = new X_LineD(ent);
                    LC.Extension(pout.X, 0);
                    double[] xds_0 = LC.SPoint;
                    LC.Extension(100, 0);
                    // The grip is the far end of a helper line that starts at xds_0 and is rotated
                    // about xds_0 with X_LineD.Rotation.
                    LC = new X_LineD(xds_0, LC.SPoint);
                    LC = LC.Rotation(xds_0);
                    spot = new Point3d((LC.X2), (LC.Y2), 0.0);
                    aGrip = new ArcGrip();
                    aGrip.GripPoint = spot;
                    grips.Add(aGrip);
                    List<Point3d> markPoints = this.GetMarkGripPoints(ent, rb);
                    if (markPoints != null)
                    {
                        foreach (Point3d pointloop in markPoints)
                        {
                            jtou = pointloop;
                            aJtou = new ArcMidGrip();
                            aJtou.GripPoint = jtou;
                            grips.Add(aJtou);

                        }
                    }
                }
                else if (Operators.ConditionalCompareObjectEqual(rb.Cast<TypedValue>().ElementAtOrDefault(1).Value, 6, false))
                {
                    double angle = ent.Angle;
                    double xian_y = Math.Sin(angle);
                    double xian_x = Math.Cos(angle);
                    // Item 2 holds the value the width grip shows. MoveGripPointsAt writes the
                    // grip's distance from the start point back here.
                    double WIDTH = Conversions.ToDouble(rb.Cast<TypedValue>().ElementAtOrDefault(2).Value);
                    X_LineD LC = new X_LineD(ent);
                    LC.Extension(WIDTH, 0);
                    Point3d root = new Point3d(LC.X1, LC.Y1, 0.0);
                    LC.Extension(100, 0);
                    LC = new X_LineD(root, LC.SPoint);
                    // The helper line is turned a quarter turn (π/2) about root, so the width grip
                    // sits beside the line rather than on it.
                    LC = LC.Rotation(root, Math.PI / 2.0);
                    spot = new Point3d((LC.X2), (LC.Y2), 0.0);
                    aGrip = new ArcGrip();
                    aGrip.GripPoint = spot;
                    grips.Add(aGrip);
                    List<Point3d> markPoints = this.GetMarkGripPoints(ent, rb);
                    if (markPoints != null)
                    {
                        foreach (Point3d pointloop in markPoints)
                        {
                            jtou = pointloop;
                            aJtou = new ArcMidGrip();
                            aJtou.GripPoint = jtou;
                            grips.Add(aJtou);

                        }
                    }

                    // Item 4 describes the start. X (a1) is a distance back from the start point
                    // along the line, Y (pk) is a sideways offset, and Z (a2) is a further length
                    // back from the offset point.
                    obj = rb.Cast<TypedValue>().ElementAtOrDefault(4).Value;
                    Point3d YIXU = (obj == null) ? default(Point3d) : (Point3d)obj;
                    double a1 = YIXU.X;
                    double pk = YIXU.Y;
                    double a2 = YIXU.Z;
                    Point3d aPoint;
                    Point3d p3d_7;
                    double[] ys2;
                    double[] ys;
                    // With a zero sideways offset, only grip 1 is shown, 100 units before the
                    // start point along the line. A missing item 4 also ends up here, because it
                    // reads as the origin.
                    if (pk != 0.0)
                    {
                        // ys steps back from the start point by a1, against the line direction
                        // (cos, sin).
                        ys = new double[2]
                        {
                              ent.StartPoint.X - a1 * xian_x,ent.StartPoint.Y - a1 * xian_y
                        };
                        // ys2 then moves pk along the left-hand normal (-sin, cos). For a line
                        // along +X with a1 = 0 and pk = 300, aPoint is the start point raised 300
                        // in Y.
                        ys2 = new double[2]
                        {
                             ys[0]- pk * xian_y, ys[1]+ pk * xian_x
                        };
                        aPoint = new Point3d(ys2[0], ys2[1], 0.0);

                        // When a Z length is stored, grip 0 marks its far end, a further a2 back
                        // along the line from aPoint.
                        if (a2 != 0.0)
                        {
                            YIXU = new Point3d((aPoint.X - a2 * xian_x), aPoint.Y - a2 * xian_y, 0);
                            grips.Add(new ArcOffsetGrip(YIXU, 0));
                        }
                        else
                        {
                            // With no Z length, grip 0 goes 50 beyond the sideways grip, on the
                            // same side as pk, so the two grips do not overlap. With pk = 300 it
                            // sits at Y + 350; with pk = -300, at Y - 350.
                            int numAdd = 50;
                            if (pk < 0.0)
                            {
                                numAdd *= -1;
                            }
                            p3d_7 = new Point3d((ys[0] - ((pk + numAdd) * xian_y)), ys[1] + ((pk + numAdd) * xian_x), 0.0);
                            grips.Add(new ArcOffsetGrip(p3d_7, 0));
                        }
                        // Grip 1 is the sideways offset point itself and is added whenever pk is
                        // not zero.
                        grips.Add(new ArcOffsetGrip(aPoint, 1));
                    }
                    else
                    {
                        spot = new Point3d(ent.StartPoint.X - 100 * xian_x, ent.StartPoint.Y - 100 * xian_y, 0.0);
                        grips.Add(new ArcOffsetGrip(spot, 1));
                    }

                    // Item 5 describes the end the same way, measured forward from the end point.
                    // Here grip 2 is the sideways point and grip 3 the Z length. Only five items
                    // are required, so item 5 may be absent; it then reads as the origin and takes
                    // the last branch.
                    obj = rb.Cast<TypedValue>().ElementAtOrDefault(5).Value;
                    YIXU = (obj == null) ? default(Point3d) : (Point3d)obj;
                    a1 = YIXU.X;
                    pk = YIXU.Y;
                    a2 = YIXU.Z;
                    if (pk != 0.0)
                    {
                        ys = new double[2]
                        {
                         ent.EndPoint.X + a1 * xian_x,
                         ent.EndPoint.Y + a1 * xian_y};
                        ys2 = new double[2]
                        {
                          ys[0] - pk * xian_y,ys[1] + pk * xian_x
                        };

                        Point2d p2d_7 = new Point2d((ys2[0]), (ys2[1]));
                        // On this side the sideways grip (2) is added before the Z-length grip
                        // (3). MoveGripPointsAt picks grips by Num, not by order.
                        grips.Add(new ArcOffsetGrip(p2d_7, 2));
                        if (a2 != 0.0)
                        {
                            pout = new Point3d(p2d_7.X + a2 * xian_x, p2d_7.Y + a2 * xian_y, 0);
                            grips.Add(new ArcOffsetGrip(pout, 3));
                        }
                        else
                        {
                            int numAdd = 50;
                            if (pk < 0.0)
                            {
                                numAdd *= -1;
                            }
                            // As at the start, a zero Z length puts grip 3 50 beyond the sideways
                            // grip on pk's side.
                            Point3d p3d_15 = new Point3d((ys[0] - ((pk + numAdd) * xian_y)), ys[1] + ((pk + numAdd) * xian_x), 0.0);
                            grips.Add(new ArcOffsetGrip(p3d_15, 3));

                        }


                    }
                    else
                    {
                        // With no sideways offset at the end, grip 2 alone sits 100 units past the
                        // end point along the line.
                        spot = new Point3d(ent.EndPoint.X + 100 * xian_x, ent.EndPoint.Y + 100 * xian_y, 0.0);
                        grips.Add(new ArcOffsetGrip(spot, 2));
                    }


                }
            }
            // The base overrule appends the line's standard grips, with or without XData.
            base.GetGripPoints(entity, grips, curViewUnitSize, gripSize, curViewDir, bitFlags);
        }
        /// <summary>
        /// 计算端点夹点
        /// </summary>
        private Point3d[] GetEndGripPoints(Line target, double width)
        {
            double angle;
            double[] middle;
            double x_x, y_y;
            // Both points lie on the perpendicular through the line's midpoint, half the width on
            // each side. For a line along +X with width 200, they are the midpoint moved by (0,
            // -100) and (0, +100).
            X_LineD xline = new X_LineD(target.StartPoint, target.EndPoint);
            middle = xline.Middle;
            angle = target.Angle;
            x_x = ((width * Math.Cos(angle)) * 0.5);
            y_y = ((width * Math.Sin(angle)) * 0.5);
            Point3d[] p3ds = new Point3d[2]
            {
                new Point3d(middle[0]+y_y,middle[1]-x_x,0.0),
                new Point3d(middle[0]-y_y,middle[1]+x_x,0.0)
            };
            return p3ds;
        }
        /// <summary>
        /// 计算厚度集合标记夹点
        /// </summary>
        private List<Point3d> GetMarkGripPoints(Line target, ResultBuffer data)
        {
            // Item 3's text holds both the spacing list, read by Expression.GetJtouS, and a mark
            // width, read by Expression.GetValue. Each call gets its own copy of the text, since
            // both helpers take it by ref.
            string jtouText = Conversions.ToString(data.Cast<TypedValue>().ElementAtOrDefault(3).Value);
            List<int> ints = Expression.GetJtouS(ref jtouText);
            if (ints != null)
            {
                List<Point3d> markPoints = new List<Point3d>();
                string valueText = Conversions.ToString(data.Cast<TypedValue>().ElementAtOrDefault(3).Value);
                // Conversion.Val gives 0 for text with no leading number. The rounded value is
                // converted in a checked context, so a width beyond int range throws
                // OverflowException.
                int markWidth = checked((int)Math.Round(Conversion.Val(Expression.GetValue(ref valueText, StringTable.Get(8452), false))));
                Point3d lk = target.StartPoint;
                double xian_x = target.Angle;
                double xian_y = Math.Sin(xian_x);
                double xian_x2 = Math.Cos(xian_x);
                // The walk starts 50 units along the right-hand normal (sin, -cos) of the start
                // point, so mark grips sit beside the line, not on it.
                lk = new Point3d(lk.X + 50.0 * xian_y, lk.Y - 50.0 * xian_x2, 0.0);
                // Each spacing advances the walk. The mark is placed half a mark width back, and
                // the walk then steps back one full width. With spacings 1000 and 2000 and width
                // 20, marks fall at 990 and 2970 along the line, and the walk stands at 980, then
                // 2960.
                foreach (int num2 in ints)
                {
                    lk = new Point3d(lk.X + num2 * xian_x2, lk.Y + num2 * xian_y, 0.0);
                    markPoints.Add(new Point3d(lk.X - markWidth * 0.5 * xian_x2, lk.Y - markWidth * 0.5 * xian_y, 0.0));
                    lk = new Point3d(lk.X - markWidth * xian_x2, lk.Y - markWidth * xian_y, 0.0);
                }
                // An empty spacing list gives an empty list. Null is returned only when GetJtouS
                // returns null.
                return markPoints;
            }
            return null;
        }
        /// <summary>
        /// Moves one spacing mark of a type 3 or type 5 line and stores the new spacings in item
        /// 3's text. The first mark within 2 units of gripPoint is shifted by offset and snapped
        /// with X_LineD.RecentlyPt. If X_LineD.Contains rejects the result, the mark is deleted,
        /// which drops one spacing from the list. Only that one mark changes.
        /// </summary>
        private void MoveMarkGrip(Line target, ResultBuffer data, Point3d gripPoint, Vector3d offset)
        {

            string text = "";
            List<Point3d> markPoints = this.GetMarkGripPoints(target, data);
            if (markPoints != null)
            {
                string valueText = Conversions.ToString(data.Cast<TypedValue>().ElementAtOrDefault(3).Value);
                int markWidth = checked((int)Math.Round(Conversion.Val(Expression.GetValue(ref valueText, StringTable.Get(8488), false))));
                X_LineD lc = new X_LineD(target);
                int i = 0;
                int num2 = markPoints.Count - 1;
                while (i <= num2)
                {
                    Point3d aPoint = markPoints[i];
                    Tolerance ucjia = new Tolerance(2.0, 2.0);

                    if (gripPoint.IsEqualTo(aPoint, ucjia))
                    {
                        aPoint = markPoints[i] + offset;
                        aPoint = lc.RecentlyPt(aPoint);
                        if (lc.Contains(aPoint))
                        {
                            markPoints[i] = aPoint;
                            break;
                        }
                        else
                        {
                            markPoints.RemoveAt(i);
                            break;
                        }
                    }
                    i++;
                }
                Point3d p2;
                p2 = target.StartPoint;
                // carry holds the rounding remainder of one spacing and adds it to the next, so
                // rounding errors do not pile up along the line.
                int carry = 0;
                int num4 = markPoints.Count - 1;
                int j;
                j = 0;
                while (j <= num4)
                {
                    // The first distance is measured from the start point, and each later one from
                    // the previous mark.
                    X_LineD line = new X_LineD(p2, markPoints[j]);
                    // Converts the distance between neighbouring mark grips back into one stored
                    // spacing. GetMarkGripPoints puts each grip half a mark width (markWidth) back from
                    // the end of its span and then steps back one full markWidth. So the first spacing
                    // is distance + markWidth/2, and every later spacing is distance + markWidth. The carry
                    // from the previous rounding is also added.
                    long value = (long)Math.Round(line.Length + (((j == 0) ? (0.5 * markWidth) : markWidth) + carry));
                    // A spacing of zero or less is left out of the text. p2 still moves on to that
                    // mark, and carry keeps its previous value.
                    if (value > 0L)
                    {
                        // Rounds to a multiple of 50. A remainder under 30 in the hundred rounds
                        // down, 30 to 70 goes to the half, and over 70 goes up. For 1234 the
                        // result is 1250 and carry becomes -16, which is added to the next
                        // spacing.
                        double fraction = value / 100.0;
                        long rounded = (long)Math.Round(Math.Truncate(fraction));
                        fraction -= rounded;
                        rounded = rounded * 100L;
                        if (fraction >= 0.3 && fraction <= 0.7)
                        {
                            rounded += 50L;
                        }
                        else if (fraction > 0.7)
                        {
                            rounded += 100L;
                        }
                        carry = (int)(value - rounded);
                        // Each spacing is followed by a comma, giving for example "1250,2000,". If
                        // no marks are left, the text stays empty and that empty list is still
                        // written.
                        text = text + Conversions.ToString(rounded) + ",";
                    }
                    p2 = markPoints[j];
                    checked
                    {
                        j++;
                        continue;
                    }
                }
                // The new list replaces its entry in item 3 under the key from StringTable. The
                // record is rebuilt with the type from item 1 and with items 2 and 4 as read. The
                // finally block disposes the transaction even if the write throws.
                Transaction t = AcadHelper.GetTransaction();
                try
                {
                    string t2 = Conversions.ToString(data.Cast<TypedValue>().ElementAtOrDefault(3).Value);
                    Expression.SetValue(ref t2, StringTable.Get(8530), text);
                    Line ent = target;
                    int index = Conversions.ToInteger(data.Cast<TypedValue>().ElementAtOrDefault(1).Value);
                    ent.XData = BarCounter.FromIndex(index, new object[6]
                    {
                        1071,
                        data.Cast<TypedValue>().ElementAtOrDefault(2).Value,
                        1000,
                        t2,
                        1010,
                        data.Cast<TypedValue>().ElementAtOrDefault(4).Value
                    });
                    t.Commit();
                }
                finally
                {
                    if (t != null)
                    {
                        t.Dispose();
                    }
                }
            }

        }

        /// <summary>
        /// Type 6 form of MoveMarkGrip. The mark is moved or deleted the same way, but the first
        /// spacing is rounded together with the start offset from item 4. The record is written
        /// back as type 6 and keeps item 5.
        /// </summary>
        private void MoveMarkGripWithOffset(Line target, ResultBuffer data, Point3d gripPoint, Vector3d offset)
        {

            string text = "";
            List<Point3d> markPoints = this.GetMarkGripPoints(target, data);
            if (markPoints != null)
            {
                string valueText = Conversions.ToString(data.Cast<TypedValue>().ElementAtOrDefault(3).Value);
                int markWidth = checked((int)Math.Round(Conversion.Val(Expression.GetValue(ref valueText, StringTable.Get(8592), false))));
                X_LineD lc = new X_LineD(target);
                int i = 0;
                int num2 = markPoints.Count - 1;
                while (i <= num2)
                {
                    Point3d aPoint = markPoints[i];
                    Tolerance ucjia = new Tolerance(2.0, 2.0);

                    if (gripPoint.IsEqualTo(aPoint, ucjia))
                    {
                        aPoint = markPoints[i] + offset;
                        aPoint = lc.RecentlyPt(aPoint);
                        if (lc.Contains(aPoint))
                        {
                            markPoints[i] = aPoint;
                            break;
                        }
                        else
                        {
                            markPoints.RemoveAt(i);
                            break;
                        }

                    }

                    i++;
                }

                Point3d p2;
                p2 = target.StartPoint;
                int carry = 0;
                long cornerLength = 0;
                string barText = Conversions.ToString(data.Cast<TypedValue>().ElementAtOrDefault(3).Value);
                // numBar is the ZJ1 value that NumericParser reads from item 3's text, rounded and
                // converted in a checked context.
                NumericParser parser = new NumericParser(ref barText, false);
                int numBar = checked((int)Math.Round((double)parser.ZJ1));
                object obj = data.Cast<TypedValue>().ElementAtOrDefault(4).Value;
                Point3d p3d_4 = (obj == null) ? default(Point3d) : (Point3d)obj;
                var x = p3d_4.X;
                var y = p3d_4.Y;
                var z = p3d_4.Z;
                // When the start has a sideways offset (Y of item 4), the first spacing is
                // measured from the offset corner, not from the start point. cornerLength is that extra
                // length: the diagonal sqrt(X²+Y²), plus Z, less part of the bar value. For
                // example, X=0, Y=300, Z=0 and bar 20 give 300 - 40 = 260.
                if (y != 0.0)
                {
                    // The diagonal is rounded to a whole number before Z is added. With X = 0 it
                    // is just |Y|.
                    double ccwDist = Math.Abs(Math.Sqrt((Math.Pow(x, 2.0) + Math.Pow(y, 2.0))));
                    cornerLength = (long)Math.Round(ccwDist);
                    cornerLength = (long)Math.Round(cornerLength + z);
                    if (x == 0)
                    {
                        cornerLength -= 2 * numBar;
                        if (z > 0)
                        {
                            cornerLength -= 2 * numBar;
                        }
                    }
                    else
                    {
                        // Math.Round rounds halves to even. For example, X = 400, Y = 300, Z = 0
                        // and bar 20 give 500 - 10 = 490; with bar 21, 500 - 10.5 = 489.5 rounds
                        // to 490.
                        cornerLength = (long)Math.Round(cornerLength - 0.5 * numBar);
                        if (z > 0)
                        {
                            cornerLength = (long)Math.Round(cornerLength - 0.5 * numBar);
                        }
                    }
                }

                int j;
                j = 0;
                int num8 = markPoints.Count - 1;
                while (j <= num8)
                {
                    X_LineD line = new X_LineD(p2, markPoints[j]);
                    // The first spacing adds half a mark width and later ones a full width,
                    // matching how GetMarkGripPoints placed the marks.
                    long value = (long)Math.Round(line.Length + (((j == 0) ? (0.5 * markWidth) : markWidth) + carry));
                    // cornerLength is added only to the first segment, so the 50-step rounding applies to
                    // the full length from the offset corner.
                    if (j == 0)
                    {
                        value = value + cornerLength;
                    }
                    if (value > 0L)
                    {
                        double fraction = value / 100.0;
                        long rounded = (long)Math.Round(Math.Truncate(fraction));
                        fraction -= rounded;
                        rounded = rounded * 100L;
                        if (fraction >= 0.3 && fraction <= 0.7)
                        {
                            rounded += 50L;
                        }
                        else if (fraction > 0.7)
                        {
                            rounded += 100L;
                        }
                        // carry is taken before cornerLength is removed. value and rounded both
                        // include it, so the remainder is the same as for the spacing alone.
                        carry = (int)(value - rounded);
                        // After rounding, cornerLength is removed again, so the stored first spacing stays
                        // measured from the start point. For example, 700 + 260 = 960 rounds to
                        // 1000, and 1000 - 260 = 740 is stored.
                        if (j == 0)
                        {
                            rounded -= cornerLength;
                        }
                        text = text + Conversions.ToString(rounded) + ",";
                    }
                    p2 = markPoints[j];
                    checked
                    {
                        j++;
                        continue;
                    }
                }
                Transaction t = AcadHelper.GetTransaction();
                try
                {
                    string t2 = Conversions.ToString(data.Cast<TypedValue>().ElementAtOrDefault(3).Value);
                    Expression.SetValue(ref t2, StringTable.Get(8676), text);
                    Line ent = target;
                    // The record is written as type 6 with eight items, keeping items 2, 4 and 5
                    // as read and only item 3's text changed.
                    int index = 6;
                    ent.XData = BarCounter.FromIndex(index, new object[8]
                    {
                  1041,
                  data.Cast<TypedValue>().ElementAtOrDefault(2).Value,
                  1000,
                  t2,
                  1012,
                  data.Cast<TypedValue>().ElementAtOrDefault(4).Value,
                  1013,
                  data.Cast<TypedValue>().ElementAtOrDefault(5).Value
                  });
                    t.Commit();
                }
                finally
                {
                    if (t != null)
                    {
                        t.Dispose();
                    }
                }
            }
        }

        /// <summary>
        /// Handles a drag, taking grips[0] as the dragged grip; its type and the record type pick
        /// the action. Each action rewrites the XData record, and only the type 3 width drag also
        /// moves the line itself.
        /// </summary>
        public override void MoveGripPointsAt(Entity entity, GripDataCollection grips, Vector3d offset, MoveGripPointsFlags bitFlags)
        {

            Autodesk.AutoCAD.DatabaseServices.Line ent = (Line)entity;
            ResultBuffer rb = ent.GetXDataForApplication(Dux.Default.Appname);
            if ((rb != null)&&(rb.AsArray().Length >= 5))
            {
                Point3d p3d_2;
                int i;
                Point3d[] p;
                X_LineD LC;
                Point3d spot;
                double[] xds_2;
                double[] xds_3;
                double L;
                X_LineD LC2;
                Vector3d e;
                Transaction t;
                Point3d p2;
                Point3d spot_1;
                X_LineD LC_2;
                Point3d p3d_11;
                double wd;
                Transaction t2;
                Transaction t3;
                ResultBuffer ys;
                int index;
                ArcOffsetGrip aYixu;
                Point3d startOffset;
                Point3d endOffset;
                Tolerance ucjia;
                Point3d[] p3ds;
                int num5;
                X_LineD LX;
                X_LineD line;
                X_LineD entLine;
                double startAlong;
                double startSide;
                double endAlong;
                double endSide;
                double endHook;
                double endHookLength;
                if (Operators.ConditionalCompareObjectEqual(rb.Cast<TypedValue>().ElementAtOrDefault(1).Value, 3, false))
                {
                    spot = grips[0].GripPoint;
                    object obj = rb.Cast<TypedValue>().ElementAtOrDefault(4).Value;
                    Point3d point;
                    if (obj == null)
                    {
                        point = default(Point3d);
                    }
                    else
                    {
                        point = (Point3d)obj;
                    }
                    p3d_2 = point;
                    p = GetEndGripPoints(ent, p3d_2.X);
                    LC_2 = new X_LineD(p[0], p[1]);
                    i = 1;
                    // An ArcGrip here is one of the two width grips. The one within 2 units of
                    // p[0] is treated as moved, otherwise p[1]. p3ds is the same array as p, so
                    // the offset lands in p.
                    if (grips[0] is ArcGrip)
                    {
                        ucjia = new Tolerance(2.0, 2.0);
                        if (p[0].IsEqualTo(spot, ucjia))
                        {
                            i = 0;
                        }
                        p3ds = p;
                        num5 = i;
                        p3ds[num5] = p3ds[num5] + offset;
                        // Both grips are snapped with LC_2.RecentlyPt onto the line through their
                        // old positions, so only the drag across the line counts. The line then
                        // follows the new centre and the width becomes their distance. Example:
                        // width 200, upper grip dragged up 50: grips at -100 and +150, the line
                        // moves up 25 and the width becomes 250.
                        spot = LC_2.RecentlyPt(p[0]);
                        p2 = LC_2.RecentlyPt(p[1]);
                        xds_2 = new X_LineD(ent.StartPoint, ent.EndPoint).Middle;
                        line = new X_LineD(spot, p2);
                        xds_3 = line.Middle;
                        e = new Vector3d(xds_3[0] - xds_2[0], xds_3[1] - xds_2[1], 0.0);
                        // Both ends move by the same vector, so the line keeps its length and
                        // direction.
                        ent.StartPoint += e;
                        ent.EndPoint += e;
                        L = line.Length;
                        // The width is stored only when it is over 100. A smaller result still
                        // shifts the line but leaves item 4 unchanged.
                        if (L > 100.0)
                        {
                            t = AcadHelper.GetTransaction();
                            try
                            {
                                // The record is rebuilt as type 3 with items 2 and 3 kept and item
                                // 4's X replaced by the new width, keeping its Y and Z.
                                ent.XData = BarCounter.FromIndex(3, new object[6]
                                {
                                    1071,
                                    rb.Cast<TypedValue>().ElementAtOrDefault(2).Value,
                                    1000,
                                    rb.Cast<TypedValue>().ElementAtOrDefault(3).Value,
                                    1010,
                                    new Point3d(L, p3d_2.Y, p3d_2.Z)
                                });
                                t.Commit();
                            }
                            finally
                            {
                                if (t != null)
                                {
                                    t.Dispose();
                                }
                            }
                        }
                    }
                    else if (grips[0] is ArcMidGrip)
                    {
                        MoveMarkGrip(ent, rb, spot, offset);
                    }
                }
                else if (Operators.ConditionalCompareObjectEqual(rb.Cast<TypedValue>().ElementAtOrDefault(1).Value, 5, false))
                {
                    // For type 5, an ArcGrip drag is snapped onto the line, and its distance from
                    // the start point becomes item 4's X. Y and Z are kept.
                    p2 = grips[0].GripPoint;
                    object obj2 = rb.Cast<TypedValue>().ElementAtOrDefault(4).Value;
                    Point3d point_V3;
                    if (obj2 == null)
                    {
                        point_V3 = default(Point3d);
                    }
                    else
                    {
                        point_V3 = (Point3d)obj2;
                    }
                    p3d_2 = point_V3;
                    if (grips[0] is ArcGrip)
                    {
                        p2 += offset;
                        LC = new X_LineD(ent);
                        spot_1 = LC.RecentlyPt(p2);
                        LC = new X_LineD(ent.StartPoint, spot_1);
                        // wd is a length, so a grip snapped before the start point also gives a
                        // positive value.
                        wd = LC.Length;

                        t2 = AcadHelper.GetTransaction();
                        try
                        {
                            ent.XData = BarCounter.FromIndex(5, new object[6]
                            {
                                1071,
                                rb.Cast<TypedValue>().ElementAtOrDefault(2).Value,
                                1000,
                                rb.Cast<TypedValue>().ElementAtOrDefault(3).Value,
                                1010,
                                new Point3d(wd, p3d_2.Y, p3d_2.Z)
                            });
                            t2.Commit();
                        }
                        finally
                        {
                            if (t2 != null)
                            {
                                t2.Dispose();
                            }
                        }
                    }
                    else if (grips[0] is ArcMidGrip)
                    {
                        MoveMarkGrip(ent, rb, p2, offset);
                    }

                }
                else if (Operators.ConditionalCompareObjectEqual(rb.Cast<TypedValue>().ElementAtOrDefault(1).Value, 6, false))
                {

                    // Type 6 handles three grip kinds. The width grip rewrites item 2, an offset
                    // grip rewrites item 4 or 5 according to its Num, and a mark grip goes to
                    // MoveMarkGripWithOffset.
                    spot_1 = grips[0].GripPoint;

                    if (grips[0] is ArcGrip)
                    {
                        spot_1 += offset;
                        LC_2 = new X_LineD(ent);
                        p3d_11 = LC_2.RecentlyPt(spot_1);
                        LC_2 = new X_LineD(ent.StartPoint, p3d_11);
                        wd = LC_2.Length;
                        t3 = AcadHelper.GetTransaction();
                        try
                        {
                            // The width grip's distance from the start point replaces item 2, and
                            // items 3 to 5 are carried over as read.
                            ys = BarCounter.FromIndex(6, new object[8]
                            {
                                1041,
                                wd,
                                1000,
                                rb.Cast<TypedValue>().ElementAtOrDefault(3).Value,
                                1012,
                                rb.Cast<TypedValue>().ElementAtOrDefault(4).Value,
                                1013,
                                rb.Cast<TypedValue>().ElementAtOrDefault(5).Value
                            });
                            ent.XData = ys;
                            t3.Commit();
                        }
                        finally
                        {
                            if (t3 != null)
                            {
                                t3.Dispose();
                            }
                        }
                    }
                    else if (grips[0] is ArcOffsetGrip)
                    {
                        spot_1 += offset;
                        // Num follows the numbering in GetGripPoints: 0 and 1 on the start side, 2
                        // and 3 on the end side.
                        aYixu = (ArcOffsetGrip)grips[0];
                        index = aYixu.Num;
                        object obj3 = rb.Cast<TypedValue>().ElementAtOrDefault(4).Value;
                        Point3d point2;
                        if (obj3 == null)
                        {
                            point2 = default(Point3d);
                        }
                        else
                        {
                            point2 = (Point3d)obj3;
                        }
                        startOffset = point2;
                        object obj4 = rb.Cast<TypedValue>().ElementAtOrDefault(5).Value;
                        Point3d point3;
                        if (obj4 == null)
                        {
                            point3 = default(Point3d);
                        }
                        else
                        {
                            point3 = (Point3d)obj4;
                        }
                        endOffset = point3;
                        entLine = new X_LineD(ent);
                        // spot2 is the dragged point snapped onto the line. Distances along the
                        // line are measured to spot2, and the sideways distance runs from spot2 to
                        // the dragged point.
                        Point3d spot2 = entLine.RecentlyPt(spot_1);
                        switch (index)
                        {
                            // Grip 0 sets the start Z length: the distance from the start point to
                            // spot2, less item 4's X. When X is 0, the sign comes from the side
                            // the grip lies on, using CrossProduct on the line after RotationS.
                            case 0:
                                LC = new X_LineD(spot2, ent.StartPoint);
                                wd = LC.Length - startOffset.X;
                                // Below 50 the Z length is cleared. GetGripPoints then shows grip
                                // 0 at 50 beyond the sideways grip again.
                                if (wd < 50.0)
                                {
                                    wd = 0.0;
                                }
                                else
                                {
                                    // Otherwise the length is adjusted by adding
                                    // BarCounter.RoundOffset's result for it.
                                    wd += BarCounter.RoundOffset(wd);
                                    if (startOffset.X == 0)
                                    {
                                        LX = new X_LineD(ent);
                                        LX.RotationS();
                                        if (LX.CrossProduct(spot_1) == -1)
                                        {
                                            wd *= -1;
                                        }
                                    }
                                }
                                startOffset = new Point3d(startOffset.X, startOffset.Y, wd);
                                break;
                            // Grip 1 sets the start X and Y. Y becomes negative when CrossProduct
                            // returns 1. An along distance under 100 is dropped to 0, and Y is
                            // then adjusted by RoundOffset.
                            case 1:
                                LC = new X_LineD(spot2, ent.StartPoint);
                                line = LC;
                                startAlong = line.Length;
                                LC = new X_LineD(spot2, spot_1);
                                line = LC;
                                startSide = line.Length;
                                // A sideways distance under 50 clears both X and Y. GetGripPoints
                                // then shows only grip 1, 100 units before the start.
                                if (startSide < 50.0)
                                {
                                    startAlong = 0.0;
                                    startSide = 0.0;
                                }
                                else
                                {
                                    if (entLine.CrossProduct(spot_1) == 1)
                                    {
                                        startSide *= -1;
                                    }
                                    if (startAlong < 100.0)
                                    {
                                        startAlong = 0.0;
                                        startSide += BarCounter.RoundOffset(startSide);
                                    }
                                }
                                // Z is kept as stored, but is made positive when X is not 0.
                                wd = startOffset.Z;
                                if (startAlong != 0.0)
                                {
                                    wd = Math.Abs(wd);
                                }
                                startOffset = new Point3d(startAlong, startSide, wd);
                                break;
                            // Grip 2 applies grip 1's rules to the end offset in item 5, measuring
                            // along from the end point.
                            case 2:
                                LC = new X_LineD(spot2, ent.EndPoint);
                                line = LC;
                                endAlong = line.Length;
                                LC = new X_LineD(spot2, spot_1);
                                line = LC;
                                endSide = line.Length;
                                if (endSide < 50.0)
                                {
                                    endAlong = 0.0;
                                    endSide = 0.0;
                                }
                                else
                                {
                                    if (entLine.CrossProduct(spot_1) == 1)
                                    {
                                        endSide *= -1;
                                    }
                                    if (endAlong < 100.0)
                                    {
                                        endAlong = 0.0;
                                        endSide += BarCounter.RoundOffset(endSide);
                                    }
                                }
                                endHook = endOffset.Z;
                                if (endAlong != 0.0)
                                {
                                    endHook = Math.Abs(endHook);
                                }
                                endOffset = new Point3d(endAlong, endSide, endHook);
                                break;
                            // Grip 3 mirrors grip 0 for the end Z length. The line is taken from
                            // end to start before RotationS, so the side test is seen from the
                            // end.
                            case 3:
                                LC = new X_LineD(spot2, ent.EndPoint);
                                line = LC;
                                endHookLength = line.Length - endOffset.X;
                                if (endHookLength < 50.0)
                                {
                                    endHookLength = 0.0;
                                }
                                else
                                {
                                    endHookLength += BarCounter.RoundOffset(endHookLength);
                                    if (endOffset.X == 0)
                                    {
                                        LC2 = new X_LineD(ent.EndPoint, ent.StartPoint);
                                        LC2.RotationS();
                                        if (LC2.CrossProduct(spot_1) == -1)
                                        {
                                            endHookLength *= -1;
                                        }
                                    }
                                }
                                endOffset = new Point3d(endOffset.X, endOffset.Y, endHookLength);
                                break;
                        }
                        // Both offsets are written back, with only the one picked by Num changed;
                        // items 2 and 3 are kept.
                        t3 = AcadHelper.GetTransaction();
                        try
                        {
                            ys = BarCounter.FromIndex(6, new object[8]
                            {
                                1041,
                                rb.Cast<TypedValue>().ElementAtOrDefault(2).Value,
                                1000,
                                rb.Cast<TypedValue>().ElementAtOrDefault(3).Value,
                                1012,
                                startOffset,
                                1013,
                                endOffset
                            });
                            ent.XData = ys;
                            t3.Commit();
                        }
                        finally
                        {
                            if (t3 != null)
                            {
                                t3.Dispose();
                            }
                        }
                    }
                    else if (grips[0] is ArcMidGrip)
                    {
                        // The grip point is passed before the offset is applied, since spot_1 was
                        // not shifted on this path.
                        this.MoveMarkGripWithOffset(ent, rb, spot_1, offset);
                    }


                }

                int gripIndex;
                gripIndex = 0;
                int lastIndex = grips.Count - 1;
                while (gripIndex <= lastIndex)
                {
                    // All custom grips are removed before the base call, so the base only moves
                    // the line's standard grips. The index stays after each removal so the entry
                    // shifted into its place is checked next.
                    if (grips[gripIndex] is ArcGrip | grips[gripIndex] is ArcMidGrip | grips[gripIndex] is ArcOffsetGrip)
                    {
                        grips.Remove(grips[gripIndex]);
                        checked
                        {
                            lastIndex--;
                            continue;
                        }
                    }
                    checked
                    {
                        gripIndex++;
                        continue;
                    }
                }
            }
            // The base call runs for every line, so lines without a matching record keep the
            // standard line grip behaviour.
            base.MoveGripPointsAt(entity, grips, offset, bitFlags);
        }
    }
}
