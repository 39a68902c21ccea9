/*
 * Holds the result of a multi-entity selection: the selected entities, a flag read through
 * isAlone, and the selection's bounding area. These sit alongside the status and keyword text
 * inherited from PromptResult.
 */
using System;
using System.Threading;
using Grand;
using System.Runtime.CompilerServices;
namespace Snow
{
	public class PromptEntitySResult : PromptResult
	{
        
		internal bool aloneFlag;
		internal Entity[] entities;
		internal Bound2d selectionBound;
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal PromptEntitySResult(AutoResetEvent e) : base(e)
		{
			// Until a selection sets it, the bound is infinite. ExtendEntities passes this bound
			// on to the targets it extends.
			selectionBound = Bound2d.Infinity;
		}
		
		public Entity[] Value
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return entities;
			}
		}
		public bool isAlone
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return aloneFlag;
			}
		}
		public Bound2d Bound
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return selectionBound;
			}
		}
	}
}
