/*
 * Runs one shell verb, such as "open" or "explore", on a path through ShellApi.ShellExecute.
 */
using System;

namespace ShellLib
{
    public class ShellExecute
    {
        internal const int SW_SHOWNORMAL = 1;

        public string Verb;
        public string Path;

        public void Execute()
        {
            ShellApi.ShellExecute(IntPtr.Zero, Verb, Path, null, null, SW_SHOWNORMAL);
        }
    }
}
