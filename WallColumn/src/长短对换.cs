/*
 * Swaps a vertical bar between two staggered splice heights, for one clicked V_Bar or for each
 * V_Bar crossed by a dragged horizontal line, and defines ParLine, a snapping guide. GetCD
 * supplies four candidate heights from engineering splice data through GetLianjie and
 * GetLianjieCD, falling back to box heights plus JD1 or JD2. SetCD flips the bar's Varc.isC, moves
 * its bottom or top to the matching height and adjusts the linked bars from EVF.GetLianVJIN to
 * meet it.
 */
using System.Collections.Generic;
using System.Linq;
using Cherry;
using Bamboo;
namespace WallColumn
{
    public class 长短对换 : ToolBase
    {
        EVForm EVF;
        public 长短对换(EVForm F)
        {
            EVF = null;
            EVF = F;
        }
        public override void Initialization()
        {
            Doc.CursorV = 1;
            Doc.CoomString = "指定长短筋方向:";
        }
        public override void LMouseDown(int x, int y)
        {
            Doc.Selections = null;
            if (Doc.DrawEntity != null)
            {
                SetCDS(Doc.DrawEntity as DBLine);
                Doc.DrawEntity = null;
            }
            else
            {
                Entity oe = Doc.AloneSelect(x, y, true, true, null);
                if (Doc.Selections == null || Doc.Selections.Count == 0) ;
                else if (Doc.Selections[0] is V_Bar)
                {
                    SetCD(Doc.Selections[0] as V_Bar, MousePoint.Y);
                    return;
                }
                Doc.Selections = null;
                Doc.DrawEntity = new DBLine(MousePoint, MousePoint);
            }
        }
        /// <summary>
        /// Ci is the new isC; true picks B1/T1, false B2/T2. A click at or below BH, four fifths up
        /// the box, swaps the bottom, higher the top. Example, no splice data, box 0 to 3000,
        /// default offsets: C is 1500, 4500, 750, 3750 and BH 2400.
        /// </summary>
        private void SetCD(V_Bar bar, double Y)
        {
            bool Ci = !bar.Varc.isC;
            float BB = EVF.QuaveroT.GetSBGAO;
            float TB = EVF.QuaveroT.GetEBGAO;
            float[] C = GetCD(bar);
            float B1 = C[0];
            float B2 = C[2];
            float T1 = C[1];
            float T2 = C[3];
            float B = Ci ? B1 : B2;
            float T = Ci ? T1 : T2;
            VJIN VP = EVF.GetLianVJIN(bar, false, false);
            VJIN VP_T = EVF.GetLianVJIN(bar, true, false);
            // J_T falls back to the lower floor's joint without FloorT or VP_T.
            Joint J_B = EVF.Floor.GetJoint(bar.JBZJ), J_T = J_B;
            if (EVF.FloorT != null && VP_T != null)
                J_T = EVF.FloorT.GetJoint(VP_T.JBZJ);
            double BH = BB + (TB - BB) / 5 * 4;
            if (bar.SY >= bar.CY)
            {
                // Bottom swap, blocked by a nonzero BWG: SY and CY drop to B less the joint, and
                // VP's EY moves to the joint length above the new SY.
                if (Y <= BH)
                {
                    if (bar.BWG != 0) return;
                    bar.SY = B - J_B.Length;
                    bar.CY = bar.SY;
                    bar.Varc.isC = Ci;
                    if (VP != null)
                    {
                        VP.EY = bar.SY + J_B.Length;
                        VP.Created();
                    }
                }
                else
                {
                    // With VP_T, its isC flips and its start moves to its T less J_T, and this
                    // bar's EY goes to that T. Without it, T switches side when EY is within 100
                    // of it, so repeat clicks alternate.
                    if (bar.TWG != 0) return;
                    if (VP_T != null)
                    {
                        VP_T.Varc.isC = !VP_T.Varc.isC;
                        T = VP_T.Varc.isC ? T1 : T2;
                        if (VP_T.SY == VP_T.CY)
                            VP_T.CY = T - J_T.Length;
                        VP_T.SY = T - J_T.Length;
                        VP_T.Created();
                    }
                    else if (System.Math.Abs(bar.EY - T) < 100)
                        T = !Ci ? T1 : T2;
                    bar.EY = T;
                }
            }
            else
            {
                // Only CY moves to B here; SY stays and BWG is not checked.
                if (Y < BH)
                {
                    bar.CY = B;
                    bar.Varc.isC = Ci;
                }
                else
                {
                    if (bar.TWG != 0) return;
                    if (VP_T != null)
                    {
                        VP_T.Varc.isC = !VP_T.Varc.isC;
                        T = VP_T.Varc.isC ? T1 : T2;
                        if (VP_T.SY == VP_T.CY)
                            VP_T.CY = T - J_T.Length;
                        VP_T.SY = T - J_T.Length;
                        VP_T.Created();
                    }
                    else if (System.Math.Abs(bar.EY - T) < 100)
                        T = !Ci ? T1 : T2;
                    bar.EY = T;
                }
            }
            // Reached only when no BWG or TWG check returned early.
            bar.Created();
            bar.Varc.Created();
            Doc.UpdatePinch();
            EVF.RefreshDrawing1();
        }
        public void SetCDS(DBLine L)
        {
            Line2D LL = new Line2D(L.StartPoint, L.EndPoint);
            List<V_Bar> VB = Doc.OfType<V_Bar>();
            for (int i = 0; i < VB.Count; i++)
            {
                V_Bar V = VB[i];
                // The span runs 500 past EY, so a line just above a bar's top still catches it.
                if (new Line2D(V.X, V.SY, V.X, V.EY + 500).Intersect(LL) == InterType.不相交)
                    continue;
                SetCD(V, LL.Y1);
            }
        }
        /// <summary>
        /// Order is [B1, T1, B2, T2]; zero slots fall back to SBGAO (bottoms, Floor) or EBGAO
        /// (tops, FloorT) plus JD1 for slots 0-1, JD2 for 2-3.
        /// </summary>
        public float[] GetCD(V_Bar vjin)
        {
            Z_Bar ZZ = new Z_Bar(vjin.Varc.Z_Bar.ToString());
            float[] lianjie = GetLianjie(ZZ, EVF.QuaveroT.GetSBGAO, EVF.QuaveroT.GetEBGAO);
            if (lianjie[0] == 0) lianjie[0] = EVF.QuaveroT.GetSBGAO + JD1(EVF.Floor);
            if (lianjie[1] == 0) lianjie[1] = EVF.QuaveroT.GetEBGAO + JD1(EVF.FloorT);
            if (lianjie[2] == 0) lianjie[2] = EVF.QuaveroT.GetSBGAO + JD2(EVF.Floor);
            if (lianjie[3] == 0) lianjie[3] = EVF.QuaveroT.GetEBGAO + JD2(EVF.FloorT);
            return lianjie;
        }

