/*
 * Two interactive tools for editing vertical rebar entities (V_Bar, V_BarB, V_BarT) in the
 * document. V_Tool2 takes a first clicked bar as a template and copies its position, diameter,
 * mark and anchor settings onto each later clicked bar of the same type. 延伸钢筋 evaluates a length
 * expression and lengthens or shifts one end of a bar, picked by a click or by a horizontal fence
 * line dragged across several bars. Both tools read and change the shared Doc selection, prompt
 * and tool state, and a right click ends either one.
 */
using Bamboo;
using Cherry;
using System;
using System.Collections.Generic;
using System.Linq;

namespace WallColumn
{
    public class V_Tool2 : ToolBase
    {
        /// <summary>
        /// Form whose LiJinWei_B and LiJinWei_T are called after every copy.
        /// </summary>
        EVForm EVF;
        /// <summary>
        /// Template bar. It is null until the first valid pick and then stays set, so every later
        /// click copies from the same bar.
        /// </summary>
        Entity Origin;

        public V_Tool2(EVForm f)
        {
            EVF = f;
            Origin = null;
        }

        public override void Initialization()
        {
            Doc.CoomString = "请选择上层,下层钢筋或1<退出>:";
            Doc.Selections = null;
            Doc.CursorV = 1;
        }

        public override void LMouseDown(int x, int y)
        {
            Doc.AloneSelect(x, y);

            if((Doc.Selections == null)||(Doc.Selections.Count == 0))return;

            if (Origin == null)
            {
                // Only the three bar types can become the template. Any other pick is cleared and
                // the tool keeps waiting for a template.
                if (Doc.Selections[0] is V_Bar || Doc.Selections[0] is V_BarB || Doc.Selections[0] is V_BarT)
                {
                    Origin = Doc.Selections[0];
                    Doc.CoomString = "请选择待移动钢筋或1<退出>:";
                }
                else Doc.Selections = null;
            }
            else
            {
                // The types must match exactly, so a V_BarB is never given values from a V_Bar.
                // Access is dynamic because the three types are handled without a shared base type
                // here.
                if (Doc.Selections[0].GetType() == Origin.GetType())
                {
                    dynamic L = Doc.Selections[0];

                    L.X = (Origin as dynamic).X;
                    L.Diameter = (Origin as dynamic).Diameter;
                    L.CY = (Origin as dynamic).CY;
                    L.MarkText = (Origin as dynamic).MarkText;
                    L.MarkPreText = (Origin as dynamic).MarkPreText;
                    L.MarkPt = (Origin as dynamic).MarkPt;
                    L.AnchorType = (Origin as dynamic).AnchorType;
                    // UpdateBar runs after all the fields are assigned, so the bar is rebuilt once
                    // from the full set of copied values.
                    L.UpdateBar();
                    EVF.LiJinWei_B();
                    EVF.LiJinWei_T();
                }
            }

            Doc.DPaint();
        }
        public override void RMouseDown(int x, int y)
        {
            Doc.Selections = null;
            Doc.Tool = null;
            Doc.DPaint();
        }
        public override void MouseMove(int x, int y)
        {
            Doc.DPaint();
        }
    }


    public class 延伸钢筋 : ToolBase
    {
        /// <summary>
        /// Length expression. It is loaded from and saved back to WallData.xtSetting.yanshen, so it
        /// carries over to the next use of the tool.
        /// </summary>
        string txt = "";

