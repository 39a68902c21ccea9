using System;
using System.Collections.Generic;
using System.Linq;
using Grand;
using EdgeChains;

namespace Boundaries
{
  /// <summary>
  /// Closed boundary built from packed points. Each vertex stores the geometry of the edge to its
  /// next vertex.
  /// </summary>
  class BoundaryPath
  {
    EdgeNode first, last;
    Bound2d bounds;

    /// <summary>
    /// Преобразует список комплексных 2d - точек  в список упакованных точек.
    /// </summary>
    /// <param name="pts">Точки.</param>
    /// <returns>Упакованные точки.</returns>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    internal static BoundaryPath BuildFromPoints(IList<Snow.PolyPoint> pts)
    {
      if (pts == null || pts.Count < 2)
        return null;
      int n = pts.Count - 1;

      // Same trimming and cleanup as CreateRing, but it works on PolyPoint input and also computes
      // edge geometry.
      while (n > 0 && IsNearPoints(pts[n], pts[0]))
        n--;
      while (n > 0 && IsNearPoints(pts[n], pts[n - 1]))
        n--;
      if (n < 1)// при npts <= 2 многоугольник вырожден
        return null;

      EdgeNode[] v = new EdgeNode[n + 1];
      int i;
      for (i = 0; i <= n; i++)
      {
        v[i] = new EdgeNode(pts[i]);
      }
      v[n].LinkTo(v[0]);
      for (i = n - 1; i >= 0; i--)
      {
        v[i].LinkTo(v[i + 1]);
      }

      EdgeNode head = v[0];
      EdgeNode n_line = head;
      EdgeNode stop = head;

      // Main loop
      while (true)
      {
        // Check for coincidence of neighboring vertices and remove one of them.
        if (IsNearPoints(n_line.Point, n_line.Next.Point))
        {
          if (n_line == n_line.Next)
          {
            break;
          }

          if (n_line == head)
            head = n_line.Next;

          n_line = n_line.Unlink();
          stop = n_line;
          continue;
        }

        if (n_line.Prev == n_line.Next)
          break;

        // If points lie on a straight line, remove the middle of them.
        if (IsCollinear(n_line.Prev.Point, n_line.Point, n_line.Next.Point))
        {
          if (n_line == head)
            head = n_line.Next;
          n_line = n_line.Unlink();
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
        if (n_line.Point.Bulge == 0.0 && n_line.Next.Point.Bulge == 0.0)
          return null;
      }
      if (n_line.Prev == n_line.Next)
      {
        if (n_line.Point.Bulge == 0.0 && n_line.Next.Point.Bulge == 0.0)
          return null;

        if (n_line.Point.Bulge != 0.0 && n_line.Next.Point.Bulge != 0.0 && n_line.Point.Bulge == -n_line.Next.Point.Bulge)
          return null;
      }

      EdgeNode v1 = head;
      do
      {
        // Runs only after cleanup, because each edge depends on the final Next neighbour.
        v1.ComputeGeometry();
        v1 = v1.Next;
      } while (v1 != head);

      BoundaryPath cpath = new BoundaryPath();
      cpath.first = head;
      // The ring is closed, so last is simply the node just before first.
      cpath.last = head.Prev;

      return cpath;
    }

    /// <summary>
    /// True, если дистанция между точками вырождена.
    /// </summary>
    /// <param name="p1">Точка 1.</param>
    /// <param name="p2">Точка 2.</param>
    /// <returns>Результат проверки.</returns>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    internal static bool IsNearPoints(Snow.PolyPoint p1, Snow.PolyPoint p2)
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
      return (p1.Y - p2.Y) * (p2.X - p3.X) - (p1.X - p2.X) * (p2.Y - p3.Y) == 0.0;
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    internal void Link(BoundaryPath other)
    {
    }
  }
}
