/*
 * Base ICommand implementation that forwards CanExecute and Execute to delegates a subclass
 * assigns in its constructor. Each instance resolves the view, message and message-dialog services
 * from ServiceLocator when its fields are initialized, before any constructor body runs, so those
 * services must be registered before a command is created. Subclasses reach them through the
 * protected properties.
 */
using System;
using System.Windows.Input;
using WPFInstaller.Managers.Messages.Interfaces;
using WPFInstaller.Managers.MessageDialogs.Interfaces;
using WPFInstaller.Managers.Views.Interfaces;
using WPFInstaller.Utils.DependencyInjection;

namespace WPFInstaller.Managers.Views.Commands.Base
{
    public class CmdBase : ICommand
    {
        #region Attributes
        protected System.Action<object> _ExecuteMethod;
        protected System.Predicate<object> _CanExecuteMethod;

        private readonly IViewManager _ViewManager = ServiceLocator.Current.GetService<IViewManager>();
        private readonly IMessageManager _MessageManager = ServiceLocator.Current.GetService<IMessageManager>();
        private readonly IMessageDialogManager _MessageDialogManager = ServiceLocator.Current.GetService<IMessageDialogManager>();

        #endregion

        #region Properties

        protected IViewManager ViewManager
        {
            get => _ViewManager;
        }

        protected IMessageManager MessageManager
        {
            get => _MessageManager;
        }

        protected IMessageDialogManager MessageDialogManager
        {
            get => _MessageDialogManager;
        }

        #endregion


        #region Constructors and Destructor

        public CmdBase()
        {
            
        }

        #endregion

        #region Implementation of ICommand
        /// <summary>
        /// Subscribers attach to WPF's CommandManager.RequerySuggested, so bound controls
        /// re-evaluate CanExecute whenever WPF suggests a requery, such as after input or focus
        /// changes.
        /// </summary>
        public event EventHandler CanExecuteChanged
        {
            add => CommandManager.RequerySuggested += value;
            remove => CommandManager.RequerySuggested -= value;
        }
        public bool CanExecute(object parameter)
        {
            if (_CanExecuteMethod != null)
                return _CanExecuteMethod(parameter);

            // if there is no can execute default to true
            return true;
        }
        public void Execute(object parameter)
        {
            if (_ExecuteMethod != null)
                _ExecuteMethod(parameter);
        }
        #endregion

        #region Public Methods

        /// <summary>
        /// Forces that requery at once, for when the state behind CanExecute changes without any
        /// user input.
        /// </summary>
        public void Refresh()
        {
            CommandManager.InvalidateRequerySuggested();
        }

        #endregion
    }
}