        /// <summary>
        /// Zeros when splice data is off or empty; else the first ZuJinLineS in ascending X with
        /// the bar's JBZJ fills slots 0-1 from JIN_T and 2-3 from JIN_B.
        /// </summary>
        public float[] GetLianjie(Z_Bar vjin, double SB, double EB)
        {
            float[] C = new float[4];
            if (!WallData.xtSetting.applyLJ)
                return C;
            if (WallData.Engineering.LianJie == null || WallData.Engineering.LianJie.Count == 0)
                return C;
            List<ZuJinLineS> Data = WallData.Engineering.LianJie.OfType<ZuJinLineS>().OrderBy(a => a.X).ToList();
            if (Data.Count == 0) return C;
            for (int i = 0; i < Data.Count; i++)
            {
                if (vjin.JBZJ == Data[i]._JBZJ)
                {
                    float[] CT = GetLianjieCD(vjin, SB, EB, Data[i].JIN_T);
                    float[] CB = GetLianjieCD(vjin, SB, EB, Data[i].JIN_B);
                    C[0] = CT[0];
                    C[1] = CT[1];
                    C[2] = CB[0];
                    C[3] = CB[1];
                    break;
                }
            }
            return C;

        }
        /// <summary>
        /// Needs two or more points starting at or below EB and ending at or above it, else zeros.
        /// Returns the first height above SB and at most EB, then the next height (or itself at the
        /// end). Example: 0, 1500, 3000, 4500 with SB 0, EB 3000 gives 1500, 3000.
        /// </summary>
        public float[] GetLianjieCD(Z_Bar J, double SB, double EB, ZuJinLine line)
        {
            float[] C = new float[2];
            if (line.Count < 2 || line[0].Y > EB || line.YS.Last().Y < EB)
                return C;
            for (int n = 0; n < line.Count; n++)
            {
                if (SB < line[n].Y && line[n].Y <= EB)
                {
                    C[0] = (float)line[n].Y;
                    if (line.Count > n + 1)
                        C[1] = (float)line[n + 1].Y;
                    else
                        C[1] = (float)line[n].Y;
                    break;
                }
            }
            return C;

        }
        /// <summary>
        /// Floor setting if positive, else engineering setting if positive, else 1500; a null floor
        /// skips to the engineering value.
        /// </summary>
        public int JD1(Floor f)
        {
            if (f != null && f.Setting.Jd1 > 0) return f.Setting.Jd1;
            else
            {
                if (WallData.Engineering.Setting.Jd1 > 0) return WallData.Engineering.Setting.Jd1;
                else return 1500;
            }
        }

