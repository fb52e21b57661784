/*
 * An ICommand that hands Execute and CanExecute to supplied delegates; with no predicate, the
 * command can always run. CanExecuteChanged subscriptions are forwarded to
 * CommandManager.RequerySuggested, so WPF re-queries CanExecute on its own triggers, such as input
 * or focus changes.
 */
using System;
using System.Diagnostics;
using System.Windows.Input;

namespace Cherry.Wpf.CustomGridView.Mvvm
{
    class RelayCommand : ICommand
    {
        private readonly Action<Object> _execute;
        private readonly Predicate<Object> _canExecute;
        public RelayCommand(Action<Object> execute)
          : this(execute, null)
        {
        }
        public RelayCommand(Action<Object> execute, Predicate<Object> canExecute)
        {
            // Only execute is required; canExecute may be null.
            if (execute == null)
                throw new ArgumentNullException("execute");

            _execute = execute;
            _canExecute = canExecute;
        }
        [DebuggerStepThrough]
        public Boolean CanExecute(Object parameter)
        {
            return _canExecute == null || _canExecute(parameter);
        }
        // Let CommandManager handles this :)
        public event EventHandler CanExecuteChanged
        {
            add { CommandManager.RequerySuggested += value; }
            remove { CommandManager.RequerySuggested -= value; }
        }
        public void Execute(Object parameter)
        {
            _execute(parameter);
        }
    }
}
