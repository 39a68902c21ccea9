/*
 * Keeps the wall chosen through SetValue, and optionally a wall list, in static fields, and runs a
 * point-picking loop that adds one WallGrapPoint entity for each start and end pair. Bar data, row
 * count and the upper and lower texts come from the list when one is set, otherwise from the
 * single wall. LiQB and Beizu are always read from the single wall, so SetValue has to be called
 * with a wall before Draw.
 */
namespace BaseUnit
{
    static class DrawWallGrapPointTool
    {
        static WallGrapControl.WallProperty Wall;
        static WallGrapControl.WallPropertyList WallList;       //墙集
        /// <summary>
        /// 设置默认值
        /// </summary>
        public static void SetValue(WallGrapControl.WallProperty w,WallGrapControl.WallPropertyList list)
        {
            Wall = w;
            WallList = list;
        }
        public static void Draw(Snow.Editor t)
        {
            // Draw2 returns false only when the start-point prompt is not OK, so the loop keeps
            // asking for segments until that prompt is cancelled.
            while(Draw2(t))
            { }
        }
        public static bool DataErr()
        {
            // Returns true only when both the upper and the lower text are empty, reading
            // whichever source GetLiJin would use.
            if (WallList == null)
                return Wall.LijinTJE == "" &&
                Wall.LijinTJEB == "";
            return WallList.LijinTJE == "" &&
                WallList.LijinTJEB == "";           //单墙或者墙段
        }
        static void GetLiJin(out BaseLib.JB_2ZJ_JJ jb, out uint pai)
        {
            if (WallList == null)
                Wall.GetLiJin(out jb, out pai);
            else
                WallList.GetLiJin(out jb, out pai);
        }
        static string LijinTJE
        {
            get
            {
                if (WallList != null)
                    return WallList.LijinTJE;
                return Wall.LijinTJE;
            }
        }
        static string LijinTJEB
        {
            get
            {
                if (WallList != null)
                    return WallList.LijinTJEB;
                return Wall.LijinTJEB;
            }
        }
        static bool Draw2(Snow.Editor t)
        {
            var sp = t.GetPoint("指定起点");
            if (sp.Status != Snow.PromptStatus.OK)
                return false;
            var ep = t.GetPoint("指定终点", sp.Value);
            // A failed end-point prompt still returns true, so the loop starts over at a new start
            // point instead of ending.
            if (ep.Status != Snow.PromptStatus.OK)
                return true;
            WallGrapPoint w;
            BaseLib.JB_2ZJ_JJ jb;
            uint pai;
            GetLiJin(out jb, out pai);
            w = new WallGrapPoint(sp.Value.To2d(), ep.Value.To2d(),
                    jb, pai, Wall.LiQB, LijinTJE,LijinTJEB, Wall.Beizu);
            t.StartRecord();
            t.AddEntity(w);
            t.EndRecord();
            return true;
        }
    }
}
