/*
 * Static wrappers over shell actions: opening or exploring a path through ShellExecute, showing
 * the properties dialog through ShellExecuteExW, and fetching an icon or a type description. The
 * icon and description methods first resolve their nullable hints into a concrete file-or-folder
 * flag and an access flag, checking the disk with IsPathFile when asked to or when the kind is
 * unknown. They then pass those flags to MyShell_GetFileIcon or MyShell_GetFileDescription.
 */
using System.Windows.Media.Imaging;
using System.Windows.Interop;
using System.Windows;
using System.Runtime.InteropServices;
using System.IO;

namespace ShellLib
{
    public class MyShell
    {
        private const uint SEE_MASK_INVOKEIDLIST = 0x0000000C;
        private const uint SEE_MASK_UNICODE = 0x00004000;

        public static void OpenFile(string filePath)
        {
            ShellExecute execute = new ShellExecute();
            execute.Verb = "open";
            execute.Path = filePath;
            execute.Execute();
        }

        public static void ExploreFile()
        {

        }

        public static void ExploreFolder(string folderPath)
        {
            ShellExecute execute = new ShellExecute();
            execute.Verb = "explore";
            execute.Path = folderPath;
            execute.Execute();
        }


        public static void ShowProperties(string path)
        {
            ShellApi.SHELLEXECUTEINFO sei = new ShellApi.SHELLEXECUTEINFO();
            // cbSize must hold the marshalled size of the struct before the call, because the
            // shell reads it to know which layout it was given.
            sei.cbSize = (uint)Marshal.SizeOf(sei);
            sei.lpFile = path;
            sei.nShow = ShellExecute.SW_SHOWNORMAL;
            // INVOKEIDLIST makes the shell run the verb through the item's context menu, which is
            // where the "properties" verb comes from.
            sei.fMask = SEE_MASK_INVOKEIDLIST | SEE_MASK_UNICODE;
            sei.lpVerb = "properties";

            ShellApi.ShellExecuteExW(ref sei);
        }


        /// <summary>
        ///注意：无法检测网络上的文件，因为Exist（）无法访问
        /// http://www.codeproject.com/Messages/4075409/Exists-does-not-work-on-network-paths-anymore-how.aspx
        /// </summary>
        public static bool? IsPathFile(string path)
        {
            // Returns true for an existing file, false for an existing folder, and null when
            // neither check succeeds, so null means "unknown" rather than "missing".
            if (System.IO.File.Exists(path))
            {
                return true;
            }
            else if (System.IO.Directory.Exists(path))
            {
                return false;
            }
            else
            {
                return null;
            }
        }

        public static BitmapSource GetShellIcon(string path, bool? bFile, bool bLarge, bool? bTryToAccess)
        {
            bool bPathFile = false;
            bool bTryedToAccess = false;
            // The disk is checked unless the caller both names the kind and passes bTryToAccess
            // false. For example, bFile=true with bTryToAccess=false skips the check, while
            // bFile=null with bTryToAccess=false still checks.
            if ((bTryToAccess == true) || (bTryToAccess == null) || (bFile==null))
            {
                bool? bCheckPathFile = IsPathFile(path);
                // Nothing was found on disk, so the caller's kind is kept, with "file" as the
                // default when that is unknown too. The shell is also told not to access the path.
                if (bCheckPathFile == null)
                {
                    if (bFile == null)
                    {
                        bPathFile = true;
                    }
                    else
                    {
                        bPathFile = (bool)bFile;
                    }
                    bTryedToAccess = false;
                }
                else if (bCheckPathFile == true)
                {
                    bPathFile = true;
                    // A null access hint becomes true because the path was seen to exist, while an
                    // explicit hint is kept. For example, bFile=null and bTryToAccess=false on an
                    // existing file gives file with no access.
                    if (bTryToAccess == null)
                    {
                        bTryedToAccess = true;
                    }
                    else
                    {
                        bTryedToAccess = (bool)bTryToAccess;
                    }
                }
                else if (bCheckPathFile == false)
                {
                    bPathFile = false;
                    if (bTryToAccess == null)
                    {
                        bTryedToAccess = true;
                    }
                    else
                    {
                        bTryedToAccess = (bool)bTryToAccess;
                    }
                }
            }
            else
            {
                // Both hints were supplied and access is false, so they are used as given without
                // touching the disk.
                bPathFile = (bool)bFile;
                bTryedToAccess = (bool)bTryToAccess;
            }
            return MyShell_GetFileIcon.GetAssociatedIcon_Freeze(path, bPathFile, bLarge, bTryedToAccess);
        }

        public static string GetShellDescription(string path, bool? bFile, bool? bTryToAccess)
        {
            bool bPathFile = false;
            bool bTryedToAccess = false;
            // This uses the same resolution as GetShellIcon, so the icon and the description agree
            // for a given path and set of hints.
            if ((bTryToAccess == true) || (bTryToAccess == null) || (bFile == null))
            {
                bool? bCheckPathFile = IsPathFile(path);
                if (bCheckPathFile == null)
                {
                    if (bFile == null)
                    {
                        bPathFile = true;
                    }
                    else
                    {
                        bPathFile = (bool)bFile;
                    }
                    bTryedToAccess = false;
                }
                else if (bCheckPathFile == true)
                {
                    bPathFile = true;
                    if (bTryToAccess == null)
                    {
                        bTryedToAccess = true;
                    }
                    else
                    {
                        bTryedToAccess = (bool)bTryToAccess;
                    }
                }
                else if (bCheckPathFile == false)
                {
                    bPathFile = false;
                    if (bTryToAccess == null)
                    {
                        bTryedToAccess = true;
                    }
                    else
                    {
                        bTryedToAccess = (bool)bTryToAccess;
                    }
                }
            }
            else
            {
                bPathFile = (bool)bFile;
                bTryedToAccess = (bool)bTryToAccess;
            }
            return MyShell_GetFileDescription.GetFileDescription(path, bPathFile, bTryedToAccess);
        }
    }
}
