using ElvoTor.Actions.Interfaces;
using ElvoTor.Actions;
using ElvoTor.Commands;
using ElvoTor.Context;
using ElvoTor.FileFormats.Backup.Types;
using ElvoTor.Managers.Archival.Interface;
using ElvoTor.Managers.Branding.Interfaces;
using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Managers.Fragments.Interfaces;
using ElvoTor.Managers.Languages.Interfaces;
using ElvoTor.Managers.License.Interfaces;
using ElvoTor.Managers.Logs.Interfaces;
using ElvoTor.Managers.MessageDialogs.Interfaces;
using ElvoTor.Managers.Messages.Interfaces;
using ElvoTor.Managers.Messages;
using ElvoTor.Managers.Notifications.Interfaces;
using ElvoTor.Managers.Parameters.Interfaces;
using ElvoTor.Managers.Views.Commands.CommandsParameters;
using ElvoTor.Managers.Views.Commands;
using ElvoTor.Managers.Views.Interfaces;
using ElvoTor.Messages.List;
using ElvoTor.Messages.Lockchart;
using ElvoTor.Messages.Remote;
using ElvoTor.Messages.Windows;
using ElvoTor.Properties;
using ElvoTor.Utils;
using ElvoTor.Utils.Commands;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.ViewModels.Bases;
using System;
using System.Linq;
using System.Windows.Threading;
using System.Windows;
using Telerik.Windows.Controls;
using System.Windows.Input;
using Telerik.Windows.Controls.GridView;

using ElvoTor.Managers.Fragments.DataModel;
using Telerik.Reporting;
using ElvoTor.Types.Fragments;
using System.Diagnostics;

namespace ElvoTor.ViewModels.Bases
{
    /// <summary>
    /// Base for screen view models: holds the window-control button flags and commands, the shared
    /// manager services, and a subscription to MainWindowStateChangedMessage that Dispose removes.
    /// </summary>
    public class ViewModelBase : Utils.Base.PropertyChangedNotifier, IDisposable
    {

        // Private Variables for Properties
        private bool _HelpVisible, _AboutVisible, _VersionVisible, _CloseVisible, _RestoreVisible, _MaximizeVisible, _MinimizeVisible;
        private bool _IsDealerVersion, _IsResizable;
        private Window _Window;
        /// <summary>
        /// Static, so one flag is shared by every view model; setting it on any instance changes
        /// what all of them read back.
        /// </summary>
        private static bool p_ClosingProgram;
        public bool ClosingProgram
        {
            get { return p_ClosingProgram; }
            set
            {
                if (p_ClosingProgram == value) return;
                p_ClosingProgram = value;
                // Only this instance is told to refresh its button bindings, even though every
                // instance now reads the new value.
                WindowStateChanged();
            }
        }
        private string _ViewID;
        private bool _ChangeSystemVisible;
        private bool _SystemMenuVisible;

        /// <summary>
        /// These services are resolved once per instance, while the field initialisers run before
        /// either constructor body, so every service must be registered before the first view model
        /// is built.
        /// </summary>
        private readonly IViewManager _ViewManager = ServiceLocator.Current.GetService<IViewManager>();
        private readonly IParameterManager _ParameterManager = ServiceLocator.Current.GetService<IParameterManager>();
        private readonly ILanguageManager _LanguageManager = ServiceLocator.Current.GetService<ILanguageManager>();
        private readonly IFragmentManager _FragmentManager = ServiceLocator.Current.GetService<IFragmentManager>();
        private readonly IMessageManager _MessageManager = ServiceLocator.Current.GetService<IMessageManager>();
        /// <summary>
        /// Not resolved here like the others; LogManager fetches it on first use and then keeps it.
        /// </summary>
        private ILogManager _LogManager;
        private readonly IMessageDialogManager _MessageDialogManager = ServiceLocator.Current.GetService<IMessageDialogManager>();
        private readonly IDatabaseManager _DatabaseManager = ServiceLocator.Current.GetService<IDatabaseManager>();
        private readonly IBrandingManager _BrandingManager = ServiceLocator.Current.GetService<IBrandingManager>();
        private readonly ICLIQLicenseManager _BRISANIALicenseManager = ServiceLocator.Current.GetService<ICLIQLicenseManager>();
        private readonly INotificationsManager _NotificationsManager = ServiceLocator.Current.GetService<INotificationsManager>();
        private readonly IArchivalManager _ArchivalManager = ServiceLocator.Current.GetService<IArchivalManager>();
        private readonly IConfigurationActions _ConfigurationActions = ServiceLocator.Current.GetService<IConfigurationActions>();


