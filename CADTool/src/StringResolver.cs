// Stand-in for the hidden string source of the pile-cage form: the strings are not recovered; each one gives its number as text.
namespace CADTool
{
    internal static class StringResolver
    {
        internal static class Lookup
        {
            internal static string SoftInfo(int id) { return id.ToString(); }
        }
    }
}
