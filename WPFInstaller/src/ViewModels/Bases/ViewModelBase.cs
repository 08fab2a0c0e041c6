/*
 * Base view model for installer windows: it resolves the view, parameter, message and dialog
 * managers from the service locator, holds the window-chrome flags, and exposes minimize, restore,
 * maximize, title double-click and close commands that act on the attached Window. Both
 * constructors hide all chrome buttons and disable resizing, then build the commands and subscribe
 * to MainWindowStateChangedMessage, which Dispose removes. Changes to the Window, the Restore or
 * Maximize flags, ClosingProgram or the main window state raise notifications for
 * MaximizeCurrentlyVisible and RestoreCurrentlyVisible so bound buttons re-evaluate.
 */
using System;
using System.Linq.Expressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Threading;
using WPFInstaller.Managers.MessageDialogs.Interfaces;
using WPFInstaller.Managers.Messages.Interfaces;
using WPFInstaller.Managers.Parameters.Interfaces;
using WPFInstaller.Managers.Views.Commands;
using WPFInstaller.Managers.Views.Commands.CommandsParameters;
using WPFInstaller.Managers.Views.Interfaces;
using WPFInstaller.Messages.Windows;
using WPFInstaller.Utils.Commands;
using WPFInstaller.Utils.DependencyInjection;

namespace WPFInstaller.ViewModels.Bases
{
    public class ViewModelBase : NotifyPropertyChangedBase, IDisposable
    {
        bool _MaximizeVisible;
        bool _RestoreVisible;
        /// <summary>
        /// Static, so one value is shared by every view model; only the instance whose setter runs
        /// raises the change notifications.
        /// </summary>
        static bool _ClosingProgram;

        Window _Window;
        string _ViewID;
        bool _HelpVisible, _AboutVisible, _MinimizeVisible, _IsResizable, _CloseVisible;
        ICommand _CmdWindowDoubleClick, _CmdMinimizeView, _CmdRestoreView, _CmdMaximizeView, _CloseViewCommand, _ShowAboutCommand, _ShowHelpCommand;
        CloseViewCommandParams _CloseViewCommandParams = null;

        /// <summary>
        /// Field initializers run before either constructor body, so MessageManager is already set
        /// when ActivateSubscriptions runs.
        /// </summary>
        readonly IViewManager _ViewManager = ServiceLocator.Current.GetService<IViewManager>();
        readonly IParameterManager _ParameterManager = ServiceLocator.Current.GetService<IParameterManager>();
        readonly IMessageManager _MessageManager = ServiceLocator.Current.GetService<IMessageManager>();
        readonly IMessageDialogManager _MessageDialogManager = ServiceLocator.Current.GetService<IMessageDialogManager>();

        #region Constructors

        /// <summary>
        /// Default constructor of the base viewmodel
        /// </summary>
        public ViewModelBase()
        {
            // Restore and Maximize already default to false, so their equality checks return early
            // here and no notifications fire during construction.
            HelpVisible = false;
            AboutVisible = false;
            MinimizeVisible = false;
            RestoreVisible = false;
            MaximizeVisible = false;
            CloseVisible = false;
            IsResizable = false;

            SetControlsCommand();
            ActivateSubscriptions();
        }
        /// <summary>
        /// Constructor of the base viewmodel creating a predefined dialog if the dialogID has been set
        /// </summary>
        /// <param name="dialogID"></param>
        public ViewModelBase(string dialogID)
        {
            HelpVisible = false;
            AboutVisible = false;
            MinimizeVisible = false;
            RestoreVisible = false;
            MaximizeVisible = false;
            CloseVisible = false;
            IsResizable = false;

            // ViewID is only stored; nothing in this class reads it.
            ViewID = dialogID;

            // Commands are built before the subscription, so they exist by the time any state
            // message arrives.
            SetControlsCommand();
            ActivateSubscriptions();
        }

        /// <summary>
        /// Dispose the viewmodel and its sub views.
        /// </summary>
        public virtual void Dispose()
        {
            // Overrides need to call base.Dispose so the subscription made in the constructor is
            // removed.
            DisableSubscriptions();
        }
        #endregion

