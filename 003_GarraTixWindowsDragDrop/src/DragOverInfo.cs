using System.Windows;

namespace GarraTix.Windows.DragDrop
{
    // Implementation of the interface that is passed as an argument
    // with the DragOver notifications
    class DragOverInfo : IDragOverInfo
    {
        IDragSourceDataInfo _data;
        UIElement _sender;

        public DragOverInfo(IDragSourceDataInfo data, UIElement sender)
        {
            _data = data;
            _sender = sender;
        }

        #region IDragOverInfo Members

        IDragSourceDataInfo IDragOverInfo.Data
        {
            get { return _data; }
        }

        UIElement IDragOverInfo.Sender
        {
            get { return _sender; }
        }

        #endregion
    }
}
