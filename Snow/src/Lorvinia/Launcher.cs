/*
 * Declares a public class whose only member is an empty parameterless constructor.
 */
using System.Windows.Forms;

namespace Lorvinia;

public class Launcher
{
	public Launcher()
	{
	}
}
