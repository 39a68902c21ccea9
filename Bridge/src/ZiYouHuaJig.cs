/*
 * Previews a polyline while points are picked: the last entry in List is the live cursor point,
 * snapped by IsAdd, and each segment is labelled with its length.
 */
using Grand;
using Snow;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace Bridge
{
	public class ZiYouHuaJig : DrawJig
	{
		public List<Point3d> List;
		public int Count => List.Count - 1;
		public int FZType;
		public int LiangWidth;

		/// <summary>
		/// From the fixed points so far and the live point.
		/// </summary>
		public ZiYouHuaJig(List<Point3d> pts, Point3d pt)
		{
			List = new List<Point3d>(pts) { pt };
		}

		public List<Point2d> GetPoints()
		{
			// Removes the live point from List itself, so a second call would drop a fixed point.
			List.RemoveAt(Count);
			return List.Select(F => new Point2d(F.X, F.Y)).ToList();
		}

		public override void WorldDraw(Point3d pt, Geometry e)
		{
			if (Count < 1) return;
			e.SetColor(Color.Magenta);
			var Q = IsAdd(pt, 1);
			if(Q == null) return;
			List[List.Count - 1] = Q.Value;
			e.DrawPolyline(List.Select(F => new Point2d(F.X, F.Y)).ToList(), 10, false);

			for(int i = 1; i < List.Count; i++)
			{
				Geometry.DrawLineString(e, UntilClass.RoundTo1((List[i-1] - List[i]).Length()) + "", List[i-1].To2d(), List[i].To2d(), 200, 30, 0.7);
			}
		}

		public Point3d? IsAdd(Point3d P, int wc = 30)
		{
			// Needs at least one fixed point before the live one; returns null when the cursor
			// lies within wc of the last fixed point.
			if(UntilClass.PtSame(List[List.Count-2].To2d(), P.To2d(), wc))//两点太近
				return null;
			var P0 = List[List.Count-2];
			var V0 = (P - P0).To2d();
			var V = V0.Normal();
			var a = UntilClass.RoundTo5(V0 * V);
			return P0 + V.To3d()* a;
		}
	}
}
