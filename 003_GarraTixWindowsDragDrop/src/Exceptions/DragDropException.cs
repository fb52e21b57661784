using System;

#pragma warning disable 1591

namespace GarraTix.Windows.DragDrop.Exceptions {
  /// <summary>
  /// Generic GarraTix.Windows.DragDrop Exception usually thrown when cannot initialize a required component
  /// </summary>
  [Serializable()]
  public class DragDropException : Exception {

    /// <summary>Constructor</summary>
    public DragDropException(string message) : base(message) { }
    /// <summary>Constructor</summary>
    public DragDropException(string message, Exception innerException) : base(message, innerException) { }
  }
}
