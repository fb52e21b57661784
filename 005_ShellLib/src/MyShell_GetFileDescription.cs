/*
 * Gets the shell's type name for a path, such as "Text Document" or "File folder", through
 * SHGetFileInfo. When access is off, the shell is told to use the given file or directory
 * attribute instead of reading the path, so paths that do not exist work too.
 */
namespace ShellLib
{
    class MyShell_GetFileDescription
    {
        public static string GetFileDescription(string filePath, bool isFile, bool bTryToAccess)
        {
            MyShell_GetFileIcon.SHFILEINFO shfi = new MyShell_GetFileIcon.SHFILEINFO(true);
            int clbFileInfo = System.Runtime.InteropServices.Marshal.SizeOf(shfi);

            MyShell_GetFileIcon.SHGFI flags = MyShell_GetFileIcon.SHGFI.TypeName;
            if (!bTryToAccess)
            {
                flags = flags | MyShell_GetFileIcon.SHGFI.UseFileAttributes;
            }
            int attribute = isFile ? MyShell_GetFileIcon.FILE_ATTRIBUTE_NORMAL : MyShell_GetFileIcon.FILE_ATTRIBUTE_DIRECTORY;

            MyShell_GetFileIcon.SHGetFileInfo(filePath, attribute, out shfi, (uint)clbFileInfo, flags);
            return shfi.szTypeName;
        }
    }
}
