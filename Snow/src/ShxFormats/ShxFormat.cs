namespace ShxFormats
{
    /// <summary>
    /// The kinds of SHX file, told apart by their header.
    /// </summary>
    internal enum ShxFormat
    {
        Plain,
        Unicode,
        BigFont,
        UnicodeBin,
        Unifont
    }
}

namespace TextEncodings
{
    /// <summary>
    /// Code pages used for SHX files with no registered encoding.
    /// </summary>
    internal enum CodePage
    {
        OemUS = 437,
        Win1252 = 1252
    }
}
