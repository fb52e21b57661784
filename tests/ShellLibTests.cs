/*
 * Tests MyShell, ShellAddRecent and FilterByExtension on a fresh temp folder for each test,
 * pointing SHELL_STUB_LOG at a log inside it. Requests reads the log back as one line per shell
 * request. The tests cover which calls reach the shell, the descriptions and tri-state file checks
 * for paths, the recent-documents list, and which items the extension filter shows when it runs
 * over a StandInShellFolder.
 */
using System;
using System.IO;
using System.Linq;
using ShellLib;
using ShellStub;
using Xunit;

namespace Tests
{
    // The stand-in shell writes what it is asked to the files named by SHELL_STUB_LOG and
    // SHELL_STUB_RECENT.
    public class ShellLibTests : IDisposable
    {
        readonly string folder = Path.Combine(Path.GetTempPath(), "shell-" + Guid.NewGuid().ToString("N"));
        readonly string log;

        public ShellLibTests()
        {
            Directory.CreateDirectory(folder);
            log = Path.Combine(folder, "shell.log");
            Environment.SetEnvironmentVariable("SHELL_STUB_LOG", log);
        }

        public void Dispose()
        {
            // Environment variables are process-wide, so clearing them keeps this test's file
            // paths out of the next test.
            Environment.SetEnvironmentVariable("SHELL_STUB_LOG", null);
            Environment.SetEnvironmentVariable("SHELL_STUB_RECENT", null);
            Directory.Delete(folder, true);
        }

        string[] Requests()
        {
            // A log that was never written means no request arrived; the empty array lets
            // Assert.Empty pass.
            return File.Exists(log) ? File.ReadAllLines(log) : new string[0];
        }

        string CreateFile(string name)
        {
            string path = Path.Combine(folder, name);
            File.WriteAllText(path, "x");
            return path;
        }

        [Fact]
        public void OpenExploreAndPropertiesReachTheShell()
        {
            string file = CreateFile("report.txt");

            MyShell.OpenFile(file);
            MyShell.ExploreFolder(folder);
            MyShell.ShowProperties(file);

            // Each request is one line holding the verb, a tab and the path, in call order.
            Assert.Equal(new[] { "open\t" + file, "explore\t" + folder, "properties\t" + file }, Requests());
        }

        [Fact]
        public void AMissingFileReachesNothing()
        {
            string missing = Path.Combine(folder, "missing.txt");

            MyShell.OpenFile(missing);
            MyShell.ShowProperties(missing);

            Assert.Empty(Requests());
        }

        [Fact]
        public void GetShellDescriptionNamesTheType()
        {
            // With no hints and the path on disk, a file is described as its extension in capitals
            // plus " File", and a directory as "File folder".
            Assert.Equal("TXT File", MyShell.GetShellDescription(CreateFile("notes.txt"), null, null));
            Assert.Equal("File folder", MyShell.GetShellDescription(folder, null, null));
            // No disk access: the hint alone makes it a folder.
            Assert.Equal("File folder", MyShell.GetShellDescription(Path.Combine(folder, "absent.txt"), false, false));
            // Not on disk and no hint: taken as a file.
            Assert.Equal("DOC File", MyShell.GetShellDescription(Path.Combine(folder, "absent.doc"), null, true));
        }

        [Fact]
        public void IsPathFileTellsFileFolderAndNeither()
        {
            Assert.True(MyShell.IsPathFile(CreateFile("a.txt")));
            Assert.False(MyShell.IsPathFile(folder));
            // A path that is neither a file nor a folder gives null rather than false.
            Assert.Null(MyShell.IsPathFile(Path.Combine(folder, "absent")));
        }

        [Fact]
        public void AddToListThenClearList()
        {
            string recent = Path.Combine(folder, "recent.txt");
            // Set only in this test; Dispose clears it again.
            Environment.SetEnvironmentVariable("SHELL_STUB_RECENT", recent);
            string file = CreateFile("doc.txt");

            ShellAddRecent.AddToList(file);
            Assert.Equal(new[] { file }, File.ReadAllLines(recent));

            ShellAddRecent.ClearList();
            // ClearList must leave the recent file in place but empty, or ReadAllLines would
            // throw.
            Assert.Empty(File.ReadAllLines(recent));
        }

        [Fact]
        public void FilterByExtensionShowsFoldersAndMatchingFiles()
        {
            // A folder whose name ends in .doc must still be shown, so folders are not filtered by
            // extension.
            Directory.CreateDirectory(Path.Combine(folder, "sub.doc"));
            CreateFile("upper.TXT");
            CreateFile("lower.txt");
            CreateFile("other.md");
            // A file named just "txt" has no extension and is expected to be hidden.
            CreateFile("txt");
            var filter = new FilterByExtension { ValidExtension = new[] { "txt" } };
            var shellFolder = new StandInShellFolder(folder);

            uint flags;
            // The filter picks the enumeration flags; the assert below expects both the folder and
            // non-folder flags.
            filter.GetEnumFlags(shellFolder, IntPtr.Zero, IntPtr.Zero, out flags);
            var shown = shellFolder.EnumItems(flags)
                .Where(pidl => filter.ShouldShow(shellFolder, IntPtr.Zero, pidl) == 0)
                .Select(pidl =>
                {
                    ShellApi.STRRET name;
                    shellFolder.GetDisplayNameOf(pidl, 0, out name);
                    string text;
                    ShellApi.StrRetToBSTR(ref name, pidl, out text);
                    return text;
                });

            Assert.Equal(0x20u | 0x40u, flags);
            // Ordinal order puts "lower.txt", then "sub.doc", then "upper.TXT". The upper-case
            // extension being shown means matching ignores case, while other.md and "txt" stay
            // out.
            Assert.Equal(new[] { "lower.txt", "sub.doc", "upper.TXT" }, shown.OrderBy(n => n, StringComparer.Ordinal));
        }
    }
}
