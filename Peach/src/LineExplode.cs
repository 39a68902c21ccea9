/*
 * Turns lines tagged with "Steel" extended data into drawn reinforcement bars when they are
 * exploded, by overriding Explode in an AutoCAD transform overrule. Explode reads the kind from
 * the second xdata entry, replaces the line's XData, passes the buffer it already fetched to one
 * draw path, adds every new polyline and text to the entity set, and erases the source line.
 * DrawBeam, DrawMingJin and DrawBan draw the bar outline with its hooks, then parse the expression
 * in entry 3 one value at a time, writing the expression back into the buffer after each call, so
 * the order of those calls matters. When that expression yields a list of lengths, DrawBeam and
 * DrawBan pass it to DrawSegments and DrawMingJin passes it to DrawMingJinSegments, which mark
 * joints or laps along the line and label each piece. Kind 11 walks its own joints, taken from
 * point entries at index 9 and later.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.DatabaseServices;

namespace Peach
{
    /// <summary>
    /// Only Explode is overridden, so every other transform operation keeps the TransformOverrule
    /// base behaviour.
    /// </summary>
    public class LineExplode : TransformOverrule
    {
        public LineExplode()
        {
        }

        /// <summary>
        /// Replaces the normal explode for lines that carry "Steel" extended data with at least
        /// five entries. The value of the second entry (the kind) picks the drawing: 5
        /// gives a beam bar, 6 gives a MingJin bar, 3 gives a Ban bar and 11 gives a bar with
        /// joints and per-segment lengths. Any other line falls through to the base explode.
        /// </summary>
        public override void Explode(Entity entity, DBObjectCollection entitySet)
        {
            // Precondition: the entity must be a Line, because this cast throws for any other
            // entity type.
            Line line = (Line)entity;
            // The buffer is read once, before any branch replaces the line's XData. Every draw
            // method reads its values from this buffer, not from the line.
            ResultBuffer resultBuffer = line.GetXDataForApplication("Steel");
            // Used wherever an xdata entry's Value is null, so a missing point reads as (0,0,0).
            // That makes every size or hook test below come out false.
            Point3d zero = default(Point3d);
            if (resultBuffer != null && resultBuffer.AsArray().Length >= 5)
            {
                // Entry 1 holds the kind. ConditionalCompareObjectEqual compares the boxed value
                // by Visual Basic rules, so a short or an int holding 5 both match.
                if (Operators.ConditionalCompareObjectEqual(NewLateBinding.LateGet(Enumerable.ElementAtOrDefault(resultBuffer.Cast<object>(), 1), null, "Value", new object[] {}, null, null, null), 5, false))
                {
                    // Setting XData and calling Erase both need write access, so the line is
                    // upgraded first. Each kind branch repeats the same order: upgrade, clear
                    // XData, draw into entitySet, erase, return.
                    line.UpgradeOpen();
                    line.XData = BarCounter.ClearXData();
                    DrawBeam(line, resultBuffer, entitySet);
                    line.Erase(true);
                    // Returning here skips base.Explode, so the line is not also exploded the
                    // default way.
                    return;
                }

                // Same sequence as the kind-5 branch, with MingJin drawing.
                if (Operators.ConditionalCompareObjectEqual(NewLateBinding.LateGet(Enumerable.ElementAtOrDefault(resultBuffer.Cast<object>(), 1), null, "Value", new object[] {}, null, null, null), 6, false))
                {
                    line.UpgradeOpen();
                    line.XData = BarCounter.ClearXData();
                    DrawMingJin(line, resultBuffer, entitySet);
                    line.Erase(true);
                    return;
                }

                // Same sequence again, with Ban drawing.
                if (Operators.ConditionalCompareObjectEqual(NewLateBinding.LateGet(Enumerable.ElementAtOrDefault(resultBuffer.Cast<object>(), 1), null, "Value", new object[] {}, null, null, null), 3, false))
                {
                    line.UpgradeOpen();
                    line.XData = BarCounter.ClearXData();
                    DrawBan(line, resultBuffer, entitySet);
                    line.Erase(true);
                    return;
                }

                // Kind 11 reads entries 2 to 8: entries 2 and 3 are the label parts, 4 is a second
                // label, 5 and 6 are hook points, 7 holds text heights and 8 is the label offset
                // along the line. Joint points follow from index 9.
                if (Operators.ConditionalCompareObjectEqual(NewLateBinding.LateGet(Enumerable.ElementAtOrDefault(resultBuffer.Cast<object>(), 1), null, "Value", new object[] {}, null, null, null), 11, false))
                {
                    line.UpgradeOpen();
                    line.XData = BarCounter.ClearXData();
                    // TransInfo supplies the 2D start, end, direction, text direction, length and
                    // Side sign used for every position in this branch.
                    CalSteelLine.TransInfo info = new CalSteelLine.TransInfo(line);
                    // Both flags start true. Each is cleared when the first or last piece is
                    // shorter than 300, and both are handed to CreateBarPolyline at the end.
                    bool startValid = true;
                    bool endValid = true;

                    object sizeValue = NewLateBinding.LateGet(Enumerable.ElementAtOrDefault(resultBuffer.Cast<object>(), 7), null, "Value", new object[] {}, null, null, null);
                    Point3d textSizes;
                    // X is the height of the length labels, Y of the main label and Z of the
                    // second label. A height of 50 or less suppresses that text.
                    if (sizeValue == null) {textSizes = zero;} else {textSizes = (Point3d)sizeValue;}

                    double offset = Conversions.ToDouble(NewLateBinding.LateGet(Enumerable.ElementAtOrDefault(resultBuffer.Cast<object>(), 8), null, "Value", new object[] {}, null, null, null));
                    // The offset is passed by reference together with the bar length, so the call
                    // can change it before it is used for both the main label and the plain length
                    // label.
                    DrawaSteelLine.TextPoint(ref offset, info.Length);
                    // The main label sits offset along the line and 50 units off it, on the side
                    // that Side selects through the perpendicular.
                    Point2d textPosition = info.StartPoint + info.Direction * offset + AcadHelper.GetPerpendicular(info.Direction) * checked(50 * info.Side);

                    string mainLabel = Conversions.ToString(NewLateBinding.LateGet(Enumerable.ElementAtOrDefault(resultBuffer.Cast<object>(), 2), null, "Value", new object[] {}, null, null, null));
                    // RaiseA only rewrites the local copy, so entry 2 in the buffer keeps its raw
                    // text for GetDiameter below.
                    Expression.RaiseA(ref mainLabel);
                    mainLabel = Conversions.ToString(Operators.ConcatenateObject(mainLabel, NewLateBinding.LateGet(Enumerable.ElementAtOrDefault(resultBuffer.Cast<object>(), 3), null, "Value", new object[] {}, null, null, null)));
                    string secondLabel = Conversions.ToString(NewLateBinding.LateGet(Enumerable.ElementAtOrDefault(resultBuffer.Cast<object>(), 4), null, "Value", new object[] {}, null, null, null));
                    // When the second label ends with this table string, its last character is cut
                    // off. The remainder is moved in front of the main label, joined by another
                    // table string, and the second label is emptied so it is not drawn.
                    if (secondLabel.EndsWith(StringTable.Get(56390)))
                    {
                        // Substring removes exactly one trailing character.
                        secondLabel = secondLabel.Substring(0, checked(secondLabel.Length - 1));
                        mainLabel = secondLabel + StringTable.Get(56396) + mainLabel;
                        secondLabel = "";
                    }

                    if (textSizes.Y > 50.0d)
                    {
                        DBText mainText = BarCounter.CreateText(mainLabel, AcadHelper.ToPoint3d(textPosition), textSizes.Y, AcadHelper.ToVector3d(info.TextDirection), line.Layer, line.Color, 1);
                        mainText.WidthFactor = 0.7;
                        entitySet.Add(mainText);
                    }

                    if (Operators.CompareString(secondLabel, "", false) != 0 && textSizes.Z > 50.0d)
                    {
                        // The second label is stacked further out by the main text height plus 10.
                        // For example, Y = 250 moves it 260 beyond the main label.
                        textPosition += AcadHelper.GetPerpendicular(info.Direction) * ((textSizes.Y + 10.0d) * info.Side);
                        DBText secondText = BarCounter.CreateText(secondLabel, AcadHelper.ToPoint3d(textPosition), textSizes.Z, AcadHelper.ToVector3d(info.TextDirection), line.Layer, line.Color, 1);
                        secondText.WidthFactor = 0.7;
                        entitySet.Add(secondText);
                    }

                    // Length labels go on the opposite side of the line from the main label, at a
                    // distance of X + 50. For example, X = 200 puts them 250 away.
                    Vector2d labelOffset = AcadHelper.GetPerpendicular(info.Direction) * ((textSizes.X + 50.0d) * info.Side);
                    textPosition = info.StartPoint - labelOffset;
                    // current walks along the bar from the start, one joint at a time. Each
                    // joint's X is a distance from the previous joint, or from the start for the
                    // first joint.
                    Point2d current = info.StartPoint;
                    double diameter = CalSteelLine.GetDiameter(Conversions.ToString(NewLateBinding.LateGet(Enumerable.ElementAtOrDefault(resultBuffer.Cast<object>(), 2), null, "Value", new object[] {}, null, null, null)));

                    object startValue = NewLateBinding.LateGet(Enumerable.ElementAtOrDefault(resultBuffer.Cast<object>(), 5), null, "Value", new object[] {}, null, null, null);
                    Point3d startHook;
                    if (startValue == null) {startHook = zero;} else {startHook = (Point3d)startValue;}
                    int startHookLength = CalSteelLine.GetHookLength(startHook, diameter);

                    object endValue = NewLateBinding.LateGet(Enumerable.ElementAtOrDefault(resultBuffer.Cast<object>(), 6), null, "Value", new object[] {}, null, null, null);
                    Point3d endHook;
                    if (endValue == null) {endHook = zero;} else {endHook = (Point3d)endValue;}
                    int endHookLength = CalSteelLine.GetHookLength(endHook, diameter);

                    TypedValue[] values = resultBuffer.AsArray();
                    // With nine entries or fewer there are no joints, and the else branch draws
                    // one total length label instead.
                    if (values.Length > 9)
                    {
                        // lastHalf carries half of the previous joint's Z, so each piece counts
                        // half of the joint at each end. Neighbouring pieces therefore overlap by
                        // a whole Z.
                        double lastHalf = 0.0d;
                        int jointIndex = 0;
                        for (int index = 9; index <= values.Length - 1; index++)
                        {
                            // Only entries with xdata point group code 1010 are joints. Any other
                            // entry at index 9 or later is skipped and does not advance
                            // jointIndex.
                            if (values[index].TypeCode == 1010)
                            {
                                object jointValue = values[index].Value;
                                Point3d joint;
                                if (jointValue == null) {joint = zero;} else {joint = (Point3d)jointValue;}
                                // Only the first joint can clear startValid, when it lies less
                                // than 300 from the start. The non-short-circuit & evaluates both
                                // sides, which is harmless here.
                                if (jointIndex == 0 & joint.X < 300.0d)
                                {
                                    startValid = false;
                                }

                                current += info.Direction * joint.X;
                                // Each mark polyline takes the source line's colour index and
                                // layer so it matches the bar.
                                Polyline[] marks = CalSteelLine.CreateJointMarks(info, current.X, current.Y, joint);
                                for (int markIndex = 0; markIndex <= marks.Length - 1; markIndex++)
                                {
                                    marks[markIndex].SetDatabaseDefaults();
                                    marks[markIndex].ColorIndex = line.ColorIndex;
                                    marks[markIndex].Layer = line.Layer;
                                    entitySet.Add(marks[markIndex]);
                                }

                                // lastHalf and textPosition only advance inside this block. When
                                // length labels are off, the rest length below therefore counts no
                                // joint half.
                                if (textSizes.X > 50.0d)
                                {
                                    double half = joint.Z / 2.0d;
                                    textPosition += info.Direction * joint.X;
                                    // Example: the first joint has X = 2000 and Z = 600, so half =
                                    // 300 and the piece is 2000 + 0 + 300 = 2300. A second joint
                                    // with X = 3000 and Z = 600 gives 3000 + 300 + 300 = 3600.
                                    int segmentLength = checked((int)Math.Round(joint.X + lastHalf + half));
                                    // This shift centres the label on the piece. For the first
                                    // piece, shift = 300 − 1150 = −850, so the text lands at 2000
                                    // − 850 = 1150, the middle of 0..2300. For the second piece it
                                    // lands at 5000 − 1500 = 3500, the middle of 1700..5300.
                                    double shift = half - segmentLength / 2.0d;
                                    lastHalf = half;
                                    // A piece that rounds to zero or less gets no label.
                                    if (segmentLength > 0)
                                    {
                                        DBText segmentText = BarCounter.CreateText(Conversions.ToString(segmentLength), AcadHelper.ToPoint3d(textPosition + info.Direction * shift), textSizes.X, AcadHelper.ToVector3d(info.TextDirection), line.Layer, line.Color, 1);
                                        segmentText.WidthFactor = 0.7;
                                        entitySet.Add(segmentText);
                                    }
                                }

                                jointIndex = checked(jointIndex + 1);
                            }
                        }

                        Vector2d rest = current - info.EndPoint;
                        // The rest runs from the last joint to the end, plus that joint's half.
                        // Example: on an 8000 bar with the last joint at 5000 and lastHalf 300,
                        // restLength = 3000 + 300 = 3300.
                        int restLength = checked((int)Math.Round(rest.Length + lastHalf));
                        // Subtracting lastHalf again tests the bare distance from the last joint
                        // to the end. Under 300 clears endValid.
                        if (restLength - lastHalf < 300.0d)
                        {
                            endValid = false;
                        }

                        // Continuing the example, restShift = 1650 − 300 = 1350, so the label sits
                        // at 6350, the middle of 4700..8000.
                        double restShift = restLength / 2.0d - lastHalf;
                        if (restLength > 0 && textSizes.X > 50.0d)
                        {
                            DBText restText = BarCounter.CreateText(Conversions.ToString(restLength), AcadHelper.ToPoint3d(current + info.Direction * restShift - labelOffset), textSizes.X, AcadHelper.ToVector3d(info.TextDirection), line.Layer, line.Color, 1);
                            restText.WidthFactor = 0.7;
                            entitySet.Add(restText);
                        }
                    }
                    else
                    {
                        if (textSizes.X > 50.0d)
                        {
                            // Without joints, a single rounded total length is placed on the
                            // length-label side, level with the main label along the line.
                            long totalLength = checked((long)Math.Round(info.Length));
                            DBText lengthText = BarCounter.CreateText(Conversions.ToString(totalLength), AcadHelper.ToPoint3d(textPosition + info.Direction * offset), textSizes.X, AcadHelper.ToVector3d(info.TextDirection), line.Layer, line.Color, 1);
                            lengthText.WidthFactor = 0.7;
                            entitySet.Add(lengthText);
                        }
                    }

                    // The flag order is fixed: index 0 is the start and index 1 is the end.
                    bool[] flags = new bool[2];
                    flags[0] = startValid;
                    flags[1] = endValid;
                    // The bar outline gets the full xdata array, joint points included, together
                    // with the two flags.
                    Polyline barLine = CalSteelLine.CreateBarPolyline(info, values, flags);
                    barLine.SetDatabaseDefaults();
                    barLine.ColorIndex = line.ColorIndex;
                    barLine.Layer = line.Layer;
                    entitySet.Add(barLine);
                    // Erasing here removes the source line; only the generated entities remain in
                    // entitySet.
                    line.Erase(true);
                    return;
                }
            }

            // Reached when there is no "Steel" xdata, fewer than five entries, or a kind other
            // than 5, 6, 3 or 11.
            base.Explode(entity, entitySet);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void DrawBeam(Line line, ResultBuffer resultBuffer, DBObjectCollection types)
        {
            Point3d startPoint = line.StartPoint;
            Point3d endPoint = line.EndPoint;
            object hookValue = NewLateBinding.LateGet(Enumerable.ElementAtOrDefault(resultBuffer.Cast<object>(), 4), null, "Value", new object[] {}, null, null, null);
            Point3d hooks;
            if (hookValue == null) {hooks = default(Point3d);} else {hooks = (Point3d)hookValue;}
            double angle = line.Angle;
            Vector3d vecA = endPoint - startPoint;
            int num = 1;
            // Lines that point left, or straight down, get a text vector turned to read left to
            // right, and num becomes −1 to swap the perpendicular side. Example: (1000,0)→(0,0)
            // gives vecA (−1000,0), which becomes (1000,0) with num −1.
            if (vecA.X <= (0.0d) & !(vecA.X == (0.0d) & vecA.Y > (0.0d)))
            {
                if (vecA.X < (0.0d) & vecA.Y > (0.0d))
                {
                    vecA = new Vector3d(Math.Abs(vecA.X), -vecA.Y, vecA.Z);
                }
                else
                {
                    vecA = new Vector3d(Math.Abs(vecA.X), Math.Abs(vecA.Y), vecA.Z);
                }

                num = -1;
            }

            Polyline polyline = new Polyline();
            polyline.SetDatabaseDefaults();
            polyline.Layer = line.Layer;
            polyline.Color = line.Color;
            int num2 = 0;
            // A start hook runs hooks.Y along the right-hand perpendicular (sin, −cos) times num.
            if (hooks.Y != (0.0d))
            {
                polyline.AddVertexAt(num2, new Point2d(startPoint.X + hooks.Y * Math.Sin(angle) * num, startPoint.Y - hooks.Y * Math.Cos(angle) * num), 0.0d, 35.0d, 35.0d);
            }
            else
            {
                // The default start tail goes 175 along the line and 100 along the left-hand
                // perpendicular times num. Example: angle 0, num 1 and start (0,0) give (175,100).
                polyline.AddVertexAt(num2, new Point2d(startPoint.X + Math.Cos(angle) * 175.0d - Math.Sin(angle) * 100.0d * num, startPoint.Y + Math.Sin(angle) * 175.0d + Math.Cos(angle) * 100.0d * num), 0.0d, 35.0d, 35.0d);
            }

            num2 = checked(num2 + 1);
            polyline.AddVertexAt(num2, new Point2d(startPoint.X, startPoint.Y), 0.0d, 35.0d, 35.0d);
            num2 = checked(num2 + 1);
            polyline.AddVertexAt(num2, new Point2d(endPoint.X, endPoint.Y), 0.0d, 35.0d, 35.0d);
            num2 = checked(num2 + 1);
            if (hooks.Z != (0.0d))
            {
                // The end hook mirrors the start hook, using hooks.Z.
                polyline.AddVertexAt(num2, new Point2d(endPoint.X + hooks.Z * Math.Sin(angle) * num, endPoint.Y - hooks.Z * Math.Cos(angle) * num), 0.0d, 35.0d, 35.0d);
            }
            else
            {
                // The default end tail goes 175 back from the end along the line, with the same
                // 100 side offset.
                polyline.AddVertexAt(num2, new Point2d(endPoint.X - Math.Cos(angle) * 175.0d - Math.Sin(angle) * 100.0d * num, endPoint.Y - Math.Sin(angle) * 175.0d + Math.Cos(angle) * 100.0d * num), 0.0d, 35.0d, 35.0d);
            }

            types.Add(polyline);
            var sin = Math.Sin(angle);
            var cos = Math.Cos(angle);
            var transInfo = new X_LineD(line);
            transInfo.Extension(hooks.X, (0.0d));
            // SPoint of the extended X_LineD is the anchor for every label below except the plain
            // length label's perpendicular offset.
            var point2D = transInfo.SPoint;

            object item = Enumerable.ElementAtOrDefault(resultBuffer.Cast<object>(), 3);
            string expression = Conversions.ToString(NewLateBinding.LateGet(item, null, "Value", new object[] {}, null, null, null));
            // GetValue takes the expression by reference, so it is written back into entry 3 after
            // each call. Each later read of entry 3 sees whatever the previous call left, which
            // makes the order of these parses significant.
            var val = Expression.GetValue(ref expression, "角", false);
            NewLateBinding.LateSetComplex(item, null, "Value", new object[] {expression}, null, null, true, true);
            // Conversion.Val returns 0 for text without a leading number, so the height falls back
            // to the minimum of 100.
            int val2 = checked((int)Math.Round(Math.Max(Conversion.Val(val), 100.0d)));

            item = Enumerable.ElementAtOrDefault(resultBuffer.Cast<object>(), 3);
            expression = Conversions.ToString(NewLateBinding.LateGet(item, null, "Value", new object[] {}, null, null, null));
            string shortText = Expression.GetValue(ref expression, "短", false);
            NewLateBinding.LateSetComplex(item, null, "Value", new object[] {expression}, null, null, true, true);
            if (Operators.CompareString(shortText, "", false) != 0)
            {
                // The optional "短" text is placed val2 + 80 off the line and is 50 taller than
                // val2.
                Point3d shortPoint = new Point3d(point2D[0] - num * Math.Sin(angle) * (val2 + 80), point2D[1] + num * Math.Cos(angle) * (val2 + 80), 0.0d);
                types.Add(BarCounter.CreateText(shortText, shortPoint, checked(val2 + 50), vecA, line.Layer, line.Color, 0));
            }

            item = Enumerable.ElementAtOrDefault(resultBuffer.Cast<object>(), 3);
            expression = Conversions.ToString(NewLateBinding.LateGet(item, null, "Value", new object[] {}, null, null, null));
            NumericParser parser = new NumericParser(ref expression, false);
            NewLateBinding.LateSetComplex(item, null, "Value", new object[] {expression}, null, null, true, true);
            var point = new Point3d(point2D[0] - num * Math.Sin(angle) * 40.0d, point2D[1] + num * Math.Cos(angle) * 40.0d, 0.0d);
            // The Text2 label sits 40 off the line with height |val2 − 50|. With val2 = 100 that
            // is a 50-high text.
            types.Add(BarCounter.CreateText(parser.Text2, point, Math.Abs(checked(val2 - 50)), vecA, line.Layer, line.Color, 0));

            item = Enumerable.ElementAtOrDefault(resultBuffer.Cast<object>(), 3);
            expression = Conversions.ToString(NewLateBinding.LateGet(item, null, "Value", new object[] {}, null, null, null));
            // A null result means the expression lists no segment lengths, and the else branch
            // draws one total length instead.
            List<int> bars = Expression.GetJtouS(ref expression);
            NewLateBinding.LateSetComplex(item, null, "Value", new object[] {expression}, null, null, true, true);
            if (bars != null)
            {
                item = Enumerable.ElementAtOrDefault(resultBuffer.Cast<object>(), 3);
                expression = Conversions.ToString(NewLateBinding.LateGet(item, null, "Value", new object[] {}, null, null, null));
                string lapText = Expression.GetValue(ref expression, "W", false);
                NewLateBinding.LateSetComplex(item, null, "Value", new object[] {expression}, null, null, true, true);
                // The "W" value is the lap length. Zero makes DrawSegments draw cross ticks
                // instead of laps.
                int equalLen = checked((int)Math.Round(Conversion.Val(lapText)));
                DrawSegments(line, cos, sin, equalLen, bars, vecA, num, resultBuffer, val2, types);
            }
            else
            {
                // The total length text goes on the opposite side of the line, val2 + 40 away,
                // with height val2.
                Point3d point3d = new Point3d(point2D[0] + num * Math.Sin(angle) * (val2 + 40), point2D[1] - num * Math.Cos(angle) * (val2 + 40), 0.0d);
                types.Add(BarCounter.CreateText(Conversions.ToString(ConfigReader.GetLengthText(line)), point3d, val2, vecA, line.Layer, line.Color, 0));
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void DrawMingJin(Line line, ResultBuffer resultBuffer, DBObjectCollection types)
        {
            Point3d startPoint = line.StartPoint;
            Point3d endPoint = line.EndPoint;
            X_LineD lineD = new X_LineD(line);
            double angle = line.Angle;
            double sin = Math.Sin(angle);
            double cos = Math.Cos(angle);
            int num = 1;
            // num is passed by reference to GetVec and is then used as the side sign in the same
            // formulas DrawBeam uses.
            Vector3d vecA = lineD.GetVec(ref num);
            Polyline polyline = new Polyline();
            polyline.SetDatabaseDefaults();
            polyline.Layer = line.Layer;
            polyline.Color = line.Color;
            int num2 = 0;
            Point3d zero = default(Point3d);

            object startValue = NewLateBinding.LateGet(Enumerable.ElementAtOrDefault(resultBuffer.Cast<object>(), 4), null, "Value", new object[] {}, null, null, null);
            Point3d hook;
            if (startValue == null) {hook = zero;} else {hook = (Point3d)startValue;}
            double hookLength = hook.X;
            double hookHeight = hook.Y;
            double hookTail = hook.Z;
            // A zero hookHeight means no start hook at all, even when X or Z is non-zero.
            if (hookHeight != 0.0d)
            {
                double[] corner = new double[2];
                corner[0] = startPoint.X - hookLength * cos;
                corner[1] = startPoint.Y - hookLength * sin;
                // Example: start (0,0), angle 0 and hook (100,200,50) give corner (−100,0),
                // hookPoint (−100,200) and tail (−150,200).
                Point2d hookPoint = new Point2d(corner[0] - hookHeight * sin, corner[1] + hookHeight * cos);
                if (hookTail != 0.0d)
                {
                    Point2d tailPoint = new Point2d(hookPoint.X - hookTail * cos, hookPoint.Y - hookTail * sin);
                    // The tail is added first, so the polyline runs tail, hook, start, end, end
                    // hook, end tail.
                    polyline.AddVertexAt(num2, tailPoint, 0.0d, 35.0d, 35.0d);
                    num2 = checked(num2 + 1);
                }

                polyline.AddVertexAt(num2, hookPoint, 0.0d, 35.0d, 35.0d);
                num2 = checked(num2 + 1);
            }

            polyline.AddVertexAt(num2, new Point2d(startPoint.X, startPoint.Y), 0.0d, 35.0d, 35.0d);
            num2 = checked(num2 + 1);
            polyline.AddVertexAt(num2, new Point2d(endPoint.X, endPoint.Y), 0.0d, 35.0d, 35.0d);

            object endValue = NewLateBinding.LateGet(Enumerable.ElementAtOrDefault(resultBuffer.Cast<object>(), 5), null, "Value", new object[] {}, null, null, null);
            if (endValue == null) {hook = zero;} else {hook = (Point3d)endValue;}
            hookLength = hook.X;
            hookHeight = hook.Y;
            hookTail = hook.Z;
            if (hookHeight != 0.0d)
            {
                // num2 only advances when a vertex is actually added, which keeps the indices
                // contiguous whichever hooks exist.
                num2 = checked(num2 + 1);
                double[] corner = new double[2];
                corner[0] = endPoint.X + hookLength * cos;
                corner[1] = endPoint.Y + hookLength * sin;
                Point2d hookPoint = new Point2d(corner[0] - hookHeight * sin, corner[1] + hookHeight * cos);
                polyline.AddVertexAt(num2, hookPoint, 0.0d, 35.0d, 35.0d);
                if (hookTail != 0.0d)
                {
                    num2 = checked(num2 + 1);
                    Point2d tailPoint = new Point2d(hookPoint.X + hookTail * cos, hookPoint.Y + hookTail * sin);
                    polyline.AddVertexAt(num2, tailPoint, 0.0d, 35.0d, 35.0d);
                }
            }

            types.Add(polyline);
            // Unlike DrawBeam, the label anchor's extension comes from entry 2 rather than from a
            // hook point.
            double extension = Conversions.ToDouble(NewLateBinding.LateGet(Enumerable.ElementAtOrDefault(resultBuffer.Cast<object>(), 2), null, "Value", new object[] {}, null, null, null));
            lineD.Extension(extension, 0.0d);
            double[] point2D = lineD.SPoint;

            object item = Enumerable.ElementAtOrDefault(resultBuffer.Cast<object>(), 3);
            string expression = Conversions.ToString(NewLateBinding.LateGet(item, null, "Value", new object[] {}, null, null, null));
            // The keys for these lookups come from the string table rather than literals; the flow
            // otherwise matches DrawBeam.
            string heightText = Expression.GetValue(ref expression, StringTable.Get(56674), false);
            NewLateBinding.LateSetComplex(item, null, "Value", new object[] {expression}, null, null, true, true);
            int val2 = checked((int)Math.Round(Math.Max(Conversion.Val(heightText), 100.0d)));

            item = Enumerable.ElementAtOrDefault(resultBuffer.Cast<object>(), 3);
            expression = Conversions.ToString(NewLateBinding.LateGet(item, null, "Value", new object[] {}, null, null, null));
            string shortText = Expression.GetValue(ref expression, StringTable.Get(56708), false);
            NewLateBinding.LateSetComplex(item, null, "Value", new object[] {expression}, null, null, true, true);
            if (Operators.CompareString(shortText, "", false) != 0)
            {
                Point3d shortPoint = new Point3d(point2D[0] - num * Math.Sin(angle) * (val2 + 80), point2D[1] + num * Math.Cos(angle) * (val2 + 80), 0.0d);
                types.Add(BarCounter.CreateText(shortText, shortPoint, checked(val2 + 50), vecA, line.Layer, line.Color, 0));
            }

            item = Enumerable.ElementAtOrDefault(resultBuffer.Cast<object>(), 3);
            expression = Conversions.ToString(NewLateBinding.LateGet(item, null, "Value", new object[] {}, null, null, null));
            NumericParser parser = new NumericParser(ref expression, false);
            NewLateBinding.LateSetComplex(item, null, "Value", new object[] {expression}, null, null, true, true);
            Point3d point = new Point3d(point2D[0] - num * Math.Sin(angle) * 40.0d, point2D[1] + num * Math.Cos(angle) * 40.0d, 0.0d);
            types.Add(BarCounter.CreateText(parser.Text2, point, Math.Abs(checked(val2 - 50)), vecA, line.Layer, line.Color, 0));

            item = Enumerable.ElementAtOrDefault(resultBuffer.Cast<object>(), 3);
            expression = Conversions.ToString(NewLateBinding.LateGet(item, null, "Value", new object[] {}, null, null, null));
            List<int> bars = Expression.GetJtouS(ref expression);
            NewLateBinding.LateSetComplex(item, null, "Value", new object[] {expression}, null, null, true, true);
            if (bars != null)
            {
                item = Enumerable.ElementAtOrDefault(resultBuffer.Cast<object>(), 3);
                expression = Conversions.ToString(NewLateBinding.LateGet(item, null, "Value", new object[] {}, null, null, null));
                string lapText = Expression.GetValue(ref expression, StringTable.Get(56798), false);
                NewLateBinding.LateSetComplex(item, null, "Value", new object[] {expression}, null, null, true, true);
                int equalLen = checked((int)Math.Round(Conversion.Val(lapText)));
                // A non-null list goes to DrawMingJinSegments, which also adds hook-inclusive
                // totals.
                DrawMingJinSegments(line, cos, sin, equalLen, bars, vecA, num, resultBuffer, val2, types);
            }
            else
            {
                Point3d point3d = new Point3d(point2D[0] + num * Math.Sin(angle) * (val2 + 40), point2D[1] - num * Math.Cos(angle) * (val2 + 40), 0.0d);
                types.Add(BarCounter.CreateText(Conversions.ToString(ConfigReader.GetLengthText(line)), point3d, val2, vecA, line.Layer, line.Color, 0));
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void DrawSegments(Line line, double cos, double sin, int equalLen, List<int> Ls, Vector3d vecA, int num, ResultBuffer resultBuffer, int textHeight, DBObjectCollection types)
        {
            Point3d startPoint = line.StartPoint;
            Point2d basePoint = new Point2d(startPoint.X, startPoint.Y);
            // offsetPoint starts 50 to the right of the start point whatever num is. textPoint
            // starts textHeight + 50 off the line on the side num selects.
            Point2d offsetPoint = new Point2d(startPoint.X + 50.0d * sin, startPoint.Y - 50.0d * cos);
            Point3d textPoint = new Point3d(startPoint.X + checked(textHeight + 50) * sin * num, startPoint.Y - checked(textHeight + 50) * cos * num, 0.0d);
            foreach (int length in Ls)
            {
                Polyline polyline = new Polyline();
                polyline.SetDatabaseDefaults();
                polyline.Layer = line.Layer;
                polyline.Color = line.Color;
                basePoint = new Point2d(basePoint.X + length * cos, basePoint.Y + length * sin);
                // With no lap, each joint gets a two-vertex tick of width 150 running from 50 left
                // to 50 right of the line.
                if (equalLen == 0)
                {
                    offsetPoint = new Point2d(offsetPoint.X + length * cos, offsetPoint.Y + length * sin);
                    polyline.AddVertexAt(0, new Point2d(basePoint.X - 50.0d * sin, basePoint.Y + 50.0d * cos), 0.0d, 150.0d, 150.0d);
                    polyline.AddVertexAt(1, offsetPoint, 0.0d, 150.0d, 150.0d);
                }
                else
                {
                    // With a lap, a width-100 stroke runs back equalLen along the line, and
                    // basePoint and offsetPoint step back to the lap's start. The next length is
                    // then measured from there.
                    offsetPoint = new Point2d(offsetPoint.X + length * cos, offsetPoint.Y + length * sin);
                    Point2d lapEnd = new Point2d(offsetPoint.X - equalLen * cos, offsetPoint.Y - equalLen * sin);
                    polyline.AddVertexAt(0, offsetPoint, 0.0d, 100.0d, 100.0d);
                    polyline.AddVertexAt(1, lapEnd, 0.0d, 100.0d, 100.0d);
                    offsetPoint = lapEnd;
                    basePoint = new Point2d(basePoint.X - equalLen * cos, basePoint.Y - equalLen * sin);
                }

                types.Add(polyline);
                Point3d previous = textPoint;
                textPoint = new Point3d(textPoint.X + length * cos, textPoint.Y + length * sin, 0.0d);
                X_LineD segment = new X_LineD(previous, textPoint);
                double[] middle = segment.Middle;
                // Each length label sits at the middle of its piece on the text offset line.
                // Example: lengths [6000, 6000] with a lap of 500 put the labels at 3000 and 8500.
                types.Add(BarCounter.CreateText(Conversions.ToString(length), new Point3d(middle[0], middle[1], 0.0d), textHeight, vecA, line.Layer, line.Color, 1));
                if (equalLen > 0)
                {
                    // The text cursor steps back by the lap so the next label is centred on a
                    // piece that begins at the lap's start.
                    textPoint = new Point3d(textPoint.X - equalLen * cos, textPoint.Y - equalLen * sin, 0.0d);
                }
            }

            X_LineD restLine = new X_LineD(basePoint, line.EndPoint);
            // The leftover is measured from the last basePoint to the line's end. Its label sits
            // half that length past textPoint.
            long restLength = checked((long)Math.Round(restLine.Length));
            Point3d restPoint = new Point3d(textPoint.X + restLength * 0.5 * cos, textPoint.Y + restLength * 0.5 * sin, 0.0d);
            types.Add(BarCounter.CreateText(Conversions.ToString(restLength), restPoint, textHeight, vecA, line.Layer, line.Color, 1));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void DrawMingJinSegments(Line line, double cos, double sin, int equalLen, List<int> Ls, Vector3d vecA, int num, ResultBuffer resultBuffer, int textHeight, DBObjectCollection types)
        {
            Point3d startPoint = line.StartPoint;
            Point2d basePoint = new Point2d(startPoint.X, startPoint.Y);
            Point2d offsetPoint = new Point2d(startPoint.X + 50.0d * sin, startPoint.Y - 50.0d * cos);
            // textPoint starts on the line itself. The (textHeight + 50) side offset is applied to
            // each middle instead.
            Point3d textPoint = startPoint;

            object item = Enumerable.ElementAtOrDefault(resultBuffer.Cast<object>(), 3);
            string expression = Conversions.ToString(NewLateBinding.LateGet(item, null, "Value", new object[] {}, null, null, null));
            NumericParser parser = new NumericParser(ref expression, false);
            NewLateBinding.LateSetComplex(item, null, "Value", new object[] {expression}, null, null, true, true);
            // The diameter comes from the ZJ1 value of the parsed expression in entry 3, which is
            // written back like the other parses.
            int diameter = checked((int)Math.Round((double)parser.ZJ1));
            Point3d zero = default(Point3d);

            // The hook extras are only computed when at least one length was listed. Otherwise
            // only the rest label is drawn.
            if (Ls.Count > 0)
            {
                long extra = 0L;
                object startValue = NewLateBinding.LateGet(Enumerable.ElementAtOrDefault(resultBuffer.Cast<object>(), 4), null, "Value", new object[] {}, null, null, null);
                Point3d startHook;
                if (startValue == null) {startHook = zero;} else {startHook = (Point3d)startValue;}
                if (startHook.Y != 0.0d)
                {
                    // The extra is the hook's diagonal from X and Y, plus |Z|, minus GetBendFactor
                    // times the diameter.
                    extra = checked((long)Math.Round(Math.Abs(Math.Sqrt(Math.Pow(startHook.X, 2.0) + Math.Pow(startHook.Y, 2.0)))));
                    extra = checked((long)Math.Round(extra + Math.Abs(startHook.Z)));
                    extra = checked((long)Math.Round(extra - CalSteelLine.GetBendFactor(startHook) * diameter));
                }

                for (int index = 0; index <= Ls.Count - 1; index++)
                {
                    long length = Ls[index];
                    Polyline polyline = new Polyline();
                    polyline.SetDatabaseDefaults();
                    polyline.Layer = line.Layer;
                    polyline.Color = line.Color;
                    basePoint = new Point2d(basePoint.X + length * cos, basePoint.Y + length * sin);
                    if (equalLen == 0)
                    {
                        offsetPoint = new Point2d(offsetPoint.X + length * cos, offsetPoint.Y + length * sin);
                        polyline.AddVertexAt(0, new Point2d(basePoint.X - 50.0d * sin, basePoint.Y + 50.0d * cos), 0.0d, 150.0d, 150.0d);
                        polyline.AddVertexAt(1, offsetPoint, 0.0d, 150.0d, 150.0d);
                    }
                    else
                    {
                        offsetPoint = new Point2d(offsetPoint.X + length * cos, offsetPoint.Y + length * sin);
                        Point2d lapEnd = new Point2d(offsetPoint.X - equalLen * cos, offsetPoint.Y - equalLen * sin);
                        polyline.AddVertexAt(0, offsetPoint, 0.0d, 100.0d, 100.0d);
                        polyline.AddVertexAt(1, lapEnd, 0.0d, 100.0d, 100.0d);
                        offsetPoint = lapEnd;
                        basePoint = new Point2d(basePoint.X - equalLen * cos, basePoint.Y - equalLen * sin);
                    }

                    types.Add(polyline);
                    Point3d previous = textPoint;
                    textPoint = new Point3d(textPoint.X + length * cos, textPoint.Y + length * sin, 0.0d);
                    X_LineD segment = new X_LineD(previous, textPoint);
                    double[] middle = segment.Middle;
                    middle[0] = middle[0] + checked(textHeight + 50) * sin * num;
                    middle[1] = middle[1] - checked(textHeight + 50) * cos * num;
                    types.Add(BarCounter.CreateText(Conversions.ToString(length), new Point3d(middle[0], middle[1], 0.0d), textHeight, vecA, line.Layer, line.Color, 1));
                    // The hook-inclusive total is shown only beside the first piece, and only when
                    // the extra is positive.
                    if (index == 0 & extra > 0L)
                    {
                        string totalText = string.Concat(StringTable.Get(56862), Conversions.ToString(checked(length + extra)), StringTable.Get(56868));
                        // The total text is stacked a further textHeight + 30 outward from the
                        // piece's length label.
                        middle[0] = middle[0] + checked(textHeight + 30) * sin * num;
                        middle[1] = middle[1] - checked(textHeight + 30) * cos * num;
                        types.Add(BarCounter.CreateText(totalText, new Point3d(middle[0], middle[1], 0.0d), textHeight, vecA, line.Layer, line.Color, 1));
                    }

                    if (equalLen > 0)
                    {
                        textPoint = new Point3d(textPoint.X - equalLen * cos, textPoint.Y - equalLen * sin, 0.0d);
                    }
                }
            }

            // The rest label is always drawn, even when Ls is empty.
            X_LineD restLine = new X_LineD(basePoint, line.EndPoint);
            long restLength = checked((long)Math.Round(restLine.Length));
            double[] restMiddle = restLine.Middle;
            restMiddle[0] = restMiddle[0] + checked(textHeight + 50) * sin * num;
            restMiddle[1] = restMiddle[1] - checked(textHeight + 50) * cos * num;
            types.Add(BarCounter.CreateText(Conversions.ToString(restLength), new Point3d(restMiddle[0], restMiddle[1], 0.0d), textHeight, vecA, line.Layer, line.Color, 1));
            if (Ls.Count > 0)
            {
                long endExtra = 0L;
                object endValue = NewLateBinding.LateGet(Enumerable.ElementAtOrDefault(resultBuffer.Cast<object>(), 5), null, "Value", new object[] {}, null, null, null);
                Point3d endHook;
                if (endValue == null) {endHook = zero;} else {endHook = (Point3d)endValue;}
                if (endHook.Y != 0.0d)
                {
                    // The end extra is the diagonal plus Z, less 2×diameter (or 0.5×diameter when
                    // X is non-zero), taken twice when Z > 0. Example: hook (0,300,100) with
                    // diameter 20 gives 300 + 100 − 40 − 40 = 320.
                    endExtra = checked((long)Math.Round(Math.Abs(Math.Sqrt(Math.Pow(endHook.X, 2.0) + Math.Pow(endHook.Y, 2.0)))));
                    endExtra = checked((long)Math.Round(endExtra + endHook.Z));
                    if (endHook.X == 0.0d)
                    {
                        endExtra = checked(endExtra - 2 * diameter);
                        if (endHook.Z > 0.0d)
                        {
                            endExtra = checked(endExtra - 2 * diameter);
                        }
                    }
                    else
                    {
                        endExtra = checked((long)Math.Round(endExtra - 0.5 * diameter));
                        if (endHook.Z > 0.0d)
                        {
                            endExtra = checked((long)Math.Round(endExtra - 0.5 * diameter));
                        }
                    }
                }

                // Continuing the example, a rest of 2500 shows a total of 2820, stacked outside
                // the rest label.
                if (endExtra > 0L)
                {
                    string totalText = string.Concat(StringTable.Get(56888), Conversions.ToString(checked(restLength + endExtra)), StringTable.Get(56894));
                    restMiddle[0] = restMiddle[0] + checked(textHeight + 30) * sin * num;
                    restMiddle[1] = restMiddle[1] - checked(textHeight + 30) * cos * num;
                    types.Add(BarCounter.CreateText(totalText, new Point3d(restMiddle[0], restMiddle[1], 0.0d), textHeight, vecA, line.Layer, line.Color, 1));
                }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void DrawBan(Line line, ResultBuffer resultBuffer, DBObjectCollection types)
        {
            var StartPoint = line.StartPoint;
            Point3d endPoint = line.EndPoint;
            object hookValue = NewLateBinding.LateGet(Enumerable.ElementAtOrDefault(resultBuffer.Cast<object>(), 4), null, "Value", new object[] {}, null, null, null);
            Point3d hooks;
            if (hookValue == null) {hooks = default(Point3d);} else {hooks = (Point3d)hookValue;}
            double angle = line.Angle;
            Vector3d vecA = endPoint - StartPoint;

            int num = 1;
            // Same direction normalisation as DrawBeam: leftward or straight-down lines flip the
            // text vector, and num becomes −1.
            if (vecA.X <= (0.0d) & !(vecA.X == (0.0d) & vecA.Y > (0.0d)))
            {
                if (vecA.X < (0.0d) & vecA.Y > (0.0d))
                {
                    vecA = new Vector3d(Math.Abs(vecA.X), -vecA.Y, vecA.Z);
                }
                else
                {
                    vecA = new Vector3d(Math.Abs(vecA.X), Math.Abs(vecA.Y), vecA.Z);
                }

                num = -1;
            }

            var polyline = new Polyline();
            polyline.SetDatabaseDefaults();
            polyline.Layer = line.Layer;
            polyline.Color = line.Color;
            int num2 = 0;
            if (hooks.Y != (0.0d))
            {
                polyline.AddVertexAt(num2, new Point2d(StartPoint.X + hooks.Y * Math.Sin(angle) * num, StartPoint.Y - hooks.Y * Math.Cos(angle) * num), 0.0d, 35.0d, 35.0d);
                num2 = checked(num2 + 1);
            }

            polyline.AddVertexAt(num2, new Point2d(StartPoint.X, StartPoint.Y), 0.0d, 35.0d, 35.0d);
            num2 = checked(num2 + 1);
            polyline.AddVertexAt(num2, new Point2d(endPoint.X, endPoint.Y), 0.0d, 35.0d, 35.0d);

            if (hooks.Z != (0.0d))
            {
                num2 = checked(num2 + 1);
                polyline.AddVertexAt(num2, new Point2d(endPoint.X + hooks.Z * Math.Sin(angle) * num, endPoint.Y - hooks.Z * Math.Cos(angle) * num), 0.0d, 35.0d, 35.0d);
            }

            types.Add(polyline);
            var sin = Math.Sin(angle);
            var cos = Math.Cos(angle);
            var lineD = new X_LineD(StartPoint.X, StartPoint.Y, endPoint.X, endPoint.Y);
            var middle = lineD.Middle;

            object item = Enumerable.ElementAtOrDefault(resultBuffer.Cast<object>(), 3);
            string expression = Conversions.ToString(NewLateBinding.LateGet(item, null, "Value", new object[] {}, null, null, null));
            NumericParser parser = new NumericParser(ref expression, false);
            NewLateBinding.LateSetComplex(item, null, "Value", new object[] {expression}, null, null, true, true);
            // The count comes from BarCounter.CountBars, using the rounded hooks.X, the JJ spacing
            // parsed from entry 3 and the integer range in entry 2.
            var spacing = parser.JJ;
            var range = Conversions.ToInteger(NewLateBinding.LateGet(Enumerable.ElementAtOrDefault(resultBuffer.Cast<object>(), 2), null, "Value", new object[] {}, null, null, null));
            int count = BarCounter.CountBars(checked((int)Math.Round(hooks.X)), spacing, range);
            var num3 = new double[2];
            // Labels anchor at the line's midpoint moved 250 along the line, forward or backward
            // depending on num.
            num3[0] = middle[0] + Math.Cos(angle) * 250.0d * num;
            num3[1] = middle[1] + Math.Sin(angle) * 250.0d * num;
            var labelPoint = num3;

            item = Enumerable.ElementAtOrDefault(resultBuffer.Cast<object>(), 3);
            expression = Conversions.ToString(NewLateBinding.LateGet(item, null, "Value", new object[] {}, null, null, null));
            var valAA = Expression.GetValue(ref expression, "A", false);
            NewLateBinding.LateSetComplex(item, null, "Value", new object[] {expression}, null, null, true, true);
            // Here the height key is "A". Conversion.Val still keeps the height at 100 or more.
            var val2 = checked((int)Math.Round(Math.Max(Conversion.Val(valAA), 100.0d)));

            item = Enumerable.ElementAtOrDefault(resultBuffer.Cast<object>(), 3);
            expression = Conversions.ToString(NewLateBinding.LateGet(item, null, "Value", new object[] {}, null, null, null));
            string val = Expression.GetValue(ref expression, "短", false);
            NewLateBinding.LateSetComplex(item, null, "Value", new object[] {expression}, null, null, true, true);
            if (Operators.CompareString(val, "", false) != 0)
            {
                var val3 = new Point3d(labelPoint[0] - num * Math.Sin(angle) * (val2 + 80), labelPoint[1] + num * Math.Cos(angle) * (val2 + 80), 0.0d);
                types.Add(BarCounter.CreateText(val, val3, checked(val2 + 50), vecA, line.Layer, line.Color, 0));
            }

            var val5 = new Point3d(labelPoint[0] - num * Math.Sin(angle) * 40.0d, labelPoint[1] + num * Math.Cos(angle) * 40.0d, 0.0d);
            // The main label is the bar count followed by the parser's Text, for example "12"
            // followed by that text.
            types.Add(BarCounter.CreateText(string.Concat(Conversions.ToString(count), parser.Text), val5, Math.Abs(checked(val2 - 50)), vecA, line.Layer, line.Color, 0));

            item = Enumerable.ElementAtOrDefault(resultBuffer.Cast<object>(), 3);
            expression = Conversions.ToString(NewLateBinding.LateGet(item, null, "Value", new object[] {}, null, null, null));
            List<int> bars = Expression.GetJtouS(ref expression);
            NewLateBinding.LateSetComplex(item, null, "Value", new object[] {expression}, null, null, true, true);
            if (bars != null)
            {
                item = Enumerable.ElementAtOrDefault(resultBuffer.Cast<object>(), 3);
                expression = Conversions.ToString(NewLateBinding.LateGet(item, null, "Value", new object[] {}, null, null, null));
                valAA = Expression.GetValue(ref expression, "W", false);
                NewLateBinding.LateSetComplex(item, null, "Value", new object[] {expression}, null, null, true, true);
                int equalLen = checked((int)Math.Round(Conversion.Val(valAA)));
                // A segment list with lap "W" is drawn by the shared DrawSegments, exactly as for
                // beams.
                DrawSegments(line, cos, sin, equalLen, bars, vecA, num, resultBuffer, val2, types);
            }
            else
            {
                // Without segments, the total length goes on the opposite side, val2 + 40 from the
                // shifted midpoint.
                var val4 = new Point3d(labelPoint[0] + num * Math.Sin(angle) * (val2 + 40), labelPoint[1] - num * Math.Cos(angle) * (val2 + 40), 0.0d);
                types.Add(BarCounter.CreateText(Conversions.ToString(ConfigReader.GetLengthText(line)), val4, val2, vecA, line.Layer, line.Color, 0));
            }
        }
    }
}
