/*
 * Window-state codes numbered from 2, so acMin is 2, acMax 3 and acNorm 4.
 */
using System.Windows.Forms;

namespace Grand.CAD
{
	public enum AcWindowState : int
	{
		acMin = 2,
		acMax,
		acNorm
	}
}
