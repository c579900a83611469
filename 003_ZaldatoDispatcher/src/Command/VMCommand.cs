/*
 * Adapts an Action<object> and an optional Func<object, bool> to ICommand, with re-evaluation
 * driven by WPF's CommandManager rather than by the command itself.
 */
using System;
using System.Windows.Input;

namespace Zaldato.Dispatcher.Command
{
    public class VMCommand : ICommand
    {
        /// <summary>
        /// Handlers are forwarded to CommandManager.RequerySuggested only when a predicate exists;
        /// without one CanExecute is constantly true, so subscribing does nothing.
        /// </summary>
        public event EventHandler CanExecuteChanged
        {
            add { if (_canExecute != null) CommandManager.RequerySuggested += value; }
            remove { if (_canExecute != null) CommandManager.RequerySuggested -= value; }
        }

        private Func<object, bool> _canExecute;
        private Action<object> _execute;
        private Action _executeEX;

        public VMCommand(Action<object> execute)
            : this(execute, null)
        {
        }

        public VMCommand(Action<object> execute, Func<object, bool> canExecute)
        {
            _execute = execute;
            _canExecute = canExecute;
        }

        public bool CanExecute(object parameter)
        {
            if (_canExecute == null)
                return true;
            else
                return _canExecute(parameter);
        }

        public virtual void Execute(object parameter)
        {
            // Execute checks CanExecute again, so a direct call while disabled does nothing.
            if (_execute != null && this.CanExecute(parameter))
                _execute(parameter);
        }
    }
}
