// Stand-in for the obfuscator's string table: the hidden strings stay hidden, each call returns its number as text.
namespace eTx3cVImML9DIa6P9h
{
    internal static class etN7ru9NaY2PIZ7XEE
    {
        internal static string ejmAsiCMZ(int n) { return n.ToString(); }
    }
}
