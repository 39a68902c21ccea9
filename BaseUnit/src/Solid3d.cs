using System;
using System.Collections.Generic;
using System.Linq;
using Grand;
using Snow;

namespace BaseUnit
{
    /// <summary>
    /// 3维立体
    /// </summary>
    public class Solid3d
    {
        /// <summary>
        /// 公差
        /// </summary>
        public static double TOL = 0.0000000001;

        /// <summary>
        /// 边界包矩
        /// </summary>
        public Bound3d Bound;
        /// <summary>
        /// 立体公共点
        /// </summary>
        public FacePointList Points = new FacePointList();
        /// <summary>
        /// 立体面
        /// </summary>
        public List<Face> Faces = new List<Face>();

        /// <summary>
        /// 构造函数，建立空立体
        /// </summary>
        public Solid3d()
        { }
        /// <summary>
        /// 复制立体
        /// </summary>
        /// <param name="s">立体对象</param>
        public Solid3d(Solid3d s)
        {
            Points = new FacePointList(s.Points);
            // Faces are rebuilt by index against this solid's own Points, so they do not refer to
            // s's point list.
            Faces = s.Faces.Select(f => new Face(Points, f.Pi1, f.Pi2, f.Pi3)).ToList();
            // Bound is taken from s as it is rather than recomputed.
            Bound = s.Bound;
        }

        /// <summary>
        /// 保存立体
        /// </summary>
        /// <param name="f">保存文件</param>
        public void WriteFiele(SnowFile f)
        {
            // The layout is: point count, the points, face count, then three corner indices per
            // face. Only coordinates and indices are written; point status, face status and Bound
            // are not.
            f.WriteInt32(Points.Count);
            for (int i = 0; i < Points.Count; i++)
            {
                f.WritePoint3d(Points[i].Point);
            }
            f.WriteInt32(Faces.Count);
            for (int i = 0; i < Faces.Count; i++)
            {
                Face face = Faces[i];
                f.WriteInt32(face.Pi1);
                f.WriteInt32(face.Pi2);
                f.WriteInt32(face.Pi3);
            }
        }

        /// <summary>
        /// 从文件中读取立体
        /// </summary>
        /// <param name="f">读取文件</param>
        public void ReadFiele(SnowFile f)
        {
            // Reads the layout written by WriteFiele in the same order.
            Points = new FacePointList();
            Faces = new List<Face>();
            int count = f.ReadInt32();
            for (int i = 0; i < count; i++)
            {
                Points.Add(f.ReadPoint3d());
            }
            count = f.ReadInt32();
            for (int i = 0; i < count; i++)
            {
                // C# evaluates arguments left to right, so the three reads fill Pi1, Pi2 and Pi3
                // in file order. The indices must refer to the points read above.
                Faces.Add(new Face(Points, f.ReadInt32(), f.ReadInt32(), f.ReadInt32()));
            }
            // Bound is rebuilt from the points because it is not stored.
            Bound = Points.Bound();
        }



        /// <summary>
        /// 增加面
        /// </summary>
        /// <param name="p1">索引1</param>
        /// <param name="p2">索引2</param>
        /// <param name="p3">索引3</param>
        private void AddFace(int p1, int p2, int p3)
        {
            // Repeated indices would make a degenerate triangle; only indices are compared, not
            // coordinates.
            if (p1 == p2 || p1 == p3 || p2 == p3) return;
            Faces.Add(new Face(Points, p1, p2, p3));
        }
        /// <summary>
        /// 新增面
        /// </summary>
        /// <param name="p1">坐标1</param>
        /// <param name="p2">坐标2</param>
        /// <param name="p3">坐标3</param>
        private void AddFace(Point3d p1, Point3d p2, Point3d p3)
        {
            int i1 = Points.Add(p1, PointStatus.BOUNDARY);
            int i2 = Points.Add(p2, PointStatus.BOUNDARY);
            int i3 = Points.Add(p3, PointStatus.BOUNDARY);
            // If Add gives two corners the same index, the triangle is dropped.
            if (i1 == i2 || i1 == i3 || i2 == i3) return;
            Faces.Add(new Face(Points, i1, i2, i3));
        }

