/*
 * Declares raw Win32 entry points for library and export lookup, pixel-format setup and buffer
 * swapping on a device context, key, cursor and input-method state, window messages, and GDI line
 * drawing. Each is a bare extern with no wrapping or error checks, so callers must release what
 * they acquire.
 */
using System;
using System.Drawing;
using System.Runtime.InteropServices;
namespace Snow.Native {
internal static class NativeMethods {
[DllImport("Kernel32", EntryPoint="LoadLibrary")]
public static extern IntPtr LoadLibrary(string fileName);
/// <summary>
/// The descriptor is a raw pointer, so the caller must supply unmanaged memory holding the
/// structure; the returned index, zero when nothing matches, feeds SetPixelFormat.
/// </summary>
[DllImport("GDI32", EntryPoint="ChoosePixelFormat")]
public static extern int ChoosePixelFormat(IntPtr hdc, [In]IntPtr descriptor);
/// <summary>
/// Presents the back buffer of the device context once a frame is drawn.
/// </summary>
[DllImport("GDI32", EntryPoint="SwapBuffers")]
public static extern void SwapBuffers(IntPtr hdc);
[DllImport("GDI32", EntryPoint="SetPixelFormat")]
public static extern bool SetPixelFormat(IntPtr hdc, int format, [In, MarshalAs(UnmanagedType.LPStruct)] Snow.Interop.PixelFormatDescriptor descriptor);
[DllImport("Kernel32", EntryPoint="GetLastError")]
public static extern int GetLastError();
[DllImport("Kernel32", EntryPoint="GetProcAddress")]
public static extern IntPtr GetProcAddress(IntPtr module, string procName);
/// <summary>
/// A negative result, with the high bit set, means the key is down at the moment of the call.
/// </summary>
[DllImport("user32", EntryPoint="GetAsyncKeyState")]
internal static extern short GetAsyncKeyState(int key);
[DllImport("user32.dll", EntryPoint="MapVirtualKey")]
public static extern int MapVirtualKey(uint code, uint mapType);
[DllImport("Imm32.dll", EntryPoint="ImmGetContext")]
internal static extern IntPtr ImmGetContext(IntPtr hWnd);
[DllImport("Imm32.dll", EntryPoint="ImmAssociateContext")]
internal static extern IntPtr ImmAssociateContext(IntPtr hWnd, IntPtr hImc);
[DllImport("Imm32.dll", EntryPoint="ImmSetStatusWindowPos")]
internal static extern int ImmSetStatusWindowPos(IntPtr hImc, ref Point point);
[DllImport("user32.dll", EntryPoint="PostMessage")]
internal static extern int PostMessage(IntPtr hWnd, int msg, int wParam, int lParam);
[DllImport("user32.dll", EntryPoint="SendMessage")]
internal static extern IntPtr SendMessage(int hWnd, int msg, IntPtr wParam, IntPtr lParam);
[DllImport("user32.dll", EntryPoint="GetCursorPos", CharSet=CharSet.Auto)]
internal static extern bool GetCursorPos(out Point point);
[DllImport("user32.dll", EntryPoint="SetCursorPos")]
internal static extern int SetCursorPos(int x, int y);
/// <summary>
/// The last argument stands where GDI takes an optional previous-point pointer, so callers pass 0.
/// </summary>
[DllImport("gdi32.dll", EntryPoint="MoveToEx")]
internal static extern int MoveToEx(IntPtr hdc, int x, int y, int previousPoint);
[DllImport("gdi32.dll", EntryPoint="LineTo")]
internal static extern int LineTo(IntPtr hdc, int x, int y);
/// <summary>
/// Returns the previous mix mode so callers can restore it after drawing.
/// </summary>
[DllImport("gdi32.dll", EntryPoint="SetROP2")]
internal static extern IntPtr SetROP2(IntPtr hdc, int drawMode);
/// <summary>
/// Each handle obtained here must go back through ReleaseDC with the same window.
/// </summary>
[DllImport("user32.dll", EntryPoint="GetDC")]
internal static extern IntPtr GetDC(IntPtr hWnd);
[DllImport("user32.dll", EntryPoint="ReleaseDC")]
internal static extern IntPtr ReleaseDC(IntPtr hWnd, IntPtr hdc);}}