        #region Public Properties
        /// <summary>
        /// Assigning a window recomputes the two computed visibility values, since both depend on
        /// its WindowState.
        /// </summary>
        public Window Window
        {
            get
            {
                return this._Window;
            }
            set
            {
                if (this._Window == value)
                {
                    return;
                }

                this._Window = value;

                OnStateChanged();
            }
        }
        public string ViewID
        {
            get
            {
                return this._ViewID;
            }
            set
            {
                this._ViewID = value;
            }
        }
        /// <summary>
        /// This setter and those of AboutVisible, IsResizable, MinimizeVisible and CloseVisible
        /// raise no change notification, unlike RestoreVisible and MaximizeVisible.
        /// </summary>
        public bool HelpVisible
        {
            get
            {
                return this._HelpVisible;
            }
            set
            {
                this._HelpVisible = value;
            }
        }
        public bool AboutVisible
        {
            get
            {
                return this._AboutVisible;
            }
            set
            {
                this._AboutVisible = value;
            }
        }
        public bool IsResizable
        {
            get
            {
                return this._IsResizable;
            }
            set
            {
                this._IsResizable = value;
            }
        }
        public bool MinimizeVisible
        {
            get
            {
                return this._MinimizeVisible;
            }
            set
            {
                this._MinimizeVisible = value;
            }
        }
        public bool RestoreVisible
        {
            get
            {
                return this._RestoreVisible;
            }
            set
            {
                if (this._RestoreVisible == value)
                {
                    return;
                }

                this._RestoreVisible = value;

                OnStateChanged();
            }
        }
        public bool MaximizeVisible
        {
            get
            {
                return this._MaximizeVisible;
            }
            set
            {
                if (this._MaximizeVisible == value)
                {
                    return;
                }

                this._MaximizeVisible = value;

                OnStateChanged();
            }
        }
        /// <summary>
        /// Instance wrapper over the static flag, letting bindings on any view model read and set
        /// the shared value.
        /// </summary>
        public bool ClosingProgram
        {
            get
            {
                return _ClosingProgram;
            }
            set
            {
                if (_ClosingProgram == value)
                {
                    return;
                }

                _ClosingProgram = value;

                OnStateChanged();
            }
        }
        public bool CloseVisible
        {
            get
            {
                return this._CloseVisible;
            }
            set
            {
                this._CloseVisible = value;
            }
        }
        /// <summary>
        /// With no window the flag is returned as is; otherwise the button shows only if allowed
        /// and not already maximized, e.g. MaximizeVisible true and state Normal gives true, state
        /// Maximized gives false.
        /// </summary>
        public bool MaximizeCurrentlyVisible
        {
            get
            {
                if (this.Window == null)
                {
                    return this.MaximizeVisible;
                }
                if (this.MaximizeVisible)
                {
                    if (this.Window.WindowState != WindowState.Maximized)
                    {
                        return true;
                    }
                }
                return false;
            }
        }
        /// <summary>
        /// True when allowed and the window is anywhere but Normal, so a minimized window also
        /// shows Restore; e.g. RestoreVisible true and state Maximized gives true.
        /// </summary>
        public bool RestoreCurrentlyVisible
        {
            get
            {
                if (this.Window == null)
                {
                    return this.RestoreVisible;
                }
                if (this.RestoreVisible)
                {
                    if (this.Window.WindowState != WindowState.Normal)
                    {
                        return true;
                    }
                }
                return false;
            }
        }
        #endregion

        #region Public Commands
        public ICommand CmdWindowDoubleClick
        {
            get
            {
                return this._CmdWindowDoubleClick;
            }
            set
            {
                this._CmdWindowDoubleClick = value;
            }
        }
        public ICommand CmdMinimizeView
        {
            get
            {
                return this._CmdMinimizeView;
            }
            set
            {
                this._CmdMinimizeView = value;
            }
        }
        public ICommand CmdRestoreView
        {
            get
            {
                return this._CmdRestoreView;
            }
            set
            {
                this._CmdRestoreView = value;
            }
        }
        public ICommand CmdMaximizeView
        {
            get
            {
                return this._CmdMaximizeView;
            }
            set
            {
                this._CmdMaximizeView = value;
            }
        }
        public ICommand CloseViewCommand
        {
            get
            {
                return this._CloseViewCommand;
            }
            set
            {
                this._CloseViewCommand = value;
            }
        }
        public ICommand ShowAboutCommand
        {
            get
            {
                return this._ShowAboutCommand;
            }
            set
            {
                this._ShowAboutCommand = value;
            }
        }
        public ICommand ShowHelpCommand
        {
            get
            {
                return this._ShowHelpCommand;
            }
            set
            {
                this._ShowHelpCommand = value;
            }
        }
        /// <summary>
        /// Not assigned in this class, so it stays null unless a derived class sets it.
        /// </summary>
        public CloseViewCommandParams CloseViewCommandParams
        {
            get
            {
                return this._CloseViewCommandParams;
            }
            set
            {
                this._CloseViewCommandParams = value;
            }
        }
        #endregion

