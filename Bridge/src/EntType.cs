/*
 * Entity kinds Arc, Cir, Line, Line1 and Polyline, with UnKnown as fallback.
 */
namespace Bridge
{
	public enum EntType
	{
		Arc = 0,
		Cir = 1,
		Line = 2,
		Line1 = 3,
		Polyline = 4,
		UnKnown = 5
	}
}
