/*
 * Wraps an Action<T> and an optional Predicate<T> as a WPF ICommand. The object parameter is cast
 * with as, so a parameter of another type arrives as null. CanExecuteChanged is raised only
 * through UpdateCanExecute, which Execute also calls after each run.
 */
using System;
using System.Windows.Input;

namespace Zaldato.Dispatcher.Command
{
    public class ActionCommand<T> : ICommand
        where T : class
    {
        public bool CanExecute(object parameter)
        {
            // Without a predicate the command is always enabled.
            return _canExecuteMethod == null || _canExecuteMethod((parameter as T));
        }

        public event EventHandler CanExecuteChanged;

        public void Execute(object parameter)
        {
            if (_executeMethod != null)
                _executeMethod(parameter as T);
            UpdateCanExecute();
        }

        private Predicate<T> _canExecuteMethod;
        private Action<T> _executeMethod;

        public ActionCommand(Action<T> executeMethod)
        {
            _canExecuteMethod = null;
            _executeMethod = executeMethod;
        }

        public ActionCommand(Action<T> executeMethod, Predicate<T> canExecuteMethod)
        {
            _canExecuteMethod = canExecuteMethod;
            _executeMethod = executeMethod;
        }

        public void UpdateCanExecute()
        {
            // Copying the delegate first means a handler removed between the null check and the
            // call cannot leave it null.
            EventHandler handler = CanExecuteChanged;
            if (handler != null)
            {
                handler(this, new EventArgs());
            }
        }
    }
}