        // Command Parameters
        private CloseViewCommandParams _CloseViewCommandParams;

        // Command Properties
        private ICommand _CmdWindowDoubleClick;
        private ICommand _CmdMinimizeView;
        private ICommand _CmdRestoreView;
        private ICommand _CmdMaximizeView;
        private ICommand _CloseViewCommand;
        private ICommand _ShowAboutCommand;
        private ICommand _ShowHelpCommand;
        private ICommand _ChangeSystemCommand;
        private ICommand _ImportExtensionCommand;
        private ICommand _SystemBackupCommand;
        private ICommand _AuthenticateSystemKeyCommand;


        // Constructor with no arguments
        public ViewModelBase()
        {
            HelpVisible = false;
            AboutVisible = false;
            VersionVisible = false;
            MinimizeVisible = false;
            RestoreVisible = false;
            MaximizeVisible = false;
            CloseVisible = false;
            IsResizable = false;
            ChangeSystemVisible = false;
            SystemMenuVisible = false;
            IsDealerVersion = false;
            // Commands must exist before Setup subscribes, since a window state message can arrive
            // from then on.
            CreateCommands();
            // Subscribes this instance to window state messages; Dispose must be called to drop
            // it, or the message manager keeps sending to this instance.
            Setup();
        }

        // Constructor with string parameter
        public ViewModelBase(string dialogID)
        {
            HelpVisible = false;
            AboutVisible = false;
            VersionVisible = false;
            MinimizeVisible = false;
            RestoreVisible = false;
            MaximizeVisible = false;
            CloseVisible = false;
            IsResizable = false;
            ChangeSystemVisible = false;
            SystemMenuVisible = false;
            IsDealerVersion = false;

            // Set before CreateCommands and Setup so that both already see the ID; the
            // parameterless constructor leaves it null.
            ViewID = dialogID;
            CreateCommands();
            Setup();
        }

        
        public virtual void Dispose()
        {
            UnsubscribeFromMessages();
        }
        public Window Window
        {
            get => _Window;
            set
            {
                if (_Window == value) return;
                _Window = value;
                // Assigning or replacing the window changes which buttons the state-dependent
                // properties report, so their bindings are refreshed.
                WindowStateChanged();
            }
        }
        public string ViewID
        {
            get { return _ViewID; }
            set { _ViewID = value; }
        }
        public bool ChangeSystemVisible
        {
            get { return _ChangeSystemVisible; }
            set { _ChangeSystemVisible = value; }
        }
        public bool SystemMenuVisible
        {
            get { return _SystemMenuVisible; }
            set { _SystemMenuVisible = value; }
        }
        public bool HelpVisible
        {
            get { return _HelpVisible; }

            set { _HelpVisible = value; }
        }
        public bool AboutVisible
        {
            get { return _AboutVisible; }
            set { _AboutVisible = value; }

        }
        public bool VersionVisible
        {
            get { return _VersionVisible; }
            set { _VersionVisible = value; }
        }
        public bool IsDealerVersion
        {
            get { return _IsDealerVersion; }
            set
            {
                if (_IsDealerVersion == value) return;
                _IsDealerVersion = value;
                Changed(nameof(IsDealerVersion));
            }
        }
        public bool RemoteLicensed
        {
            get
            {
                // Evaluated on every read and never raised through Changed, so a binding only
                // picks up a licence change when it reads the property again.
                if (BRISANIALicenseManager.IsRemoteLicensed()) return true;
                return false;
            }
        }
        public bool IsResizable
        {
            get { return _IsResizable; }
            set { _IsResizable = value; }
        }
        public bool MinimizeVisible
        {
            get { return _MinimizeVisible; }
            set { _MinimizeVisible = value; }
        }
        public bool RestoreVisible
        {
            get { return _RestoreVisible; }
            set
            {
                if (_RestoreVisible == value) return;
                _RestoreVisible = value;
                // Feeds RestoreCurrentlyVisible, so the derived button visibility is refreshed
                // along with it.
                WindowStateChanged();
            }
        }
        public bool MaximizeVisible
        {
            get { return _MaximizeVisible; }
            set
            {
                if (_MaximizeVisible == value) return;
                _MaximizeVisible = value;
                WindowStateChanged();
            }
        }