        public override void Initialization()
        {
            txt = WallData.xtSetting.yanshen;
            Doc.CursorV = 1;
            Doc.CoomString = "延伸长度表达式:" + txt;
        }
        public override void InputEvent(string e)
        {
            txt = e.Trim();
            WallData.xtSetting.yanshen = txt;
            Doc.CoomString = "延伸长度表达式:" + txt;
        }
        public override void LMouseDown(int x, int y)
        {
            Doc.Selections = null;
            // A second click while a fence line is being drawn applies the extension to every bar
            // the line crosses, then ends the fence.
            if (Doc.DrawEntity != null)
            {
                SetWg(Doc.DrawEntity as DBLine);
                Doc.DrawEntity = null;
            }
            else
            {
                Entity Det = Doc.AloneSelect(x, y);
                // With no hit, control falls through to start a fence line at the mouse point.
                if ((Doc.Selections == null) || (Doc.Selections.Count == 0))
                {
                }
                else
				if (Doc.Selections[0] is V_Bar || Doc.Selections[0] is V_BarB || Doc.Selections[0] is V_BarT)
				{
					// A directly picked bar is extended at the click height. The early return
					// skips UpdatePinch.
					SetWg(Doc.Selections[0], MousePoint.Y);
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
                DBLine M = Doc.DrawEntity as DBLine;
                // Keeps the end point at the start's Y, so the fence is always horizontal.
                M.EndPoint = new Bamboo.Point3D(MousePoint.X, M.StartPoint.Y, 0.0);
            }
            Doc.DPaint();
        }

        /// <summary>
        /// Y chooses which end of the bar moves. The 50 margins stop a change that would make a
        /// segment 50 or shorter, and such a change is skipped silently. Example: SY=CY=1000,
        /// EY=3000, extension 200, Y=2500. The midpoint is 2000, so the EY branch runs, and 3200
        /// &gt; 1050 sets EY to 3200.
        /// </summary>
        private void SetWg(dynamic VP, double Y)
        {
            // Bars with MS set are left unchanged.
            if (VP.MS) return;
			
            int yanshen = 0;

            if (txt != "" && txt != "0")
            {
                dynamic ET = VP.AnchorType;
				// The expression gets the anchor's ZJ value as JGH, and the result is truncated to
				// int. An empty expression or "0" skips Eval and gives a zero extension.
				yanshen = (int)Script.Eval(txt, "JGH", ET.ZJ);
            }

            double SY = VP.SY;
            double CY = VP.CY;
            double EY = VP.EY;

            if (SY >= CY)
            {
                if (Y > (EY + CY) / 2)
                {
                    if (EY + yanshen > CY + 50) EY += yanshen;
                }
                else
                {
                    // At the lower end, CY and SY move together, so their spacing stays the same.
                    if (CY + yanshen < EY - 50)
                    {
                        CY += yanshen;
                        SY += yanshen;
                    }
                }
            }
            else
            {
                if (Y > CY)
                {
                    if (EY + yanshen > CY + 50) EY += yanshen;
                }
                else
                {
                    Joint JD = VP.JD;
                    // The lower end must stay more than the joint length plus 50 below CY.
                    if (SY + yanshen < CY - JD.Length - 50) SY += yanshen;
                }
            }

            VP.SY = SY;
            VP.CY = CY;
            VP.EY = EY;
            VP.UpdateBar();		
		}

        private void SetWg(DBLine L)
        {
            // MouseMove kept the fence horizontal, so its Y1 serves as the height passed to each
            // bar.
            Line2D L2 = new Line2D((Bamboo.Point2D)L.StartPoint, (Bamboo.Point2D)L.EndPoint);

            List<V_Bar> VB = Doc.OfType<V_Bar>();
            List<V_BarB> VBB = Doc.OfType<V_BarB>();
            List<V_BarT> VBT = Doc.OfType<V_BarT>();

            for (int j = 0; j < VB.Count; j++)
            {
                V_Bar VW = VB[j];
				
				// The tested segment runs from the lower of CY and SY up to EY, which matches the
				// span that SetWg can change.
				if(VW.SY >= VW.CY)
				{
				  if (new Line2D(VW.X, VW.CY, VW.X, VW.EY).Intersect(L2) == InterType.不相交) continue;
                  SetWg(VW, L2.Y1);
				}
				else
				{
                  if (new Line2D(VW.X, VW.SY, VW.X, VW.EY).Intersect(L2) == InterType.不相交) continue;
                  SetWg(VW, L2.Y1);
				}
            }

            for (int j = 0; j < VBB.Count; j++)
            {
                V_BarB VW = VBB[j];

				if(VW.SY >= VW.CY)
				{
				  if (new Line2D(VW.X, VW.CY, VW.X, VW.EY).Intersect(L2) == InterType.不相交) continue;
                  SetWg(VW, L2.Y1);
				}
				else
				{
                  if (new Line2D(VW.X, VW.SY, VW.X, VW.EY).Intersect(L2) == InterType.不相交) continue;
                  SetWg(VW, L2.Y1);				
				}
            }
			
            for (int j = 0; j < VBT.Count; j++)
            {
                V_BarT VW = VBT[j];
				if(VW.SY >= VW.CY)
				{
				  if (new Line2D(VW.X, VW.CY, VW.X, VW.EY).Intersect(L2) == InterType.不相交) continue;
                  SetWg(VW, L2.Y1);
				}
				else
				{
                  if (new Line2D(VW.X, VW.SY, VW.X, VW.EY).Intersect(L2) == InterType.不相交) continue;
                  SetWg(VW, L2.Y1);				
				}
            }
        }

        

    }




}
