/*
 * Pairs a short type code with a string value; both fields are internal, so only code in this
 * assembly can read them.
 */
using System;
using System.Runtime.CompilerServices;

namespace Grand.CAD
{
    public struct AcadTypeValue
    {
        internal short TypeCode;
        internal string Value;
        [MethodImpl(MethodImplOptions.NoInlining)]
        public AcadTypeValue(short code, string value)
        {
            this.TypeCode = code;
            this.Value = value;
        }


    }
}