        // Extra Visiblity Properties from Buttons
        public bool MaximizeCurrentlyVisible
        {
            get
            {
                // With no window attached, the flag alone decides; once attached, the button is
                // also hidden while the window is already maximised.
                if (Window == null) return MaximizeVisible;
                if (MaximizeVisible)
                {
                    // For example, MaximizeVisible true and window Normal or Minimized gives true;
                    // window Maximized gives false.
                    if (Window.WindowState != WindowState.Maximized) return true;
                }
                return false;
            }
        }


        public bool RestoreCurrentlyVisible
        {
            get
            {
                // Likewise, the restore button shows only while the window is not in Normal state,
                // so Minimized and Maximized both show it.
                if (Window == null) return RestoreVisible;
                if (RestoreVisible)
                {

                    if (Window.WindowState != WindowState.Normal) return true;

                }
                return false;
            }
        }
        public bool CloseVisible
        {
            get { return _CloseVisible; }
            set { _CloseVisible = value; }
        }

        public ICommand CmdWindowDoubleClick
        {
            get => _CmdWindowDoubleClick;
            set { _CmdWindowDoubleClick = value; }
        }
        public ICommand CmdMinimizeView
        {

            get => _CmdMinimizeView;
            set { _CmdMinimizeView = value; }
        }
        public ICommand CmdRestoreView
        {
            get => _CmdRestoreView;
            set { _CmdRestoreView = value; }
        }
        public ICommand CmdMaximizeView
        {
            get => _CmdMaximizeView;
            set { _CmdMaximizeView = value; }
        }
        public ICommand CloseViewCommand
        {
            get => _CloseViewCommand;
            set { _CloseViewCommand = value; }
        }
        public ICommand ShowAboutCommand
        {
            get => _ShowAboutCommand;
            set { _ShowAboutCommand = value; }
        }
        public ICommand ShowHelpCommand
        {
            get => _ShowHelpCommand;
            set { _ShowHelpCommand = value; }
        }
        public ICommand ChangeSystemCommand
        {
            get => _ChangeSystemCommand;
            set { _ChangeSystemCommand = value; }
        }
        public ICommand ImportExtensionCommand
        {
            get => _ImportExtensionCommand;
            set { _ImportExtensionCommand = value; }
        }
        public ICommand SystemBackupCommand
        {
            get => _SystemBackupCommand;
            set { _SystemBackupCommand = value; }
        }

        public ICommand AuthenticateSystemKeyCommand
        {
            get => _AuthenticateSystemKeyCommand;
            set { _AuthenticateSystemKeyCommand = value; }
        }


        // Command Parameters
        public CloseViewCommandParams CloseViewCommandParams
        {
            get => _CloseViewCommandParams;
            set { _CloseViewCommandParams = value; }
        }


