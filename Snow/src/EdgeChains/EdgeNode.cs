/*
 * Node of a circular doubly linked ring of polyline vertices. BuildFromPoints creates one per
 * point, closes the ring with LinkTo, drops near or collinear vertices with Unlink, then calls
 * ComputeGeometry on each survivor. That fills Geometry for the edge to Next, which IsArc, GetLine
 * and Arc then read.
 */
using Grand;
using PolygonRings;

namespace EdgeChains
{
  internal class EdgeNode
  {
    internal EdgeNode Prev;
    internal EdgeNode Next;
    internal Snow.PolyPoint Point;
    /// <summary>
    /// Holds a Vector2d or an Arc2d, and stays null until ComputeGeometry runs.
    /// </summary>
    internal object Geometry;

    /// <summary>
    /// Конструктор двухсвязного списока.
    /// </summary>
    /// <param name="p">Точка.</param>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    internal EdgeNode(Snow.PolyPoint p)
    {
      Point = p;
    }

    /// <summary>
    /// Строит двухсвязный список.
    /// </summary>
    /// <param name="next">Следующая точка.</param>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    internal void LinkTo(EdgeNode next)
    {
      Next = next;
      // Setting both directions keeps Prev and Next consistent.
      next.Prev = this;
    }

    /// <summary>
    /// Удаляет текущую точку.
    /// </summary>
    /// <returns>Следующую точку.</returns>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    internal EdgeNode Unlink()
    {
      // The removed node keeps its own Prev and Next links.
      if (Prev != null)
        Prev.Next = Next;
      if (Next != null)
        Next.Prev = Prev;

      return Next;
    }

    /// <summary>
    /// Обработка вершины.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    internal void ComputeGeometry()
    {
      // Zero bulge means a straight edge to Next.
      if (Point.Bulge == 0)
        Geometry = (Next.Point - Point).Normal();
      else
      {
        var arc = Arc2d.CreatorArc(Point.To2d(), Next.Point.To2d(), Point.Bulge);
        // When no arc can be built from the bulge, the straight-edge vector is used.
        if (arc == null)
          Geometry = (Next.Point - Point).Normal();
        else
          Geometry = arc.Value;
      }
    }

    /// <see cref="Arc"/>
    public bool IsArc() { return Geometry is Arc2d; }

    /// <summary>
    /// The cast fails unless Geometry holds a Vector2d, so check IsArc first.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public Vector2d GetLine() { return (Vector2d)Geometry; }

    public Arc2d Arc
    {
      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
      get { return (Arc2d)Geometry; }
    }
  }
}
