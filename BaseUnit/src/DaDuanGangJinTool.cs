/*
 * Splits a bar at a point the user picks. The pick becomes either a loose SteelLine or a bar
 * chosen inside a WallGrap. Fang calls DaDuan on that bar. When DaDuan returns a second piece,
 * Fang adds it as a new editor entity or into the same WallGrap, all within one undo record.
 */
using System;
using Snow;

using Grand;
using System.Drawing;
using BaseLib;

namespace BaseUnit
{
    internal static class DaDuanGangJinTool
    {
        /// <summary>
        /// Hit-testing only considers SteelLine and WallGrap entities.
        /// </summary>
        static Func<Snow.Entity, bool> ef = delegate(Snow.Entity e) {
            return e is BaseLib.SteelLine
                || e is WallGrap;
        };
        public static void Draw(Snow.Editor t)//打断
        {
            var ra = t.GetPoint("指定打断点");
            if (ra.Status != Snow.PromptStatus.OK) return;
            // Only the first hit is used when several entities lie under the point.
            var pb = t.FindEntityAll(ra.Point, ef);
            if (pb.Count == 0) return;

            if (pb[0] is WallGrap)
            {
                var q = (WallGrap)pb[0];
                // PickSteelLine picks the contained bar nearest the click; null means no bar was
                // hit and nothing changes.
                var j = q.PickSteelLine(t, ra.Value);
                if (j != null)
                {
                    Fang(t, j, ra.Value.To2d(), pb[0]);
                    q.Created();
                }
            }
            else
            {
                var j = (BaseLib.SteelLine)pb[0];
                Fang(t, j, ra.Value.To2d(), j);
            }
        }
        private static void Fang(Snow.Editor t, SteelLine j, Point2d pf,Entity e)
        {
            // The snapshot is taken before DaDuan mutates the bar, so undo restores the unsplit
            // state. For a wall, e is the whole WallGrap, so the snapshot covers it.
            RevokeModify rm = new RevokeModify(e);
            var  j2 = j.DaDuan(pf);
            // A null result leaves everything untouched and discards the snapshot unrecorded.
            if (j2 != null)
            {
                t.StartRecord();
                t.AddRecord(rm);
                if (e is BaseLib.SteelLine)
                {
                    t.AddEntity(j2, true);
                }
                else
                {
                    var q = (WallGrap)e;
                    q.AddSteelLine(j2);
                    q.Created();
                }
                t.EndRecord();
                j.Created();
            }
        }
    }

}
