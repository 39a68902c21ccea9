/*
 * Re-draws text through the Geometry base, dropping only the string whose 1-based running count
 * equals skipAtCount.
 */
using System.Reflection.Emit;
using System.Runtime.CompilerServices;
using Snow;
using Grand;
namespace TextFiltering
{
	class RepeatTextFilter : Geometry
	{
		internal int skipAtCount;
		/// <summary>
		/// Shared by both text calls; with skipAtCount 3, strings 1 and 2 are drawn, 3 is dropped
		/// and 4 onward are drawn, and 0 skips nothing.
		/// </summary>
		internal int stringCount;
		/// <summary>
		/// Only g's Context and DimS are passed on; g itself is not kept.
		/// </summary>
		internal RepeatTextFilter(Geometry g, int skipAtCount) : base(g.Context, g.DimS)
		{
			this.skipAtCount = skipAtCount;
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void DrawString(string text, Point3d position, double height, double angle, double spacing, int alignment)
		{
			stringCount++;
			if (skipAtCount != stringCount)
			{
				base.DrawString(text, position, height, angle, spacing, alignment);
			}
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void DrawMString(string text, Point3d position, double height, double angle, double spacing, int alignment)
		{
			stringCount++;
			if (skipAtCount != stringCount)
			{
				base.DrawMString(text, position, height, angle, spacing, alignment);
			}
		}
	}
}
