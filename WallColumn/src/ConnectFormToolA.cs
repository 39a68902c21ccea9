/*
 * Lets the user drag a selected ZuJinLineS sideways with the left button and clears the selection
 * with the right button. LMouseDown stores the grab offset in GANX and raises LUP, MouseMove moves
 * the line only while LUP is set, and MouseUp lowers it.
 */
using Cherry;
using Bamboo;
using System.Windows.Forms;
namespace WallColumn
{
    public class ConnectFormToolA:ToolBase
    {
        ConnectForm EVForm = null;
        double GANX ;
        bool LUP ;
        public ConnectFormToolA(ConnectForm f)
        {
            GANX = 0;
            LUP = false;
            EVForm = f;
        }
        public override void LMouseDown(int x, int y)
        {
            Point3D mp = MousePoint;
            Entity word = Doc.AloneSelect(x, y, true, true, null);//选中一个
            if (Doc.Selections == null || Doc.Selections.Count == 0) return;
            if (Doc.Selections[0] is ZuJinLineS)
            {
                LUP = true;
                // Keeping the mouse-to-line offset keeps the grab position during the drag; e.g.
                // mouse at 130 on a line at 100 stores 30, so moving the mouse to 200 puts the
                // line at 170.
                GANX = mp.X -((ZuJinLineS)Doc.Selections[0]).X;
            }
            
            Doc.DPaint();
        }

        public override void RMouseDown(int x, int y)
        {
            Doc.Selections = null;
            Doc.DPaint();
        }

        public override void MouseUp(int x, int y)
        {
            LUP = false;
        }

        public override void MouseMove(int x, int y)
        {
            if (Doc.Selections == null || Doc.Selections.Count == 0) return;
            if (Doc.Selections[0] is ZuJinLineS && LUP)
            {
                ((ZuJinLineS)Doc.Selections[0]).X = MousePoint.X - GANX;

                Doc.UpdatePinch();
                Doc.DPaint();
            }
        }
    }
}
