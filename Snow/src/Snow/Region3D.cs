/************************************************\

                     几何类                   
                                                
               公元2017年8月29日                
               类型:面域类外观            
                                                
\************************************************/
using System;
using System.Collections.Generic;
using System.Drawing;
using Grand;

namespace Snow
{
    /// <summary>
    /// 三维的面域
    /// </summary>
    public class Region3D
    {
        Point3d mPoint = new Point3d(); //面域上的一个点
        Vector3d mNormal = new Vector3d(); //面域法向量
        List<Point2d> mPoints = null; //点对应的二维坐标
        
        Matrax3d M = new Matrax3d(); //三维到二维矩阵
        Matrax3d N = new Matrax3d(); //二维到三维矩阵

        public Region3D(Point3d pt, Vector3d n, IList<Point3d> pts)
        {
            mPoint = pt;
            mNormal = n;
            mPoints = new List<Point2d>(pts.Count);

            // M and N rotate about the same axis by opposite angles, so N undoes M; for n equal to
            // ZAxis the angle is 0.
            Vector3d z = n % Vector3d.ZAxis;

            // n * ZAxis yields a double here; Math.Acos of it is the angle to Z only when n has
            // length 1.
            double ang = Math.Acos(n * Vector3d.ZAxis);
            M = Matrax3d.CreateRotate(z, ang);
            N = Matrax3d.CreateRotate(z, -ang);            

            for (int i = 0; i < pts.Count; i++)
            {
                // Each point is taken relative to pt, rotated by M, and its Z is dropped, so any
                // offset off the plane is lost.
                Vector3d vz = M * (pts[i] - pt);

                mPoints.Add(new Point2d(vz.X, vz.Y));
            }
        }

        public List<Point2d> Points
        {
            get { return mPoints; }
        }

        public Point3d Point
        {
            get { return mPoint; }
        }

        public Vector3d Normal
        {
            get { return mNormal; }
        }

        public Point3d[] ToWord()
        {
            // Null for an empty list; otherwise each 2D point is lifted with Z 0, rotated back by
            // N and shifted by mPoint.
            if (mPoints == null || mPoints.Count == 0)
            {
                return null;
            }

            Point3d[] pts = new Point3d[mPoints.Count];

            for (int i = 0; i < mPoints.Count; i++)
            {
                var v = N * new Vector3d(mPoints[i].X, mPoints[i].Y, 0);
                pts[i] = mPoint + v;
            }

            return pts;
        }
        /// <summary>
        /// 换算成二维坐标的启示点
        /// </summary>
        /// <param name="pt"></param>
        /// <returns></returns>
        public Point2d CPoint(Point3d pt)
        {
            Vector3d v = M * (pt - mPoint);
            return new Point2d(v.X, v.Y);
        }
        /// <summary>
        /// 还成三维坐标的启示点
        /// </summary>
        /// <param name="pt"></param>
        /// <returns></returns>
        public Point3d CPoint(Point2d pt)
        {
            Vector3d v = N * new Vector3d(pt.X, pt.Y, 0);
            return mPoint + v;
        }

        public bool IsCoplane(Region3D r , double accuracy = 0)
        {
            // Only the distance of r's point from this plane is tested, scaled by the length of
            // mNormal; normals are not compared. With normal (0,0,1), a Z gap of 0.002 and
            // accuracy 0.001, the result is false.
            double c = Math.Abs(mNormal * (r.mPoint - mPoint));

            return c <= accuracy;
        }
    }
}
