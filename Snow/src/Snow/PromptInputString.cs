/*
 * Holds the result of a text prompt. Value returns the inherited stringValue, the same field as
 * StringResult, so it is "" until the string is set.
 */
using System;
using System.Threading;
using Grand;
using System.Runtime.CompilerServices;
namespace Snow
{
	public class PromptInputString : PromptResult
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal PromptInputString(AutoResetEvent e) : base(e)
		{
		}
		
		public string Value
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return stringValue;
			}
		}
	}
}
