namespace Snow
{
    /// <summary>
    /// Where a cut meets a triangle: at a vertex, on an edge, or inside it.
    /// </summary>
    public enum IntersectionKind
    {
        Vertex,
        Edge,
        Inner,
        Interior
    }

}
