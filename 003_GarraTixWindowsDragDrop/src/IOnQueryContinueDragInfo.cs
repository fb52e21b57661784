/*
 * Wraps a single QueryContinueDragInfo, exposed through the ContinueDragInfo property.
 */
namespace GarraTix.Windows.DragDrop
{
    public interface IOnQueryContinueDragInfo
    {
        QueryContinueDragInfo ContinueDragInfo { get; }
    }
}
