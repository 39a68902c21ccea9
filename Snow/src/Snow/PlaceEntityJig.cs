using Grand;

namespace Snow
{
	/// <summary>
	/// 放置图元类
	/// </summary>
	public class PlaceEntityJig :DrawJig
	{
		internal Entity PlacedEntity;
		public PlaceEntityJig(Entity entity)
		{
			PlacedEntity = entity;
		}
		/// <summary>
		/// WorldDraw事件
		/// </summary>
		/// <param name="pt">当前点坐标</param>
		/// <param name="g">Geometry对象</param>
		public override void WorldDraw(Point3d pt,Geometry g)
		{
			// The push and pop must stay paired so the cursor offset does not carry over to later
			// drawing.
			g.PushMatrix();
			g.Translated(pt);
			g.SetColor(PlacedEntity.Color);
			PlacedEntity.Draw(g);
			g.PopMatrix();
		}
	}
}
