using System.Runtime.InteropServices;

namespace Snow.Interop
{
    /// <summary>
    /// The Win32 PIXELFORMATDESCRIPTOR passed to ChoosePixelFormat/SetPixelFormat.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    internal class PixelFormatDescriptor
    {
        internal enum PixelFormatFlags : uint
        {
            DoubleBuffer = 0x1,
            DrawToWindow = 0x4,
            SupportOpenGl = 0x20
        }

        internal enum PixelTypeKind : byte
        {
            Rgba = 0
        }

        internal short Size = (short)Marshal.SizeOf(typeof(PixelFormatDescriptor));
        internal short Version = 1;
        internal PixelFormatFlags Flags;
        internal PixelTypeKind PixelType;
        internal byte ColorBits = 32;
        internal byte RedBits, RedShift, GreenBits, GreenShift, BlueBits, BlueShift, AlphaBits, AlphaShift;
        internal byte AccumBits, AccumRedBits, AccumGreenBits, AccumBlueBits, AccumAlphaBits;
        internal byte DepthBits = 24;
        internal byte StencilBits, AuxBuffers, LayerType, Reserved;
        internal uint LayerMask, VisibleMask, DamageMask;
    }
}
