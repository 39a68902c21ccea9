// Stand-in for the obfuscator's hidden string table: the strings are not decoded; each id comes back as its number in text.
namespace Peach
{
    internal static class StringTable
    {
        internal static string Get(int id)
        {
            return id.ToString();
        }
    }
}
