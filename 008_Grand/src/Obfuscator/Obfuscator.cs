// Stand-in for the obfuscator runtime the compiled library carried: no string is decoded and the protector hook does nothing.
namespace eTx3cVImML9DIa6P9h
{
    internal static class etN7ru9NaY2PIZ7XEE
    {
        /// <summary>
        /// The hidden string table is not part of the sources; the number stands in as text.
        /// </summary>
        internal static string ejmAsiCMZ(int id)
        {
            return id.ToString();
        }
    }
}

namespace eubSsbdK97gmqXthiQ
{
    internal static class eUc9bjVI2hakELayvm
    {
        internal static void i1VTZkczkLxDx()
        {
        }
    }
}
