/*
 * Gathers FileSystemWatcher events for one folder into a buffer and flushes them in batches on a
 * timer. The change handlers append to Changes under _locker. Every Interval ms, TimerTick hands a
 * copy of that buffer to NewChangesAvailable, clears it, and polls whether the folder exists,
 * raising PathAvailabilityChanged only when the answer flips. Dispose stops the timer and the
 * watcher and detaches the batch event.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;

namespace GarraTix.IO.FileMonitor
{
    public class FileSystemWatcherEx : IDisposable
    {
        FileMonitorInfo _info;
        FileSystemWatcher _fileSystemWatcher;
        /// <summary>
        /// Pending changes since the last tick, guarded by _locker.
        /// </summary>
        List<FileChangeInfo> Changes = new List<FileChangeInfo>();
        Timer _timer;

        public event NewChangesAvailableHandler NewChangesAvailable;
        public event PathAvailabilityChangedHandler PathAvailabilityChanged;
        public event ErrorHappenedHandler ErrorHappened;
        private bool _isDisposed = false;

        public FileSystemWatcherEx(FileMonitorInfo info)
        {
            _info = info;
            Init();
        }

        object _locker = new object();
        /// <summary>
        /// Starts true, so the first tick raises PathAvailabilityChanged only if the folder is
        /// found missing.
        /// </summary>
        bool _previousExists = true;

        /// <summary>
        /// Timer callbacks run on pool threads and can overlap when a tick outlasts the interval.
        /// _locker serialises them with each other and with AddNewChange.
        /// </summary>
        private void TimerTick(object o)
        {
            if (_isDisposed)
            {
                return;
            }

            lock (_locker)
            {
                if (Changes.Count > 0)
                {
                    if (NewChangesAvailable != null)
                    {
                        // A copy is passed, so the Clear below does not empty the receiver's list.
                        NewChangesAvailable(Changes.ToList(), _info);
                    }

                    Changes.Clear();
                }

                bool currentExists = false;

                try
                {
                    bool isUnc = false;
                    // A path starting with two backslashes and longer than two characters is never
                    // probed, so it always counts as unavailable.
                    if (!string.IsNullOrEmpty(_info.FolderPath) && _info.FolderPath.StartsWith("\\\\") && _info.FolderPath.Length > 2)
                    {
                        isUnc = true;
                    }
                    if (!isUnc  && new DirectoryInfo(_info.FolderPath).Exists)
                    {
                        currentExists = true;
                    }
                }
                catch (Exception)
                {
                }
                if (_previousExists != currentExists)
                {
                    _previousExists = currentExists;
                    if (PathAvailabilityChanged != null)
                    {
                        PathAvailabilityChanged(_info, currentExists);
                    }
                }
            }
        }

        void Init()
        {
            // A due time of 0 fires the first tick at once, possibly before the watcher is
            // configured. With Changes still empty, that tick only checks whether the folder
            // exists.
            _timer = new Timer(TimerTick, null, 0, _info.Interval);
            _fileSystemWatcher = new FileSystemWatcher();
            // Setting Path throws if the folder does not exist, which aborts construction; the
            // timer is stopped first, as no caller holds this object to dispose it.
            try
            {
                _fileSystemWatcher.Path = _info.FolderPath;
            }
            catch
            {
                _timer.Dispose();
                throw;
            }
            _fileSystemWatcher.Created += _fileSystemWatcher_Created;
            _fileSystemWatcher.Deleted += _fileSystemWatcher_Deleted;
            _fileSystemWatcher.Changed += _fileSystemWatcher_Changed;
            _fileSystemWatcher.Renamed += _fileSystemWatcher_Renamed;
            _fileSystemWatcher.Error += _fileSystemWatcher_Error;

            // Raising is enabled only after every handler is attached, so no event is lost to a
            // missing handler.
            _fileSystemWatcher.EnableRaisingEvents = true;
        }

        private void _fileSystemWatcher_Error(object sender, ErrorEventArgs e)
        {
            if (ErrorHappened != null)
            {
                ErrorHappened(_info, e);
            }
        }

        private void _fileSystemWatcher_Renamed(object sender, RenamedEventArgs e)
        {
            AddNewChange(FileChange.Renamed, e.Name, e.FullPath, e.OldName, e.OldFullPath);
        }

        private void _fileSystemWatcher_Changed(object sender, FileSystemEventArgs e)
        {
            AddNewChange(FileChange.Created, e.Name, e.FullPath);
        }

        private void _fileSystemWatcher_Deleted(object sender, FileSystemEventArgs e)
        {
            AddNewChange(FileChange.Deleted, e.Name, e.FullPath);
        }

        private void _fileSystemWatcher_Created(object sender, FileSystemEventArgs e)
        {
            AddNewChange(FileChange.Created, e.Name, e.FullPath);
        }

        /// <summary>
        /// Called on FileSystemWatcher's event threads. The lock keeps Add from racing the timer's
        /// copy and Clear.
        /// </summary>
        void AddNewChange(FileChange change, string name, string path, string oldName = null, string oldFullPath = null)
        {
            FileChangeInfo info = new FileChangeInfo()
            {
                FullPath = path,
                Name = name,
                OldName = oldName,
                OldFullPath = oldFullPath,
                FileChange = change
            };

            lock (_locker)
            {
                Changes.Add(info);
            }
        }

        /// <summary>
        /// The timer is disposed first so no new ticks start. A tick already running can still
        /// finish, which is why the event is cleared under the lock.
        /// </summary>
        void DeInit()
        {
            _timer.Dispose();
            _fileSystemWatcher.EnableRaisingEvents = false;
            _fileSystemWatcher.Created -= _fileSystemWatcher_Created;
            _fileSystemWatcher.Deleted -= _fileSystemWatcher_Deleted;
            _fileSystemWatcher.Changed -= _fileSystemWatcher_Changed;
            _fileSystemWatcher.Renamed -= _fileSystemWatcher_Renamed;
            _fileSystemWatcher.Error -= _fileSystemWatcher_Error;

            _fileSystemWatcher.Dispose();

            // Only NewChangesAvailable is cleared; the other event subscriptions remain. It is
            // cleared under the lock, so a running tick never invokes it after its null check.
            lock (_locker)
            {
                NewChangesAvailable = null;
            }
        }

        /// <summary>
        /// _isDisposed is set before DeInit so that any tick starting during teardown returns at
        /// once.
        /// </summary>
        public void Dispose()
        {
            if (!_isDisposed)
            {
                _isDisposed = true;

                DeInit();
            }
        }

        public delegate void NewChangesAvailableHandler(IList<FileChangeInfo> changes, FileMonitorInfo info);
        public delegate void PathAvailabilityChangedHandler(FileMonitorInfo info, bool isExist);
        public delegate void ErrorHappenedHandler(FileMonitorInfo info, ErrorEventArgs e);
    }

    public enum FileChange
    {
        Created,
        Deleted,
        Changed,
        Renamed
    }
}
