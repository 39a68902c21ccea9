/*
 * Builds pit and basin geometry and cuts flat faces into rows of line pieces. PuddleData holds a
 * rectangular pit's plan size, slope widths, depth, position and rotation, stores itself to a
 * SnowFile in one fixed field order, and becomes an eight-point Solid3d. PuddleFlat moves the
 * points of a solid whose faces share one plane into a horizontal frame and keeps the matrices for
 * both directions. Buzi then sweeps parallel cut lines over the bounding box, and Fission
 * intersects each line with every triangle and joins touching pieces. Each kept piece is mapped
 * back through NTrans into Segments.
 */
using System;
using System.Collections.Generic;
using Grand;
using Snow;
using BaseLib;
using JB_2ZJ_JJ = BaseLib.JB_2ZJ_JJ;

namespace BaseUnit
{
    struct PuddleData
    {
        public Point2d Point;
        public int Height;
        public int xLong;
        public int yLong;
        /// <summary>
        /// xWith_1 and xWith_2 widen the z=-Height outline on the low-x and high-x sides, and
        /// xWith_3 and xWith_4 widen the z=0 outline further out; the y fields do the same along y.
        /// </summary>
        public int xWith_1;
        public int xWith_2;
        public int xWith_3;
        public int xWith_4;
        public int yWith_1;
        public int yWith_2;
        public int yWith_3;
        public int yWith_4;

        //以y轴顺时针旋转为正
        public double Angle;

        public PuddleData(Point2d pt, double a, int h,
            int xL, int yL,
            int xw1, int xw2, int xw3, int xw4,
            int yw1, int yw2, int yw3, int yw4)
        {
            Point = pt;
            Height = h;
            xLong = xL;
            yLong = yL;
            xWith_1 = xw1;
            xWith_2 = xw2;
            xWith_3 = xw3;
            xWith_4 = xw4;
            yWith_1 = yw1;
            yWith_2 = yw2;
            yWith_3 = yw3;
            yWith_4 = yw4;
            Angle = a;
        }

        //获取当前坑盆的边框
        public Point2d[] GetBox()
        {
            // Local coordinates with a corner at the origin; unlike ToSolid, neither Point nor
            // Angle is applied.
            Point2d[] box = new Point2d[4];
            box[0] = new Point2d();
            box[1] = new Point2d(xLong, 0);
            box[2] = new Point2d(xLong, yLong);
            box[3] = new Point2d(0, yLong);
            return box;
        }

        //Angle=0时的变换，再变换方向
        public Point3d[] GetPoints(int bf = 0)
        {
            // Points 0 to 3 form the ring at z=-Height and points 4 to 7 the ring at z=0, each
            // ring running counterclockwise from the low-x, low-y corner. For example xLong=1000,
            // xWith_1=xWith_2=100 and xWith_3=200 give x from -100 to 1100 at z=-Height and a z=0
            // ring starting at x=-300.
            Point3d[] pt = new Point3d[8];
            //顶面
            pt[0] = new Point3d(-xWith_1, -yWith_1, -Height);
            pt[1] = new Point3d(xLong + xWith_2, pt[0].Y, -Height);
            pt[2] = new Point3d(pt[1].X, yLong + yWith_2, -Height);
            pt[3] = new Point3d(pt[0].X, pt[2].Y, -Height);
            //底面
            pt[4] = new Point3d(pt[0].X - xWith_3, pt[0].Y - yWith_3, 0);
            pt[5] = new Point3d(pt[1].X + xWith_4, pt[1].Y - yWith_3, 0);
            pt[6] = new Point3d(pt[2].X + xWith_4, pt[2].Y + yWith_4, 0);
            pt[7] = new Point3d(pt[3].X - xWith_3, pt[3].Y + yWith_4, 0);

            // With a layer thickness bf, the z=-Height ring rises by bf and shifts sideways by
            // bf/tan of half the slope angle, and the z=0 ring shifts by bf/sin of that angle.
            // Each slope angle comes from its run (xWith_3 and so on) over Height. The signs move
            // each corner toward the opposite corners.
            if (bf > 0)
            {
                //用于有保护层的，点变换
                double a1 = new Vector2d(-xWith_3, Height).Angle(), a2 = new Vector2d(-xWith_4, Height).Angle(),
                    a3 = new Vector2d(-yWith_3, Height).Angle(), a4 = new Vector2d(-yWith_4, Height).Angle();
                //变换量
                double ag = bf / Math.Tan(a1 * 0.5), bg = bf / Math.Tan(a2 * 0.5), cg = bf / Math.Tan(a3 * 0.5), dg = bf / Math.Tan(a4 * 0.5);
                pt[0] += new Vector3d(ag, cg, bf);
                pt[1] += new Vector3d(-bg, cg, bf);
                pt[2] += new Vector3d(-bg, -dg, bf);
                pt[3] += new Vector3d(ag, -dg, bf);

                ag = bf / Math.Sin(a1);
                bg = bf / Math.Sin(a2);
                cg = bf / Math.Sin(a3);
                dg = bf / Math.Sin(a4);
                pt[4] += new Vector3d(ag, cg, 0);
                pt[5] += new Vector3d(-bg, cg, 0);
                pt[6] += new Vector3d(-bg, -dg, 0);
                pt[7] += new Vector3d(ag, -dg, 0);
            }

            return pt;
        }

