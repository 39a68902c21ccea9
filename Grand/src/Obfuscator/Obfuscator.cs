// Stand-in for the obfuscator runtime the compiled library carried: no string is decoded and the protector hook does nothing.
namespace Resources
{
    internal static class StringTable
    {
        /// <summary>
        /// The hidden string table is not part of the sources; the number stands in as text, after
        /// an underscore so that it also serves where an XML name is needed (ConfigFile's
        /// elements: a settings file whose root element is "_6076" opens).
        /// </summary>
        internal static string GetString(int id)
        {
            return "_" + id;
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
