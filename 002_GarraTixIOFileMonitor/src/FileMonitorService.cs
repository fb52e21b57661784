/*
 * Watches one folder for one subscriber and hands the subscriber deduplicated batches of changes
 * on a dedicated background thread. The constructor builds a FileMonitorInfo and starts the
 * processing thread right away, but watching begins only when Start runs StartMonitoring on
 * another thread. The watcher's timer calls NewChangesAvailableHandler, which enqueues each batch.
 * ProcessingThread polls that queue every 100 ms and calls the subscriber. Availability changes go
 * to the subscriber through the thread pool instead. Dispose stops the watcher through Stop and
 * then sets _isDisposed, which ends the processing loop.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.IO;

namespace GarraTix.IO.FileMonitor
{
    public class FileMonitorService : IDisposable
    {
        string _folderPath;
        int _interval;
        IFileMonitorSubscriber _subscriber;
        FileMonitorInfo _info;
        bool _isStarted = false;
        bool _isStopped = false;
        private bool _isDisposed = false;
        object _locker = new object();

        /// <summary>
        /// Interval 10 is accepted and 9 is rejected. The folder's existence is not checked here; a
        /// missing folder only makes the watcher fail later, inside Start.
        /// </summary>
        public FileMonitorService(string folderPath, int interval, IFileMonitorSubscriber subscriber)
        {
            if (string.IsNullOrEmpty(folderPath))
            {
                throw new ArgumentException("folderPath");
            }
            if (interval < 10)
            {
                throw new ArgumentException("Interval must be larger than 10ms", "interval");
            }
            if (subscriber == null)
            {
                throw new ArgumentNullException("subscriber");
            }

            _folderPath = folderPath;
            _interval = interval;
            _subscriber = subscriber;

            _info = new FileMonitorInfo()
            {
                FolderPath = folderPath,
                Interval = interval,
                Subscriber = subscriber
            };

            // A background thread does not keep the process alive once foreground threads finish.
            Thread worker = new Thread(() =>
            {
                ProcessingThread();
            });
            worker.IsBackground = true;

            worker.Start();
        }

        /// <summary>
        /// Returns without waiting for the watcher. Any exception from StartMonitoring, such as a
        /// missing folder or a second Start, is swallowed, so the caller is never told that
        /// monitoring failed.
        /// </summary>
        public void Start()
        {
            Thread workerThread = new Thread(() =>
            {
                try
                {
                    // Under the lock that disposal takes, and skipped once stopped, so a Dispose
                    // that comes first leaves no watcher behind.
                    lock (_locker)
                    {
                        if (!_isStopped)
                            _info.StartMonitoring(NewChangesAvailableHandler, PathAvailabilityChangedHandler);
                    }
                }
                catch (Exception)
                {
                }
            });
            workerThread.IsBackground = true;
            workerThread.Start();
            // Set as soon as the thread is launched, so Stop treats the service as started even if
            // StartMonitoring later fails.
            _isStarted = true;
        }

        /// <summary>
        /// Runs at most once, and only after Start. _isStopped is set before the disposal thread is
        /// launched, so a Start thread that has not yet taken _locker skips creating the watcher.
        /// </summary>
        void Stop()
        {
            if (_isStarted)
            {
                if (!_isStopped)
                {
                    _isStopped = true;

                    Thread workerThread = new Thread(() =>
                    {
                        try
                        {
                            lock (_locker)
                            {
                                _info.Dispose();
                            }
                        }
                        catch (Exception)
                        {
                        }
                    });
                    workerThread.IsBackground = true;
                    workerThread.Start();
                }
            }
        }

        void AddFolderToMonitoring(string folderPath, int interval, IFileMonitorSubscriber subscriber)
        {
            _info.StartMonitoring(NewChangesAvailableHandler, PathAvailabilityChangedHandler);
        }

        /// <summary>
        /// Shared between the watcher's timer thread, which enqueues, and ProcessingThread, which
        /// dequeues. Both access it under _workerThreadLocker.
        /// </summary>
        Queue<ChangeProcessingItem> ItemsToProcess = new Queue<ChangeProcessingItem>();

        /// <summary>
        /// Runs on the watcher's timer thread while that watcher holds its own lock. It only
        /// enqueues, so a slow subscriber never delays the next tick.
        /// </summary>
        void NewChangesAvailableHandler(IList<FileChangeInfo> changes, FileMonitorInfo info)
        {
            lock (_workerThreadLocker)
            {
                ItemsToProcess.Enqueue(new ChangeProcessingItem()
                {
                    Changes = changes,
                    Info = info
                });
            }
        }

        private class ChangeProcessingItem
        {
            public IList<FileChangeInfo> Changes;
            public FileMonitorInfo Info;
        }

        object _workerThreadLocker = new object();

        /// <summary>
        /// Each pass sleeps 100 ms and then drains the whole queue. Items are dequeued under the
        /// lock but processed outside it, so the enqueuing side is never blocked by a subscriber.
        /// After _isDisposed is set, the loop exits on its next check, and anything left in the
        /// queue is never delivered.
        /// </summary>
        void ProcessingThread()
        {
            while (true)
            {
                if (!_isDisposed)
                {
                    Thread.Sleep(100);
                    while (true)
                    {
                        ChangeProcessingItem e = null;

                        lock (_workerThreadLocker)
                        {
                            if (ItemsToProcess.Count > 0)
                            {
                                e = ItemsToProcess.Dequeue();
                            }
                            else
                            {
                                break;
                            }
                        }
                        if (e != null)
                        {
                            ProcessItem(e);
                        }
                    }
                }
                else
                {
                    break;
                }
            }
        }

        /// <summary>
        /// Keeps the first change for each pair of kind and path, with paths compared ordinal
        /// ignoring case, and preserves their order. For example, Created a.txt, Created A.TXT and
        /// Deleted a.txt become Created a.txt and Deleted a.txt. Renames are compared only by their
        /// new path.
        /// </summary>
        void ProcessItem(ChangeProcessingItem itemToProcess)
        {
            List<FileChangeInfo> changesToProcess = new List<FileChangeInfo>();

            foreach (var c in itemToProcess.Changes)
            {
                bool isFound = false;

                for (int i = 0; i < changesToProcess.Count; i++)
                {
                    if (changesToProcess[i].FileChange == c.FileChange && string.Compare(changesToProcess[i].FullPath, c.FullPath, StringComparison.OrdinalIgnoreCase) == 0)
                    {
                        isFound = true;
                        break;
                    }
                }

                if (!isFound)
                {
                    changesToProcess.Add(c);
                }
            }

            // A failing subscriber must not end the processing thread.
            try
            {
                itemToProcess.Info.Subscriber.OnNewChanges(changesToProcess);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Each notification runs as its own thread-pool item. Notifications can therefore overlap
        /// OnNewChanges and reach the subscriber in a different order than they occurred.
        /// </summary>
        void PathAvailabilityChangedHandler(FileMonitorInfo info, bool isExist)
        {
            ThreadPool.QueueUserWorkItem((o) =>
            {
                try
                {
                    info.Subscriber.OnFolderAvailabilityChanged(isExist, info.FolderPath);
                }
                catch (Exception)
                {
                }
            });
        }

        void ErrorHappenedHandler(FileMonitorInfo info, ErrorEventArgs e)
        {
            ThreadPool.QueueUserWorkItem((o) =>
            {
            });
        }

        private object _disposeLock = new object();

        /// <summary>
        /// A second call throws InvalidOperationException. Stop runs before _isDisposed is set, so
        /// the watcher's disposal is already queued when the processing loop sees the flag.
        /// </summary>
        public void Dispose()
        {
            lock (_disposeLock)
            {
                if (_isDisposed)
                {
                    throw new InvalidOperationException("Object is already disposed");
                }

                Stop();

                _isDisposed = true;
            }
        }
    }
}