        /// <summary>
        /// 立体合并操作
        /// </summary>
        /// <param name="s1">立体1</param>
        /// <param name="s2">立体2</param>
        /// <param name="f1">合并状态1</param>
        /// <param name="f2">合并状态2</param>
        /// <returns>合并后的立体对象结果</returns>
        private static Solid3d Operation(Solid3d s1, Solid3d s2, FaceStatus f1, FaceStatus f2)
        {
            //判断是否相交，不相交则返回NULL 
            if (!s1.Bound.Intersect(s2.Bound)) return null;
            //复制一份拷贝，防止原物变化
            Solid3d S1 = new Solid3d(s1);
            Solid3d S2 = new Solid3d(s2);

            //转换矩阵
            Bound3d bound3D = S1.Bound;
            bound3D.Merge(S2.Bound);
            // desk is the centre of the two solids' combined bounds. Both solids are moved by a
            // vector built from it before splitting, and the result is moved by desk.ToVector() at
            // the end, so the two translations must stay paired.
            Point3d desk = bound3D.CorePoint();
            Matrax3d m = Matrax3d.CreateTranslated(desk.ToVector().R());
            S1.Transform(m);
            S2.Transform(m);

            // Each solid is cut by the other, and the second call runs against the first solid's
            // already-cut faces.
            S1.SplitFaces(S2);
            S2.SplitFaces(S1);

            // Classification follows both splits because it needs both solids fully cut.
            S1.TraceClassify(S2);
            S2.TraceClassify(S1);

            Solid3d s3 = new Solid3d();
            // A face is copied when its status shares a bit with the mask.
            s3.Add(S1, f1);
            s3.Add(S2, f2);

            // An empty selection returns null, as do disjoint bounds, so callers must handle null.
            if (s3.Faces.Count == 0)
            {
                return null;
            }

            m = Matrax3d.CreateTranslated((desk).ToVector());
            s3.Transform(m);
            s3.Bound = s3.Points.Bound();
            // Gong runs last, on the final coordinates of the result.
            s3.Gong();

            return s3;
        }
        /// <summary>
        /// 求并集
        /// </summary>
        /// <param name="s1">立体1</param>
        /// <param name="s2">立体2</param>
        /// <returns>合并后的立体对象结果</returns>
        public static Solid3d Union(Solid3d s1, Solid3d s2)
        {
            // SAME appears only in s1's mask, so faces classified SAME are taken from s1 alone.
            return Operation(s1, s2, FaceStatus.OUTSIDE | FaceStatus.SAME, FaceStatus.OUTSIDE);
        }
        /// <summary>
        /// 求交集
        /// </summary>
        /// <param name="s1">立体1</param>
        /// <param name="s2">立体2</param>
        /// <returns>合并后的立体对象结果</returns>
        public static Solid3d Intersec(Solid3d s1, Solid3d s2)
        {
            // As with Union, SAME faces come from s1 only.
            return Operation(s1, s2, FaceStatus.INSIDE | FaceStatus.SAME, FaceStatus.INSIDE);
        }
        /// <summary>
        /// 求差集
        /// </summary>
        /// <param name="s1">立体1</param>
        /// <param name="s2">立体2</param>
        /// <returns>合并后的立体对象结果</returns>
        public static Solid3d Difference(Solid3d s1, Solid3d s2)
        {
            //判断是否相交，不相交则返回NULL
            if (!s1.Bound.Intersect(s2.Bound)) return null;

            //复制一份拷贝，防止原物变化
            Solid3d S1 = new Solid3d(s1);
            Solid3d S2 = new Solid3d(s2);

            //转换矩阵
            Bound3d bound3D = S1.Bound;
            bound3D.Merge(S2.Bound);
            Point3d desk = bound3D.CorePoint();
            Matrax3d m = Matrax3d.CreateTranslated(desk.ToVector().R());
            S1.Transform(m);
            S2.Transform(m);

            S1.SplitFaces(S2);
            S2.SplitFaces(S1);

            // s1's faces use TraceClassify2 while s2's use TraceClassify, and the masks below
            // depend on this pairing.
            S1.TraceClassify2(S2);
            S2.TraceClassify(S1);

            Solid3d s3 = new Solid3d();
            s3.Add(S1, FaceStatus.OUTSIDE);

            // The parts of s2 inside s1 form the walls of the cavity, so their winding is reversed
            // before copying. Add copies corners in index order, so the swap carries into the
            // result.
            S2.FanZuan();
            s3.Add(S2, FaceStatus.INSIDE);

            if (s3.Faces.Count == 0)
            {
                return null;
            }

            m = Matrax3d.CreateTranslated((desk).ToVector());
            s3.Transform(m);
            s3.Bound = s3.Points.Bound();
            s3.Gong();

            return s3;
        }

        /// <summary>
        /// 立体面状态过滤
        /// </summary>
        /// <param name="s"></param>
        /// <param name="f"></param>
        private void Add(Solid3d s, FaceStatus f)
        {
            // An empty mask selects nothing.
            int a = (int)f;
            if (a == 0) return;
            for (int i = 0; i < s.Faces.Count; i++)
            {
                Face face = s.Faces[i];
                if (face.isLine) continue;
                if ((face.Status & f) == 0) continue;
                // Corners are re-added by coordinate with status UNKNOWN, so the indices refer to
                // this solid's Points. If two corners map to one index, AddFace drops the
                // triangle.
                int i3 = Points.Add(face.P1.Point, PointStatus.UNKNOWN);
                int i4 = Points.Add(face.P2.Point, PointStatus.UNKNOWN);
                int i5 = Points.Add(face.P3.Point, PointStatus.UNKNOWN);
                AddFace(i3, i4, i5);
            }
        }
        /// <summary>
        /// 立体面翻转
        /// </summary>
        public void FanZuan()
        {
            // Swapping the second and third index reverses each triangle's winding while the first
            // corner stays, so (a,b,c) becomes (a,c,b).
            for (int i = 0; i < Faces.Count; i++)
            {
                int v = Faces[i].Pi2;
                Faces[i].Pi2 = Faces[i].Pi3;
                Faces[i].Pi3 = v;
            }
        }

        /// <summary>
        /// 对所有面的轨迹线，根据立体进行分类
        /// </summary>
        /// <param name="s">立体</param>
        private void TraceClassify(Solid3d s)
        {
            for (int i = 0; i < Faces.Count; i++)
            {
                Faces[i].TraceClassify(s);
            }
        }
        /// <summary>
        /// 对所有面的轨迹线，根据立体进行分类
        /// </summary>
        /// <param name="s">立体</param>
        private void TraceClassify2(Solid3d s)
        {
            for (int i = 0; i < Faces.Count; i++)
            {
                Faces[i].TraceClassify2(s);
            }
        }

        /// <summary>
        /// 切割立体面
        /// </summary>
        /// <param name="s">被割立体</param>
        public void SplitFaces(Solid3d s)
        {
            //判断是否相交，不相交则返回NULL
            if (!Bound.Intersect(s.Bound)) return;

            //复制所有面的集合
            List<Face> faces = Faces.ToList();
            //重置立体
            Faces = new List<Face>();
            //遍历复制后的面集合
            for (int i = 0; i < faces.Count; i++)
            {
                //切割面
                splitFaces(faces[i], s, 0);
            }
        }

