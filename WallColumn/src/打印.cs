/*
 * A tool for dragging a Rectangular on the document between two left clicks, with msg as the
 * prompt. The constructor stores a type, a prompt and a predicate. Initialization clears the
 * selection and the drawing and shows the prompt. Mouse moves stretch the rectangle's end point,
 * the second click reads its box and clears the drawing, and a right click ends the tool.
 */
using System;
using Cherry;
using System.Windows.Forms;
using Bamboo;
using Enchor;

namespace WallColumn
{
    class 打印 : ToolBase
    {
        Type ts;
        Func<Entity,bool> PD;
        string msg;
        public 打印(Type t=null, string s="选择对象", Func<Entity,bool> pd= null)
        {
            ts = null;msg = "";
            ts = t; msg = s;
            PD = pd;
        }
        
        public override void Initialization()
        {
            Doc.Selections = null; Doc.DrawEntity = null;
            Doc.CursorV = 2;
            Doc.CoomString = msg;
        }
        public override void LMouseDown(int x, int y)
        {
            if (Doc.DrawEntity == null) 
            {
                // The rectangle starts with zero size at the mouse point.
                Doc.DrawEntity = new Rectangular(Doc.MousePoint,Doc.MousePoint);
            }
            else
            {
                Box2D dbox = Doc.DrawEntity.DBox();
                Doc.DrawEntity = null;
                System.Drawing.Printing.PrintDocument pd = new System.Drawing.Printing.PrintDocument();
            }
        }
        public override void RMouseDown(int x, int y)
        {
            // A right click ends the tool at any stage, discarding any rectangle.
            Doc.Tool = null;
            Doc.DPaint();
        }
        public override void MouseMove(int x, int y)
        {
            if (Doc.DrawEntity != null) (Doc.DrawEntity as Rectangular).EndPoint = Doc.MousePoint;
            Doc.DPaint();
        }

        
        
    }
}