        #region Internal Methods
        /// <summary>
        /// Method used to configure the base command of the viewmodel
        /// </summary>
        void SetControlsCommand()
        {
            // ShowAboutCommand and ShowHelpCommand are not created here and stay null unless a
            // derived class assigns them.
            this.CmdMinimizeView = new RelayCommand(this.MinimizeExecute, null);
            this.CmdRestoreView = new RelayCommand(this.RestoreExecute, null);
            this.CmdMaximizeView = new RelayCommand(this.MaximizeExecute, null);

            this.CmdWindowDoubleClick = new RelayCommand(this.StateExecute, null);

            this.CloseViewCommand = new CloseViewCommand();
        }
        /// <summary>
        /// Method triggered when the user click on the minimize button
        /// </summary>
        /// <param name="param"></param>
        void MinimizeExecute(object param)
        {
            // These window commands dereference Window, so it must be assigned before any of them
            // executes or a NullReferenceException is thrown.
            this.Window.WindowState = WindowState.Minimized;
        }
        /// <summary>
        /// Method triggered when the user click on the restore button
        /// </summary>
        /// <param name="param"></param>
        void RestoreExecute(object param)
        {
            this.Window.WindowState = WindowState.Normal;
        }
        /// <summary>
        /// Method triggered when the user click on the maximize button
        /// </summary>
        /// <param name="param"></param>
        void MaximizeExecute(object param)
        {
            this.Window.WindowState = WindowState.Maximized;
        }
        /// <summary>
        /// Method triggered when the user double click on the title view
        /// </summary>
        /// <param name="param"></param>
        void StateExecute(object param)
        {
            // Toggles between two states: Normal becomes Maximized, while Maximized or Minimized
            // becomes Normal.
            if (this.Window.WindowState == WindowState.Normal)
            {
                this.Window.WindowState = WindowState.Maximized;
            }
            else
            {
                this.Window.WindowState = WindowState.Normal;
            }
        }
        /// <summary>
        /// Only the two computed names are announced; the stored flags they read are not, because
        /// bindings on the buttons use the computed ones.
        /// </summary>
        void OnStateChanged()
        {
            Changed($"{nameof(MaximizeCurrentlyVisible)}");
            Changed($"{nameof(RestoreCurrentlyVisible)}");
        }
        #endregion

        #region Methods
        /// <summary>
        /// Protected accessors give derived view models the managers resolved at construction.
        /// </summary>
        protected IViewManager ViewManager
        {
            get
            {
                return this._ViewManager;
            }
        }
        protected IParameterManager ParameterManager
        {
            get
            {
                return this._ParameterManager;
            }
        }
        protected IMessageManager MessageManager
        {
            get
            {
                return this._MessageManager;
            }
        }
        protected IMessageDialogManager MessageDialogManager
        {
            get
            {
                return this._MessageDialogManager;
            }
        }

        /// <summary>
        /// Empty virtual hooks for derived classes; nothing in this class calls them.
        /// </summary>
        public virtual void DeferredConstructor()
        {

        }
        public virtual void Activated()
        {

        }
        #endregion

		#region Internal Methods for Error Checking
        /// <summary>
        /// Pushes the focused TextBox's text into its bound source, since a TextBox Text binding
        /// updates on LostFocus by default and would otherwise still hold the old value while the
        /// box keeps focus. It runs synchronously on the UI dispatcher so it can be called from any
        /// thread, only TextBox Text bindings are handled, and any exception is swallowed.
        /// </summary>
        protected void ForceToSaveFocusedElement()
		{
			try
			{
				Application.Current.Dispatcher.Invoke(() =>
				{
					IInputElement element = Keyboard.FocusedElement;
					if (element == null)
					{
						return;
					}

					if (element is TextBox)
					{
						BindingExpression expression = (element as TextBox).GetBindingExpression(TextBox.TextProperty);
						if (expression != null)
						{
							expression.UpdateSource();
						}
					}
				});
			}
			catch
			{

			}
		}
		#endregion

		#region Messenger Subscriptions / Tokens
		void ActivateSubscriptions()
		{
			// The same method group is passed to Unsubscribe in DisableSubscriptions so the
			// manager can match and remove this handler.
			this.MessageManager.Subscribe<MainWindowStateChangedMessage>(this.OnMainWindowStateChanged, false);
		}
		void DisableSubscriptions()
		{
			this.MessageManager.Unsubscribe<MainWindowStateChangedMessage>(this.OnMainWindowStateChanged);
		}

		/// <summary>
		/// A main window state change can alter WindowState, so the computed button visibilities
		/// are re-announced.
		/// </summary>
		private void OnMainWindowStateChanged(MainWindowStateChangedMessage msg)
		{
			OnStateChanged();
		}
		#endregion
	}
}