        /// <summary>
        /// Field order must match the SnowFile constructor below, or stored data is read back into
        /// the wrong fields.
        /// </summary>
        public void WriteFiele(SnowFile f)
        {
            f.WritePoint2d(Point);
            f.WriteInt32(Height);
            f.WriteInt32(xLong);
            f.WriteInt32(yLong);
            f.WriteInt32(xWith_1);
            f.WriteInt32(xWith_2);
            f.WriteInt32(xWith_3);
            f.WriteInt32(xWith_4);
            f.WriteInt32(yWith_1);
            f.WriteInt32(yWith_2);
            f.WriteInt32(yWith_3);
            f.WriteInt32(yWith_4);
            f.WriteDouble(Angle);
        }

        public PuddleData(SnowFile f)
        {
            Point = f.ReadPoint2d();
            Height = f.ReadInt32();
            xLong = f.ReadInt32();
            yLong = f.ReadInt32();
            xWith_1 = f.ReadInt32();
            xWith_2 = f.ReadInt32();
            xWith_3 = f.ReadInt32();
            xWith_4 = f.ReadInt32();
            yWith_1 = f.ReadInt32();
            yWith_2 = f.ReadInt32();
            yWith_3 = f.ReadInt32();
            yWith_4 = f.ReadInt32();
            Angle = f.ReadDouble();
        }

        public Solid3d ToSolid()
        {
            // Any depth or plan size below 1 yields null instead of a solid.
            if (Height < 1 || xLong < 1 || yLong < 1) return null;
            // GetPoints builds the shape unrotated at the origin; this matrix combines translation
            // to Point with a rotation of Angle about Z.
            Matrax3d matr = Matrax3d.CreateTranslated(Point.To3d().ToVector());
            matr *= Matrax3d.CreateRotate(Vector3d.ZAxis, Angle);
            Point3d[] pt = GetPoints();
            Solid3d s = new Solid3d();
            for (int i = 0; i < 8; i++)
            {
                Point3d pp = matr * pt[i];
                s.Points.Add(pp);
            }
            // Ten triangles: 3,1,0 and 3,2,1 cover the z=-Height ring, and the other eight form
            // the four sides that join each edge of that ring to the matching z=0 edge. The z=0
            // ring gets no face.
            int[] sa = new int[] { 3, 1, 0, 3, 2, 1, 0, 5, 4, 0, 1, 5, 1, 6, 5, 1, 2, 6, 2, 7, 6, 2, 3, 7, 3, 4, 7, 3, 0, 4 };
            for (int i = 0; i < 30; i += 3)
            {
                s.Faces.Add(new Face(s.Points, sa[i], sa[i + 1], sa[i + 2]));
            }

            s.Bound = s.Points.Bound();
            return s;
        }
    }

