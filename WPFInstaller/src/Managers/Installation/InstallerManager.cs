/*
 * Runs the installer's main work: it detects an existing local SQL Server instance, installs,
 * updates or uninstalls the client through the executable at MSIEXEC_FILE_PATH, and can install,
 * configure or remove a database instance. Install is the entry point and runs in a fixed order:
 * it checks the flags, moves legacy data folders, asks for uninstall options, handles the client,
 * then handles the instance. Dialog choices come back through ParameterManager, so each view call
 * is followed by an ExistsParameter check before GetParameter. Progress goes out as
 * InstallActionStartedMessage and SQLProgressChangeMessage through MessageManager. Failures become
 * InstallResultType.Error, usually after a log entry and an error dialog.
 */
using Microsoft.SqlServer.Management.Smo;
using Microsoft.VisualBasic.Devices;
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Management;
using System.Runtime.InteropServices;
using System.Security;
using System.Windows;
using Telerik.Windows.Controls;
using WPFInstaller.DBConnection;
using WPFInstaller.Language;
using WPFInstaller.Language.Texts;
using WPFInstaller.Managers.Base;
using WPFInstaller.Managers.Installation.Interfaces;
using WPFInstaller.Managers.Logs.Interfaces;
using WPFInstaller.Managers.MessageDialogs.Interfaces;
using WPFInstaller.Managers.MessageDialogs.Parameters;
using WPFInstaller.Managers.MessageDialogs.Types;
using WPFInstaller.Managers.Messages.Interfaces;
using WPFInstaller.Managers.Parameters.Interfaces;
using WPFInstaller.Managers.Views.Interfaces;
using WPFInstaller.Messages.Installation;
using WPFInstaller.Parameters;
using WPFInstaller.Types;
using WPFInstaller.Utils.DependencyInjection;
using WPFInstaller.Utils.Installation;
using WPFInstaller.Views.General;
using WpfInstaller.Messages.Installation;

namespace WPFInstaller.Managers.Installation
{
    /// <summary>
    /// Implements IInstallerManager. Every dependency is resolved from ServiceLocator.Current in
    /// field initializers, so the locator must be configured before an instance is constructed.
    /// </summary>
    public class InstallerManager : ManagerBase, IInstallerManager
    {
        /// <summary>
        /// ParameterManager carries results out of the dialogs shown by the view manager. Install,
        /// ChooseInstallLocation and the EULA steps read from it.
        /// </summary>
        private readonly IParameterManager ParameterManager = ServiceLocator.Current.GetService<IParameterManager>();
        private readonly IMessageDialogManager MessageDialogManager = ServiceLocator.Current.GetService<IMessageDialogManager>();
        private readonly ILogManager LogManager = ServiceLocator.Current.GetService<ILogManager>();
        private readonly IMessageManager MessageManager = ServiceLocator.Current.GetService<IMessageManager>();

        /// <summary>
        /// Holds the password that is passed to the database setup as --SAPWD. It becomes a plain
        /// string only while Install builds that command line.
        /// </summary>
        private SecureString _Key;
        public SecureString Key 
        {
            get
            {
                return _Key;
            }
        }

        /// <summary>
        /// Fills _Key one character at a time, because SecureString has no constructor that takes a
        /// string.
        /// </summary>
        public InstallerManager()

        {
            _Key = new SecureString();
            foreach (char keyChar in "SA_PASSWORD_PLACEHOLDER")
            {
                _Key.AppendChar(keyChar);
            }
        }

        #region "Public methods"

