/*
 * Adds paths to the shell's recent documents list through SHAddToRecentDocs, or clears that list.
 */
using System;

namespace ShellLib
{
    public class ShellAddRecent
    {
        public enum ShellAddRecentDocs
        {
            SHARD_PIDL = 0x00000001,
            SHARD_PATHA = 0x00000002,
            SHARD_PATHW = 0x00000003
        }

        public static void AddToList(string path)
        {
            // SHARD_PATHW passes the path as a wide string.
            ShellApi.SHAddToRecentDocs((uint)ShellAddRecentDocs.SHARD_PATHW, path);
        }

        public static void ClearList()
        {
            // A null item with the PIDL flag tells the shell to clear the list.
            ShellApi.SHAddToRecentDocs((uint)ShellAddRecentDocs.SHARD_PIDL, IntPtr.Zero);
        }

    }
}
