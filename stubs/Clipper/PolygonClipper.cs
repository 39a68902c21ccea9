// Stand-in: the polygon clipper Snow's Polygon and PolygonList call, handing the work on to Clipper2.
using System.Collections.Generic;
using System.Linq;
using Clipper2Lib;
using Grand;

public enum ClipType { Intersection, Union, Difference, Xor }

public enum PolyFillType { EvenOdd, NonZero }

public enum JoinType { Miter, Square, Round }

public enum EndType { ClosedPolygon, OpenButt }

/// <summary>
/// Boolean operations on subject and clip paths.
/// </summary>
public class PolygonClipper
{
    private readonly PathsD subject = new PathsD();
    private readonly PathsD clip = new PathsD();

    public PolygonClipper(int options)
    {
    }

    public void AddPaths(List<List<Point2d>> paths, bool isSubject)
    {
        foreach (var p in paths)
            DoPerfetion(p, isSubject);
    }

    /// <summary>
    /// Adds one path, to the subject (true) or the clip (false).
    /// </summary>
    public void DoPerfetion(IList<Point2d> path, bool isSubject)
    {
        (isSubject ? subject : clip).Add(ToPath(path));
    }

    public bool Execute(ClipType type, List<List<Point2d>> solution, PolyFillType subjectFill, PolyFillType clipFill)
    {
        var c = new ClipperD(6);
        c.AddSubject(subject);
        c.AddClip(clip);
        var result = new PathsD();
        bool ok = c.Execute(ToClipType(type), ToFillRule(subjectFill), result);
        solution.Clear();
        solution.AddRange(result.Select(FromPath));
        return ok;
    }

    /// <summary>
    /// Signed area, positive for counter-clockwise outlines.
    /// </summary>
    public static double Calculate2dPolygonArea(IList<Point2d> poly)
    {
        return Clipper.Area(ToPath(poly));
    }

    /// <summary>
    /// 0 outside, 1 inside, -1 on the outline.
    /// </summary>
    public static int Calculate2dPointInPolygon(Point2d pt, IList<Point2d> poly)
    {
        switch (Clipper.PointInPolygon(new PointD(pt.X, pt.Y), ToPath(poly), 6))
        {
            case PointInPolygonResult.IsInside: return 1;
            case PointInPolygonResult.IsOn: return -1;
            default: return 0;
        }
    }

    /// <summary>
    /// Drops vertices closer than distance to their neighbours or to the line through them.
    /// </summary>
    public static List<Point2d> Regulation(IList<Point2d> poly, double distance)
    {
        return FromPath(Clipper.SimplifyPath(ToPath(poly), distance, true));
    }

    /// <summary>
    /// Rebuilds a self-crossing outline as simple polygons under the fill rule.
    /// </summary>
    public static List<List<Point2d>> Correction(IList<Point2d> poly, PolyFillType fill)
    {
        return Clipper.Union(new PathsD { ToPath(poly) }, ToFillRule(fill)).Select(FromPath).ToList();
    }

    internal static PathD ToPath(IList<Point2d> poly)
    {
        var path = new PathD(poly.Count);
        foreach (var p in poly)
            path.Add(new PointD(p.X, p.Y));
        return path;
    }

    internal static List<Point2d> FromPath(PathD path)
    {
        return path.Select(p => new Point2d(p.x, p.y)).ToList();
    }

    internal static FillRule ToFillRule(PolyFillType fill)
    {
        return fill == PolyFillType.EvenOdd ? FillRule.EvenOdd : FillRule.NonZero;
    }

    private static Clipper2Lib.ClipType ToClipType(ClipType type)
    {
        switch (type)
        {
            case ClipType.Intersection: return Clipper2Lib.ClipType.Intersection;
            case ClipType.Union: return Clipper2Lib.ClipType.Union;
            case ClipType.Difference: return Clipper2Lib.ClipType.Difference;
            default: return Clipper2Lib.ClipType.Xor;
        }
    }
}

/// <summary>
/// Offsets the loaded paths by a distance.
/// </summary>
public class PolygonOffsetter
{
    private readonly double miterLimit;
    private readonly double arcTolerance;
    private readonly PathsD paths = new PathsD();
    private Clipper2Lib.JoinType joinType;
    private Clipper2Lib.EndType endType;

    public PolygonOffsetter(double miterLimit, double arcTolerance)
    {
        this.miterLimit = miterLimit;
        this.arcTolerance = arcTolerance;
    }

    public void LoadData(IList<Point2d> path, JoinType join, EndType end)
    {
        paths.Add(PolygonClipper.ToPath(path));
        joinType = join == JoinType.Miter ? Clipper2Lib.JoinType.Miter : join == JoinType.Square ? Clipper2Lib.JoinType.Square : Clipper2Lib.JoinType.Round;
        endType = end == EndType.OpenButt ? Clipper2Lib.EndType.Butt : Clipper2Lib.EndType.Polygon;
    }

    public void Offset(ref List<List<Point2d>> solution, double delta)
    {
        var result = Clipper.InflatePaths(paths, delta, joinType, endType, miterLimit, 6, arcTolerance);
        solution = result.Select(PolygonClipper.FromPath).ToList();
    }
}
