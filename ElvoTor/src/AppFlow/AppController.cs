/*
 * Drives the WPF application's whole life cycle: it builds the service registry, runs the startup
 * checks and login, shows the main window, and tears everything down when that window returns.
 * StartApplication registers every manager, API part, service, transceiver and action in
 * ServiceLocator, initializes ProgramContext, subscribes to messages and registers fragment
 * generators. It then runs the pre-checks, either the first-login path for an empty database or
 * the license check and normal login, and opens ViewMain. ChangeSystem repeats the login half
 * without re-registering services. Both share the IsChangingSystem flag, which lets a system
 * switch skip the final teardown and shutdown.
 */
using System;
using System.Configuration;
using System.Data;
using System.Threading.Tasks;
using ElvoTor.Context;
using ElvoTor.Fragments.CKeys;
using ElvoTor.Fragments.Cylinders;
using ElvoTor.Fragments.General;
using ElvoTor.Fragments.HandInOut;
using ElvoTor.Fragments.Keys;
using ElvoTor.Fragments.Lockchart;
using ElvoTor.Fragments.Persons;
using ElvoTor.Fragments.Remote;
using ElvoTor.Fragments.Settings;
using ElvoTor.Managers.Branding;
using ElvoTor.Managers.Branding.Interfaces;
using ElvoTor.Managers.Database;
using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Managers.DBUpdates;
using ElvoTor.Managers.DBUpdates.Interfaces;
using ElvoTor.Managers.FileDialogs;
using ElvoTor.Managers.FileDialogs.Interfaces;
using ElvoTor.Managers.Fragments;
using ElvoTor.Managers.Fragments.Interfaces;
using ElvoTor.Managers.Languages;
using ElvoTor.Managers.Languages.Interfaces;
using ElvoTor.Managers.Locations;
using ElvoTor.Managers.Locations.Interfaces;
using ElvoTor.Managers.Logs;
using ElvoTor.Managers.Logs.Interfaces;
using ElvoTor.Managers.MessageDialogs;
using ElvoTor.Managers.MessageDialogs.Interfaces;
using ElvoTor.Managers.MessageDialogs.Types;
using ElvoTor.Managers.Messages;
using ElvoTor.Managers.Messages.Interfaces;
using ElvoTor.Managers.Notifications;
using ElvoTor.Managers.Notifications.Interfaces;
using ElvoTor.Managers.Parameters;
using ElvoTor.Managers.Parameters.Interfaces;
using ElvoTor.Managers.Tooltip;
using ElvoTor.Managers.Tooltip.Interfaces;
using ElvoTor.Managers.Views;
using ElvoTor.Managers.Views.Interfaces;
using ElvoTor.Managers.BackwardsStorage;
using ElvoTor.Managers.BackwardsStorage.Interfaces;
using ElvoTor.Managers.License;
using ElvoTor.Managers.License.Interfaces;
using ElvoTor.Managers.ViewModels;
using ElvoTor.Managers.ViewModels.Interfaces;
using ElvoTor.CLIQApi;
using ElvoTor.CLIQApi.Interfaces;
using ElvoTor.CLIQApi.Parts;
using ElvoTor.Actions;
using ElvoTor.Actions.Interfaces;
using ElvoTor.Transceivers;
using ElvoTor.Transceivers.DatabaseTransceivers;
using ElvoTor.Transceivers.Interfaces;
using ElvoTor.Services;
using ElvoTor.Services.Interfaces;
using ElvoTor.Types.Fragments;
using ElvoTor.Types.Login;
using System.Windows;
using ElvoTor.Messages.CKeys;
using ElvoTor.Messages.General;
using ElvoTor.Utils.Settings;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.Views.General;
using System.Diagnostics;
using System.Configuration.Install;
using System.Runtime.InteropServices;
using System.IO;
using ElvoTor.Types.Splash;
using ElvoTor.Utils.Instances;
using ElvoTor.Managers.Archival;
using ElvoTor.Managers.Archival.Interface;
using ElvoTor.Messages.Configuration;
using ElvoTor.Utils.Idle;
using ElvoTor.Managers.Base;
using Microsoft.VisualBasic.ApplicationServices;
using ElvoTor.DataModel;
using ElvoTor.Managers.Reports;
using ElvoTor.Managers.Reports.Interfaces;
using ElvoTor.Managers.Alerts;
using ElvoTor.Managers.Alerts.Interfaces;
using ElvoTor.Utils.UI;
using Telerik.Windows.Controls;
using ElvoTor.Managers.CKeySessions;
using ElvoTor.Managers.CKeySessions.Interfaces;

namespace ElvoTor.AppFlow
{
    /// <summary>
    /// Class that handles all system.
    /// </summary>
    public class AppController
    {
        // Fields

        /// <summary>
        /// Log manager
        /// </summary>
        private ILogManager logManager;

        /// <summary>
        /// Idle detector
        /// </summary>
        private IdleDetector IDetector;

        /// <summary>
        /// Control field to allow the logic to change the logic
        /// </summary>
        private bool IsChangingSystem;

        // Constructors

        #region Constructors
        /// <summary>
        /// Constructor
        /// </summary>
        public AppController()
        {
        }
        #endregion

        #region Services

        /// <summary>
        /// Message dialog manager
        /// </summary>
        private IMessageDialogManager MessageDialogManager
        {
            // Resolved from ServiceLocator on every read, so it always returns whatever instance
            // is registered at that moment. After UnregisterAllServices disposes the locator,
            // reading this property again depends on how the locator behaves once disposed.
            get { return ServiceLocator.Current.GetService<IMessageDialogManager>(); }
        }

        /// <summary>
        /// Language manager
        /// </summary>
        private ILanguageManager LanguageManager
        {
            get { return ServiceLocator.Current.GetService<ILanguageManager>(); }
        }

        /// <summary>
        /// Message manager
        /// </summary>
        private IMessageManager MessageManager
        {
            // Used only to subscribe and unsubscribe the controller's three message handlers. It
            // must still be registered when UnsubscribeAllMessages runs, which is why teardown
            // unsubscribes before it disposes the managers.
            get { return ServiceLocator.Current.GetService<IMessageManager>(); }
        }

        /// <summary>
        /// Log manager
        /// </summary>
        private ILogManager LogManager
        {
            get
            {
                // Unlike the other accessors, the log manager is fetched once and cached in the
                // field. Later reads return that same instance even if the locator's registration
                // changes, for example after ServiceLocator.Current.Dispose.
                if (logManager == null)
                {
                    logManager = ServiceLocator.Current.GetService<ILogManager>();
                }

                return logManager;
            }
        }

        #endregion

        #region Public accessors

        /// <summary>
        /// Control field to allow the logic to change the logic
        /// </summary>
        public bool ChangingSystem
		{
            // Exposes the same flag that both finally blocks test. While it is true, they skip
            // service teardown and application shutdown, and each finally resets it to false when
            // it finishes.
            get { return IsChangingSystem; }
            set { IsChangingSystem = value; }
		}

        #endregion
        // Methods

        #region Public methods

