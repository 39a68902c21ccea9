/*
 * Base class for all prompt results. It holds the status, which starts as None, and a string,
 * which starts empty and carries keyword or typed text. It also holds an event that Complete
 * signals so a waiting thread can carry on.
 */
using System;
using System.Windows.Forms;
using System.Threading;
using Grand;
using System.Runtime.CompilerServices;
namespace Snow
{
	public class PromptResult
	{
		internal PromptStatus status;
		internal string stringValue;
		internal AutoResetEvent completionEvent;
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal PromptResult(AutoResetEvent e)
		{
			completionEvent = e;
			status = PromptStatus.None;
			stringValue = "";
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal void Complete()
		{
			// The event is dropped after Set, so later calls to Complete signal nothing again.
			if (completionEvent != null)
			{
				completionEvent.Set();
				completionEvent = null;
			}
		}
        
		public PromptStatus Status
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return status;
			}
		}
		public string StringResult
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return stringValue;
			}
		}
	}
}
