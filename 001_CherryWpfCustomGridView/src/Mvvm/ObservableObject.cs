/*
 * Base for types that announce property changes: OnPropertyChanged checks the name in debug builds
 * and then invokes the handlers subscribed through a lock-free event accessor pair.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;

namespace Cherry.Wpf.CustomGridView.Mvvm
{
	[Serializable]
	public class ObservableObject : INotifyPropertyChanged
	{
		/// <summary>
		/// Because of Conditional("DEBUG"), calls to this method are left out of builds without
		/// DEBUG defined, so those builds skip the lookup entirely.
		/// </summary>
		[Conditional("DEBUG")]
		public void VerifyPropertyName(string propertyName)
		{
			if (TypeDescriptor.GetProperties(this)[propertyName] == null)
			{
				string msg = "Invalid property name: " + propertyName;

				if (this.ThrowOnInvalidPropertyName)
					throw new Exception(msg);
				else
					Debug.Fail(msg);
			}
		}

		[NonSerialized]
		private PropertyChangedEventHandler propertyChanged;
		public event PropertyChangedEventHandler PropertyChanged
		{
			// Adds a handler without a lock: it combines the handler with a snapshot of the field
			// and swaps the result in only if the field still holds that snapshot. If another
			// thread changed the field meanwhile, it retries with the newer value.
			add
			{
				PropertyChangedEventHandler handler = this.propertyChanged;
				PropertyChangedEventHandler reference;
				do
				{
					reference = handler;
					PropertyChangedEventHandler value2 = (PropertyChangedEventHandler)Delegate.Combine(reference, value);
					handler = System.Threading.Interlocked.CompareExchange(ref this.propertyChanged, value2, reference);
				}
				while ((object)handler != (object)reference);
			}
			remove
			{
				PropertyChangedEventHandler handler = this.propertyChanged;
				PropertyChangedEventHandler reference;
				do
				{
					reference = handler;
					PropertyChangedEventHandler value2 = (PropertyChangedEventHandler)Delegate.Remove(reference, value);
					handler = System.Threading.Interlocked.CompareExchange(ref this.propertyChanged, value2, reference);
				}
				while ((object)handler != (object)reference);
			}
		}

		protected virtual void OnPropertyChanged(string propertyName)
		{
			this.VerifyPropertyName(propertyName);

			// Copying the field to a local first means a handler removed on another thread between
			// the null check and the call cannot leave a null to invoke.
			PropertyChangedEventHandler handler = this.propertyChanged;

			if (handler != null)
			{
				var e = new PropertyChangedEventArgs(propertyName);

				handler(this, e);
			}
		}

		private bool throwOnInvalidPropertyName;
		protected virtual bool ThrowOnInvalidPropertyName
		{
			get { return this.throwOnInvalidPropertyName; }
			private set { this.throwOnInvalidPropertyName = value; }
		}
	}
}
