// Stand-in for the obfuscator's string class: the hidden strings are not recovered; each call gives its number as text.
namespace Resources
{
    internal static class StringTable
    {
        internal static string GetString(int id)
        {
            return id.ToString();
        }
    }
}