        /// <summary>
        /// Same lookup with 750 as the last default.
        /// </summary>
        public int JD2(Floor f)
        {
            if (f != null && f.Setting.Jd2 > 0) return f.Setting.Jd2;
            else
            {
                if (WallData.Engineering.Setting.Jd2 > 0) return WallData.Engineering.Setting.Jd2;
                else return 750;
            }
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
                LL.EndPoint = new Point3D(MousePoint.X, LL.StartPoint.Y);
            }
            Doc.DPaint();
        }
    }

    public class ParLine : Entity
    {
        public double Y;
        public double T, B, RX;
        public ParLine(double y, double t, double b)
        {
            RX = 0;
            Y = y;
            T = t;
            B = b;
        }
        /// <summary>
        /// Ignores X below -1100. In the band Y - B up to Y + T it snaps to Y (筋中) when Y lies in
        /// e, else to Y plus or minus the cursor offset rounded down to 50. Example: Y 1000, cursor
        /// 870: offset 130, snap 900 named 筋下100.
        /// </summary>
        public override CatchPt FindEndCatch(Box2D e, Point2D p)
        {
            if (p.X < -1100)
                return null;
            if (Y - B <= p.Y & Y + T > p.Y)
            {
                if (Y <= e.Y2 & Y >= e.Y1)
                {
                    CatchLatelyPoint C0 = new CatchLatelyPoint(new Point2D(p.X, Y, 0));
                    C0.Name = "筋中";
                    return C0;
                }
                if (p.Y < Y && B > 0)
                {
                    double A = Y - p.Y;
                    double S = A - A % 50;
                    double C = Y - S;
                    if (C <= e.Y2 & C > e.Y1)
                    {
                        CatchLatelyPoint C0 = new CatchLatelyPoint(new Point2D(p.X, C, 0));
                        C0.Name = "筋下" + S.ToString();
                        return C0;
                    }
                }
                if (p.Y > Y && T > 0)
                {
                    double A = p.Y - Y;
                    double S = A - A % 50;
                    double C = Y + S;
                    if (C <= e.Y2 & C > e.Y1)
                    {
                        CatchLatelyPoint C0 = new CatchLatelyPoint(new Point2D(p.X, C, 0));
                        C0.Name = "筋上" + S.ToString();
                        return C0;
                    }
                }
            }
            return null;
        }
        public override Bamboo.Box2D DBox()
        {
            // X spans -1400 to RX; Y spans the band plus 12 each side.
            return new Box2D(-1400, Y - 12 - B, RX, Y + 12 + T);
        }
    }
}
