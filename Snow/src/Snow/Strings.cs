using System.Drawing;

namespace Snow
{
    /// <summary>
    /// Stand-in for the lost string resources: each gives its own name as a placeholder.
    /// </summary>
    internal static class Strings
    {
        internal const string Arg0 = nameof(Arg0), Arg1 = nameof(Arg1), Arg2 = nameof(Arg2), Arg3 = nameof(Arg3),
            Arg4 = nameof(Arg4), Arg5 = nameof(Arg5), Arg6 = nameof(Arg6);
        internal const string EndPoint = nameof(EndPoint), OutPoint = nameof(OutPoint), MyArc = nameof(MyArc), MyDimAligned = nameof(MyDimAligned);
    }
}

namespace Snow.Properties
{
    /// <summary>
    /// Stand-in for the lost image resources: blank placeholders.
    /// </summary>
    internal static class Resources
    {
        internal static Image TextureImage()
        {
            return new Bitmap(64, 64);
        }
    }
}
