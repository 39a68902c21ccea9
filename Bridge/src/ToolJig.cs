using Grand;
using Snow;
using System.Drawing;
using System.Collections.Generic;
using System.Linq;

namespace Bridge
{
	/// <summary>
	/// The last entry is the live cursor point; Add fixes it and appends a new live point.
	/// </summary>
	public class ToolJig : DrawJig
	{
		public List<Point3d> List;
		public int Count => List.Count - 1;

		/// <summary>
		/// From one fixed point; the live point starts on it.
		/// </summary>
		public ToolJig(Point3d pt)
		{
			List = new List<Point3d> { pt, pt };
		}

		/// <summary>
		/// From the fixed points so far and the live point.
		/// </summary>
		public ToolJig(List<Point3d> pts, Point3d pt)
		{
			List = new List<Point3d>(pts) { pt };
		}
		/// <summary>
		/// Unit direction of the current rubber-band segment.
		/// </summary>
		public Vector3d V => (List.Last() - List[Count - 1]).Normal();

		public void Add(Point3d pt)
		{
			List[Count] = pt;
			List.Add(pt);
		}

		public override void WorldDraw(Point3d pt, Geometry e)
		{
			if(Count < 1) return;
			e.SetColor(Color.Magenta);
			List[List.Count - 1] = pt;
			e.DrawPolyline(List.Select(F => new Point2d(F.X, F.Y)).ToList(), 1, false);
		}
	}
}
