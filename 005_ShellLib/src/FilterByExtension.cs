/*
 * Implements the shell's IFolderFilter callback so a folder browser lists every folder but only
 * the files whose parsing name ends in one of ValidExtension. The shell first calls GetEnumFlags
 * to ask which kinds of items to enumerate, then calls ShouldShow once per item. ValidExtension
 * must be set before browsing starts.
 */
using System;
using System.Runtime.InteropServices;

namespace ShellLib
{
    [ComVisible(true)]
    [GuidAttribute("3766C955-DA6F-4fbc-AD36-311E342EF180")]
    public class FilterByExtension : IFolderFilter
    {
        private const int S_OK = 0;
        private const int S_FALSE = 1;
        private const uint SHGDN_FORPARSING = 0x8000;
        private const uint SFGAO_FOLDER = 0x20000000;
        private const uint SHCONTF_FOLDERS = 0x0020;
        private const uint SHCONTF_NONFOLDERS = 0x0040;

        /// <summary>
        /// Extensions are given without the leading dot and compared case-insensitively, e.g. "txt"
        /// matches "C:\NOTE.TXT". The field must be non-null whenever a file item reaches
        /// ShouldShow.
        /// </summary>
        public string[] ValidExtension;

        public int ShouldShow(object psf, IntPtr pidlFolder, IntPtr pidlItem)
        {
            //valid for files and directores
            IShellFolder sf = (IShellFolder)psf;

            ShellApi.STRRET strret;
            sf.GetDisplayNameOf(pidlItem, SHGDN_FORPARSING, out strret);

            string name;
            ShellApi.StrRetToBSTR(ref strret, IntPtr.Zero, out name);
            IntPtr[] pidl = { pidlItem };
            uint attr = SFGAO_FOLDER;
            // Only the folder bit is requested, and the shell clears it for non-folders. Folders
            // are always shown so the user can still navigate into them.
            sf.GetAttributesOf(1, pidl, ref attr);
            if ((attr & SFGAO_FOLDER) == SFGAO_FOLDER)
            {
                return S_OK;
            }

            for (int i = 0; i < ValidExtension.Length; i++)
            {
                if (name.ToUpper().EndsWith("." + ValidExtension[i].ToUpper()))
                    return S_OK;
            }
            return S_FALSE;
        }

        public int GetEnumFlags(
            object psf,
            IntPtr pidlFolder,
            IntPtr phwnd,
            out uint pgrfFlags)
        {
            // Both folders and files are enumerated so that ShouldShow sees every item and does
            // all the filtering itself.
            pgrfFlags = SHCONTF_FOLDERS | SHCONTF_NONFOLDERS;
            return S_OK;
        }
    }
}
