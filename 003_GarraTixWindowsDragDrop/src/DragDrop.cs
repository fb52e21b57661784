using GarraTix.Windows.DragDrop.Implementation;
using System.Linq;
using System.Windows;
using System.Windows.Threading;
using GarraTix.Windows.DragDrop.Properties;

namespace GarraTix.Windows.DragDrop
{
	/// <summary>
	/// Provides functionality to handle dragging (using <see cref="DragSource"/>) a <see cref="UIElement">UIElement</see>
	/// or an <see cref="IDragSource"/>  and to handle dropping (using <see cref="DropTarget"/>) 
	/// a <see cref="UIElement">UIElement</see> or an <see cref="IDropTarget"/>.
	/// </summary>
	public static class DragDrop
	{
		// Define the IsDragOver attached property
		public static readonly DependencyProperty IsDragOverProperty =
            DependencyProperty.RegisterAttached("IsDragOver", typeof(bool), typeof(DragDrop),
                new UIPropertyMetadata(false)
                );
		public static bool GetIsDragOver(DependencyObject obj)
		{
			return (bool)obj.GetValue(IsDragOverProperty);
		}
		public static void SetIsDragOver(DependencyObject obj, bool value)
		{
			obj.SetValue(IsDragOverProperty, value);
		}

        #region IsDebugging

        //////////////////////
        //                  //
        // Debugging and Diagnostics
        //
        // Enable debugging if you experience problems
        // 

        /// <summary>
        /// Caught exceptions will still be thrown if this property has been set to 'false'.
        /// </summary>
        internal static bool IsDebugging { get; set; }

        /// <summary>
        /// Not implemented exceptions thrown in user defined DragSourceHandler or
        /// DropTargetHandler handlers will be caught if this property has been set to 'true'. 
        /// Set it to 'false' if you want to find implementation errors. Not implemented 
        /// exceptions are thrown in the handlers if you override only one interface 
        /// method and call the base method of other, not overriden methods.
        /// </summary>
        public static bool CatchNotImplementedExceptionInHandlers { get; set; }

        /// <summary>
        /// Gets or sets whether diagnostic messages should be output using <see cref="Debug.WriteLine"/>.
        /// </summary>
        public static bool IsDiagnosticsOn { get; set; }

        #endregion

		internal static DragDropInfo _dragDropInfo;

		// Create event handler objects.
        // They are implemented in a seperate class (separation of concerns) 
		private static DragSourceElementEventHandlers _sourceEventHandlers;
		private static DropTargetElementEventHandlers _targetEventHandlers;

		static DragDrop()
		{
            // Create event handler object
            _sourceEventHandlers = new DragSourceElementEventHandlers(ref _dragDropInfo);

            // Create event handler object
            _targetEventHandlers = new DropTargetElementEventHandlers(ref _dragDropInfo);
		}

