/*
 * Runs the installer's main window: it compares the installed product version with the version in
 * the bundled Version.txt, and sets the UpToDate, IsNewInstall and MajorUpdate flags that the view
 * binds to. The install command checks memory, OS and screen requirements and asks for a CLM
 * license file on a major update. It then runs InstallerManager.Install on a background task and
 * clears or writes marker files in the user's application data folder. The uninstall command takes
 * the same route with the uninstall flag set. Progress and the current step arrive as messages
 * while the task runs, so DeferredConstructor must run before any command exists or any message is
 * handled.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Security.Principal;
using System.Threading.Tasks;
using System.Windows.Input;
using Microsoft.VisualBasic.Devices;
using Microsoft.Win32;
using WPFInstaller.Messages.Installation;
using WPFInstaller.Managers.Installation;
using WPFInstaller.Managers.Installation.Interfaces;
using WPFInstaller.Managers.Logs.Interfaces;
using WPFInstaller.Managers.MessageDialogs.Types;
using WPFInstaller.Managers.Views.Commands;
using WPFInstaller.Managers.Views.Commands.CommandsParameters;
using WPFInstaller.Properties;
using WPFInstaller.Types;
using WPFInstaller.Utils.Commands;
using WPFInstaller.Utils.DependencyInjection;
using WPFInstaller.Utils.Installation;
using WpfInstaller.Messages.Installation;
using WPFInstaller.Views.General;
using WPFInstaller.ViewModels.Bases;

namespace WPFInstaller.ViewModels.Views.General
{
    /// <summary>
    /// The empty constructor does nothing; commands, version state and message subscriptions exist
    /// only after DeferredConstructor, and Dispose removes the subscriptions.
    /// </summary>
    public class ViewModelMain : ViewModelBase
    {
        #region Properties

        private bool _processing;

        private string _newVersion;

        private string _installedVersion;

        /// <summary>
        /// Set by CheckVersions and by a successful uninstall in Install.
        /// </summary>
        private bool _upToDate;

        /// <summary>
        /// Set by CheckVersions when the installed major number is lower than the bundled one;
        /// BeginInstallCommandExec then demands a license and clears the flag once the user accepts
        /// it.
        /// </summary>
        private bool _majorUpdate = false;

        /// <summary>
        /// Passed through to InstallerManager.Install; CheckVersions sets it when some version is
        /// already installed, and a failed install clears it.
        /// </summary>
        private bool _closeAfterDone = false;

        private bool _doneVisible = false;

        private bool _isNewInstall = true;

        private bool _runAfterInstall;

        private bool _runAfterInstallVisible = false;

        /// <summary>
        /// Set only by Install when the result is Reboot; nothing here clears it, so it then stays
        /// set for the rest of the session.
        /// </summary>
        private bool _rebootNeeded = false;

        /// <summary>
        /// Once an uninstall succeeds, this keeps CheckVersions from resetting UpToDate to false.
        /// </summary>
        private bool _uninstalled = false;

        private bool _installingSQL = false;

        private InstallStepType _installationStep;

        /// <summary>
        /// Start, end and current progress come from SQLProgressChangeMessage and feed
        /// ShowProgressText.
        /// </summary>
        private int _startProgess = 0;
        
        private int _endProgress = 0;
        
        private int _currentProgress = 0;
        
        private string _progressText = "";

        /// <summary>
        /// Marker file name inside the user's application data folder; when non-empty it is created
        /// after an install, and CheckVersions compares it numerically from its third character
        /// onward.
        /// </summary>
        private string _updateMarker = "";

        public string NewVersion
        {
            get
            {
                return _newVersion;
            }
            set
            {
                _newVersion = value;
                Changed("NewVersion");
            }
        }

        public string InstalledVersion
        {
            get
            {
                return _installedVersion;
            }
            set
            {
                _installedVersion = value;
                Changed("InstalledVersion");
            }
        }

        public bool UpToDate
        {
            get
            {
                return _upToDate;
            }
            set
            {
                _upToDate = value;
                Changed("UpToDate");
            }
        }

        public bool MajorUpdate
        {
            get
            {
                return _majorUpdate;
            }
            set
            {
                _majorUpdate = value;
                Changed("MajorUpdate");
            }
        }

        public bool Processing
        {
            get
            {
                return _processing;
            }

            set
            {
                _processing = value;
                Changed("Processing");
            }
        }
        
        public bool IsNewInstall
        {
            get
            {
                return _isNewInstall;
            }
            set
            {
                _isNewInstall = value;
                Changed("IsNewInstall");
            }
        }

        public bool RunAfterInstall
        {
            get
            {
                return _runAfterInstall;
            }
            set
            {
                _runAfterInstall = value;
                Changed("RunAfterInstall");
            }
        }

        public bool RunAfterInstallVisible
        {
            get
            {
                return _runAfterInstallVisible;
            }
            set
            {
                _runAfterInstallVisible = value;
                Changed("RunAfterInstallVisible");
            }
        }

        public bool DoneVisible
        {
            get
            {
                return _doneVisible;
            }
            set
            {
                _doneVisible = value;
                Changed("DoneVisible");
            }
        }

        public bool InstallingSQL
        {
            get
            {
                return _installingSQL;
            }
            set
            {
                _installingSQL = value;
                Changed("InstallingSQL");
            }
        }

        public InstallStepType InstallationStep
        {
            get
            {
                return _installationStep;
            }
            set
            {
                _installationStep = value;
                Changed("InstallationStep");
            }
        }

        /// <summary>
        /// Current step after last.
        /// </summary>
        public int StartProgress
        {
            // Like the other progress setters, this returns early on an equal value so no change
            // notification fires.
            get { return _startProgess; }
            set
            {
                if (_startProgess == value)
                {
                    return;
                }

                _startProgess = value;
                Changed("StartProgress");
            }
        }

        /// <summary>
        /// Last prosent step.
        /// </summary>

        public int EndProgress
        {
            get { return _endProgress; }
            set
            {
                if (_endProgress == value)
                {
                    return;
                }

                _endProgress = value;
                Changed("EndProgress");
            }
        }

        /// <summary>
        /// Current step progress.
        /// </summary>

        public int CurrentProgress
        {
            get { return _currentProgress; }
            set
            {
                if (_currentProgress == value)
                {
                    return;
                }

                _currentProgress = value;
                Changed("CurrentProgress");
            }
        }

        public string ProgressText
        {
            get { return _progressText; }
            set
            {
                if (_progressText == value)
                {
                    return;
                }

                _progressText = value;
                Changed("ProgressText");
            }
        }

        #endregion Properties

        #region Managers

        /// <summary>
        /// Resolved from the service locator on every access; nothing is cached in this class.
        /// </summary>
        private IInstallerManager InstallerManager => ServiceLocator.Current.GetService<IInstallerManager>();

        private ILogManager LogManager => ServiceLocator.Current.GetService<ILogManager>();

        #endregion

        public ICommand BeginInstallCommand { get; set; }

        public ICommand UninstallCommand { get; set; }

        public ViewModelMain()
        {
        }

        /// <summary>
        /// CheckVersions needs the managers, and the message handlers change bound state, so this
        /// setup order matters before the view is used.
        /// </summary>
        public override void DeferredConstructor()
        {
            CreateCommands();
            Initialize();
            CheckVersions();
            SubscribeToMessages();

            // InstalledVersion is empty when CheckVersions found neither registry entry, which
            // logs the no-previous-install message instead.
            if (!string.IsNullOrEmpty(InstalledVersion)) LogManager.LogTechnical(InstalledVersion);
            else LogManager.LogTechnical(Properties.Messages.GarretraInstaller_LogNoPreviousInstalled);
            LogManager.LogTechnical(NewVersion);
        }

        /// <summary>
        /// Removes exactly the two handlers added in SubscribeToMessages, so the disposed instance
        /// receives no further messages.
        /// </summary>
        public override void Dispose()
        {
            Unsubscribe();
        }

        #region Commands

        /// <summary>
        /// CloseViewCommand is inherited; all three commands stay null until this runs.
        /// </summary>
        private void CreateCommands()
        {
            CloseViewCommand = new RelayCommand(CloseViewCommandExec);

            BeginInstallCommand = new RelayCommand(BeginInstallCommandExec);
            UninstallCommand = new RelayCommand(UninstallCommandExec);
        }

        /// <summary>
        /// A requirement check, an optional license check for major updates, the install on a
        /// worker thread, then marker-file cleanup and version refresh. Any failed check returns
        /// before Processing is set.
        /// </summary>
        private async void BeginInstallCommandExec(object obj)
        {
            // 1073741824 bytes is one GiB, and one is added after integer division. For example,
            // 7.9 GiB becomes 7 + 1 = 8 and passes the 8 GB check, while 6.5 GiB gives 7 and
            // fails.
            ulong memoryInGb = new ComputerInfo().TotalPhysicalMemory / 1073741824ul + 1ul;
            // At least one screen must be wider than 767 and taller than 1023 pixels, which is 768
            // x 1024 or larger in either orientation's sense of width first.
            bool hasLargeScreen = System.Windows.Forms.Screen.AllScreens.Any(screen => screen.Bounds.Width > 767 && screen.Bounds.Height > 1023);
            List<string> supportedSystems = new List<string>() { "Windows 10", "Windows 11" };

            // The OS passes if its full name contains either listed string as a substring; any
            // single failing condition shows the same combined requirements text.
            if (memoryInGb < 8ul || !Environment.Is64BitOperatingSystem || !supportedSystems.Any(new ComputerInfo().OSFullName.Contains) || !hasLargeScreen)
            {
                string requirements = "This computer does not meet the minimum system requirements:" + Environment.NewLine + Environment.NewLine;
                requirements = requirements + "- 8 GB of memory or more" + Environment.NewLine;
                requirements = requirements + "- A 64-bit operating system" + Environment.NewLine;
                requirements = requirements + "- Windows 10 or Windows 11" + Environment.NewLine;
                requirements += "- A screen of at least 768 x 1024 pixels";
                MessageDialogManager.ShowInformation(requirements);
                return;
            }

            // The license is checked only when CheckVersions found a lower installed major number.
            if (MajorUpdate)
            {
                LogManager.LogTechnical("Major update found, asking for a license file");
                if (MessageDialogManager.ShowInformation_Cancel_Select("This is a major update. Please select a valid license file to continue.") != MessageDialogButtonType.Select)
                {
                    return;
                }

                // SelectClmFile returns null when the dialog closes with no file, which lands in
                // the first branch here.
                string licenseFile = SelectClmFile();
                if (licenseFile == null || licenseFile == "")
                {
                    LogManager.LogTechnical("No license file selected");
                    MessageDialogManager.ShowError("No license file was selected.");
                    return;
                }

                LicenseUtils license = new LicenseUtils();
                if (!license.DecryptFile(licenseFile))
                {
                    LogManager.LogTechnical("License file could not be read");
                    MessageDialogManager.ShowInformation("The selected license file could not be read.");
                    return;
                }

                // Only the first license entry is read; the CLM feature must exist and its value
                // must print as "1".
                if (license.LicenseData[0].Features.CLM_CLM == null || license.LicenseData[0].Features.CLM_CLM.Value.ToString() != "1")
                {
                    LogManager.LogTechnical("License does not include the CLM feature");
                    MessageDialogManager.ShowInformation("The selected license does not include the CLM feature.");
                    return;
                }

                DateTime endDate = license.LicenseData[0].EndDate;
                // The end date is shown zero-padded as day.month.year, with two, two and four
                // digits.
                string endDateText = string.Format("{0:00}.{1:00}.{2:0000}", endDate.Day, endDate.Month, endDate.Year);
                if (endDate < DateTime.Now)
                {
                    LogManager.LogTechnical("License has expired");
                    MessageDialogManager.ShowInformation("The selected license expired on " + endDateText);
                    return;
                }

                LogManager.LogTechnical("Selected license: " + license.CurrentMKS);
                if (MessageDialogManager.ShowQuestion_No_Yes("Do you want to update using the license " + license.CurrentMKS + " valid until " + endDateText + "?") != MessageDialogButtonType.Yes)
                {
                    return;
                }
            }

            // Progress starts at 0 of 20, so ShowProgressText shows "0%" before any message
            // arrives.
            MajorUpdate = false;
            Processing = true;
            StartProgress = 0;
            EndProgress = 20;
            CurrentProgress = 0;
            ShowProgressText();

            // The version is taken before installing, so wasInstalled reflects the state before
            // this run; the second registry key is tried only when the first gives an empty
            // string.
            string previousVersion = InstallerManager.InstalledProductVersion(Properties.Messages.ProductVersion);
            if (previousVersion == "")
            {
                previousVersion = InstallerManager.InstalledProductVersion(Properties.Messages.ProductVersionInstallPoint);
            }
            bool wasInstalled = previousVersion != "";

            // Install blocks, so it runs on a thread-pool task; the continuation resumes on the UI
            // context that awaited it.
            bool result = await Task<bool>.Run(() => Install(true,false));
            if (result)
            {
                // Both kinds of marker files are deleted in either branch; only a non-empty marker
                // name then creates a new file. That name is appended directly to the folder path,
                // matching how CheckVersions strips the folder-path length to read it back.
                if (_updateMarker != "")
                {
                    foreach (string file in Directory.GetFiles(IOManager.UsersApplicationDataFolder(), "*.Updated"))
                    {
                        File.Delete(file);
                    }
                    foreach (string file in Directory.GetFiles(IOManager.UsersApplicationDataFolder(), "*.DbInstalled"))
                    {
                        File.Delete(file);
                    }
                    File.Create(IOManager.UsersApplicationDataFolder() + _updateMarker);
                }
                else
                {
                    foreach (string file in Directory.GetFiles(IOManager.UsersApplicationDataFolder(), "*.Updated"))
                    {
                        File.Delete(file);
                    }
                    foreach (string file in Directory.GetFiles(IOManager.UsersApplicationDataFolder(), "*.DbInstalled"))
                    {
                        File.Delete(file);
                    }
                }

                Processing = false;
                InstallationStep = InstallStepType.None;

                DoneVisible = true;
                CheckVersions();
                // A reboot result opens the reboot dialog instead of offering to run the program
                // after install.
                if (_rebootNeeded)
                {
                    ViewRebootMessage viewReboot = ViewManager.ShowViewDialog<ViewRebootMessage>("Reboot");
                }
                else
                {
                    RunAfterInstallVisible = true;
                }
            }
            else
            {
                // On failure, a first-time install, meaning no version was found before, is
                // followed at once by the uninstall command with a null argument.
                IsNewInstall = false;
                _closeAfterDone = false;
                if (!wasInstalled)
                {
                    UninstallCommandExec(null);
                }
            }
        }

        /// <summary>
        /// Hides the run-after-install option, performs the uninstall on a worker thread, and
        /// refreshes versions whatever the result.
        /// </summary>
        private async void UninstallCommandExec(object obj)
        {
            RunAfterInstallVisible = false;
            RunAfterInstall = false;
            Processing = true;
            DoneVisible = false;

            bool result = await Task<bool>.Run(() => Install(false,true));

            if (result)
            {
                // Only *.Updated markers are deleted here; *.DbInstalled files are left in place.
                foreach (string file in Directory.GetFiles(IOManager.UsersApplicationDataFolder(), "*.Updated"))
                {
                    File.Delete(file);
                }
            }

            Processing = false;
            InstallationStep = InstallStepType.None;

            CheckVersions();
        }

        /// <summary>
        /// ClosingProgram is set before the view closes. With RunAfterInstall checked, the client
        /// executable under Core\Client of the install path is started first; that path is found
        /// through HKEY_LOCAL_MACHINE.
        /// </summary>
        private void CloseViewCommandExec(object obj)
        {
            ClosingProgram = true;

            if (RunAfterInstall)
            {
                Process process = Process.Start(InstallerManager.FindCurrentPath(Properties.Messages.ProductVersion, Properties.Messages.ProductCode, Registry.LocalMachine) + @"\Core\Client\PORTALCLIENT.EXE");
            }

            CloseViewCommand closeCommand = new CloseViewCommand();
            closeCommand.Execute(obj);
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Returns true for every result except Error, so Reboot counts as success. A successful
        /// uninstall also marks the product as up to date and sets _uninstalled.
        /// </summary>
        private bool Install(bool upgrade,bool uninstall)
        {
            InstallResultType result = this.InstallerManager.Install(AppDomain.CurrentDomain.BaseDirectory, true, true, _closeAfterDone,upgrade,uninstall);
            if (uninstall)
            {
                if (result == InstallResultType.OK)
                {
                    UpToDate = true;
                    _uninstalled = true;
                }
            }
            if (result == InstallResultType.Reboot)
            {
                _rebootNeeded = true;
            }

            return (result != InstallResultType.Error);
        }

        /// <summary>
        /// Returns the chosen .clm path, or null when the dialog ends with an empty file name. Any
        /// exception is rethrown as a plain Exception carrying the original message.
        /// </summary>
        private string SelectClmFile()
        {
            try
            {
                FileDialog openFileDialog;
                openFileDialog = new OpenFileDialog();
                openFileDialog.Filter = "All CLM files (*.clm)|*.clm";
                openFileDialog.Title = Properties.Messages.OpenFileDialogMessage;

                bool? res = openFileDialog.ShowDialog();

                if (!string.IsNullOrEmpty(openFileDialog.FileName))
                {
                    return openFileDialog.FileName;
                }
                else
                {
                    return null;
                }
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// Builds the version texts and decides UpToDate, IsNewInstall, MajorUpdate and
        /// _closeAfterDone. Version strings are split on dots and each part is parsed with
        /// int.Parse.
        /// </summary>
        private void CheckVersions()
        {
            LogManager.LogTechnical(Properties.Messages.LogCheckInstalledAndNewVersions);
            string checkCurrentVersion = "";
            // *.Updated markers take priority; *.DbInstalled markers are consulted only when no
            // *.Updated file exists. Only the first match is used.
            if (Directory.Exists(IOManager.UsersApplicationDataFolder()))
            {
                string[] files = Directory.GetFiles(IOManager.UsersApplicationDataFolder(), "*.Updated");
                if (files.Count() == 0)
                    files = Directory.GetFiles(IOManager.UsersApplicationDataFolder(), "*.DbInstalled");
                if (files.Count() > 0)
                {
                    // Removing the folder-path length leaves the marker's name, which is later
                    // compared with _updateMarker.
                    checkCurrentVersion = files[0].Substring(IOManager.UsersApplicationDataFolder().Length);
                }
            }
            // UpToDate is reset on every check except after a successful uninstall.
            if (!_uninstalled)
            {
                UpToDate = false;
            }

            // This local shares its name with the backing field and hides it, so the bound
            // property is updated separately through InstalledVersion below.
            var _installedVersion = InstallerManager.InstalledProductVersion(Properties.Messages.ProductVersion);

            //Checking if IstallPointClient  Re Install version was previously installed
            if (_installedVersion == "")
            {
                _installedVersion = InstallerManager.InstalledProductVersion(Properties.Messages.ProductVersionInstallPoint);
            }

            // Line breaks are removed from the file text before it is split into parts.
            string _currentVersion = File.ReadAllText(Path.Combine(IOManager.ExecutingAssemblyLocation(), "Version.txt")).Replace(Environment.NewLine, "");
            string[] currentVersion = _currentVersion.Split('.').Where(x => !string.IsNullOrEmpty(x)).ToList().ToArray();
            string[] installedVersion = _installedVersion.Split('.').Where(x => !string.IsNullOrEmpty(x)).ToList().ToArray();

            if (currentVersion.Length == 4)
            {
                if (int.Parse(currentVersion[3]) == 0)
                {
                    _currentVersion = _currentVersion.Substring(0, _currentVersion.Length - 2);
                }
            }

            if (installedVersion.Length == 4)
            {
                if (int.Parse(installedVersion[3]) == 0)
                {
                    _installedVersion = _installedVersion.Substring(0, _installedVersion.Length - 2);
                }
            }

            if (_installedVersion != "")
            {
                InstalledVersion = $"Web Portal version:{Environment.NewLine}{_installedVersion}{Environment.NewLine}{checkCurrentVersion}";
            }
            else InstalledVersion = "";
            NewVersion = $"{Environment.NewLine}Installer version:{Environment.NewLine}{_currentVersion}{Environment.NewLine}{_updateMarker}";

            // Equal versions count as up to date only when the stored marker matches _updateMarker
            // or no marker exists.
            if (_installedVersion == _currentVersion)
            {
                if (checkCurrentVersion == _updateMarker || checkCurrentVersion == "")
                {
                    UpToDate = true;
                    IsNewInstall = false;
                    _closeAfterDone = true;
                }
            }
            // The loop compares numeric parts from left to right. With installed 5.3 and bundled
            // 5.2.1, the first parts are equal and 3 > 2 sets UpToDate; a lower part stops the
            // loop without a change.
            if (_installedVersion != _currentVersion)
            {
                int compareVersions = 0;
                while (compareVersions < currentVersion.Count() && compareVersions < installedVersion.Count())
                {
                    if (int.Parse(installedVersion[compareVersions]) < int.Parse(currentVersion[compareVersions]))
                    {
                        break;
                    }
                    if (int.Parse(installedVersion[compareVersions]) > int.Parse(currentVersion[compareVersions]))
                    {
                        UpToDate = true;
                        break;
                    }

                    compareVersions++;
                }
                // With no installed parts this is a fresh install. Otherwise, installed 4.x
                // against bundled 5.x sets MajorUpdate.
                if(installedVersion.Count()==0)
                {
                    IsNewInstall = true;
                }
                else
                {
                    if (int.Parse(installedVersion[0]) < int.Parse(currentVersion[0]))
                    {
                        MajorUpdate = true;
                    }
                    IsNewInstall = false;
                    _closeAfterDone = true;
                }
            }
            else
            {
                // Same version string: marker numbers decide. A stored marker numbered below
                // _updateMarker means an update is still due; an empty _updateMarker with any
                // stored marker also clears UpToDate.
                IsNewInstall = false;

                if (_updateMarker != "")
                {
                    if (checkCurrentVersion != "")
                    {
                        if (int.Parse(_updateMarker.Substring(2)) > int.Parse(checkCurrentVersion.Substring(2)))
                        {
                            UpToDate = false;
                        }
                        else UpToDate = true;
                    }
                }
                if (_updateMarker == "")
                {
                    if (checkCurrentVersion != "")
                    {
                        UpToDate = false;
                    }
                }
            }
            LogManager.LogTechnical("Finished checking for software installed and for new version");
        }

        private void Initialize()
        {
            CloseVisible = true;
            CloseViewCommandParams = new CloseViewCommandParams(ViewID);
        }

        /// <summary>
        /// Formats the progress as a percentage. An end of 0 with a start of 0 shows nothing, and a
        /// current of 0 from a start of 0 shows "0%".
        /// </summary>
        private void ShowProgressText()
        {
            if(StartProgress == 0)
            {
                if(EndProgress == 0)
                {
                    ProgressText = "";
                    return;
                }
                if(CurrentProgress == 0)
                {
                    ProgressText = "0%";
                    return;
                }
            }
            int percent = 0;
            if (EndProgress == StartProgress)
            {
                percent = 100;
            }
            else
            {
                // The percentage is the current value relative to the start-to-end span. For
                // example, start 0, end 20 and current 7 give 700 / 20 = 35, shown as "35%"; when
                // the ends are equal the result is fixed at 100.
                percent = (int)Math.Ceiling((double)(CurrentProgress * 100 / (EndProgress - StartProgress)));
            }
            ProgressText = percent.ToString() + "%";
        }
        #endregion

        #region Messages

        /// <summary>
        /// Both subscriptions must stay in step with Unsubscribe, or Dispose leaves a handler
        /// attached.
        /// </summary>
        private void SubscribeToMessages()
        {
            MessageManager.Subscribe<InstallActionStartedMessage>(InstallActionStartedMessageReceive);
            MessageManager.Subscribe<SQLProgressChangeMessage>(InstallActionProgressChangeMessageReceive);
        }

        private void Unsubscribe()
        {
            MessageManager.Unsubscribe<InstallActionStartedMessage>(InstallActionStartedMessageReceive);
            MessageManager.Unsubscribe<SQLProgressChangeMessage>(InstallActionProgressChangeMessageReceive);
        }

        /// <summary>
        /// Only the SQLServer step turns InstallingSQL on, and only the Done step turns Processing
        /// off.
        /// </summary>
        private void InstallActionStartedMessageReceive(InstallActionStartedMessage message)
        {
            InstallationStep = message.Action;
            if (InstallationStep == InstallStepType.SQLServer)
            {
                InstallingSQL = true;
            }
            else
            {
                InstallingSQL = false;
            }
            if (InstallationStep!= InstallStepType.Done)
            {
                Processing = true;
            }
            else
            {
                Processing = false;
            }
        }

        /// <summary>
        /// All three values are copied before the text is rebuilt, so the percentage is always
        /// computed from one consistent message.
        /// </summary>
        private void InstallActionProgressChangeMessageReceive(SQLProgressChangeMessage message)
        {
            StartProgress = message.StartProgress;
            EndProgress = message.EndProgress;
            CurrentProgress = message.CurrentProgress;
            ShowProgressText();
        }

        #endregion
    }
}
