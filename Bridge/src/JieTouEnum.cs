/*
 * Byte-backed joint kinds numbered 1 to 7, each with a short description attribute; 无 is 0, so it
 * is the default value.
 */
namespace Bridge
{
	public enum JieTouEnum : byte
	{
		[EnumDescription("套")]
		套筒 = 1,
		[EnumDescription("对")]
		对焊 = 2,
		[EnumDescription("搭")]
		搭接 = 3,
		[EnumDescription("反丝")]
		反丝套筒 = 4,
		[EnumDescription("单")]
		单面焊 = 5,
		[EnumDescription("双")]
		双面焊 = 6,
		[EnumDescription("界线")]
		界线 = 7,
		[EnumDescription("未找到接头")]
		无 = 0
	}
}