		// Define the DragSourceElement attached property
        /// <summary>
        /// Identifies the <see cref="IsDragSource"/> attached property.
        /// </summary>
        /// <returns>The identifier for the <see cref="IsDragSource"/> attached property.</returns>
		public static readonly DependencyProperty IsDragSourceProperty =
            DependencyProperty.RegisterAttached("IsDragSource", typeof(bool), typeof(DragDrop),
                new UIPropertyMetadata(false, IsDragSourceChanged)
                );
        /// <summary>
        /// Gets the value of the <see cref="IsDragSource"/> attached property 
        /// for a specified UIElement.
        /// </summary>
        /// <param name="obj">The UIElement from which the property value is read.</param>
        /// <returns>The <see cref="IsDragSource"/> property value for the <see cref="UIElement"/> in question.</returns>
        public static bool GetIsDragSource(DependencyObject obj)
		{
			return (bool)obj.GetValue(IsDragSourceProperty);
		}
        /// <summary>
        /// Sets the value of the <see cref="IsDragSource"/> attached property
        /// to the specified UIElement.
        /// </summary>
        /// <param name="obj">The UIElement to which the attached property is written.</param>
        /// <param name="value">The needed <see cref="IsDragSource"/> value.</param>
        public static void SetIsDragSource(DependencyObject obj, bool value)
		{
			obj.SetValue(IsDragSourceProperty, value);
		}
        /// <summary>
        /// Processes an <see cref="IsDragSource"/> attached property value change.
        /// </summary>
        /// <param name="obj">Dependency object.</param>
        /// <param name="e">Data for the event.</param>
		private static void IsDragSourceChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
		{
            UIElement sourceElement = obj as UIElement;
            if (sourceElement != null)
            {
                if (Equals(e.NewValue, true))
                {
                    sourceElement.PreviewMouseDown += DragSourceElementEventHandlers.DragSource_PreviewMouseButtonDown;
                    sourceElement.PreviewMouseUp += DragSourceElementEventHandlers.DragSource_PreviewMouseLeftButtonUp;
                    sourceElement.PreviewMouseMove += DragSourceElementEventHandlers.DragSource_PreviewMouseMove;

                    // Check if we need to give feedback when dragging
                    sourceElement.PreviewGiveFeedback += DragSourceElementEventHandlers.DragSource_PreviewGiveFeedback;
                }
                else
                {
                    sourceElement.PreviewMouseDown -= DragSourceElementEventHandlers.DragSource_PreviewMouseButtonDown;
                    sourceElement.PreviewMouseUp -= DragSourceElementEventHandlers.DragSource_PreviewMouseLeftButtonUp;
                    sourceElement.PreviewMouseMove -= DragSourceElementEventHandlers.DragSource_PreviewMouseMove;
                    sourceElement.PreviewGiveFeedback -= DragSourceElementEventHandlers.DragSource_PreviewGiveFeedback;
                }
            }
		}

		// Define the DropTarget attached property
        /// <summary>
        /// Identifies the <see cref="IsDropTarget"/> attached property.
        /// </summary>
        /// <returns>The identifier for the <see cref="IsDropTarget"/> attached property.</returns>
        public static readonly DependencyProperty IsDropTargetProperty =
            DependencyProperty.RegisterAttached("IsDropTarget", typeof(bool), typeof(DragDrop),
                new UIPropertyMetadata(false, IsDropTargetChanged)
                );
        /// <summary>
        /// Gets the <see cref="IsDropTarget"/> attached property value.
        /// </summary>
        public static bool GetIsDropTarget(DependencyObject obj)
		{
			return (bool)obj.GetValue(IsDropTargetProperty);
		}
        /// <summary>
        /// Sets the <see cref="IsDropTarget"/> attached property value.
        /// </summary>
        public static void SetIsDropTarget(DependencyObject obj, bool value)
		{
			obj.SetValue(IsDropTargetProperty, value);
		}
        /// <summary>
        /// Processes an <see cref="IsDropTarget"/> attached property value change.
        /// </summary>
        /// <param name="obj">Dependency object.</param>
        /// <param name="e">Data for the event.</param>
        private static void IsDropTargetChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            UIElement targetElement = obj as UIElement;
            if (targetElement != null)
            {
                if (Equals(e.NewValue, true))
                {
                    // Remove previously added event handlers.
                    targetElement.PreviewDrop -= DropTargetElementEventHandlers.DropTarget_PreviewDrop;
                    targetElement.PreviewDragEnter -= DropTargetElementEventHandlers.DropTarget_PreviewDragEnter;
                    targetElement.PreviewDragOver -= DropTargetElementEventHandlers.DropTarget_PreviewDragOver;
                    targetElement.PreviewDragLeave -= DropTargetElementEventHandlers.DropTarget_PreviewDragLeave;

                    // Set property to allow user to drag objects onto the control.
                    targetElement.AllowDrop = true;

                    // Add event handlers.
                    targetElement.PreviewDrop += DropTargetElementEventHandlers.DropTarget_PreviewDrop;
                    targetElement.PreviewDragEnter += DropTargetElementEventHandlers.DropTarget_PreviewDragEnter;
                    targetElement.PreviewDragOver += DropTargetElementEventHandlers.DropTarget_PreviewDragOver;
                    targetElement.PreviewDragLeave += DropTargetElementEventHandlers.DropTarget_PreviewDragLeave;
                }
                else
                {
                    // Set property to deny the user to drag 
                    // objects onto the control.
                    targetElement.AllowDrop = false;

                    // Remove event handlers.
                    targetElement.PreviewDrop -= DropTargetElementEventHandlers.DropTarget_PreviewDrop;
                    targetElement.PreviewDragEnter -= DropTargetElementEventHandlers.DropTarget_PreviewDragEnter;
                    targetElement.PreviewDragOver -= DropTargetElementEventHandlers.DropTarget_PreviewDragOver;
                    targetElement.PreviewDragLeave -= DropTargetElementEventHandlers.DropTarget_PreviewDragLeave;
                }
            }
        }

