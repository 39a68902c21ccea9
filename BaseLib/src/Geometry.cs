/*
 * Models the hooked end of a bar: SteelEnd is the abstract base, and SteelEnd_1 is the one
 * concrete form shown, a single leg at an angle with an optional second length and bend type. An
 * end moves through the program in five ways. Binary storage goes through WriteFiele and InFiele,
 * and Copy is a round trip through them. Text goes through GetString and NewEnd. Typed edits go
 * through ReceiveInput. Drawing goes through GetLine and DrawWg. Schedule strings go through
 * LiaoBiao, GetLens and ToLaoString, and cut lengths come from Length minus the GetKoujian bend
 * deduction.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Grand;
using System.Windows.Forms;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using BaseUnit;
using Snow;

namespace BaseLib
{
	public abstract class SteelEnd
	{
		/// <summary>
		/// Static and shared by every end; when true, SteelEnd_1.Length returns the raw Len1 with
		/// no bend deduction.
		/// </summary>
		public static bool NoYanShen = false;

		public static bool isShowEnd = true;

		/// <summary>
		/// Selects the side the hook bends to: GetLine and DrawWg reverse nn when it is set, and
		/// GetNumber picks the second number of each pair.
		/// </summary>
		public bool isUP = false;

		public abstract void GetLine(Point2d pt, Vector2d n, Vector2d nn, List<Snow.PolyPoint> ps, bool isL, int lw);

		public abstract void DrawWg(Snow.Geometry g, Point2d pt, Vector2d n, Vector2d nn, bool isL, int lw, object obj = null);

		public abstract SteelEnd ReceiveInput(string txt, int f);

		[MethodImpl(MethodImplOptions.NoInlining)]
		public virtual int GetAngle()
		{
			return 0;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public virtual int GetHeight()
		{
			return 0;
		}

		public virtual int this[int i]
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return 0; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { }
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public string GetLens(bool isR)
		{
			// Entry 0 of LiaoBiao is the hook number and is skipped. For example, with ls = {n,
			// "a", "b"}, a right end gives "a;b" and a left end gives "b;a".
			string[] ls = LiaoBiao();
			StringBuilder sb = new StringBuilder();
			if (isR)
			{
				for (int i = 1; i < ls.Length; i++)
				{
					sb.Append(ls[i]);
					if (i < ls.Length - 1)
					{
						sb.Append(';');
					}
				}
			}
			else
			{
				for (int i = ls.Length - 1; i > 0; i--)
				{
					sb.Append(ls[i]);
					if (i > 1)
					{
						sb.Append(';');
					}
				}
			}
			return sb.ToString();
		}

		public abstract int GetNumber();

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void DrawEnd(Point2d pt,Vector2d n,Vector2d nn, List<Snow.PolyPoint> ps,bool isL)
		{
			if (!isL)
			{
				n = n.R();
			}
			nn = nn.R();
			// Adds a single point 100 along n and 50 against nn from pt; n is reversed for right
			// ends first.
			ps.Add(new Snow.PolyPoint(pt + n * 100 + nn * 50));
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public virtual void WriteFiele(Snow.SnowFile f)
		{
			// Written after the subclass type byte, so ReadFiele must read these two values in the
			// same order.
			f.WriteInt16(0);
			f.WriteBool(isUP);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public virtual void ReadFiele(Snow.SnowFile f)
		{
			f.ReadInt16();
			isUP = f.ReadBool();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static SteelEnd InFiele(Snow.SnowFile f)
		{
			// The type byte is written first by each subclass WriteFiele; an unknown byte returns
			// null with only that byte consumed.
			int ty = f.ReadByte();
			switch (ty)
			{
				case 10:
					return new SteelEnd_10(f);
				case 1:
					return new SteelEnd_1(f);
				case 2:
					return new SteelEnd_2(f);
				case 3:
					return new SteelEnd_3(f);
				case 4:
					return new SteelEnd_4(f);
				case 5:
					return new SteelEnd_5(f);
				case 6:
					return new SteelEnd_6(f);
				case 7:
					return new SteelEnd_7(f);
				case 8:
					return new SteelEnd_8(f);
				case 9:
					return new SteelEnd_9(f);
				default:
					return null;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public virtual int Length(int zj)
		{
			return 0;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public virtual void Length(int zj, ref int L1, ref int L2)
		{
			 
		}

		/// <summary>
		/// 截取每一项的值
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public virtual string GetValue(int i)
		{
			return "";
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public virtual string GetString()
		{
			return "";
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static SteelEnd Copy(SteelEnd e)
		{
			if (e == null)
			{
				return null;
			}
			Snow.SnowFile f = new Snow.SnowFile();
			e.WriteFiele(f);
			// The position must be reset to the start, or InFiele would read past the data just
			// written.
			f.Position = 0;
			SteelEnd se = InFiele(f);
			f.Close();
			return se;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void FormatA(ref string txt,ref int A,ref int B,bool hai=false)
		{
			// Group 2 is the sign, group 4 the first number, and group 11 a second number after %
			// or ~. For example, "200~50" gives A=200 and B=50, and "-300" gives A=-300. With hai
			// set and a nonzero result, the first match is cut from txt, so a later call finds the
			// next number.
			string JP_LEN = @"(\s*(\+|-)?(((\d+)|(\d+\.\d*)|(\d*\.\d+))(mm)?)+(?:[%~]+(\s+)?(((\d+)|(\d+\.\d*)|(\d*\.\d+))(mm)?)+)?\s*)";
			if (Regex.IsMatch(txt, JP_LEN))
			{
				Match m = Regex.Match(txt, JP_LEN);
				int.TryParse(m.Groups[2].Value + m.Groups[4].Value, out A);
				int.TryParse(m.Groups[11].Value, out B);
				if (hai && (A != 0 || B != 0))
				{
					txt = new Regex(JP_LEN).Replace(txt, "", 1);
				}
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static string FormatB(string txt)
		{
			int a, b;
			a = b = 0;
			FormatA(ref txt, ref a, ref b);
			// A zero first number gives "", even when B is set; for example, "200~50" gives
			// "200+50".
			if (a == 0)
			{
				return "";
			}
			if (b == 0)
			{
				return a.ToString();
			}
			return a + "+" + b;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static SteelEnd NewEnd(string txt)
		{
			if (string.IsNullOrWhiteSpace(txt))
			{
				return null;
			}
			// The tag before the first ',' is the type number, written "N" (GetString of _2/_3/_4)
			// or "SteelEnd_N" (_1); _5.._10 are named by their GetString text.
			string tag = txt.Split(',')[0].Trim();
			if (tag.StartsWith("SteelEnd_"))
			{
				tag = tag.Substring(9);
			}
			switch (tag)
			{
				case "1": return new SteelEnd_1(txt);
				case "2": return new SteelEnd_2(txt);
				case "3": return new SteelEnd_3(txt);
				case "4": return new SteelEnd_4(txt);
				case "5": return new SteelEnd_5(txt);
				case "6": return new SteelEnd_6(txt);
				case "7": return new SteelEnd_7(txt);
				case "8": return new SteelEnd_8(txt);
				case "9": return new SteelEnd_9(txt);
				case "10": return new SteelEnd_10(txt);
			}
			// Fallback: the tag is compared with the first GetString field of a blank instance of
			// each class, and that class's string constructor is invoked; no match returns null.
			foreach (SteelEnd e in new SteelEnd[] { new SteelEnd_5(), new SteelEnd_6(), new SteelEnd_7(), new SteelEnd_8(), new SteelEnd_9(), new SteelEnd_10() })
			{
				if (e.GetString().Split(',')[0] == tag)
				{
					return (SteelEnd)Activator.CreateInstance(e.GetType(), txt);
				}
			}
			return null;
		}

		internal abstract string[] LiaoBiao();

		internal abstract bool Identical(SteelEnd e);

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static bool Identical(SteelEnd e1,SteelEnd e2)
		{
			// Two nulls count as identical and one null as different; otherwise the instance
			// comparison decides.
			if (e1 == null && e2 == null)
			{
				return true;
			}
			if (e1 == null || e2 == null)
			{
				return false;
			}
			return e1.Identical(e2);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static int GetKoujian(int angle,int zj)
		{
			// Deduction as a multiple of zj chosen by bend angle, truncated toward zero. For
			// example, angle 90 with zj 20 gives 40, angle 30 gives 7, and angles under 25 give 0.
			double q = zj;
			if (angle < 25)
			{
				q = 0;
			}
			else if (angle < 40)
			{
				q *= 0.35;
			}
			else if (angle < 55)
			{
				q *= 0.5;
			}
			else if (angle < 80)
			{
				q *= 0.85;
			}
			else if (angle < 120)
			{
				q *= 2;
			}
			else if (angle < 160)
			{
				q *= 2.83;
			}
			else
			{
				q *= 4;
			}
			return (int)q;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static string ToLaoString(SteelEnd lg, SteelEnd rg,ref string name)
		{
			string str = "";
			name = "";

			// Each hook number is padded to two digits, and a missing end adds ",". Left lengths
			// are listed in reverse, each followed by "、", then "+", then right lengths, each
			// preceded by "、". For example, left {"1","200"} with no right end gives name "01,"
			// and "200、+".
			if (lg != null)
			{
				string[] ls = lg.LiaoBiao();
				if (ls[0].Length == 1)
				{
					ls[0] = "0" + ls[0];
				}
				name += ls[0];
				for (int i = ls.Length - 1; i > 0; i--)
				{
					str += ls[i] + "、";
				}
			}
			else
			{
				name += ",";
			}

			str += "+";

			if (rg != null)
			{
				string[] ls = rg.LiaoBiao();
				if (ls[0].Length == 1)
				{
					ls[0] = "0" + ls[0];
				}
				name += ls[0];
				for (int i = 1; i < ls.Length; i++)
				{
					str += "、" + ls[i];
				}
			}
			else
			{
				name += ",";
			}
			return str;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		static SteelEnd()
		{
		}

	}

	/// <summary>
	/// mLen2 packs Len2 into its low 13 bits and EndType into its top 3 bits, so one ushort is
	/// stored and compared for both.
	/// </summary>
	public class SteelEnd_1 : SteelEnd
	{

		short Len1 = 200;

		ushort mLen2;

		byte angle = 90;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public SteelEnd_1(int wg, int a = 90,bool isup = false, int endtype = 0)
		{
			// wg packs Len1 in its low 16 bits and Len2 in its high 16. For example, (50<<16)|200
			// gives Len1 200 and Len2 50. An angle outside 10..135 is ignored by Angle, leaving
			// 90.
			wg = Math.Abs(wg);
			Len1 = (short)(wg & 0xffff);
			Len2 = (ushort)(wg >> 16);
			if (Len1 == Len2)
			{
				Len2 = 0;
			}
			Angle = a;
			isUP = isup;
			EndType = endtype;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public SteelEnd_1(Snow.SnowFile f)
		{
			ReadFiele(f);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public SteelEnd_1()
		{

		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public SteelEnd_1(string v)
		{
			// Field layout follows GetString: tag, isUP, angle, Len1, Len2, then an optional
			// EndType. The angle goes straight to the field, so the Angle range check does not
			// apply.
			string[] ss = v.Split(',');

			isUP = Text.Val(ss[1]) > 0;
			angle = (byte)Text.Val(ss[2]);
			Len1 = (short)Text.Val(ss[3]);
			Len2 = (ushort)Text.Val(ss[4]);
			if (ss.Length > 5)
			{
				EndType = (ushort)Text.Val(ss[5]);
			}
		}

		/// <summary>
		/// 第二段长度
		/// </summary>
		public int Len2
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return (mLen2 & 0x1FFF); }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				if (value < 0)
				{
					value = -value;
				}
				if (value > 8191)
				{
					value = 8191;
				}
				// The top three bits, which hold EndType, are kept; the value is made positive and
				// clamped, so 9000 stores 8191.
				mLen2 = (ushort)((mLen2 & 0xE000) | value);
			}
		}

		/// <summary>
		/// 弯钩类型
		/// </summary>
		public int EndType
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return mLen2 >> 13; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				if (value < 0)
				{
					value = -value;
				}
				if (value > 3)
				{
					value = 0;
				}
				// A negative value is made positive, so -2 stores 2; a value above 3 becomes 0.
				mLen2 = (ushort)((mLen2 & 0x1FFF) | (value << 13));
			}
		}

		public override int this[int i]
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				// Index 0 is the angle, 1 is Len1 and 2 is Len2; any other index reads 0. The
				// setter for index 0 skips the Angle range check.
				switch (i)
				{
					case 0:
						return angle;
					case 1:
						return Len1;
					case 2:
						return Len2;
				}
				return 0;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				switch (i)
				{
					case 0:
						angle = (byte)value;
						break;
					case 1:
						Len1 = (short)value;
						break;
					case 2:
						Len2 = (short)value;
						break;
				}
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal override bool Identical(SteelEnd e)
		{
			if (!(e is SteelEnd_1))
			{
				return false;
			}
			SteelEnd_1 e1 = (SteelEnd_1)e;
			// Comparing mLen2 requires both Len2 and EndType to match.
			return isUP == e1.isUP && Len1 == e1.Len1 && mLen2 == e1.mLen2 && angle == e1.angle;
		}

		/// <summary>
		/// 第一段钢筋角度
		/// </summary>
		public int Angle
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return angle; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{

				value = Math.Abs(value);
				if (value > 135 || value < 10)
				{
					return;
				}
				angle = (byte)value;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override int GetAngle()
		{
			return Angle;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override int GetHeight()
		{
			
			// With a second length there is no single rise. Otherwise it is sin(Angle)·Len1
			// truncated, so 90° with Len1 200 gives 200.
			if (Len2 > 0)
			{
				return 0;
			}

			int h = (int)(Math.Sin(Angle / 180.0 * Math.PI) * Len1);

			return h;
		}

		/// <summary>
		/// 截取每一项的值
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override string GetValue(int i)
		{
			switch (i)
			{
				case 0:
					return angle.ToString();
				case 1:
					return Len1.ToString() + (Len2 > 0 ? "+" + Len2 : "");
			}
			return "";
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override int GetNumber()
		{
			// Only a 90° leg distinguishes the bend types; every other angle gives 3 or 4. In each
			// pair, the first number is for a hook that is not up.
			if (Angle == 90)
			{
				if (EndType == 1)//半圆形
				{
					if (!isUP)
					{
						return 36;
					}
					return 37;
				}
				else if (EndType == 2)//U型
				{
					if (!isUP)
					{
						return 23;
					}
					return 24;
				}
				else if (EndType == 3)//鸭掌钩
				{
					if (!isUP)
					{
						return 34;
					}
					return 35;
				}
				else
				{
					if (!isUP)
					{
						return 1;
					}
					return 2;	
				}
			}
			else
			{
				if (!isUP)
				{
					return 3;
				}
				return 4;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal override string[] LiaoBiao()
		{
			string[] s = new string[2];
			s[0] = GetNumber().ToString();
			s[1] = Len1.ToString();
			if (Len2 > 0)
			{
				s[1] = s[1] + "+" + Len2;
			}

			return s;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void GetLine(Point2d pt, Vector2d n, Vector2d nn, List<Snow.PolyPoint> ps, bool isL, int lw)
		{
			if (isUP)
			{
				nn = nn.R();
			}

			if (isL)
			{
				n = n.R();
			}

			// The constant is π/180, converting degrees to radians; p1 is the far end of the leg,
			// at Angle from n toward nn.
			double a = Angle * 0.017453292519943295;
			Point2d p1 = pt + n * (Math.Cos(a) * Len1) + nn * (Math.Sin(a) * Len1);
			lw = Math.Max(lw, 40);

			// The bulge sign follows the reading direction of n and is flipped unless isUP, so the
			// bend curls to the same side as the leg.
			int dir = Snow.Geometry.Reading(n);
			if (!isUP)
			{
				dir = -dir;
			}

			if (EndType == 1)
			{
				Point2d p2 = p1 - n * lw;

				p2 += n.Rotate(Math.PI * 0.75 * dir) * lw;

				Point2d p3 = p2 + n.Rotate(-Math.PI * 0.75 * dir) * 50;

				// Left ends are listed from tip to bar and right ends from bar to tip, so the
				// points join the bar's polyline in running order.
				if (isL)
				{
					ps.Add(new PolyPoint(p3));
					ps.Add(new PolyPoint(p2, -0.6681786379192989 * dir));
					ps.Add(new PolyPoint(p1));
				}
				else
				{
					ps.Add(new PolyPoint(p1, 0.6681786379192989 * dir));
					ps.Add(new PolyPoint(p2));
					ps.Add(new PolyPoint(p3));
				}

			}
			else if (EndType == 2)
			{
				Point2d p2 = p1 - n * lw;

				p2 += n.Rotate(Math.PI * dir) * lw;

				Point2d p3 = p2 - nn * 50;

				if (isL)
				{
					ps.Add(new PolyPoint(p3));
					ps.Add(new PolyPoint(p2, -dir));
					ps.Add(new PolyPoint(p1));
				}
				else
				{
					ps.Add(new PolyPoint(p1, dir));
					ps.Add(new PolyPoint(p2));
					ps.Add(new PolyPoint(p3));
				}
			}
			else if (EndType == 3)
			{
				Point2d p2 = p1 - n * lw;

				p2 += n.Rotate(Math.PI * dir) * lw;
				if (isL)
				{
					ps.Add(new PolyPoint(p2));
					ps.Add(new PolyPoint(p1));
				}
				else
				{
					ps.Add(new PolyPoint(p1));
					ps.Add(new PolyPoint(p2));
				}
			}
			else
			{
				ps.Add(new PolyPoint(p1));
			}

		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void DrawWg(Snow.Geometry g, Point2d pt, Vector2d n, Vector2d nn, bool isL, int lw, object obj = null)
		{
			// The reading direction is taken before n is reversed. The label sits at the leg's
			// midpoint, offset 80 to one side, and is flipped to read upright.
			int rd = Snow.Geometry.Reading(n);
			if (isL)
			{
				n = n.R();
			}
			if (isUP)
			{
				nn = nn.R();
			}
			double a = Angle * 0.017453292519943295;
			double dx = Math.Cos(a) * Len1;
			double h = Math.Sin(a) * Len1;

			nn = nn * h;
			n = n * dx;
			n += nn;

			string s = Len1.ToString();
			if (Len2 > 0)
			{
				s = s + "+" + Len2.ToString();
			}

			g.EditText(new Tuple<int, int, object>(isL ? 2 : 3, 0, obj));

			pt += n * 0.5;
			n = n.Normal();
			nn = n.Rotate90();
			if (!isUP)
			{
				nn = nn.R();
			}

			if (!isL)
			{
				nn = nn.R();
			}
			pt += nn * 80 * rd;
			if (Snow.Geometry.Reading(n) == -1)
			{
				n = n.R();
			}
			g.DrawString(s, pt.To3d(), 100, n.Angle(), 0.7, 5);
		}
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void WriteFiele(Snow.SnowFile f)
		{
			// The type byte comes first because InFiele consumes it before constructing the class;
			// the remaining order must match ReadFiele.
			f.WriteByte(1);
			base.WriteFiele(f);
			f.WriteInt16(Len1);
			f.WriteUInt16(mLen2);
			f.WriteByte(angle);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void ReadFiele(Snow.SnowFile f)
		{
			base.ReadFiele(f);
			Len1 = f.ReadInt16();
			mLen2 = f.ReadUInt16();
			angle = (byte)f.ReadByte();
		}

		///长度
		///zj 是混凝土保护层厚度
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override int Length(int zj)
		{
			if (NoYanShen)
			{
				return Len1;
			}
			// The longer of the two lengths, less the bend deduction and never below 0. For
			// example, Len1 200 at 90° with zj 20 gives 160.
			short l = Len1;
			if (Len2 > 0)
			{
				l = Math.Max(Len1, (short)Len2);
			}

			zj = GetKoujian(Angle, zj);

			if (l < zj)
			{
				return 0;
			}

			return l - zj;
		}

		///长度
		///zj 是混凝土保护层厚度
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void Length(int zj, ref int L1, ref int L2)
		{
			// Len2 falls back to Len1 when it is 0; with NoYanShen set, both return Len1 even when
			// Len2 is set.
			L1 = L2 = Len1;

			if (NoYanShen)
			{
				return;
			}
			if (Len2 > 0)
			{
				L2 = Len2;
			}

			zj = GetKoujian(Angle, zj);

			L1 = L1 - zj;
			L2 = L2 - zj;
			if (L1 < 0)
			{
				L1 = 0;
			}
			if (L2 < 0)
			{
				L2 = 0;
			}
		}	

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override SteelEnd ReceiveInput(string txt,int f)
		{
			bool noUP = txt.StartsWith("i,");
			// Blank text flips isUP and returns this end unchanged otherwise.
			if (txt.Trim() == "")
			{
				if (!noUP)
				{
					isUP = !isUP;
				}
				return this;
			}

			int ang = UtilityB.GetLen_4(ref txt);
			if (ang > 0)
			{
				Angle = ang;
			}

			int a = 0;
			int a2 = 0;

			// The first length pair is consumed. If there is none, the text "0" deletes the end by
			// returning null; anything else keeps it unchanged.
			SteelEnd.FormatA(ref txt, ref a, ref a2,true);
			if (a == 0)
			{
				if (txt.Trim() == "0")
				{
					return null;
				}
				return this;
			}
			int b = 0;
			int b2 = 0;


			SteelEnd.FormatA(ref txt, ref b, ref b2);
			// A second positive length turns the end into type 2, built through NewEnd from the
			// collected values.
			if (b > 0)
			{
				return NewEnd(string.Format("2,{0},{1},{2},{3},{4},{5}",isUP ? 1 : 0, Angle,a,a2,b,b2));
			}

			// A negative first length flips the side unless the text starts with "i,". For
			// example, "-300" on a down hook makes it up with Len1 300.
			if (a < 0 && !noUP)
			{
				isUP = !isUP;
			}

			Len1 = (short)Math.Abs(a);
			Len2 = (short)Math.Abs(a2);
			if (Len1 == Len2)
			{
				Len2 = 0;
			}
			return this;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override string ToString()
		{
			return string.Format("A={0} H={1}", Angle, Len1);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override string GetString()
		{
			// This layout is read back by the string constructor; NewEnd strips the "SteelEnd_"
			// prefix to route it.
			return string.Format("SteelEnd_1,{0},{1},{2},{3},{4}", isUP ? 1 : 0, Angle,Len1,Len2,EndType);
		}
		
	}

}
