/*
 * Packs sixteen flags into one ushort, indexed by bit position, and converts an int or uint into
 * that bit pattern.
 */
using System.Runtime.CompilerServices;

namespace Snow
{
    public struct Bool16
    {
        ushort bits;
        /// <summary>
        /// For i from 16 to 31, reads return false and writes do nothing, since 1 &lt;&lt; i lies
        /// outside the ushort.
        /// </summary>
        public bool this[int i]
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return IsSet(1 << i); }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { Set(1 << i, value); }
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        bool IsSet(int a) { return (a & bits) == a; }
        [MethodImpl(MethodImplOptions.NoInlining)]
        void Set(int a, bool b)
        {
            if (b) bits = (ushort)(bits | a);
            else bits = (ushort)(bits & ~a);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static implicit operator Bool16(int v) { return new Bool16 { bits = (ushort)v }; }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static implicit operator Bool16(uint v) { return new Bool16 { bits = (ushort)v }; }
    }
}
