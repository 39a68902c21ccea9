/*
 * Generic bar-editing command whose action comes from SetValue. With FUN2 set, one entity is
 * picked and handed to FUN2 with the pick point; otherwise a multi-selection goes to FUN. Each
 * call is wrapped in its own undo record, and Draw repeats until the selection is cancelled.
 */
using System;
using Snow;
using BaseLib;
using BaseUnit;

namespace BaseUnit
{
    internal static class XiuGaiTool
    {
        //钢筋共用工具
        static Func<Snow.Entity[], Snow.Editor, bool> FUN;
        static Func<Snow.Entity, Snow.Editor, Grand.Point3d, bool> FUN2;
        /// <summary>
        /// Besides SteelLine and WallGrap, SpecialLine and SteelFenBu entities are also selectable.
        /// </summary>
        static Func<Snow.Entity, bool> ef = delegate(Snow.Entity e)
        {
            return e is BaseLib.SteelLine
                || e is BaseLib.SpecialLine
                || e is BaseLib.SteelFenBu
                || e is WallGrap;
        };
        /// <summary>
        /// f2 defaults to null, so passing only f switches the command to multi-select mode.
        /// </summary>
        public static void SetValue(Func<Snow.Entity[], Snow.Editor, bool> f, Func<Snow.Entity, Snow.Editor, Grand.Point3d, bool> f2 = null)
        {
            FUN = f;
            FUN2 = f2;
        }

        public static void Draw(Snow.Editor t)
        {
            while(Draw2(t))
            {

            }
        }
        private static bool Draw2(Snow.Editor t)
        {
            if (FUN2 != null)
            {
                var ra = t.SelectEntity("选择要修改的钢筋", ef);
                if (ra.Status != Snow.PromptStatus.OK) return false;
                t.StartRecord();
                FUN2(ra.Value, t, ra.Point);
                t.EndRecord();
            }
            else
            {
                var rs = t.SelectEntityS("选择要修改的钢筋", ef);
                if (rs.Status != PromptStatus.OK) return false;
                t.StartRecord();
                FUN(rs.Value, t);
                t.EndRecord();
            }
            // The bool returned by FUN or FUN2 does not affect looping; only a cancelled selection
            // stops Draw.
            return true;
        }

 
    }
}