        /// <summary>
        /// 切割面
        /// </summary>
        /// <param name="face">面</param>
        /// <param name="s">立体</param>
        /// <param name="j">被割面的索引</param>
        private void splitFaces(Face face, Solid3d s, int j)
        {
            // A face whose bound misses the other solid's bound is kept unchanged.
            if (!face.Bound.Intersect(s.Bound))
            {
                AddFace(face.Pi1, face.Pi2, face.Pi3);
                return;
            }
            // Faces of s are tried in order from j. Pieces produced by a cut recurse from j + 1,
            // so each piece is tested only against later faces of s and is never cut again by the
            // face that produced it.
            while (j < s.Faces.Count)
            {
                Face face2 = s.Faces[j];
                Segment segment1, segment2;
                if (face.Intersect(face2, out segment1, out segment2))
                {
                    // A face that intersects but fails these tests, or whose split returns null,
                    // is not cut, and the loop moves on to the next face of s.
                    if (segment1.GetStrong() >= 2 && segment2.GetStrong() != 0)
                    {
                        Face[] temp = splitFace(face, segment1, segment2);
                        if (temp != null)
                        {
                            // Clearing face stops the uncut original from being added after its
                            // pieces.
                            face = null;
                            for (int k = 0; k < temp.Length; k++)
                            {
                                splitFaces(temp[k], s, j + 1);
                            }
                            break;
                        }
                    }
                }
                j++;
            }
            if (face != null)
            {
                AddFace(face.Pi1, face.Pi2, face.Pi3);
            }
        }
        /// <summary>
        /// 劈分In切面
        /// </summary>
        /// <param name="face">In切面</param>
        /// <param name="segment1">In切入的面对象</param>
        /// <param name="segment2">In切入的面对象</param>
        /// <returns>被分割的新面</returns>
        private Face[] splitFace(Face face, Segment segment1, Segment segment2)
        {
            //In切面的两个点

            FacePoint startPoint = segment1.StartPoint;
            FacePoint endPoint = segment1.EndPoint;
            //劈切类型
            SegmentStatus startType, endType;
            //劈切点
            Point3d startPt, endPt;

            #region 赋值类型和点位置

            // The cut starts where the later of the two segments starts. If segment2 begins past
            // segment1 by more than TOL, the cut begins inside the face at segment2's start and
            // takes segment1's middle type.
            if (segment2.StartDist > segment1.StartDist + TOL)
            {
                startType = segment1.MiddleType;
                startPt = segment2.StartPos;
            }
            else
            {
                startType = segment1.StartType;
                startPt = segment1.StartPos;
            }

            // Likewise, the cut ends at the earlier of the two ends.
            if (segment2.EndDist < segment1.EndDist - TOL)
            {
                endType = segment1.MiddleType;
                endPt = segment2.EndPos;
            }
            else
            {
                endType = segment1.EndType;
                endPt = segment1.EndPos;
            }
            #endregion
            //劈切面类型
            SegmentStatus middlType = segment1.MiddleType;

            #region 劈切情况
            // A cut from vertex to vertex runs along an edge of the triangle, so returning null
            // leaves the face uncut.
            if (startType == SegmentStatus.VERTEX && endType == SegmentStatus.VERTEX)
            {
                //什么都不做
                return null;
            }
            else if (startType == SegmentStatus.VERTEX && endType == SegmentStatus.EDGE)
            {
                //加起点
                if (startType == SegmentStatus.VERTEX) startPoint.Status = PointStatus.BOUNDARY;
                if (endType == SegmentStatus.VERTEX) endPoint.Status = PointStatus.BOUNDARY;

                // Only one cut point is new, and the face splits in two across the edge holding
                // endPt.
                return breakFaceInTwo(face, endPt, endPoint);
            }
            else if (startType == SegmentStatus.EDGE && endType == SegmentStatus.VERTEX)
            {
                //加终点
                if (startType == SegmentStatus.VERTEX) startPoint.Status = PointStatus.BOUNDARY;
                if (endType == SegmentStatus.VERTEX) endPoint.Status = PointStatus.BOUNDARY;

                return breakFaceInTwo(face, startPt, startPoint);
            }
            else if (startType == SegmentStatus.VERTEX && endType == SegmentStatus.FACE)
            {
                //且三角形
                if (startType == SegmentStatus.VERTEX) startPoint.Status = PointStatus.BOUNDARY;
                if (endType == SegmentStatus.VERTEX) endPoint.Status = PointStatus.BOUNDARY;

                // With one end at a corner and the other inside the face, the interior point fans
                // the face into three.
                return breakFaceInThree(face, endPt, startPoint);
            }
            else if (startType == SegmentStatus.FACE && endType == SegmentStatus.VERTEX)
            {
                //且三角形
                if (startType == SegmentStatus.VERTEX) startPoint.Status = PointStatus.BOUNDARY;
                if (endType == SegmentStatus.VERTEX) endPoint.Status = PointStatus.BOUNDARY;

                return breakFaceInThree(face, startPt, endPoint);
            }
            else if (startType == SegmentStatus.EDGE && endType == SegmentStatus.EDGE)
            {
                //且三角形
                if (startType == SegmentStatus.VERTEX) startPoint.Status = PointStatus.BOUNDARY;
                if (endType == SegmentStatus.VERTEX) endPoint.Status = PointStatus.BOUNDARY;

                // The cut crosses two edges and cuts off one corner.
                return breakFaceInThree(face, startPt, endPt, startPoint, endPoint);
            }
            else if (startType == SegmentStatus.EDGE && endType == SegmentStatus.FACE)
            {
                //两个+1三角形
                if (startType == SegmentStatus.VERTEX) startPoint.Status = PointStatus.BOUNDARY;
                if (endType == SegmentStatus.VERTEX) endPoint.Status = PointStatus.BOUNDARY;

                // This case takes the edge point first and the interior point second, so the
                // FACE/EDGE case below swaps them.
                return breakFaceInFour(face, startPt, endPt, startPoint);
            }
            else if (startType == SegmentStatus.FACE && endType == SegmentStatus.EDGE)
            {
                //两个+1三角形
                if (startType == SegmentStatus.VERTEX) startPoint.Status = PointStatus.BOUNDARY;
                if (endType == SegmentStatus.VERTEX) endPoint.Status = PointStatus.BOUNDARY;

                return breakFaceInFour(face, endPt, startPt, endPoint);
            }
            else if (startType == SegmentStatus.FACE && endType == SegmentStatus.FACE)
            {
                //两个+1三角形
                if (startType == SegmentStatus.VERTEX) startPoint.Status = PointStatus.BOUNDARY;
                if (endType == SegmentStatus.VERTEX) endPoint.Status = PointStatus.BOUNDARY;

                // Here both ends of the cut are inside the face. pd1 to pd3 are the absolute
                // cosines between the cut direction and the directions from endPt to each corner,
                // and the largest marks the corner most nearly in line with the cut. A corner
                // exactly on the cut's line gives 1. On a tie for the largest, corner 3 is chosen.
                Vector3d pp = startPt - endPt;
                Vector3d normal = pp.Normal();
                int k;
                Point3d p1;
                double pd1 = Math.Abs(normal * (endPt - face.P1.Point).Normal());
                double pd2 = Math.Abs(normal * (endPt - face.P2.Point).Normal());
                double pd3 = Math.Abs(normal * (endPt - face.P3.Point).Normal());
                //如果1距离最大，那么1是共线点
                if (pd1 > pd2 && pd1 > pd3)
                {
                    k = 1;
                    p1 = face.P1.Point;
                }
                //如果2距离最大，那么2是共线点
                else if (pd2 > pd3 && pd2 > pd1)
                {
                    k = 2;
                    p1 = face.P2.Point;
                }
                //如果3距离最大，那么3是共线点
                else
                {
                    k = 3;
                    p1 = face.P3.Point;
                }
                Vector3d vec;
                vec = p1 - startPt;

                // The cut point farther from that corner is passed first, so breakFaceInFive gets
                // the far point as newPoint1 and the near point as newPoint2.
                if (vec.Length() > (p1 - endPt).Length())
                {
                    return breakFaceInFive(face, startPt, endPt, k);
                }
                else
                {
                    return breakFaceInFive(face, endPt, startPt, k);
                }
            }

            #endregion
            return null;
        }

