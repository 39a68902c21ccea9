/*
 * Four mouse tools that edit ZuJinLineS entities on the shared Doc. Each tool resets
 * Doc.Selections and Doc.DrawEntity in Initialization, acts on left clicks and ends itself on a
 * right click by clearing Doc.Tool. ConnectToolJT finds which of a selected entity's two lines
 * lies under the cursor and adds a joint there. ConnectToolGJ creates a new entity spanning every
 * floor of the engineering data. ConnectToolWG stores a length on the bottom or top end of a
 * picked line. 复制图 works in two phases: one click clones an entity into Doc.DrawEntity, the mouse
 * moves it, and later clicks add copies.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Windows.Forms;
using Bamboo;
using Cherry;
using Enchor;
namespace WallColumn
{
    public class ConnectToolJT : ToolBase
    {
        /// <summary>
        /// JT's text is re-read by JTYPE on every access, so changing the combo box mid-tool takes
        /// effect on the next click; JL holds an expression evaluated per click.
        /// </summary>
        public ToolStripComboBox JT;
        public ToolStripTextBox JL;
        public override void Initialization()
        {
            // Clears selection and preview entity left by any previous tool before showing this
            // tool's prompt.
            Doc.Selections  = null;
            Doc.DrawEntity = null;
            Doc.CursorV = 1;
            Doc.CoomString = "选择预埋锚筋或预埋槽钢：";
        }
        public ConnectToolJT(ToolStripComboBox t, ToolStripTextBox l)
        {
            JT = t;
            JL = l;
        }
        /// <summary>
        /// The getter tests characters in a fixed order, so text containing both "搭" and "套" yields
        /// 搭接; null, blank or unmatched text also yields 搭接. Every text the setter writes maps back
        /// to the same value through the getter.
        /// </summary>
        JointType JTYPE
        {
            get
            {
                if (JT.Text == null || JT.Text.Trim() == "") return JointType.搭接;
                else if (JT.Text.Contains("搭")) return JointType.搭接;
                else if (JT.Text.Contains("套")) return JointType.套筒;
                else if (JT.Text.Contains("对")) return JointType.对焊;
                else if (JT.Text.Contains("单")) return JointType.单焊;
                else if (JT.Text.Contains("双")) return JointType.双焊;
                else return JointType.搭接;
            }
            set
            {
                switch (value)
                {
                    case JointType.套筒:
                        JT.Text = "套筒连接";
                        break;
                    case JointType.对焊:
                        JT.Text = "对焊连接";
                        break;
                    case JointType.单焊:
                        JT.Text = "焊接连接－单面焊";
                        break;
                    case JointType.双焊:
                        JT.Text = "焊接连接－双面焊";
                        break;
                    default:
                        JT.Text = "搭接连接";
                        break;
                }
            }
        }

        public override void LMouseDown(int x, int y)
        {
            // Only the first selected object is used; anything other than a ZuJinLineS just clears
            // the selection.
            Doc.AloneSelect(x, y, true, true);
            if (Doc.Selections == null || Doc.Selections.Count == 0) return;
            if (Doc.Selections[0] is ZuJinLineS)
            {
                ZuJinLineS cjS = (ZuJinLineS)Doc.Selections[0];
                ZuJinLine cjL = null;
                // Hit box is a square of half-width SELESIZE*ZoomNum around the cursor, e.g.
                // SELESIZE 5 at ZoomNum 2 gives a 20×20 box. JIN_T is tested after JIN_B, so if
                // both are hit the top line wins.
                double w = Doc.SELESIZE * Doc.ZoomNum;
                Box2D box = new Box2D(MousePoint.X - w, MousePoint.Y - w, MousePoint.X + w, MousePoint.Y + w);
                if (cjS.JIN_B.Select(box)) cjL = cjS.JIN_B;
                if (cjS.JIN_T.Select(box)) cjL = cjS.JIN_T;

                if (cjL != null)
                {
                    int length = 0;
                    // 套筒 and 对焊 keep length 0, which ZuJinLinePoint also forces for those types.
                    // Other types evaluate JL.Text with "Di" bound to the diameter, truncated to
                    // int.
                    if (JTYPE != JointType.套筒 && JTYPE != JointType.对焊)
                    {
                        length = (int)Script.Eval(JL.Text, "Di", cjS.JBZJ.ZJ);
                        // A zero result returns early, leaving the selection set and skipping the
                        // repaint.
                        if (length == 0) return;
                    }
                    cjL.AddJeTou(MousePoint.Y, JTYPE, length);
                }
            }
            // Clearing the selection makes each click an independent pick.
            Doc.Selections = null;
            Doc.DPaint();
        }
        public override void RMouseDown(int x, int y)
        {
            Doc.Tool = null;
            Doc.DPaint();
        }
        public override void MouseMove(int x, int y)
        {
            Doc.DPaint();
        }
    }
    public class ConnectToolGJ : ToolBase
    {
        /// <summary>
        /// Parsed once in the constructor; the joint type stays as raw text and is mapped by JTYPE
        /// on each read.
        /// </summary>
        public JB_ZJ JBZJ;
        public string JtType;
        JointType JTYPE
        {
            get
            {
                if (JtType == null || JtType == "") return JointType.搭接;
                else if (JtType.Contains("搭")) return JointType.搭接;
                else if (JtType.Contains("套")) return JointType.套筒;
                else if (JtType.Contains("对")) return JointType.对焊;
                else if (JtType.Contains("单")) return JointType.单焊;
                else if (JtType.Contains("双")) return JointType.双焊;
                else return JointType.搭接;
            }
            set
            {
                switch (value)
                {
                    case JointType.套筒:
                        JtType = "套筒连接";
                        break;
                    case JointType.对焊:
                        JtType = "对焊连接";
                        break;
                    case JointType.单焊:
                        JtType = "焊接连接－单面焊";
                        break;
                    case JointType.双焊:
                        JtType = "焊接连接－双面焊";
                        break;
                    default:
                        JtType = "搭接连接";
                        break;
                }
            }
        }
        public override void Initialization()
        {
            Doc.Selections = null;
            Doc.DrawEntity = null;
            Doc.CursorV = CursorV.十字光标;
            Doc.CoomString = "点击左键放置增加钢筋：";
        }
        public ConnectToolGJ(string jbzj1, string jt1)
        {
            JtType = jt1;
            JBZJ = new JB_ZJ(jbzj1);
        }
        public override void LMouseDown(int x, int y)
        {
            // A non-positive diameter is rejected with a message box before anything is created.
            if (JBZJ.ZJ <= 0)
            {
                MessageBox.Show("不能布置直径0的钢筋!", "增加钢筋");
                Doc.DPaint();
                return;
            }
            // With no floors there is nothing to span, so the click does nothing.
            List<Floor> lisF = WallData.Engineering.GetAllFloors();
            if (lisF.Count == 0) return;
            // X is set 500 left of the cursor; ZuJinLineS draws its label at X+500, so the label
            // lands under the cursor.
            ZuJinLineS cjS = new ZuJinLineS(MousePoint.X - 500, lisF, JBZJ, JTYPE);
            Doc.AddEntity(cjS);
            Doc.DPaint();
        }
        public override void RMouseDown(int x, int y)
        {
            Doc.Tool = null;
            Doc.DPaint();
        }
        public override void MouseMove(int x, int y)
        {
            Doc.DPaint();
        }
    }
    public class ConnectToolWG : ToolBase
    {
        public ToolStripTextBox JL;
        public override void Initialization()
        {
            Doc.Selections = null;
            Doc.DrawEntity = null;
            Doc.CursorV = 1;
            Doc.CoomString = "选择增加钢筋：";
        }
        public ConnectToolWG(ToolStripTextBox l)
        {
            JL = l;
        }
        public override void LMouseDown(int x, int y)
        {
            Doc.AloneSelect(x, y, true, true);
            if (Doc.Selections == null || Doc.Selections.Count == 0) return;
            if (Doc.Selections[0] is ZuJinLineS)
            {
                ZuJinLineS cjS = Doc.Selections[0] as ZuJinLineS;
                ZuJinLine cjL = null;
                double w = Doc.SELESIZE * Doc.ZoomNum;
                Box2D box = new Box2D(MousePoint.X - w, MousePoint.Y - w, MousePoint.X + w, MousePoint.Y + w);
                if (cjS.JIN_B.Select(box)) cjL = cjS.JIN_B;
                if (cjS.JIN_T.Select(box)) cjL = cjS.JIN_T;
                if (cjL != null)
                {
                    // Unlike ConnectToolJT, any result, including zero, is stored.
                    int length = (int)Script.Eval(JL.Text, "Di", cjS.JBZJ.ZJ);
                    double H = cjL.Top - cjL.Bottom;//构建高度
                    // The line's height is split into thirds. With Bottom 0 and Top 3000, Hf is
                    // 1000: clicks below 1000 set BWG, clicks above 2000 set TWG, and the middle
                    // third changes nothing.
                    double Hf = H / 3;
                    if (MousePoint.Y < cjL.Bottom + Hf) cjL.BWG = length;
                    else if (MousePoint.Y > cjL.Top - Hf) cjL.TWG = length;
                }
            }

            Doc.Selections = null;
            Doc.DPaint();
        }
        public override void RMouseDown(int x, int y)
        {
            Doc.Tool = null;
            Doc.DPaint();
        }
        public override void MouseMove(int x, int y)
        {
            Doc.DPaint();
        }
    }
    public class 复制图 : ToolBase
    {
        public override void Initialization()
        {
            Doc.Selections = null;
            Doc.DrawEntity = null;
            Doc.CursorV = 1;
            Doc.CoomString = "选择一个图形：";
        }
        public override void LMouseDown(int x, int y)
        {
            // Second phase: DrawEntity holds the preview clone. Each click adds a fresh clone of
            // it at the current X and keeps the preview, so copies can be stamped repeatedly until
            // a right click.
            if (Doc.DrawEntity is ZuJinLineS)
            {
                ZuJinLineS cjS = (ZuJinLineS)Doc.DrawEntity;
                // Round-tripping through the XML text from ToString gives a copy that shares no
                // ZuJinLine objects with the source.
                ZuJinLineS cjSS = new ZuJinLineS(ZAN.XmlNode(cjS.ToString()));
                Doc.AddEntity(cjSS);
            }
            else
            {
                Doc.AloneSelect(x, y, true, true);
                if (Doc.Selections == null || Doc.Selections.Count == 0) return;
                if (Doc.Selections[0] is ZuJinLineS)
                {
                    ZuJinLineS cjS = (ZuJinLineS)Doc.Selections[0];
                    ZuJinLineS cjSS = new ZuJinLineS(ZAN.XmlNode(cjS.ToString()));
                    // First phase: the clone becomes the preview, and the stored pinch points are
                    // cleared.
                    Doc.DrawEntity = cjSS;
                    Doc.CursorV = CursorV.十字光标;
                    Doc.Pinchs.Clear();
                    Doc.CoomString = "放置到合适位置：";
                }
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
            if (Doc.DrawEntity is ZuJinLineS)
            {
                ZuJinLineS cjS = (ZuJinLineS)Doc.DrawEntity;
                // Only X follows the mouse; the setter also calls Created(). Vertical positions
                // stay those of the source.
                cjS.X = MousePoint.X;
            }
            Doc.DPaint();
        }
    }
}
