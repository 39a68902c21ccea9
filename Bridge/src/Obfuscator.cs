// Stand-in for the obfuscator's string class: the hidden strings are not recovered; each call gives an empty string.
namespace eTx3cVImML9DIa6P9h
{
    internal static class etN7ru9NaY2PIZ7XEE
    {
        internal static string ejmAsiCMZ(int id)
        {
            return "";
        }

        /// <summary>
        /// The obfuscator's byte transform for resource names is not recovered; the bytes pass unchanged.
        /// </summary>
        internal static byte[] eOIhJZwaj(byte[] b)
        {
            return b;
        }
    }
}
