/*
 * Parses text into a JB_ZJ for designers and property grids, returning the default value for
 * non-string input or text that does not match.
 */
using System.ComponentModel;
using System.Globalization;

namespace Grand
{
  public class JB_ZJConverter : TypeConverter
  {
    public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
    {
      if (value is string)
      {
        string v = (string) value;
        JB_ZJ? nullable = JB_ZJ.Extract(ref v, false);
        if (nullable.HasValue)
          return nullable.Value;
      }
      return new JB_ZJ();
    }
  }
}
