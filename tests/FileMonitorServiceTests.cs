/*
 * Tests FileMonitorService against a fresh, uniquely named temp folder; xUnit builds a new
 * instance for each test. A recording subscriber stores every batch and availability report under
 * a lock on itself, because the service calls it from other threads while the test thread reads.
 * Each test starts the service, acts on the folder, then polls with WaitFor until the expected
 * report shows up. Together the tests check the fields and order of create, rename and delete
 * reports, how a create followed by a write is merged, and availability when the folder is deleted
 * and recreated. They also check survival of a throwing subscriber, Dispose behaviour and
 * constructor argument checks.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using GarraTix.IO.FileMonitor;
using Xunit;

namespace Tests
{
    public class FileMonitorServiceTests : IDisposable
    {
        class RecordingSubscriber : IFileMonitorSubscriber
        {
            public readonly List<IList<FileChangeInfo>> Batches = new List<IList<FileChangeInfo>>();
            public readonly List<Tuple<bool, string>> Availability = new List<Tuple<bool, string>>();
            /// <summary>
            /// Each batch is recorded before the throw, so a test can still see a batch whose
            /// delivery failed.
            /// </summary>
            public bool Throws;

            public void OnFolderAvailabilityChanged(bool isExists, string folderPath)
            {
                lock (this) Availability.Add(Tuple.Create(isExists, folderPath));
            }

            public void OnNewChanges(IList<FileChangeInfo> changes)
            {
                lock (this) Batches.Add(changes);
                if (Throws) throw new InvalidOperationException("subscriber failed");
            }

            public List<FileChangeInfo> Changes
            {
                // Returns a flattened copy, so callers can search it without holding the lock
                // while the service keeps adding batches.
                get { lock (this) return Batches.SelectMany(b => b).ToList(); }
            }
        }

        /// <summary>
        /// The "N" Guid format makes a fresh folder name for every test instance, so tests never
        /// share files.
        /// </summary>
        readonly string folder = Path.Combine(Path.GetTempPath(), "fm-" + Guid.NewGuid().ToString("N"));
        readonly RecordingSubscriber subscriber = new RecordingSubscriber();
        FileMonitorService service;

        public FileMonitorServiceTests()
        {
            Directory.CreateDirectory(folder);
        }

        public void Dispose()
        {
            // The existence check covers a folder that is gone, for example when the availability
            // test fails after deleting it but before recreating it.
            if (Directory.Exists(folder))
                Directory.Delete(folder, true);
        }

        void StartService()
        {
            // A value of 50 passes the constructor's range check, which rejects 9 in
            // ConstructorRejectsBadArguments.
            service = new FileMonitorService(folder, 50, subscriber);
            service.Start();
            // Start creates the watcher on a background thread.
            Thread.Sleep(500);
        }

        /// <summary>
        /// Polls up to 100 times at 50 ms, about five seconds, then tests the condition once more.
        /// A timeout therefore returns false and fails the surrounding Assert.True.
        /// </summary>
        static bool WaitFor(Func<bool> condition)
        {
            for (int i = 0; i < 100 && !condition(); i++)
                Thread.Sleep(50);
            return condition();
        }

        [Fact]
        public void CreateRenameAndDeleteArriveInOrder()
        {
            StartService();
            string a = Path.Combine(folder, "a.txt"), b = Path.Combine(folder, "b.txt");

            File.WriteAllText(a, "x");
            Assert.True(WaitFor(() => subscriber.Changes.Any(c => c.FileChange == FileChange.Created && c.FullPath == a)));
            // Mono's File.Move links and unlinks; Directory.Move renames the file.
            Directory.Move(a, b);
            Assert.True(WaitFor(() => subscriber.Changes.Any(c => c.FileChange == FileChange.Renamed)));
            File.Delete(b);
            Assert.True(WaitFor(() => subscriber.Changes.Any(c => c.FileChange == FileChange.Deleted)));

            // Single also asserts that exactly one Renamed change was reported for the move.
            var renamed = subscriber.Changes.Single(c => c.FileChange == FileChange.Renamed);
            Assert.Equal("b.txt", renamed.Name);
            Assert.Equal(b, renamed.FullPath);
            Assert.Equal("a.txt", renamed.OldName);
            Assert.Equal(a, renamed.OldFullPath);
            Assert.Equal(b, subscriber.Changes.Single(c => c.FileChange == FileChange.Deleted).FullPath);
            service.Dispose();
        }

        [Fact]
        public void CreatedAndWrittenFileIsOneCreatedInItsBatch()
        {
            StartService();
            string a = Path.Combine(folder, "a.txt");
            // Creating the file and then writing a byte makes both a create and a write; the test
            // expects them merged into one Created report.
            using (var stream = File.Create(a))
            {
                stream.WriteByte(1);
            }
            Assert.True(WaitFor(() => subscriber.Changes.Any(c => c.FullPath == a)));
            // The extra wait lets any later batch for the same file arrive before the checks.
            Thread.Sleep(300);

            lock (subscriber)
            {
                // The lock is held while enumerating, because the service may append a batch
                // during the check.
                Assert.All(subscriber.Batches, batch => Assert.True(batch.Count(c => c.FullPath == a) <= 1));
            }
            // Every change across all batches must be Created, so no separate Changed report for
            // the write may arrive.
            Assert.All(subscriber.Changes, c => Assert.Equal(FileChange.Created, c.FileChange));
            service.Dispose();
        }

        [Fact]
        public void FolderAvailabilityFollowsTheFolder()
        {
            StartService();
            Directory.Delete(folder, true);
            // Tuple equality compares by value, so a new tuple matches the recorded one.
            Assert.True(WaitFor(() => { lock (subscriber) return subscriber.Availability.Contains(Tuple.Create(false, folder)); }));

            Directory.CreateDirectory(folder);
            Assert.True(WaitFor(() => { lock (subscriber) return subscriber.Availability.Contains(Tuple.Create(true, folder)); }));
            service.Dispose();
        }

        [Fact]
        public void ASubscriberThatThrowsStillHearsLaterChanges()
        {
            // Set before Start, so the very first delivery throws.
            subscriber.Throws = true;
            StartService();
            File.WriteAllText(Path.Combine(folder, "a.txt"), "x");
            Assert.True(WaitFor(() => subscriber.Changes.Any(c => c.Name == "a.txt")));
            File.WriteAllText(Path.Combine(folder, "b.txt"), "x");
            // A report for b.txt shows that the service kept delivering after the subscriber
            // threw.
            Assert.True(WaitFor(() => subscriber.Changes.Any(c => c.Name == "b.txt")));
            service.Dispose();
        }

        [Fact]
        public void DisposeStopsBatchesAndRefusesASecondDispose()
        {
            StartService();
            service.Dispose();
            // The count is taken after a pause, so any batch already in flight when Dispose ran is
            // included in the baseline.
            Thread.Sleep(300);
            int batches = subscriber.Batches.Count;

            File.WriteAllText(Path.Combine(folder, "late.txt"), "x");
            Thread.Sleep(500);

            Assert.Equal(batches, subscriber.Batches.Count);
            // Disposing a second time must throw rather than be ignored.
            Assert.Throws<InvalidOperationException>(() => service.Dispose());
        }

        [Fact]
        public void ConstructorRejectsBadArguments()
        {
            // One case for each argument: an empty folder path, 9 for the second argument, and a
            // null subscriber.
            Assert.Throws<ArgumentException>(() => new FileMonitorService("", 100, subscriber));
            Assert.Throws<ArgumentException>(() => new FileMonitorService(folder, 9, subscriber));
            Assert.Throws<ArgumentNullException>(() => new FileMonitorService(folder, 100, null));
        }
    }
}
