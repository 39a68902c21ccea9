/*
 * Holds the result of a point prompt: the point in drawing coordinates, the screen point, and the
 * keys reported with it. All three are set through internal fields and read through properties.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Threading;
using Grand;
using System.Runtime.CompilerServices;
namespace Snow
{
	public class PromptPointResult : PromptResult
	{
		internal Point3d pointValue;
		internal Point screenPoint;
		/// <summary>
		/// Uses the Windows Forms Keys enumeration.
		/// </summary>
		internal Keys pressedKeys;
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal PromptPointResult(AutoResetEvent e) : base(e)
		{
		}
		
		public Point3d Value
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return pointValue;
			}
		}
		public Point Point
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return screenPoint;
			}
		}
		public Keys KeyCode
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return pressedKeys;
			}
		}
	}
}
