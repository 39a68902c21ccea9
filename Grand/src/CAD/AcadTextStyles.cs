/*
 * Wraps a late-bound text style collection. Count and both indexers forward to the object's Count
 * and Item, and every indexer read builds a new AcadTextStyle wrapper. Both Add overloads first
 * scan for an existing style with the same Name, and the four-argument overload then writes
 * Height, FontFile and BigFontFile.
 */
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;

namespace Grand.CAD
{
	public class AcadTextStyles : AcadObject
	{
		internal AcadTextStyles(object obj) : base(obj)
		{
		}

		public int Count
		{
			get
			{
				return Conversions.ToInteger(LateGet("Count"));
			}
		}

		public AcadTextStyle this[int item]
		{
			get
			{
				object obj = GetObjectValue("Item", new object[]
				{
					item
				});
				return new AcadTextStyle(obj);
			}
		}

		public AcadTextStyle this[string item]
		{
			get
			{
				object obj = GetObjectValue("Item", new object[]
				{
					item
				});
				return new AcadTextStyle(obj);
			}
		}

		public AcadTextStyle Add(string name)
		{
			int num = 0;
			while (num < Count)
			{
				// string == is a case-sensitive ordinal match, and a hit returns without calling
				// the late-bound Add.
				if (this[num].Name == name)
				{
					return this[num];
				}
				checked { ++num; }
			}
			object obj = GetObjectValue("Add", new object[]
			{
				name
			});
			return new AcadTextStyle(obj);
		}

		public AcadTextStyle Add(string name, double height, string fontFile, string bigFontFile)
		{
			AcadTextStyle acadTextStyle = null;
			int num = 0;
			while (num < Count)
			{
				if (this[num].Name == name)
				{
					acadTextStyle = this[num];
					break;
				}
				checked { ++num; }
			}
			if (acadTextStyle == null)
			{
				acadTextStyle = Add(name);
			}
			// Each property is written only if it differs, so a style that already matches gets no
			// writes.
			if (acadTextStyle.Height != height)
			{
				acadTextStyle.Height = height;
			}
			if (acadTextStyle.FontFile != fontFile)
			{
				acadTextStyle.FontFile = fontFile;
			}
			if (acadTextStyle.BigFontFile != bigFontFile)
			{
				acadTextStyle.BigFontFile = bigFontFile;
			}
			return acadTextStyle;
		}
	}
}
