// Stand-in for the obfuscator's string class: the hidden strings are not recovered; each call gives an empty string.
namespace Resources
{
    internal static class StringTable
    {
        internal static string GetString(int id)
        {
            return "";
        }

        /// <summary>
        /// The obfuscator's byte transform for resource names is not recovered; the bytes pass unchanged.
        /// </summary>
        internal static byte[] TransformResourceNameBytes(byte[] b)
        {
            return b;
        }
    }
}
