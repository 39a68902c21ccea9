/*
 * A tool for dragging a rectangle on the current floor and applying a typed value to every
 * QuaveroT whose box meets it. The value is an elevation in metres when isBiaogao is set, and
 * otherwise a count written to LH. The first left click starts a RectBGao as Doc.DrawEntity, mouse
 * moves stretch it, the second click freezes it into rect, and typed input then goes through
 * InputEvent to ChangeBiaogao. rect also acts as the state flag: while it is set, MouseMove stops
 * following the cursor and InputEvent accepts input.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cherry;
using Bamboo;
using System.Windows.Forms;
using System.Text.RegularExpressions;

namespace WallColumn
{
    public class ToolRectangle : ToolBase
    {
        public bool isBiaogao;
        RectBGao rect;
        public ToolRectangle()
        {
            isBiaogao = true; rect = null;
        }
        public ToolRectangle(bool bo)
        {
            isBiaogao = true;
            rect = null;
            isBiaogao = bo;
        }
        public override void Initialization()
        {
            // With no current floor the tool removes itself at once.
            if (WallData.CurrentFloor == null) { Doc.Tool = null; return; }
            Doc.Selections = null; Doc.DrawEntity = null;
            Doc.CoomString = "";
            Doc.CursorV = 2;
        }
        public override void LMouseDown(int x, int y)
        {
            if (Doc.DrawEntity == null)
            {
                Point2D p1 = Doc.FindMousePoint;
                RectBGao tp = new RectBGao(p1, p1, isBiaogao);
                Doc.DrawEntity = tp;
                Doc.SangPoint = new CatchPt(p1, "");
                Doc.CoomString = "确定第二点:";
            }
            else
            {
                rect = Doc.DrawEntity as RectBGao;
                // A rectangle under 100 in either direction is refused, but it stays drawn and
                // keeps following the mouse, so another click can retry.
                if (rect == null || rect.Width < 100 || rect.Height < 100) { rect = null; return; }
                Doc.CoomString = (isBiaogao ? "输入标高:" : "输入腰筋数:") + "按回车键完成";
                Doc.DPaint();
            }
        }
        public override void RMouseDown(int x, int y)
        {
            // A right click discards an unfinished or frozen rectangle, and a right click with
            // nothing drawn ends the tool.
            rect = null;
            if (Doc.DrawEntity != null)
            {
                Doc.DrawEntity = null;
                Doc.CoomString = "取消框选:";
            }
            else
            {
                Doc.FindPointFunc = null;
                Doc.Tool = null;
                Doc.DPaint();
            }
        }
        public override void MouseMove(int x, int y)
        {
            if (rect != null) return;
            Point2D p1 = Doc.FindMousePoint;
            if (Doc.DrawEntity != null)
            {
                RectBGao tp = (RectBGao)Doc.DrawEntity;
                // With no snap point caught, the end point snaps to the start point's X or Y when
                // within Doc.ALIGNMENT, so a nearly straight edge becomes exact.
                if (Doc.CatchPoint == null)
                {
                    if (Math.Abs(p1.X - tp.sp.X) < Doc.ALIGNMENT) p1.X = tp.sp.X;
                    if (Math.Abs(p1.Y - tp.sp.Y) < Doc.ALIGNMENT) p1.Y = tp.sp.Y;
                }
                tp.ep = p1;
            }
            Doc.DPaint();
        }

        public override void InputEvent(string e)
        {
            // Input before a rectangle is frozen is ignored.
            if (rect == null||rect.Width<100 || rect.Height < 100) return;
            // "Y" in any case, once confirmed, clears with reset set: 0 for elevations and -1 for
            // counts.
            if(e.Trim().ToUpper()=="Y")
            {
                float bgx = isBiaogao ? 0 : -1;
                DialogResult dr = MessageBox.Show("确定要删除所选范围内" + (isBiaogao ? "所有标高" : "腰筋") + "吗？", "", MessageBoxButtons.YesNo);
                if (dr != DialogResult.No)
                    ChangeBiaogao(bgx,true);
            }
            else
            {
                // The first signed number in the text is taken, so "3.5m" gives 3.5. A negative
                // count or an elevation above 20 is dropped and the tool stays open.
                Regex rex = new Regex(@"[-]?\d+[\.]?\d*");
                Match m = rex.Match(e);
                if (m.Success)
                {
                    float value = float.Parse(m.Value);
                    if (value < 0 && isBiaogao == false) return;
                    if(value>20 && isBiaogao==true) return;
                    DialogResult dr = MessageBox.Show("确定要修改所选范围内" + (isBiaogao ? "所有标高" : "腰筋") + "为" + value + (isBiaogao ? "米" : "根") + "吗？", "", MessageBoxButtons.YesNo);
                    if (dr != DialogResult.No)
                        ChangeBiaogao(value, false);
                }
            }
            // Any other input, including a declined prompt or text with no number, ends the tool.
            rect = null;
            Doc.FindPointFunc = null;
            Doc.Tool = null;
            Doc.DPaint();

        }
        /// <summary>
        /// Applies length to every QuaveroT whose box meets the rectangle, and returns true if any
        /// did. An elevation of 0 always counts as a reset and removes the elevation rectangles it
        /// overlaps, while a nonzero elevation stores the rectangle on the floor as a marker.
        /// </summary>
        public bool ChangeBiaogao(float length, bool reset=false)
        {
            bool re = false;
            List<QuaveroT> dy = WallData.CurrentFloor.Blocks.OfType<QuaveroT>().ToList();
            // zjBo is the shift from a column's old elevation to the new one, and it is also
            // applied to the columns that FindQuavero_B returns for it.
            float zjBo = 0;
            DialogResult dr = DialogResult.No;
            // The question is asked once, before the loop; for counts dr stays No, so bars never
            // move.
            if(isBiaogao) dr= MessageBox.Show("是否下拉主筋到相应位置","",MessageBoxButtons.YesNo);
            foreach (QuaveroT dy2 in dy)
            {
               
                if (rect.DBox().Intersection(dy2.DBox()))
                {
                    re = true;
                    if (isBiaogao)
                    {
                        if (dr == DialogResult.Yes)
                        {
                            // For example, old BGaoX 2.5 and new 3.0 give zjBo 0.5, which
                            // ChangeZhujin turns into 500. An elevation of 0 shifts the bars by
                            // minus BGaoX.
                            if (length == 0)
                                zjBo = -dy2.BGaoX; 
                            else
                                zjBo = length - dy2.BGaoX;
                            if (zjBo != 0)
 
                                ChangeZhujin(dy2, zjBo,true);
                        }
                        // The bars move before BGaoX is overwritten because zjBo reads the old
                        // value. JiShanGujin and Created then rebuild the column.
                        dy2.BGaoX = length;
                        dy2.JiShanGujin();
                        dy2.Created();
                        rect.value = length;
                        List<Entity> zj = dy2.Floor.Blocks;
   
                        // Columns returned by FindQuavero_B take this elevation as their top
                        // (TBGaoX) and have their bar end points shifted by the same amount.
                        QuaveroT[] dja = WallData.Engineering.FindQuavero_B(WallData.CurrentFloor, dy2);
                        if (dja != null)
                            foreach (QuaveroT dy4 in dja)
                            {
                                if (zjBo != 0)
                                ChangeZhujin(dy4, zjBo,false);
                                dy4.TBGaoX = length;
                                dy4.JiShanGujin();
                                dy4.Created();
                            }
                    }
                    else
                    {
                        // The count is truncated to an int.
                        dy2.LH = (int)length;
                        dy2.JiShanGujin();
                        dy2.Created();
                    }
                }
            }
            if (isBiaogao && length == 0) reset = true;
            if (re && isBiaogao && !reset)
            {
                // The marker is stored only if at least one column changed.
                AddEntity(rect);
                WallData.CurrentFloor.Add(rect);
            }
            if (isBiaogao&&reset)
            {
                // The loop runs over a ToList copy, so removing entries from Blocks does not
                // disturb the enumeration.
                List<RectBGao> rect2 = WallData.CurrentFloor.Blocks.OfType<RectBGao>().ToList();
               
                foreach(RectBGao bg in rect2)
                {
                    if(rect.DBox().Intersection(bg.DBox()))
                    {
                        WallData.CurrentFloor.Blocks.Remove(bg);
                        Doc.Remove(bg);
                    }
                }
            }
            return re;
        }
        public void ChangeZhujin(QuaveroT dy, float length, bool isXia = true)
        {
            // Metres become thousandths with truncation, so 0.5 gives 500. With isXia the bar's
            // _SY and _CY shift, and otherwise only _EY does.
            long rz = (long)(length * 1000);
            foreach (Z_Bar zj in dy.Arcs)
            {
                if (isXia)
                {
                   
                       zj._SY = zj._SY + rz;
                    zj._CY = zj._CY + rz;
                }
                else
                {
                    zj._EY = zj._EY + rz;
                }
            
            }
        }
    }
}
