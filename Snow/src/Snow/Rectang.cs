/*
 * Holds an axis-aligned bounding box as four doubles, where the box counts as empty once a minimum
 * exceeds its maximum. Infinity() starts such an empty box, and Add then grows it point by point.
 * Contain, Width and Height treat an empty box as holding nothing. isIntersect first checks the
 * segment's endpoints with Contain, then tests the segment against the box's four edges.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Snow
{
    public struct Rectang
    {
        public double MinX;
        public double MinY;
        public double MaxX;
        public double MaxY;

        // 成员方法
        [MethodImpl(MethodImplOptions.NoInlining)]
        public Rectang(Grand.Point2d p1, Grand.Point2d p2)
        {
            // Each axis is sorted so that Min never exceeds Max, whatever order the corners come
            // in. For example, p1=(5,1) and p2=(2,4) give Min (2,1) and Max (5,4).
            MinX = p1.X < p2.X ? p1.X : p2.X;
            MinY = p1.Y < p2.Y ? p1.Y : p2.Y;
            MaxX = p1.X > p2.X ? p1.X : p2.X;
            MaxY = p1.Y > p2.Y ? p1.Y : p2.Y;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public Rectang(Grand.Point2d pt)
        {
            // A single point gives a zero-size box that is not empty, because Min equals Max.
            // Contain is then true only for that exact point.
            MaxX = pt.X;
            MinX = MaxX;
            MaxY = pt.Y;
            MinY = MaxY;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        [return: MarshalAs(UnmanagedType.U1)]
        public bool Contain(Grand.Point2d pt)
        {
            // Bounds are inclusive, so a point lying on an edge counts as inside. An empty box
            // contains no point.
            return IsEmpty() ? false : !(pt.X >= MinX && pt.X <= MaxX && pt.Y >= MinY && pt.Y <= MaxY ? true : false) ? false : true;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool isIntersect(Grand.SegmentLine2d lx)
        {
            // Checking the endpoints first catches a segment that lies wholly inside the box,
            // which crosses none of the four edges.
            if (Contain(lx.StartPoint) || Contain(lx.EndPoint)) return true;
            // The four edges are built as left, top, right and bottom. Any nonzero result from
            // Grand's isIntersect is taken as a hit.
            var a = new Grand.SegmentLine2d(MinX, MinY, MinX, MaxY);

            if (a.isIntersect(lx) != 0) return true;
            var b = new Grand.SegmentLine2d(MinX, MaxY, MaxX, MaxY);
            if (b.isIntersect(lx) != 0) return true;
            var c = new Grand.SegmentLine2d(MaxX, MaxY, MaxX, MinY);
            if (c.isIntersect(lx) != 0) return true;
            var d = new Grand.SegmentLine2d(MinX, MinY, MaxX, MinY);
            return d.isIntersect(lx) != 0;

        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Rectang Infinity()
        {
            // Min is set to MaxValue and Max to MinValue so the box starts empty. The first Add
            // then sets all four bounds to that point, since every comparison succeeds. For
            // example, Add((3,7)) gives Min (3,7) and Max (3,7).
            return new Rectang
            {
                MinY = double.MaxValue,
                MinX = double.MaxValue,
                MaxY = double.MinValue,
                MaxX = double.MinValue
            };
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool IsEmpty()
        {
            return MinX > MaxX || MinY > MaxY;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Add(Grand.Point2d pt)
        {
            // Add only widens the box. A default(Rectang) has all four fields zero, which is a box
            // at the origin rather than an empty one, so growing from it keeps (0,0) inside.
            if (pt.X < MinX) MinX = pt.X;
            if (pt.X > MaxX) MaxX = pt.X;
            if (pt.Y < MinY) MinY = pt.Y;
            if (pt.Y > MaxY) MaxY = pt.Y;
        }

        /// <summary>
        /// 获取矩形框宽度
        /// </summary>
        /// <returns>矩形框宽度</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public double Width()
        {
            // An empty box reports 0 here instead of a negative width.
            return IsEmpty() ? 0.0 : MaxX - MinX;
        }

        /// <summary>
        /// 获取矩形框高度
        /// </summary>
        /// <returns>矩形框高度</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public double Height()
        {
            return IsEmpty() ? 0.0 : MaxY - MinY;
        }
    }

}