        /// <summary>
        /// Start the system
        /// </summary>
        public void StartApplication()
        {
            // Register all services
            RegisterAllServices();

            // The start view is shown immediately after registration, because ViewManager only
            // exists from that point on. It stays visible while the context, messages, languages,
            // columns and fragments are set up, and is closed below before any check or dialog
            // runs.
            var viewStart = ServiceLocator.Current.GetService<IViewManager>().ShowView<ViewStart>("ViewStart");

            // Initialize program context
            ProgramContext.Current.Initialize();
            // The controller is stored in the context after Initialize, and ChangeSystem repeats
            // this same pair. Other code that reaches the controller through ProgramContext
            // therefore finds this instance after either path.
            ProgramContext.Current.AppController = this;

            // Subscribe messages
            SubscribeAllMessages();

            // Languages
            LoadAvailableLanguages();

            // Data columns
            RequestResetDataColumns();

            // Fragments
            RegisterAllFragments();

            // Remove the start view if visible
            if (ServiceLocator.Current.GetService<IViewManager>().ExistsView("ViewStart"))
            {
                // Closed only if it still exists, so the start view is already gone before the
                // Windows Server message, the instance check, the splash or any login dialog can
                // appear.
                ServiceLocator.Current.GetService<IViewManager>().CloseView("ViewStart");
            }

            // Installs the custom localization provider globally for the Telerik controls. It is
            // set once per StartApplication call, before the login and main views are created.
            Telerik.Windows.Controls.LocalizationManager.Manager = new TelerikCustomLocalizationManager();

            // Every return inside this try, including each failed check and each cancelled login,
            // falls through to the finally below. When IsChangingSystem is false there, that means
            // full teardown and shutdown, so an early return ends the program.
            try
            {
                // IsWindowsServer returns whatever the imported shlwapi call reports for its fixed
                // argument. When it returns true, the user sees an information message and startup
                // ends through the finally block.
                if (IsWindowsServer())
                {
                    MessageDialogManager.ShowInformation(LanguageManager["SystemIsWindowsServer"]);

                    return;
                }

                #region Pre-checks
                // Check if application is not running
                if (!CheckApplicationInstances())
				{
                    // CheckApplicationInstances has already shown the reason to the user, so a
                    // false result simply ends startup.
                    return;
				}

                // Show splash screen
                if (!SplashOK())
                {
                    // Any splash result other than SplashResult.OK ends startup, and so does an
                    // exception, which SplashOK shows to the user before returning false.
                    return;
                }
                #endregion

                // An empty database takes the first-login path, which never calls
                // CheckTrialAndLicense. A failing count is reported by SystemIsEmpty and returns
                // false, so that case goes to the license-and-login path instead.
                if (SystemIsEmpty())
                {
                    IAuthenticationActions authenticationActions = ServiceLocator.Current.GetService<IAuthenticationActions>();

                    // New system

                    // Check login
                    var migrateImportRestore = authenticationActions.HandleFirstLogin();

                    // The if blocks below are independent tests of one Operation value, so at most
                    // one of them applies. Cancel and NewSystem both leave through the finally and
                    // shut the program down.
                    if (migrateImportRestore.Operation == Types.MigrateImportRestore.MigrateImportRestoreOperation.Cancel)
                    {
                        return;
                    }

                    // Finishing as NewSystem still ends this run: the method returns before the
                    // main view is shown.
                    if (migrateImportRestore.Operation == Types.MigrateImportRestore.MigrateImportRestoreOperation.NewSystem)
                    {
                        return;
                    }

                    // A completed import continues to the main view without calling HandleLogin
                    // here. When CompletedOK is false, the user sees MigrateWithErrors and startup
                    // ends.
                    if (migrateImportRestore.Operation == Types.MigrateImportRestore.MigrateImportRestoreOperation.Import)
                    {
                        // CompletedOK is tested before Issues, so a failed import always reports
                        // errors, whatever Issues holds.
                        if (!migrateImportRestore.CompletedOK)
                        {
                            MessageDialogManager.ShowInformation(LanguageManager["MigrateWithErrors"]);

                            return;
                        }

                        // When the import completed, Issues only chooses which message text is
                        // shown. Both choices continue to the main view.
                        if (migrateImportRestore.Issues)
                        {
                            MessageDialogManager.ShowInformation(LanguageManager["MigrateCompletedImportedWithIssues"]);
                        }
                        else
                        {
                            MessageDialogManager.ShowInformation(LanguageManager["MigrateCompletedImportedSuccessfully"]);
                        }
                    }

                    // Migrate mirrors the Import block: a failure reports MigrateWithErrors and
                    // ends startup, while a completed run shows either the with-issues or the
                    // success message and continues.
                    if (migrateImportRestore.Operation == Types.MigrateImportRestore.MigrateImportRestoreOperation.Migrate)
                    {
                        if (!migrateImportRestore.CompletedOK)
                        {
                            MessageDialogManager.ShowInformation(LanguageManager["MigrateWithErrors"]);

                            return;
                        }

                        if (migrateImportRestore.Issues)
                        {
                            MessageDialogManager.ShowInformation(LanguageManager["MigrateCompletedMigratedWithIssues"]);
                        }
                        else
                        {
                            MessageDialogManager.ShowInformation(LanguageManager["MigrateCompletedMigratedSuccessfully"]);
                        }
                    }

                    // A completed Restore shows no message and goes straight on to the main view.
                    // Only a failure is reported, and it ends startup.
                    if (migrateImportRestore.Operation == Types.MigrateImportRestore.MigrateImportRestoreOperation.Restore)
                    {
                        if (!migrateImportRestore.CompletedOK)
                        {
                            MessageDialogManager.ShowInformation(LanguageManager["MigrateWithErrors"]);

                            return;
                        }
                    }

                    // RestoreFull is the only first-login outcome that shows its success message
                    // and then asks for a normal login before continuing.
                    if (migrateImportRestore.Operation == Types.MigrateImportRestore.MigrateImportRestoreOperation.RestoreFull)
                    {
                        if (!migrateImportRestore.CompletedOK)
                        {
                            MessageDialogManager.ShowInformation(LanguageManager["MigrateWithErrors"]);

                            return;
                        }

                        // Shown only after CompletedOK has been checked, so this success text
                        // never follows a failed full restore.
                        MessageDialogManager.ShowInformation(LanguageManager["MigrateCompletedRestoreSuccessfully"]);

                        // Login in the system
                        LoginModeResult firstLogin = authenticationActions.HandleLogin();

                        // Both None (the login closed without a result) and NotValid end startup. Any other login result continues.
                        if (firstLogin == LoginModeResult.None || firstLogin == LoginModeResult.NotValid)
                        {
                            return;
                        }
                    }
                }
                else
                {
                    // Check if trial/license are OK
                    if (!CheckTrialAndLicense())
                    {
                        return;
                    }

                    // Check login
                    LoginModeResult result = ServiceLocator.Current.GetService<IAuthenticationActions>().HandleLogin();

                    if (result == LoginModeResult.None || result == LoginModeResult.NotValid)
                    {
                        return;
                    }
                }


                // Both taskbar flags are cleared only after the login steps have finished, so the
                // windows shown from here on, including message dialogs, are created with
                // ShowInTaskBar off.
                ProgramContext.Current.UI.ShowInTaskBar = false;
                ProgramContext.Current.UI.ShowMessageDialogInTaskBar = false;


                // Set remote data
                if (ServiceLocator.Current.GetService<ICLIQLicenseManager>().IsRemoteLicensed() == true)
                {
                    // Remote certificate setup runs only when the license manager reports the
                    // remote feature. It reads the current system from ProgramContext, so it must
                    // come after a login or first-login path has finished.
                    SetRemoteCertificates();
                }


                // User Language
                RequestChangeLanguageToUserPreferences();

                // Reset data columns
                RequestResetDataColumns();
                
                // Forced authentication
                SetForcedAuthenticate();


                // Start the main menu
                ViewMain viewMain = ServiceLocator.Current.GetService<IViewManager>().ShowViewDialog<ViewMain>("ViewMain");
            
                // Check the exit actions
                if (!IsChangingSystem)
				{
                    // Check if we must launch a backup
                    var configuration = ServiceLocator.Current.GetService<IConfigurationService>().GetConfiguration();
                    // This runs after the main-window call below it returns, and only when the
                    // window was not closed for a system switch. A switch is skipped because
                    // ChangeSystem makes its own close-backup before switching.
                    if (configuration.Other.CreateBackupsOnClose)
                    {
                        // The configuration's close-backup path goes to BackupActions together
                        // with the fixed true argument. The backup runs before the finally block
                        // disposes the services it depends on.
                        ServiceLocator.Current.GetService<IBackupActions>().DoSystemBackup(true, configuration.Other.CloseBackupPath);
                    }
				}
            
			}
            finally
            {
                // Terminate program
                if (!IsChangingSystem)
                {
                    // Unregister all services
                    UnregisterAllServices();

                    // Dispose program context
                    ProgramContext.Current.Dispose();

                    // Shut down the program.
                    if (System.Windows.Application.Current != null)
                    {
                        // Application.Current is null-checked here because shutdown may run with
                        // no WPF application object present.
                        System.Windows.Application.Current.Shutdown();
                    }

                    // Kill the application
                    var processes = Process.GetProcessesByName("ElvoTor_ 2");
                    // Kills every process whose name matches the literal string. This happens
                    // after services are disposed and shutdown has been requested, so it is the
                    // last step of teardown.
                    foreach (var proc in processes)
                    {
                        proc.Kill();
                    }
                }

                // Cleared on every exit path, so a completed switch does not leave the next close
                // of the main window suppressing teardown.
                IsChangingSystem = false;
            }
        }

        /// <summary>
        /// Imports the shlwapi export at ordinal 437 under the name IsOS. The ordinal is used
        /// because the export is bound by number, not by name.
        /// </summary>
        [DllImport("shlwapi.dll", SetLastError = true, EntryPoint = "#437")]
        static extern bool IsOS(int os);

        public static bool IsWindowsServer()
        {
            // Passes a fixed OS constant to the native call and returns its boolean result
            // unchanged. StartApplication uses it to stop startup on such systems.
            return IsOS(29);
        }

        /// <summary>
        /// Method to change to another system
        /// </summary>
        public async void ChangeSystem(bool authenticatingCKey = false)
        {
            // The close-backup runs first, while the old system's services and configuration are
            // still in place. That is why StartApplication skips its own backup when the switch
            // flag is set.
            var configuration = ServiceLocator.Current.GetService<IConfigurationService>().GetConfiguration();
            if (configuration.Other.CreateBackupsOnClose)
            {
                ServiceLocator.Current.GetService<IBackupActions>().DoSystemBackup(true, configuration.Other.CloseBackupPath);
            }

            // The flag is set before ViewMain is closed, so the StartApplication finally that runs
            // when the main window returns skips teardown. The fragment generators and per-system
            // caches are then cleared; ClearData reads CurrentSystem.ID, so it must run before
            // ProgramContext.Initialize below.
            IsChangingSystem = true;

            // Unregister all fragments
            UnregisterAllFragments();

            // Clear data
            ClearData();

            // Close ViewMain
            ServiceLocator.Current.GetService<IViewManager>().CloseView("ViewMain");
            // async void means the caller continues as soon as this await yields. The rest of the
            // method, including the new login and the main window, then runs as a continuation on
            // the captured context.
            await Task.Delay(1);

            // Stop idle detector
            StopIdleDetector();

            // Initialize program context
            ProgramContext.Current.Initialize();
            // The same re-initialize pair as in StartApplication. Services are not registered
            // again, so the registry built at startup is reused for the new system.
            ProgramContext.Current.AppController = this;

            // Languages
            LoadAvailableLanguages();


            // Fragments
            RegisterAllFragments();


            try
            {
                // Unlike a first start, a system switch always rechecks the license, and a failure
                // returns through the finally below.
                if (!CheckTrialAndLicense())
                {
                    return;
                }

                // Login in the system
                if (!authenticatingCKey)
                {
                    // When authenticatingCKey is true the login dialog is skipped, which relies on
                    // authentication having been done by the caller before the switch.
                    LoginModeResult result = ServiceLocator.Current.GetService<IAuthenticationActions>().HandleLogin();

                    if (result == LoginModeResult.None || result == LoginModeResult.NotValid)
                    {
                        return;
                    }
                }

                // The taskbar flags are reset because Initialize was called again above.
                ProgramContext.Current.UI.ShowInTaskBar = false;
                ProgramContext.Current.UI.ShowMessageDialogInTaskBar = false;


                // User Language
                RequestChangeLanguageToUserPreferences();


                // Reset data columns
                RequestResetDataColumns();
                
                // Forced authentication
                SetForcedAuthenticate();


                // Start view Main
                ServiceLocator.Current.GetService<IViewManager>().ShowViewDialog<ViewMain>("ViewMain");
            }
            finally
            {
                // Terminate program
                if (!IsChangingSystem)
                {
                    // Unregister all services
                    UnregisterAllServices();

                    // Dispose program context
                    ProgramContext.Current.Dispose();

                    // Shut down the program.
                    if (System.Windows.Application.Current != null)
                    {
                        // This is reached only if the flag is false when this finally runs, that
                        // is, if something reset it while this method was running. Otherwise the
                        // application keeps running with the new main window.
                        System.Windows.Application.Current.Shutdown();
                    }
                }

                // Cleared on every exit so that the next close of the main window is treated as a
                // real exit.
                IsChangingSystem = false;
            }
        }

        #endregion

        #region Idle detector

        /// <summary>
        /// Method to set the idle
        /// </summary>
        private void SetForcedAuthenticate()
        {
            // Run after each login and again whenever ConfigurationIdleChangedMessage arrives, so
            // the detector follows the current security configuration without a restart.
            if (ServiceLocator.Current.GetService<IConfigurationActions>().GetConfiguration().Security.ForceCKeyPinAfterIdle)
            {
                ConfigurationCKeyIdleTimeUtils utils = new ConfigurationCKeyIdleTimeUtils();

                // The stored IdleTime is split into hours and minutes by
                // ConfigurationCKeyIdleTimeUtils and then rebuilt below. Only the parts those
                // helpers return survive into the timeout.
                int seconds = ServiceLocator.Current.GetService<IConfigurationActions>().GetConfiguration().Security.IdleTime;
                int hours = utils.ValueToCKeyIdleHours(seconds);
                int minutes = utils.ValueToCKeyIdleMinutes(seconds);

                // Worked example: hours 1 and minutes 30 give 90 total minutes, which becomes 5400
                // seconds. The seconds figure is what IdleDetector receives.
                int totalMinutes = (hours * 60) + minutes;

                if (IDetector == null)
                {
                    // The detector and its event subscription are created only once, so the IsIdle
                    // handler is attached a single time. Later calls only change the timeout.
                    IDetector = new IdleDetector(totalMinutes * 60);
                    IDetector.IsIdle += IDetector_IsIdle;
                }
                else
                {
                    // The existing instance is reused after a StopDetector call as well, so
                    // turning the option on again goes through ChangeIdleTime and not through a
                    // new detector.
                    IDetector.ChangeIdleTime(totalMinutes * 60);
                }
            }
            else
            {
                if (IDetector != null)
                {
                    // The instance is kept after stopping, which lets the branch above reuse it if
                    // the option is enabled again later.
                    IDetector.StopDetector();
                }
            }
        }

