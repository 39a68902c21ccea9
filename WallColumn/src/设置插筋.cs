/*
 * Extends vertical bars down into the floor below, or takes that extension back, either for one
 * clicked bar or for every bar crossed by a dragged horizontal line. Both SetWg overloads end in
 * SetWg(VJIN, double), which rewrites SY, CY, BWG and Joint and rebuilds the bar. After each edit
 * the form's LiJinWei_B and LiJinWei_T run.
 */
using System.Collections.Generic;
using System.Linq;
using Cherry;
using Bamboo;
using Enchor;
namespace WallColumn
{
    public class 设置插筋 : ToolBase
    {
        EVForm EVF;
        /// <summary>
        /// Outline points of a ColumnBox; stays null for other boxes, which makes SetWg use its lk
        /// 1 rules.
        /// </summary>
        List<Point2D> BPT;
        /// <summary>
        /// True only for a ColumnArc; forces ChaRu and GetBWG even when lk is 1.
        /// </summary>
        bool yuan;
        public 设置插筋(EVForm F)
        {
            EVF = null;
            BPT = null;
            yuan = false;
            EVF = F;
            if (F.QuaveroT.Boxs is ColumnBox)
                BPT = (F.QuaveroT.Boxs as ColumnBox).GetPointS();
            else if (F.QuaveroT.Boxs is ColumnArc)
                yuan = true;
        }

        public override void Initialization()
        {
            Doc.CursorV = 1;
            Doc.CoomString = "指定带翅筋方向:";
        }
        /// <summary>
        /// A click on a V_Bar, V_BarB or V_BarT edits that bar at the mouse height; any other click
        /// starts a zero-length line in Doc.DrawEntity, and the next click applies it to all
        /// crossed bars.
        /// </summary>
        public override void LMouseDown(int x, int y)
        {
            Doc.Selections = null;
            if (Doc.DrawEntity != null)
            {
                SetWg(Doc.DrawEntity as DBLine);
                Doc.DrawEntity = null;
                EVF.LiJinWei_B();
                EVF.LiJinWei_T();
            }
            else
            {
                Entity oe = Doc.AloneSelect(x, y, true, true, null);
                if (Doc.Selections == null || Doc.Selections.Count == 0) ;
                else if (Doc.Selections[0] is V_Bar || Doc.Selections[0] is V_BarB || Doc.Selections[0] is V_BarT)
                {
                    SetWg(Doc.Selections[0] as VJIN, MousePoint.Y);
                    EVF.LiJinWei_B();
                    EVF.LiJinWei_T();
                    // Returning here keeps control from falling through to start a line.
                    return;
                }

                Doc.Selections = null;
                Doc.DrawEntity = new DBLine(MousePoint, MousePoint);
            }
            Doc.UpdatePinch();
        }

        public override void RMouseDown(int x, int y)
        {
            Doc.Selections = null;
            Doc.Tool = null;
            Doc.DPaint();
        }
        public override void MouseMove(int x, int y)
        {
            if (Doc.DrawEntity != null)
            {
                DBLine LL = Doc.DrawEntity as DBLine;
                // Pinning the end to the start's Y keeps the line horizontal, so Y1 is the height
                // passed to SetWg.
                LL.EndPoint = new Point3D(MousePoint.X, LL.StartPoint.Y);
            }
            Doc.DPaint();
        }


