/*
 * Produces a frozen WPF BitmapSource of the shell's icon for a path by calling SHGetFileInfo. When
 * access is off, the shell is told to use the given file or directory attribute instead of reading
 * the path. It then returns the generic icon for that kind and extension, which also works for
 * paths that do not exist. The native icon handle is turned into a WPF bitmap and destroyed, and
 * the bitmap is frozen before it is returned.
 */
using System;
using System.Linq;
using System.Windows.Media.Imaging;
using System.Drawing;
using System.Windows.Interop;
using System.Windows;
using System.Runtime.InteropServices;

namespace ShellLib
{
    class MyShell_GetFileIcon
    {
        /// <summary>
        /// Mirrors the native SHFILEINFO layout. The fixed string sizes of 260 and 80 make
        /// Marshal.SizeOf give the byte count the shell expects in cbfileInfo.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
        internal struct SHFILEINFO
        {
            /// <summary>
            /// C# structs of this language version cannot declare a parameterless constructor, so a
            /// dummy bool parameter gives one that sets every field. The value of b is ignored.
            /// </summary>
            public SHFILEINFO(bool b)
            {
                hIcon = IntPtr.Zero; iIcon = 0; dwAttributes = 0; szDisplayName = ""; szTypeName = "";
            }
            public IntPtr hIcon;
            public int iIcon;
            public uint dwAttributes;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = MAX_PATH)]
            public string szDisplayName;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = MAX_TYPE)]
            public string szTypeName;
        };

        [DllImport("shell32.dll", EntryPoint = "SHGetFileInfo",
            CharSet = CharSet.Auto)]
        internal static extern Int32 SHGetFileInfo(string pszPath,
            Int32 dwFileAttributes,
            out SHFILEINFO psfi,
            uint cbfileInfo, SHGFI uFlags);


        /// <summary>
        /// Values combine bitwise. LargeIcon is zero, so a large icon is returned whenever
        /// SmallIcon is not set.
        /// </summary>
        [Flags]
        internal enum SHGFI
        {
            /// <summary>get icon</summary>
            Icon = 0x000000100,
            /// <summary>get display name</summary>
            DisplayName = 0x000000200,
            /// <summary>get type name</summary>
            TypeName = 0x000000400,
            /// <summary>get attributes</summary>
            Attributes = 0x000000800,
            /// <summary>get icon location</summary>
            IconLocation = 0x000001000,
            /// <summary>return exe type</summary>
            ExeType = 0x000002000,
            /// <summary>get system icon index</summary>
            SysIconIndex = 0x000004000,
            /// <summary>put a link overlay on icon</summary>
            LinkOverlay = 0x000008000,
            /// <summary>show icon in selected state</summary>
            Selected = 0x000010000,
            /// <summary>get only specified attributes</summary>
            Attr_Specified = 0x000020000,
            /// <summary>get large icon</summary>
            LargeIcon = 0x000000000,
            /// <summary>get small icon</summary>
            SmallIcon = 0x000000001,
            /// <summary>get open icon</summary>
            OpenIcon = 0x000000002,
            /// <summary>get shell size icon</summary>
            ShellIconize = 0x000000004,
            /// <summary>pszPath is a pidl</summary>
            PIDL = 0x000000008,
            /// <summary>use passed dwFileAttribute</summary>
            UseFileAttributes = 0x000000010,
            /// <summary>apply the appropriate overlays</summary>
            AddOverlays = 0x000000020,
            /// <summary>Get the index of the overlay
            /// in the upper 8 bits of the iIcon
            /// </summary>
            OverlayIndex = 0x000000040,
        }

        private const int MAX_PATH = 260;
        private const int MAX_TYPE = 80;
        //支持Directory或File的图标
        //自动根据路径是文件夹或文件选择图标
        //https://stackoverflow.com/questions/1373655/get-a-filetype-icon-from-its-extension-in-c-sharp
        public const int FILE_ATTRIBUTE_DIRECTORY = 0x00000010;
        /// <summary>
        /// These attributes are only used when UseFileAttributes is set; otherwise the shell reads
        /// the real item.
        /// </summary>
        public const int FILE_ATTRIBUTE_NORMAL = 0x00000080;

        [DllImport("user32.dll", EntryPoint = "DestroyIcon",
            CharSet = CharSet.Auto)]
        private static extern bool DestroyIcon(IntPtr hIcon);


        public static BitmapSource GetShortcutIcon(string filePath)
        {
            return null;
        }


        public static BitmapSource GetAssociatedIcon_Freeze(string filePath, bool isFile, bool large, bool bTryToAccess)
        {
            SHFILEINFO shfi = new SHFILEINFO(true);
            //Marshal.SizeOf计算SHFILEINFO的长度
            int clbFileInfo = Marshal.SizeOf(shfi);

            SHGFI flags = SHGFI.Icon;
            // Without UseFileAttributes the shell inspects the actual item, so an item with its
            // own icon shows it. With the flag set, only the extension and the attribute decide
            // the icon.
            if (!bTryToAccess)
            {
                flags = flags | SHGFI.UseFileAttributes;
            }
            int attribute;
            if (isFile)
            {
                attribute = FILE_ATTRIBUTE_NORMAL;
            }
            else
            {
                attribute = FILE_ATTRIBUTE_DIRECTORY;
            }
            // For example, large=false and bTryToAccess=false give Icon | UseFileAttributes |
            // SmallIcon.
            if (!large)
                flags |= SHGFI.SmallIcon;

            BitmapSource ico = null;
            try
            {
                // The return value is not checked. Any exception in this block is swallowed and
                // leaves ico null, so callers must handle a null icon.
                SHGetFileInfo(filePath, attribute,
                out shfi, (uint)clbFileInfo, flags);
                // The bitmap is built before DestroyIcon runs, because that call releases the
                // handle this line reads from.
                ico = System.Windows.Interop.Imaging.CreateBitmapSourceFromHIcon(System.Drawing.Icon.FromHandle(shfi.hIcon).Handle, System.Windows.Int32Rect.Empty, System.Windows.Media.Imaging.BitmapSizeOptions.FromEmptyOptions());
                // Releases the icon handle that SHGetFileInfo created for this call.
                DestroyIcon(shfi.hIcon);
                // Freezing makes the bitmap read-only, so it can be used from threads other than
                // the one that created it.
                ico.Freeze();

            }
            catch (Exception)
            {
            }
            return ico;
        }
    }
}
