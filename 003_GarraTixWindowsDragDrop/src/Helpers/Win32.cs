/*
 * The user32 calls of the drag windows: the cursor position in screen pixels, and reading and
 * writing a window's long values such as its extended style.
 */
using System;
using System.Runtime.InteropServices;

namespace GarraTix.Windows.DragDrop.Helpers;

internal static class Win32 {
    [StructLayout(LayoutKind.Sequential)]
    public struct POINT {
        public int X;
        public int Y;
    }

    [DllImport("user32.dll")]
    [return: MarshalAs(UnmanagedType.Bool)]
    public static extern bool GetCursorPos(out POINT lpPoint);

    [DllImport("user32.dll")]
    public static extern int GetWindowLong(IntPtr hWnd, int nIndex);

    [DllImport("user32.dll")]
    public static extern int SetWindowLong(IntPtr hWnd, int nIndex, int dwNewLong);
}
