/*
 * Three log categories, Trace, Warning and Error, numbered 0 to 2.
 */
namespace Bridge
{
	public enum LogFile
	{
		Trace = 0,
		Warning = 1,
		Error = 2
	}
}