		// Define the DragSourceHandler attached property
        /// <summary>
        /// Identifies the <see cref="DragSourceHandler"/> attached property.
        /// </summary>
        /// <returns>The identifier for the <see cref="DragSourceHandler"/> attached property.</returns>
        public static readonly DependencyProperty DragSourceHandlerProperty =
            DependencyProperty.RegisterAttached("DragSourceHandler", typeof(object), typeof(DragDrop),
                new UIPropertyMetadata(null)
                );
        /// <summary>
        /// Returns the current <see cref="DragSourceHandler"/> attached property value from
        /// the specified element.
        /// </summary>
        /// <param name="obj">The element from which the property value should be read.</param>
        /// <returns>The property value to return.</returns>
        public static object GetDragSourceHandler(DependencyObject obj)
		{
			return obj.GetValue(DragSourceHandlerProperty);
		}
        /// <summary>
        /// Sets the value of the attached <see cref="DragSourceHandler"/> property
        /// on the specified element.
        /// </summary>
        public static void SetDragSourceHandler(DependencyObject obj, object value)
		{
			obj.SetValue(DragSourceHandlerProperty, value);
		}

		// Define the DropTargetHandler attached property
        /// <summary>
        /// Identifies the <see cref="DropTargetHandler"/> property.
        /// </summary>
        /// <returns>The identifier for the <see cref="DropTargetHandler"/> attached property.</returns>
		public static readonly DependencyProperty DropTargetHandlerProperty =
            DependencyProperty.RegisterAttached("DropTargetHandler", typeof(object), typeof(DragDrop),
                new UIPropertyMetadata(null)
                );
        /// <summary>
        /// Returns the value of the <see cref="DropTargetHandler"/> attached property
        /// on the specified element.
        /// </summary>
        public static object GetDropTargetHandler(DependencyObject obj)
		{
			return obj.GetValue(DropTargetHandlerProperty);
		}
        /// <summary>
        /// Sets the value of the <see cref="DropTargetHandler"/> attached property
        /// on the specified element.
        /// </summary>
        public static void SetDropTargetHandler(DependencyObject obj, object value)
		{
			obj.SetValue(DropTargetHandlerProperty, value);
		}

		// Define the IsDragStartMinMoveEnabled attached property
        /// <summary>
        /// Identifies the <see cref="IsDragStartMinMoveEnabled"/> attached property.
        /// </summary>
        /// <returns>The dentifier for the <see cref="IsDragStartMinMoveEnabled"/> attached property.</returns>
		public static readonly DependencyProperty IsDragStartMinMoveEnabledProperty =
            DependencyProperty.RegisterAttached("IsDragStartMinMoveEnabled", typeof(bool), typeof(DragDrop),
                new UIPropertyMetadata(true)
                );
        /// <summary>
        /// Returns the <see cref="IsDragStartMinMoveEnabled"/> attached property value
        /// on the specified element.
        /// </summary>
        public static bool GetIsDragStartMinMoveEnabled(DependencyObject obj)
		{
			return (bool)obj.GetValue(IsDragStartMinMoveEnabledProperty);
		}
        /// <summary>
        /// Sets the <see cref="IsDragStartMinMoveEnabled"/> attached property value
        /// on the specified element.
        /// </summary>
        public static void SetIsDragStartMinMoveEnabled(DependencyObject obj, bool value)
		{
			obj.SetValue(IsDragStartMinMoveEnabledProperty, value);
		}

