/*
 * Holds one recorded file change: its kind, current path and name, and for renames the old ones.
 */
namespace GarraTix.IO.FileMonitor
{
    public class FileChangeInfo
    {
        public FileChange FileChange { get; set; }
        public string FullPath { get; set; }
        public string Name { get; set; }
        public string OldFullPath { get; set; }
        public string OldName { get; set; }
    }
}
