using System;
using System.Linq;
using System.Windows;
using GarraTix.Windows.DragDrop.Implementation;

namespace GarraTix.Windows.DragDrop
{
    // Read only class that is a part of DropInfo. 
    // It contains data about the drop target.
    class DropTargetDataInfo : IDropTargetDataInfo
    {
        // Implementation of IDropInfo interface to hide members of this class from other libraries
        private IDragSourceDataInfo _sourceData;
        private DragEventArgs _eventArgs;
        private UIElement _DragTargetElement;
        private UIElement _DropTargetElement;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="dragDropInfo">Information about the current drag operation.</param>
        /// <param name="eventArgs">The drag event arguments.</param>
        /// <param name="dropTargetElement">The drop target element.</param>
        public DropTargetDataInfo(DragDropInfo dragDropInfo, DragEventArgs eventArgs, UIElement dropTargetElement)
        {
            _eventArgs = eventArgs;
            _DropTargetElement = dropTargetElement;

            // We need to worry about DragSourceDataInfo only if our application is
            // used to drag data within the app. Otherwise we need only Data property 
            // of the DataObject that we will get from eventArgs ("dragged from 
            // explorer" scenario)
            if (dragDropInfo != null && dragDropInfo.DragSourceDataInfo != null && dragDropInfo.DragSourceDataInfo.Data != null)
            {
                _sourceData = dragDropInfo.DragSourceDataInfo;
                _DragTargetElement = dragDropInfo.DragSourceElement;
            }
            else
            {
                _sourceData = new DragSourceDataInfo(null, eventArgs.Data);
            }
        }

        /// <summary>
        /// Object containing information on drop target item (to use for drop position indicator)
        /// </summary>
        public IDropTargetInsertionInfo InsertionInfo { get; set; }

        #region IDropTargetDataInfo Members

        IDragSourceDataInfo IDropTargetDataInfo.SourceData
        {
            get { return _sourceData; }
        }

        public DragDropEffects Effects { get; set; }

        IDropTargetInsertionInfo IDropTargetDataInfo.InsertionInfo
        {
            get { return InsertionInfo; }
        }

        public bool Ignore { get; set; }

        object IDropTargetDataInfo.DropTargetTag { get; set;}


        bool IDropTargetDataInfo.CustomHandling { get; set; }

        DragEventArgs IDropTargetDataInfo.EventArgs
        {
            get { return _eventArgs; }
        }

        UIElement IDropTargetDataInfo.DropTargetElement
        {
            get { return _DropTargetElement;}
        }

        UIElement IDropTargetDataInfo.DragTargetElement
        {
            get { return _DragTargetElement; }
        }

        #endregion
    }
}