		// Define the UseDefaultDragSourceHandler attached property
        /// <summary>
        /// Identifies the <see cref="UseDefaultDragSourceHandler"/> attached property.
        /// </summary>
        /// <returns>The identifier for the <see cref="UseDefaultDragSourceHandler"/> attached property.</returns>
		public static readonly DependencyProperty UseDefaultDragSourceHandlerProperty =
            DependencyProperty.RegisterAttached("UseDefaultDragSourceHandler", typeof(bool), typeof(DragDrop),
                new UIPropertyMetadata(true)
                );
        /// <summary>
        /// Returns the <see cref="UseDefaultDragSourceHandler"/> attached property value
        /// on the specified element.
        /// </summary>
        public static bool GetUseDefaultDragSourceHandler(DependencyObject obj)
		{
			return (bool)obj.GetValue(UseDefaultDragSourceHandlerProperty);
		}
        /// <summary>
        /// Sets the <see cref="UseDefaultDragSourceHandler"/> attached property value
        /// on the specified element.
        /// </summary>
        public static void SetUseDefaultDragSourceHandler(DependencyObject obj, bool value)
		{
			obj.SetValue(UseDefaultDragSourceHandlerProperty, value);
		}
		
		// Define the UseDefaultDropTargetHandler attached property
        /// <summary>
        /// Identifies the <see cref="UseDefaultDropTargetHandler"/> attached property.
        /// </summary>
        /// <returns>The identifier for the <see cref="UseDefaultDropTargetHandler"/> attached property.</returns>
		public static readonly DependencyProperty UseDefaultDropTargetHandlerProperty =
            DependencyProperty.RegisterAttached("UseDefaultDropTargetHandler", typeof(bool), typeof(DragDrop),
                new UIPropertyMetadata(true)
                );
        /// <summary>
        /// Returns the <see cref="UseDefaultDropTargetHandler"/> attached property value
        /// on the specified element.
        /// </summary>
        public static bool GetUseDefaultDropTargetHandler(DependencyObject obj)
		{
			return (bool)obj.GetValue(UseDefaultDropTargetHandlerProperty);
		}
        /// <summary>
        /// Sets the <see cref="UseDefaultDropTargetHandler"/> attached property value
        /// on the specified element.
        /// </summary>
        public static void SetUseDefaultDropTargetHandler(DependencyObject obj, bool value)
		{
			obj.SetValue(UseDefaultDropTargetHandlerProperty, value);
		}
		
		// Define the IsLeftMouseButtonDragEnabled attached property
        /// <summary>
        /// Identifies the <see cref="IsLeftMouseButtonDragEnabled"/> attached property.
        /// </summary>
        /// <returns>The identifier for the <see cref="IsLeftMouseButtonDragEnabled"/> attached property.</returns>
		public static readonly DependencyProperty IsLeftMouseButtonDragEnabledProperty =
            DependencyProperty.RegisterAttached("IsLeftMouseButtonDragEnabled", typeof(bool), typeof(DragDrop),
                new UIPropertyMetadata(true)
                );
        /// <summary>
        /// Returns the <see cref="IsLeftMouseButtonDragEnabled"/> attached property value
        /// on the specified element.
        /// </summary>
        public static bool GetIsLeftMouseButtonDragEnabled(DependencyObject obj)
		{
			return (bool)obj.GetValue(IsLeftMouseButtonDragEnabledProperty);
		}
        /// <summary>
        /// Sets the <see cref="IsLeftMouseButtonDragEnabled"/> attached property value
        /// on the specified element.
        /// </summary>
        public static void SetIsLeftMouseButtonDragEnabled(DependencyObject obj, bool value)
		{
			obj.SetValue(IsLeftMouseButtonDragEnabledProperty, value);
		}

