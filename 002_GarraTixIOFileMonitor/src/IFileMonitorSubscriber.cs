/*
 * Callbacks a subscriber receives: folder availability changes and batches of recorded file
 * changes.
 */
using System.Collections.Generic;

namespace GarraTix.IO.FileMonitor
{
    public interface IFileMonitorSubscriber
    {
        void OnFolderAvailabilityChanged(bool isExists, string folderPath);
        void OnNewChanges(IList<FileChangeInfo> changes);
    }
}
