/*
 * Splits a steel line, picked directly or from a wall, into itself and a reversed copy dragged
 * sideways from it. Draw repeats until the selection prompt is not OK, with each split between
 * StartRecord and EndRecord. Fen divides the bar count between both lines.
 */
using BaseLib;
using Grand;
using Snow;
namespace BaseUnit
{
	static class SteelLineZhaKaiTool
	{

		public static void Draw(Editor t)
		{
			while (Draw2(t));
		}

		static bool Draw2(Editor t)
		{
			// Only steel lines or walls are selectable; the pick point locates the wall's line and
			// anchors the drag.
			var r = t.SelectEntity("选择要炸开的钢筋", (e) => e is SteelLine || e is WallGrap);
			if(r.Status != PromptStatus.OK)return false;

			t.StartRecord();
			if(r.Value is WallGrap)Draw3(t, r.Value as WallGrap, r.Point);
			else Draw4(t, r.Value as SteelLine, r.Point);
			t.EndRecord();

			return true;
		}

		static void Draw3(Editor t, WallGrap Wall, Point3d pt)
		{
			var s = Wall.PickSteelLine(t, pt);
			if(s == null)return;
			var s1 = s.Copy() as SteelLine;
			s1.FanXiang();

			// The drag direction is the line direction turned 90 degrees, so the copy moves only
			// across the line.
			var n = (s.EndPoint - s.StartPoint).Normal().Rotate90();
			var j = new NormalMoveEntityJig(pt.To2d(), n, s1);
			
			var r = t.GetPoint("指定放置点", j);
			
			if(r.Status != PromptStatus.OK)return;
			
			s1.Transform(j.GetMatrax(r.Value));
			
			SL_2JB_2ZJ s1jbzj;
			SL_2JB_2ZJ s2jbzj;
			
			Fen(s,
			    out s1jbzj,
			   out s2jbzj);

			// Added before JBZJ and the wall's line list change.
			t.AddRecord(new RevokeModify(Wall));

			s.JBZJ = s1jbzj;
			s1.JBZJ = s2jbzj;

			Wall.AddSteelLine(s1);

		}

		static void Draw4(Editor t, SteelLine j, Point3d pt)
		{
			var j1 = j.Copy() as SteelLine;
			j1.FanXiang();
			
			var n = (j.EndPoint - j.StartPoint).Normal().Rotate90();
			var ent = new NormalMoveEntityJig(pt.To2d(), n, j1);
			
			var r = t.GetPoint("指定放置点", ent);
			
			if(r.Status != PromptStatus.OK)return;
			
			j1.Transform(ent.GetMatrax(r.Value));
			
			SL_2JB_2ZJ jjbzj;
			SL_2JB_2ZJ j1jbzj;
			
			Fen(j,
			   out jjbzj,
			   out j1jbzj);

			t.AddRecord(new RevokeModify(j));
			j.JBZJ = jjbzj;
			j1.JBZJ = j1jbzj;
			t.AddEntity(j1, true);

		}

		static void Fen(SteelLine j, out SL_2JB_2ZJ j1, out SL_2JB_2ZJ j2)
		{
			// Example: SL 5 gives s1 2 and s2 3, so the original keeps 3 and the copy 2; SL of 1
			// or less leaves both counts unchanged.
			int s1, s2;
			s1 = j.JBZJ.SL;
			s2 = j.JBZJ.SL;
			if (j.JBZJ.SL > 1) {
				s1 = j.JBZJ.SL / 2;
				s2 = j.JBZJ.SL - s1;
			}
			
			j1 = j.JBZJ;
			j2 = j.JBZJ;
			
			// With two JB/ZJ pairs, the first pair stays with the original and the second goes to
			// the copy.
			if (j.JBZJ.is2ZJ) {
				j1 = new SL_2JB_2ZJ(s2, j1.JB1, j1.ZJ1, 0, 0);
				j2 = new SL_2JB_2ZJ(s1, j2.JB2, j2.ZJ2, 0, 0);
			} else {
				j1.SL = s2;
				j2.SL = s1;
			}
		}

	}

	class NormalMoveEntityJig:DrawJig
	{

		internal Entity Entitys;

		Point2d Pf;
		Vector2d N;


		public NormalMoveEntityJig(Point2d pt, Vector2d n, Entity e):base(null)
		{
			Pf = pt;
			N = n;
			Entitys=e;
		}

		public Matrax3d GetMatrax(Point3d pt){
			// The translation is N scaled by d, so it always lies along N.
			var d = N * (pt.To2d() - Pf);

			var p = Pf + N * d;
			return Matrax3d.CreateTranslated((p - Pf).To3d());
		}

		public override void WorldDraw(Point3d pt, Geometry g)
		{
			var d = N * (pt.To2d() - Pf);

			var p = Pf + N * d;

			g.SetColor(Entitys.Color);

			var S = Entitys.Copy();
			var M = Matrax3d.CreateTranslated((p - Pf).To3d());
			S.Transform(M);
			S.Draw(g);

			g.SetColor(System.Drawing.Color.White);

			g.DrawLine(Pf, p);
		}

	}

}
