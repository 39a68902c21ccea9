// Stand-in for the lost half of the obfuscator's assembly resolver: it answers only from the assemblies already recorded.
using System;
using System.Reflection;

namespace Grand.Loader
{
	internal partial class AssemblyResolver
	{
		private static Assembly ResolveAssembly(object sender, ResolveEventArgs args)
		{
			return loadedAssemblies[GetSimpleName(args.Name)] as Assembly;
		}
	}
}
