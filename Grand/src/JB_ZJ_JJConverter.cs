/*
 * Lets a type-descriptor consumer turn typed text into a JB_ZJ_JJ. ConvertFrom first parses
 * strings with JB_ZJ_JJ.Extract. When that yields nothing, it reflects on the context for a
 * SelectedObject property and returns that object if it is a JB_ZJ_JJ. Failing both, it returns
 * the type's default value.
 */
using System;

namespace Grand
{
    /// <summary>
    /// JB_ZJJ ToString,TypeConverter
    /// </summary>
    public class JB_ZJ_JJConverter : System.ComponentModel.TypeConverter
    {
        public override bool CanConvertFrom(System.ComponentModel.ITypeDescriptorContext context, Type sourceType)
        {
            // Only strings are accepted as input here; other source types fall back to the base
            // rules.
            if (sourceType == typeof(string))
                return true;
            else
                return base.CanConvertFrom(context, sourceType);
        }

        public override bool CanConvertTo(
            System.ComponentModel.ITypeDescriptorContext context,
            Type destinationType)
        {
            Type t = typeof(System.ComponentModel.Design.Serialization.InstanceDescriptor);
            if (destinationType == t)
                return true;
            else
                return base.CanConvertTo(context, destinationType);
        }

        public override object ConvertFrom(
            System.ComponentModel.ITypeDescriptorContext context,
            System.Globalization.CultureInfo culture, object value)
        {
            string vstr = value as string;
            if (vstr != null)
            {
                // Extract takes the string by ref and returns a nullable result; non-null means
                // the text matched.
                var rr = JB_ZJ_JJ.Extract(ref vstr);
                if (rr != null)
                    return rr.Value;
            }

            // 作業中のオブジェクトの型によって、値を造りかえる例
            if (context != null)
            {
                // The context's concrete type is not known here, so SelectedObject is looked up by
                // reflection; a context without that property skips this fallback.
                var proRef = context.GetType().GetProperty("SelectedObject");
                if (proRef != null)
                {
                    var o = proRef.GetValue(context, null);
                    if (o != null && o is JB_ZJ_JJ)
                        return (JB_ZJ_JJ)o;
                }
            }

            // Reached for non-string input or unparsable text when no selected JB_ZJ_JJ is
            // available.
            return default(JB_ZJ_JJ);
        }
    }


}
