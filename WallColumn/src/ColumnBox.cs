/*
 * Models a closed column outline as a list of 2D vertices in PLine and exposes it to the host
 * document for drawing, snapping, grip editing, saving and export. Most geometric queries use
 * ZhuTrack(38) rather than the raw vertices: the outline offset by 38 to the side chosen by
 * isAbove. Drawing, catches and marker placement therefore share one track. Every edit path
 * (indexer set, Move, DelPot, grip handlers) calls Created when the column belongs to a Document,
 * so dependent state is rebuilt after each change. AddZ_Bar places Z_Bar markers on the track and
 * then calls InsertArc, which alternates their isC flag around the outline.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Runtime.CompilerServices;
using Cherry;
using Bamboo;
using Etable;
using Enchor;

namespace WallColumn
{
    /// <summary>
    /// 砖墙柱子 输入一个封闭的点序列
    /// </summary>
    public class ColumnBox:ColumnLine
    {
        /// <summary>
        /// 点序列
        /// </summary>
        public Polyline PLine = null;
        /// <summary>
        /// 获得点个数
        /// </summary>
        public int Count
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // A null outline reports zero vertices, so callers that guard on Count skip their
                // work instead of touching PLine.
                if (PLine == null) return 0;
                return PLine.Count;
            }
        }
        /// <summary>
        /// 得到特定点
        /// </summary>
        /// <param name="i"></param>
        /// <returns></returns>
        public Point2D this[int i]
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return PLine[i]; }
            // The setter rebuilds through Created on each single-vertex write, so a loop that
            // writes several vertices triggers one rebuild per write.
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { PLine[i] = value; if (this.Document != null) this.Created(); }
        }

        /// <summary>
        /// 构造空柱子
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public ColumnBox() : base()
        {
            PLine = null;
            PLine = new Polyline();
            // Marked closed so the last vertex connects back to the first; the edge loops below
            // treat that closing edge as a real edge.
            PLine.Closed = true;
            Color = Color3ub.White;
        }
        /// <summary>
        /// 输入点序列构造柱子
        /// </summary>
        /// <param name="ps"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public ColumnBox(params Point2D[] ps) : base()
        {
            PLine = null;
            // The given points are used as given; near-duplicate and collinear points stay until
            // SetPointS or DelPot runs.
            PLine = new Polyline(ps);
            PLine.Closed = true;
            Color = Color3ub.White;
        }
        /// <summary>
        /// 绘图
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void DrawShow(bool boo = true)
        {
            PLine.DrawShow(false);
            // The offset track is drawn only with more than two vertices; with two or fewer only
            // the raw outline is shown.
            if(Count>2)ZAN.DrawLineS(
                new Color3ub((byte)0, (byte)70, (byte)70),ZhuTrack(38), 0, true);
        }
        /// <summary>
        /// 柱移动
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void Move(double x, double y,double z)
        {
            PLine.Move(x, y, z); 
                // Created runs after the shift so dependent state follows the moved outline;
                // without a Document nothing is rebuilt.
                if (this.Document != null) this.Created();
        }
        /// <summary>
        /// 自动去除坐标为0的顶点
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetPointS()
        {
            // With exactly two vertices, if the & value of the pair is below 2500, the pair is
            // replaced by a default segment from (0,0) to (200,0).
            if (Count == 2)
            {
                if ((this[0] & this[1]) < 2500)
                    {
                        this[0] = new Point2D();
                        this[1] = new Point2D(200, 0);
                    }
            }
            else
            {
                // Each vertex is compared with the next, and the last with the first because the
                // outline is closed. A vertex whose & value with its successor is below 100 is
                // marked by moving it to (-5000,0).
                for (int i = 0; i < Count; i++)
                {
                    if (i == Count - 1)
                    {
                        if((this[0] & this[i])<100)this[i] = new Point2D(-5000, 0);
                    }
                    else
                    {
                        if ((this[i] & this[i + 1]) < 100) this[i] = new Point2D(-5000, 0);
                    }
                }
                // Removes every marked vertex in one pass; marking first keeps the indices stable
                // while the loop above runs.
                PLine.Coordinates.RemoveAll((p) => p.X == -5000);
                // A lone survivor is reset to the origin and given a second point at (200,0), so
                // the outline does not end with a single vertex.
                if (Count == 1)
                {
                    this[0] = new Point2D();
                    PLine.AddPoint(new Point2D(200, 0));
                }
                // The same short-pair rule as the two-vertex branch, applied after removal.
                if (Count == 2&&(this[0] & this[1]) < 2500)
                {
                    this[0] = new Point2D();
                    this[1] = new Point2D(200, 0);
                }
            }
        }
        /// <summary>
        /// 自动去轴网，并将点置于轴网上
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void DelPot()
        {
            // Near-coincident vertices are cleaned first; with fewer than three vertices left
            // there are no corners to test.
            SetPointS();
            if (Count < 3) return;
            List<Point2D> VG = new List<Point2D>();
            VG.Add(this[0]);
            for (int i = 1; i < Count; i++)
            {
                // Keeps vertex i only where segment i-1 and segment i are not parallel within
                // tolerance 3, so points in the middle of a straight run are dropped; vertex 0 is
                // always kept.
                if(!PLine.Line(i-1).Parallel(PLine.Line(i),3))VG.Add(this[i]);
            }
            if (VG.Count == 0) VG.Add(new Point2D(0, 0));
            // If only vertex 0 survived, a second point 200 to its right is added so the outline
            // keeps two vertices.
            if (VG.Count == 1) VG.Add(new Point2D(this[0].X+200,this[0].Y));
            // The whole coordinate list is replaced at once, which bypasses the indexer setter and
            // its Created call; hence the explicit call below.
            PLine.Coordinates = VG;
            if (this.Document != null) this.Created();
        }
        /// <summary>
        /// 输出字符串
        /// </summary>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override string ToString()
        {
            if (PLine == null)
                return "";
            // Written as the element that ColumnBox(XmlNode) reads: PointS="x0,y0,x1,y1,...".
            string str = "<WallColumn.ColumnBox PointS=\"{0}\" />";
            // The ToString output of each coordinate is joined with commas to form the PointS
            // attribute value.
            string[] Qs = PLine.Coordinates.Select(p => p.ToString()).ToArray();
            string s = string.Join(",", Qs);
            return string.Format(str, s);
        }
        /// <summary>
        /// 用xmlnode构造对象
        /// </summary>
        /// <param name="Node"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public ColumnBox(XmlNode Node)
            : base()
        {
            PLine = null;
            PLine = new Polyline();
            PLine.Closed = true;
            Color = Color3ub.White;
            // TransPt2 always returns an even-length array, so the Ds[i + 1] read below stays in
            // range.
            double[] Ds = TransPt2(ZAN.AttrVal<string>(Node, "PointS"));
            for (int i = 0; i < Ds.Length; i += 2)
            {
                double x = Ds[i];
                double y = Ds[i + 1];
                PLine.Coordinates.Add(new Point2D(x, y));
            }
            Color = Color3ub.White;
        }
        /// <summary>
        /// 字符解析为数值集
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public double[] TransPt2(string str)
        {
            string[] Ss = str.Split(new char[] { ',' });
            // The length is rounded down to an even number so values pair into points; "1,2,3"
            // gives Ss of length 3 and Ds of length 2, and the trailing 3 is dropped.
            double[] Ds = new double[Ss.Length / 2 * 2];
            for (int i = 0; i < Math.Min(Ss.Length, Ds.Length); i++)
            {
                // A piece that fails to parse leaves 0 in its slot, so "1,a" yields the point
                // (1,0) rather than an error.
                double.TryParse(Ss[i], out Ds[i]);
            }
            return Ds;
        }
        /// <summary>
        /// 得到拖拽点
        /// </summary>
        /// <param name="Pinchs"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void GetPinch(List<Pinch> Pinchs)
        {
            int i;
            Double midX, midY = 0;
            for (i = 0; i < Count; i++)
            {
                // One grip per vertex, with ID i, moved by MovePinch.
                Pinchs.Add(new Pinch(this, this[i], i, this.MovePinch));
                if (i > 0)
                {
                    midX = (this[i].X + this[i - 1].X) / 2;
                    midY = (this[i].Y + this[i - 1].Y) / 2;
                    // The midpoint grip of the edge from vertex i-1 to vertex i carries ID i, so
                    // MovePinch2 inserts its new vertex at index i, between those two.
                    Pinchs.Add(new Pinch(this, new Point2D(midX, midY), i, this.MovePinch2));
                }
            }
            double midX2 = (this[0].X + this[-1].X) / 2;
            double midY2 = (this[0].Y + this[-1].Y) / 2;
            // The closing edge's midpoint gets ID Count, so its inserted vertex is appended after
            // the last vertex, between it and vertex 0.
            Pinchs.Add(new Pinch(this, new Point2D(midX2, midY2), Count, this.MovePinch2));
        }
        /// <summary>
        /// 拖拽实现方法
        /// </summary>
        /// <param name="p"></param>
        /// <param name="e"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        void MovePinch(Pinch p, Entity e)
        {
            double X0 = p.X, Y0 = p.Y;
            // Snaps the dragged position to the X or Y of the neighbouring vertices when within
            // Document.ALIGNMENT. The next-vertex checks run last and win: with ALIGNMENT 10,
            // previous X 100, next X 105 and a dragged X of 103, X0 first becomes 100 and then
            // 105.
            if (Math.Abs(this[p.ID - 1].X - X0) < this.Document.ALIGNMENT) { X0 = this[p.ID - 1].X; }
            if (Math.Abs(this[p.ID - 1].Y - Y0) < this.Document.ALIGNMENT) { Y0 = this[p.ID - 1].Y; }
            if (Math.Abs(this[p.ID + 1].X - X0) < this.Document.ALIGNMENT) { X0 = this[p.ID + 1].X; }
            if (Math.Abs(this[p.ID + 1].Y - Y0) < this.Document.ALIGNMENT) { Y0 = this[p.ID + 1].Y; }
            this[p.ID] = new Point2D(X0, Y0);
            if (this.Document != null) this.Created();
        }
        /// <summary>
        /// 拖拽实现方法
        /// </summary>
        /// <param name="p"></param>
        /// <param name="e"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        void MovePinch2(Pinch p, Entity e)
        {
            // Inserting the grip point turns the midpoint into a real vertex at index p.ID.
            PLine.Insert(p.ID, p.Point);
            // The grip is rebound to MovePinch so the rest of the same drag moves the inserted
            // vertex instead of inserting again.
            p.Operation = this.MovePinch;
            if (this.Document != null) this.Created();
        }
        /// <summary>
        /// 批选中实现方法
        /// </summary>
        /// <param name="e"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override bool GridPick(Box2D e)
        {
            // Box selection tests the pick box against the display box from DBox, not against the
            // outline's edges.
            return e.Intersection(DBox());
        }
        /// <summary>
        /// 得到显示盒
        /// </summary>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override Box2D DBox()
        {
            if (PLine != null)
                return PLine.DBox();
            // Without an outline an empty Box2D is returned.
            return new Box2D();
        }
        /// <summary>
        /// 得到转置轨迹线
        /// </summary>
        /// <param name="W"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public Point2D[] ZhuTrack(double W)
        {
            double w = W;
            // Offsets the first two segments by w and takes a probe point P on that side. P is the
            // start of the offset second segment, or the offset segments' intersection when
            // Intersect does not return 1.
            Line2D L1 = this.PLine.Line(0).Offset(w);
            Line2D L2 = this.PLine.Line(1).Offset(w);
            Point2D P = L2.StartPoint;
            if(L1.Intersect(L2)!=1)P = L1.IntersectPt(L2);
            // If isAbove rejects P, the sign of w is flipped so the whole outline is offset to the
            // other side; the probe needs at least two segments.
            if (!isAbove(P)) w *= -1;
            return this.PLine.Offset(w);
        }
        /// <summary>
        /// 得到两相交直线偏移的交点
        /// </summary>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public List<Point2D> GetPointS()
        {
            List<Point2D> Ps = new List<Point2D>();
            // The offset vertices come first in the result, ahead of any intersections.
            Point2D[] PA = this.ZhuTrack(38);
            Ps.AddRange(PA);
            // For every ordered pair of distinct track edges that are not parallel within
            // tolerance 1, the intersection of their lines is added. Each pair therefore
            // contributes its point twice, and PA is indexed by the vertex count.
            for (int i = 0; i < Count; i++)
            {
                Point2D P1 = (i < Count - 1 ? PA[i + 1] : PA[0]);
                Line2D LA = new Line2D(PA[i], P1);
                for (int j = 0; j < Count; j++)
                {
                    if (i == j) continue;
                    Point2D P2 = (j < Count - 1 ? PA[j + 1] : PA[0]);
                    Line2D LB = new Line2D(PA[j], P2);
                    if (LA.Parallel(LB, 1)) continue;
                    Point2D PI = LA.IntersectPt(LB);
                    Ps.Add(PI);
                }
            }
            return Ps;
        }
        /// <summary>
        /// 端点捕捉实现方法
        /// </summary>
        /// <param name="e"></param>
        /// <param name="p"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override CatchPt FindEndCatch(Box2D e, Point2D p)
        {
            // Returns the first track vertex, in index order, that lies inside the pick box;
            // outlines with fewer than two vertices give no catch.
            Point2D[] PS = ZhuTrack(38);
            if (Count < 2) return null;
            for (int i = 0; i < Count; i++)
            {
                if (e.Intersection(PS[i]))
                    return new CatchEndPoint(PS[i]);
            }
            return null;
        }
        /// <summary>
        /// 动态捕捉实现实现方法
        /// </summary>
        /// <param name="e"></param>
        /// <param name="p"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override CatchPt FindLatelyCatch(Box2D e, Point2D p)
        {
            Point2D[] PA = this.ZhuTrack(38);
            // For each track edge i, corner points formed with every other non-parallel edge are
            // tried first. Only if none lies in the box is a near point on edge i itself offered,
            // and this happens before edge i + 1 is examined.
            for (int i = 0; i < Count; i++)
            {
                Point2D P1 = (i < Count - 1 ? PA[i + 1] : PA[0]);
                Line2D LA = new Line2D(PA[i], P1);
                for (int j = 0; j < Count; j++)
                {
                    if (i == j) continue;
                    Point2D P2 = (j < Count - 1 ? PA[j + 1] : PA[0]);
                    Line2D LB = new Line2D(PA[j], P2);
                    if (LA.Parallel(LB, 1)) continue;
                    Point2D PI = LA.IntersectPt(LB);
                    if (e.Intersection(PI))
                    {
                        return new CatchEndPoint(PI);
                    }
                }
                if (e.Intersection(LA))
                {
                    // The point that LA.RecentlyPt derives from the cursor p becomes the catch.
                    Point2D PC = LA.RecentlyPt(p);
                    return new CatchLatelyPoint(PC);
                }
            }
            return null;
        }
        /// <summary>
        /// 重写获取点是否在墙体左右
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override bool isAbove(Point2D Pt)
        {
            return PLine.isAbove(Pt);
        }
        /// <summary>
        /// 得到柱子中线
        /// </summary>
        /// <param name="i"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public Line2D Line(int i)
        {
            return this.PLine.Line(i);
        }
        /// <summary>
        /// 粗找单选线柱碰撞实线
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void FindInterCatch(Box2D e, List<Line2D> es)
        {
        }
        /// <summary>
        /// 求线与柱子是否相交
        /// </summary>
        /// <param name="L"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override bool Intersect(Line2D L)
        {
            for (int i = 0; i < Count;i++ )
            {
                // Tests the raw outline, not the offset track, including the closing edge from the
                // last vertex back to vertex 0; any positive Intersect result counts as a hit.
                Point2D P1 =i == Count-1 ? this[0]:this[i + 1];
                Line2D L1 = new Line2D(this[i], P1);
                if (L1.Intersect(L) > 0) return true;
            }
            return false;
        }
        /// <summary>
        /// 得到选中实体集
        /// </summary>
        /// <param name="e"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override bool Select(Box2D e)
        {
            return this.PLine.Select(e);
        }
        /// <summary>
        /// 添加小圆圈
        /// </summary>
        /// <param name="s"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void AddZ_Bar(string s)
        {
            // Needs a document to add markers to and at least two vertices for ZhuTrack.
            if (Document == null) return;
            if (Count < 2) return;
            Point2D[] Ps = ZhuTrack(38);
            for (int i = 0; i < Ps.Length; i++)
            {
                // A marker is added at each track corner unless CoinZbar returns one for that
                // point.
                if (CoinZbar(Ps[i]) == null)
                    Document.AddEntity(new Z_Bar(s, Ps[i]));
            }
            for (int i = 0; i < Ps.Length; i++)
            {
                List<Point2D> PS = new List<Point2D>();
                Point2D P1 = (i == Ps.Length - 1 ? Ps[0] : Ps[i + 1]);
                Line2D L = new Line2D(Ps[i], P1);
                for (int j = 0; j < Ps.Length; j++)
                {
                    Point2D P2 = (j == Ps.Length - 1 ? Ps[0] : Ps[j + 1]);
                    Line2D LA = new Line2D(Ps[j], P2);
                    // Collects the intersections of edge L's line with the line of every track
                    // edge not parallel to it.
                    if (L.Parallel(LA, 1)) continue; else PS.Add(L.IntersectPt(LA));
                }
                double[] sc = L.SinCos();
                // Rotating about L's start by minus its angle lays L along the X axis with the
                // start fixed at X1. PSB then holds intersections more than 50 before the start,
                // and PSE those more than 50 past the end.
                List<Point2D> PSB = PS.Where(m => m.Rotation(L.StartPoint, -sc[0], sc[1]).X < L.X1 - 50).ToList();
                List<Point2D> PSE = PS.Where(m => m.Rotation(L.StartPoint, -sc[0], sc[1]).X > 
                    (L.EndPoint.Rotation(L.StartPoint, -sc[0], sc[1]).X + 50)).ToList();
                for (int j = 0; j < PSB.Count; j++)
                {
                    Line2D LA = new Line2D(PSB[j],L.StartPoint);
                    // A candidate is skipped when the link from it back to the edge end crosses
                    // the column's own outline.
                    if (Intersect(LA)) continue;
                    if (CoinZbar(PSB[j]) == null) Document.AddEntity(new Z_Bar(s, PSB[j]));
                }
                for (int j = 0; j < PSE.Count; j++)
                {
                    Line2D LA = new Line2D(PSE[j], L.EndPoint);
                    if (Intersect(LA)) continue;
                    if (CoinZbar(PSE[j]) == null) Document.AddEntity(new Z_Bar(s, PSE[j]));
                }
            }
            // Once all markers exist, their isC flags are re-alternated and the view is repainted.
            InsertArc();
            Document.DPaint();
        }
        /// <summary>
        /// 智能添加三角
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void InsertArc()
        {
            if (Document == null) return;
            // With fewer than three vertices no flags are changed.
            if (Count < 3) return;
            List<Z_Bar> Es = Document.OfType<Z_Bar>();
            List<Z_Bar> ZEs = new List<Z_Bar>();
            Point2D[] Ps = ZhuTrack(38);
            for (int i = 0; i < Ps.Length; i++)
            {
                Point2D P = (i < Ps.Length -1 ? Ps[i + 1] : Ps[0]);
                Line2D L = new Line2D(Ps[i], P);
                double[] sc = L.SinCos();
                // The band is the track edge extended by 40 at both ends; markers that OL.isAbove
                // accepts belong to this edge.
                OrderLine OL = new OrderLine(L.YanSpt(40), L.YanEpt(40));
                List<Z_Bar> Zs = Es.Where(p => OL.isAbove(p)).ToList();
                // Markers are appended in the order Z_Bar.OrderBy leaves in Zs, measured from the
                // edge start Ps[i]. They are also removed from Es so a later edge cannot claim
                // them again.
                Z_Bar.OrderBy(Zs, Ps[i], sc);
                for (int j = 0; j < Zs.Count; j++)
                {
                    ZEs.Add(Zs[j]);
                    Es.Remove(Zs[j]);
                }
            }
            // Markers that no edge claimed go last.
            ZEs.AddRange(Es);
            if (ZEs.Count <= 1) return;
            // The start marker is the one with the lowest Y truncated to int, with ties broken by
            // smallest X; markers at Y 10.7 and 10.2 both count as 10.
            double minY = ZEs.Min((e) => (int)e.Point.Y);
            List<Z_Bar> YMins = ZEs.Where((e) => (int)e.Point.Y == minY).ToList();
            Z_Bar firstE = YMins.OrderBy((e) => e.Point.X).First();
            int index = ZEs.IndexOf(firstE);
            if (index < 0) index = 0;
            // The start marker takes the ZuoChang setting. Moving outward in both directions, each
            // marker takes the opposite isC of its neighbour, so flags alternate along the ordered
            // list.
            ZEs[index].isC = WallData.xtSetting.ZuoChang;
            if (index > 0)
            {
                for (int i = index - 1; i >= 0; i--)
                {
                    ZEs[i].isC = !ZEs[i + 1].isC;
                    ZEs[i].Created();
                }
            }
            if (index < ZEs.Count - 1)
            {
                for (int i = index + 1; i < ZEs.Count; i++)
                {
                    ZEs[i].isC = !ZEs[i - 1].isC;
                    ZEs[i].Created();
                }
            }
        }
        /// <summary>
        /// 得到柱的镜像
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override ColumnLine Mirro(Line2D L)
        {
            // Each vertex is reflected across L in its original order; a reflection reverses
            // winding, so the new outline runs the other way round.
            Point2D[] Ps = this.PLine.Coordinates.Select(p => RLibrary.Mirror(p, L)).ToArray();
            return new ColumnBox(Ps);
        }
        /// <summary>
        /// 得到实体
        /// </summary>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override Entity Entity4()
        {
            Polyline P = new Polyline();
            // Every vertex is multiplied by 4 with Point2D's * operator into a new closed
            // polyline; the column itself is left unchanged.
            P.Coordinates.AddRange(PLine.Coordinates.Select(P0 => P0 * 4).ToArray());
            P.Closed = true;
            return P;
        }
        /// <summary>
        /// 赋值
        /// </summary>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override Entity Copy()
        {
            // Returns a Polyline built from the current coordinates, not a ColumnBox, so
            // column-specific behaviour such as the offset track is not carried over.
            Point2D[] Ps = PLine.Coordinates.Select(p => p).ToArray();
            return new Polyline(Ps);
        }
        /// <summary>
        /// 得到x值集
        /// </summary>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override double[] GetX()
        {
            return PLine.Coordinates.Select(p => p.X).ToArray();
        }
        /// <summary>
        /// 得到y值集
        /// </summary>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override double[] GetY()
        {
            return PLine.Coordinates.Select(p => p.Y).ToArray();
        }
        /// <summary>
        /// 判断是否与直线相碰
        /// </summary>
        /// <param name="L"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override bool RLine(Line2D L)
        {
            if (PLine == null) return false;
            // Only Intersect results above 1 count here, whereas Intersect(Line2D) above accepts
            // any positive result.
            int c = Count;
            if (c < 2) return false;
            for (int i = 0; i < c; i++)
                if (L.Intersect(new Line2D(PLine[i], PLine[i + 1])) > 1) 
                    return true;
            return false;
        }

        /// <summary>
        /// lisp语言说明
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override string LispText(double x,double y,string layer)
        {
            if (PLine == null || Count<2) return "";
            string s = "(S_Polyline {0} '({1}) 1)";
            string s1 = "({0} {1})";
            string s2 = "";
            // Each vertex is shifted by (x, y) and written as "(X Y)". For example, vertices (0,0)
            // and (200,0) with x 10 and y 5 give (S_Polyline 2 '((10 5)(210 5)) 1).
            for (int i = 0; i < Count;i++)s2+=string.Format(s1, (PLine[i].X + x).ToString(), (PLine[i].Y + y).ToString());
            s = string.Format(s, Count.ToString(),s2);
            return s;
        }
    }
}
