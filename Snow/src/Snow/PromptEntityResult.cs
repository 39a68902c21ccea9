/*
 * Holds the result of a single-entity pick: the shared status and completion signal from
 * PromptResult, plus the picked entity, the pick point in drawing coordinates and in screen
 * coordinates. The fields are internal so they can be filled within the assembly, while callers
 * read them through the properties.
 */
using System;
using System.Threading;
using System.Drawing;
using System.Windows.Forms;
using Grand;
using System.Runtime.CompilerServices;
namespace Snow
{
	public class PromptEntityResult : PromptResult
	{
		
		internal Point3d pickPoint;
		internal Point screenPickPoint;
		internal Entity pickedEntity;
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal PromptEntityResult(AutoResetEvent e) : base(e)
		{
		}
		
		public Entity Value
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return pickedEntity;
			}
		}
		public Point3d Point
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return pickPoint;
			}
		}
		/// <summary>
		/// Screen-space pick location as a System.Drawing point, separate from the drawing-space
		/// Point.
		/// </summary>
		public Point FPoint
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return screenPickPoint;
			}
		}
	}
}
