/*
 * Wraps a late-bound text style object, reading and writing its name, font files, height and width
 * factor by member name through the AcadObject helpers. The Font property differs from the rest:
 * its getter calls GetFont with by-reference arguments and copies the returned values back into an
 * AcadFontType, and its setter passes an AcadFontType's fields to SetFont. Each read converts the
 * returned object with the Visual Basic runtime Conversions helpers, so an unconvertible value
 * throws.
 */
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using System.Runtime.CompilerServices;

namespace Grand.CAD
{
    public class AcadTextStyle : AcadObject
    {
        // Methods
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal AcadTextStyle(object obj) : base(obj)
        {
        }

        /// <summary>
        /// Not virtual, unlike the layer and selection set members, so subclasses cannot redirect
        /// it.
        /// </summary>
        public  string Name
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return Conversions.ToString(this.LateGet("Name"));
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this.LateSet("Name", value);
            }
        }

        /// <summary>
        /// 中文字库文件
        /// </summary>
        public string BigFontFile
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return Conversions.ToString(this.LateGet("BigFontFile"));
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this.LateSet("BigFontFile", value);
            }
        }

        /// <summary>
        /// 英文字库文件
        /// </summary>
        public string FontFile
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return Conversions.ToString(this.LateGet("FontFile"));
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this.LateSet("FontFile", value);
            }
        }

        /// <summary>
        /// 高度
        /// </summary>
        public double Height
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return Conversions.ToDouble(this.LateGet("Height"));
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this.LateSet("Height", value);
            }
        }

        /// <summary>
        /// 宽度比例因子
        /// </summary>
        public double Width
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return Conversions.ToDouble(this.LateGet("Width"));
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this.LateSet("Width", value);
            }
        }

        public AcadFontType Font
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // Starts from a default struct, so Typeface is null and both flags false until
                // GetFont supplies values.
                AcadFontType font = new AcadFontType();
                // The first three slots receive the font values; the two trailing zeros fill the
                // remaining parameters of GetFont and are not read back.
                object[] ArgumentList = new object[] { font.Typeface, font.Bold, font.Italic, 0, 0 };
                // CopyBack marks which arguments may be written back from the call; after it
                // returns, an entry is true only where the value was actually passed by reference
                // and updated.
                bool[] CopyBack = new bool[] { true, true, true, false, false };
                // The final true tells the late binder to ignore any return value, since the
                // results arrive through ArgumentList.
                NewLateBinding.LateCall(this.cadObj, null, "GetFont", ArgumentList, null, null, CopyBack, true);
                // A slot is copied only if the binder reported it as written back; otherwise the
                // default from the new struct is kept.
                if (CopyBack[0])
                {
                    font.Typeface = (string)Conversions.ChangeType(RuntimeHelpers.GetObjectValue(ArgumentList[0]), typeof(string));
                }
                if (CopyBack[1])
                {
                    font.Bold = (bool)Conversions.ChangeType(RuntimeHelpers.GetObjectValue(ArgumentList[1]), typeof(bool));
                }
                if (CopyBack[2])
                {
                    font.Italic = (bool)Conversions.ChangeType(RuntimeHelpers.GetObjectValue(ArgumentList[2]), typeof(bool));
                }
                return font;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // The same five-argument layout as the getter, but without copy-back, so SetFont
                // cannot change the caller's AcadFontType.
                object[] ArgumentList = new object[] { value.Typeface, value.Bold, value.Italic, 0, 0 };
                this.LateCall("SetFont", ArgumentList);
            }
        }



    }
}
