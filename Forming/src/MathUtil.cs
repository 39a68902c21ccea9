/*
 * Static helpers convert angles between radians and degrees, wrap angles into the range 0 to 2π,
 * swap two values and draw a string onto a bitmap. The only shared state is the readonly
 * constants.
 */
using System;

namespace Forming
{
	public static class MathUtil
	{
		public static readonly float PI2=(float)(Math.PI*2);
		public static readonly float PI90=(float)Math.PI/2;
		public static readonly float PI270 = (float)(Math.PI * 3 / 2);
		public static readonly float ZERO = 0.00000000000001f;

		[System.Runtime.InteropServices.DllImport("Imm32.dll")]
		internal static extern IntPtr ImmGetContext(IntPtr hWnd);

		[System.Runtime.InteropServices.DllImport("Imm32.dll")]
		internal static extern IntPtr ImmAssociateContext(IntPtr hWnd, IntPtr hIMC);

		//弧度转度
		public static float TODU(float angle)
		{
			return angle * (float)(180 / Math.PI);
		}

		//度换弧度
		public static float TOHU(float angle)
		{
			return angle * (float)(Math.PI / 180);
		}

		public static double NormalizeAngle(double angle)
		{
			while (angle < 0.0)
			{
				angle += PI2;
			}
			// A negative input is stepped up by PI2 and a large one stepped down, so the loop
			// count grows with the angle's size. An input of exactly PI2 is kept.
			while (angle > PI2)
			{
				angle -= PI2;
			}
			return angle;
		}

		public static double NormalizeAngleTwoPi(double angle)
		{
			if (double.IsNaN(angle))
				return 0.0;

			// Works in one step: for -7, Floor(-7 / 6.283) is -2, so 12.566 is added, giving
			// 5.566. NaN returns 0.
			if (angle < 0.0)
				angle -= PI2 * Math.Floor(angle / PI2);
			else if (angle > PI2)
				angle -= PI2 * Math.Floor(angle / PI2);

			return angle;
		}

		public static void Swap<T>(ref T a, ref T b)
		{
			T temp = a;
			a = b;
			b = temp;
		}

		//返回文字的位图
		internal static System.Drawing.Bitmap GetBitmap(string txt)
		{
			System.Drawing.Font fnt = new System.Drawing.Font("宋体", 10f);
			System.Drawing.SizeF sf = System.Windows.Forms.TextRenderer.MeasureText(txt, fnt);
			// The extra 4 pixels of height leave room for the text, which is drawn 3 pixels down.
			System.Drawing.Bitmap bmp = new System.Drawing.Bitmap((int)sf.Width, (int)sf.Height + 4);
			System.Drawing.Graphics graph = System.Drawing.Graphics.FromImage(bmp);

			System.Drawing.SolidBrush sldBrsh = new System.Drawing.SolidBrush(System.Drawing.Color.FromArgb(199, 199, 220));

			graph.FillRectangle(sldBrsh, 0, 0, bmp.Width, bmp.Height);
			graph.DrawString(txt, fnt, new System.Drawing.SolidBrush(System.Drawing.Color.Blue), 2, 3);
			graph.Dispose();
			fnt.Dispose();
			sldBrsh.Dispose();

			// The caller owns the returned bitmap and must dispose it.
			return bmp ?? null;
		}
	}
}
