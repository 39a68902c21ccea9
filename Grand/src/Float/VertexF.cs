using System;

namespace Grand
{
    /// <summary>
    /// Polyline vertex: a point and the bulge (tan of a quarter of the included angle) of the
    /// segment that starts at it.
    /// </summary>
    [Serializable]
    public struct VertexF
    {
        public Pointf Point;
        public float Bulge;

        public VertexF(Pointf pt, float bulge)
        {
            Point = pt;
            Bulge = bulge;
        }

        /// <summary>The vertex moved by v; the bulge is kept.</summary>
        public static VertexF operator +(VertexF p, Vectorf v)
        {
            return new VertexF(p.Point + v, p.Bulge);
        }
    }
}
