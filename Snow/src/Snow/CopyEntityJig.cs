/*
 * Previews copies of a set of entities while the cursor moves: each redraw copies every entity,
 * moves it by the base-point-to-cursor offset in mode 0, or mirrors it across the line from base
 * point to cursor in mode 1, draws it, then draws a white line from base point to cursor.
 */
using Grand;

namespace Snow
{
	/// <summary>
	/// 复制图元类 
	/// </summary>
	public class CopyEntityJig :DrawJig
	{
		internal Entity[] Entities;
		private Point3d sp;
		private int mode;
		public CopyEntityJig(Point3d basePoint, Entity[] entities, int mode) : base(basePoint)
		{
			sp = basePoint;
			Entities = entities;
			this.mode = mode;
		}
		/// <summary>
		/// WorldDraw事件
		/// </summary>
		/// <param name="pt">当前点坐标</param>
		/// <param name="g">Geometry对象</param>
		public override void WorldDraw(Point3d pt,Geometry g)
		{
			foreach (var e in Entities)
			{
				g.SetColor(e.Color);
				Entity es=e.Copy();
				var mat=Grand.Matrax3d.Normal;
				if (mode==0)
				{
					mat=Grand.Matrax3d.CreateTranslated(pt-sp);
				}
				if (mode==1)
				{
					mat=Mirror(pt);
				}
				es.Transform(mat);
				es.Draw(g);
			}
			g.SetColor(System.Drawing.Color.White);
			g.DrawLine(sp,pt);
		}
		/// <summary>
		/// 以当前点镜像
		/// </summary>
		/// <param name="pt">当前点坐标</param>
		/// <returns>变换矩阵</returns>
		public Grand.Matrax3d Mirror(Point3d pt)
		{
			// Z is zeroed so the mirror line lies in the XY plane.
			var v=pt-sp;v.Z=0;
			var ax=new Grand.Vector3d(1,0,0)%v;ax=ax.Normal();
			var ang=v.To2d().Angle(new Vector2d(1,0));
			// Moves the base point to the origin, rotates by the line's angle, flips Y, rotates
			// back and moves back.
			var mat=Grand.Matrax3d.CreateTranslated(new Grand.Vector3d(sp.X,sp.Y,0))*Grand.Matrax3d.CreateRotate(ax,ang)*Grand.Matrax3d.CreateScaled(1,-1,1)*Grand.Matrax3d.CreateRotate(ax,-ang)*Grand.Matrax3d.CreateTranslated(new Grand.Vector3d(-sp.X,-sp.Y,0));
			return mat;
		}
	}
}