        /// <summary>
        /// 分割出两个面
        /// </summary>
        /// <param name="face">原始面</param>
        /// <param name="newPoint">新加入的点坐标</param>
        /// <param name="endPoint">In型准备去掉的起始点</param>
        /// <returns></returns>
        private Face[] breakFaceInTwo(Face face, Point3d newPoint, FacePoint endPoint)
        {
            // newPoint lies on the edge from the matched corner to the next corner. The face
            // splits across that edge toward the remaining corner, and both pieces keep the
            // original winding. An endPoint that matches neither P1 nor P2 is treated as P3.
            int index = Points.Add(newPoint, PointStatus.BOUNDARY);

            Face[] faces = new Face[2];
            if (endPoint.Equals(face.P1))
            {
                faces[0] = new Face(Points, face.Pi1, index, face.Pi3);
                faces[1] = new Face(Points, index, face.Pi2, face.Pi3);
            }
            else if (endPoint.Equals(face.P2))
            {
                faces[0] = new Face(Points, face.Pi2, index, face.Pi1);
                faces[1] = new Face(Points, index, face.Pi3, face.Pi1);
            }
            else
            {
                faces[0] = new Face(Points, face.Pi3, index, face.Pi2);
                faces[1] = new Face(Points, index, face.Pi1, face.Pi2);
            }
            return faces;
        }
        /// <summary>
        /// 分割出三个面
        /// </summary>
        /// <param name="face">原始面</param>
        /// <param name="newPoint">新加入的点坐标</param>
        /// <param name="endPoint">In型准备去掉的起始点</param>
        /// <returns></returns>
        private Face[] breakFaceInThree(Face face, Point3d newPoint, FacePoint endPoint)
        {
            // newPoint is inside the face, and each original edge forms a triangle with it in the
            // original winding. A corner matching neither P1 nor P2 is treated as P3; the match
            // only rotates the order of the pieces.
            int index = Points.Add(newPoint, PointStatus.BOUNDARY);

            Face[] faces = new Face[3];
            if (endPoint.Equals(face.P1))
            {
                faces[0] = new Face(Points, face.Pi1, face.Pi2, index);
                faces[1] = new Face(Points, face.Pi2, face.Pi3, index);
                faces[2] = new Face(Points, face.Pi3, face.Pi1, index);
            }
            else if (endPoint.Equals(face.P2))
            {
                faces[0] = new Face(Points, face.Pi2, face.Pi3, index);
                faces[1] = new Face(Points, face.Pi3, face.Pi1, index);
                faces[2] = new Face(Points, face.Pi1, face.Pi2, index);
            }
            else
            {
                faces[0] = new Face(Points, face.Pi3, face.Pi1, index);
                faces[1] = new Face(Points, face.Pi1, face.Pi2, index);
                faces[2] = new Face(Points, face.Pi2, face.Pi3, index);
            }
            return faces;
        }
        /// <summary>
        /// 分割出三个面
        /// </summary>
        /// <param name="face">原始面</param>
        /// <param name="newPoint1">起始切点坐标</param>
        /// <param name="newPoint2">终止切点坐标</param>
        /// <param name="startPoint">起始面边点</param>
        /// <param name="endPoint">终止面边点</param>
        /// <returns></returns>
        private Face[] breakFaceInThree(Face face, Point3d newPoint1, Point3d newPoint2, FacePoint startPoint, FacePoint endPoint)
        {
            // The pair of matched corners picks the corner that is cut off: P2 for {P1,P2}, P3 for
            // {P2,P3} and P1 for {P3,P1}. The order within the pair only decides which new point
            // lies on which edge. Any pair not listed falls to the last branch.
            Face[] faces = new Face[3];
            int index1 = Points.Add(newPoint1, PointStatus.BOUNDARY);
            int index2 = Points.Add(newPoint2, PointStatus.BOUNDARY);

            if ((startPoint.Equals(face.P1)) && (endPoint.Equals(face.P2)))
            {
                faces[0] = new Face(Points, face.Pi1, index1, index2);
                faces[1] = new Face(Points, face.Pi1, index2, face.Pi3);
                faces[2] = new Face(Points, index1, face.Pi2, index2);
            }
            else if ((startPoint.Equals(face.P2)) && (endPoint.Equals(face.P1)))
            {
                faces[0] = new Face(Points, face.Pi1, index2, index1);
                faces[1] = new Face(Points, face.Pi1, index1, face.Pi3);
                faces[2] = new Face(Points, index2, face.Pi2, index1);
            }
            else if ((startPoint.Equals(face.P2)) && (endPoint.Equals(face.P3)))
            {
                faces[0] = new Face(Points, face.Pi2, index1, index2);
                faces[1] = new Face(Points, face.Pi2, index2, face.Pi1);
                faces[2] = new Face(Points, index1, face.Pi3, index2);
            }
            else if ((startPoint.Equals(face.P3)) && (endPoint.Equals(face.P2)))
            {
                faces[0] = new Face(Points, face.Pi2, index2, index1);
                faces[1] = new Face(Points, face.Pi2, index1, face.Pi1);
                faces[2] = new Face(Points, index2, face.Pi3, index1);
            }
            else if ((startPoint.Equals(face.P3)) && (endPoint.Equals(face.P1)))
            {
                faces[0] = new Face(Points, face.Pi3, index1, index2);
                faces[1] = new Face(Points, face.Pi3, index2, face.Pi2);
                faces[2] = new Face(Points, index1, face.Pi1, index2);
            }
            else
            {
                faces[0] = new Face(Points, face.Pi3, index2, index1);
                faces[1] = new Face(Points, face.Pi3, index1, face.Pi2);
                faces[2] = new Face(Points, index2, face.Pi1, index1);
            }
            return faces;
        }
        /// <summary>
        /// 分割出四个面
        /// </summary>
        /// <param name="face">原始面</param>
        /// <param name="newPoint1">起始切点坐标</param>
        /// <param name="newPoint2">终止切点坐标</param>
        /// <param name="endPoint">In型准备去掉的起始边点</param>
        /// <returns></returns>
        private Face[] breakFaceInFour(Face face, Point3d newPoint1, Point3d newPoint2, FacePoint endPoint)
        {
            // newPoint1 is on the edge from the matched corner to the next one, newPoint2 is
            // inside, and the four pieces fan around newPoint2. A corner matching neither P1 nor
            // P2 is treated as P3.
            Face[] faces = new Face[4];
            int index1 = Points.Add(newPoint1, PointStatus.BOUNDARY);
            int index2 = Points.Add(newPoint2, PointStatus.BOUNDARY);

            if (endPoint.Equals(face.P1))
            {
                faces[0] = new Face(Points, face.Pi1, index1, index2);
                faces[1] = new Face(Points, index1, face.Pi2, index2);
                faces[2] = new Face(Points, face.Pi2, face.Pi3, index2);
                faces[3] = new Face(Points, face.Pi3, face.Pi1, index2);
            }
            else if (endPoint.Equals(face.P2))
            {
                faces[0] = new Face(Points, face.Pi2, index1, index2);
                faces[1] = new Face(Points, index1, face.Pi3, index2);
                faces[2] = new Face(Points, face.Pi3, face.Pi1, index2);
                faces[3] = new Face(Points, face.Pi1, face.Pi2, index2);
            }
            else
            {
                faces[0] = new Face(Points, face.Pi3, index1, index2);
                faces[1] = new Face(Points, index1, face.Pi1, index2);
                faces[2] = new Face(Points, face.Pi1, face.Pi2, index2);
                faces[3] = new Face(Points, face.Pi2, face.Pi3, index2);
            }
            return faces;
        }
        /// <summary>
        /// 分割出五个面
        /// </summary>
        /// <param name="face">原始面</param>
        /// <param name="newPoint1">起始切点坐标</param>
        /// <param name="newPoint2">终止切点坐标</param>
        /// <param name="linedPoint">共线点</param>
        /// <returns></returns>
        private Face[] breakFaceInFive(Face face, Point3d newPoint1, Point3d newPoint2, int linedPoint)
        {
            // Both new points are inside the face, and newPoint2 is the one nearer corner
            // linedPoint.
            int index1 = Points.Add(newPoint1, PointStatus.BOUNDARY);
            int index2 = Points.Add(newPoint2, PointStatus.BOUNDARY);
            // This local array hides the Faces field, so the pieces are returned and not added to
            // the solid.
            Face[] Faces = new Face[5];
            if (linedPoint == 1)
            {
                Faces[0] = new Face(Points, face.Pi2, face.Pi3, index1);
                Faces[1] = new Face(Points, face.Pi2, index1, index2);
                Faces[2] = new Face(Points, face.Pi3, index2, index1);
                Faces[3] = new Face(Points, face.Pi2, index2, face.Pi1);
                Faces[4] = new Face(Points, face.Pi3, face.Pi1, index2);
            }
            else if (linedPoint == 2)
            {
                Faces[0] = new Face(Points, face.Pi3, face.Pi1, index1);
                Faces[1] = new Face(Points, face.Pi3, index1, index2);
                Faces[2] = new Face(Points, face.Pi1, index2, index1);
                Faces[3] = new Face(Points, face.Pi3, index2, face.Pi2);
                Faces[4] = new Face(Points, face.Pi1, face.Pi2, index2);
            }
            else
            {
                Faces[0] = new Face(Points, face.Pi1, face.Pi2, index1);
                Faces[1] = new Face(Points, face.Pi1, index1, index2);
                Faces[2] = new Face(Points, face.Pi2, index2, index1);
                Faces[3] = new Face(Points, face.Pi1, index2, face.Pi3);
                Faces[4] = new Face(Points, face.Pi2, face.Pi3, index2);
            }
            return Faces;
        }