        // Initializing the Commands to handle Window Control
        private void CreateCommands()
        {
            // These lambdas read Window when they run and do not guard it, so Window must be set
            // before any window control button is used.
            CmdMinimizeView = new RelayCommand(t => Window.WindowState = WindowState.Minimized, null);
            CmdRestoreView = new RelayCommand(t => Window.WindowState = WindowState.Normal, null);
            CmdMaximizeView = new RelayCommand(t => Window.WindowState = WindowState.Maximized, null);
            CmdWindowDoubleClick = new RelayCommand(p =>
            {
                // A double click toggles only between Normal and Maximized; from Minimized it goes
                // to Normal.
                if (Window.WindowState== WindowState.Normal)
                   Window.WindowState = WindowState.Maximized;
                else
                   Window.WindowState = WindowState.Normal;
            }, null);

            // These command types carry their own logic; unlike the relay commands here they do
            // not go through this instance.
            CloseViewCommand = new CloseViewCommand();
            ShowAboutCommand = new ShowAboutCommand();
            ShowHelpCommand = new ShowHelpCommand();
            ChangeSystemCommand = new ChangeSystemCommand();
            ImportExtensionCommand = new RelayCommand(o => ImportExtension(o), null);
            SystemBackupCommand = new RelayCommand(o => SystemBackup(o), null);
            AuthenticateSystemKeyCommand = new AuthenticateSystemKeyCommand();
        }



        /// <summary>
        /// Both derived properties depend on Window, WindowState and the two flags, so each of
        /// those changes calls this to refresh both bindings.
        /// </summary>
        private void WindowStateChanged()
        {
            Changed(nameof(MaximizeCurrentlyVisible));
            Changed(nameof(RestoreCurrentlyVisible));
        }



        private void ImportExtension(object o)
        {
            // Read-only mode stops the import before any key detector or timer is paused, so
            // nothing is left paused on this path.
            if (ProgramContext.Current.IsReadOnlyMode)
            {
                MessageDialogManager.ShowReadOnlyMode();
                return;
            }
            ISystemsActions systemsActions = ServiceLocator.Current.GetService<ISystemsActions>();
            // Key detection and the connection status timer are paused so they do not run while
            // the import is in progress.
            MessageManager.Process<PauseLockchartKeyDetectorRequestMessage>(new PauseLockchartKeyDetectorRequestMessage());
            MessageManager.Process<PauseKeyListKeyDetectorRequestMessage>(new PauseKeyListKeyDetectorRequestMessage());
            MessageManager.Process<PauseConnectionStatusTimerRequestMessage>(new PauseConnectionStatusTimerRequestMessage());
            // The result is not used; resume takes place whether the import succeeded or not.
            bool importsResult=systemsActions.ImportSystemExtension();
            // Only the detector that belongs to the fragment now shown in the main slot is
            // resumed; the other paused ones stay paused until their own screens resume them.
            FragmentSlot fs = ServiceLocator.Current.GetService<IFragmentManager>().GetSlot("Main");
            // If the slot or its fragment is missing, nothing is resumed.
            if (fs != null)
            {
                if (fs.CurrentFragment != null)
                {
                    if (ServiceLocator.Current.GetService<IFragmentManager>().GetSlot("Main").CurrentFragment.FragmentType == FragmentType.Lockchart)
                    {
                        MessageManager.Process<ResumeLockchartKeyDetectorRequestMessage>(new ResumeLockchartKeyDetectorRequestMessage());
                    }
                    if (ServiceLocator.Current.GetService<IFragmentManager>().GetSlot("Main").CurrentFragment.FragmentType == FragmentType.KeyList)
                    {
                        MessageManager.Process<ResumeKeyListKeyDetectorRequestMessage>(new ResumeKeyListKeyDetectorRequestMessage());
                    }
                    if (ServiceLocator.Current.GetService<IFragmentManager>().GetSlot("Main").CurrentFragment.FragmentType == FragmentType.RemoteList)
                    {
                        MessageManager.Process<ResumeConnectionStatusTimerRequestMessage>(new ResumeConnectionStatusTimerRequestMessage());
                    }
                }
            }
        }

