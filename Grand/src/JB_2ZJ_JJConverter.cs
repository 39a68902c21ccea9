/*
 * Lets designers and property grids turn text into a JB_2ZJ_JJ and emit a stored value as a call
 * to its byte-array constructor. ConvertFrom parses text with Extract. When parsing fails, it
 * returns the JB_2ZJ_JJ found in the context's Value property, and otherwise the default value.
 */
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Globalization;
using System.Reflection;

namespace Grand
{
  public class JB_2ZJ_JJConverter : TypeConverter
  {
    public override bool CanConvertFrom(ITypeDescriptorContext context, System.Type sourceType)
    {
      if (sourceType == typeof (string))
        return true;
      return base.CanConvertFrom(context, sourceType);
    }

    /// <summary>
    /// Adds only the InstanceDescriptor target; every other target is left to the base converter.
    /// </summary>
    public override bool CanConvertTo(ITypeDescriptorContext context, System.Type destinationType)
    {
      if (destinationType == typeof (InstanceDescriptor))
        return true;
      return base.CanConvertTo(context, destinationType);
    }

    public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, System.Type destinationType)
    {
      // Designer code rebuilds the value from its packed bytes through the byte-array constructor.
      if (destinationType == typeof (InstanceDescriptor) && value is JB_2ZJ_JJ)
        return new InstanceDescriptor(typeof (JB_2ZJ_JJ).GetConstructor(new System.Type[] { typeof (byte[]) }), new object[] { ((JB_2ZJ_JJ) value).GetBytes() });
      return base.ConvertTo(context, culture, value, destinationType);
    }

    public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
    {
      string v = value as string;
      if (v != null)
      {
        JB_2ZJ_JJ? nullable = JB_2ZJ_JJ.Extract(ref v, false);
        if (nullable.HasValue)
          return nullable.Value;
      }
      // Reads a Value property by reflection when the context object has one, so text that does
      // not parse keeps the current value instead of resetting it.
      if (context != null)
      {
        PropertyInfo property = context.GetType().GetProperty("Value");
        if (property != null)
        {
          object obj = property.GetValue(context, (object[]) null);
          if (obj != null && obj is JB_2ZJ_JJ)
            return (JB_2ZJ_JJ) obj;
        }
      }
      return new JB_2ZJ_JJ();
    }
  }
}
