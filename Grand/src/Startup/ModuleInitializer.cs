/*
 * Holds a static initialized flag and an Initialize entry point whose body, like both
 * constructors, is empty.
 */
using System.Runtime.CompilerServices;

namespace Grand.Startup
{
	internal class ModuleInitializer
	{
		private static bool initialized;

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void Initialize()
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public ModuleInitializer()
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		static ModuleInitializer()
		{
		}
	}
}
