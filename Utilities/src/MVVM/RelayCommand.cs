/*
 * Wraps delegates as a WPF ICommand: Execute casts the parameter to T and calls the stored action,
 * and CanExecute asks the optional predicate. Bindings re-ask CanExecute when WPF's CommandManager
 * raises RequerySuggested.
 */
using System;
using System.Windows.Input;

namespace Utilities.MVVM
{
    /// <summary> Команда, передающая выполнение делегатам </summary>
    public class RelayCommand<T> : ICommand
    {
        private readonly Action<T> execute;
        private readonly Predicate<T> canExecute;

        public RelayCommand(Action<T> execute)
            : this(execute, null)
        {
        }

        public RelayCommand(Action<T> execute, Predicate<T> canExecute)
        {
            // The action is required; a null predicate makes the command always executable.
            if (execute == null)
                throw new ArgumentNullException("execute");
            this.execute = execute;
            this.canExecute = canExecute;
        }

        public event EventHandler CanExecuteChanged
        {
            // Handlers go to the static CommandManager.RequerySuggested event.
            add { CommandManager.RequerySuggested += value; }
            remove { CommandManager.RequerySuggested -= value; }
        }

        public bool CanExecute(object parameter)
        {
            // (T)parameter throws InvalidCastException for a parameter that is not a T.
            return canExecute == null || canExecute((T)parameter);
        }

        public void Execute(object parameter)
        {
            execute((T)parameter);
        }
    }

    /// <summary> Команда над object </summary>
    public class ObjectRelayCommand : RelayCommand<object>
    {
        public ObjectRelayCommand(Action<object> execute)
            : base(execute)
        {
        }

        public ObjectRelayCommand(Action<object> execute, Predicate<object> canExecute)
            : base(execute, canExecute)
        {
        }
    }
}
