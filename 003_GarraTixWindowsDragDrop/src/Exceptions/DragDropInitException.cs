using System;
using GarraTix.Windows.DragDrop.Implementation;

#pragma warning disable 1591
namespace GarraTix.Windows.DragDrop.Exceptions {
  /// <summary>
  /// Exception thrown when cannot initialize a required feature
  /// </summary>
  [Serializable()]
  public class DragDropInitException : DragDropException {
    /// <summary>Constructor</summary>
    public DragDropInitException(string message) : base(message) { }
    /// <summary>Constructor</summary>
    public DragDropInitException(string message, Exception innerException) : base(message, innerException) { }
  }
}
#pragma warning restore 1591
