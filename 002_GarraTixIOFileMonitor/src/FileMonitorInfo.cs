/*
 * Describes one monitored folder (path, polling interval and subscriber) and owns at most one
 * FileSystemWatcherEx, created by StartMonitoring. StartMonitoring builds the watcher and attaches
 * the caller's two handlers, and Dispose releases the watcher if one was created.
 */
using System;

namespace GarraTix.IO.FileMonitor
{
	public class FileMonitorInfo : IDisposable
	{
		public string FolderPath;
		public int Interval;
		public IFileMonitorSubscriber Subscriber;
		FileSystemWatcherEx _watcher;

		/// <summary>
		/// The path matches ignoring case, and the subscriber must be the same reference, since ==
		/// on an interface type compares references.
		/// </summary>
		public bool IsEqual(string folderPath, IFileMonitorSubscriber subscriber)
		{
			if (string.Compare(FolderPath, folderPath, true) == 0 && subscriber == Subscriber)
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// A second call throws InvalidOperationException. If the watcher's constructor throws, for
		/// example on a missing folder, _watcher stays null.
		/// </summary>
		public void StartMonitoring(FileSystemWatcherEx.NewChangesAvailableHandler handler, FileSystemWatcherEx.PathAvailabilityChangedHandler pathAvailabilityChangedHandler)
		{
			if (_watcher == null)
			{
				_watcher = new FileSystemWatcherEx(this);

				_watcher.NewChangesAvailable += handler;
				_watcher.PathAvailabilityChanged += pathAvailabilityChangedHandler;
			}
			else
			{
				throw new InvalidOperationException("Monitoring already started");
			}
		}

		/// <summary>
		/// Makes Dispose a no-op after the first call.
		/// </summary>
		bool isDisposed = false;

		public void Dispose()
		{
			if (!isDisposed)
			{
				isDisposed = true;

				if (_watcher != null)
				{
					_watcher.Dispose();
				}
			}
		}
	}
}
