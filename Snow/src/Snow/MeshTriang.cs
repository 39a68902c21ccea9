/*
 * Groups three IMeshPoint references, P0 to P2, into one value, set in order by its constructor.
 */
using Snow;
using GlInteropWrappers;

namespace Snow
{
    public struct MeshTriang
    {
        public IMeshPoint P0;
        public IMeshPoint P1;
        public IMeshPoint P2;

        // Methods

        public MeshTriang(IMeshPoint p0, IMeshPoint p1, IMeshPoint p2)
        {
            P0 = p0;
            P1 = p1;
            P2 = p2;
        }
    }
}
