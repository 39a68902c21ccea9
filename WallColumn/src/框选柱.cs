/*
 * Mirrors column outlines across a chosen line in two phases, kept apart by the iss flag. In the
 * first phase, left clicks pick QuaveroT entities one at a time or by a dragged box. A right click
 * with a selection copies it into ZS and switches to the second phase, where left clicks pick the
 * mirror line into Lin. The final right click mirrors ZS across Lin, if a line was picked, and
 * then ends the tool.
 */
using Bamboo;
using Cherry;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace WallColumn
{
    /// <summary>
    /// 镜像
    /// </summary>
    public class 框选柱 : ToolBase
    {
        public override void Initialization()
        {
            Doc.Selections = null;
            Doc.DrawEntity = null;
            Doc.CursorV = 1;
            Doc.CoomString = "框选洞口，并选择镜像线";
        }

        List<Entity> ZS;
        DBLine Lin;
        bool iss;
        /// <summary>
        /// Each tool instance starts in the selection phase with an empty list and no line.
        /// </summary>
        public 框选柱()
        {
            ZS = new List<Entity>();
            Lin = null;
            iss = false;
        }
        public override void LMouseDown(int x, int y)
        {
            if (iss)
            {
                Doc.AloneSelect(x, y, true, true, null);
                // An empty pick leaves the current line as it is. A pick that is not a
                // line clears both the line and the selection.
                if (Doc.Selections != null && Doc.Selections.Count > 0 && Doc.Selections[0] != null)
                {
                    if (Doc.Selections[0] is DBLine)
                    {
                        Lin = (DBLine)Doc.Selections[0];
                    }
                    else
                    {
                        Lin = null;
                        Doc.Selections = null;
                    }
                }
            }
            else
            {

                if (Doc.DrawEntity == null)
                {
                    // A click that hits no QuaveroT starts a selection box instead.
                    Entity et = Doc.AloneSelect(x, y,true,true, f => f is QuaveroT);
                    if (et == null) Doc.DrawEntity = new Rectangular(Doc.MousePoint, Doc.MousePoint);
                }
                else
                {
                    Box2D box = Doc.DrawEntity.DBox();
                    // Only QuaveroT entities found in the dragged box are taken into the
                    // selection.
                    Doc.BoxSelect((Doc.DrawEntity as Rectangular).DBox(), true, false, f => f is QuaveroT);
                    Doc.DrawEntity = null;
                }
            }
        }

        public override void RMouseDown(int x, int y)
        {
            // Without a picked line, the second-phase right click ends the tool with no copies
            // made.
            if (iss && Lin != null)
            {
                Mirro();
            }
            if (iss || Doc.Selections.Count == 0)//选择完图元前右击会退出当前操作
            {
                Doc.Selections = null;
                Doc.Tool = null; Doc.DPaint();
            }
            else
            {
                iss = true;
                // The selection is copied into ZS because picking the mirror line replaces
                // Doc.Selections.
                ZS = Doc.Selections.ToList();
                Doc.CoomString = "选择作为镜像的直线";
            }
        }

        public override void MouseMove(int x, int y)
        {
            if (Doc.DrawEntity != null) (Doc.DrawEntity as Rectangular).EndPoint = Doc.MousePoint;
            Doc.DPaint();
        }

        void Mirro()
        {
            //选择的都是初始实体
            Line2D L = Lin.Line;
            for (int i = 0; i < ZS.Count; i++)
            {
                // The cast assumes every entry is a QuaveroT, which the selection filters enforce.
                QuaveroT z = (ZS[i] as QuaveroT).Mirro(L);//返回的都新实体
                AddZ(z);
            }
        }

        /// <summary>
        /// A mirrored copy is added only when it intersects no existing QuaveroT, so a copy that
        /// lands on an existing outline is dropped.
        /// </summary>
        void AddZ(QuaveroT dy)
        {
            List<QuaveroT> ds = Doc.OfType<QuaveroT>();
            if (ds.Count == 0)
            {
                AddEntity(dy);
                return;
            }
            QuaveroT zs = ds.FirstOrDefault(z => z.Intersect(dy));
            if (zs == null) AddEntity(dy);
        }

    }
}