        /// <summary>
        /// Returns true only when both checks pass. First, a SQL Server version must be found in
        /// the registry, under the current user first and then under the local machine. Second, a
        /// subfolder of SQLSERVER_USER_FOLDER_PATH must contain either instance folder name. A
        /// version in the registry with no matching folder still gives false.
        /// </summary>
        public bool InstalledSQLServer()
        {
            string version = "";

            string sqlVersionUserRegistryKeyPath = Helpers.Resources.Constants.SQLSERVER_USER_QUERY_PATH;

            // version starts empty, so the CurrentUser lookup always runs. The LocalMachine lookup
            // runs only when that first lookup returned an empty string.
            version = (version == "") ? SQLUtils.GetSQLServerVersions(Microsoft.Win32.Registry.CurrentUser.OpenSubKey(sqlVersionUserRegistryKeyPath)) : version;
            version = (version == "") ? SQLUtils.GetSQLServerVersions(Microsoft.Win32.Registry.LocalMachine.OpenSubKey(sqlVersionUserRegistryKeyPath)) : version;

            if (version != "")
            {
                if (Directory.Exists(Helpers.Resources.Constants.SQLSERVER_USER_FOLDER_PATH))
                {
                    List<string> dirs = new List<string>(Directory.EnumerateDirectories(Helpers.Resources.Constants.SQLSERVER_USER_FOLDER_PATH));

                    foreach (string dir in dirs)
                    {
                        // Contains is tested against the full directory path, so the name can
                        // match anywhere in the path, not only in the last segment.
                        if (dir.Contains(Helpers.Resources.Constants.SQLSERVER_DBINSTANCE_FOLDER_NAME) || dir.Contains(Helpers.Resources.Constants.SQLSERVER_DBINSTANCE32BITS_FOLDER_NAME))
                        {
                            return true;
                        }
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Installs, updates or uninstalls the client and optionally installs the database
        /// instance. It returns Reboot only when the instance setup reported a pending reboot and
        /// every step succeeded, OK on success, and Error otherwise. Every exception, including
        /// those from the helper methods that do not catch their own, ends in the catch block at
        /// the bottom and yields Error.
        /// </summary>
        public InstallResultType Install(string sourceDir, bool client, bool instance, bool askUninstallSQL, bool install, bool uninstall)
        {
            try
            {
                // When client is false, instance must be true. With both false there is nothing to
                // do, so the call returns Error before touching anything.
                if (!client)
                {
                    switch (instance)
                    {
                        case false:
                            return InstallResultType.Error;
                        default:
                            break;
                    }
                }

                // installed_ok is threaded through the client calls and the instance exit-code
                // checks. bRebootMode is set only by the instance success codes 1641 and 3010.
                bool installed_ok = true;
                bool bRebootMode = false;

                bool bUninstallInstance = false;
                bool bIsUserAdministrator = WindowsUtils.IsAdministrator();

                // Runs on every call, uninstall included, so that legacy data is already in the
                // new folder before the client backup and configuration steps write there.
                ConvertToNewFolder();

                // The uninstall-options dialog appears only when both flags are set. Otherwise
                // bUninstallInstance stays false and the database instance is never removed.
                if (uninstall && askUninstallSQL)
                {
                    LogManager.LogTechnical(SQLText.Uninstalling);
                    ViewUninstallOptions uninstallOptions = Utils.DependencyInjection.ServiceLocator.Current.GetService<IViewManager>().ShowViewDialog<ViewUninstallOptions>(Helpers.Resources.Constants.VIEW_UNINSTALLOPTIONS);
                    // A missing result parameter means the dialog closed without a choice, and it
                    // is handled the same way as Cancel.
                    if (!ParameterManager.ExistsParameter<UninstallOptionsResultParameter>())
                    {
                        LogManager.LogTechnical(InstallationText.InstallerError);
                        return InstallResultType.Error;
                    }
                    else
                    {
                        UninstallOptionsResultParameter uninstallResultMessage = ParameterManager.GetParameter<UninstallOptionsResultParameter>();
                        if (uninstallResultMessage.UninstallMode == UninstallOptionsResultType.Cancel)
                        {
                            LogManager.LogTechnical(InstallationText.InstallerError);
                            return InstallResultType.Error;
                        }
                        // Only UninstallClientAndInstance enables instance removal. Any other
                        // choice that is not Cancel uninstalls only the client.
                        switch (uninstallResultMessage.UninstallMode)
                        {
                            case UninstallOptionsResultType.UninstallClientAndInstance:
                                bUninstallInstance = true;
                                break;
                            default:
                                break;
                        }
                    }
                }


                if (client)
                {
                    // The version is looked up under the current product name and then under the
                    // old name. An empty string means neither name is installed, and later checks
                    // rely on that empty value.
                    string clientProductVersion = InstalledProductVersion(Helpers.Resources.Constants.CLIENT_APPLICATION_NAME);
                    if (clientProductVersion == "")
                    {
                        clientProductVersion = InstalledProductVersion(Helpers.Resources.Constants.CLIENT_OLD_APPLICATION_NAME);
                    }
                    // The GUID lookup uses the same fallback from the current name to the old
                    // name. When a GUID is found, it becomes the quoted msiexec target for
                    // removal.
                    string currentGUID = StringUtils.GetGUID(Helpers.Resources.Constants.CLIENT_APPLICATION_NAME);

                    if (currentGUID == "")
                    {
                        currentGUID = StringUtils.GetGUID(Helpers.Resources.Constants.CLIENT_OLD_APPLICATION_NAME);
                    }

                    // Taken from the names of the LocalMachine uninstall subkeys. A fresh install
                    // replaces it with the user's choice from ChooseInstallLocation. Updates and
                    // uninstalls keep this value.
                    string currentPath = FindCurrentPath(Helpers.Resources.Constants.CLIENT_APPLICATION_NAME, Helpers.Resources.Constants.UNINSTALL_REGISTRY_PATH, Microsoft.Win32.Registry.LocalMachine);

                    // An install request over an existing version becomes an update. For example,
                    // install=true with "2.1.0" found sets updateMode, so the old client is
                    // removed before the new package is installed.
                    bool updateMode = false;
                    if ((install) && (clientProductVersion != ""))
                    {
                        updateMode = true;
                    }
                    // Removal uses the uninstall option and the quoted GUID. If no GUID was found,
                    // arguments fall back to the package path under sourceDir while messageType
                    // stays the uninstall option.
                    string messageType = (uninstall || updateMode) ? Helpers.Resources.Constants.MSIEXEC_UNINSTALL_OPTION : Helpers.Resources.Constants.MSIEXEC_INSTALL_OPTION;
                    string messageAction = (install) ? ProductVersionInfo.Installing : ProductVersionInfo.Uninstalling;
                    // (char)34 is a double quote. It wraps the GUID or path so that a value with
                    // spaces stays a single argument.
                    string arguments = (uninstall || updateMode) && (currentGUID != "") ? (char)34 + currentGUID + (char)34 : (char)34 + sourceDir + Helpers.Resources.Constants.CLIENT_MAINTENANCE_EXE + (char)34;
                    string initial_message = Helpers.Resources.Constants.CLIENT_TITLE_MSG;

                    // The update first removes the old client by calling with install=false and
                    // bUninstall=true. It then switches arguments and messageType to the install
                    // form, so the shared call below installs the new package into the existing
                    // currentPath. The update path skips the OS, .NET, location and EULA checks.
                    if (updateMode)
                    {
                        LogManager.LogTechnical(Language.Texts.InstallationText.ClientUpdateProcessStarted);
                        MessageManager.Send(new InstallActionStartedMessage(InstallStepType.Update));
                        // The returned installed_ok is passed into the second call.
                        // ProcessInstallUninstallClient never sets it back to true, so a failed
                        // removal still marks the whole update as failed even if the reinstall
                        // works.
                        installed_ok = ProcessInstallUninstallClient(false, true, installed_ok, clientProductVersion, messageType, messageAction, arguments, initial_message, currentPath);

                        LogManager.LogTechnical(InstallationText.InstallerUninstalledMessage);
                        arguments = (char)34 + sourceDir + Helpers.Resources.Constants.CLIENT_MAINTENANCE_EXE + (char)34;
                        messageType = Helpers.Resources.Constants.MSIEXEC_INSTALL_OPTION;
                    }
                    else if (install)
                    {
                        // Fresh-install prerequisites are checked in order: 32-bit OS, then ARM
                        // process architecture, then .NET on Windows 10. Each one aborts with
                        // Error before anything is installed.
                        if (Environment.Is64BitOperatingSystem == false)
                        {                            
                            LogManager.LogError(InstallationText.Installation32BitsCancelled);
                            MessageDialogManager.ShowInformation(Language.Texts.InstallationText.InstallationSO32BitsNoCompatible);

                            return InstallResultType.Error;
                        }
                        if (RuntimeInformation.ProcessArchitecture == Architecture.Arm || RuntimeInformation.ProcessArchitecture == Architecture.Arm64)
                        {
                            LogManager.LogError(InstallationText.InstallationARMCancelled);
                            MessageDialogManager.ShowInformation(Language.Texts.InstallationText.InstallationSOARMNoCompatible);

                            return InstallResultType.Error;
                        }
                        // The .NET check runs only when the OS full name contains the WINDOWS10
                        // constant. Registry.GetValue returns the given default, null here, when
                        // the value is missing, and null when the key is missing.
                        if ((new ComputerInfo().OSFullName.Contains(Helpers.Resources.Constants.WINDOWS10)))
                        {
                            string registryKey = Helpers.Resources.Constants.NETFRAMEWORK_VERSION_PATH;
                            string valueName = Helpers.Resources.Constants.NETFRAMEWORK_VERSION_KEYNAME;

                            object netFramework = Microsoft.Win32.Registry.GetValue(registryKey, valueName, null);

                            if (netFramework == null)
                            {
                                Process process = new Process();
                                // Verb only takes effect when UseShellExecute is true, which is
                                // why both are set. The helper is started elevated with a hidden
                                // window.
                                ProcessStartInfo oStartInfo = new ProcessStartInfo() { WindowStyle = ProcessWindowStyle.Hidden, FileName = Helpers.Resources.Constants.DOTNET_INSTALLER_NAME, Arguments = Helpers.Resources.Constants.DOTNET_INSTALLER_ARGS, UseShellExecute = true, Verb = Helpers.Resources.Constants.ADMINISTRATOR_VERB };

                                process.StartInfo = oStartInfo;
                                bool ok = process.Start();

                                // Even after the helper has run to completion, this call logs,
                                // shows a message and returns Error. The client install does not
                                // continue in this call.
                                process.WaitForExit();                                

                                LogManager.LogTechnical(InstallationText.InstallationDotNetCancelled);
                                MessageDialogManager.ShowInformation(Language.Texts.InstallationText.InstallationWindow10DOTNET + Environment.NewLine + Language.Texts.InstallationText.InstallationWindow10DOTNET2);

                                return InstallResultType.Error;
                            }
                        }

                        LogManager.LogTechnical(InstallationText.InstallerChoosingNewPath);
                        // ChooseInstallLocation returns an empty string when the dialog produced
                        // no path, and that cancels the install.
                        currentPath = ChooseInstallLocation();
                        if (string.IsNullOrEmpty(currentPath))
                        {
                            MessageDialogManager.ShowError(InstallationText.InstallerPathSelectionCancelledMessage);
                            LogManager.LogTechnical(InstallationText.InstallerPathSelectionCancelled);
                            return InstallResultType.Error;
                        }
                        LogManager.LogTechnical(InstallationText.InstallerChosenPath + currentPath);

                        // The EULA applies only to a missing or older installed version; see
                        // userMustAcceptEULA. Two dialogs follow in order: the language selector,
                        // then the EULA itself.
                        if (userMustAcceptEULA(clientProductVersion))
                        {
                            ViewEULALanguageSelector eulaLanguageSelector = Utils.DependencyInjection.ServiceLocator.Current.GetService<IViewManager>().ShowViewDialog<ViewEULALanguageSelector>(Helpers.Resources.Constants.VIEW_EULALANGUAGE);
                            // If the language selector gives no result, the call returns Error
                            // with no message or log entry, unlike the EULA refusal below.
                            if (!ParameterManager.ExistsParameter<SelectedEULALanguageParameter>())
                            {
                                return InstallResultType.Error;
                            }
                            LogManager.LogTechnical(InstallationText.ReadEula);
                            ViewEULA eula = Utils.DependencyInjection.ServiceLocator.Current.GetService<IViewManager>().ShowViewDialog<ViewEULA>(Helpers.Resources.Constants.VIEW_EULA);
                            // Acceptance requires both a result parameter and an OK button. A
                            // missing parameter and any other button both count as a refusal.
                            if (!ParameterManager.ExistsParameter<MessageDialogResultParameter>())
                            {
                                MessageDialogManager.ShowInformation(Language.Texts.InstallationText.EulaDenied);
                                LogManager.LogTechnical(InstallationText.InstallerCancelledEula);
                                return InstallResultType.Error;
                            }
                            else
                            {
                                MessageDialogResultParameter message = ParameterManager.GetParameter<MessageDialogResultParameter>();
                                if (message.ResultButton != MessageDialogButtonType.OK)
                                {
                                    MessageDialogManager.ShowInformation(Language.Texts.InstallationText.EulaDenied);
                                    LogManager.LogTechnical(InstallationText.InstallerCancelledEula);
                                    return InstallResultType.Error;
                                }
                            }
                            LogManager.LogTechnical(InstallationText.EulaAccepted);
                        }

                        // Reached only on a fresh install. The update path sent the Update step
                        // earlier, and a plain uninstall sends its step in the else branch.
                        MessageManager.Send(new InstallActionStartedMessage(InstallStepType.Install));
                    }
                    else
                    {
                        MessageManager.Send(new InstallActionStartedMessage(InstallStepType.Uninstall));
                    }
                    // This shared call performs the fresh install, the second half of an update,
                    // or a plain uninstall. Which one depends on install, uninstall and the
                    // arguments prepared above.
                    installed_ok = ProcessInstallUninstallClient(install, uninstall, installed_ok, clientProductVersion, messageType, messageAction, arguments, initial_message, currentPath);

                    if ((install) && (installed_ok))
                    {
                        // The connection file is converted only after a successful install or
                        // update, never after an uninstall.
                        Utils.Installation.SQLUtils.ConvertDBConnectionFile();
                    }

                    // Instance removal runs whenever the user chose it, even if the client
                    // uninstall failed. Neither removal helper changes installed_ok, so the result
                    // of Install here depends only on the client step.
                    if ((uninstall) && (bUninstallInstance))
                    {
                        LogManager.LogTechnical(InstallationText.Uninstalling);
                        MessageManager.Send(new InstallActionStartedMessage(InstallStepType.UninstallSQL));


                        bool bUninstallSQLInstance = UninstallSQLInstance();

                        if (Directory.Exists(Helpers.Resources.Constants.SQLSERVER_USER_FOLDER_PATH))
                        {
                            List<string> sqlServerUserDirs = new List<string>(Directory.EnumerateDirectories(Helpers.Resources.Constants.SQLSERVER_USER_FOLDER_PATH));

                            foreach (string dir in sqlServerUserDirs)
                            {
                                // RemoveSQLExpressFolder runs at most once: break stops the scan
                                // at the first folder that contains the 32-bit instance name.
                                if (dir.Contains(Helpers.Resources.Constants.SQLSERVER_DBINSTANCE32BITS_FOLDER_NAME))
                                {
                                    bool bRemoveSQLExpressFolder = RemoveSQLExpressFolder();
                                    break;
                                }
                            }
                        }

                    }

                    // Protocols are enabled for client-only installs: not an uninstall, no
                    // instance requested, and either no connection file exists or this is not an
                    // update. For example, an update with an existing connection file skips this
                    // step, while a fresh install always runs it.
                    if ((!uninstall) && (!instance) && ((!DBConnectionFile.ExistsDBConnectionFile()) || (!updateMode)))
                    {
                            bool enabled = SQLUtils.SQLProtocols(true, false);                        
                    }

                }

                // The instance is set up only when requested, after the client steps succeeded,
                // and never during an uninstall.
                if ((instance) && (installed_ok) && (!uninstall))
                {
                    string arch_path = Helpers.Resources.Constants.SQL_INSTANCE_ARCH_PATH;
                    // An already detected instance, or an OS other than 64-bit Windows 10/11,
                    // returns OK at once. This skips the InstallationFinalized log entry.
                    if (InstalledSQLServer() == true)
                    {
                        return InstallResultType.OK;
                    }
                    List<string> os_list = new List<string> { Helpers.Resources.Constants.WINDOWS10, Helpers.Resources.Constants.WINDOWS11 };

                    // Any with the method group OSFullName.Contains is true when the full OS name
                    // contains either constant.
                    if (!Environment.Is64BitOperatingSystem || !os_list.Any(new ComputerInfo().OSFullName.Contains))
                    {
                        return InstallResultType.OK;
                    }

                    MessageManager.Send(new InstallActionStartedMessage(InstallStepType.SQLServer));

                    Process instanceProcess = new Process();
                    string[] subdirectories_pre = new string[] { };

                    LogManager.LogTechnical(InstallationText.InstallingDatabase);

                    // The setup executable comes from sourceDir. The ini file depends on whether
                    // GetDBInstanceGUID32Bits returns any entries: with entries it uses
                    // SQL_INSTANCE_INI_FILE, with none it uses SQL_INSTANCE_INI_FILE32. The
                    // password is placed unencrypted on the command line.
                    instanceProcess.StartInfo.FileName = (char)34 + sourceDir + Helpers.Resources.Constants.SQL_LATEST_UNINSTALL_EXE + (char)34;
                    if (StringUtils.GetDBInstanceGUID32Bits().Count() > 0)
                    {
                        instanceProcess.StartInfo.Arguments = (char)34 + sourceDir + Helpers.Resources.Constants.SQL_INSTANCE_INI_FILE + (char)34 + " --AGTSVCACCOUNT=" + (char)34 + arch_path + (char)34 + " --SAPWD=" + (char)34 + StringUtils.ConvertToUnsecureString(_Key) + (char)34 + " --IACCEPTSQLSERVERLICENSETERMS";
                    }
                    else
                    {
                        instanceProcess.StartInfo.Arguments = (char)34 + sourceDir + Helpers.Resources.Constants.SQL_INSTANCE_INI_FILE32 + (char)34 + " --AGTSVCACCOUNT=" + (char)34 + arch_path + (char)34 + " --SAPWD=" + (char)34 + StringUtils.ConvertToUnsecureString(_Key) + (char)34 + " --IACCEPTSQLSERVERLICENSETERMS";
                    }
                    // Records how many subfolders exist before setup starts. Progress is reported
                    // only after this count changes, which means setup has created a new folder.
                    if (Directory.Exists(ProductVersionInfo.ExploringInstancePath32Bits))
                    {
                        subdirectories_pre = Directory.GetDirectories(ProductVersionInfo.ExploringInstancePath32Bits);
                    }

                    int subdirectories_pre_count = subdirectories_pre.Length;

                    bool instanceOk = instanceProcess.Start();


                    int old_file_count = 0;
                    // Progress runs on a fixed scale of 0 to 20. The first message reports 0
                    // before setup produces any files.
                    int max_file_count = 20;
                    int last_file_count = 0;
                    MessageManager.Process(new SQLProgressChangeMessage(0, max_file_count, old_file_count));

                    // Polls without sleeping until setup exits. Each pass counts the files in the
                    // last entry returned by GetDirectories. For example, with 3 folders at the
                    // start and 4 now, a last folder holding 7 files while last_file_count is 5
                    // sends 7. A count of 25 would be capped at 20.
                    while (!instanceProcess.HasExited)
                    {
                        if (Directory.Exists(ProductVersionInfo.SetupBootstrapPatchFolder32x86))
                        {                            
                            if (Directory.Exists(ProductVersionInfo.ExploringInstancePath32Bits))
                            {
                                subdirectories_pre = Directory.GetDirectories(ProductVersionInfo.ExploringInstancePath32Bits);
                                old_file_count = (subdirectories_pre.Length > 0) ? Directory.GetFiles(subdirectories_pre[subdirectories_pre.Length - 1]).Length : 0;

                                if (subdirectories_pre_count != subdirectories_pre.Length)
                                {
                                    // Sends a message only when the count moved. This avoids
                                    // repeating the same value on every pass of the tight loop.
                                    if (old_file_count != last_file_count)
                                    {
                                        if (old_file_count >= 20) old_file_count = 20;
                                        MessageManager.Process(new SQLProgressChangeMessage(0, max_file_count, old_file_count));
                                        last_file_count = old_file_count;

                                    }
                                }
                            }                            
                        }
                    }

                    // Each listed failure code logs the code, shows a code-specific dialog that
                    // includes the numeric exit code, and sets installed_ok to false. None of them
                    // stops execution early; the result is decided at the end of the method.
                    if (instanceProcess.ExitCode == -2068119551)
                    {
                        LogManager.LogError(Language.Texts.InstallationText.ProcessDatabaseFinishCode + instanceProcess.ExitCode.ToString());
                        MessageDialogManager.ShowError(Language.Texts.InstallationText.SqlInstalled + instanceProcess.ExitCode.ToString() + Environment.NewLine + Environment.NewLine + Language.Texts.InstallationText.SqlContinueInstall + Environment.NewLine + Environment.NewLine + Language.Texts.InstallationText.SqlContinueInstallMaintenance);
                        installed_ok = false;
                    }
                    else if (instanceProcess.ExitCode == -2068054016)
                    {
                        LogManager.LogError(Language.Texts.InstallationText.ProcessDatabaseFinishCode + instanceProcess.ExitCode.ToString());
                        MessageDialogManager.ShowError(Language.Texts.InstallationText.SqlInstalled + instanceProcess.ExitCode.ToString() + Environment.NewLine + Environment.NewLine + Language.Texts.InstallationText.SqlContinueInstall + Environment.NewLine + Environment.NewLine + Language.Texts.InstallationText.MSServerError + Environment.NewLine + Language.Texts.InstallationText.SqlRebootError);
                        installed_ok = false;
                    }
                    else if (instanceProcess.ExitCode == -2068578304)
                    {
                        LogManager.LogError(Language.Texts.InstallationText.ProcessDatabaseFinishCode + instanceProcess.ExitCode.ToString());
                        MessageDialogManager.ShowError(Language.Texts.InstallationText.SqlInstalled + instanceProcess.ExitCode.ToString() + Environment.NewLine + Environment.NewLine + Language.Texts.InstallationText.SqlContinueInstall + Environment.NewLine + Environment.NewLine + Language.Texts.InstallationText.DBInstanceError + Environment.NewLine + Language.Texts.InstallationText.SqlRebootError);
                        installed_ok = false;
                    }
                    else if (instanceProcess.ExitCode == -2068052310)
                    {
                        // For this code, a separate uninstaller from sourceDir runs with
                        // SQL_UNINSTALL_ARGS, and HasExited is polled until it ends. The dialog
                        // reports instanceProcess's exit code, not the uninstaller's, and
                        // installed_ok becomes false whatever the uninstaller returned.
                        Process instanceUnistallProcess = new Process();

                        LogManager.LogTechnical(InstallationText.UninstallingDatabase);

                        instanceUnistallProcess.StartInfo.FileName = (char)34 + sourceDir + Helpers.Resources.Constants.SQL_UNINSTALL_EXE + (char)34;
                        instanceUnistallProcess.StartInfo.Arguments = Helpers.Resources.Constants.SQL_UNINSTALL_ARGS;

                        bool startOk = instanceUnistallProcess.Start();

                        bool exited;
                        do
                        {
                            exited = instanceUnistallProcess.HasExited;
                        } while (!exited);

                        LogManager.LogError(Language.Texts.InstallationText.ProcessDatabaseFinishCode + instanceProcess.ExitCode.ToString());
                        MessageDialogManager.ShowError(Language.Texts.InstallationText.SqlInstalled + instanceProcess.ExitCode.ToString() + Environment.NewLine + Environment.NewLine + Language.Texts.InstallationText.SqlUninstallSuccess + Environment.NewLine + Environment.NewLine + Language.Texts.InstallationText.SqlRebootError);
                        installed_ok = false;
                    }
                    else if (instanceProcess.ExitCode == -2061893607)
                    {
                        LogManager.LogError(Language.Texts.InstallationText.ProcessDatabaseFinishCode + instanceProcess.ExitCode.ToString());
                        MessageDialogManager.ShowError(Language.Texts.InstallationText.SqlInstalled + instanceProcess.ExitCode.ToString() + Environment.NewLine + Environment.NewLine + Language.Texts.InstallationText.SqlContinueInstall + Environment.NewLine + Environment.NewLine + Language.Texts.InstallationText.DBInstanceLangError + Environment.NewLine + Language.Texts.InstallationText.DBInstanceLangError2);
                        installed_ok = false;
                    }
                    else if (instanceProcess.ExitCode == -2061893613)
                    {
                        LogManager.LogError(Language.Texts.InstallationText.ProcessDatabaseFinishCode + instanceProcess.ExitCode.ToString());
                        MessageDialogManager.ShowError(Language.Texts.InstallationText.SqlInstalled + instanceProcess.ExitCode.ToString() + Environment.NewLine + Environment.NewLine + Language.Texts.InstallationText.SqlContinueInstall + Environment.NewLine + Environment.NewLine + Language.Texts.InstallationText.DBFeaturesFail + Environment.NewLine + Environment.NewLine + Language.Texts.InstallationText.DBFeaturesSolution);
                        installed_ok = false;
                    }
                    else if (instanceProcess.ExitCode == -2067919934 || instanceProcess.ExitCode == -2067723326)
                    {
                        LogManager.LogError(Language.Texts.InstallationText.ProcessDatabaseFinishCode + instanceProcess.ExitCode.ToString());
                        MessageDialogManager.ShowInformation(Language.InstallerTexts.InstallSQLPreRequisiteErrorWarning + Environment.NewLine + Environment.NewLine + Language.InstallerTexts.InstallSQLPreRequisiteErrorCommand + Environment.NewLine + Environment.NewLine + Language.InstallerTexts.InstallSQLPreRequisiteError4 + Environment.NewLine + Environment.NewLine + Language.Texts.InstallationText.SqlInstalled + instanceProcess.ExitCode.ToString());
                        installed_ok = false;
                    }
                    else if (instanceProcess.ExitCode == -2054422498)
                    {
                        LogManager.LogError(Language.Texts.InstallationText.ProcessDatabaseFinishCode + instanceProcess.ExitCode.ToString());
                        MessageDialogManager.ShowInformation(Language.InstallerTexts.InstallSQLRebootErrorWarning + Environment.NewLine + Environment.NewLine + Language.InstallerTexts.InstallSQLRebootError + Environment.NewLine + Environment.NewLine + Language.InstallerTexts.InstallSQLPreRequisiteError4 + Environment.NewLine + Environment.NewLine + Language.Texts.InstallationText.SqlInstalled + instanceProcess.ExitCode.ToString());
                        installed_ok = false;
                    }
                    else if (instanceProcess.ExitCode == -2054422491)
                    {
                        LogManager.LogError(Language.Texts.InstallationText.ProcessDatabaseFinishCode + instanceProcess.ExitCode.ToString());
                        MessageDialogManager.ShowInformation(Language.InstallerTexts.InstallSQLRebootError3 + Environment.NewLine + Environment.NewLine + Language.InstallerTexts.InstallSQLRebootError2 + Environment.NewLine + Environment.NewLine + Language.InstallerTexts.InstallSQLPreRequisiteError4 + Environment.NewLine + Environment.NewLine + Language.Texts.InstallationText.SqlInstalled + instanceProcess.ExitCode.ToString());
                        installed_ok = false;
                    }
                    else if ((instanceProcess.ExitCode == 0) || (instanceProcess.ExitCode == -2068643838) || (instanceProcess.ExitCode == 1641) || (instanceProcess.ExitCode == 3010))
                    {
                        if ((instanceProcess.ExitCode == 1641) || (instanceProcess.ExitCode == 3010))
                        {
                            LogManager.LogTechnical(Language.Texts.InstallationText.ProcessDatabaseFinishCode + instanceProcess.ExitCode.ToString() + Language.Texts.InstallationText.RebootPending);
                            bRebootMode = true;
                        }
                        else
                        {
                            LogManager.LogTechnical(Language.Texts.InstallationText.ProcessDatabaseFinishedCode + instanceProcess.ExitCode.ToString());
                        }

                        MessageManager.Send(new InstallActionStartedMessage(InstallStepType.SQLProtocols));

                        bool enabled = SQLUtils.SQLProtocols(true, true);

                        bool sqlConfigured = ConfigureSQLServer();

                    }
                    else
                    {
                        LogManager.LogError(Language.Texts.InstallationText.ProcessDatabaseFinishCode + instanceProcess.ExitCode.ToString());
                        MessageDialogManager.ShowError(Language.Texts.InstallationText.SqlInstalled + instanceProcess.ExitCode.ToString() + Environment.NewLine + Environment.NewLine + Language.Texts.InstallationText.SqlInstallError + Environment.NewLine + Language.Texts.InstallationText.SqlInstallRestartTryAgain);
                        installed_ok = false;
                    }

                }

                // Reboot takes priority over OK, but only when every step succeeded.
                if (installed_ok && bRebootMode)
                {
                    return InstallResultType.Reboot;
                }
                if (installed_ok)
                {
                    LogManager.LogTechnical(Language.Texts.InstallationText.InstallationFinalized);
                    return InstallResultType.OK;
                }
                else
                {
                    return InstallResultType.Error;
                }

            }
            catch (Exception ex)
            {
                LogManager.LogException(ex);
                // Builds the dialog text from the whole InnerException chain, one message per
                // line. For example, an outer "A" wrapping an inner "B" gives "A", newline, "B",
                // newline.
                string message = "";
                if (ex != null)
                {
                    if (ex.Message != null)
                    {
                        do
                        {
                            message += ex.Message + Environment.NewLine;
                            ex = ex.InnerException;
                        } while (ex != null);

                        MessageDialogManager.ShowError(message);
                    }
                }
                return InstallResultType.Error;
            }
        }

        /// <summary>
        /// Reads the version from the LocalMachine uninstall key and the CurrentUser applications
        /// key. The last two assignments decide the result: a non-empty user version wins,
        /// otherwise a non-empty machine version, otherwise whatever the comparison loop stored.
        /// For example, machine "2.1.0" and user "2.0.5" return "2.0.5".
        /// </summary>
        public string InstalledProductVersion(string product)
        {
            string productInstalledFullVersion = "";

            string machine_version = GetProductFullVersion(product, productInstalledFullVersion, Helpers.Resources.Constants.UNINSTALL_REGISTRY_PATH, Microsoft.Win32.Registry.LocalMachine);
            string user_version = GetProductFullVersion(product, productInstalledFullVersion, Helpers.Resources.Constants.APPLICATIONS_REGISTRY_PATH, Microsoft.Win32.Registry.CurrentUser);

            string[] machineVersion = machine_version.Split('.');
            string[] userVersion = user_version.Split('.');

            // The loop stops at the shorter version. A part that fails to parse blanks that whole
            // version, so a missing machine entry ("" splits to one empty part) lets the user
            // version through. Conversely, user "" with machine "1.2" returns "1.2".
            for (int i = 0; (i < machineVersion.Count()) && (i < userVersion.Count()); i++)
            {
                int machineVersionPart = 0;
                int userVersionPart = 0;

                if (!int.TryParse(machineVersion[i], out machineVersionPart))
                {
                    machine_version = "";
                    break;
                }
                if (!int.TryParse(userVersion[i], out userVersionPart))
                {
                    user_version = "";
                    break;
                }


                if (int.Parse(machineVersion[i]) > int.Parse(userVersion[i]))
                {
                    productInstalledFullVersion = machine_version;
                    break;
                }
                else if (int.Parse(userVersion[i]) > int.Parse(machineVersion[i]))
                {
                    productInstalledFullVersion = user_version;
                    break;
                }
            }

            productInstalledFullVersion = (machine_version != "") ? machine_version : productInstalledFullVersion;
            productInstalledFullVersion = (user_version != "") ? user_version : productInstalledFullVersion;

            return productInstalledFullVersion;
        }

        /// <summary>
        /// Derives the install path from the uninstall subkey name itself. It takes the text before
        /// product plus PRODUCT_VERSION_SEPARATOR and replaces FOLDER_DELIMITERS with
        /// BACKWARD_FOLDER_DELIMITERS. When several subkeys match, the last one wins. A missing key
        /// or no match returns an empty string.
        /// </summary>
        public string FindCurrentPath(string product, string registry_key, Microsoft.Win32.RegistryKey regParent)
        {
            string szCurrentPath = "";
            using (Microsoft.Win32.RegistryKey machineUninstallKey = regParent.OpenSubKey(registry_key))
            {
                if (machineUninstallKey != null)
                {
                    foreach (string sProgram in machineUninstallKey.GetSubKeyNames().Where(key => (key.IndexOf(product + Helpers.Resources.Constants.PRODUCT_VERSION_SEPARATOR) != -1)))
                    {
                        szCurrentPath = sProgram.Substring(0, sProgram.IndexOf(product + Helpers.Resources.Constants.PRODUCT_VERSION_SEPARATOR)).Replace(Helpers.Resources.Constants.FOLDER_DELIMITERS, Helpers.Resources.Constants.BACKWARD_FOLDER_DELIMITERS);
                    }
                };
            }
            return szCurrentPath;
        }

        #endregion

        #region "Auxiliar methods"

        /// <summary>
        /// Runs the msiexec process only for an install, or for an uninstall when a version is
        /// known. With uninstall requested and no version, nothing runs and bInstallOk comes back
        /// unchanged. A non-zero exit sets the flag to false, while success leaves it as passed in.
        /// Exceptions from the post-install file steps are not caught here and reach the catch in
        /// Install.
        /// </summary>
        private bool ProcessInstallUninstallClient(bool install, bool bUninstall, bool bInstallOk, string clientProductVersion, string messageType, string messageAction, string arguments, string initial_message, string currentPath)
        {
            if ((install) || (bUninstall && (clientProductVersion != "")))
            {
                Process oProcess = new Process();
                oProcess.StartInfo.FileName = Helpers.Resources.Constants.MSIEXEC_FILE_PATH;
                // The uninstall form appends CLIENT_UNINSTALL_ARGS. The install form appends the
                // installed-path key, the target path and a closing double quote.
                if (bUninstall && (clientProductVersion != ""))
                {
                    oProcess.StartInfo.Arguments = messageType + arguments + Helpers.Resources.Constants.CLIENT_UNINSTALL_ARGS;
                }
                else
                {
                    oProcess.StartInfo.Arguments = messageType + arguments + Helpers.Resources.Constants.CLIENT_INSTALLED_PATH_KEY + currentPath + (char)34;
                }

                bool processOk = oProcess.Start();

                oProcess.WaitForExit();

                int exitCode = oProcess.ExitCode;

                if (exitCode != 0)
                {
                    // If both install and bUninstall are set, a failure produces two error
                    // dialogs, one for each action.
                    if (install)
                    {
                        // The wording depends on the version passed in: an empty version is
                        // reported as an installation, any other version as an update.
                        string clientAction = (clientProductVersion == "") ? Language.Texts.InstallationText.ClientInstallation : Language.Texts.InstallationText.ClientUpdate;
                        LogManager.LogError(clientAction + Language.Texts.InstallationText.ProcessClientFinishError + exitCode.ToString());
                        MessageDialogManager.ShowError(Language.Texts.InstallationText.ClientInstalled + clientAction + (char)34 + initial_message + Language.Texts.InstallationText.ClientFinishWithError + exitCode.ToString());
                        bInstallOk = false;
                    }
                    if (bUninstall)
                    {
                        LogManager.LogError(Language.Texts.InstallationText.ProcessClientUninstallFinishError + exitCode.ToString());
                        MessageDialogManager.ShowError(Language.Texts.InstallationText.ClientUninstalled + initial_message + Language.Texts.InstallationText.ClientFinishWithError + exitCode.ToString());
                        bInstallOk = false;
                    }
                }
                else if (install)
                {
                    LogManager.LogTechnical(Language.Texts.InstallationText.ProcessClientFinishWithoutErrors + exitCode.ToString());

                    // After a successful install, the running installer's folder is copied into
                    // the backup folder under the user application data folder, overwriting files
                    // with the same name. The target must exist before CopyAll runs, because
                    // CopyAll writes files directly into it.
                    string executingFolder = IOManager.ExecutingAssemblyLocation();
                    string targetFolder = Path.Combine(IOManager.UsersApplicationDataFolder(), Helpers.Resources.Constants.CLIENT_BACKUP_FOLDER_NAME);
                    if (!Directory.Exists(targetFolder))
                    {
                        var dir = Directory.CreateDirectory(targetFolder);
                    }
                    CopyAll(new DirectoryInfo(executingFolder), new DirectoryInfo(targetFolder));
                    LogManager.LogTechnical(Language.Texts.InstallationText.ClientFilesCopied);

                    LogManager.LogTechnical(Language.Texts.InstallationText.ExtractingRestorePackage);
                    targetFolder = Path.Combine(IOManager.UsersApplicationDataFolder(), Helpers.Resources.Constants.RESTORE_FOLDER_NAME);
                    if (!Directory.Exists(targetFolder))
                    {
                        var dir = Directory.CreateDirectory(targetFolder);
                    }
                    else
                    {
                        // Top-level files are deleted first. ExtractToDirectory without an
                        // overwrite flag throws if an extracted file already exists, and File.Copy
                        // without overwrite throws on an existing destination.
                        foreach (FileInfo oldFile in new DirectoryInfo(targetFolder).GetFiles())
                        {
                            oldFile.Delete();
                        }
                    }
                    ZipFile.ExtractToDirectory(Helpers.Resources.Constants.RESTORE_PACKAGE_FILE, targetFolder);
                    // The package and settings files are also kept as files in the restore folder,
                    // next to the extracted content.
                    File.Copy(Helpers.Resources.Constants.RESTORE_PACKAGE_FILE, targetFolder + Helpers.Resources.Constants.RESTORE_PACKAGE_FILE_NAME);
                    File.Copy(Helpers.Resources.Constants.RESTORE_SETTINGS_FILE, targetFolder + Helpers.Resources.Constants.RESTORE_SETTINGS_FILE_NAME);
                    LogManager.LogTechnical(Language.Texts.InstallationText.RestorePackageExtracted);

                    LogManager.LogTechnical(Language.Texts.InstallationText.CopyingConfigurationFiles);
                    targetFolder = Path.Combine(IOManager.UsersApplicationDataFolder(), Helpers.Resources.Constants.CONFIGURATION_FOLDER_NAME);
                    if (!Directory.Exists(targetFolder))
                    {
                        var dir = Directory.CreateDirectory(targetFolder);
                    }
                    else
                    {
                        foreach (FileInfo oldFile in new DirectoryInfo(targetFolder).GetFiles())
                        {
                            oldFile.Delete();
                        }
                    }
                    File.Copy(Helpers.Resources.Constants.CONFIGURATION_FILE, targetFolder + Helpers.Resources.Constants.CONFIGURATION_FILE_NAME);
                    File.Copy(Helpers.Resources.Constants.CONFIGURATION_SETTINGS_FILE, targetFolder + Helpers.Resources.Constants.CONFIGURATION_SETTINGS_FILE_NAME);

                    // Only the first file that matches CONFIGURATION_SOURCE_PATTERN is copied. If
                    // nothing matches, configurationFiles[0] throws, and Install reports Error.
                    string[] configurationFiles = Directory.GetFiles(Helpers.Resources.Constants.CONFIGURATION_SOURCE_FOLDER, Helpers.Resources.Constants.CONFIGURATION_SOURCE_PATTERN);
                    File.Copy(configurationFiles[0], targetFolder + Helpers.Resources.Constants.BACKWARD_FOLDER_DELIMITERS + Path.GetFileName(configurationFiles[0]));
                    if (File.Exists(IOManager.UsersApplicationDataFolder() + Helpers.Resources.Constants.USER_CONFIGURATION_BACKUP_FILE))
                    {
                        File.Delete(IOManager.UsersApplicationDataFolder() + Helpers.Resources.Constants.USER_CONFIGURATION_BACKUP_FILE);
                    }
                    // The old user backup file is removed, and the user configuration file is then
                    // written with overwrite enabled, replacing any existing copy.
                    File.Copy(Helpers.Resources.Constants.USER_CONFIGURATION_SOURCE_FILE, IOManager.UsersApplicationDataFolder() + Helpers.Resources.Constants.USER_CONFIGURATION_FILE, true);
                }
                else
                {
                    LogManager.LogTechnical(Language.Texts.InstallationText.ProcessClientUninstallFinished + exitCode.ToString());
                }
            }
            return bInstallOk;
        }

        /// <summary>
        /// Removes the database instance in three stages: an msiexec call for each instance GUID
        /// (each one awaited), deletion of instance folders, and deletion of the first
        /// SQL_INSTAN_NAME_FILE match under the application data folder. Any exception logs the
        /// error, skips the remaining stages and returns false.
        /// </summary>
        private bool UninstallSQLInstance()
        {
            try
            {
                foreach (string guid in StringUtils.GetDBInstanceGUID())
                {
                    Process processRemoveGUIDSQL1 = new Process();
                    processRemoveGUIDSQL1.StartInfo.FileName = Helpers.Resources.Constants.MSIEXEC_FILE_PATH;
                    processRemoveGUIDSQL1.StartInfo.Arguments = Helpers.Resources.Constants.UNINSTALL_REGISTRY_PATH_DELETE_RECURSIVE + guid + Helpers.Resources.Constants.REG_UTILITY_FORCE_EXECUTION;
                    bool ok = processRemoveGUIDSQL1.Start();
                    processRemoveGUIDSQL1.WaitForExit();
                }

                LogManager.LogTechnical(Language.Texts.InstallationText.UninstallInstanceGUID);

                // Pass 0 scans SQLSERVER_USER_FOLDER_PATH_SHORT and pass 1 scans
                // SQLSERVER_USER_FOLDER_PATH. Each folder whose path contains the instance name is
                // deleted recursively.
                for (int i = 0; i < 2; i++)
                {
                    string reg_path = "";
                    if (i == 0)
                    {
                        reg_path = Helpers.Resources.Constants.SQLSERVER_USER_FOLDER_PATH_SHORT;
                    }
                    else
                    {
                        reg_path = Helpers.Resources.Constants.SQLSERVER_USER_FOLDER_PATH;
                    }
                    if (Directory.Exists(reg_path))
                    {
                        List<string> dirs = new List<string>(Directory.EnumerateDirectories(reg_path));
                        for (int j = 0; j < dirs.Count; j++)
                        {

                            if (dirs[j].Contains(Helpers.Resources.Constants.SQLSERVER_DBINSTANCE_FOLDER_NAME))
                            {
                                Directory.Delete(dirs[j], true);
                            }
                        }
                    }
                }

                string programDataDirectory = IOManager.UsersApplicationDataFolder() + Helpers.Resources.Constants.MICROSOFT_SQL_SERVER;
                if (Directory.Exists(programDataDirectory))
                {
                    string[] instanceIDDirs = Directory.GetFiles(programDataDirectory, Helpers.Resources.Constants.SQL_INSTAN_NAME_FILE);
                    if (instanceIDDirs.Length > 0)
                    {
                        File.Delete(instanceIDDirs[0]);
                    }
                }

                return true;
            }
            catch (Exception ex)
            {
                LogManager.LogException(ex);
                return false;
            }
        }

        /// <summary>
        /// Does the same work as UninstallSQLInstance for the 32-bit instance: GUIDs from
        /// GetDBInstanceGUID2, the FORCE_EXECUTION2 suffix, and folders matching the 32-bit name.
        /// Both loop passes read the same path, so folders deleted in the first pass are already
        /// gone in the second. An exception logs the error and returns false.
        /// </summary>
        private bool RemoveSQLExpressFolder()
        {
            try
            {
                foreach (string guid in StringUtils.GetDBInstanceGUID2())
                {
                    Process processRemoveGUIDSQL2 = new Process();
                    processRemoveGUIDSQL2.StartInfo.FileName = Helpers.Resources.Constants.MSIEXEC_FILE_PATH;
                    processRemoveGUIDSQL2.StartInfo.Arguments = Helpers.Resources.Constants.UNINSTALL_REGISTRY_PATH_DELETE_RECURSIVE + guid + Helpers.Resources.Constants.REG_UTILITY_FORCE_EXECUTION2;
                    bool ok = processRemoveGUIDSQL2.Start();
                    processRemoveGUIDSQL2.WaitForExit();
                }

                LogManager.LogTechnical(Language.Texts.InstallationText.UninstallInstanceGUID);

                for (int i = 0; i < 2; i++)
                {
                    string reg_path = "";
                    reg_path = Helpers.Resources.Constants.SQLSERVER_USER_FOLDER_PATH;
                    if (Directory.Exists(reg_path))
                    {
                        List<string> dirs = new List<string>(Directory.EnumerateDirectories(reg_path));
                        for (int j = 0; j < dirs.Count; j++)
                        {

                            if (dirs[j].Contains(Helpers.Resources.Constants.SQLSERVER_DBINSTANCE32BITS_FOLDER_NAME))
                            {
                                Directory.Delete(dirs[j], true);
                            }
                        }
                    }
                }

                return true;
            }
            catch (Exception ex)
            {
                LogManager.LogException(ex);

                return false;
            }
        }

        /// <summary>
        /// Configures the instance only when a GUID for INSTANCE_NAME is found. With no GUID,
        /// nothing runs and the method still returns true. Only an exception gives false.
        /// </summary>
        private bool ConfigureSQLServer()
        {
            try
            {
                string dbInstance = StringUtils.GetGUID(Helpers.Resources.Constants.INSTANCE_NAME);
                if (dbInstance != "")
                {
                    LogManager.LogTechnical(Language.Texts.InstallationText.ConfiguringDatabaseInstance);

                    Process processConfigureSQL = new Process();
                    processConfigureSQL.StartInfo.FileName = Helpers.Resources.Constants.MSIEXEC_FILE_PATH;
                    processConfigureSQL.StartInfo.Arguments = Helpers.Resources.Constants.UNINSTALL_REGISTRY_PATH_DELETE_RECURSIVE + dbInstance + Helpers.Resources.Constants.INSTANCE_CONFIGURATION_ARGS_SUFFIX;
                    bool ok = processConfigureSQL.Start();
                    processConfigureSQL.WaitForExit();

                    LogManager.LogTechnical(Language.Texts.InstallationText.DatabaseInstanceConfigured);
                }
                return true;
            }
            catch (Exception ex)
            {
                LogManager.LogException(ex);
                return false;
            }
        }

        /// <summary>
        /// Searches value names, not value data, inside each matching subkey. A name must contain
        /// the product and PRODUCT_VERSION_NUMBER_SEPARATOR. It is split on commas, and the piece
        /// that starts with PRODUCT_VERSION_NUMBER_PREFIX yields the text after '=' with quotes
        /// removed. For example, a piece ending in ="3.4.1" yields 3.4.1. The last match wins, and
        /// with no match the product_version argument is returned.
        /// </summary>
        private string GetProductFullVersion(string product, string product_version, string registry_key, Microsoft.Win32.RegistryKey regParent)
        {
            using (Microsoft.Win32.RegistryKey oUninstallKey = regParent.OpenSubKey(registry_key))
            {
                if (oUninstallKey != null)
                {
                    foreach (string sProgram in oUninstallKey.GetSubKeyNames().Where(key => (key.IndexOf(product + Helpers.Resources.Constants.PRODUCT_VERSION_SEPARATOR) != -1)))
                    {
                        using (Microsoft.Win32.RegistryKey oInstallKey = oUninstallKey.OpenSubKey(sProgram))
                        {
                            if (oInstallKey != null)
                            {
                                foreach (string sValueName in oInstallKey.GetValueNames().Where(key => ((key.IndexOf(product) != -1) && (key.IndexOf(Helpers.Resources.Constants.PRODUCT_VERSION_NUMBER_SEPARATOR) != -1))))
                                {
                                    if (sValueName != null)
                                    {
                                        foreach (var sValue in sValueName.Split(','))
                                        {
                                            if (sValue.IndexOf(Helpers.Resources.Constants.PRODUCT_VERSION_NUMBER_PREFIX) == 0)
                                            {
                                                // Split('=')[1] assumes the matched piece contains
                                                // '='. A piece without one throws
                                                // IndexOutOfRangeException.
                                                product_version = sValue.Split('=')[1].Replace((char)34 + "", "");
                                            }
                                        }
                                    }
                                }
                            }
                            continue;
                        }
                    }
                }
            }

            return product_version;
        }

        /// <summary>
        /// Shows the location dialog and returns the chosen path. If the dialog left no
        /// SelectedPathResultParameter, it returns an empty string, which Install treats as a
        /// cancel.
        /// </summary>
        private string ChooseInstallLocation()
        {
            string sourceDir = "";

            //code to call the install directory page

            ViewSelectInstallLocation selectInstallLocationResult = Utils.DependencyInjection.ServiceLocator.Current.GetService<IViewManager>().ShowViewDialog<ViewSelectInstallLocation>(Helpers.Resources.Constants.VIEW_SELECT_INSTALL_LOCATION);
            if (ParameterManager.ExistsParameter<SelectedPathResultParameter>())
            {
                sourceDir = ParameterManager.GetParameter<SelectedPathResultParameter>().Path;
            }
            return sourceDir;
        }

        /// <summary>
        /// Compares the installed version with eLBDX_WITHOUT_EULA one part at a time and stops at
        /// the first part that differs. A lower installed part, or no installed version at all,
        /// requires the EULA. For example, "3.1" against "3.2.0" gives true at i=1. "3.2" against
        /// "3.2.0" runs out of parts without a difference and gives false. A non-numeric part makes
        /// int.Parse throw, which Install catches.
        /// </summary>
        private bool userMustAcceptEULA(string productInstalledFullVersion)
        {
            bool userMustAcceptEULA = false;
            string[] eSMVersion = productInstalledFullVersion.Split('.');
            List<string> versionParts = new List<string>(eSMVersion.Where(x => !string.IsNullOrEmpty(x)));

            List<string> eLBDXVersionWithoutEula = new List<string>(Helpers.Resources.Constants.eLBDX_WITHOUT_EULA.Split('.').Where(x => !string.IsNullOrEmpty(x)));

            for (int i = 0; (i < versionParts.Count()) && (i < eLBDXVersionWithoutEula.Count()); i++)
            {
                if (int.Parse(versionParts[i]) < int.Parse(eLBDXVersionWithoutEula[i]))
                {
                    userMustAcceptEULA = true;
                    break;
                }
                else if (int.Parse(versionParts[i]) > int.Parse(eLBDXVersionWithoutEula[i]))
                {
                    break;
                }
            }
            if (versionParts.Count == 0)
            {
                userMustAcceptEULA = true;
            }
            return userMustAcceptEULA;
        }

        /// <summary>
        /// Moves two legacy data folders into the current one. Each folder is copied recursively
        /// with overwrite and then deleted. The second legacy folder is copied last, so its files
        /// replace same-named files from the first. Folder rights are then set on the new folder if
        /// it exists.
        /// </summary>
        private void ConvertToNewFolder()
        {
            string oldUsersApplicationDataFolder = IOManager.OldUsersApplicationDataFolder();
            string oldUsersApplicationDataFolder2 = IOManager.OldUsersApplicationDataFolder2();
            string newUsersApplicationDataFolder = IOManager.UsersApplicationDataFolder();

            if (Directory.Exists(oldUsersApplicationDataFolder))
            {
                var source = new DirectoryInfo(oldUsersApplicationDataFolder);
                var target = new DirectoryInfo(newUsersApplicationDataFolder);

                // The target is created before CopyAll runs, because CopyAll copies files into
                // target.FullName without creating it.
                if (!Directory.Exists(newUsersApplicationDataFolder))
                {
                    var dir = Directory.CreateDirectory(target.FullName);
                }

                CopyAll(source, target);

                Directory.Delete(oldUsersApplicationDataFolder, true);
            }
            if (Directory.Exists(oldUsersApplicationDataFolder2))
            {
                var source2 = new DirectoryInfo(oldUsersApplicationDataFolder2);
                var target2 = new DirectoryInfo(newUsersApplicationDataFolder);

                if (!Directory.Exists(newUsersApplicationDataFolder))
                {
                    var dir = Directory.CreateDirectory(target2.FullName);
                }

                CopyAll(source2, target2);

                Directory.Delete(oldUsersApplicationDataFolder2, true);
            }

            if (Directory.Exists(newUsersApplicationDataFolder))
            {
                var folderRightsResult = IOManager.SetFoldeRrights(newUsersApplicationDataFolder);
            }
        }

        /// <summary>
        /// Copies files with overwrite enabled, then recurses into each subfolder.
        /// CreateSubdirectory returns the existing folder when one is already there, so repeated
        /// copies merge into it. The target directory itself must already exist.
        /// </summary>
        private static void CopyAll(DirectoryInfo source, DirectoryInfo target)
        {
            foreach (FileInfo fi in source.GetFiles())
            {
                var copiedFile = fi.CopyTo(Path.Combine(target.FullName, fi.Name), true);
            }

            foreach (DirectoryInfo diSourceSubDir in source.GetDirectories())
            {
                DirectoryInfo nextTargetSubDir = target.CreateSubdirectory(diSourceSubDir.Name);
                CopyAll(diSourceSubDir, nextTargetSubDir);
            }
        }

        #endregion

    }
}
