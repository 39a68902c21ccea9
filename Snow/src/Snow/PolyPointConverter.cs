using System;
using System.ComponentModel;
using System.Globalization;

namespace Snow
{
    /// <summary>
    /// Shows a PolyPoint in the property grid as "x,y,bulge" and reads it back.
    /// </summary>
    public class PolyPointConverter : TypeConverter
    {
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            return sourceType == typeof(string) || base.CanConvertFrom(context, sourceType);
        }

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            if (value is string text)
            {
                string[] parts = text.Split(',');
                // Fewer than two parts throws, and a missing third part gives bulge 0.
                // double.Parse reads with the thread culture, not the culture argument.
                return new PolyPoint(double.Parse(parts[0]), double.Parse(parts[1]), parts.Length > 2 ? double.Parse(parts[2]) : 0.0);
            }
            return base.ConvertFrom(context, culture, value);
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType == typeof(string) && value is PolyPoint p)
            {
                // Always writes three parts so that ConvertFrom gets the bulge back;
                // PolyPoint(1.5, 2, 0) gives "1.5,2,0".
                return p.X + "," + p.Y + "," + p.Bulge;
            }
            return base.ConvertTo(context, culture, value, destinationType);
        }
    }
}