        /// <summary>
        /// 立体矩阵变换
        /// </summary>
        /// <param name="m">矩阵</param>
        public void Transform(Matrax3d m)
        {
            for (int i = 0; i < Points.Count; i++)
            {
                // Points are changed in place, so every face sharing a point moves with it, and
                // Bound is refreshed from the moved points.
                Points[i].Point = Points[i].Point.Transform(m);
            }
            Bound = Points.Bound();
        }

        /// <summary>
        /// 减面
        /// </summary>
        private void Gong()
        {
            // Applies the edge reconciliation to every pair of faces and removes faces that have
            // become lines. When face i becomes one, its inner loop stops, it is removed, and i--
            // revisits the face that slides into its slot. The inner bound fi is fixed when the
            // inner loop starts, so faces that AddFace appends during that loop are only paired
            // once the outer loop reaches them.
            for (int i = 0; i < Faces.Count; i++) 
            {
                for (int fi = Faces.Count, j = i + 1; j < fi; j++)
                {
                    Gong(Faces[i], Faces[j]);
                    if (Faces[j].isLine)
                    {
                        Faces.RemoveAt(j--);
                        fi--;
                    }
                    if (Faces[i].isLine) break;
                }
                if (Faces[i].isLine)
                {
                    Faces.RemoveAt(i--);
                }
            }
        }

