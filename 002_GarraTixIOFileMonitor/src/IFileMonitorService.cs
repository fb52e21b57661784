/*
 * Contract for adding and removing a subscriber's watch on a folder at a given interval.
 */
namespace GarraTix.IO.FileMonitor
{
    public interface IFileMonitorService
    {
        void Add(string folderPath, int interval, IFileMonitorSubscriber subscriber);
        void Remove(string folderPath, IFileMonitorSubscriber subscriber);
    }
}
