using System.Windows;

namespace GarraTix.Windows.DragDrop
{
    /// <summary>
    /// Describes an insertion position for a drop target.
    /// </summary>
    public class DropTargetInsertionInfo : IDropTargetInsertionInfo
    {
        #region IDropTargetInsertionInfo Members

        int IDropTargetInsertionInfo.DragItemIndex
        {
            get;
            set;
        }
        public int DropItemIndex
        {
            get;
            set;
        }
        bool IDropTargetInsertionInfo.ShowFeedback
        {
            get;
            set;
        }

        #endregion

        public DropTargetInsertionInfo()
        {
            ((IDropTargetInsertionInfo)this).DropItemIndex = -1;
            ((IDropTargetInsertionInfo)this).ShowFeedback = true;
        }

        /// <summary>
        /// Identifies the container in which to insert a drop item.
        /// </summary>
        public UIElement ItemContainer { get; set; }

        /// <summary>
        /// Identifies the element that will be used to adorn the insert position feedback.
        /// </summary>
        public UIElement AdornedElement { get; set; }

        /// <summary>
        /// True if the proposed container orientation is vertical.
        /// </summary>
        public bool HasVerticalOrientation { get; set; }

        /// <summary>
        /// True if the mouse is in the first half of the item under cursor.
        /// </summary>
        public bool IsInFirstHalf { get; set; }
    }
}