    /// <summary>
    /// 只处理平面，因为坑和盆可变换为平面
    /// </summary>
    public class PuddleFlat
    {
        /// <summary>
        /// These are the solid's own point objects; the constructor rewrites them in place into the
        /// flat frame.
        /// </summary>
        public FacePointList Points = new FacePointList();
        public List<Face> Faces = new List<Face>();
        public Vector3d N;
        /// <summary>
        /// Pmatr_1 then Pmatr_2 lead into the flat frame, and Nmatr_1 then Nmatr_2 lead back. All
        /// four stay Matrax3d.Normal when the first face is already horizontal.
        /// </summary>
        Matrax3d Pmatr_1, Pmatr_2;
        Matrax3d Nmatr_1, Nmatr_2;

        /// <summary>
        /// Tilt about x in whole degrees, truncated from ag2. A value of 0 means horizontal, and
        /// Buzi treats anything below 2 as horizontal.
        /// </summary>
        int Angle;
        //y分割水平集水坑时，集水坑是否是方形
        bool Fang = true;
        //集水坑，按水准点的坐标分割
        public List<PuddleLineData> Segments = new List<PuddleLineData>();

        public PuddleFlat(Solid3d s)
        {
            // Only the first face's normal sets the frame, so every face must lie in that plane.
            Points = s.Points; Faces = s.Faces;
            //求坐标变换矩阵
            //取出第一个面的法矢量、长边对齐x轴、将其移动到原点。再绕x轴旋转，
            N = Faces[0].Normal.R();
            // When |N·Z| exceeds 0.9999 the face counts as horizontal: nothing is moved, Angle is
            // 0 and Fang keeps its default of true.
            if (Math.Abs(N * new Vector3d(0, 0, 1)) > 0.9999)
            {
                Pmatr_1 = Matrax3d.Normal;
                Pmatr_2 = Matrax3d.Normal;
                Nmatr_1 = Matrax3d.Normal;
                Nmatr_2 = Matrax3d.Normal;
                Angle = 0;
                return;
            }
            //求出变换到最终的法矢。第一个点旋转角，将法矢变换到xoz平面，旋转Y
            Vector3d tn = N;
            Vector3d fn = N * 1000;
            Point3d p1 = Points[0].Point;
            double ang = new Vector2d(fn.X, fn.Y).Angle();//与x轴的夹角
            // True when the normal's plan direction lies close to the x axis (|cos| above 0.999);
            // Buzi then uses the y spacing.
            Fang = Math.Abs(Math.Cos(ang)) > 0.999;
            ang = ang + Math.PI * 0.5; //与x轴夹角为零,逆时针
            // Step one moves the first point and turns about Z by -(ang + pi/2). This brings the
            // normal's plan direction onto the y axis, so the tilt that remains is about x.
            Pmatr_1 = Matrax3d.CreateTranslated(p1.ToVector().R());
            Pmatr_1 = Pmatr_1 * Matrax3d.CreateRotate(Vector3d.ZAxis, -ang);
            tn = Pmatr_1 * tn; //将基准点平移到原点后再旋转法矢
            for (int i = 0; i < Points.Count; i++) //再变换其它的点
            {
                Points[i].Point = Pmatr_1 * Points[i].Point;
            }
            //再绕x轴旋转。将法矢的其它两个分量变换
            tn *= 1000;
            // Step two rotates about X by -ag2, the normal's angle in the y-z plane. For a planar
            // solid every point then shares Points[0].Point.Z, which Buzi_X, Buzi_Y and Inside
            // compare against.
            double ag2 = new Vector2d(tn.Z, -tn.Y).Angle(); //旋转到水平的角,绕x轴旋转，从+y到+z方向为正角(实际为负角顺时针)
            Point3d p2 = Points[0].Point;
            Pmatr_2 = Matrax3d.CreateTranslated(p2.ToVector().R());
            Pmatr_2 = Pmatr_2 * Matrax3d.CreateRotate(Vector3d.XAxis, -ag2);
            for (int i = 0; i < Points.Count; i++) //再变换其它的点
            {
                Points[i].Point = Pmatr_2 * Points[i].Point;
            }
            //得到逆变换矩阵
            Nmatr_1 = Matrax3d.CreateRotate(Vector3d.XAxis, ag2);//将当前点位于原点，Z轴上
            Nmatr_1 = Nmatr_1 * Matrax3d.CreateTranslated(p2.ToVector());
            Nmatr_2 = Matrax3d.CreateRotate(Vector3d.ZAxis, ang);//再将当前面方向旋转到初始方向
            Nmatr_2 = Nmatr_2 * Matrax3d.CreateTranslated(p1.ToVector());

            // For example ag2 = 0.53 rad is 30.37 degrees and is stored as 30.
            Angle = (int)(ag2 * 180 / Math.PI);
        }

