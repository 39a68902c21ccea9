/*
 * Holds one set of numeric and colour settings for text and arrows, with helpers to copy, compare
 * and store it. WriteFiele and ReadFiele move the same eleven fields through a SnowFile in one
 * fixed order, so a value written by one can be read back by the other. Default is one shared
 * instance built by the parameterless constructor.
 */
using System.Drawing;

namespace Snow;

public class DimType
{
	public double TextHeight;

	public int ArrowType;

	public int ArrowSize;

	public double StartOff;

	public double TextOff;

	public int BorderLen;

	public int LineLen;

	public double Xz;

	public Color ArrowColor;

	public Color TextColor;

	public double Proportion;

	/// <summary>
	/// Default is readonly only as a reference, and its fields are public, so changing a field on
	/// it changes what every user of Default sees.
	/// </summary>
	public static readonly DimType Default;

	/// <summary>
	/// Both colours are set to Black here, while the parameterless constructor leaves them as
	/// default(Color), so Alike reports instances from the two constructors as different.
	/// </summary>
	public DimType(int arrowType, int arrowSize, double textHeight)
	{
		TextHeight = textHeight;
		ArrowType = arrowType;
		ArrowSize = arrowSize;
		StartOff = 100.0;
		TextOff = 30.0;
		BorderLen = 100;
		LineLen = 100;
		Xz = 0.7;
		Color arrowColor = Color.Black;
		ArrowColor = arrowColor;
		Color textColor = Color.Black;
		TextColor = textColor;
		Proportion = 1.0;
	}

	public DimType()
	{
		TextHeight = 200.0;
		ArrowType = 0;
		ArrowSize = 50;
		StartOff = 100.0;
		TextOff = 30.0;
		BorderLen = 100;
		LineLen = 100;
		Xz = 0.7;
		ArrowColor = default(Color);
		TextColor = default(Color);
		Proportion = 1.0;
	}

	/// <summary>
	/// Every field is copied over the parameterless defaults, so a field added to the class must
	/// also be added here, in both file methods and in Alike.
	/// </summary>
	public DimType Clone()
	{
		DimType dimType = new DimType();
		dimType.TextHeight = TextHeight;
		dimType.ArrowType = ArrowType;
		dimType.ArrowSize = ArrowSize;
		dimType.StartOff = StartOff;
		dimType.TextOff = TextOff;
		dimType.BorderLen = BorderLen;
		dimType.LineLen = LineLen;
		dimType.Xz = Xz;
		dimType.ArrowColor = ArrowColor;
		dimType.TextColor = TextColor;
		dimType.Proportion = Proportion;
		return dimType;
	}

	/// <summary>
	/// The layout is a leading Int16 0, five doubles, four Int32 values, then two colours, and
	/// ReadFiele must keep exactly this order.
	/// </summary>
	public void WriteFiele(SnowFile f)
	{
		f.WriteInt16(0);
		f.WriteDouble(TextHeight);
		f.WriteDouble(StartOff);
		f.WriteDouble(TextOff);
		f.WriteDouble(Xz);
		f.WriteDouble(Proportion);
		f.WriteInt32(ArrowType);
		f.WriteInt32(ArrowSize);
		f.WriteInt32(BorderLen);
		f.WriteInt32(LineLen);
		f.WriteColor(ArrowColor);
		f.WriteColor(TextColor);
	}

	public void ReadFiele(SnowFile f)
	{
		// The leading Int16 is read only to step past it, and its value is discarded.
		f.ReadInt16();
		TextHeight = f.ReadDouble();
		StartOff = f.ReadDouble();
		TextOff = f.ReadDouble();
		Xz = f.ReadDouble();
		Proportion = f.ReadDouble();
		ArrowType = f.ReadInt32();
		ArrowSize = f.ReadInt32();
		BorderLen = f.ReadInt32();
		LineLen = f.ReadInt32();
		Color arrowColor = f.ReadColor();
		ArrowColor = arrowColor;
		Color textColor = f.ReadColor();
		TextColor = textColor;
	}

	/// <summary>
	/// A null argument gives false, and the doubles are compared exactly, so values that differ
	/// only by rounding are not alike.
	/// </summary>
	public bool Alike(DimType b)
	{
		if (b == null)
		{
			return false;
		}
		return TextHeight == b.TextHeight && ArrowType == b.ArrowType && ArrowSize == b.ArrowSize && StartOff == b.StartOff && TextOff == b.TextOff && BorderLen == b.BorderLen && LineLen == b.LineLen && Xz == b.Xz && ArrowColor == b.ArrowColor && TextColor == b.TextColor && Proportion == b.Proportion;
	}

	static DimType()
	{
		Default = new DimType();
	}
}
