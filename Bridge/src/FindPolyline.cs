using System.Collections.Generic;
using Grand;
using Snow;

namespace Bridge
{
    /// <summary>
    /// 查找折线：从选中的直线或圆弧出发，把首尾相接的直线和圆弧依次连成一条多段线
    /// </summary>
    class FindPolyline
    {
        private Entity first;
        private List<Entity> ents;

        internal FindPolyline(Entity e, List<Entity> es)
        {
            first = e;
            ents = new List<Entity>(es);
        }

        private static Point2d Start(Entity e)
        {
            return e is AcArc2D ? ((AcArc2D)e).StartPoint : ((ISegment2D)e).Start;
        }

        private static Point2d End(Entity e)
        {
            return e is AcArc2D ? ((AcArc2D)e).EndPoint : ((ISegment2D)e).End;
        }

        private static double Bulge(Entity e)
        {
            return e is AcArc2D ? ((AcArc2D)e).GetBulge() : 0;
        }

        /// <summary>
        /// 连成的多段线；圆弧反向接入时凸度取反
        /// </summary>
        internal AcPolyline2D GetPolyline()
        {
            LinkedList<PolyPoint> pts = new LinkedList<PolyPoint>();
            pts.AddLast(new PolyPoint(Start(first), Bulge(first)));
            pts.AddLast(new PolyPoint(End(first)));
            bool grown = true;
            while (grown)
            {
                grown = false;
                foreach (Entity u in ents.ToArray())
                {
                    Point2d s = Start(u), e = End(u);
                    double b = Bulge(u);
                    Point2d head = pts.First.Value.Point(), tail = pts.Last.Value.Point();
                    if (tail.PtSame(s, 1) || tail.PtSame(e, 1))
                    {
                        bool fwd = tail.PtSame(s, 1);
                        pts.Last.Value = new PolyPoint(tail, fwd ? b : -b);
                        pts.AddLast(new PolyPoint(fwd ? e : s));
                    }
                    else if (head.PtSame(e, 1) || head.PtSame(s, 1))
                    {
                        bool fwd = head.PtSame(e, 1);
                        pts.AddFirst(new PolyPoint(fwd ? s : e, fwd ? b : -b));
                    }
                    else
                    {
                        continue;
                    }
                    ents.Remove(u);
                    grown = true;
                }
            }
            return new AcPolyline2D(new List<PolyPoint>(pts), 0, false);
        }
    }
}