        //点坐标变换,从原始变换到水平面
        public Point3d PTrans(Point3d pt)
        {
            pt = Pmatr_1 * pt;
            return Pmatr_2 * pt;
        }

        public Point3d NTrans(Point3d pt)
        {
            // Applied to every cut piece before it is stored, so Segments are in the solid's
            // original coordinates.
            pt = Nmatr_1 * pt;
            return Nmatr_2 * pt;
        }

        /// <summary>
        /// bh is shared by both passes, so Y-cut numbers continue after the last X cut.
        /// </summary>
        public void Buzi(JB_2ZJ_JJ xj, JB_2ZJ_JJ yj)
        {
            //计算包围框
            Bound3d b = Points.Bound();
            int bh = 0;
            //angle小于2为水平面
            if (Angle < 2)
            {
                Buzi_X(b, xj, ref bh, "集水坑-X");
                Buzi_Y(b, yj, ref bh, "集水坑-Y");
            }
            else//不是水平面，X角度为90和270度可单独分割一组。
            {
                // A sloped face gets only x-direction cuts, spaced and labelled with yj when Fang
                // is true, or with xj otherwise.
                if (Fang)
                {
                    Buzi_X(b, yj, ref bh, "集水坑-Y");
                }
                else
                {
                    Buzi_X(b, xj, ref bh, "集水坑-X");
                }
            }
        }

        //以X为方向的布置
        void Buzi_X(Bound3d b, JB_2ZJ_JJ jb, ref int bh, string txt)
        {
            // a alternates JBZJ1 and JBZJ2, and hao counts kept pieces; both carry across every
            // cut line of this call.
            bool a = true;
            int hao = bh;
            Action<SegmentLine2d, int> action = (ml, n) =>
            {
                Point3d p1 = ml.StartPoint.To3d();
                Point3d p2 = ml.EndPoint.To3d();
                // Pieces shorter than 100 (squared length under 10000) are dropped without using a
                // number or flipping a.
                if ((p2 - p1).LengthSqrd() < 10000) return;
                // The 2D piece is put back at the plane's height before NTrans. n is its order
                // along the cut line, and true marks an X cut.
                p1.Z = p2.Z = Points[0].Point.Z;
                Segments.Add(new PuddleLineData(NTrans(p1), NTrans(p2), a ? jb.JBZJ1 : jb.JBZJ2, hao, n, true, txt));
                a = !a;
                hao++;
            };
            // Horizontal faces start 10 in from the lower edge, sloped faces one full spacing in.
            double y = Angle < 2 ? b.Y1 + 10 : b.Y1 + jb.JJ;
            while (y < b.Y2 - 10)
            {
                Fission(new Point2d(b.X1, y), new Point2d(b.X2, y), action);
                y += jb.JJ;
            }

            // An extra cut near the top edge is added when the overshoot is under half a spacing.
            // With Y1=0 and JJ=150 on a horizontal face, Y2=1000 leaves y at 1060, and 60/150=0.4
            // adds a cut at 990. Y2=1100 leaves 1210, and 110/150≈0.73 adds none.
            if ((y - b.Y2) / jb.JJ < 0.5)
            {
                double z2 = Angle < 2 ? 10 : 50;
                Fission(new Point2d(b.X1, b.Y2 - z2), new Point2d(b.X2, b.Y2 - z2), action);
            }
            bh = hao;
        }

