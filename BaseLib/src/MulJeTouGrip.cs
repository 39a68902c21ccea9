/*
 * A grip that holds a direction, two public ids and one or two lengths, and draws a filled circle
 * with the lengths as labels angled along that direction. The constructor derives a sign from the
 * direction that both flips it and picks each label's alignment.
 */
using System.Windows.Forms;
using Grand;
using System.Runtime.CompilerServices;

namespace BaseLib
{
	class MulJeTouGrip:Snow.Grip
	{
		Vector2d N;

		public int ID1;
		public int ID2;
		public SLength Left;
		public SLength? Right = null;

		double Angle;

		int isFan;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public MulJeTouGrip(Snow.Entity e, Point3d pt, Vector2d v, int id1, int id2, SLength l) : base(e, pt, null)
		{
			N = v;
			ID1 = id1;
			ID2 = id2;
			Left = l;
			// A result of -1 reverses N and mirrors the label alignments in Draw.
			isFan = Snow.Geometry.Reading(v);
			N *= isFan;
			Angle = N.Angle();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void Draw(Snow.Geometry g, double z)
		{
			double r = 6 * z;

			g.SetColor(0, 127, 255);

			g.DrawCircle(Point, r);
			g.FillCircle(Point, r);

			g.DrawString(Left.ToString(), Point + (N.Rotate90() * 100).To3d() - ((N * 100) * isFan).To3d(), 100, Angle, 0.7, isFan == -1 ? 0 : 2);

			// Right is left null by the constructor, so the second label appears only after a
			// caller sets it.
			if (Right != null)
			{
				g.DrawString(Right.Value.ToString(), Point + (N.Rotate90() * 100).To3d() + ((N * 100) * isFan).To3d(), 100, Angle, 0.7, isFan == -1 ? 2 : 0); 
			}
		}

	}

}
