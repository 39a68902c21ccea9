/*
 * Runs an interactive offset command. It asks for a distance, then loops: the user picks a segment
 * or polyline and a side point, an offset copy is built, and the copy is added to the drawing. All
 * copies from one run share a single undo record. The distance is kept in a static field between
 * runs. It starts at 200 and is shown in the prompt as the default.
 */
using System;
using System.Linq;
using System.Runtime.CompilerServices;
using Grand;
using Snow;
namespace EntityOffsetTools
{
    internal static class OffsetCommands
    {
        /// <summary>
        /// Distance reused when the prompt is not answered with OK. It is overwritten only after a
        /// pick has produced an offset copy.
        /// </summary>
        private static double lastOffset;

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void OffsetEntities(Editor editor)
        {
            // Start from the remembered distance, so a cancelled prompt still offsets by the last
            // value.
            double dist = lastOffset;
            PromptInputString input = editor.InputString(String.Concat(new object[]
			{
				Resources.StringTable.GetString(4656),
				lastOffset,
				Resources.StringTable.GetString(4674)
			}));
            if (input.Status == PromptStatus.OK)
            {
                dist = Grand.Text.Val(input.Value);
            }
            // A zero distance ends the command before an undo record is opened. A negative
            // distance gets past this check, but OffsetEntity returns null for it, so the loop
            // ends on the first pick.
            if (global::System.Math.Abs(dist) == 0.0)
            {
                return;
            }
            // Every break below leads to EndRecord, so the record is always closed once it has
            // been started.
            editor.StartRecord();
            for (;;)
            {
                // IsOffsetCandidate restricts the pick to the same kinds of entity that
                // OffsetEntity can handle.
                PromptEntityResult picked = editor.SelectEntity(Resources.StringTable.GetString(4680), (Func<Entity, bool>)IsOffsetCandidate);
                if (picked.Status != PromptStatus.OK)
                {
                    break;
                }
                PromptPointResult direction = editor.GetPoint(Resources.StringTable.GetString(4700));
                if (direction.Status != PromptStatus.OK)
                {
                    break;
                }
                Entity result = OffsetEntity(picked.Value, picked.Point.To2d(), direction.Value.To2d(), dist);
                if (result == null)
                {
                    break;
                }
                // Saved only after a copy exists, so a failed pick leaves the old default in
                // place.
                OffsetCommands.lastOffset = dist;
                editor.AddEntity(result, true);
            }
            editor.EndRecord();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static Entity OffsetEntity(Entity ent, Point2d pickPoint, Point2d directionPoint, double distance)
        {
            if (ent == null)
            {
                return null;
            }
            // Zero and negative distances give no result, which ends the
            // pick loop in the caller.
            if (distance <= 0.0)
            {
                return null;
            }
            if (ent is ISegment2D)
            {
                ISegment2D segment = ent as ISegment2D;
                //segment.Start是直线起点坐标数据类型Point2d
                Point2d start = segment.Start;
                //segment.End是直线的终点坐标数据类型Point2d
                Point2d end = segment.End;
                //直线终点坐标和起点坐标的向量Vector2d
                Vector2d offset = end - start;
                // The sign of this value, taken from the segment vector and the vector from start
                // to the direction point, chooses the side for the copy. A zero value gives no
                // copy.
                double side = offset % (directionPoint - start);
                if (side == 0.0)
                {
                    return null;
                }
                // The segment direction is turned into a perpendicular. R() is applied when side
                // is negative, and the result is then scaled by distance to give the shift for
                // both endpoints.
                offset = offset.Normal().Rotate90();
                if (side < 0.0)
                {
                    offset = offset.R();
                }
                offset *= distance;
                // The copy is moved and the picked entity is left unchanged.
                Entity copy = ent.Copy();
                ISegment2D copySegment = copy as ISegment2D;
                copySegment.Start = start + offset;
                copySegment.End = end + offset;
                return copy;
            }
            
            if (ent is AcPolyline2D)
            {
                AcPolyline2D polyline = (AcPolyline2D)ent;
                // Polylines are handled by their own OffSet, which is given both the pick point
                // and the direction point.
                polyline = polyline.OffSet(pickPoint, directionPoint, distance);
                return polyline ;
            }
            return null;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static bool IsOffsetCandidate(Entity ent)
        {
            return ent is ISegment2D || ent is AcPolyline2D;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        static OffsetCommands()
        {
            OffsetCommands.lastOffset = 200.0;
        }
    }
}
