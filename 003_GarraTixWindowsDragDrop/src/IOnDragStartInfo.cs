/*
 * Wraps a single DragSourceDataInfo, exposed through the DragSourceInfo property.
 */
namespace GarraTix.Windows.DragDrop
{
    public interface IOnDragStartInfo
    {
        DragSourceDataInfo DragSourceInfo { get; }
    }
}
