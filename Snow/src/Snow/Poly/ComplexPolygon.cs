using System.Collections.Generic;
using Grand;

namespace Snow.Poly
{
  /// <summary>
  /// Составной многоугольник из нескольких контуров.
  /// </summary>
  public class ComplexPolygon
  {
    /// <summary>
    /// Only outlines that CreateRing accepts are stored; degenerate ones are dropped without
    /// notice.
    /// </summary>
    List<PolygonRings.VertexRing> paths = new List<PolygonRings.VertexRing>();

    /// <summary>
    /// Добавляет контур.
    /// </summary>
    /// <param name="pts">Точки контура.</param>
    public void AddPath(IList<Point2d> pts)
    {
      var path = PolygonRings.VertexRing.CreateRing(pts);
      if (path != null)
        paths.Add(path);
    }
  }
}
