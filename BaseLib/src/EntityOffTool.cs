/*
 * Offsets lines and polylines by a distance the user enters. EntityOff asks for the distance, then
 * repeatedly takes an entity and a side point, builds the offset copy through OFFV and adds it,
 * all between one StartRecord and EndRecord. Cancelling either prompt, or a null result, ends the
 * loop.
 */
using System;

using Snow;
using Grand;

namespace BaseLib
{
    public static class EntityOffTool
    {
        static double OFF_VALUE = 200;

        public static void EntityOff(Editor t)
        {
            // Without valid input, the last successful distance kept in OFF_VALUE is used. It
            // starts at 200 and changes only after an offset is added.
            double offv = OFF_VALUE;
            var r = t.InputString("偏移距离<" + OFF_VALUE + ">");
            if (r.Status == PromptStatus.OK)
            {
                offv = Text.Val(r.Value);
            }
            if (Math.Abs(offv) == 0)
                return;
            
            t.StartRecord();
            while (true)
            {
                var ees = t.SelectEntity("请选择偏移对象:", (u) => u is ISegment2D || u is AcPolyline2D);
                if (ees.Status != PromptStatus.OK)
                    break;
                var p = t.GetPoint("请选择偏移方向:");
                if (p.Status != PromptStatus.OK)
                    break;
                var o = OFFV(ees.Value, ees.Point.To2d(), p.Value.To2d(),offv);

                if (o == null)
                    break;
                OFF_VALUE = offv;
                t.AddEntity(o, true);
            }
            t.EndRecord();
        }
   
        static Entity OFFV(Entity Obj,Grand.Point2d fp1,Grand.Point2d fp,double of)
        {
            // A zero distance returns null, which ends the selection
            // loop.
            if (Obj == null || of == 0)
                return null;

            if (Obj is ISegment2D)
            {
                var o = Obj as ISegment2D;
                var p1 = o.Start;
                var p2 = o.End;
                var v = p2 - p1;

                // The sign of d chooses the side of the segment that the copy goes to. A d of zero
                // gives no side, so null is returned.
                var d = v % (fp - p1);
                if (d == 0)
                    return null;
                v = v.Normal().Rotate90();
                if (d < 0)
                    v = v.R();
                v *= of;
                // The copy keeps its other properties, and only Start and End move, both by the
                // same vector v times of.
                var no = (ISegment2D)Obj.Copy();
                no.Start = p1 + v;
                no.End = p2 + v;
                return (Entity)no;
            }
            else
            if (Obj is AcPolyline2D)
            {
                var o = (AcPolyline2D)Obj;
                o = o.OffSet(fp1,fp, of);
                return o;
            }
        
            return null;
        }

    }
}
