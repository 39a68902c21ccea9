using System;
using System.Collections.Generic;
using System.Linq;
using Grand;
using System.Drawing;

namespace PolygonRings
{
  /// <summary>
  /// Node of a circular doubly linked list that holds one outline vertex.
  /// </summary>
  internal class VertexRing
  {
    internal VertexRing Prev;
    internal VertexRing Next;
    internal Snow.PolyPoint Point;

    /// <summary>
    /// Конструктор двухсвязного списока.
    /// </summary>
    /// <param name="pts">Точки.</param>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    internal VertexRing(Point2d pts)
    {
      Point = new Snow.PolyPoint(pts);
    }

    /// <summary>
    /// Строит двухсвязный список.
    /// </summary>
    /// <param name="next">Следующая точка.</param>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    internal void LinkTo(VertexRing next)
    {
      Next = next;
      next.Prev = this;
    }

    /// <summary>
    /// Удаляет текущую точку.
    /// </summary>
    /// <returns>Следующую точку.</returns>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    internal VertexRing Unlink()
    {
      // Null checks allow unlinking from a list that is not yet closed.
      if (Prev != null)
        Prev.Next = Next;
      if (Next != null)
        Next.Prev = Prev;

      return Next;
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    internal void Complete()
    {
    }

    /// <summary>
    /// True, если дистанция между точками вырождена.
    /// </summary>
    /// <param name="p1">Точка 1.</param>
    /// <param name="p2">Точка 2.</param>
    /// <returns>Результат проверки.</returns>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    internal static bool IsNear(Snow.PolyPoint p1, Snow.PolyPoint p2)
    {
      Vector2d d = p1 - p2;
      // Cheap rejection on each axis before squaring. Points count as near within a distance of
      // 1.0 inclusive, in drawing units.
      if (Math.Abs(d.X) > 1.0 || Math.Abs(d.Y) > 1.0) return false;
      return d.X * d.X + d.Y * d.Y <= 1.0;
    }

    /// <summary>
    /// True, если дистанция между точками вырождена.
    /// </summary>
    /// <param name="p1">Точка 1.</param>
    /// <param name="p2">Точка 2.</param>
    /// <returns>Результат проверки.</returns>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    internal static bool IsNearPoints(Point2d p1, Point2d p2)
    {
      Vector2d d = p1 - p2;
      if (Math.Abs(d.X) > 1.0 || Math.Abs(d.Y) > 1.0) return false;
      return d.X * d.X + d.Y * d.Y <= 1.0;
    }

    /// <summary>
    /// True, если точки лежат на одной прямой.
    /// </summary>
    /// <param name="p1">Точка 1.</param>
    /// <param name="p2">Точка 2.</param>
    /// <param name="p3">Точка 3.</param>
    /// <returns>Результат проверки.</returns>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    private static bool IsCollinear(Snow.PolyPoint p1, Snow.PolyPoint p2, Snow.PolyPoint p3)
    {
      if (p1.Bulge != 0 || p2.Bulge != 0)
        return false;
      // Exact zero cross product with no tolerance, so points that are only nearly collinear are
      // kept. A bulge on the incoming or outgoing edge marks it as an arc, and such points are
      // never merged.
      return (p1.Y - p2.Y) * (p2.X - p3.X) - (p1.X - p2.X) * (p2.Y - p3.Y) == 0.0;
    }

    /// <summary>
    /// Преобразует список комплексных 2d - точек  в список упакованных точек.
    /// </summary>
    /// <param name="pts">Точки.</param>
    /// <returns>Упакованные точки.</returns>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    internal static VertexRing CreateRing(IList<Point2d> pts)
    {
      if (pts == null || pts.Count < 2)
        return null;
      int n = pts.Count - 1;

      // Near-duplicate closing points and tail repeats are trimmed first, so the ring does not
      // contain a zero-length closing edge.
      while (n > 0 && IsNearPoints(pts[n], pts[0]))
        n--;
      while (n > 0 && IsNearPoints(pts[n], pts[n - 1]))
        n--;
      // At least two vertices must remain; two vertices with bulges can still form a closed arc
      // shape.
      if (n < 1)// при npts <= 2 многоугольник вырожден
        return null;

      VertexRing[] v = new VertexRing[n + 1];
      int i;
      for (i = 0; i <= n; i++)
      {
        v[i] = new VertexRing(pts[i]);
      }
      // The ring is closed before linking the rest, and each LinkTo also sets the back pointer.
      v[n].LinkTo(v[0]);
      for (i = n - 1; i >= 0; i--)
      {
        v[i].LinkTo(v[i + 1]);
      }

      VertexRing head = v[0];
      VertexRing n_line = head;
      VertexRing stop = head;

      // Main loop
      while (true)
      {
        // Check for coincidence of neighboring vertices and remove one of them.
        if (IsNear(n_line.Point, n_line.Next.Point))
        {
          // Only one node is left, linked to itself.
          if (n_line == n_line.Next)
          {
            break;
          }

          if (n_line == head)
            head = n_line.Next;

          n_line = n_line.Unlink();
          // The walk restarts its full circuit from the point of change, so a removal can expose
          // new near pairs or collinear triples, which still get checked.
          stop = n_line;
          continue;
        }

        // Two nodes remain, and a collinear test would compare a node with itself.
        if (n_line.Prev == n_line.Next)
          break;

        // If points lie on a straight line, remove the middle of them.
        if (IsCollinear(n_line.Prev.Point, n_line.Point, n_line.Next.Point))
        {
          if (n_line == head)
            head = n_line.Next;
          n_line = n_line.Unlink();
          // Steps back to the previous vertex, because removing the middle point can make it
          // collinear with its new neighbours.
          n_line = n_line.Prev;
          stop = n_line;
          continue;
        }

        n_line = n_line.Next;
        if (n_line == stop)
          break;
      }

      // if there remains but one vertex or two vertices, it means polygon has
      // completely degenerated into point or segment
      if (n_line.Prev == n_line.Next)
      {
        // Two straight edges between the same two points enclose no area.
        if (n_line.Point.Bulge == 0.0 && n_line.Next.Point.Bulge == 0.0)
          return null;
      }
      if (n_line.Prev == n_line.Next)
      {
        if (n_line.Point.Bulge == 0.0 && n_line.Next.Point.Bulge == 0.0)
          return null;

        // Two arcs with opposite bulges trace the same curve both ways and enclose no area.
        if (n_line.Point.Bulge != 0.0 && n_line.Next.Point.Bulge != 0.0 && n_line.Point.Bulge == -n_line.Next.Point.Bulge)
          return null;
      }

      VertexRing v1 = head;
      do
      {
        // Each remaining node is finalized once around the ring.
        v1.Complete();
        v1 = v1.Next;
      } while (v1 != head);

      return head;
    }

  }
}
