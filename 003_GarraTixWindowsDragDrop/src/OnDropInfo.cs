using System.Linq;
using System.Windows;

namespace GarraTix.Windows.DragDrop
{
    // +OnDropInfo : DropInfo
    // Read only
    // Implementation of IOnDropInfo 

    /// <summary>
    /// Contains the single argument sent to the drop target notification
    /// handler, DropTargetHandler.OnDrop(IOnDropInfo onDropInfo), 
    /// when the notification is destinated for a drop target that has been dropped onto.
    /// </summary>
    class OnDropInfo : DropTargetDataInfo, IOnDropInfo
    {
        public OnDropInfo(Implementation.DragDropInfo dragDropInfo, 
                          DragEventArgs eventArgs, UIElement dropTargetElement)
            : base(dragDropInfo, eventArgs, dropTargetElement)
        {
        }

        /// <summary>
        /// The previous state of any modifier keys (Ctrl+X, for example) and mouse buttons (Left button, for example)
        ///  that are currently pressed.
        ///  This property is equal to <see cref="DragEventArgs.PressedKeyStates"/> from <see cref="DragEventArgs"/> property
        ///  of the "on drop" event arguments.
        /// </summary>
        public System.Windows.DragDropKeyStates PrevKeyStates { get; set; }
    }
}