        /// <summary>
        /// Reconciles two faces whose edges lie on one line but do not share both end vertices. For
        /// the first collinear edge pair found, vertices of one edge that fall inside the other
        /// edge are inserted into that face. New triangles go through AddFace, which drops any with
        /// a repeated index, and the old faces are rewritten in place.
        /// </summary>
        private void Gong(Face f1, Face f2)
        {
            // Faces that already share an edge are left alone, and faces with disjoint bounds
            // cannot hold overlapping edges.
            if (f1.isAdjacent(f2)) return;
            if (!f1.Bound.Intersect(f2.Bound)) return;

            for (int i = 0; i < 3; i++)
            {
                Vector3d f1N = (f1[i + 1] - f1[i]).Normal();
                for (int j = 0; j < 3; j++)
                {
                    Vector3d f2N1 = f2[j] - f1[i];
                    Vector3d f2N2 = f2[j + 1] - f1[i];
                    // Both ends of f2's edge j count as on the line of f1's edge i when the unit
                    // directions from f1[i] are parallel within TOL in absolute cosine.
                    if (Math.Abs(f1N * f2N1.Normal()) > 1 - TOL && Math.Abs(f1N * f2N2.Normal()) > 1 - TOL)
                    {
                        // lf is the length of f1's edge i, and l1 and l2 are the signed positions
                        // of f2's edge ends along it, measured from f1[i]. Example: f1 edge
                        // (0,0,0)-(4,0,0) and f2 edge (3,0,0)-(1,0,0) give lf = 4, l1 = 3 and l2 =
                        // 1. f2's edge then lies inside f1's, and the branch with both positions
                        // between 0 and lf applies.
                        double lf = f1N * (f1[i + 1] - f1[i]);
                        double l1 = f1N * f2N1;
                        double l2 = f1N * f2N2;
                        // When both ends are at or before f1[i], or both are at or past f1[i+1],
                        // the edges touch at most at an end and nothing is cut.
                        if ((l1 < TOL && l2 < TOL) || (l1 > lf - TOL && l2 > lf - TOL)) return;
                        // f2's edge ends where f1's edge starts. Whichever edge is longer gets the
                        // far vertex of the other inserted.
                        if (f1.GetNum(i) == f2.GetNum(j + 1))
                        {
                            if (l1 > lf)
                            {
                                AddFace(f2.GetNum(j + 2), f2.GetNum(j), f1.GetNum(i + 1));
                                f2.SetValue(f2.GetNum(j + 2), f1.GetNum(i + 1), f2.GetNum(j + 1));
                            }
                            else
                            {
                                AddFace(f2.GetNum(j), f1.GetNum(i + 1), f1.GetNum(i + 2));
                                f1.SetValue(f1.GetNum(i), f2.GetNum(j), f1.GetNum(i + 2));
                            }
                        }
                        else if (f1.GetNum(i + 1) == f2.GetNum(j))
                        {
                            if (l2 < 0)
                            {
                                AddFace(f2.GetNum(j + 2), f1.GetNum(i), f2.GetNum(j + 1));
                                f2.SetValue(f2.GetNum(j + 2), f2.GetNum(j), f1.GetNum(i));
                            }
                            else
                            {
                                AddFace(f1.GetNum(i + 2), f1.GetNum(i), f2.GetNum(j + 1));
                                f1.SetValue(f2.GetNum(j + 1), f1.GetNum(i + 1), f1.GetNum(i + 2));
                            }
                        }
                        else if (l2 < 0 && l1 > lf)
                        {
                            AddFace(f2.GetNum(j + 2), f2.GetNum(j), f1.GetNum(i + 1));
                            AddFace(f2.GetNum(j + 2), f1.GetNum(i), f2.GetNum(j + 1));
                            f2.SetValue(f2.GetNum(j + 2), f1.GetNum(i + 1), f1.GetNum(i));
                        }
                        else if (l1 > 0 && l1 < lf && l2 > 0 && l2 < lf)
                        {
                            AddFace(f1.GetNum(i + 2), f1.GetNum(i), f2.GetNum(j + 1));
                            AddFace(f1.GetNum(i + 2), f2.GetNum(j), f1.GetNum(i + 1));
                            f1.SetValue(f1.GetNum(i + 2), f2.GetNum(j + 1), f2.GetNum(j));
                        }
                        else if (l2 > 0 && l2 < lf && l1 > lf)
                        {
                            AddFace(f1.GetNum(i + 2), f1.GetNum(i), f2.GetNum(j + 1));
                            AddFace(f2.GetNum(j + 2), f2.GetNum(j), f1.GetNum(i + 1));

                            // k1 is read before f1 is rewritten, because f2's new corners need
                            // f1's old i+1 vertex.
                            int k1 = f1.GetNum(i + 1);
                            f1.SetValue(f1.GetNum(i + 2), f2.GetNum(j + 1), f1.GetNum(i + 1));
                            f2.SetValue(f2.GetNum(j + 2), k1, f2.GetNum(j + 1));
                        }
                        else if (l1 > 0 && l1 < lf && l2 < 0)
                        {
                            AddFace(f1.GetNum(i + 2), f2.GetNum(j), f1.GetNum(i + 1));
                            AddFace(f2.GetNum(j + 2), f1.GetNum(i), f2.GetNum(j + 1));

                            // k1 keeps f1's old i vertex for f2 after f1 is rewritten.
                            int k1 = f1.GetNum(i);
                            f1.SetValue(f1.GetNum(i + 2), f1.GetNum(i), f2.GetNum(j));
                            f2.SetValue(f2.GetNum(j + 2), f2.GetNum(j), k1);
                        }
                        // Only the first collinear edge pair is processed, whether or not it was
                        // cut.
                        return;
                    }
                }
            }
        }
        /// <summary>
        /// 创建立方体
        /// </summary>
        /// <param name="pt">起始坐标</param>
        /// <param name="xw">长</param>
        /// <param name="yw">宽</param>
        /// <param name="h">高</param>
        public static Solid3d CreateCube(Point3d pt, double xw, double yw, double h)
        {
            Solid3d bl = new Solid3d();

            // Corners 0-3 form the base at pt.Z, in order around the rectangle, and 4-7 are the
            // same corners raised by h.
            bl.Points.Add(pt);
            bl.Points.Add(new Point3d(pt.X + xw, pt.Y, pt.Z));
            bl.Points.Add(new Point3d(pt.X + xw, pt.Y + yw, pt.Z));
            bl.Points.Add(new Point3d(pt.X, pt.Y + yw, pt.Z));

            bl.Points.Add(new Point3d(pt.X, pt.Y, pt.Z + h));
            bl.Points.Add(new Point3d(pt.X + xw, pt.Y, pt.Z + h));
            bl.Points.Add(new Point3d(pt.X + xw, pt.Y + yw, pt.Z + h));
            bl.Points.Add(new Point3d(pt.X, pt.Y + yw, pt.Z + h));

            // Twelve triangles, two per side: the base (0,1,2,3), four walls, and the top
            // (4,5,6,7).
            int[] farr = new int[36] { 0, 2, 1, 0, 3, 2, 0, 1, 5, 0, 5, 4, 1, 2, 6, 1, 6, 5, 2, 3, 6, 3, 7, 6, 3, 0, 4, 3, 4, 7, 4, 5, 6, 4, 6, 7 };
            for (int i = 0; i < 36; i += 3)
            {
                bl.AddFace(farr[i], farr[i + 1], farr[i + 2]);
            }

            bl.Bound = bl.Points.Bound();

            return bl;
        }

