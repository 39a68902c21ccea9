/*
 * Previews an entity being dragged. Each Draw paints a copy of the entity moved by the vector from
 * StartPoint to the current point, using the entity's color.
 */
using System.Drawing;
using System.Drawing.Text;
using Grand;
using Snow;
namespace Snow.Dragging {
	internal class DragPreview {
		internal Snow.Entity Entity;
		internal Grand.Point3d StartPoint;
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal DragPreview(Snow.Entity a, Point3d b) {
			StartPoint = b;
			Entity = a;
			Entity.Visible = true;
		}
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal virtual void Draw(Snow.Geometry a, Point3d b) {
			Snow.Entity copy = Entity.Copy();
			Vector3d offset = b - StartPoint;
			(copy as Snow.IDrag).Drag(offset);
			a.SetColor(copy.Color);
			copy.Draw(a);
		}
	}
}
