/*
 * Presents a choice between the migrate, import and restore operations, plus a COM port selection.
 * Each of the three operation commands stores a MigrateImportRestoreSelectionResultParameter in
 * ParameterManager, carrying the chosen MigrateImportRestoreOperation, and then closes the view
 * through CloseViewCommand. The COM port command first runs a WMI query built by
 * GetConnectionOptions and GetManagementScope. Only when that query finds a matching service does
 * it open the ViewSelectCOMPort dialog and afterwards report the last COM port from the
 * configuration. The commands exist only once DeferredConstructor has run.
 */
using ElvoTor.Parameters.MigrateImportRestore;
using ElvoTor.Types.MigrateImportRestore;
using ElvoTor.Utils.Commands;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.ViewModels.Bases;
using ElvoTor.Views.General;
using System;
using System.Management;
using System.Windows.Input;

namespace ElvoTor.ViewModels.Views.MigrateImportRestore
{
    public class ViewModelMigrateImportRestore : ViewModelBase
    {
        #region - Properties -

            public ICommand SelectMigrateCommand { get; set; }
            public ICommand SelectImportCommand { get; set; }
            public ICommand SelectRestoreCommand { get; set; }
            public ICommand SelectComPortCommand { get; private set; }

        #endregion

        #region - Constructor -

            public ViewModelMigrateImportRestore() : base() { }

        #endregion
        #region - Public methods -

            /// <summary>
            /// Runs after the constructor. DeclareCommands builds CloseViewCommandParams from
            /// ViewID, so ViewID has to be set before this is called, and every command property
            /// stays null until then.
            /// </summary>
            public override void DeferredConstructor()
            {
                DeclareCommands();
                SetBasicVisibility();
            }
        #endregion
       
        #region - Private methods -

            private void SetBasicVisibility()
            {
                CloseVisible = true;
                HelpVisible = true;
                AboutVisible = true;
            }

            #region - Commands -

                private void DeclareCommands()
                {
                    // Bound to this view's ViewID so that CloseViewCommand closes this view and no
                    // other.
                    CloseViewCommandParams = new ElvoTor.Managers.Views.Commands.CommandsParameters.CloseViewCommandParams(ViewID);
                    // Only the migrate command gets a CanExecute predicate, and it always returns
                    // true; the other three commands are created without one.
                    SelectMigrateCommand = new RelayCommand(ExecuteSelectMigrateCommand, CanExecuteSelectMigrateCommand);
                    SelectImportCommand = new RelayCommand(ExecuteSelectImportCommand);
                    SelectRestoreCommand = new RelayCommand(ExecuteSelectRestoreCommand);
                    SelectComPortCommand = new RelayCommand(ExecuteSelectCOMPortCommand);
                }

                private bool CanExecuteSelectMigrateCommand(object parameter) { return true; }
                private void ExecuteSelectMigrateCommand(object parameter)
                {
                    // The parameter is added before the view closes, so the selection is already
                    // stored in ParameterManager once the view is gone.
                    ParameterManager.AddParameter(new MigrateImportRestoreSelectionResultParameter(MigrateImportRestoreOperation.Migrate));

                    CloseViewCommand.Execute(CloseViewCommandParams);
                }

                private void ExecuteSelectImportCommand(object parameter)
                {
                    ParameterManager.AddParameter(new MigrateImportRestoreSelectionResultParameter(MigrateImportRestoreOperation.Import));

                    CloseViewCommand.Execute(CloseViewCommandParams);
                }

                private void ExecuteSelectRestoreCommand(object parameter)
                {
                    ParameterManager.AddParameter(new MigrateImportRestoreSelectionResultParameter(MigrateImportRestoreOperation.Restore));

                    CloseViewCommand.Execute(CloseViewCommandParams);
                }

                private void ExecuteSelectCOMPortCommand(object obj)
                {
                    // When the WMI query finds no matching service, the user gets an information
                    // message and no dialog is opened.
                    if (!IsKeyboardEmulatorServiceRunning())
                    {
                        MessageDialogManager.ShowInformation(LanguageManager["COMPletFormServiceNotRunning"]);
                        return;
                    }

                    // ShowViewDialog shows ViewSelectCOMPort modally, so the configuration below
                    // is read only after that dialog returns.
                    var viewSelectCOMPort = ServiceLocator.Current.GetService<ElvoTor.Managers.Views.Interfaces.IViewManager>().ShowViewDialog<ViewSelectCOMPort>("ViewSelectCOMPort");

                    var configurationService = ServiceLocator.Current.GetService<ElvoTor.Services.Interfaces.IConfigurationService>();
                    var configuration = configurationService.GetConfiguration();

                    // The localized text is used as a format string, with LastCOMPort as its
                    // single argument.
                    MessageDialogManager.ShowInformation(string.Format(LanguageManager["COMPletFormComPortMessage"], configuration.Other.LastCOMPort));
                }

                /// <summary>
                /// Connects to the WMI namespace given below on the local machine and enumerates
                /// each SqlService instance. It returns true at the first one whose ServiceName
                /// text contains "MSSQL". Null instances and instances without a ServiceName are
                /// skipped, and false is returned when none match or the result is empty.
                /// </summary>
                private bool IsKeyboardEmulatorServiceRunning()
                {
                    var connectionOptions = GetConnectionOptions();
                    var managementScope = GetManagementScope(Environment.MachineName, connectionOptions, @"\\root\Microsoft\SqlServer\ComputerManagement16");
                    var wmiObjectQuery = new ObjectQuery("SELECT * from SqlService");
                    var managementObjectSearcher = new ManagementObjectSearcher(managementScope, wmiObjectQuery);

                    // Disposes the searcher even when the loop returns early from inside it.
                    using (managementObjectSearcher)
                    {
                        foreach (var managementObject in managementObjectSearcher.Get())
                        {
                            if (managementObject == null)
                                continue;

                            var serviceName = managementObject["ServiceName"];

                            if (serviceName == null)
                                continue;

                            if (!serviceName.ToString().Contains("MSSQL"))
                                continue;

                            return true;
                        }
                    }

                    return false;
                }

                /// <summary>
                /// Impersonate lets the WMI provider act under the caller's identity, and
                /// EnablePrivileges turns on the caller's privileges for the connection.
                /// </summary>
                private ConnectionOptions GetConnectionOptions()
                {
                    return new ConnectionOptions()
                    {
                        Impersonation = ImpersonationLevel.Impersonate,
                        Authentication = AuthenticationLevel.Default,
                        EnablePrivileges = true
                    };
                }
            
                /// <summary>
                /// Builds a full WMI path from the machine name and namespace. For example, machine
                /// "PC1" with path @"\\root\cimv2" gives @"\\PC1\root\cimv2", because TrimStart
                /// drops the leading backslashes before the single separator is added.
                /// </summary>
                private ManagementScope GetManagementScope(string machineName, ConnectionOptions connectionOptions, string path)
                {
                    ManagementScope managementScope = new ManagementScope();
                    managementScope.Path = new ManagementPath(@"\\" + machineName + @"\" + path.TrimStart('\\'));
                    managementScope.Options = connectionOptions;
                    // Connect is called here, so an unreachable namespace or refused access raises
                    // an exception from this method and not later during the query.
                    managementScope.Connect();

                    return managementScope;
                }

        #endregion

        #endregion

    }
}
