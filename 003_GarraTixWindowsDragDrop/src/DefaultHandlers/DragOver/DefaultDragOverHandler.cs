using GarraTix.Windows.DragDrop.Debugging;

namespace GarraTix.Windows.DragDrop.DefaultHandlers.DragOver {
  /// <summary>
  /// Default DragOver handler. Does nothing on DelayElapsed
  /// </summary>
  public class DefaultDragOverHandler : Implementation.DragOver.DragOverHandlerBase {
    /// <summary>
    /// Overrides Delay Elapsed method - Does nothing
    /// </summary>
    protected override void OnDelayElapsed(IDragOverInfo dragOverInfo) {
    }
  }
}
