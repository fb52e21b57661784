/*
 * Holds a drop target's tag, effects and element in settable properties exposed through
 * IDropTargetInfoForDragSource.
 */
using System.Windows;

namespace GarraTix.Windows.DragDrop
{
    class DropTargetInfoForDragSource : IDropTargetInfoForDragSource
    {
        #region IDropTargetInfoForDragSource Members

        public object Tag { get; set; }

        /// <summary>
        /// Starts as DragDropEffects.None until assigned.
        /// </summary>
        public DragDropEffects Effects { get; set; }

        public DependencyObject Element { get; set; }

        #endregion
    }
}
