/*
 * Declares a byte-backed unit enumeration with members mm and cm.
 */
using System.Windows.Forms;
using Grand;
using Snow;
namespace BasePlate
{
	public enum UNTI :byte
	{
		mm,
		cm
	}

}
