/*
 * Resolves assemblies by hooking AppDomain.AssemblyResolve, keeping a static table of loaded
 * assemblies.
 */
using System;
using System.Collections;
using System.Runtime.CompilerServices;

namespace Grand.Loader
{
	internal partial class AssemblyResolver
	{
		private static Hashtable loadedAssemblies = new Hashtable();

		/// <summary>
		/// Guard so repeated Attach calls register the handler only once.
		/// </summary>
		private static bool attached = false;

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void Attach()
		{
			if (!attached)
			{
				attached = true;
				AppDomain domain = AppDomain.CurrentDomain;
				domain.AssemblyResolve += new ResolveEventHandler(ResolveAssembly);
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private static string GetSimpleName(string fullName)
		{
			// Trims before cutting at the first comma, so "Foo, Culture=neutral" gives "Foo",
			// while "Foo ,x" keeps a trailing space.
			string name = fullName.Trim();
			int comma = name.IndexOf(',');
			if (comma >= 0)
			{
				name = name.Substring(0, comma);
			}
			return name;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public AssemblyResolver()
		{
		}
	}
}