        /// <summary>
        /// 创建柱体
        /// </summary>
        /// <param name="pt">起始坐标</param>
        /// <param name="xw">长</param>
        /// <param name="yw">宽</param>
        /// <param name="h">高</param>
        public static Solid3d CreatePillar(Point3d pt, double xw, double yw, double h)
        {
            Solid3d bl = new Solid3d();

            bl.Points.Add(pt);
            bl.Points.Add(new Point3d(pt.X + xw, pt.Y, pt.Z));
            bl.Points.Add(new Point3d(pt.X + xw, pt.Y + yw, pt.Z));
            bl.Points.Add(new Point3d(pt.X, pt.Y + yw, pt.Z));

            bl.Points.Add(new Point3d(pt.X, pt.Y, pt.Z + h));
            bl.Points.Add(new Point3d(pt.X + xw, pt.Y, pt.Z + h));
            bl.Points.Add(new Point3d(pt.X + xw, pt.Y + yw, pt.Z + h));
            bl.Points.Add(new Point3d(pt.X, pt.Y + yw, pt.Z + h));

            // These are only the eight wall triangles of CreateCube. Base and top are left out, so
            // the prism is open at both ends.
            int[] farr = new int[24] { 0, 1, 5, 0, 5, 4, 1, 2, 6, 1, 6, 5, 2, 3, 6, 3, 7, 6, 3, 0, 4, 3, 4, 7 };
            for (int i = 0; i < 24; i += 3)
            {
                bl.AddFace(farr[i], farr[i + 1], farr[i + 2]);
            }

            bl.Bound = bl.Points.Bound();

            return bl;
        }
        
        internal List<SolidPlane> GetSolidPlane()
        {
            return FaceLink.GetSolidPlane(Faces, Points);
        }
        internal void Arrangement()
        {
            FaceLink.Arrangement(this);
        }
        /// <summary>
        /// Holds adjacency between faces across their three edges. It is used to group connected
        /// faces lying in one plane and to collect their outlines.
        /// </summary>
        public class FaceLink
        {
            private Face Face;
            private FaceLink[] Faces = new FaceLink[3];
            private bool Link;
            private Vector3d N;
            /// <summary>
            /// A shared marker for an edge whose neighbour meets at an angle: the edge is taken,
            /// but the two faces are not in one plane.
            /// </summary>
            private static FaceLink NULL = new FaceLink();
            private FaceLink()
            { }
            private FaceLink(Face f)
            {
                this.Face = f;
                this.N = f.Normal;
            }
            private static void Find(FaceLink f1, FaceLink f2)
            {
                if (f1.Equals(f2)) return;
                for (int i = 0; i < 3; i++)
                {
                    if (f1.Faces[i] != null) continue;
                    for (int j = 0; j < 3; j++)
                    {
                        if (f2.Faces[j] != null) continue;
                        // Edges match only when they run in opposite directions, i to i+1 on f1
                        // against j+1 to j on f2, as neighbouring faces with the same winding do.
                        if (f1.Face.GetPointID(i) != f2.Face.GetPointID(j + 1)) continue;
                        if (f1.Face.GetPointID(i + 1) != f2.Face.GetPointID(j)) continue;
                        // Neighbours join one flat region when their normals are parallel or
                        // opposite within a cosine of 0.9999, which is about 0.81 degrees.
                        if (Math.Abs(f1.N * f2.N) > 0.9999)
                        {
                            f1.Faces[i] = f2; f2.Faces[j] = f1;
                        }
                        else
                        {
                            f1.Faces[i] = NULL; f2.Faces[j] = NULL;
                        }
                        return;
                    }
                }
            }

            private static List<FaceLink> ToList(IList<Face> fs)
            {
                List<FaceLink> list = fs.Select(u => new FaceLink(u)).ToList();
                for (int i = 0; i < list.Count; i++)
                {
                    FaceLink item = list[i];
                    for (int j = 0; j < list.Count; j++)
                    {
                        Find(item, list[j]);
                        // Scanning stops once all three edges are assigned. An edge still null
                        // after the scan has no matching neighbour and is an open boundary.
                        if (item.Faces[0] != null && item.Faces[1] != null && item.Faces[2] != null)
                            break;
                    }
                }
                return list;
            }

            /// <summary>
            /// One directed outline edge starting at point P. Next holds the end point index until
            /// the edge is linked, then the following EDGE, and GetNext returns null while it is
            /// still an index. State marks edges already used or removed.
            /// </summary>
            class EDGE
            {
                public int P;
                public EDGE Prev;
                public object Next;
                public bool State;
                public EDGE(int p, EDGE pr, object nr)
                {
                    P = p;
                    Prev = pr;
                    Next = nr;
                }
                public EDGE GetNext
                {
                    get
                    {
                        if (Next == null) return null;
                        if (Next is int) return null;
                        else return (EDGE)Next;


                    }
                }
            }

            /// <summary>
            /// This is a flood fill over linked neighbours. It collects every open or angled edge
            /// of the region, in each face's own winding direction.
            /// </summary>
            private void GetLine(List<Tuple<int, int>> ds)
            {
                if (Link) return;
                for (int i = 0; i < 3; i++)
                {
                    if (Faces[i] == null)
                    {
                        ds.Add(new Tuple<int, int>(this.Face.GetPointID(i), this.Face.GetPointID(i + 1)));
                    }
                    else if (NULL.Equals(Faces[i]))
                    {
                        ds.Add(new Tuple<int, int>(this.Face.GetPointID(i), this.Face.GetPointID(i + 1)));
                    }
                }
                // Link is set before recursing, so cycles of neighbours end and each face belongs
                // to one region only.
                Link = true;
                for (int i = 0; i < 3; i++)
                {
                    if (Faces[i] != null && !NULL.Equals(Faces[i]))
                    {
                        Faces[i].GetLine(ds);
                    }
                }
            }

            /// <summary>
            /// The outline edges of all regions go into one list, without grouping.
            /// </summary>
            internal static List<Tuple<int, int>> GetLines(List<Face> fs)
            {
                List<Tuple<int, int>> ls = new List<Tuple<int, int>>();
                List<FaceLink> fls = ToList(fs);
                for (int i = 0; i < fls.Count; i++)
                {
                    FaceLink f = fls[i];
                    if (!f.Link)
                    {
                        f.GetLine(ls);
                    }
                }
                return ls;
            }

