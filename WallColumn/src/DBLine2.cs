/*
 * Holds a straight column-detail line between two 3D points and answers the Entity calls the
 * editor makes on it: OpenGL drawing, moving, bounding box, box selection, snap points and drag
 * handles. A change to an endpoint or to the stipple value calls Created() only when Document is
 * set, so a line that is still being drawn can be edited without that call. The handles made by
 * GetPinch call back into MovePinch, which edits one endpoint chosen by the handle ID.
 */
using System;
using System.Collections.Generic;
using Bamboo;
using Cherry;
using OpenGLV;
namespace WallColumn
{
    public class DBLine2 : Entity
    {
        Point3D startPoint;
        Point3D endPoint;
        int linestipple;
        /// <summary>
        /// 线类实体，包括起点和终点坐标
        /// </summary>
        /// <param name="sp"></param>
        /// <param name="ep"></param>
        public DBLine2(Point3D sp, Point3D ep)
        {
            startPoint = sp;
            endPoint = ep;
            Color = Color3ub.Gold;
        }

        /// <summary>
        /// 线条的中点
        /// </summary>
        public Point3D MidPoint
        {
            get
            {
                // This is the average of each coordinate, e.g. (0,0,0) and (10,4,0) give (5,2,0).
                // It is worked out on every read, so it follows endpoint changes.
                return new Point3D((endPoint.X + startPoint.X) / 2, (endPoint.Y + startPoint.Y) / 2,
                    (endPoint.Z + startPoint.Z) / 2);
            }
        }

        /// <summary>
        /// 线条的起点，如果修改起点则该对象会重绘
        /// </summary>
        public Point3D StartPoint
        {
            set
            {
                // Assigning an equal point returns before Created(), so no redraw is started.
                if (startPoint == value) return;
                startPoint = value;
                if (Document != null) Created();
            }
            get { return startPoint; }
        }

        public Point3D EndPoint
        {
            set
            {
                if (endPoint == value) return;
                endPoint = value;
                if (Document != null) Created();
            }
            get { return endPoint; }
        }

        public Line2D Line
        {
            get { return new Line2D(startPoint, endPoint); }
        }

        public int LineStipple
        {
            get { return linestipple; }
            set
            {
                if (linestipple == value) return;
                linestipple = value;
                if (Document != null) Created();
            }
        }

        public override void DrawShow(bool boo = true)
        {
            // Any positive value turns stippling on, with a fixed factor and pattern. Stippling is
            // disabled again after glEnd so the entities drawn later come out solid.
            if (linestipple > 0)
            {
                VGL.glLineStipple(3, 0xAAAA);
                VGL.glEnable(VGL.GL_LINE_STIPPLE);
            }
            VGL.glBegin(VGL.GL_LINES);
            VGL.glVertex3d(startPoint.X, startPoint.Y, startPoint.Z);
            VGL.glVertex3d(endPoint.X, endPoint.Y, endPoint.Z);
            VGL.glEnd();
            if (linestipple > 0) VGL.glDisable(VGL.GL_LINE_STIPPLE);
        }

        public override void Move(double x, double y, double z)
        {
            // Both endpoints shift by the same amounts, so the length and direction stay the same.
            startPoint.X += x;
            startPoint.Y += y;
            startPoint.Z += z;
            endPoint.X += x;
            endPoint.Y += y;
            endPoint.Z += z;
            if (Document != null) Created();
        }

        public override string ToString()
        {
            return "柱大样线";
        }

        public override Box2D DBox()
        {
            // Z is ignored. For example, start (5,10) and end (2,20) give the box (2,10) to
            // (5,20).
            return new Box2D(Math.Min(startPoint.X, endPoint.X), Math.Min(startPoint.Y, endPoint.Y),
                 Math.Max(startPoint.X, endPoint.X), Math.Max(startPoint.Y, endPoint.Y));
        }

        public static implicit operator Line2D(DBLine2 L)
        {
            return new Line2D(L.startPoint, L.endPoint);
        }

        public override bool Select(Box2D e)
        {
            return e.Intersection(this);
        }

        public override bool LBoxSelect(Box2D e)
        {
            // Unlike Select, this also accepts a box that holds either endpoint even when the
            // segment test fails.
            if (e.Intersection(this)) return true;
            if (e.Intersection(startPoint)) return true;
            if (e.Intersection(endPoint)) return true;
            return false;
        }

        public override CatchPt FindEndCatch(Box2D e, Point2D p)
        {
            // The checks run in the order start, end, mid, so when the box holds more than one of
            // these points the start point wins.
            if (e.Intersection(startPoint)) return new CatchEndPoint(startPoint);
            if (e.Intersection(endPoint)) return new CatchEndPoint(endPoint);
            if (e.Intersection(MidPoint)) return new CatchMidpoint(MidPoint);
            return null;
        }

        public override CatchPt FindLatelyCatch(Box2D e, Point2D p)
        {
            if (!e.Intersection(this)) return null;
            Line2D l = this;
            Point2D _p = l.RecentlyPt(p);
            return new CatchLatelyPoint(_p);
        }

        public override void FindInterCatch(Box2D e, List<Line2D> es)
        {
            if (e.Intersection(this)) es.Add(this);
        }

        public override void GetPinch(List<Pinch> Pinchs)
        {
            // IDs 0 and 1 tell MovePinch which endpoint the handle drives.
            Pinchs.Add(new Pinch(this, startPoint, 0, MovePinch));
            Pinchs.Add(new Pinch(this, endPoint, 1, MovePinch));
        }

        void MovePinch(Pinch p, Entity e)
        {
            //判断是否移动很小的点
            //移动
            double oldX = p.X; double oldY = p.Y;
            // The dragged endpoint is set to the point Line.RecentlyPt returns for the pinch
            // position on the current line, not to the raw pinch position.
            Point2D _p = Line.RecentlyPt(p.Point);
            if (p.ID == 0)
            {
                // If the & value of the new point with the other endpoint is under 1000, the drag
                // is dropped and the line is left unchanged.
                if ((_p & endPoint) < 1000) return;
                startPoint = _p;
            }
            else
            {
                if ((_p & startPoint) < 1000) return;
                endPoint = _p;
            }



            if (Document != null) Created();
        }


    }
}