        /// <summary>
        /// lk is 1 with no outline, or for a V_Bar with either of two keys held and no outline
        /// point under 100 by the &amp; test; it is 2 when such a point exists, else 0.
        /// </summary>
        void SetWg(VJIN VP, double Y)
        {
            //内点与数据点最小距离100
            int lk = 0;
            if (BPT == null)
                lk = 1;
            if (BPT != null && VP is V_Bar && BPT.Count > 0 && (ZAN.isKeyDown(0xA4) || ZAN.isKeyDown(0xA5)))
            {
                Point2D V = VP.Point;
                lk = 1;
                foreach (Point2D P in BPT)
                {
                    if ((P & V) < 100)
                    {
                        lk = 2;
                        break;
                    }
                }
            }
            if (VP.Visible) return;
            int RX = 0;
            string Wangou = EVF.WangouText;
            JB_ZJ JB = VP.JBZJ;
            if (Wangou != "" && Wangou != "0")
            {
                RX = (int)(Script.Eval(Wangou, "R", JB.ZJ));
            }
            double SY = VP.SY, CY = VP.CY, EY = VP.EY;
            // SY >= CY means no extension yet; only a click at or below the midpoint of CY and EY
            // adds one.
            if (SY >= CY)
            {
                if (Y <= (EY + CY) / 2)
                {
                    Floor F = null;
                    if (VP is V_BarT)
                        F = EVF.FloorT;
                    else if (VP is V_Bar)
                        F = EVF.Floor;
                    else if (VP is V_BarB)
                        F = EVF.FloorB;
                    if (F == null)
                        return;
                    // SY becomes HY - la when that lies below CY, else CY - 100. Example: HY 3000,
                    // la 600: CY 2800 gives SY 2400, CY 2000 gives SY 1900.
                    double HY = F.SBGAO * 1000;
                    int la = 0;
                    if (lk == 1 && !yuan)
                        la = F.Lae(JB);
                    else
                        la = F.ChaRu(JB);
                    if (CY <= HY - la)
                        SY = CY - 100;
                    else
                        SY = HY - la;
                    if (lk == 1 && !yuan)
                        VP.BWG = 0;
                    else
                        VP.BWG = F.GetBWG(JB);
                    VP.Joint = F.GetJoint(JB);
                    // CY rises by the joint length; the retract branch subtracts it again.
                    if (VP.Joint.Length > 0)
                        CY += VP.Joint.Length;
                }
            }
            else
            {
                // An extended bar is retracted by a click below CY, resetting SY, BWG and Joint.
                if (Y < CY)
                {
                    if (VP.Joint.Length > 0)
                        CY -= VP.Joint.Length;
                    SY = CY;
                    VP.BWG = 0;
                    VP.Joint = new Joint();
                }
            }
            VP.SY = SY;
            VP.CY = CY;
            VP.EY = EY;
            VP.Created();
        }
        /// <summary>
        /// Each bar of the three types is tested over CY to EY when unextended, SY to EY when
        /// extended.
        /// </summary>
        void SetWg(DBLine L)
        {
            Line2D LL = new Line2D(L.StartPoint, L.EndPoint);
            List<V_Bar> VB = Doc.OfType<V_Bar>();
            List<V_BarB> VBB = Doc.OfType<V_BarB>();
            List<V_BarT> VBT = Doc.OfType<V_BarT>();
            for (int i = 0; i < VB.Count; i++)
            {
                V_Bar V = VB[i];
                if (V.SY >= V.CY)
                {
                    if (new Line2D(V.X, V.CY, V.X, V.EY).Intersect(LL) == InterType.不相交)
                        continue;
                    SetWg(V, LL.Y1);
                }
                else
                {
                    if (new Line2D(V.X, V.SY, V.X, V.EY).Intersect(LL) == InterType.不相交)
                        continue;
                    SetWg(V, LL.Y1);
                }
            }
            for (int i = 0; i < VBB.Count; i++)
            {
                V_BarB V = VBB[i];
                if (V.SY >= V.CY)
                {
                    if (new Line2D(V.X, V.CY, V.X, V.EY).Intersect(LL) == InterType.不相交)
                        continue;
                    SetWg(V, LL.Y1);
                }
                else
                {
                    if (new Line2D(V.X, V.SY, V.X, V.EY).Intersect(LL) == InterType.不相交)
                        continue;
                    SetWg(V, LL.Y1);
                }
            }
            for (int i = 0; i < VBT.Count; i++)
            {
                V_BarT V = VBT[i];
                if (V.SY >= V.CY)
                {
                    if (new Line2D(V.X, V.CY, V.X, V.EY).Intersect(LL) == InterType.不相交)
                        continue;
                    SetWg(V, LL.Y1);
                }
                else
                {
                    if (new Line2D(V.X, V.SY, V.X, V.EY).Intersect(LL) == InterType.不相交)
                        continue;
                    SetWg(V, LL.Y1);
                }
            }
        }
    }
}
