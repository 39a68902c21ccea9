/*
 * Byte-backed unit choice, MM or CM, using EnumConverter for type conversion.
 */
using System.ComponentModel;

namespace Bridge
{
	[TypeConverter(typeof(EnumConverter))]
	public enum GuiGeDanWei : byte
	{
		[EnumDescription("毫米(mm)")]
		MM = 0,
		[EnumDescription("厘米(cm)")]
		CM = 1
	}
}
