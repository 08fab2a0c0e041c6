/*
 * Provides a WPF command whose enable check and action are supplied by derived classes as
 * delegates, and gives those classes the application's managers, resolved from the service
 * locator. WPF calls CanExecute to enable bound controls and Execute when they are triggered. Both
 * defer to the delegates, and when a delegate is absent the command counts as enabled and does
 * nothing. The enable state is re-evaluated through WPF's global requery mechanism, which Refresh
 * can trigger on demand.
 */
using ElvoTor.Managers.Base;
using ElvoTor.Utils.DependencyInjection;
using System;
using System.Windows.Input;

namespace ElvoTor.Managers.Views.Commands.Base
{
    public class CmdBase : ICommand
    {
        #region Members declaration

        /// <summary>
        /// Resolved once per command instance at construction, since field initializers run before
        /// any constructor body; the service locator must already hold these managers by then.
        /// </summary>
        private readonly Managers.Views.Interfaces.IViewManager _ViewManager = ServiceLocator.Current.GetService<ElvoTor.Managers.Views.Interfaces.IViewManager>();
        private readonly Managers.Parameters.Interfaces.IParameterManager _ParameterManager = ServiceLocator.Current.GetService<ElvoTor.Managers.Parameters.Interfaces.IParameterManager>();
        private readonly Managers.Messages.Interfaces.IMessageManager _MessageManager = ServiceLocator.Current.GetService<ElvoTor.Managers.Messages.Interfaces.IMessageManager>();
        private readonly Managers.MessageDialogs.Interfaces.IMessageDialogManager _MessageDialogManager = ServiceLocator.Current.GetService<ElvoTor.Managers.MessageDialogs.Interfaces.IMessageDialogManager>();
        private readonly Managers.Languages.Interfaces.ILanguageManager _LanguageManager = ServiceLocator.Current.GetService<ElvoTor.Managers.Languages.Interfaces.ILanguageManager>();
        private readonly Managers.Logs.Interfaces.ILogManager _LogManager = ServiceLocator.Current.GetService<ElvoTor.Managers.Logs.Interfaces.ILogManager>();

        /// <summary>
        /// Assigned by derived commands in their constructors; Execute and CanExecute read them on
        /// every call.
        /// </summary>
        protected Action<object> _ExecuteMethod;
        protected Predicate<object> _CanExecuteMethod;

        protected Managers.Views.Interfaces.IViewManager ViewManager
        {
            get
            {
                return _ViewManager;
            }
        }

        protected Managers.Parameters.Interfaces.IParameterManager ParameterManager
        {
            get
            {
                return _ParameterManager;
            }
        }

        protected Managers.Messages.Interfaces.IMessageManager MessageManager
        {
            get
            {
                return _MessageManager;
            }
        }

        protected Managers.MessageDialogs.Interfaces.IMessageDialogManager MessageDialogManager
        {
            get
            {
                return _MessageDialogManager;
            }
        }
        protected Managers.Languages.Interfaces.ILanguageManager LanguageManager
        {
            get
            {
                return _LanguageManager;
            }
        }
        protected Managers.Logs.Interfaces.ILogManager LogManager
        {
            get
            {
                return _LogManager;
            }
        }

        #endregion Members declaration



        #region IComand Implementation

        //Forwards the request to the Windows CommandManager, and finally calls perform a CanExecuteRequester
        public event EventHandler CanExecuteChanged
        {
            // There is no per-command event: handlers join the application-wide RequerySuggested
            // event, so they fire whenever WPF suggests re-checking any command, not only this
            // one.
            add
            {
                System.Windows.Input.CommandManager.RequerySuggested += value;
            }
            remove
            {
                System.Windows.Input.CommandManager.RequerySuggested -= value;
            }
        }


        //Perform the first evaluation to see if the Command sender can execute the command
        public bool CanExecute(object parameter)
        {
            if (_CanExecuteMethod != null)
            {
                return _CanExecuteMethod(parameter);
            }

            // Without a predicate the command counts as always enabled.
            return true;
        }

        //Performs the command, if an execute method was set.
        public void Execute(object parameter)
        {
            if (_ExecuteMethod != null)
            {
                _ExecuteMethod(parameter);
            }
        }
        #endregion IComand Implementation






        #region Helpers
        //If collection was changed, ask to recheld the commands.
        public void Refresh()
        {
            // Makes WPF raise RequerySuggested, so every bound control calls CanExecute again;
            // this is useful when state read by a predicate changes without input that WPF would
            // notice.
            System.Windows.Input.CommandManager.InvalidateRequerySuggested();
        }
        #endregion Helpers
    }
}
