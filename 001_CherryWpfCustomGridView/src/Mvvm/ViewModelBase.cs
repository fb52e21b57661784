/*
 * An abstract base for view models that adds a DisplayName and a Dispose that calls the
 * overridable OnDispose, where derived classes put their cleanup.
 */
using System;

namespace Cherry.Wpf.CustomGridView.Mvvm
{
    abstract class ViewModelBase : ObservableObject, IDisposable
    {
        private String m_DisplayName;
        protected ViewModelBase() { }
        public virtual String DisplayName { get => m_DisplayName; protected set => m_DisplayName = value; }
        public void Dispose()
        {
            OnDispose();
        }
        protected virtual void OnDispose()
        {
        }
        ~ViewModelBase()
        {
            String msg = $"{GetType().Name} ({DisplayName}) ({GetHashCode()}) Finalized";
        }
    }
}
