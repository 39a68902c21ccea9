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

        public static implicit operator Pointf(VertexF v)
        {
            return v.Point;
        }

        public override string ToString()
        {
            return Point + "," + Bulge;
        }
    }
}
