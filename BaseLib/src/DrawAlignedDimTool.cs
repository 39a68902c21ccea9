/*
 * Draws aligned dimensions with two left clicks. The first click creates a DbAlignedDim whose two
 * points both start at the snapped point and makes it the dynamic entity. The second click adds it
 * inside its own record and clears it, so another dimension can begin.
 */
using Snow;
using Grand;

namespace BaseLib
{
    public class DrawAlignedDimTool : ToolBase
    {
        public override bool Initialization()
        {
            Doc.EndRecord();
            Doc.Reduction();
            Doc.OpenFindPoint(true);
            Doc.SetMouseString3("\r\n指定直线DIM的第一个点:\r\n 指定直线DIM的第二点:");
            return true;
        }

        public override void LMouseDown(System.Drawing.Point pt)
        {
            if (Doc.DynamicEntity == null)
            {
                var p = Doc.FindPoint().To2d();
                Doc.DynamicEntity = new DbAlignedDim(p,p);
                Doc.SetMouseString3("\r\n 指定DIM直线的位置: \r\n指定文字位置:");
            }
            else
            {
                var dd = (DbAlignedDim)Doc.DynamicEntity;
                Doc.StartRecord();
                Doc.AddEntity(dd);
                Doc.EndRecord();
                Doc.DynamicEntity = null;
            }
        }

        public override void RMouseDown(System.Drawing.Point pt)
        {
            // A right click with a dimension pending discards it and restarts with a fresh tool.
            // With none pending, the click leaves the tool.
            if (Doc.DynamicEntity != null)
            {
                Doc.DynamicEntity = null;
                Doc.setTool(new DrawAlignedDimTool());
            }
            else
                Doc.setTool(null);
        }

        public override void MouseMove(System.Drawing.Point pt)
        {
            if (Doc.DynamicEntity != null)
            {
                var dd = (DbAlignedDim)Doc.DynamicEntity;
            }
        }
    }
}
