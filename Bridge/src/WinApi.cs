/*
 * Tests whether a file is in use by trying to open it for read-write through the kernel32 _lopen
 * call, and treats a failed open as the file being in use.
 */
using System;
using System.Runtime.InteropServices;

namespace Bridge
{
    /// <summary>
    /// _lopen 的打开方式
    /// </summary>
    enum OpenFileStyle
    {
        OF_READWRITE = 0x0002,
        OF_SHARE_DENY_NONE = 0x0040
    }

    static class WinApi
    {
        public static readonly IntPtr HFILE_ERROR = new IntPtr(-1);

        [DllImport("kernel32.dll")]
        public static extern IntPtr _lopen(string lpPathName, int iReadWrite);

        [DllImport("kernel32.dll")]
        public static extern bool CloseHandle(IntPtr hObject);

        internal static bool IsFileInUse(string vFileName)
        {
            IntPtr vHandle = _lopen(vFileName, (int)OpenFileStyle.OF_READWRITE | (int)OpenFileStyle.OF_SHARE_DENY_NONE);
            // Keeps only the low 32 bits, so a failed call compares equal to HFILE_ERROR (-1)
            // whatever the process's pointer size.
            vHandle = new IntPtr(unchecked((int)vHandle.ToInt64()));
            // Any failure to open, such as a missing file, also returns true.
            if (vHandle == HFILE_ERROR) return true;
            // A successful open is closed at once, and only the test result is kept.
            CloseHandle(vHandle);
            return false;
        }
    }
}
