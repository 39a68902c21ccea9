using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

namespace Grand
{
	/// <summary>
	/// Measures text against the screen device context, so results follow screen DPI rather than
	/// any printer or bitmap surface.
	/// </summary>
	public static class GDI
	{
		/// <summary>
		/// 计算文字所占用区域
		/// </summary>
		/// <param name="text">原始文本</param>
		/// <param name="font">字体</param>
		/// <param name="width">要求最大宽度, 0表示单行</param>
		/// <param name="stringFormat">附加属性</param>
		/// <returns></returns>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static SizeF MeasureString(string text, Font font, int width = 0, StringFormat stringFormat = null)
		{
			// Width 0 or less gives a 0 by 0 area, which measures on one line; a positive width
			// fixes the wrap width and leaves height unbounded.
			return MeasureString(text, font, new SizeF(width, (width <= 0 ? 0 : float.MaxValue)), stringFormat);
		}
		/// <summary>
		/// 计算文字所占用区域
		/// </summary>
		/// <param name="text">原始文本</param>
		/// <param name="font">字体</param>
		/// <param name="area">要求最大区域</param>
		/// <param name="stringFormat">附加属性</param>
		/// <returns></returns>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static SizeF MeasureString(string text, Font font, SizeF area, StringFormat stringFormat = null)
		{
			IntPtr hDC = IntPtr.Zero;
			Graphics g = null;
			try
			{
				//取屏幕设备句柄
				hDC = API.GetDC(IntPtr.Zero);
				//把当前屏幕句柄转换成 Graphics 对象
				g = Graphics.FromHdc(hDC);
				// Changing PixelOffsetMode can shift the measured size, so callers comparing sizes
				// should measure the same way.
				g.PixelOffsetMode = PixelOffsetMode.HighQuality;
				return g.MeasureString(text, font, area, stringFormat);
			}
			finally
			{
				// Dispose the Graphics before releasing the DC it was made from; reversing the
				// order would release a handle still in use.
				if (g != null)
					g.Dispose();
				if (hDC != IntPtr.Zero)
					//释放设备句柄
					API.ReleaseDC(IntPtr.Zero, hDC);
			}
		}
	}
}
