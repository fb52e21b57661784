/*
 * P/Invoke declarations of the shell functions and structures that ShellLib calls: ShellExecute
 * and ShellExecuteExW, SHAddToRecentDocs, and StrRetToBSTR with the STRRET it reads.
 */
using System;
using System.Runtime.InteropServices;

namespace ShellLib
{
    public class ShellApi
    {
        /// <summary>
        /// A string returned by IShellFolder.GetDisplayNameOf. uType tells which member of the
        /// union holds it; the union holds a pointer, so on 64-bit it starts at offset 8.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct STRRET
        {
            public uint uType;
            public STRRET_UNION Data;
        }

        [StructLayout(LayoutKind.Explicit)]
        public unsafe struct STRRET_UNION
        {
            [FieldOffset(0)]
            public IntPtr pOleStr;
            [FieldOffset(0)]
            public uint uOffset;
            [FieldOffset(0)]
            public fixed byte cStr[260];
        }

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        public struct SHELLEXECUTEINFO
        {
            public uint cbSize;
            public uint fMask;
            public IntPtr hwnd;
            public string lpVerb;
            public string lpFile;
            public string lpParameters;
            public string lpDirectory;
            public int nShow;
            public IntPtr hInstApp;
            public IntPtr lpIDList;
            public string lpClass;
            public IntPtr hkeyClass;
            public uint dwHotKey;
            // The union of hIcon and hMonitor.
            public IntPtr hIcon;
            public IntPtr hProcess;
        }

        /// <summary>
        /// Converts a STRRET to a string; a STRRET_WSTR's pOleStr is freed by the call.
        /// </summary>
        [DllImport("shlwapi.dll", CharSet = CharSet.Unicode)]
        public static extern int StrRetToBSTR(ref STRRET pstr, IntPtr pidl, [MarshalAs(UnmanagedType.BStr)] out string pbstr);

        [DllImport("shell32.dll", CharSet = CharSet.Unicode)]
        public static extern bool ShellExecuteExW(ref SHELLEXECUTEINFO lpExecInfo);

        /// <summary>
        /// Returns a value above 32 on success.
        /// </summary>
        [DllImport("shell32.dll", EntryPoint = "ShellExecuteW", CharSet = CharSet.Unicode)]
        public static extern IntPtr ShellExecute(IntPtr hwnd, string lpOperation, string lpFile, string lpParameters, string lpDirectory, int nShowCmd);

        [DllImport("shell32.dll", CharSet = CharSet.Unicode)]
        public static extern void SHAddToRecentDocs(uint uFlags, string pv);

        [DllImport("shell32.dll", CharSet = CharSet.Unicode)]
        public static extern void SHAddToRecentDocs(uint uFlags, IntPtr pv);
    }
}
