using System;
using System.Collections.Generic;
using Grand;
using System.Drawing;

namespace Snow
{
  /// <summary>
  /// Ear-clipping triangulation over a circular doubly linked list of vertices; the input list
  /// itself is never modified.
  /// </summary>
  public static class MeshSub
  {
    /// <summary>
    /// Разбивает многоугольник, заданный точками, на треугольники.
    /// </summary>
    /// <param name="points">Вершины многоугольника.</param>
    /// <returns>Список треугольников или null.</returns>
    public static List<MeshTriang> Subdivision(IList<IMeshPoint> points)
    {
      // Null here means fewer than three distinct vertices remain after trailing duplicates are
      // trimmed.
      RingNode valEdge = CreateValEdge(points);
      if (valEdge == null)
        return null;

      List<MeshTriang> tlist = new List<MeshTriang>();
      // Passing true makes the first split start from the lowest vertex by Z, then Y, then X.
      SplitValEdge(valEdge, tlist, true);
      // An empty result is reported as null, the same as degenerate input.
      if (tlist.Count == 0)
        return null;
      return tlist;
    }

    /// <summary>
    /// Вершина кольцевого двухсвязного списка многоугольника.
    /// </summary>
    class RingNode
    {
      /// <summary>
      /// Предыдущая вершина.
      /// </summary>
      public RingNode Prev;

      /// <summary>
      /// Следующая вершина.
      /// </summary>
      public RingNode Next;

      /// <summary>
      /// Точка.
      /// </summary>
      public IMeshPoint Point;

      /// <summary>
      /// Номер вершины.
      /// </summary>
      public int Index;

      /// <summary>
      /// Slack for the barycentric test, so points on a triangle edge count as inside.
      /// </summary>
      static double tol = 1e-10;
      /// <summary>
      /// Инициализация точки, предыдущей и следующей вершин.
      /// </summary>
      /// <param name="numcell">Номер вершины.</param>
      /// <param name="pt">Точка.</param>
      /// <param name="preverge">Предыдущая вершина.</param>
      /// <param name="nextverge">Следующая вершина.</param>
      public void Setup(int numcell, IMeshPoint pt, RingNode preverge, RingNode nextverge)
      {
        Point = pt;
        Prev = preverge;
        Next = nextverge;
        Index = numcell;
      }

      /// <summary>
      /// Возвращам координату X(точки).
      /// </summary>
      public double PointX { get { return Point.GetPoint().X; } }

      /// <summary>
      /// Возвращам координату Y(точки).
      /// </summary>
      public double PointY { get { return Point.GetPoint().Y; } }

      /// <summary>
      /// Возвращам координату Z(точки).
      /// </summary>
      public double PointZ { get { return Point.GetPoint().Z; } }

      /// <summary>
      /// Возвращам наименьший элемент.
      /// </summary>
      /// <returns>Вершина с наименьшими координатами Z, затем Y, затем X.</returns>
      public RingNode NodeMin()
      {
        RingNode min = this;
        // Walks the ring once, stopping when it returns to this node; the ring must be closed or
        // the loop never ends.
        for (RingNode edge = Next; edge.Equals(this) == false; edge = edge.Next)
        {
          min = TwoEdge(min, edge);
        }

        return min;
      }

      /// <summary>
      /// Возвращает меньшую из двух вершин.
      /// </summary>
      /// <param name="edge1">Вершина 1.</param>
      /// <param name="edge2">Вершина 2.</param>
      /// <returns>Меньшая вершина.</returns>
      RingNode TwoEdge(RingNode edge1, RingNode edge2)
      {
        // Ties on Z fall through to Y, then to X; on a full tie the first argument wins, so the
        // earliest node seen is kept.
        if (edge1.PointZ < edge2.PointZ)
          return edge1;
        else if (edge2.PointZ < edge1.PointZ)
          return edge2;
        else if (edge1.PointY < edge2.PointY)
          return edge1;
        else if (edge2.PointY < edge1.PointY)
          return edge2;
        else if (edge1.PointX <= edge2.PointX)
          return edge1;
        return edge2;
      }

      /// <summary>
      /// Проверяет, что в списке осталось три вершины.
      /// </summary>
      /// <returns>True, если вершины образуют треугольник.</returns>
      public bool IsTriangle()
      {
        // With exactly three nodes, Next.Next comes back round to Prev.
        return Prev.Equals(Next.Next);
      }
      /// <summary>
      /// Возвращает ближайшую вершину, лежащую внутри треугольника с соседними вершинами.
      /// </summary>
      /// <returns>Вершина или null.</returns>
      public RingNode FindClosestInside()
      {
        RingNode near = null;
        // Only non-adjacent vertices are tested, from Next.Next up to but not including Prev,
        // because the neighbours are corners of the triangle itself.
        for (RingNode edge = Next.Next; edge.Equals(Prev) == false; edge = edge.Next)
        {
          if (IsDiagonalSelfPoly(edge))
          {
            if (near == null)
              near = edge;
            else
            {
              // Among vertices inside the triangle, the one farthest from the line through the
              // neighbours is kept; on equal depth the earlier one stays.
              if (LineDepth(edge) > LineDepth(near))
                near = edge;
            }
          }
        }
        return near;
      }

      bool IsDiagonalSelfPoly(RingNode diag)
      {
        return QuadrangleOneTriang(Point.GetPoint(), Next.Point.GetPoint(), Prev.Point.GetPoint(), diag.Point.GetPoint());
      }

      /// <summary>
      /// Distance of diag from the line through Prev and Next, squared and scaled by that line's
      /// squared length; larger means farther from the line.
      /// </summary>
      double LineDepth(RingNode diag)
      {
        Vector3d line = Next.Point.GetPoint() - Prev.Point.GetPoint();
        return ((diag.Point.GetPoint() - Prev.Point.GetPoint()) % line).LengthSqrd();
      }