		// Define the IsRightMouseButtonDragEnabled attached property
        /// <summary>
        /// Identifies the <see cref="IsRightMouseButtonDragEnabled"/> attached property.
        /// </summary>
        /// <returns>The identifier for the <see cref="IsRightMouseButtonDragEnabled"/> attached property.</returns>
        public static readonly DependencyProperty IsRightMouseButtonDragEnabledProperty =
            DependencyProperty.RegisterAttached("IsRightMouseButtonDragEnabled", typeof(bool), typeof(DragDrop),
                new UIPropertyMetadata(false)
                );
        /// <summary>
        /// Returns the <see cref="IsRightMouseButtonDragEnabled"/> attached property value
        /// on the specified element.
        /// </summary>
        public static bool GetIsRightMouseButtonDragEnabled(DependencyObject obj)
		{
			return (bool)obj.GetValue(IsRightMouseButtonDragEnabledProperty);
		}
        /// <summary>
        /// Sets the <see cref="IsRightMouseButtonDragEnabled"/> attached property value
        /// on the specified element.
        /// </summary>
		public static void SetIsRightMouseButtonDragEnabled(DependencyObject obj, bool value)
		{
			obj.SetValue(IsRightMouseButtonDragEnabledProperty, value);
		}

		// Define the IsMiddleMouseButtonDragEnabled attached property
        /// <summary>
        /// Identifies the <see cref="IsMiddleMouseButtonDragEnabled"/> attached property.
        /// </summary>
        /// <returns>The identifier for the <see cref="IsMiddleMouseButtonDragEnabled"/> attached property.</returns>
        public static readonly DependencyProperty IsMiddleMouseButtonDragEnabledProperty =
            DependencyProperty.RegisterAttached("IsMiddleMouseButtonDragEnabled", typeof(bool), typeof(DragDrop),
                new UIPropertyMetadata(false)
                );
        /// <summary>
        /// Returns the <see cref="IsMiddleMouseButtonDragEnabled"/> attached property value
        /// on the specified element.
        /// </summary>
        public static bool GetIsMiddleMouseButtonDragEnabled(DependencyObject obj)
		{
			return (bool)obj.GetValue(IsMiddleMouseButtonDragEnabledProperty);
		}
        /// <summary>
        /// Sets the <see cref="IsMiddleMouseButtonDragEnabled"/> attached property value
        /// on the specified element.
        /// </summary>
		public static void SetIsMiddleMouseButtonDragEnabled(DependencyObject obj, bool value)
		{
			obj.SetValue(IsMiddleMouseButtonDragEnabledProperty, value);
		}
		