        //以y为方向的布置
        void Buzi_Y(Bound3d b, JB_2ZJ_JJ jb, ref int bh, string txt)
        {
            // Mirrors Buzi_X with cuts parallel to y: it always starts 10 in from X1, adds the
            // closing cut at X2-10 under the same half-spacing rule and passes false as the
            // direction flag.
            bool a = true;
            int hao = bh;
            Action<SegmentLine2d, int> action = (ml, n) =>
            {
                Point3d p1 = ml.StartPoint.To3d();
                Point3d p2 = ml.EndPoint.To3d();
                if ((p2 - p1).LengthSqrd() < 10000) return;
                p1.Z = p2.Z = Points[0].Point.Z;
                Segments.Add(new PuddleLineData(NTrans(p1), NTrans(p2), a ? jb.JBZJ1 : jb.JBZJ2, hao, n, false, txt));
                a = !a;
                hao++;
            };
            double x = b.X1 + 10;
            while (x < b.X2 - 10)
            {
                Fission(new Point2d(x, b.Y1), new Point2d(x, b.Y2), action);
                x += jb.JJ;
            }

            if ((x - b.X2) / jb.JJ < 0.5)
            {
                Fission(new Point2d(b.X2 - 10, b.Y1), new Point2d(b.X2 - 10, b.Y2), action);
            }
            bh = hao;
        }

        //分割
        void Fission(Point2d sp, Point2d ep, Action<SegmentLine2d, int> addline)
        {
            Line2d lx = new Line2d(sp, ep);
            Fission(lx, addline);
        }

        void Fission(Line2d lx, Action<SegmentLine2d, int> addline)
        {
            List<SegmentLine2d> a = new List<SegmentLine2d>();
            foreach (Face f in Faces)
            {
                SegmentLine2d? s = Fission(f, lx);
                if (s != null) a.Add(s.Value);
            }
            if (a.Count == 0) return;

            //按照起点顺序排列
            a.Sort(new Comparison<SegmentLine2d>((k1, k2) =>
            {
                // Sorts pieces by the signed distance of their start from lx.Point along
                // lx.Vector.
                double d1 = (k1.StartPoint - lx.Point) * lx.Vector, d2 = (k2.StartPoint - lx.Point) * lx.Vector;
                return d1.CompareTo(d2);
            }));

            //合并起点重合的图形
            SegmentLine2d? last = null;
            // k numbers the joined runs from 0 in cut order. A run grows while the next piece
            // starts where the last one ended, so triangles sharing an edge give one piece.
            int k = 0;
            for (int i = 0; i < a.Count; i++)
            {
                var m = a[i];
                if (last == null)
                {
                    last = m;
                    continue;
                }
                if (last.Value.EndPoint == m.StartPoint)
                {
                    m.StartPoint = last.Value.StartPoint;
                    last = m;
                }
                else
                {
                    addline(last.Value, k++);
                    last = m;
                    continue;
                }
            }
            if (last != null)
            {
                addline(last.Value, k);
            }
        }

        /// <summary>
        /// Returns null when the line misses the triangle or touches it at one point. Otherwise the
        /// segment follows lx.Vector: hits (300,0) and (100,0) with vector (1,0) give a dot of -200
        /// and come back as (100,0) to (300,0).
        /// </summary>
        SegmentLine2d? Fission(Face f, Line2d lx)
        {
            Point2d[] pts = new Point2d[2]; int n = 0;
            Point2d[] op = new SegmentLine2d(f.P1.Point.To2d(), f.P2.Point.To2d()).IntersectPoint(lx);
            if (op != null) pts[n++] = op[0];
            op = new SegmentLine2d(f.P2.Point.To2d(), f.P3.Point.To2d()).IntersectPoint(lx);
            if (op != null) pts[n++] = op[0];

            // The third edge is only tested when fewer than two distinct hits were found; a second
            // hit equal to the first is replaced, so the two-slot array never overflows.
            if (n < 2 || pts[0] == pts[1])
            {
                op = new SegmentLine2d(f.P3.Point.To2d(), f.P1.Point.To2d()).IntersectPoint(lx);
                if (op != null) pts[n < 2 ? n++ : 1] = op[0];
            }

            if (n != 2 || pts[0] == pts[1]) return null;
            if ((pts[1] - pts[0]) * lx.Vector > 0)
                return new SegmentLine2d(pts[0], pts[1]);
            return new SegmentLine2d(pts[1], pts[0]);
        }

        //判断点是否在板块上
        public bool Inside(Point3d pt)
        {
            // pt must already be in the flat frame, because only points within 1 of the plane's
            // height pass.
            if (Math.Abs(Points[0].Point.Z - pt.Z) > 1) return false;
            foreach (Face f in Faces)
            {
                // One face accepting the point within tolerance 10 is enough.
                if (f.isOnPoint(pt, 10)) return true;
            }
            return false;
        }
    }
}
