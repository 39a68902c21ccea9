/*
 * Points with a change event, plus a list that reuses any stored point within one unit so nearby
 * inputs share one Mo_Point. Mo_Baozhu holds a start point, an end point, a Pan value and a point
 * list.
 */
using System;
using Grand;
using System.Collections.Generic;

namespace BaseUnit
{
    public delegate void TextBoxChangedHandle(object sender, Mo_MovePointEventArgs e);
    public class Mo_Point
    {
        //自定义点类
        //带有值改变事件

        public double X = 0, Y = 0;

        public event TextBoxChangedHandle UserControlValueChanged;

        public Mo_Point()
        {
            X = 0; Y = 0;
        }
        public Mo_Point(double x, double y)
        {
            X = x; Y = y;
        }

        //当X,Y发生改变则调用此事件
        public void MovePointEvent()
        {
            // The event fires only when this method is called; assigning X or Y alone does not
            // raise it.
            if (UserControlValueChanged != null)
            {
                UserControlValueChanged(this, new Mo_MovePointEventArgs(""));
            }
        }

        public bool Identical(Point2d pt)
        {
            // Differences up to 1 on each axis count as identical, so points exactly 1.0 apart
            // still match.
            if (Math.Abs(this.X - pt.X) > 1)
                return false;
            if (Math.Abs(this.Y - pt.Y) > 1)
                return false;
            return true;
        }
    }

    public class Mo_PointList
    {
        List<Mo_Point> Points = new List<Mo_Point>();
        public Mo_PointList()
        {
        }
        public Mo_Point Add(Point2d pt)
        {
            // Returns the first stored point within tolerance instead of adding a new one, so
            // callers receive shared instances.
            foreach (Mo_Point iPt in Points)
            {
                if (iPt.Identical(pt))
                    return iPt;
            }
            Mo_Point mPt = new Mo_Point(pt.X, pt.Y);
            Points.Add(mPt);
            return mPt;
        }
    }

    public class Mo_Baozhu
    {
        public Mo_Point SP;
        public Mo_Point EP;
        public double Pan;
        public List<Mo_Point> Points = new List<Mo_Point>();
        public Mo_Baozhu()
        {

        }
        public Mo_Baozhu(Mo_Point sp, Mo_Point ep)
        {
            this.SP = sp;
            this.EP = ep;
        }
    }
}
