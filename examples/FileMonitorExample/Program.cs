/*
 * A console program that watches the folder named by the first argument. It creates a
 * FileMonitorService with that folder, an interval in milliseconds and a PrintingSubscriber,
 * starts it, and prints what the subscriber receives until Enter is pressed.
 */
using System;
using System.Collections.Generic;
using GarraTix.IO.FileMonitor;

namespace FileMonitorExample
{
    /// <summary>
    /// Prints every change and availability change the monitor reports.
    /// </summary>
    class PrintingSubscriber : IFileMonitorSubscriber
    {
        public void OnFolderAvailabilityChanged(bool isExists, string folderPath)
        {
            // With isExists true this prints, for example, "Available: C:\data".
            Console.WriteLine((isExists ? "Available: " : "Unavailable: ") + folderPath);
        }

        public void OnNewChanges(IList<FileChangeInfo> changes)
        {
            foreach (var change in changes)
            {
                // Renames print both names, for example "Renamed: a.txt -> b.txt"; every other
                // kind prints only the current name.
                if (change.FileChange == FileChange.Renamed)
                    Console.WriteLine(change.FileChange + ": " + change.OldName + " -> " + change.Name);
                else
                    Console.WriteLine(change.FileChange + ": " + change.Name);
            }
        }
    }

    class Program
    {
        static int Main(string[] args)
        {
            if (args.Length < 1)
            {
                Console.WriteLine("Usage: FileMonitorExample <folder> [interval ms]");
                return 1;
            }
            // An optional second argument sets the interval; without it, 500 ms is used.
            int interval = args.Length > 1 ? int.Parse(args[1]) : 500;

            var service = new FileMonitorService(args[0], interval, new PrintingSubscriber());
            service.Start();
            Console.WriteLine("Monitoring " + args[0] + ", press Enter to stop.");
            Console.ReadLine();
            // The service is disposed only after Enter is read, and the program returns 0; a
            // missing folder argument returns 1 earlier.
            service.Dispose();
            return 0;
        }
    }
}
