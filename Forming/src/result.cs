/*
 * Result carries a pick's status and text back to the waiting thread. Stop sets the shared
 * AutoResetEvent once and drops it, so repeated Stop calls do nothing.
 */
using System.Threading;
using Grand;
using Forming.SHX;

namespace Forming
{
	public class Result
	{
		internal AutoResetEvent Event;
		internal ResultStatus my_Status = ResultStatus.Other;
		internal string my_StringResult = "";
		internal string my_InPutText = "";

		internal Result(AutoResetEvent e)
		{
			Event = e;
		}
		internal void Stop()
		{
			if (Event != null)
			{
				Event.Set(); Event = null;
			}
		}
		public ResultStatus Status { get { return my_Status; } }
		public string StringResult { get { return my_StringResult; } }
		public string InPutText { get { return my_InPutText; } }
	}
}
