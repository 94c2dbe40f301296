/*
 * Wraps a parameterless action as a WPF ICommand; the command parameter is ignored.
 */
using System;
using System.Windows.Input;

namespace Servo.ViewModel.Base
{
    /// <summary>
    /// A command over an action; without a check it can always run.
    /// </summary>
    public class BaseCommand : ICommand
    {
        private readonly Action _execute;
        private readonly Func<bool> _canExecute;

        public BaseCommand(Action execute, Func<bool> canExecute = null)
        {
            _execute = execute;
            _canExecute = canExecute;
        }

        /// <summary>
        /// The event is forwarded to CommandManager.RequerySuggested. Bound controls therefore
        /// check CanExecute again whenever WPF suggests a requery, not when the predicate's inputs
        /// change.
        /// </summary>
        public event EventHandler CanExecuteChanged
        {
            add { CommandManager.RequerySuggested += value; }
            remove { CommandManager.RequerySuggested -= value; }
        }

        public bool CanExecute(object parameter)
        {
            return _canExecute == null || _canExecute();
        }

        public void Execute(object parameter)
        {
            // A command built with a null action does nothing when run.
            _execute?.Invoke();
        }
    }
}
