// Stand-in for the obfuscator's string class: the hidden strings are not recovered; each call gives its number as text.
namespace eTx3cVImML9DIa6P9h
{
    internal class etN7ru9NaY2PIZ7XEE
    {
        internal static string ejmAsiCMZ(int id) { return id.ToString(); }
    }
}
