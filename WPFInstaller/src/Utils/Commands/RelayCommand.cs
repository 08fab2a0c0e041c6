/*
 * Adapts two delegates to ICommand so view models can bind actions to WPF controls; the optional
 * predicate decides whether the command is enabled.
 */
using System.Windows.Input;

namespace WPFInstaller.Utils.Commands
{
    public class RelayCommand : ICommand
    {
        #region Private Fields

        private readonly System.Action<object> _execute;
        private readonly System.Func<object, bool> _canExecute;

        #endregion Private Fields

        #region Constructors

        public RelayCommand(System.Action<object> execute, System.Func<object, bool> canExecute = null)
        {
            _execute = execute;
            _canExecute = canExecute;
        }

        #endregion Constructors

        #region ICommand Members

        public event System.EventHandler CanExecuteChanged
        {
            // Subscribers are handed straight to CommandManager.RequerySuggested, so WPF re-checks
            // CanExecute on its own requery events; this class never raises the event itself.
            add { CommandManager.RequerySuggested += value; }
            remove { CommandManager.RequerySuggested -= value; }
        }

        public bool CanExecute(object parameter)
        {
            if (_canExecute != null)
                return _canExecute(parameter);
            // Without a predicate the command is always enabled.
            return true;
        }

        public void Execute(object parameter)
        {
            // Execute does not consult CanExecute, and a null execute delegate passed to the
            // constructor fails only at this point.
            _execute(parameter);
        }

        #endregion ICommand Members
    }
}