		#region DragOver functionality
		// Define the IsDragOverTarget attached property
        /// <summary>
        /// Identifies the <see cref="IsDragOverTarget"/> attached property.
        /// </summary>
        /// <returns>The identifier for the <see cref="IsDragOverTarget"/> attached property.</returns>
		public static readonly DependencyProperty IsDragOverTargetProperty =
            DependencyProperty.RegisterAttached("IsDragOverTarget", typeof(bool), typeof(DragDrop),
                new UIPropertyMetadata(false, IsDragOverTargetChanged)
                );
        /// <summary>
        /// Returns the <see cref="IsDragOverTarget"/> attached property value
        /// on the specified element.
        /// </summary>
        public static bool GetIsDragOverTarget(DependencyObject obj)
		{
			return (bool)obj.GetValue(IsDragOverTargetProperty);
		}
        /// <summary>
        /// Sets the <see cref="IsDragOverTarget"/> attached property value
        /// on the specified element.
        /// </summary>
        public static void SetIsDragOverTarget(DependencyObject obj, bool value)
		{
			obj.SetValue(IsDragOverTargetProperty, value);
		}
        static void IsDragOverTargetChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            UIElement targetElement = obj as UIElement;
            if (targetElement != null && Equals(e.NewValue, true))
            {
                // Remove event handlers.
                targetElement.PreviewDrop -= DropTargetElementEventHandlers.DropTarget_PreviewDrop;
                targetElement.PreviewDragEnter -= DropTargetElementEventHandlers.DropTarget_PreviewDragEnter;
                targetElement.PreviewDragOver -= DropTargetElementEventHandlers.DropTarget_PreviewDragOver;
                targetElement.PreviewDragLeave -= DropTargetElementEventHandlers.DropTarget_PreviewDragLeave;

                // Set property to allow user to drag objects onto the control.
                targetElement.AllowDrop = true;

                // Add event handlers.
                targetElement.PreviewDrop += DropTargetElementEventHandlers.DropTarget_PreviewDrop;
                targetElement.PreviewDragEnter += DropTargetElementEventHandlers.DropTarget_PreviewDragEnter;
                targetElement.PreviewDragOver += DropTargetElementEventHandlers.DropTarget_PreviewDragOver;
                targetElement.PreviewDragLeave += DropTargetElementEventHandlers.DropTarget_PreviewDragLeave;
            }
        }


		// Define the DragOverHandler attached property
        /// <summary>
        /// Identifies the <see cref="DragOverHandler"/> attached property.
        /// </summary>
        /// <returns>The identifier for the <see cref="DragOverHandler"/> attached property.</returns>
		public static readonly DependencyProperty DragOverHandlerProperty =
            DependencyProperty.RegisterAttached("DragOverHandler", typeof(object), typeof(DragDrop),
                new UIPropertyMetadata(null)
                );
        /// <summary>
        /// Gets teh <see cref="DragOverHandler"/> attached property value
        /// of the specified element.
        /// </summary>
        public static object GetDragOverHandler(DependencyObject obj)
		{
			return obj.GetValue(DragOverHandlerProperty);
		}
        /// <summary>
        /// Sets the <see cref="DragOverHandler"/> attached property value
        /// on the specified object.
        /// </summary>
        public static void SetDragOverHandler(DependencyObject obj, object value)
		{
			obj.SetValue(DragOverHandlerProperty, value);
		}

		// Define the DragOverDelay attached property
        /// <summary>
        /// Identifies the <see cref="DragOverDelay"/> attached property.
        /// </summary>
        /// <returns>The identifier for the <see cref="DragOverDelay"/> attached property.</returns>
		public static readonly DependencyProperty DragOverDelayProperty =
            DependencyProperty.RegisterAttached("DragOverDelay", typeof(double), typeof(DragDrop),
                new UIPropertyMetadata(0.0) 
                );
        /// <summary>
        /// Returns the <see cref="DragOverDelay"/> attached property value
        /// of the specified object.
        /// </summary>
        public static double GetDragOverDelay(DependencyObject obj)
		{
			return (double)obj.GetValue(DragOverDelayProperty);
		}
        /// <summary>
        /// Sets the <see cref="DragOverDelay"/> attached property value of the
        /// specified object.
        /// </summary>
		public static void SetDragOverDelay(DependencyObject obj, double value)
		{
			obj.SetValue(DragOverDelayProperty, value);
		}
		#endregion
		#region visual feedback
		// Define the DropTargetVisualFeedbackHandler attached property
        /// <summary>
        /// Identifies the <see cref="DropTargetVisualFeedbackHandler"/> attached property.
        /// </summary>
        /// <returns>The identifier for the <see cref="DropTargetVisualFeedbackHandler"/> attached property.</returns>
		public static readonly DependencyProperty DropTargetVisualFeedbackHandlerProperty =
            DependencyProperty.RegisterAttached("DropTargetVisualFeedbackHandler", typeof(object), typeof(DragDrop),
                new UIPropertyMetadata(null)
                );
        /// <summary>
        /// Returns the <see cref="DropTargetVisualFeedbackHandler"/> attached property
        /// value of the specified object.
        /// </summary>
        public static object GetDropTargetVisualFeedbackHandler(DependencyObject obj)
		{
			return obj.GetValue(DropTargetVisualFeedbackHandlerProperty);
		}
        /// <summary>
        /// Sets the <see cref="DropTargetVisualFeedbackHandler"/> attached property value
        /// of the specified object.
        /// </summary>
        public static void SetDropTargetVisualFeedbackHandler(DependencyObject obj, object value)
		{
			obj.SetValue(DropTargetVisualFeedbackHandlerProperty, value);
		}

		// Define the DragSourceVisualFeedbackDefaultTemplate attached property
        /// <summary>
        /// Identifies the <see cref="DragSourceVisualFeedbackDefaultTemplate"/> attached property.
        /// </summary>
        /// <returns>The identifier for the <see cref="DragSourceVisualFeedbackDefaultTemplate"/> attached property.</returns>
        public static readonly DependencyProperty DragSourceVisualFeedbackDefaultTemplateProperty =
            DependencyProperty.RegisterAttached("DragSourceVisualFeedbackDefaultTemplate", typeof(object), typeof(DragDrop),
                new UIPropertyMetadata(null)
                );
        /// <summary>
        /// Returns the <see cref="DragSourceVisualFeedbackDefaultTemplate"/> attached property
        /// value of the specified object.
        /// </summary>
        public static object GetDragSourceVisualFeedbackDefaultTemplate(DependencyObject obj)
		{
			return obj.GetValue(DragSourceVisualFeedbackDefaultTemplateProperty);
		}
        /// <summary>
        /// Sets the <see cref="DragSourceVisualFeedbackDefaultTemplate"/> attached property value
        /// of the specified object.
        /// </summary>
		public static void SetDragSourceVisualFeedbackDefaultTemplate(DependencyObject obj, object value)
		{
			obj.SetValue(DragSourceVisualFeedbackDefaultTemplateProperty, value);
		}

		// Define the DragWindowOpacity attached property
        /// <summary>
        /// Identifies the <see cref="DragWindowOpacity"/> attached property.
        /// </summary>
        /// <returns>The identifier for the <see cref="DragWindowOpacity"/> attached property.</returns>
        public static readonly DependencyProperty DragWindowOpacityProperty =
            DependencyProperty.RegisterAttached("DragWindowOpacity", typeof(double), typeof(DragDrop),
                new UIPropertyMetadata(1.0)
                );
        /// <summary>
        /// Returns the <see cref="DragWindowOpacity"/> attached property value
        /// of the specified object.
        /// </summary>
        public static double GetDragWindowOpacity(DependencyObject obj)
		{
			return (double)obj.GetValue(DragWindowOpacityProperty);
		}
        /// <summary>
        ///  Sets the <see cref="DragWindowOpacity"/> attached property value
        ///  of the specified object.
        /// </summary>
		public static void SetDragWindowOpacity(DependencyObject obj, double value)
		{
			obj.SetValue(DragWindowOpacityProperty, value);
		}

		// Define the IsDefaultVisualFeedbackEnabled attached property
        /// <summary>
        /// Identifies the <see cref="IsDefaultVisualFeedbackEnabled"/> attached property.
        /// </summary>
        /// <returns>The identifier for the <see cref="IsDefaultVisualFeedbackEnabled"/> attached property.</returns>
        public static readonly DependencyProperty IsDefaultVisualFeedbackEnabledProperty =
            DependencyProperty.RegisterAttached("IsDefaultVisualFeedbackEnabled", typeof(bool), typeof(DragDrop),
                new UIPropertyMetadata(false)
                );
        /// <summary>
        /// Returns the <see cref="IsDefaultVisualFeedbackEnabled"/> attached property value
        /// of the specified element.
        /// </summary>
        public static bool GetIsDefaultVisualFeedbackEnabled(DependencyObject obj)
		{
			return (bool)obj.GetValue(IsDefaultVisualFeedbackEnabledProperty);
		}
        /// <summary>
        /// Sets the <see cref="IsDefaultVisualFeedbackEnabled"/> attached property value
        /// of the specified element.
        /// </summary>
		public static void SetIsDefaultVisualFeedbackEnabled(DependencyObject obj, bool value)
		{
			obj.SetValue(IsDefaultVisualFeedbackEnabledProperty, value);
		}
        #endregion
	}
}
