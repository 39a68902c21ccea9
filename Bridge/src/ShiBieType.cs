/*
 * Recognition modes numbered 1 to 5, with UnKnown as -1.
 */
namespace Bridge
{
	internal enum ShiBieType
	{
		整篇识别 = 1,
		自动识别 = 2,
		水平识别 = 3,
		垂直识别 = 4,
		倾斜识别 = 5,
		UnKnown = -1
	}
}
