using System.Security.Cryptography;

namespace Resources
{
    /// <summary>
    /// Stand-in for the obfuscator's hidden string table: the strings are not recovered, each id
    /// gives its number as text (a placeholder) so the code runs.
    /// </summary>
    internal static class StringTable
    {
        internal static string GetString(int id)
        {
            return id.ToString();
        }

        internal static byte[] ComputeSha1(byte[] data)
        {
            using (SHA1 sha = SHA1.Create())
            {
                return sha.ComputeHash(data);
            }
        }
    }
}

namespace Snow.HZSnow
{
    /// <summary>
    /// The same hidden string table as reached from the other parts: a placeholder, the id as text.
    /// </summary>
    public static class snow
    {
        public static string CreateLyName(int id)
        {
            return Resources.StringTable.GetString(id);
        }
    }
}