        private void SystemBackup(object o)
        {
            // Read-only mode blocks the backup before notifications are stopped, so they keep
            // running.
            if (ProgramContext.Current.IsReadOnlyMode)
            {
                MessageDialogManager.ShowReadOnlyMode();
                return;
            }
            // Notifications are stopped for the backup and started again after it; an exception
            // from DoSystemBackup skips the restart.
            NotificationsManager.Stop();

            // The parameter names the kind: "Full" backs up the whole database, "Export" writes the
            // current system as XML, anything else backs up the current system.
            switch (o as string)
            {
                case nameof(ManagerBackupType.Full):
                    ServiceLocator.Current.GetService<IBackupActions>().DoFullDatabaseBackup(false, "");
                    break;
                case "Export":
                    ServiceLocator.Current.GetService<ISystemsActions>().ExportSystem();
                    break;
                default:
                    ServiceLocator.Current.GetService<IBackupActions>().DoSystemBackup(false, "");
                    break;
            }

            NotificationsManager.Start();

        }



        // Button Changed for System Menu
        private void WindowStateChanged(MainWindowStateChangedMessage message)
        {
            WindowStateChanged();
        }



        protected IViewManager ViewManager => _ViewManager;
        protected IParameterManager ParameterManager => _ParameterManager;
        protected ILanguageManager LanguageManager => _LanguageManager;
        protected IFragmentManager FragmentManager => _FragmentManager;
        protected IMessageManager MessageManager => _MessageManager;
        protected ILogManager LogManager
        {
            get
            {
                // Resolved lazily and cached, so ILogManager may be registered after this view
                // model is built as long as it exists by the first log call.
                if (_LogManager == null)
                {
                    _LogManager = ServiceLocator.Current.GetService<ILogManager>();
                }
                return _LogManager;
            }
        }
        protected IMessageDialogManager MessageDialogManager => _MessageDialogManager;
        protected IDatabaseManager DatabaseManager => _DatabaseManager;
        protected IBrandingManager BrandingManager => _BrandingManager;
        protected ICLIQLicenseManager BRISANIALicenseManager => _BRISANIALicenseManager;
        protected INotificationsManager NotificationsManager => _NotificationsManager;
        protected IArchivalManager ArchivalManager => _ArchivalManager;
        protected IConfigurationActions ConfigurationActions => _ConfigurationActions;





        /// <summary>
        /// Hook called after construction, which subclasses override for setup that needs more than
        /// the constructor has.
        /// </summary>
        public virtual void DeferredConstructor()
        {

            Console.WriteLine(0);
        }

        /// <summary>
        /// Empty hook that subclasses override to react when their view becomes active.
        /// </summary>
        public virtual void Activated()
        {
        }

        /// <summary>
        /// Pushes the text of a focused bound TextBox into its source, for a save started while the
        /// edit has not yet been committed by losing focus.
        /// </summary>
        protected void ForceToSaveFocusedElement()
        {
            try
            {
                // Invoke runs on the UI thread, because focus and bindings must be read there;
                // called from the UI thread it runs at once.
                Application.Current.Dispatcher.Invoke(() =>
                {
                    object focusObj = Keyboard.FocusedElement;
                    if (focusObj != null)
                    {
                        if (focusObj is System.Windows.Controls.TextBox)
                        {
                            var binding = (focusObj as System.Windows.Controls.TextBox).GetBindingExpression(System.Windows.Controls.TextBox.TextProperty);

                            // A TextBox whose Text has no binding has nothing to push and is
                            // skipped.
                            if (binding != null)
                                binding.UpdateSource();

                        }
                    }
                });
            }
            catch (Exception)
            {

            }

        }

        private void UnsubscribeFromMessages()
        {
            // Must pass the same handler overload used in Setup so the matching subscription is
            // removed.
            MessageManager.Unsubscribe<MainWindowStateChangedMessage>(WindowStateChanged);
        }
        private void Setup()
        {
            // Both constructors call this, so every instance subscribes exactly once.
            MessageManager.Subscribe<MainWindowStateChangedMessage>(WindowStateChanged, false);
        }


    }
}
