using System.Windows;

namespace GarraTix.Windows.DragDrop
{
    /// <summary>
    /// Contains information about the dragged element and its data.
    /// It is used in DragSourceHandler.StartDrag to return data
    /// about the dragging.
    /// </summary>
    public class DragSourceDataInfo : IDragSourceDataInfo
    {
        /// <summary>
        /// Gets the dragged UIElement.
        /// </summary>
        public UIElement SourceElement { get; private set; }

        /// <summary>
        /// Gets or sets the allowed effects, i.e. the effects (Copy, Move etc.) 
        /// that are allowed for the drop taret user is dragging over.
        /// </summary>
        public DragDropEffects Effects { get; set; }

        /// <summary>
        /// Gets or sets the dragged data.
        /// </summary>
        public object Data { get; set; }

        /// <summary>
        /// Can be used to store additional information.
        /// </summary>
        public object Tag { get; set; }


        /// <summary>
        /// Initializes a new instance of the <see cref="DragSourceDataInfo"/> class.
        /// </summary>
        /// <param name="sourceElement">The dragged element.</param>
        public DragSourceDataInfo(UIElement sourceElement)
        {
            this.SourceElement = sourceElement;
            this.Effects = DragDropEffects.None;
        }


        /// <summary>
        /// Initializes a new instance of the <see cref="DragSourceDataInfo"/> class.
        /// </summary>
        /// <param name="sourceElement">The dragged element.</param>
        /// <param name="data">The dragged data.</param>
        public DragSourceDataInfo(UIElement sourceElement, object data)
            : this(sourceElement)
        {
            Data = data;
        }

        #region IDragDataInfo Members

        DragDropEffects IDragSourceDataInfo.Effects
        {
            get { return this.Effects; }
        }

        object IDragSourceDataInfo.Data
        {
            get { return this.Data; }
        }

        object IDragSourceDataInfo.Tag
        {
            get { return Tag; }
        }

        #endregion
    }
}
