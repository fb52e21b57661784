/*
 * Stand-in for a Windows shell folder (IShellFolder) over one real folder, for machines without
 * the shell. It hands out pidls for the folder's items as a folder browser's enumeration does;
 * GetDisplayNameOf and GetAttributesOf answer for them, and every other member returns E_NOTIMPL.
 * A pidl here is one item id holding the item's name in UTF-16, then the two-byte terminator.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using ShellLib;

namespace ShellStub
{
    public class StandInShellFolder : IShellFolder
    {
        private const int S_OK = 0;
        private const int E_NOTIMPL = unchecked((int)0x80004001);
        private const uint STRRET_WSTR = 0;
        private const uint SHGDN_FORPARSING = 0x8000;
        private const uint SFGAO_FOLDER = 0x20000000;
        private const uint SHCONTF_FOLDERS = 0x0020;
        private const uint SHCONTF_NONFOLDERS = 0x0040;

        private readonly string _folder;

        public StandInShellFolder(string folder)
        {
            _folder = folder;
        }

        /// <summary>
        /// The pidls of the folder's items of the kinds grfFlags asks for (SHCONTF_FOLDERS,
        /// SHCONTF_NONFOLDERS).
        /// </summary>
        public IEnumerable<IntPtr> EnumItems(uint grfFlags)
        {
            if ((grfFlags & SHCONTF_FOLDERS) != 0)
                foreach (string path in Directory.GetDirectories(_folder))
                    yield return CreatePidl(Path.GetFileName(path));
            if ((grfFlags & SHCONTF_NONFOLDERS) != 0)
                foreach (string path in Directory.GetFiles(_folder))
                    yield return CreatePidl(Path.GetFileName(path));
        }

        private static IntPtr CreatePidl(string name)
        {
            int cb = 2 + name.Length * 2;
            IntPtr pidl = Marshal.AllocCoTaskMem(cb + 2);
            Marshal.WriteInt16(pidl, (short)cb);
            Marshal.Copy(name.ToCharArray(), 0, pidl + 2, name.Length);
            Marshal.WriteInt16(pidl, cb, 0);
            return pidl;
        }

        private string PathOf(IntPtr pidl)
        {
            int cb = Marshal.ReadInt16(pidl);
            return Path.Combine(_folder, Marshal.PtrToStringUni(pidl + 2, (cb - 2) / 2));
        }

        public int GetDisplayNameOf(IntPtr pidl, uint uFlags, out ShellApi.STRRET pName)
        {
            string path = PathOf(pidl);
            pName = new ShellApi.STRRET { uType = STRRET_WSTR };
            pName.Data.pOleStr = Marshal.StringToCoTaskMemUni((uFlags & SHGDN_FORPARSING) != 0 ? path : Path.GetFileName(path));
            return S_OK;
        }

        /// <summary>
        /// Only SFGAO_FOLDER is ever cleared here, and only for items that are not directories, so
        /// every other bit asked for in rgfInOut comes back set as it was passed in. The Windows
        /// shell instead clears the requested attributes that the items lack.
        /// </summary>
        public int GetAttributesOf(uint cidl, IntPtr[] apidl, ref uint rgfInOut)
        {
            for (int i = 0; i < cidl; i++)
                if (!Directory.Exists(PathOf(apidl[i])))
                    rgfInOut &= ~SFGAO_FOLDER;
            return S_OK;
        }

        public int ParseDisplayName(IntPtr hwnd, IntPtr pbc, string pszDisplayName, ref uint pchEaten, out IntPtr ppidl, ref uint pdwAttributes)
        {
            ppidl = IntPtr.Zero;
            return E_NOTIMPL;
        }

        public int EnumObjects(IntPtr hwnd, uint grfFlags, out IntPtr ppenumIDList)
        {
            ppenumIDList = IntPtr.Zero;
            return E_NOTIMPL;
        }

        public int BindToObject(IntPtr pidl, IntPtr pbc, ref Guid riid, out IntPtr ppv)
        {
            ppv = IntPtr.Zero;
            return E_NOTIMPL;
        }

        public int BindToStorage(IntPtr pidl, IntPtr pbc, ref Guid riid, out IntPtr ppv)
        {
            ppv = IntPtr.Zero;
            return E_NOTIMPL;
        }

        public int CompareIDs(IntPtr lParam, IntPtr pidl1, IntPtr pidl2)
        {
            return E_NOTIMPL;
        }

        public int CreateViewObject(IntPtr hwndOwner, ref Guid riid, out IntPtr ppv)
        {
            ppv = IntPtr.Zero;
            return E_NOTIMPL;
        }

        public int GetUIObjectOf(IntPtr hwndOwner, uint cidl, IntPtr[] apidl, ref Guid riid, IntPtr rgfReserved, out IntPtr ppv)
        {
            ppv = IntPtr.Zero;
            return E_NOTIMPL;
        }

        public int SetNameOf(IntPtr hwnd, IntPtr pidl, string pszName, uint uFlags, out IntPtr ppidlOut)
        {
            ppidlOut = IntPtr.Zero;
            return E_NOTIMPL;
        }
    }
}
