/*
 * Type converter that builds a Vectorf from text, using the first two numbers parsed from the
 * string.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms;

namespace Grand
{
    public class VectorfConverter : System.ComponentModel.TypeConverter
    {
        public override bool CanConvertFrom(ITypeDescriptorContext context, System.Type sourceType)
        {
            return sourceType == typeof(string) || base.CanConvertFrom(context, sourceType);
        }

        public override object ConvertFrom(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value)
        {
            if (value is string)
            {
                List<double> args = Grand.Text.ToDoubleS((string)value);
                // Values beyond the first two are ignored. Fewer than two, or any input that isn't
                // a string, falls through to a zero vector instead of an exception.
                if (args.Count > 1)
                {
                    return new Vectorf(args[0], args[1]);
                }
            }
            return new Vectorf(0f, 0f);
        }
    }
}