      /// <summary>
      /// Barycentric inside test of p against triangle a, b, c. For a=(0,0), b=(1,0), c=(0,1),
      /// p=(0.25,0.25) it gives u=0.25 and v=0.25, so u+v=0.5 and p is inside.
      /// </summary>
      bool QuadrangleOneTriang(Point3d a, Point3d b, Point3d c, Point3d p)
      {
        Vector3d v2 = c - a;
        Vector3d v1 = b - a;
        Vector3d v0 = p - a;

        double dot00 = (v2 * v2);
        double dot01 = (v2 * v1);
        double dot02 = (v2 * v0);
        double dot11 = (v1 * v1);
        double dot12 = (v1 * v0);
        // A degenerate triangle with collinear corners makes the denominator zero, which gives an
        // infinite or NaN value here.
        double invDenom = 1.0 / (dot00 * dot11 - dot01 * dot01);
        double u = (dot11 * dot02 - dot01 * dot12) * invDenom;
        if (u < -tol || u > 1 + tol)
          return false;
        double v = (dot00 * dot12 - dot01 * dot02) * invDenom;
        if (v < -tol || v > 1 + tol)
          return false;
        return u + v <= 1 + tol;
      }
      /// <summary>
      /// Исключает вершину из списка.
      /// </summary>
      /// <returns>Следующую вершину.</returns>
      public RingNode Unlink()
      {
        // Only the neighbours are relinked; this node keeps its own Prev and Next.
        Prev.Next = Next;
        Next.Prev = Prev;
        return Next;
      }

    }

    /// <summary>
    /// Строит кольцевой список вершин по точкам.
    /// </summary>
    /// <param name="pts">Точки.</param>
    /// <returns>Первая вершина или null.</returns>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    static RingNode CreateValEdge(IList<IMeshPoint> pts)
    {
      if (pts == null || pts.Count < 3)
        return null;
      int iend = pts.Count - 1;

      // First drops trailing copies of the first point that close the outline, then consecutive
      // repeats at the tail. The == test compares references unless IMeshPoint overloads it.
      while (iend > 0 && pts[iend] == pts[0])
        iend--;
      while (iend > 0 && pts[iend] == pts[iend - 1])
        iend--;
      // iend is the last index kept, so fewer than three vertices are rejected.
      if (iend < 2)// при npts <= 2 многоугольник вырожден
        return null;

      List<RingNode> nodes = new List<RingNode>(iend + 1);
      for (int i = 0; i <= iend; i++)
      {
        nodes.Add(new RingNode());
      }

      // The first and last nodes are set up apart from the loop so that the ring wraps round: node
      // 0 links back to node iend.
      nodes[0].Setup(0, pts[0], nodes[iend], nodes[1]);

      int ix = iend;
      nodes[ix].Setup(ix, pts[ix], nodes[ix - 1], nodes[0]);

      for (ix = iend - 1; ix >= 1; ix--)
      {
        nodes[ix].Setup(ix, pts[ix], nodes[ix - 1], nodes[ix + 1]);
      }

      return nodes[0];
    }

    /// <summary>
    /// Разбивает многоугольник на треугольники.
    /// </summary>
    /// <param name="valedge">Вершина многоугольника.</param>
    /// <param name="ts">Список треугольников.</param>
    /// <param name="loop">Признак, что начинать нужно с наименьшей вершины.</param>
    private static void SplitValEdge(RingNode valedge, List<MeshTriang> ts, bool loop)
    {
      if (valedge.IsTriangle())
      {
        ts.Add(new MeshTriang(valedge.Prev.Point, valedge.Point, valedge.Next.Point));
        return;
      }

      // Split halves pass false, so they start at the diagonal's endpoint instead of searching
      // again for the minimum.
      RingNode mindy = loop ? valedge.NodeMin() : valedge;
      RingNode diagonal = mindy.FindClosestInside();
      // No vertex lies inside, so the triangle at mindy is an ear. It is clipped, and the rest is
      // triangulated again from the lowest vertex.
      if (diagonal == null)
      {
        ts.Add(new MeshTriang(mindy.Prev.Point, mindy.Point, mindy.Next.Point));
        SplitValEdge(mindy.Unlink(), ts, true);
        return;
      }
      // A vertex lies inside the candidate ear, so the polygon is cut along the diagonal from
      // mindy to that vertex.
      SplitDiagonal(ts, mindy, diagonal);
    }

    /// <summary>
    /// Разрезает многоугольник диагональю на две части.
    /// </summary>
    /// <param name="ts">Список треугольников.</param>
    /// <param name="dy">Основая вершина.</param>
    /// <param name="dg">Второй конец диагонали.</param>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    private static void SplitDiagonal(List<MeshTriang> ts, RingNode dy, RingNode dg)
    {
      // The original links are saved, because the first half temporarily rewires the ring and the
      // second half needs them back.
      RingNode oldclosingdy = dy.Next;
      RingNode oldclosingdg = dg.Prev;

      dy.Next = dg;
      dg.Prev = dy;
      // First half: dy goes straight to dg, which shuts out the vertices between them.
      // Triangulating it unlinks nodes from this temporary ring.
      SplitValEdge(dy, ts, false);

      // Restoring dy.Next and dg.Prev before closing the other side lets the second half run dy,
      // dy's old next, and on to dg.
      dy.Next = oldclosingdy;
      dg.Prev = oldclosingdg;

      dy.Prev = dg;
      dg.Next = dy;
      SplitValEdge(dy, ts, false);
    }

  }
}