            //判断三点是否共线
            private static bool isGong(Point3d p1,Point3d p2, Point3d p3)
            {
                // Coincident neighbours count as in line, so the middle point is dropped.
                if (p1 == p2 || p2 == p3) return true;
                Vector3d p = p2 - p1;
                Vector3d n = p.Normal();

                // p3 is projected onto the line through p1 and p2, and its squared offset must be
                // under 1, an absolute model distance not scaled by TOL. Example: p1 (0,0,0), p2
                // (10,0,0) and p3 (20,0.9,0) give a squared offset of 0.81, so the three count as
                // in line.
                double dd2 = n * (p3 - p1);
                Point3d pp = p1 + n * dd2;
                double distance = (p3 - pp).LengthSqrd();
                return distance < 1;
            }

            private static List<List<int>> _GetPlanes(List<Tuple<int, int>> lines, FacePointList pts)
            {
                List<List<int>> list = new List<List<int>>();

                // Each outline edge is linked to the first other edge that starts where it ends.
                // The walk below requires every edge to sit on a closed loop, with Prev and Next
                // both set.
                var edg = lines.Select(u => new EDGE(u.Item1, null, (object)u.Item2)).ToList();
                for (int i = 0; i < edg.Count; i++)
                {
                    EDGE item = edg[i];
                    if (item.Next is EDGE) continue;
                    int p2 = (int)item.Next;
                    for (int j = 0; j < edg.Count; j++)
                    {
                        EDGE edge2 = edg[j];
                        if (i == j) continue;
                        if (edge2.P != p2) continue;
                        edge2.Prev = item;
                        item.Next = edge2;
                        break;
                    }
                }
                for (int i = 0; i < edg.Count; i++)
                {
                    EDGE item = edg[i];
                    if (item.State) continue;

                    List<int> ptList = new List<int>();
                    EDGE edge1 = item, edge2 = item;
                    while (edge1 != null)
                    {
                        if (edge1.Prev.Equals(edge1.GetNext)) break;
                        // When three points are nearly in line, the middle one is unlinked and
                        // marked used. The walk steps back to recheck the previous point, and
                        // edge2 becomes the new stop, so the loop ends only after a full pass with
                        // nothing removed.
                        if (isGong(pts[edge1.Prev.P].Point, pts[edge1.P].Point, pts[edge1.GetNext.P].Point))
                        {
                            // Keeps the loop's start on an edge that stays in the loop.
                            if (edge1.Equals(item)) item = edge1.GetNext;
                            edge1.GetNext.Prev = edge1.Prev;
                            edge1.Prev.Next = edge1.GetNext;
                            edge1.State = true;
                            edge1 = edge1.Prev;
                            edge2 = edge1;
                            continue;
                        }
                        edge1 = edge1.GetNext;
                        if (edge1.Equals(edge2)) break;
                    }
                    // Collects the remaining points until the walk returns to an edge already
                    // marked, which closes the loop.
                    while (item != null)
                    {
                        if (item.State) break;
                        item.State = true;
                        ptList.Add(item.P);
                        item = item.GetNext;
                    }
                    // Loops reduced to two points or fewer enclose no area and are dropped.
                    if (ptList.Count > 2)
                    {
                        list.Add(ptList);
                    }
                }
                return list;
            }

            /// <summary>
            /// Returns one entry per flat region, each a list of point loops. Regions whose loops
            /// all collapse are left out.
            /// </summary>
            internal static List<List<List<int>>> GetPlanes(IList<Face> fs, FacePointList pts)
            {
                List<List<List<int>>> pls = new List<List<List<int>>>();
                List<FaceLink> fls = ToList(fs);
                for (int i = 0; i < fls.Count; i++)
                {
                    FaceLink f = fls[i];
                    if (!f.Link)
                    {
                        List<Tuple<int, int>> ls = new List<Tuple<int, int>>();
                        f.GetLine(ls);
                        List<List<int>> list = _GetPlanes(ls, pts);
                        if (list.Count > 0)
                        {
                            pls.Add(list);
                        }
                    }
                }
                return pls;
            }

            internal static List<SolidPlane> GetSolidPlane(IList<Face> fs, FacePointList pts)
            {
                List<SolidPlane> list = new List<SolidPlane>();
                List<FaceLink> fls = ToList(fs);
                for (int i = 0; i < fls.Count; i++)
                {
                    FaceLink f = fls[i];
                    if (!f.Link)
                    {
                        List<Tuple<int, int>> ls = new List<Tuple<int, int>>();
                        f.GetLine(ls);
                        List<List<int>> plist = _GetPlanes(ls, pts);
                        if (plist.Count > 0)
                        {
                            // The region takes the normal of the face it was reached from.
                            list.Add(new SolidPlane(f.N, pts, plist));
                        }
                    }
                }
                return list;
            }

            /// <summary>
            /// Rebuilds the solid from its flat regions. Each region's loops go to one Subdivision,
            /// which writes into new point and face lists, and those lists then replace the
            /// solid's. A region with no loop left adds no faces.
            /// </summary>
            public static void Arrangement(Solid3d solid)
            {
                FacePointList pts = new FacePointList();
                List<Face> fs = new List<Face>();
                List<FaceLink> fls = ToList(solid.Faces);
                for (int i = 0; i < fls.Count; i++)
                {
                    FaceLink f = fls[i];
                    if (!f.Link)
                    {
                        List<Tuple<int, int>> ls = new List<Tuple<int, int>>();
                        f.GetLine(ls);
                        List<List<int>> list = _GetPlanes(ls, solid.Points);
                        if (list.Count > 0)
                        {
                            Subdivision sub = new Subdivision(pts, fs);
                            sub.SetNormal(f.N.R());
                            sub.BeginPolygon();
                            foreach (var p in list)
                            {
                                // Loop indices refer to the old point list, which is read here
                                // before it is replaced.
                                Point3d[] pp = p.Select(u => solid.Points[u].Point).ToArray();
                                sub.AddPath(pp);
                            }
                            sub.EndPolygon();
                            sub.Dispose();
                        }
                    }
                }
                solid.Points = pts;
                solid.Faces = fs;
            }
        }
    }
}
