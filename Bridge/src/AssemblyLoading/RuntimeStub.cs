/*
 * Provides an empty Initialize method; calling it performs no work.
 */
using System.Runtime.CompilerServices;

namespace Bridge.AssemblyLoading
{
	internal class RuntimeStub
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void Initialize()
		{
		}
	}
}