        /// <summary>
        /// Event: Idle
        /// </summary>
        /// <param name="sender">Sender</param>
        /// <param name="e">Arguments</param>
        private void IDetector_IsIdle(object sender, EventArgs e)
        {
            // The configuration is read again when the event fires, because the detector can raise
            // IsIdle after the option has been turned off.
            var configuration = ServiceLocator.Current.GetService<IConfigurationService>().Configuration;
            
            // With the option off, an idle event is ignored and no PIN request is flagged.
            if (!configuration.Security.ForceCKeyPinAfterIdle)
                return;

            // Only a flag is set here; whatever reads ProgramContext.Current.Security then asks
            // for the CKey PIN. This controller does not reset the flag.
            ProgramContext.Current.Security.ForceCKeyPinBecauseIdle = true;
        }

        /// <summary>
        /// Method to stop idle detection
        /// </summary>
        private void StopIdleDetector()
        {
            // Safe to call before the detector exists; a null detector is skipped. Both
            // ChangeSystem and teardown call it.
            if (IDetector != null)
            {
                IDetector.StopDetector();
            }
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Method to unregister all services
        /// </summary>
        private void UnregisterAllServices()
        {
            // Stop idle detector
            StopIdleDetector();

            // Unsubscribe all messages
            UnsubscribeAllMessages();

            // Unregister all fragments
            UnregisterAllFragments();

            // Dispose all services
            DisposeAllServices();

            // Dispose all services
            ServiceLocator.Current.Dispose();
        }

        /// <summary>
        /// Method to register all services
        /// </summary>
        private void RegisterAllServices()
        {
            #region Register managers

            // Managers are registered first. Three of them are built with
            // Application.Current.Dispatcher, so StartApplication must run while the WPF
            // application object exists. The typed locals are not used afterwards; only the
            // registrations matter.
            ILocationManager locationManager = ServiceLocator.Current.RegisterService<ILocationManager>(new LocationManager());
            ILanguageManager languageManager = ServiceLocator.Current.RegisterService<ILanguageManager>(new LanguageManager());
            ITooltipManager tooltipManager = ServiceLocator.Current.RegisterService<ITooltipManager>(new TooltipManager());
            IParameterManager parameterManager = ServiceLocator.Current.RegisterService<IParameterManager>(new ParameterManager(System.Windows.Application.Current.Dispatcher));
            IViewManager viewManager = ServiceLocator.Current.RegisterService<IViewManager>(new ViewManager(System.Windows.Application.Current.Dispatcher));
            IViewModelManager viewModelManager = ServiceLocator.Current.RegisterService<IViewModelManager>(new ViewModelManager());
            IMessageDialogManager messageDialogManager = ServiceLocator.Current.RegisterService<IMessageDialogManager>(new MessageDialogManager());
            ILogManager logManager = ServiceLocator.Current.RegisterService<ILogManager>(new LogManager());
            IMessageManager messageManager = ServiceLocator.Current.RegisterService<IMessageManager>(new MessageManager(System.Windows.Application.Current.Dispatcher));
            IFragmentManager fragmentManager = ServiceLocator.Current.RegisterService<IFragmentManager>(new FragmentManager());
            IDatabaseManager databaseManager = ServiceLocator.Current.RegisterService<IDatabaseManager>(new DatabaseManager());
            IDBUpdatesManager dbTransformManager = ServiceLocator.Current.RegisterService<IDBUpdatesManager>(new DBUpdatesManager());
            IFileDialogManager fileDialogManager = ServiceLocator.Current.RegisterService<IFileDialogManager>(new FileDialogManager());
            IBrandingManager brandingManager = ServiceLocator.Current.RegisterService<IBrandingManager>(new BrandingManager());
            IBackwardsStorageManager backwardsStorageManager = ServiceLocator.Current.RegisterService<IBackwardsStorageManager>(new BackwardsStorageManager());
            ICLIQLicenseManager cliqLicenseManager = ServiceLocator.Current.RegisterService<ICLIQLicenseManager>(new LicenseManager());
            INotificationsManager notificationsManager = ServiceLocator.Current.RegisterService<INotificationsManager>(new NotificationsManager());
            IArchivalManager archivalManager = ServiceLocator.Current.RegisterService<IArchivalManager>(new ArchivalManager());
            IReportManager reportManager = ServiceLocator.Current.RegisterService<IReportManager>(new ReportManager());
            IAlertManager alertManager = ServiceLocator.Current.RegisterService<IAlertManager>(new AlertManager());
            ICKeySessionManager ckeySessionManager = ServiceLocator.Current.RegisterService<ICKeySessionManager>(new CKeySessionManager());

            #endregion

            #region Register CLIQApi

            // The CLIQ API parts are registered as separate services before the ICLIQAPI object
            // itself, so every part is already registered when that object is constructed.
            ICLIQAPIComPort cliqApiComPort = ServiceLocator.Current.RegisterService<ICLIQAPIComPort>(new CLIQAPIComPort());
            ICLIQAPISettings cliqApiSettings = ServiceLocator.Current.RegisterService<ICLIQAPISettings>(new CLIQAPISettings());
            ICLIQAPILocalPD cliqApiLocalPD = ServiceLocator.Current.RegisterService<ICLIQAPILocalPD>(new CLIQAPILocalPD());
            ICLIQAPIInformation cliqApiInformation = ServiceLocator.Current.RegisterService<ICLIQAPIInformation>(new CLIQAPIInformation());
            ICLIQAPIAuthentication cliqApiAuthentication = ServiceLocator.Current.RegisterService<ICLIQAPIAuthentication>(new CLIQAPIAuthentication());
            ICLIQAPIImportExport cliqApiImportExport = ServiceLocator.Current.RegisterService<ICLIQAPIImportExport>(new CLIQAPIImportExport());
            ICLIQAPISystems cliqApiSystems = ServiceLocator.Current.RegisterService<ICLIQAPISystems>(new CLIQAPISystems());
            ICLIQAPISoftware cliqApiSoftware = ServiceLocator.Current.RegisterService<ICLIQAPISoftware>(new CLIQAPISoftware());
            ICLIQAPISystemKeys cliqApiSystemKeys = ServiceLocator.Current.RegisterService<ICLIQAPISystemKeys>(new CLIQAPISystemKeys());
            ICLIQAPIGroups cliqApiGroups = ServiceLocator.Current.RegisterService<ICLIQAPIGroups>(new CLIQAPIGroups());
            ICLIQAPITime cliqApiTime = ServiceLocator.Current.RegisterService<ICLIQAPITime>(new CLIQAPITime());
            ICLIQAPIAuditTrails cliqApiAuditTrails = ServiceLocator.Current.RegisterService<ICLIQAPIAuditTrails>(new CLIQAPIAuditTrails());
            ICLIQAPIAccesses cliqApiAccesses = ServiceLocator.Current.RegisterService<ICLIQAPIAccesses>(new CLIQAPIAccesses());
            ICLIQAPICKeyTasks cliqApiCKeyTasks = ServiceLocator.Current.RegisterService<ICLIQAPICKeyTasks>(new CLIQAPICKeyTasks());
            ICLIQAPIDatabaseEncryption cliqApiDatabaseEncryption = ServiceLocator.Current.RegisterService<ICLIQAPIDatabaseEncryption>(new CLIQAPIDatabaseEncryption());
            ICLIQAPIDeviceOptions cliqApiDeviceOptions = ServiceLocator.Current.RegisterService<ICLIQAPIDeviceOptions>(new CLIQAPIDeviceOptions());
            ICLIQAPIFirmwareUpgrade cliqApiFirmwareUpgrade = ServiceLocator.Current.RegisterService<ICLIQAPIFirmwareUpgrade>(new CLIQAPIFirmwareUpgrade());
            ICLIQAPIRemotePD cliqApiRemotePD = ServiceLocator.Current.RegisterService<ICLIQAPIRemotePD>(new CLIQAPIRemotePD());

            // The composite API object is registered after all its parts. ClearData later clears
            // the session key through its Settings member.
            ICLIQAPI cliqApi = ServiceLocator.Current.RegisterService<ICLIQAPI>(new CLIQAPI());

            #endregion

            #region Register services

            // Services are registered before transceivers and actions, in the same locator.
            // Everything below resolves them by interface type through ServiceLocator.Current.
            ISystemsService systemsService = ServiceLocator.Current.RegisterService<ISystemsService>(new SystemsService());
            ISystemCountersService systemCountersService = ServiceLocator.Current.RegisterService<ISystemCountersService>(new SystemCountersService());
            ICountersService countersService = ServiceLocator.Current.RegisterService<ICountersService>(new CountersService());
            IColumnsService columnsService = ServiceLocator.Current.RegisterService<IColumnsService>(new ColumnsService());
            ICKeysService cKeyssService = ServiceLocator.Current.RegisterService<ICKeysService>(new CKeysService());
            IConfigurationService configurationService = ServiceLocator.Current.RegisterService<IConfigurationService>(new ConfigurationService());
            IUserConfigurationService userConfigurationService = ServiceLocator.Current.RegisterService<IUserConfigurationService>(new UserConfigurationService());
            IUsersService userService = ServiceLocator.Current.RegisterService<IUsersService>(new UsersService());
            ICylinderListService cylinderListService = ServiceLocator.Current.RegisterService<ICylinderListService>(new CylinderListService());
            ICylindersService cylindersService = ServiceLocator.Current.RegisterService<ICylindersService>(new CylindersService());
            ICylinderGroupsService cylinderGroupsService = ServiceLocator.Current.RegisterService<ICylinderGroupsService>(new CylinderGroupsService());
            IKeyListService keyListService = ServiceLocator.Current.RegisterService<IKeyListService>(new KeyListService());
            IKeyLinesService keyLinesService = ServiceLocator.Current.RegisterService<IKeyLinesService>(new KeyLinesService());
            IMechanicalKeysService mechanicalKeysService = ServiceLocator.Current.RegisterService<IMechanicalKeysService>(new MechanicalKeysService());
            IKeyGroupsService keyGroupsService = ServiceLocator.Current.RegisterService<IKeyGroupsService>(new KeyGroupsService());
            IElectronicKeysService electronicKeysService = ServiceLocator.Current.RegisterService<IElectronicKeysService>(new ElectronicKeysService());
            IPersonsService personsService = ServiceLocator.Current.RegisterService<IPersonsService>(new PersonsService());
            IEmployeesService employeesService = ServiceLocator.Current.RegisterService<IEmployeesService>(new EmployeesService());
            IVisitorsService visitorsService = ServiceLocator.Current.RegisterService<IVisitorsService>(new VisitorsService());
            IKeysInPossessionListService keysInPossessionListService = ServiceLocator.Current.RegisterService<IKeysInPossessionListService>(new KeysInPossessionListService());
            IHandOutInTextTemplatesService handOutInTextTemplatesService = ServiceLocator.Current.RegisterService<IHandOutInTextTemplatesService>(new HandOutInTextTemplatesService());
            IHandOutsService handOutsService = ServiceLocator.Current.RegisterService<IHandOutsService>(new HandOutsService());
            IHandInsService handInsService = ServiceLocator.Current.RegisterService<IHandInsService>(new HandInsService());
            IKeyListHandOutService keyListHandOutService = ServiceLocator.Current.RegisterService<IKeyListHandOutService>(new KeyListHandOutService());
            IKeyListHandInService keyListHandInService = ServiceLocator.Current.RegisterService<IKeyListHandInService>(new KeyListHandInService());
            IAccessesService accessesService = ServiceLocator.Current.RegisterService<IAccessesService>(new AccessesService());
            IKeyListLockchartService keyListLockchartService = ServiceLocator.Current.RegisterService<IKeyListLockchartService>(new KeyListLockchartService());
            IOverdueKeysNotificationsService overdueKeysNotificationsService = ServiceLocator.Current.RegisterService<IOverdueKeysNotificationsService>(new OverdueKeysNotificationsService());
            IOverdueEmployeesNotificationsService overdueEmployeesNotificationsService = ServiceLocator.Current.RegisterService<IOverdueEmployeesNotificationsService>(new OverdueEmployeesNotificationsService());
            IOverdueVisitorsNotificationsService overdueVisitorsNotificationsService = ServiceLocator.Current.RegisterService<IOverdueVisitorsNotificationsService>(new OverdueVisitorsNotificationsService());
            IBackupReminderNotificationsService backupReminderNotificationsService = ServiceLocator.Current.RegisterService<IBackupReminderNotificationsService>(new BackupReminderNotificationsService());
            IControllerTaskReceivedNotificationsService controllerTaskReceivedNotificationsService = ServiceLocator.Current.RegisterService<IControllerTaskReceivedNotificationsService>(new ControllerTaskReceivedNotificationsService());
            IRevalidatedKeysNotificationsService revalidatedKeysNotificationsService = ServiceLocator.Current.RegisterService<IRevalidatedKeysNotificationsService>(new RevalidatedKeysNotificationsService());
            ICylinderJobsService cylindersJobsService = ServiceLocator.Current.RegisterService<ICylinderJobsService>(new CylinderJobsService());
            IDynamicKeyJobsService dynamicKeyJobsService = ServiceLocator.Current.RegisterService<IDynamicKeyJobsService>(new DynamicKeyJobsService());
            ICylinderListLockchartService cylinderListLockchartService = ServiceLocator.Current.RegisterService<ICylinderListLockchartService>(new CylinderListLockchartService());
            IKeyListBrokenLostService keyListBrokenLostService = ServiceLocator.Current.RegisterService<IKeyListBrokenLostService>(new KeyListBrokenLostService());
            ICKeyTasksService cKeyTasksService = ServiceLocator.Current.RegisterService<ICKeyTasksService>(new CKeyTasksService());
            IAuditTrailCylindersService auditTrailCylindersService = ServiceLocator.Current.RegisterService<IAuditTrailCylindersService>(new AuditTrailCylindersService());
            IAuditTrailKeysService auditTrailKeysService = ServiceLocator.Current.RegisterService<IAuditTrailKeysService>(new AuditTrailKeysService());
            IScheduleTemplatesService scheduleTemplatesService = ServiceLocator.Current.RegisterService<IScheduleTemplatesService>(new ScheduleTemplatesService());
            IEventsImportCreationService eventsImportCreationService = ServiceLocator.Current.RegisterService<IEventsImportCreationService>(new EventsImportCreationService());
            IEventsStatusChangeService eventsStatusChangeService = ServiceLocator.Current.RegisterService<IEventsStatusChangeService>(new EventsStatusChangeService());
            IEventsAccessChangeService eventsAccessChangeService = ServiceLocator.Current.RegisterService<IEventsAccessChangeService>(new EventsAccessChangeService());
            IRemoteListService remoteListService = ServiceLocator.Current.RegisterService<IRemoteListService>(new RemoteListService());
            IRemotePDsService remotePDsService = ServiceLocator.Current.RegisterService<IRemotePDsService>(new RemotePDsService());
            IControllersService controllersService = ServiceLocator.Current.RegisterService<IControllersService>(new ControllersService());
            ICylinderListCKeyLockchartService cylinderListCKeyLockchartService = ServiceLocator.Current.RegisterService<ICylinderListCKeyLockchartService>(new CylinderListCKeyLockchartService());
            IEncryptedFirmwaresService encryptedFirmwaresService = ServiceLocator.Current.RegisterService<IEncryptedFirmwaresService>(new EncryptedFirmwaresService());
            ICylinderListChangeAccessesLockchartService cylinderListChangeAccessesLockchartService = ServiceLocator.Current.RegisterService<ICylinderListChangeAccessesLockchartService>(new CylinderListChangeAccessesLockchartService());
            ICylinderFirmwareUpgradeSessionsService cylinderFirmwareUpgradeSessionsService = ServiceLocator.Current.RegisterService<ICylinderFirmwareUpgradeSessionsService>(new CylinderFirmwareUpgradeSessionsService());
            ICylinderFirmwareUpgradeSessionItemsService cylinderFirmwareUpgradeSessionItemsService = ServiceLocator.Current.RegisterService<ICylinderFirmwareUpgradeSessionItemsService>(new CylinderFirmwareUpgradeSessionItemsService());
            ICLIQCylinderGroupsService cliqCylinderGroupsService = ServiceLocator.Current.RegisterService<ICLIQCylinderGroupsService>(new CLIQCylinderGroupsService());
            IEventsFileManagementService eventsFileManagementService = ServiceLocator.Current.RegisterService<IEventsFileManagementService>(new EventsFileManagementService());
            ILOTJobsService lotJobsService = ServiceLocator.Current.RegisterService<ILOTJobsService>(new LOTJobsService());


            #endregion

            #region Register transceivers

            // Transceivers form their own block of registrations, after the services and before
            // the actions.
            ISystemsTransceiver systemsTransceiver = ServiceLocator.Current.RegisterService<ISystemsTransceiver>(new SystemsTransceiver());
            ISystemCountersTransceiver systemCountersTransceiver = ServiceLocator.Current.RegisterService<ISystemCountersTransceiver>(new SystemCountersTransceiver());
            ICKeysTransceiver cKeysTransceiver = ServiceLocator.Current.RegisterService<ICKeysTransceiver>(new CKeysTransceiver());
            ICylindersTransceiver cylindersTransceiver = ServiceLocator.Current.RegisterService<ICylindersTransceiver>(new CylindersTransceiver());
            ICylinderGroupsTransceiver cylinderGroupsTransceiver = ServiceLocator.Current.RegisterService<ICylinderGroupsTransceiver>(new CylinderGroupsTransceiver());
            IKeyLinesTransceiver keyLinesTransceiver = ServiceLocator.Current.RegisterService<IKeyLinesTransceiver>(new KeyLinesTransceiver());
            IMechanicalKeysTransceiver mechanicalKeysTransceiver = ServiceLocator.Current.RegisterService<IMechanicalKeysTransceiver>(new MechanicalKeysTransceiver());
            IKeyGroupsTransceiver keyGroupsTransceiver = ServiceLocator.Current.RegisterService<IKeyGroupsTransceiver>(new KeyGroupsTransceiver());
            IElectronicKeysTransceiver electronicKeysTransceiver = ServiceLocator.Current.RegisterService<IElectronicKeysTransceiver>(new ElectronicKeysTransceiver());
            IColumnsTransceiver columnsTransceiver = ServiceLocator.Current.RegisterService<IColumnsTransceiver>(new ColumnsTransceiver());
            IUsersTransceiver usersTransceiver = ServiceLocator.Current.RegisterService<IUsersTransceiver>(new UsersTransceiver());
            IConfigurationTransceiver configurationTransceiver = ServiceLocator.Current.RegisterService<IConfigurationTransceiver>(new ConfigurationTransceiver());
            IUserConfigurationTransceiver userConfigurationTransceiver = ServiceLocator.Current.RegisterService<IUserConfigurationTransceiver>(new UserConfigurationTransceiver());
            ICLIQAPITransceiver cliqApiTransceiver = ServiceLocator.Current.RegisterService<ICLIQAPITransceiver>(new CLIQAPITransceiver());
            IPersonsTransceiver personsTransceiver = ServiceLocator.Current.RegisterService<IPersonsTransceiver>(new PersonsTransceiver());
            ICountersTransceiver countersTransceiver = ServiceLocator.Current.RegisterService<ICountersTransceiver>(new CountersTransceiver());
            IHandOutInTextTemplatesTransceiver handOutInTextTemplatesTransceiver = ServiceLocator.Current.RegisterService<IHandOutInTextTemplatesTransceiver>(new HandOutInTextTemplatesTransceiver());
            IHandOutsTransceiver handOutsTransceiver = ServiceLocator.Current.RegisterService<IHandOutsTransceiver>(new HandOutsTransceiver());
            IHandInsTransceiver handInsTransceiver = ServiceLocator.Current.RegisterService<IHandInsTransceiver>(new HandInsTransceiver());
            IAccessesTransceiver accessesTransceiver = ServiceLocator.Current.RegisterService<IAccessesTransceiver>(new AccessesTransceiver());
            IOverdueKeysNotificationsTransceiver overdueKeysNotificationsTransceiver = ServiceLocator.Current.RegisterService<IOverdueKeysNotificationsTransceiver>(new OverdueKeysNotificationsTransceiver());
            IOverdueEmployeesNotificationsTransceiver overdueEmployeesNotificationsTransceiver = ServiceLocator.Current.RegisterService<IOverdueEmployeesNotificationsTransceiver>(new OverdueEmployeesNotificationsTransceiver());
            IOverdueVisitorsNotificationsTransceiver overdueVisitorsNotificationsTransceiver = ServiceLocator.Current.RegisterService<IOverdueVisitorsNotificationsTransceiver>(new OverdueVisitorsNotificationsTransceiver());
            IBackupReminderNotificationsTransceiver backupReminderNotificationsTransceiver = ServiceLocator.Current.RegisterService<IBackupReminderNotificationsTransceiver>(new BackupReminderNotificationsTransceiver());
            IControllerTaskReceivedNotificationsTransceiver controllerTaskReceivedNotificationsTransceiver = ServiceLocator.Current.RegisterService<IControllerTaskReceivedNotificationsTransceiver>(new ControllerTaskReceivedNotificationsTransceiver());
            IRevalidatedKeysNotificationsTransceiver revalidatedKeysNotificationsTransceiver = ServiceLocator.Current.RegisterService<IRevalidatedKeysNotificationsTransceiver>(new RevalidatedKeysNotificationsTransceiver());
            IJobsTransceiver jobsTransceiver = ServiceLocator.Current.RegisterService<IJobsTransceiver>(new JobsTransceiver());
            ICKeyTasksTransceiver cKeyTasksTransceiver = ServiceLocator.Current.RegisterService<ICKeyTasksTransceiver>(new CKeyTasksTransceiver());
            IAuditTrailCylindersTransceiver auditTrailCylindersTransceiver = ServiceLocator.Current.RegisterService<IAuditTrailCylindersTransceiver>(new AuditTrailCylindersTransceiver());
            IAuditTrailKeysTransceiver auditTrailKeysTransceiver = ServiceLocator.Current.RegisterService<IAuditTrailKeysTransceiver>(new AuditTrailKeysTransceiver());
            ICLIQSecInfoTransceiver cliqSecInfoTransceiver = ServiceLocator.Current.RegisterService<ICLIQSecInfoTransceiver>(new CLIQSecInfoTransceiver());
            IScheduleTemplatesTransceiver scheduleTemplatesTransceiver = ServiceLocator.Current.RegisterService<IScheduleTemplatesTransceiver>(new ScheduleTemplatesTransceiver());
            IEventsTransceiver eventsTransceiver = ServiceLocator.Current.RegisterService<IEventsTransceiver>(new EventsTransceiver());
            IRemotePDsTransceiver remotePDsTransceiver = ServiceLocator.Current.RegisterService<IRemotePDsTransceiver>(new RemotePDsTransceiver());
            IControllersTransceiver controllersTransceiver = ServiceLocator.Current.RegisterService<IControllersTransceiver>(new ControllersTransceiver());
            IEncryptedFirmwaresTransceiver encryptedFirmwaresTransceiver = ServiceLocator.Current.RegisterService<IEncryptedFirmwaresTransceiver>(new EncryptedFirmwaresTransceiver());
            ICylinderFirmwareUpgradeSessionsTransceiver cylinderFirmwareUpgradeSessionsTransceiver = ServiceLocator.Current.RegisterService<ICylinderFirmwareUpgradeSessionsTransceiver>(new CylinderFirmwareUpgradeSessionsTransceiver());
            ICylinderFirmwareUpgradeSessionItemsTransceiver cylinderFirmwareUpgradeSessionItemsTransceiver = ServiceLocator.Current.RegisterService<ICylinderFirmwareUpgradeSessionItemsTransceiver>(new CylinderFirmwareUpgradeSessionItemsTransceiver());
            ICLIQCylinderGroupsTransceiver cliqCylinderGroupsTransceiver = ServiceLocator.Current.RegisterService<ICLIQCylinderGroupsTransceiver>(new CLIQCylinderGroupsTransceiver());

            #endregion

            #region Register actions

            // The actions are the entry points that StartApplication and ChangeSystem call, for
            // example SplashActions, AuthenticationActions, BackupActions and LicenseActions.
            IDatabaseActions databaseActions = ServiceLocator.Current.RegisterService<IDatabaseActions>(new DatabaseActions());
            ISplashActions splashActions = ServiceLocator.Current.RegisterService<ISplashActions>(new SplashActions());
            ICKeyActions cKeyActions = ServiceLocator.Current.RegisterService<ICKeyActions>(new CKeyActions());
            IUserActions userActions = ServiceLocator.Current.RegisterService<IUserActions>(new UserActions());
            IProgressViewActions progressViewActions = ServiceLocator.Current.RegisterService<IProgressViewActions>(new ProgressViewActions());
            IMigrationImportRestoreActions migrationImportRestoreActions = ServiceLocator.Current.RegisterService<IMigrationImportRestoreActions>(new MigrationImportRestoreActions());
            IAuthenticationActions authenticationActions = ServiceLocator.Current.RegisterService<IAuthenticationActions>(new AuthenticationActions());
            ILocalPDActions localPDActions = ServiceLocator.Current.RegisterService<ILocalPDActions>(new LocalPDActions());
            IColumnsActions columnsActions = ServiceLocator.Current.RegisterService<IColumnsActions>(new ColumnsActions());
            ICLIQAPIActions cliqApiActions = ServiceLocator.Current.RegisterService<ICLIQAPIActions>(new CLIQAPIActions());
            IConfigurationActions configurationActions = ServiceLocator.Current.RegisterService<IConfigurationActions>(new ConfigurationActions());
            IUserConfigurationActions userConfigurationActions = ServiceLocator.Current.RegisterService<IUserConfigurationActions>(new UserConfigurationActions());
            ISystemsActions systemActions = ServiceLocator.Current.RegisterService<ISystemsActions>(new SystemsActions());
            ICylinderActions cylinderActions = ServiceLocator.Current.RegisterService<ICylinderActions>(new CylinderActions());
            IKeyLineActions keyLineActions = ServiceLocator.Current.RegisterService<IKeyLineActions>(new KeyLineActions());
            IKeyGroupActions keyGroupActions = ServiceLocator.Current.RegisterService<IKeyGroupActions>(new KeyGroupActions());
            IMechanicalKeyActions mechanicalKeyActions = ServiceLocator.Current.RegisterService<IMechanicalKeyActions>(new MechanicalKeyActions());
            IPasswordActions passwordActions = ServiceLocator.Current.RegisterService<IPasswordActions>(new PasswordActions());
            IEmployeeActions employeeActions = ServiceLocator.Current.RegisterService<IEmployeeActions>(new EmployeeActions());
            IVisitorActions visitorActions = ServiceLocator.Current.RegisterService<IVisitorActions>(new VisitorActions());
            IElectronicKeyActions electronicKeyActions = ServiceLocator.Current.RegisterService<IElectronicKeyActions>(new ElectronicKeyActions());
            IHandOutActions handOutActions = ServiceLocator.Current.RegisterService<IHandOutActions>(new HandOutActions());
            IHandInActions handInActions = ServiceLocator.Current.RegisterService<IHandInActions>(new HandInActions());
            IHandOutInTextTemplatesActions handOutInTextTemplatesActions = ServiceLocator.Current.RegisterService<IHandOutInTextTemplatesActions>(new HandOutInTextTemplatesActions());
            ILockchartActions lockchartActions = ServiceLocator.Current.RegisterService<ILockchartActions>(new LockchartActions());
            IOverdueEmployeesNotificationsActions overdueEmployeesNotificationsActions = ServiceLocator.Current.RegisterService<IOverdueEmployeesNotificationsActions>(new OverdueEmployeesNotificationsActions());
            IOverdueVisitorsNotificationsActions overdueVisitorsNotificationsActions = ServiceLocator.Current.RegisterService<IOverdueVisitorsNotificationsActions>(new OverdueVisitorsNotificationsActions());
            IOverdueKeysNotificationsActions overdueKeysNotificationsActions = ServiceLocator.Current.RegisterService<IOverdueKeysNotificationsActions>(new OverdueKeysNotificationsActions());
            IConfirmationActions confirmationActions = ServiceLocator.Current.RegisterService<IConfirmationActions>(new ConfirmationActions());
            ICylinderGroupActions cylinderGroupActions = ServiceLocator.Current.RegisterService<ICylinderGroupActions>(new CylinderGroupActions());
            IJobActions jobActions = ServiceLocator.Current.RegisterService<IJobActions>(new JobActions());
            IBackupActions backupActions = ServiceLocator.Current.RegisterService<IBackupActions>(new BackupActions());
            IStatusChangedActions statusChangedActions = ServiceLocator.Current.RegisterService<IStatusChangedActions>(new StatusChangedActions());
            IPersonActions personActions = ServiceLocator.Current.RegisterService<IPersonActions>(new PersonActions());
            IUserRightsActions userRightsActions = ServiceLocator.Current.RegisterService<IUserRightsActions>(new UserRightsActions());
            IBackupRemindersNotificationsActions backupRemindersNotificationsActions = ServiceLocator.Current.RegisterService<IBackupRemindersNotificationsActions>(new BackupRemindersNotificationsActions());
            ILicenseActions licenseActions = ServiceLocator.Current.RegisterService<ILicenseActions>(new LicenseActions());
            IScheduleTemplatesActions scheduleTemplatesActions = ServiceLocator.Current.RegisterService<IScheduleTemplatesActions>(new ScheduleTemplatesActions());
            IEventActions eventActions = ServiceLocator.Current.RegisterService<IEventActions>(new EventActions());
            IFirmwareActions firmwareActions = ServiceLocator.Current.RegisterService<IFirmwareActions>(new FirmwareActions());
            ICylinderFirmwareUpgradeSessionsActions cylinderFirmwareUpgradeSessionsActions = ServiceLocator.Current.RegisterService<ICylinderFirmwareUpgradeSessionsActions>(new CylinderFirmwareUpgradeSessionsActions());
            ICylinderFirmwareUpgradeSessionItemsActions cylinderFirmwareUpgradeSessionItemsActions = ServiceLocator.Current.RegisterService<ICylinderFirmwareUpgradeSessionItemsActions>(new CylinderFirmwareUpgradeSessionItemsActions());
            IRemotePDActions remotePDActions = ServiceLocator.Current.RegisterService<IRemotePDActions>(new RemotePDActions());
            IControllerActions controllerActions = ServiceLocator.Current.RegisterService<IControllerActions>(new ControllerActions());
            #endregion

            // Log system specs
            LogManager.LogSystemSpecs();
        }

        /// <summary>
        /// Method to subscribe all messages
        /// </summary>
        private void SubscribeAllMessages()
        {
            // The three handlers stay subscribed until UnsubscribeAllMessages runs during
            // teardown. A system switch keeps them, because ChangeSystem does not touch
            // subscriptions.
            MessageManager.Subscribe<AuthenticatedCKeyDisabledMessage>(OnAuthenticatedCKeyDisabled, false);
            MessageManager.Subscribe<RequestTerminateApplicationMessage>(OnRequestTerminateApplication, false);

            MessageManager.Subscribe<ConfigurationIdleChangedMessage>(OnIdleChanged, false);
        }

        /// <summary>
        /// Method to unsubscribe all messages
        /// </summary>
        private void UnsubscribeAllMessages()
        {
            // Each Unsubscribe call mirrors one Subscribe call above, and each uses the same
            // method group.
            MessageManager.Unsubscribe<AuthenticatedCKeyDisabledMessage>(OnAuthenticatedCKeyDisabled);
            MessageManager.Unsubscribe<RequestTerminateApplicationMessage>(OnRequestTerminateApplication);

            MessageManager.Unsubscribe<ConfigurationIdleChangedMessage>(OnIdleChanged);
        }

        /// <summary>
        /// Event: On idle changed
        /// </summary>
        /// <param name="message">Message received</param>
        private void OnIdleChanged(ConfigurationIdleChangedMessage message)
        {
            // A configuration change simply reruns the same logic used after login, which starts,
            // retimes or stops the detector.
            SetForcedAuthenticate();
        }

        /// <summary>
        /// Event: On CKey disabled
        /// </summary>
        /// <param name="message">Message received</param>
        private void OnAuthenticatedCKeyDisabled(AuthenticatedCKeyDisabledMessage message)
        {
            // A disabled authenticated CKey closes the main window and shuts the application down
            // through ViewLogin.
            ViewLogin();
        }

        /// <summary>
        /// Message: on request terminate application
        /// </summary>
        /// <param name="message">Message received</param>
        private void OnRequestTerminateApplication(RequestTerminateApplicationMessage message)
        {
            // A termination request uses the same close-and-shutdown path as a disabled CKey.
            ViewLogin();
        }

        /// <summary>
        /// Method to dispose all services
        /// </summary>
        private void DisposeAllServices()
        {
            #region Managers

            // Each manager is disposed only if it derives from ManagerBase; the as cast yields
            // null otherwise and the block is skipped. Only the managers listed here are disposed
            // individually before the locator itself is disposed.
            ManagerBase manager = ServiceLocator.Current.GetService<ILocationManager>() as ManagerBase;
            if (manager != null)
            {
                manager.Dispose();
            }

            manager = ServiceLocator.Current.GetService<ILanguageManager>() as ManagerBase;
            if (manager != null)
            {
                manager.Dispose();
            }

            manager = ServiceLocator.Current.GetService<IParameterManager>() as ManagerBase;
            if (manager != null)
            {
                manager.Dispose();
            }

            manager = ServiceLocator.Current.GetService<IViewManager>() as ManagerBase;
            if (manager != null)
            {
                manager.Dispose();
            }

            manager = ServiceLocator.Current.GetService<IViewModelManager>() as ManagerBase;
            if (manager != null)
            {
                manager.Dispose();
            }

            manager = ServiceLocator.Current.GetService<IMessageDialogManager>() as ManagerBase;
            if (manager != null)
            {
                manager.Dispose();
            }

            manager = ServiceLocator.Current.GetService<ILogManager>() as ManagerBase;
            if (manager != null)
            {
                manager.Dispose();
            }

            manager = ServiceLocator.Current.GetService<IMessageManager>() as ManagerBase;
            if (manager != null)
            {
                manager.Dispose();
            }

            manager = ServiceLocator.Current.GetService<IFragmentManager>() as ManagerBase;
            if (manager != null)
            {
                manager.Dispose();
            }

            manager = ServiceLocator.Current.GetService<IDatabaseManager>() as ManagerBase;
            if (manager != null)
            {
                manager.Dispose();
            }

            manager = ServiceLocator.Current.GetService<IDBUpdatesManager>() as ManagerBase;
            if (manager != null)
            {
                manager.Dispose();
            }

            manager = ServiceLocator.Current.GetService<IFileDialogManager>() as ManagerBase;
            if (manager != null)
            {
                manager.Dispose();
            }

            manager = ServiceLocator.Current.GetService<IBrandingManager>() as ManagerBase;
            if (manager != null)
            {
                manager.Dispose();
            }

            manager = ServiceLocator.Current.GetService<IBackwardsStorageManager>() as ManagerBase;
            if (manager != null)
            {
                manager.Dispose();
            }

            manager = ServiceLocator.Current.GetService<ICLIQLicenseManager>() as ManagerBase;
            if (manager != null)
            {
                manager.Dispose();
            }

            manager = ServiceLocator.Current.GetService<INotificationsManager>() as ManagerBase;
            if (manager != null)
            {
                manager.Dispose();
            }

            #endregion
        }

        /// <summary>
        /// Method to load available languages
        /// </summary>
        private void LoadAvailableLanguages()
        {
            // Clearing the list before loading prevents duplicates when ChangeSystem calls this
            // method a second time.
            try
            {
                // Clear languages
                ServiceLocator.Current.GetService<ILanguageManager>().AvailableLanguages.Clear();

                // Load languages
                ServiceLocator.Current.GetService<ILanguageManager>().LoadAvailableLanguages();

                // Activate default language
                string error = ServiceLocator.Current.GetService<ILanguageManager>().ActivateDefaultLanguage();
            }
            catch (Exception ex)
            {
                // The exception is logged and rethrown. StartApplication and ChangeSystem call
                // this outside their try blocks, so the exception escapes before any check or
                // login runs.
                LogManager.LogException(ex);
                throw ex;
            }
        }

        /// <summary>
        /// Method to request a change to user language
        /// </summary>
        private void RequestChangeLanguageToUserPreferences()
        {
            try
            {
                // Request change
                string userLanguage = ProgramContext.Current.Authentication.AuthenticatedUser.Language;

                // A null or empty user language falls back to the default language; any other
                // value is passed to LoadLanguage.
                if (string.IsNullOrEmpty(userLanguage))
                {
                    // If language is not set by user, activate default language
                    string error1 = ServiceLocator.Current.GetService<ILanguageManager>().ActivateDefaultLanguage();
                }
                else
                {
                    // Load language
                    ServiceLocator.Current.GetService<ILanguageManager>().LoadLanguage(userLanguage);
                }
            }
            catch (Exception)
            {
                // Activate default language
                string error = ServiceLocator.Current.GetService<ILanguageManager>().ActivateDefaultLanguage();
            }
        }

        /// <summary>
        /// Method to reset data columns
        /// </summary>
        private void RequestResetDataColumns()
        {
            try
            {
                // Called twice in StartApplication, once before login and once after it, and once
                // in ChangeSystem. Failures are logged and rethrown.
                ServiceLocator.Current.GetService<IColumnsService>().Initialize();
            }
            catch (Exception ex)
            {
                LogManager.LogException(ex);
                throw ex;
            }
        }

        /// <summary>
        /// Method to register all fragments
        /// </summary>
        private void RegisterAllFragments()
        {
            try
            {
                // Register all fragments
                ServiceLocator.Current.GetService<IFragmentManager>().RegisterFragmentGenerator(FragmentType.Landing, GenerateFragment);
                // Every fragment type is mapped to the same GenerateFragment callback, which picks
                // the fragment by its type argument.
                ServiceLocator.Current.GetService<IFragmentManager>().RegisterFragmentGenerator(FragmentType.SideBar, GenerateFragment);
                ServiceLocator.Current.GetService<IFragmentManager>().RegisterFragmentGenerator(FragmentType.CKeyList, GenerateFragment);
                ServiceLocator.Current.GetService<IFragmentManager>().RegisterFragmentGenerator(FragmentType.CylinderList, GenerateFragment);
                ServiceLocator.Current.GetService<IFragmentManager>().RegisterFragmentGenerator(FragmentType.KeyList, GenerateFragment);
                ServiceLocator.Current.GetService<IFragmentManager>().RegisterFragmentGenerator(FragmentType.Settings, GenerateFragment);
                ServiceLocator.Current.GetService<IFragmentManager>().RegisterFragmentGenerator(FragmentType.GeneralSettings, GenerateFragment);
                ServiceLocator.Current.GetService<IFragmentManager>().RegisterFragmentGenerator(FragmentType.CKeySettings, GenerateFragment);
                ServiceLocator.Current.GetService<IFragmentManager>().RegisterFragmentGenerator(FragmentType.CKeysUserList, GenerateFragment);
                ServiceLocator.Current.GetService<IFragmentManager>().RegisterFragmentGenerator(FragmentType.PersonList, GenerateFragment);
                ServiceLocator.Current.GetService<IFragmentManager>().RegisterFragmentGenerator(FragmentType.Lockchart, GenerateFragment);
                ServiceLocator.Current.GetService<IFragmentManager>().RegisterFragmentGenerator(FragmentType.HandOutInSelection, GenerateFragment);
                ServiceLocator.Current.GetService<IFragmentManager>().RegisterFragmentGenerator(FragmentType.HandOut, GenerateFragment);
                ServiceLocator.Current.GetService<IFragmentManager>().RegisterFragmentGenerator(FragmentType.HandIn, GenerateFragment);
                ServiceLocator.Current.GetService<IFragmentManager>().RegisterFragmentGenerator(FragmentType.RemoteList, GenerateFragment);
            }
            catch (Exception ex)
            {
                LogManager.LogException(ex);
                throw ex;
            }
        }

        /// <summary>
        /// Method to unregister all fragments
        /// </summary>
        private void UnregisterAllFragments()
        {
            // Called during ChangeSystem and teardown. RegisterAllFragments must run again before
            // fragments can be generated.
            ServiceLocator.Current.GetService<IFragmentManager>().DisposeFragmentGenerators();
        }


        /// <summary>
        /// Method to generate fragment
        /// </summary>
        /// <param name="fragmentType">Fragment type</param>
        /// <returns>Fragment generated</returns>
        private CustomControls.Fragments.Fragment GenerateFragment(FragmentType fragmentType)
        {
            // Every type registered in RegisterAllFragments has a case. Each call builds a new
            // fragment instance with a fixed name string.
            switch (fragmentType)
            {
                case FragmentType.Landing:
                    return new FragmentMain("Systems");
                case FragmentType.SideBar:
                    return new FragmentSideBar("SideBar");
                case FragmentType.CKeyList:
                    return new FragmentCKeyList("CKeys");
                case FragmentType.CylinderList:
                    return new FragmentCylinderList("Cylinders");
                case FragmentType.KeyList:
                    return new FragmentKeyList("Keys");
                case FragmentType.Settings:
                    return new FragmentSettings("Settings");
                case FragmentType.GeneralSettings:
                    return new FragmentGeneralSettings("GeneralSettings");
                case FragmentType.CKeySettings:
                    return new FragmentCKeySettings("CKeySettings");
                case FragmentType.CKeysUserList:
                    return new FragmentUserList("CKeysUsers");
                case FragmentType.PersonList:
                    return new FragmentPersonList("Persons");
                case FragmentType.Lockchart:
                    return new FragmentLockchart("Lockchart");
                case FragmentType.HandOutInSelection:
                    return new FragmentHandOutInSelection("HandOutInSelection");
                case FragmentType.HandOut:
                    return new FragmentHandOut("HandOut");
                case FragmentType.HandIn:
                    return new FragmentHandIn("HandIn");
                case FragmentType.RemoteList:
                    return new FragmentRemoteList("RemoteList");
            }

            // Reached only for a FragmentType without a case, so the fragment manager receives
            // null for unregistered types.
            return null;
        }

        /// <summary>
        /// Method to show the splash screen
        /// </summary>
        /// <returns>ok</returns>
        private bool SplashOK()
        {
            // Exceptions from the splash are shown to the user and turned into false, which ends
            // startup like a non-OK result.
            try
            {
                // Show splash screen
                return (ServiceLocator.Current.GetService<ISplashActions>().ShowSplashScreen() == SplashResult.OK);
            }
            catch (Exception ex)
            {
                // The exception is shown and not logged, and the method then reports failure.
                MessageDialogManager.ShowException(ex);

                return false;
            }
        }

        /// <summary>
        /// Method to check if the system is empty
        /// </summary>
        /// <returns>system empty</returns>
        private bool SystemIsEmpty()
        {
            // A zero system count selects the first-login path in StartApplication; any positive
            // count selects license check and login.
            try
            {
                // Check if there are systems in the database
                return (ServiceLocator.Current.GetService<ISystemsService>().CountSystemsInDatabase() == 0);
            }
            catch (Exception ex)
            {
                MessageDialogManager.ShowException(ex);

                // On error, false sends startup to the normal license-and-login path after the
                // exception has been shown.
                return false;
            }
        }

        /// <summary>
        /// Method to Check trial and license
        /// </summary>
        /// <returns>Is ok</returns>
        private bool CheckTrialAndLicense()
        {
            // Starting from ok = true, any failed check turns ok to false. A false result then
            // leads either to a grace notice or to the fix-license prompt.
            ICLIQLicenseManager manager = ServiceLocator.Current.GetService<ICLIQLicenseManager>();
            IConfigurationService configurationService = ServiceLocator.Current.GetService<IConfigurationService>();

            bool ok = true;

            // The load result is not used by the checks that follow; the feature and expiration
            // checks decide on their own.
            bool loadOk = manager.LoadLicense();

            // ok is still true at this point, so the feature check always runs.
            if (ok)
            {
                // License is original
                if (!manager.CheckIfCLMFeatureActivated())
                {
                    ok = false;
                }
            }

            if (ok)
            {
                DateTime expirationDate = manager.LicenseExpirationDate();
                // A date no later than the sentinel in this comparison counts as no expiration
                // date at all, so only real dates can expire the license.
                if (expirationDate > new DateTime(1970, 1, 1))
                {
                    // License expiration date exists
                    if (expirationDate < DateTime.Now)
                    {
                        ok = false;
                    }
                }
            }

            // Any failure, including a failed feature check, reaches this block. A license whose
            // expiry lies within the last month is still accepted below after a notice.
            if (!ok)
            {
                // Not ok
                MessageDialogButtonType result;

                // Get expiration date
                DateTime expirationDate = manager.LicenseExpirationDate();
                if (expirationDate > new DateTime(1970, 1, 1))
                {
                    // License expiration date exists
                    if (expirationDate < DateTime.Now)
                    {
                        // License expired

                        // Check 30 days expiration
                        if (DateTime.Now < expirationDate.AddMonths(1))
                        {
                            // Within 30 days
                            string previousDate = $"{expirationDate.Day}/{expirationDate.Month}/{expirationDate.Year}";

                            // Worked example: a license that expired 10 days ago is still before
                            // expiry plus one month. The notice shows the expiry date and the date
                            // one month later, each as day/month/year without zero padding, and
                            // the method returns true.
                            expirationDate = expirationDate.AddMonths(1);
                            string toDate = $"{expirationDate.Day}/{expirationDate.Month}/{expirationDate.Year}";

                            // The localized ExpirationDate text receives the original expiry date
                            // and the end of the grace month as its two format arguments.
                            MessageDialogManager.ShowInformation(string.Format(LanguageManager["ExpirationDate"], previousDate, toDate));

                            // Returning true here skips the fix-license prompt entirely during the
                            // grace month.
                            return true;
                        }
                    }
                }

                // Reaching this point with a real date means the grace branch did not return,
                // either because the expiry is more than a month past or because the date lies in
                // the future.
                if (expirationDate > new DateTime(1970, 1, 1))
                {
                    // Worked example: a license that expired two months ago is past expiry plus
                    // one month, so the expired message with the expiry date is offered. A future
                    // date falls to LicenseIsInvalid instead.
                    if (expirationDate.AddMonths(1) < DateTime.Now)
                    {
                        string previousDate = $"{expirationDate.Day}/{expirationDate.Month}/{expirationDate.Year}";

                        result = MessageDialogManager.ShowInformation_Cancel_Select(string.Format(LanguageManager["LicenseHasExpired"], previousDate));
                    }
                    else
                    {
                        // A valid, unexpired date with a failed check, such as the feature check,
                        // is reported as an invalid license.
                        result = MessageDialogManager.ShowInformation_Cancel_Select(LanguageManager["LicenseIsInvalid"]);
                    }
                }
                else
                {
                    // No expiration date at all also leads to the invalid-license prompt.
                    result = MessageDialogManager.ShowInformation_Cancel_Select(LanguageManager["LicenseIsInvalid"]);
                }

                // Only the Select button goes on to the license repair; Cancel or any other result
                // ends startup or the switch.
                if (result != MessageDialogButtonType.Select)
                {
                    return false;
                }

                // FixLicense is expected to change the license file. On failure the backup is
                // restored and then deleted, so a rejected repair leaves the earlier file in
                // place. On success the method falls through to the final true.
                if (!ServiceLocator.Current.GetService<ILicenseActions>().FixLicense()) 
                {
                    MessageDialogManager.ShowInformation(LanguageManager["LicenseIsInvalidAgain"]);

                    // Restore original license file from backup
                    bool operationOK1 = manager.RestoreLicenseFileBackup();
                    // The results of restoring and deleting the backup are not checked; the method
                    // returns false either way.
                    bool operationOK2 = manager.DeleteLicenceFileBackup();

                    return false;
                }

                // After a successful repair the method returns true without running the checks
                // again.
                MessageDialogManager.ShowInformation(LanguageManager["LicenseFixed"]);
            }

            return true;
		}

		/// <summary>
		/// Method to Check application instances
		/// </summary>
		/// <returns>Is ok</returns>
		private bool CheckApplicationInstances()
		{
            // The running-instance check comes first, so when both apply only the instance message
            // is shown.
            ApplicationInstanceUtils instanceUtils = new ApplicationInstanceUtils();

            if (instanceUtils.IsInstanceRunning())
            {
                MessageDialogManager.ShowInformation(LanguageManager["InstanceIsAlreadyRunning"]);

                return false;
            }

            // A running installer also blocks startup, with its own message.
            if (instanceUtils.IsInstallerRunning())
            {
                MessageDialogManager.ShowInformation(LanguageManager["InstallerIsAlreadyRunning"]);

                return false;
            }

            return true;
        }

        /// <summary>
        /// Method to close the application
        /// </summary>
        private void ViewLogin()
        {
            // Despite its name, this closes ViewMain if it is open and then shuts the application
            // down. Both message handlers route here.
            IViewManager viewManager = ServiceLocator.Current.GetService<IViewManager>();

            // The close is guarded by ExistsView so that a shutdown request arriving when the main
            // view is gone does not try to close it.
            if (viewManager.ExistsView("ViewMain"))
            {
                viewManager.CloseView("ViewMain");
            }


            // Shut down the program.
            System.Windows.Application.Current.Shutdown();
        }

        /// <summary>
        /// Prepares the remote connection for the current system. It sets the REST base address,
        /// replaces an expired generic or per-system certificate through ControllerActions, and
        /// copies the controller's thumbprints and the revalidation period into
        /// ProgramContext.Remote.
        /// </summary>
        private void SetRemoteCertificates()
        {
            // The controller is looked up by the current system's ID, so this runs only after
            // login has set ProgramContext.Current.System.
            Controller addedController = ServiceLocator.Current.GetService<IControllersService>().GetControllerBySystem(ProgramContext.Current.System.CurrentSystem.ID);

            // Controller calls go to the stored address, as the controller card sets it.
            ElvoTor.RestUtils.RestCaller.URLBase = "http://" + (addedController.UseCustomIP ? addedController.IPAddress : "localhost") + ":51130" + "/remote_controller";

            // Set once a certificate switch succeeds; it stops the per-system certificate from
            // being checked a second time.
            bool forcedValueSet = false;

            // Check if generic certificate expirada
            if (addedController.ServerCertificateExpirationDate != null)
            {
                // A null date and DateTime.MinValue both mean no known expiry for the generic
                // certificate, and either one skips the check.
                if (addedController.ServerCertificateExpirationDate.Value != DateTime.MinValue)
                {
                    // An expiry equal to the current time already counts as expired.
                    if (addedController.ServerCertificateExpirationDate.Value <= DateTime.Now)
                    {
                        // Certificado generico expirou
                        LogManager.LogRemote("Generic connection certificate expired / Actualizando para determinado sistema belranor.");

                        // The user is told about the update before SwitchToGenericCertificate
                        // runs, and a failed switch produces a second message.
                        MessageDialogManager.ShowInformation(LanguageManager["RemoteConnectionCertificateHasExpiredWillUpdateToSpecificSystem"]);

                        // Substituir por determinado do sistema
                        if (ServiceLocator.Current.GetService<IControllerActions>().SwitchToGenericCertificate(addedController))
                        {
                            // After a successful switch the three context thumbprints are blanked.
                            // The assignments after these checks then set two of them again from
                            // the controller object.
                            forcedValueSet = true;
                            ProgramContext.Current.Remote.ControllerGenericCertificateThumbprint = "";
                            ProgramContext.Current.Remote.CLMCertificateThumbprint = "";
                            ProgramContext.Current.Remote.ControllerCertificateThumbprint = "";
                        }
                        else
                        {
                            MessageDialogManager.ShowInformation(LanguageManager["ErrorSwitchingToSpecificHasExpiredChooseDefaultMasterKey"]);
                        }
                    }
                }
            }

            // The per-system certificate file is checked only when no switch was made for the
            // generic certificate.
            if (!forcedValueSet)
            {
                // The configured code is cast to byte and used both as a guard and as part of the
                // certificate file name. Zero skips the per-system check.
                byte aacode = (byte)ServiceLocator.Current.GetService<IConfigurationService>().GetConfigurationAACode().Value;
                string systemNumber = ProgramContext.Current.System.CurrentSystem.SystemNumber; 

                // Check if normal certificate expirou
                if (aacode != 0)
                {
                    // GetNormalCertificateExpiration returns DateTime.MinValue when the file
                    // cannot be read, and the check below treats that as no expiry.
                    DateTime expiration = GetNormalCertificateExpiration(aacode, systemNumber);
                    // MinValue is skipped here, so a missing or unreadable certificate never
                    // triggers a switch.
                    if (expiration != DateTime.MinValue)
                    {
                        if (expiration <= DateTime.Now)
                        {
                            // Certificado normal expirou
                            LogManager.LogRemote("System connection certificate expired / Actualizando para certificado belranor.");

                            MessageDialogManager.ShowInformation(LanguageManager["RemoteConnectionCertificateHasExpiredWillUpdateToSpecificSystem"]);

                            // Substituir por determinado do sistema
                            if (ServiceLocator.Current.GetService<IControllerActions>().SwitchToGenericCertificate(addedController))
                            {
                                // The same switch and blanking as in the generic-certificate
                                // branch, now triggered by the expired per-system file.
                                forcedValueSet = true;
                                ProgramContext.Current.Remote.ControllerGenericCertificateThumbprint = "";
                                ProgramContext.Current.Remote.CLMCertificateThumbprint = "";
                                ProgramContext.Current.Remote.ControllerCertificateThumbprint = "";
                            }
                            else
                            {
                                MessageDialogManager.ShowInformation(LanguageManager["ErrorSwitchingToSpecificHasExpiredChooseDefaultMasterKey"]);
                            }
                        }
                    }
                }
            }
            

            // These assignments run on every path and overwrite the earlier blanks with the values
            // the controller object holds at this point. The revalidation period comes from the
            // remote configuration.
            ProgramContext.Current.Remote.ControllerCertificateThumbprint = addedController.ServerCertificateThumbprint;
            ProgramContext.Current.Remote.ControllerGenericCertificateThumbprint = addedController.ServerGenericCertificateThumbprint;
            ProgramContext.Current.Remote.RevalidationPeriod = ServiceLocator.Current.GetService<IConfigurationService>().GetConfiguration().Remote.OfflineRevalidationPeriod;

            // An empty generic thumbprint from the controller is replaced by the fixed value and
            // stored back on the controller, so the next start finds it already filled.
            if (string.IsNullOrEmpty(ProgramContext.Current.Remote.ControllerGenericCertificateThumbprint))
            {
                string generic = GetGenericClientCertificateThumbprint();

                ProgramContext.Current.Remote.ControllerGenericCertificateThumbprint = generic;

                // The controller object is changed in memory first; UpdateController below then
                // saves it.
                addedController.ServerGenericCertificateThumbprint = generic;

                // The update is saved only when the thumbprint was empty, so controllers that
                // already hold a value are not rewritten.
                ServiceLocator.Current.GetService<IControllersService>().UpdateController(addedController);
            }
        }

        /// <summary>
        /// Loads the per-system certificate file and returns its expiry date; any failure returns
        /// DateTime.MinValue.
        /// </summary>
        private DateTime GetNormalCertificateExpiration(byte aaCode, string systemNumber)
        {
            try
            {
                string secureFolder = ServiceLocator.Current.GetService<ILocationManager>().GetRemoteCertificatesLocation();

                // Worked example: aaCode 7 with system number "123" gives
                // aacode_7_slock-123.cert.pfx inside the remote certificates folder.
                string certificateName = "aacode_" + aaCode.ToString() + "_slock-" + systemNumber + ".cert.pfx";

                string certificateFile = Path.Combine(secureFolder, certificateName);

                // The file is opened without a password. Any exception, such as a missing file or
                // one that cannot be loaded this way, goes to the empty catch.
                System.Security.Cryptography.X509Certificates.X509Certificate2 cert = new System.Security.Cryptography.X509Certificates.X509Certificate2(certificateFile);
                // GetExpirationDateString returns the expiry as a local-time string, and
                // DateTime.Parse turns it back into a date under the current culture. A parse
                // failure also lands in the catch.
                return DateTime.Parse(cert.GetExpirationDateString());
            }
            catch
            {
            }

            // MinValue is the only failure signal; SetRemoteCertificates reads it as no known
            // expiry.
            return DateTime.MinValue;
        }

        /// <summary>
        /// Returns a fixed thumbprint string that SetRemoteCertificates uses when the controller
        /// has none stored.
        /// </summary>
        private string GetGenericClientCertificateThumbprint()
        {
            return "9E 11 A3 28 A0 9C 55 DA 95 42 76 FC 2E FC 6B 57 66";
        }

        /// <summary>
        /// Method to clear data
        /// </summary>
        private void ClearData()
        {
            // Columns
            ServiceLocator.Current.GetService<IColumnsService>().Reset();

            // Users
            ServiceLocator.Current.GetService<IUsersService>().Reset(ProgramContext.Current.System.CurrentSystem.ID);

            // CKeys
            ServiceLocator.Current.GetService<ICKeysService>().Reset(ProgramContext.Current.System.CurrentSystem.ID);

            // Jobs
            ServiceLocator.Current.GetService<ICKeyTasksService>().Reset(ProgramContext.Current.System.CurrentSystem.ID);

            // Employees
            ServiceLocator.Current.GetService<IPersonsService>().Reset(ProgramContext.Current.System.CurrentSystem.ID);

            // Cylinders
            ServiceLocator.Current.GetService<ICylindersService>().Reset(ProgramContext.Current.System.CurrentSystem.ID, false);

            // Cylinder groups
            ServiceLocator.Current.GetService<ICylinderGroupsService>().Reset(ProgramContext.Current.System.CurrentSystem.ID, false);

            // Cylinder lists
            ServiceLocator.Current.GetService<ICylinderListService>().Reset(ProgramContext.Current.System.CurrentSystem.ID, false);

            // Cylinder jobs
            ServiceLocator.Current.GetService<ICylinderJobsService>().Reset(ProgramContext.Current.System.CurrentSystem.ID);

            // MechanicalKey lines
            ServiceLocator.Current.GetService<IKeyLinesService>().Reset(ProgramContext.Current.System.CurrentSystem.ID, false);

            // MechanicalKeys
            ServiceLocator.Current.GetService<IMechanicalKeysService>().Reset(ProgramContext.Current.System.CurrentSystem.ID, false);

            // MechanicalKey group
            ServiceLocator.Current.GetService<IKeyGroupsService>().Reset(ProgramContext.Current.System.CurrentSystem.ID, false);

            // Electronic keys
            ServiceLocator.Current.GetService<IElectronicKeysService>().Reset(ProgramContext.Current.System.CurrentSystem.ID, false);

            // MechanicalKey lists
            ServiceLocator.Current.GetService<IKeyListService>().Reset(ProgramContext.Current.System.CurrentSystem.ID, false);

            // MechanicalKey in possessions
            ServiceLocator.Current.GetService<IKeysInPossessionListService>().Reset(ProgramContext.Current.System.CurrentSystem.ID);

            // MechanicalKey jobs
            ServiceLocator.Current.GetService<IDynamicKeyJobsService>().Reset(ProgramContext.Current.System.CurrentSystem.ID);

            // Remote PD
            ServiceLocator.Current.GetService<IRemotePDsService>().Reset(ProgramContext.Current.System.CurrentSystem.ID, false);

            // Accesses
            ServiceLocator.Current.GetService<IAccessesService>().Reset(ProgramContext.Current.System.CurrentSystem.ID, false);

            // Key lockcharts
            ServiceLocator.Current.GetService<IKeyListLockchartService>().Reset(ProgramContext.Current.System.CurrentSystem.ID, false);

            // Cylinder lockcharts
            ServiceLocator.Current.GetService<ICylinderListLockchartService>().Reset(ProgramContext.Current.System.CurrentSystem.ID, false);

            // HandOuts
            ServiceLocator.Current.GetService<IHandOutsService>().Reset(ProgramContext.Current.System.CurrentSystem.ID);

            // HandIn
            ServiceLocator.Current.GetService<IHandInsService>().Reset(ProgramContext.Current.System.CurrentSystem.ID);

            // HandIn diagram handin
            ServiceLocator.Current.GetService<IKeyListHandInService>().KeySelected();

            // HandOut diagram handout
            ServiceLocator.Current.GetService<IKeyListHandOutService>().KeySelected();

            // Audittrail cylinders
            ServiceLocator.Current.GetService<IAuditTrailCylindersService>().Reset(ProgramContext.Current.System.CurrentSystem.ID);

            // Audittrail keys
            ServiceLocator.Current.GetService<IAuditTrailKeysService>().Reset(ProgramContext.Current.System.CurrentSystem.ID);

            // Notifications overdue employees
            ServiceLocator.Current.GetService<IOverdueEmployeesNotificationsService>().Reset(ProgramContext.Current.System.CurrentSystem.ID);

            // Notifications overdue keys
            ServiceLocator.Current.GetService<IOverdueKeysNotificationsService>().Reset(ProgramContext.Current.System.CurrentSystem.ID);

            // Notifications overdue visitors
            ServiceLocator.Current.GetService<IOverdueVisitorsNotificationsService>().Reset(ProgramContext.Current.System.CurrentSystem.ID);

            // Events import
            ServiceLocator.Current.GetService<IEventsImportCreationService>().Reset(ProgramContext.Current.System.CurrentSystem.ID, false);

            // Events status
            ServiceLocator.Current.GetService<IEventsStatusChangeService>().Reset(ProgramContext.Current.System.CurrentSystem.ID);

            // Events access
            ServiceLocator.Current.GetService<IEventsAccessChangeService>().Reset(ProgramContext.Current.System.CurrentSystem.ID);

            // Cylinder firmware upgrade sessions
            ServiceLocator.Current.GetService<ICylinderFirmwareUpgradeSessionsService>().Reset(ProgramContext.Current.System.CurrentSystem.ID);

            // Cylinder firmware upgrade sessions items
            ServiceLocator.Current.GetService<ICylinderFirmwareUpgradeSessionItemsService>().Reset(ProgramContext.Current.System.CurrentSystem.ID);

            // Encrypted firmwares
            ServiceLocator.Current.GetService<IEncryptedFirmwaresService>().Reset(ProgramContext.Current.System.CurrentSystem.ID);

            // Counters
            ServiceLocator.Current.GetService<ISystemCountersService>().Reset();

            // Master key
            ServiceLocator.Current.GetService<ICLIQAPI>().Settings.SessionKeyA3 = null;

            // Remove lockchart in editions
            ProgramContext.Current.Lockchart.KeyBeingEdited = null;
        }

		#endregion
	}
}
