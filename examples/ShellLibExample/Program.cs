/*
 * A console program that takes a command as its first argument and a path as its second. It runs
 * the matching MyShell or ShellAddRecent call, or the extension-filter listing. An unknown or
 * missing command prints usage and returns 1; every recognised command returns 0.
 */
using System;
using System.Linq;
using ShellLib;
using ShellStub;

namespace ShellLibExample
{
    class Program
    {
        static int Main(string[] args)
        {
            // With no arguments the command is empty and reaches the default branch. With only a
            // command, the path is null, which recent-clear does not use.
            string command = args.Length > 0 ? args[0] : "";
            string path = args.Length > 1 ? args[1] : null;

            switch (command)
            {
                case "open":
                    MyShell.OpenFile(path);
                    break;
                case "explore":
                    MyShell.ExploreFolder(path);
                    break;
                case "properties":
                    MyShell.ShowProperties(path);
                    break;
                case "describe":
                    // When IsPathFile returns null, the ?. and ?? operators print "null" instead
                    // of a value.
                    Console.WriteLine("IsPathFile: " + (MyShell.IsPathFile(path)?.ToString() ?? "null"));
                    Console.WriteLine("Description: " + MyShell.GetShellDescription(path, null, null));
                    break;
                case "recent-add":
                    ShellAddRecent.AddToList(path);
                    break;
                case "recent-clear":
                    ShellAddRecent.ClearList();
                    break;
                case "filter":
                    // Every argument after the folder is an extension, so "filter docs txt md"
                    // passes {"txt", "md"}.
                    Filter(path, args.Skip(2).ToArray());
                    break;
                default:
                    Console.WriteLine("Usage: ShellLibExample open <file> | explore <folder> | properties <path> | describe <path>");
                    Console.WriteLine("       | recent-add <path> | recent-clear | filter <folder> <ext>...");
                    return 1;
            }
            return 0;
        }

        /// <summary>
        /// Asks the filter which kinds of items to list, as a folder browser does, then prints the
        /// items it shows.
        /// </summary>
        static void Filter(string folder, string[] extensions)
        {
            var filter = new FilterByExtension { ValidExtension = extensions };
            var shellFolder = new StandInShellFolder(folder);

            uint flags;
            // The filter is asked for the enumeration flags before any items are listed; the
            // folder pidl and window handle are passed as zero.
            filter.GetEnumFlags(shellFolder, IntPtr.Zero, IntPtr.Zero, out flags);
            foreach (IntPtr pidl in shellFolder.EnumItems(flags))
            {
                // ShouldShow returns an HRESULT; only 0 (S_OK) prints the item, and any other
                // value skips it.
                if (filter.ShouldShow(shellFolder, IntPtr.Zero, pidl) == 0)
                {
                    ShellApi.STRRET name;
                    shellFolder.GetDisplayNameOf(pidl, 0, out name);
                    string text;
                    // The pidl is passed so that a STRRET holding an offset into the item ID can
                    // be resolved.
                    ShellApi.StrRetToBSTR(ref name, pidl, out text);
                    Console.WriteLine(text);
                }
            }
        }
    }
}
