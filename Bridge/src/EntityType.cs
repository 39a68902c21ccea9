/*
 * Internal categories for drawing content, numbered from 0, with 未知 as 11.
 */
namespace Bridge
{
	internal enum EntityType
	{
		线段 = 0,
		多段线 = 1,
		圆 = 2,
		圆弧 = 3,
		单行文字 = 4,
		多行文字 = 5,
		标注样式 = 6,
		钢筋表 = 7,
		桥梁钢筋 = 8,
		矩形箍筋 = 9,
		E筋识别图形 = 10,
		未知 = 11
	}
}
