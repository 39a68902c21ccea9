// Stand-in for the obfuscator's string table: the hidden strings stay hidden, each call returns its number as text.
namespace Resources
{
    internal static class StringTable
    {
        internal static string GetString(int n) { return n.ToString(); }
    }
}
