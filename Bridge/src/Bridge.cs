/*
 * Builds polylines as doubly linked vertex chains, finds where two chains cross, and groups line
 * models by direction. FPoint chains grow through Add. ConFeatures tests segment pairs and records
 * each crossing as an FCrossPoint on the starting vertex of both segments. JiaoDianShu and
 * GetJiaoDianPoint then count how many lines meet at each vertex. FPoint, FCrossPoint and
 * FeaturesFile share one Snow.SnowFile layout in which each writer emits exactly the fields its
 * matching reader consumes, so the two sides must change together. GroupSpaceArray sorts gModel
 * items into GroupSpacePoint groups by direction and ranks the groups by a weighted point count.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Data;
using System.Linq;
using System.IO;
using System.Runtime.CompilerServices;
using Grand;

namespace Bridge
{
    /// <summary>
    /// One vertex of a polyline. Pro and Next link it to its neighbours, and any vertex can reach
    /// the whole chain through FirstPoint and LastPoint. CrossList holds crossings found on the
    /// segment that starts at this vertex.
    /// </summary>
    class FPoint
    {
        internal double X;
        internal double Y;
        internal FPoint Pro;
        internal FPoint Next;
        internal List<FCrossPoint> CrossList;
        internal double[] Array
        {
            [MethodImpl(MethodImplOptions.NoInlining)] get { return new double[] { X, Y }; }
        }
        internal FPoint FirstPoint
        {
            [MethodImpl(MethodImplOptions.NoInlining)] get
            {
                if (Pro == null)
                    return this;
                // Recurses once per vertex back to the head, so the cost grows with the chain
                // length.
                return Pro.FirstPoint;
            }
        }
        internal FPoint LastPoint
        {
            [MethodImpl(MethodImplOptions.NoInlining)] get
            {
                if (Next == null)
                    return this;
                return Next.LastPoint;
            }
        }
        /// <summary>
        /// True only when the chain has at least two vertices and its ends lie within IsSame's
        /// default 3 units on each axis.
        /// </summary>
        internal bool IsClose
        {
            [MethodImpl(MethodImplOptions.NoInlining)] get
            {
                if (FirstPoint.Next == null)
                    return false;
                return FirstPoint.IsSame(LastPoint);
            }
        }
        internal bool IsSingle
        {
            [MethodImpl(MethodImplOptions.NoInlining)] get { return Pro == null && Next == null; }
        }
        /// <summary>
        /// Counts from the head, so the result is the same whichever vertex it is called on.
        /// </summary>
        internal int Count
        {
            [MethodImpl(MethodImplOptions.NoInlining)] get
            {
                FPoint point = FirstPoint;
                int count = 1;
                while (point.Next != null)
                {
                    point = point.Next;
                    count++;
                }
                return count;
            }
        }
        internal Grand.Vector2d Vector
        {
            [MethodImpl(MethodImplOptions.NoInlining)] get
            {
                // The tail has no outgoing segment, so it returns the default vector.
                if (Next == null)
                    return default(Vector2d);
                return new Vector2d(Next.X - X, Next.Y - Y);
            }
        }
        internal Grand.Bound2d Bound
        {
            [MethodImpl(MethodImplOptions.NoInlining)] get
            {
                var bound = Grand.Bound2d.Infinity;
                var p = FirstPoint;
                while (true)
                {
                    bound.Add(new Point2d(p.X, p.Y));
                    if (p.Next == null)
                        break;
                    p = p.Next;
                }
                return bound;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)] internal FPoint() { }
        [MethodImpl(MethodImplOptions.NoInlining)] internal FPoint(double x, double y)
        {
            X = x;
            Y = y;
        }

        /// <summary>
        /// Returns the single neighbour of an end vertex. It returns null for an interior vertex,
        /// and also for a lone vertex, because Next is null there.
        /// </summary>
        internal FPoint XiangLin
        {
            [MethodImpl(MethodImplOptions.NoInlining)] get
            {
                if (Pro != null && Next != null)
                    return null;
                if (Pro != null)
                    return Pro;
                return Next;
            }
        }
        /// <summary>
        /// Merges fCross into an existing entry when MargePoint accepts it, so nearby crossings
        /// share one entry and the list holds no near-duplicates.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)] private void AddCrossList(FCrossPoint fCross)
        {
            if (fCross == null)
                return;
            if (CrossList == null)
                CrossList = new List<FCrossPoint>();
            foreach (var e in CrossList)
                if (e.MargePoint(fCross))
                    return;
            CrossList.Add(fCross);

        }

        /// <summary>
        /// Walks the whole chain from its head and keeps each vertex whose JiaoDianShu equals the
        /// requested value.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)] internal List<FPoint> GetJiaoDianPoint(int jiandianshu)
        {
            var P = new List<FPoint>();
            var Fp = FirstPoint;
            while (true)
            {
                if (Fp.JiaoDianShu() == jiandianshu)
                    P.Add(Fp);
                if (Fp.Next == null)
                    break;
                Fp = Fp.Next;
            }
            return P;
        }
        /// <summary>
        /// Starts at 1 for an end vertex or 2 for an interior one, and adds 1 if the chain is
        /// closed. It then adds each recorded crossing within 8 units of the vertex. The tail has
        /// no outgoing segment, so it also checks the crossings stored on the previous vertex.
        /// Example: an interior vertex of an open chain with one crossing at it gives 2 + 1 = 3.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)] internal int JiaoDianShu()
        {
            int N = 1;
            if (Pro != null && Next != null)
                N = 2;
            if (IsClose)
                N++;
            if (CrossList != null)
                N += CrossList.Count(F => F.Same(X, Y,8));
            if (Next == null && Pro != null && Pro.CrossList != null)
                N += Pro.CrossList.Count(F => F.Same(X, Y, 8));
            return N;
        }
        /// <summary>
        /// Appends only if the new point is at least 2 units from the current tail, since the
        /// squared distance must reach 4. Example: tail (0,0), new (1,1) gives 2 and is skipped;
        /// new (2,0) gives 4 and is appended.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)] internal void Add(double x, double y)
        {
            FPoint LastP = LastPoint;
            double a = Math.Pow(LastP.X - x, 2);
            double b = Math.Pow(LastP.Y - y, 2);
            if (b + a < 4)
                return;
            Add(new FPoint(x, y));
        }

        /// <summary>
        /// Attaches point after the tail of this chain, whichever vertex Add is called on. point
        /// keeps its own Next, so a whole chain can be appended in one call.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)] internal void Add(FPoint point)
        {
            FPoint Last = LastPoint;
            Last.Next = point;
            point.Pro = Last;
        }

        /// <summary>
        /// Tests every segment of this chain against every segment of fpoint's chain. The crossings
        /// land on the CrossLists of both chains.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)] internal void ConFeatures(FPoint fpoint, bool IsFirst = true)
        {
            var F = FirstPoint;
            while (F.Next != null)
            {
                fpoint.findCrossPoint(F);
                F = F.Next;
            }

        }

        /// <summary>
        /// Returns the segment's extent as [minX, maxX, minY, maxY]. Example: (5,1) to (2,4) gives
        /// [2,5,1,4]. The tail has no segment and returns null.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)] private double[] boundData()
        {
            if (Next == null)
                return null;
            var next = Next;
            double[] a = new[] { X, next.X, Y, next.Y };
            if (a[1] < a[0])
            {
                a[1] = X;
                a[0] = next.X;
            }
            if (a[3] < a[2])
            {
                a[3] = Y;
                a[2] = next.Y;
            }
            return a;
        }

        /// <summary>
        /// For the segment starting at point, this scans every segment of this chain. A pair
        /// reaches crossPoint only when their x and y extents overlap, with a 1-unit slack.
        /// Example: x-ranges [0,5] and [5.5,9] give t1 = 5.5 and t2 = 5, and 5.5 &gt; 6 is false,
        /// so the pair is still tested.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)] private void findCrossPoint(FPoint point)
        {
            FPoint sError;
            if (point.Next == null)
                return;
            FPoint eError = point.Next;
            Vector2d V0 = point.Vector;
            Vector2d N0 = V0.Normal();
            Vector2d V0Transversal = N0.Rotate90();
            var X0 = point.boundData();
            var CurrP = FirstPoint;
            int YuZhi = 1;//是相横坐标重叠
            int YuZhi2 = 10;
            while (CurrP.Next != null)
            {
                double[] X1 = CurrP.boundData();
                sError = CurrP.Next;
                if (X1 == null)
                    return;
                FCrossPoint dian = null;
                double t1 = Math.Max(X0[0], X1[0]);
                double t2 = Math.Min(X0[1], X1[1]);
                if (!(t1 > t2 + YuZhi))
                {
                    t1 = Math.Max(X0[2], X1[2]);
                    t2 = Math.Min(X0[3], X1[3]);
                    if (!(t1 > t2 + YuZhi))
                        dian = crossPoint(point, eError, CurrP, sError, V0, V0Transversal, YuZhi2);
                }
                // The crossing is stored twice. point's copy holds CurrP's segment endpoints and
                // CurrP's copy holds point's segment endpoints, so each side knows the other
                // segment.
                if (dian != null)
                {
                    dian.AddData(CurrP, sError);
                    point.AddCrossList(dian);
                    var d1 = new FCrossPoint(dian.X, dian.Y);
                    d1.AddData(point, eError);
                    CurrP.AddCrossList(d1);
                }
                CurrP = sError;
            }
        }

        /// <summary>
        /// Takes the signed offsets of the candidate segment's ends against the first segment's
        /// line, then the reverse. Either test rejects the pair when both ends lie more than YuZhi2
        /// on the same side. Ends within that margin still count, so a near miss is snapped by the
        /// clamp. Example: a = 3, b = 5 gives k = 3 / -2 = -1.5, which is clamped to 0 and puts the
        /// crossing at point.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)] private static FCrossPoint crossPoint(FPoint point, FPoint eError, FPoint CurrP, FPoint sError, Vector2d V0, Vector2d V0Transversal, int YuZhi2)
        {
            double a = V0Transversal * new Vector2d(CurrP.X - point.X, CurrP.Y - point.Y);
            double b = V0Transversal * new Vector2d(sError.X - point.X, sError.Y - point.Y);
            // Both ends on the line, or equal offsets, means the segments run parallel. The result
            // is the MaxValue marker that IsPara recognises, not a located crossing.
            if (Math.Abs(a) == 0 && Math.Abs(b) == 0 || a == b)
                return new FCrossPoint();
            if (a > YuZhi2 && b > YuZhi2 || a < -YuZhi2 && b < -YuZhi2)
                return null;
            Vector2d V = CurrP.Vector.Normal().Rotate90();
            a = V * new Vector2d(point.X - CurrP.X, point.Y - CurrP.Y);
            b = V * new Vector2d(eError.X - CurrP.X, eError.Y - CurrP.Y);
            if (a > YuZhi2 && b > YuZhi2 || a < -YuZhi2 && b < -YuZhi2)
                return null;
            // Fraction along the first segment where the signed distance to the candidate line
            // reaches zero. Example: a = 6, b = -2 gives k = 6 / 8 = 0.75, so the crossing sits
            // three quarters of the way from point to eError.
            // The fraction is kept within the segment, so a nearly parallel pair cannot place the
            // crossing far beyond either end.
            if (a == b)
                return new FCrossPoint();
            var k = Math.Max(0.0, Math.Min(1.0, a / (a - b)));
            var cx = point.X + V0.X * k;
            var cy = point.Y + V0.Y * k;
            return new FCrossPoint(cx, cy);
        }

        /// <summary>
        /// Writes the vertex count as UInt16, then every vertex from the head, whichever vertex
        /// this is called on. ReadValue relies on this order.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)] internal void WriteValue(Snow.SnowFile file)
        {
            file.WriteUInt16((UInt16)Count);
            var fp = FirstPoint;
            while (true)
            {
                fp.writeValue(file);   
                if(fp.Next==null)
                    return;
                fp = fp.Next;
            }
        }
        
        /// <summary>
        /// Record layout: a type byte of 0, X, Y, a UInt16 crossing count, then each crossing.
        /// readValue reads the same sequence.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)] private void writeValue(Snow.SnowFile file)
        {
            file.WriteByte(0);//类型
            file.WriteDouble(X);
            file.WriteDouble(Y);
            int i = CrossList == null ? 0 : CrossList.Count;
            file.WriteUInt16((UInt16)i);
            if (i == 0)
                return;
            foreach (var d in CrossList)
                d.WriteValue(file);
            
        }
        /// <summary>
        /// Rebuilds the chain in file order by appending each vertex to the first. It returns null
        /// when the stored count is 0.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)] internal static FPoint ReadValue(Snow.SnowFile file)
        {
            int i = file.ReadUInt16();
            FPoint re = null;
            for (int a = 0; a < i; a++)
            {
                var f = new FPoint();
                f.readValue(file);
                if (re == null)
                    re = f;
                else
                    re.Add(f);
            }
            return re;
        }
        [MethodImpl(MethodImplOptions.NoInlining)] private void readValue(Snow.SnowFile file)
        {
            // The type byte is read only to keep the stream aligned; its value is not used.
            var b = file.ReadByte();
            X = file.ReadDouble();
            Y = file.ReadDouble();
            int i = file.ReadUInt16();
            // With no crossings, CrossList stays null, as it was before writing.
            if (i == 0)
                return;
            CrossList = new List<Bridge.FCrossPoint>();
            for (int a = 0; a < i; a++)
            {
                var f = new FCrossPoint();
                f.ReadValue(file);
                CrossList.Add(f);
            }
        }

        /// <summary>
        /// Compares each axis separately, so the tolerance is a square of half-width wc, not a
        /// circle.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)] internal bool IsSame(FPoint point, int wc = 3)
        {
            if (Math.Abs(X - point.X) > wc)
                return false;
            if (Math.Abs(Y - point.Y) > wc)
                return false;
            return true;
        }
        [MethodImpl(MethodImplOptions.NoInlining)] public override string ToString()
        {
            return X + "," + Y;
		}
	}
    /// <summary>
    /// A crossing record. CrossPts[0] is the crossing location, and the entries after it are the
    /// endpoints of the segments that produced it, added in pairs by AddData and MargePoint.
    /// </summary>
    class FCrossPoint
    {
        internal double[][] CrossPts;
        internal List<double> Angles;

        internal double X
        {
            [MethodImpl(MethodImplOptions.NoInlining)] get { return CrossPts[0][0]; }
            [MethodImpl(MethodImplOptions.NoInlining)] set { CrossPts[0][0] = value; }
        }
        internal double Y
        {
            [MethodImpl(MethodImplOptions.NoInlining)] get { return CrossPts[0][1]; }
            [MethodImpl(MethodImplOptions.NoInlining)] set { CrossPts[0][1] = value; }
        }

        /// <summary>
        /// Both coordinates at double.MaxValue mark a parallel pair with no located crossing. Both
        /// constructors start from this marker.
        /// </summary>
        private bool IsPara
        {
            [MethodImpl(MethodImplOptions.NoInlining)] get
            {
                return CrossPts[0][0] == double.MaxValue && CrossPts[0][1] == double.MaxValue;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)] internal FCrossPoint()
        {
            CrossPts = new double[1][] { new double[] { double.MaxValue, double.MaxValue } };


        }

        [MethodImpl(MethodImplOptions.NoInlining)] internal FCrossPoint(double x, double y)
        {
            CrossPts = new double[1][] { new double[] { double.MaxValue, double.MaxValue } };
            X = x;
            Y = y;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]  internal void AddData(FPoint p1, FPoint p2)
        {
            UntilClass.ArrayAdd(ref CrossPts, p1.Array);
            UntilClass.ArrayAdd(ref CrossPts, p2.Array);
        }
        /// <summary>
        /// Merges only records of the same kind: two parallel markers, or two located crossings
        /// within 2 units on each axis. The other record's segment endpoints are appended from
        /// index 1 on, leaving the location alone. Two markers always merge, since their
        /// coordinates are equal.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)] internal bool MargePoint(FCrossPoint point)
        {
            if (IsPara != point.IsPara)
                return false;
            if (Math.Abs(point.X - X) > 2)
                return false;
            if (Math.Abs(point.Y - Y) > 2)
                return false;
            for (int a = 1; a < point.CrossPts.Length; a++)
            {
                UntilClass.ArrayAdd(ref CrossPts, point.CrossPts[a]);
            }

            return true;
        }

        /// <summary>
        /// Writes a byte of 0, the UInt16 length of CrossPts including the location entry, then
        /// every x,y pair. ReadValue mirrors this.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)] internal void WriteValue(Snow.SnowFile file)
        {
            file.WriteByte(0x0);
            int a = CrossPts.Length;
            file.WriteUInt16((UInt16)CrossPts.Length);
            foreach (var k in CrossPts)
            {
                file.WriteDouble(k[0]);
                file.WriteDouble(k[1]);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)] internal void ReadValue(Snow.SnowFile file)
        {
            // The leading byte is read only to keep the stream aligned.
            var k = file.ReadByte();
            int i = file.ReadUInt16();
            CrossPts = new double[i][];
            for (int a = 0; a < i; a++)
            {
                CrossPts[a] = new double[] { file.ReadDouble(), file.ReadDouble() };
            }
        }

        /// <summary>
        /// Parallel markers never match, so they are never counted by JiaoDianShu.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)] internal bool Same(double x, double y, int wc = 5)
        {
            if (X == double.MaxValue || Y == double.MaxValue)
                return false;
            if (Math.Abs(X - x) > wc)
                return false;
            if (Math.Abs(Y - y) > wc)
                return false;

            return true;
        }
    }
    /// <summary>
    /// A list of FPointArray items stored at a fixed path under the current directory. Its file
    /// starts with a header text, then a byte and a UInt32 item count.
    /// </summary>
    class FeaturesFile : List<FPointArray>
    {
        private string Path;
        /// <summary>
        /// Returns a new list ordered by FeaturesPanel.KeyDatas. Items whose Text matches no key
        /// are left out, and a key that repeats adds its items again.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)] internal static FeaturesFile SortData(FeaturesFile fs)
        {
            var D = new FeaturesFile();
            var DS = FeaturesPanel.KeyDatas;
            foreach (var v in DS)
            {
                var sD = fs.Where(F => F.Text == v).ToList();
                if (sD == null || sD.Count==0)
                {
                    continue;
                }
                D.AddRange(sD);

            }
            return D;
        }
        [MethodImpl(MethodImplOptions.NoInlining)] internal static FeaturesFile OpenFeatures()
        {
            FeaturesFile fs = new FeaturesFile();
            fs.ReadFile();
            return fs;
        }
        [MethodImpl(MethodImplOptions.NoInlining)] internal FeaturesFile()
        {
            Path = System.Environment.CurrentDirectory + "\\建模数据\\Features.shp";
        }

        /// <summary>
        /// The header is written first so that ReadFile can check it before reading any data.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)] internal void SaveFile()
        {
            var file = new Snow.SnowFile();
            file.WriteText("melvolin 文曲星-文贰文曲星数据文件", VerClass.TxtEncoding);
            write(file);
            file.SaveFile(Path);
            file.Close();
        }

        [MethodImpl(MethodImplOptions.NoInlining)] private void write(Snow.SnowFile file)
        {
            file.WriteByte(0x00);
            file.WriteUInt32((UInt32)this.Count);
            foreach (var k in this)
                k.WriteValue(file);
        }

        /// <summary>
        /// If the header text differs, the file is closed and the list is left as it was. Otherwise
        /// the stored items are appended to the current contents.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)] internal void ReadFile()
        {
            var file = Snow.SnowFile.OpenFile(Path);
            var s = file.ReadText(VerClass.TxtEncoding);
            if (s != "melvolin 文曲星-文贰文曲星数据文件")
            {
                file.Close();
                return;
            }
            read(file);
            file.Close();
        }

        [MethodImpl(MethodImplOptions.NoInlining)] private void read(Snow.SnowFile file)
        {
            var b = file.ReadByte();
            uint DataCount = file.ReadUInt32();
            for (int i = 0; i < DataCount; i++)
            {
                var fs = new FPointArray();
                fs.ReadValue(file);
                Add(fs);
            }
        }
    }
    /// <summary>
    /// Splits a GroupSpacePoint's models into groups of nearly parallel direction, then puts the
    /// most heavily weighted group first.
    /// </summary>
    public class GroupSpaceArray
    {
        public List<GroupSpacePoint> SpaceList;

        [MethodImpl(MethodImplOptions.NoInlining)] internal GroupSpaceArray(GroupSpacePoint List)
        {
            SpaceList = null;
            SpaceList = new List<GroupSpacePoint>();
            group(List);
        }
        /// <summary>
        /// Models with fewer than 4 points are skipped. Each remaining model joins the first group
        /// whose first model passes AddGroup's direction test, or else starts a new group.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)] private void group(GroupSpacePoint List)
        {
            foreach (var gp in List.gModels)
            {
                if (gp.Points.Count < 4)
                    continue;
                bool IsThisAdd = false;
                foreach (var sp in SpaceList)
                {
                    IsThisAdd = sp.AddGroup(gp);
                    if (IsThisAdd)
                        break;
                }
                if (IsThisAdd == false)
                    SpaceList.Add(new GroupSpacePoint(gp));
            }
            group();
        }
        /// <summary>
        /// First sorts the groups by their largest model point count, highest first. Then it may
        /// swap the first two by weight. PJ is the integer average point count over both groups.
        /// Each group's weight sums (point count / PJ) times the number of models. Example: A =
        /// [(6,1),(4,2)] and B = [(5,3)] give 29 / 6 = 4, A = 1.5 + 2 = 3.5 and B = 3.75, so B
        /// moves first. PCount cannot be 0, since DianCount always returns at least one entry.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)] private void group()
        {
            if (SpaceList.Count > 1)
                SpaceList.Sort((a, b) => b.gModels.Max(F => F.Points.Count).CompareTo(a.gModels.Max(C => C.Points.Count)));

            //排完序之后看是否两个的计算结果，如果是2，1则需要对调
            if (SpaceList.Count < 2)
                return;
            var CountA = SpaceList[0].DianCount();
            var CountB = SpaceList[1].DianCount();
            int CountZ = 0;//记录总数
            int PCount = 0;//记录条目个数
            CountZ = jiaQuan(CountA, ref PCount);
            CountZ += jiaQuan(CountB, ref PCount);
            var PJ = CountZ / PCount;
            double PointAQuan = jiaQuan(CountA, PJ);
            double PointBQuan = jiaQuan(CountB, PJ);
            if (PointBQuan > PointAQuan)
            {
                var B = SpaceList[0];
                SpaceList[0] = SpaceList[1];
                SpaceList[1] = B;
            }
        }
        [MethodImpl(MethodImplOptions.NoInlining)] private double jiaQuan(List<Tuple<int, int>> data, double pingjun)
        {
            double s = 0;
            for (int i = 0; i < data.Count; i++)
            {
                s += ((data[i].Item1) / pingjun) * data[i].Item2;
            }
            return s;
        }
        /// <summary>
        /// Returns the sum of point count times model count and adds the model counts to pCount, so
        /// two calls build one shared average.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)] private int jiaQuan(List<Tuple<int, int>> data, ref int pCount)
        {
            int s = 0;
            for (int i = 0; i < data.Count; i++)
            {
                s += (data[i].Item1 * data[i].Item2);
                pCount = pCount + data[i].Item2;
            }
            return s;
        }
    }
    public class GroupSpacePoint
    {
        internal List<gModel> gModels;

        /// <summary>
        /// Snaps the first model's direction to the X or Y axis when the absolute product with that
        /// axis exceeds 0.9997. Otherwise it returns the direction unchanged.
        /// </summary>
        internal Vector2d VAngle
        {
            [MethodImpl(MethodImplOptions.NoInlining)] get
            {
                var v = gModels[0].vector;
                if (Math.Abs(v * Grand.Vector2d.XAxis) > 0.9997)
                    return Grand.Vector2d.XAxis;
                else if (Math.Abs(v * Grand.Vector2d.YAxis) > 0.9997)
                    return Grand.Vector2d.YAxis;
                else
                    return v;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)] public GroupSpacePoint()
        {
            gModels = new List<gModel>();
        }
        [MethodImpl(MethodImplOptions.NoInlining)] public GroupSpacePoint(gModel gm)
        {
            gModels = new List<gModel>();
            gModels = new List<gModel>() { gm };
        }

        [MethodImpl(MethodImplOptions.NoInlining)] public void AddGroup(Point2d p1, Point2d p2)
        {
            gModels.Add(new gModel(new SpacePoint(p1), new SpacePoint(p2)));
        }
        /// <summary>
        /// Tests only against the first model. The absolute value lets models pointing the opposite
        /// way join too.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)] public bool AddGroup(gModel gModel)
        {
            bool isthisAdd = Math.Abs(gModel.vector * gModels[0].vector) > 0.9997;

            if (isthisAdd)
                gModels.Add(gModel);
            return isthisAdd;
        }

        /// <summary>
        /// Removes from model every entry collinear with one of this group's models. RemoveAt with
        /// a-- rechecks the index it frees. The rest are moved into this group, and model.gModels
        /// becomes null. If everything was removed, model keeps an empty list.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)] public void HeBing(GroupSpacePoint model)
        {
            if (!(gModels != null && model != null) || model.gModels == null)
                return;
            foreach (var gm in gModels)
            {
                for (int a = 0; a < model.gModels.Count; a++)
                {
                    if (gm.IsCollinear(model.gModels[a]))
                    {
                        model.gModels.RemoveAt(a--);
                    }
                }
            }
            if (model.gModels.Count > 0)
            {//把剩下的添加进去
                gModels.AddRange(model.gModels);
                model.gModels = null;
            }


        }
        /// <summary>
        /// Expects at least one model. Returns pairs of (point count, number of models with that
        /// count), with the highest count first. Example: models with 5, 4 and 5 points give
        /// [(5,2),(4,1)].
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)] public List<Tuple<int, int>> DianCount()
        {
            //键为参与计算的点的数目,值为有多少个运算条目
            List<Tuple<int, int>> re = new List<Tuple<int, int>>() { new Tuple<int, int>(gModels[0].Points.Count, 1) };

            for (int k = 1; k < gModels.Count; k++)
            {
                var gm = gModels[k];
                bool isadd = false;
                for (int i = 0; i < re.Count; i++)
                {
                    var R = re[i];
                    if (gm.Points.Count == R.Item1)
                    {
                        isadd = true;
                        re[i] = new Tuple<int, int>(R.Item1, R.Item2 + 1);
                        break;
                    }
                }
                if (!isadd)
                    re.Add(new Tuple<int, int>(gm.Points.Count, 1));
            }
            if (re.Count > 1)
                re.Sort((a, b) => b.Item1.CompareTo(a.Item1));
            return re;
        }
        /// <summary>
        /// Draws each model with at least 3 points as one blue line. Sort runs first, so the line
        /// goes from the first to the last point in sorted order. Sort also reorders each model's
        /// own point list.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)] public void Draw(System.Drawing.Graphics g, double x, double y)
        {
            if (gModels == null)
                return;
            var p = new Pen(Color.Blue, 1);
            foreach (var gm in gModels)
            {
                if (gm.Points.Count < 3)
                    continue;
                gm.Sort();
                var sp = gm.Points[0];
                var ep = gm.Points.Last();
                sp.Offset(x, y);
                ep.Offset(x, y);
                g.DrawLine(p, sp.GPt(), ep.GPt());
            }
        }
    }
}
