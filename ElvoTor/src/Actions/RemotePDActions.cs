/*
 * Runs user actions for remote PDs: it opens their card and context-menu views, exports a PEM
 * config file, toggles the active status, and writes a USB trace file. Config export has two
 * stages. The public entry asks for a target path and opens a progress view. The progress task
 * then fetches the certificate set from the controllers service and writes the file through the
 * CLIQ remote-PD API. Next it encrypts each certificate part per system and stores the results on
 * the remote PD and on the controller. Collaborators come from the service locator, and the
 * current system is read from the program context.
 */
using ElvoTor.Actions.Base;
using ElvoTor.Actions.Interfaces;
using ElvoTor.CLIQApi.Interfaces;
using ElvoTor.Context;
using ElvoTor.Managers.FileDialogs.Interfaces;
using ElvoTor.Managers.Locations.Interfaces;
using ElvoTor.Services.Interfaces;
using ElvoTor.UIModel.ViewProgressTasks;
using ElvoTor.Utils;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.Utils.Settings;
using ElvoTor.Views.Remote;
using CsvHelper;
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Transactions;
using ElvoTor.Managers.MessageDialogs.Interfaces;
using ElvoTor.DataModel.SubModel.RemotePDs;
using ElvoTor.Types.RemotePDs;

namespace ElvoTor.Actions
{
    /// <summary>
    /// Its only state is what the base class provides; each method resolves its services from the
    /// locator at call time.
    /// </summary>
    public class RemotePDActions : ActionsBase, IRemotePDActions
    {
        public RemotePDActions()
        {

        }

        public void ShowCard()
        {
            // Opens the card view as a dialog, keyed by the view's type name.
            ViewManager.ShowViewDialog<ViewRemotePDCard>(nameof(ViewRemotePDCard));
        }

        public void ShowContextMenu()
        {
            // Opens the context menu view the same way the card view is opened.
            ViewManager.ShowViewDialog<ViewContextMenuRemotePD>(nameof(ViewContextMenuRemotePD));
        }

        /// <summary>
        /// Entry point for config export. It only sets up the export: the real work is handed to
        /// the private overload as the progress view's task. A true result means the progress view
        /// was started, not that the file was written.
        /// </summary>
        public async Task<bool> GenerateConfigFile(DataModel.RemotePD remotePD)
        {
            IProgressViewActions _progressViewActions = ServiceLocator.Current.GetService<IProgressViewActions>();

            try
            {
                string myDocuments = ServiceLocator.Current.GetService<ILocationManager>().GetMyDocumentsLocation();
                // The dialog starts in My Documents, with the name built by GetProductionProfile,
                // so the user normally only confirms the folder.
                string fileName = ServiceLocator.Current.GetService<IFileDialogManager>().ShowSaveConfigFileDialog(Path.Combine(myDocuments, GetProductionProfile(remotePD)));
                // An empty or null path means the dialog was cancelled, so nothing else happens.
                if (string.IsNullOrEmpty(fileName))
                {
                    return false;
                }
                
                LogManager.LogRemote("Activate progress view");

                // The progress view is not cancellable here. It runs the lambda, which calls the
                // private overload with the chosen path, and that overload closes this view itself
                // on every exit path.
                _progressViewActions.ShowProgressView(
                    ViewProgressTaskIDs.GenerateConfigFile,
                    LanguageManager["Actions.RemotePDActions.progress.action_title"],
                    false, 
                    LanguageManager["Actions.RemotePDActions.progress.action_message"], 
                    taskToPerform: () => { GenerateConfigFile(remotePD, fileName); });
                
                return true;
            }
            catch(Exception ex)
            {
                // Only failures while setting up the dialog or the progress view reach this
                // handler. Failures inside the task are handled in the private overload.
                LogManager.LogException(ex);
                LogManager.LogRemote("Activating progress view failed");
                MessageDialogManager.ShowError(LanguageManager["GeneralMessage.DefaultErrorMessage"]);

                return false;
            }
        }

        /// <summary>
        /// Does the export work inside the progress view. Every exit path closes the progress view:
        /// the non-OK result branch, normal completion, and the catch. If decoding, writing or
        /// encrypting throws, the exception is only logged and no message is shown.
        /// </summary>
        private async void GenerateConfigFile(DataModel.RemotePD remotePD, string fileName)
        {
            IProgressViewActions _progressViewActions = ServiceLocator.Current.GetService<IProgressViewActions>();

            try
            {
                IControllersService controllersService = ServiceLocator.Current.GetService<IControllersService>();
                IConfigurationService configurationService = ServiceLocator.Current.GetService<IConfigurationService>();

                // The controller is looked up first because its CA field is overwritten at the end
                // with the encrypted CA.
                DataModel.Controller controller = controllersService.GetControllerBySystem(ProgramContext.Current.System.CurrentSystem.ID);
                LogManager.LogRemote("GetWallPDCertificatesAsync Started");
            
                // The certificate request is keyed by the configured AA code, the current system
                // number, and the PD's CLIQ group and UID.
                var result = await controllersService.GetWallPDCertificatesAsync(
                    (byte)configurationService.GetConfigurationAACode().Value,
                    ProgramContext.Current.System.CurrentSystem.SystemNumber,
                    (ushort)remotePD.CLIQGroup,
                    remotePD.CLIQUID);

                LogManager.LogRemote("GetWallPDCertificatesAsync Result: " + result.StatusCode.ToString());

                if (!result.IsOK())
                {
                    // Not-found gets its own message. Any other non-OK status is shown together
                    // with its status code.
                    if (result.IsNotFound())
                    {
                        MessageDialogManager.ShowInformation(LanguageManager["Actions.RemotePDActions.messages.no_certificate"]);
                    }
                    else
                    {
                        MessageDialogManager.ShowInformation(String.Format(LanguageManager["Actions.RemotePDActions.messages.get_certificate_error"], result.StatusCode.ToString()));
                    }

                    _progressViewActions.CloseViewProgress(ViewProgressTaskIDs.GenerateConfigFile);
                    return;
                }
            
                // Decode the Base64 strings to byte arrays
                var caBytes = Convert.FromBase64String(result.Data.CAContent);
                // ASCII decoding turns any byte above 127 into '?', so the text handed to the file
                // writer is only exact for plain ASCII PEM content.
                var caString = Encoding.ASCII.GetString(caBytes);

                var keyBytes = Convert.FromBase64String(result.Data.PrivateContent);
                var keyString = Encoding.ASCII.GetString(keyBytes);

                var certBytes = Convert.FromBase64String(result.Data.CertContent);
                var certString = Encoding.ASCII.GetString(certBytes);

                ICLIQAPIRemotePD cliqApi = ServiceLocator.Current.GetService<ICLIQAPIRemotePD>();
            
                ConfigurationRevalidationTimeUtils revalidationTimeUtils = new ConfigurationRevalidationTimeUtils();
                // The offline revalidation setting is converted to total minutes before it is
                // written into the config file.
                var offlineTime = revalidationTimeUtils.ValueToTotalRevalidationMinutes(configurationService.Configuration.Remote.OfflineRevalidationPeriod);

                LogManager.LogRemote("GenerateRemotePDConfigFile Started");

                // The success message appears only when the file call returns true. The encryption
                // and storage below run in either case.
                if (cliqApi.GenerateRemotePDConfigFile(remotePD, offlineTime, caString, keyString, certString, fileName))
                {
                    MessageDialogManager.ShowInformation(LanguageManager["Actions.RemotePDActions.messages.generation_success"]);
                }

                ICLIQAPI api = ServiceLocator.Current.GetService<ICLIQAPI>();

                // The encryption uses the raw decoded bytes, not the ASCII strings, and is scoped
                // to the current system ID. A null result aborts before anything is saved.
                var privateCryptedBytes = api.RemotePD.EncryptWallPDCertificate(ProgramContext.Current.System.CurrentSystem.ID, new Utils.Security.ProtectedBytes(keyBytes));
                if (privateCryptedBytes == null)
                {
                    throw new Exception("Error encrypting the private key");
                }

                var certCryptedBytes = api.RemotePD.EncryptWallPDCertificate(ProgramContext.Current.System.CurrentSystem.ID, new Utils.Security.ProtectedBytes(certBytes));
                if (certCryptedBytes == null)
                {
                    throw new Exception("Error encrypting the cert");
                }

                var caCryptedBytes = api.RemotePD.EncryptWallPDCertificate(ProgramContext.Current.System.CurrentSystem.ID, new Utils.Security.ProtectedBytes(caBytes));
                if (caCryptedBytes == null)
                {
                    throw new Exception("Error encrypting the CA");
                }

                IRemotePDsService remotePDsService = ServiceLocator.Current.GetService<IRemotePDsService>();

                // The certificate and private key are stored on the remote PD. The CA is stored on
                // the controller.
                remotePD.WallPDCertificate = certCryptedBytes.GetData();
                remotePD.WallPDCertificatePrivate = privateCryptedBytes.GetData();

                remotePDsService.UpdateRemotePD(remotePD);

                // The remote PD is saved before the controller, outside any transaction scope. If
                // the controller update fails, the PD keeps its new certificates.
                controller.CertificateCA = caCryptedBytes.GetData();
                controllersService.UpdateController(controller);
                LogManager.LogRemote("GenerateRemotePDConfigFile Finished");

                _progressViewActions.CloseViewProgress(ViewProgressTaskIDs.GenerateConfigFile);
            }
            catch(Exception ex)
            {
                LogManager.LogException(ex);
                _progressViewActions.CloseViewProgress(ViewProgressTaskIDs.GenerateConfigFile);
            }
        }

        /// <summary>
        /// Builds the default file name from underscore-joined parts. For example, AA code 5,
        /// system number 12, a WallPD, group 3 and UID 100 give "5_12_38_3_100_RPD_config.pem.txt".
        /// </summary>
        private string GetProductionProfile(ElvoTor.DataModel.RemotePD remotePD)
        {
            StringBuilder sb = new StringBuilder();

            sb.Append((int)ServiceLocator.Current.GetService<IConfigurationActions>().GetConfiguration().AACode.Value);
            sb.Append("_");
            sb.Append(ProgramContext.Current.System.CurrentSystem.SystemNumber);
            sb.Append("_");
            sb.Append(GetRemotePDType(remotePD.Type));
            sb.Append("_");
            sb.Append(remotePD.CLIQGroup);
            sb.Append("_");
            sb.Append(remotePD.CLIQUID);
            sb.Append("_RPD_config.pem.txt");

            return sb.ToString();
        }

        /// <summary>
        /// Maps the PD type to the numeric code used in the file name. WallPD gives "38", MobilePD
        /// gives "39", and any other type gives "0".
        /// </summary>
        private string GetRemotePDType(RemotePDType type)
        {

            switch(type)
            {
                case RemotePDType.WallPD:
                {
                    return 38.ToString();
                }
                case RemotePDType.MobilePD:
                {
                    return 39.ToString();
                }
                default:
                {
                    return 0.ToString();
                }
            }
        }
  
        /// <summary>
        /// Toggles a PD between Active and Inactive. Deactivation needs a Yes confirmation.
        /// Activation is checked against the license limit. After either change, the available
        /// WallPD count is refreshed.
        /// </summary>
        public void SwitchActive(ElvoTor.DataModel.RemotePD remotePD)
        {
            IRemotePDsService remPDService = ServiceLocator.Current.GetService<IRemotePDsService>();

            // Any status other than Active takes the activation branch.
            if(remotePD.Status == RemotePDStatus.Active)
            {
                LogManager.LogRemote("SwitchActive:To Pasive remPD " + remotePD.ID.ToString());

                if(MessageDialogManager.ShowInformation_No_Yes(LanguageManager["Actions.RemotePDActions.dialogs.deactivate"]) != Managers.MessageDialogs.Types.MessageDialogButtonType.Yes)
                {
                    return;
                }

                // The status is saved inside a database transaction that commits only when
                // Complete runs. If the update throws, the change rolls back, but the in-memory
                // status has already been changed.
                using (TransactionScope scope = DatabaseManager.GenerateTransactionScope())
                {
                    remotePD.Status = RemotePDStatus.Inactive;

                    remPDService.UpdateRemotePD(remotePD);

                    scope.Complete();
                }

                LogManager.LogRemote("SwitchActive:deactivate OK");
                MessageDialogManager.ShowInformation(LanguageManager["Actions.RemotePDActions.messages.deactivate_success"]);

            }
            else
            {
                // Activation is refused when the number of active PDs in this PD's system equals
                // the licensed WallPD maximum. For example, with a maximum of 10 and 10 active,
                // the user only sees the limit message.
                if(remPDService.GetActiveRemotePDsBySystem((int)remotePD.IDSystem).Count == LicenseManager.GetMaxAvailableWPD()) 
                {
                    MessageDialogManager.ShowInformation(LanguageManager["Actions.RemotePDActions.messages.license_limit"]);
                    return;
                }

                LogManager.LogRemote("SwitchActive:To Active remPD " + remotePD.ID.ToString());

                using (TransactionScope scope = DatabaseManager.GenerateTransactionScope())
                {
                    remotePD.Status = RemotePDStatus.Active;

                    remPDService.UpdateRemotePD(remotePD);

                    scope.Complete();
                }
                MessageDialogManager.ShowInformation(LanguageManager["Actions.RemotePDActions.messages.activate_success"]);

                LogManager.LogRemote("SwitchActive:to Active OK");
            }

            // The refresh is started but not awaited, so this method returns before it finishes.
            // Cancelling the confirmation or hitting the license limit returns before this point.
            _ = ServiceLocator.Current.GetService<IControllerActions>().SetAvailableWallPDsAsync();
        }

        /// <summary>
        /// Lets the user pick a path, starting from "USB.json" in My Documents, then asks the CLIQ
        /// remote-PD API to write the trace file there.
        /// </summary>
        public void GenerateUSBTraceFile(ElvoTor.DataModel.RemotePD remotePD)
        {
            LogManager.LogRemote("Generating USB trace file");

            string myDocuments = ServiceLocator.Current.GetService<ILocationManager>().GetMyDocumentsLocation();
            string fileName = ServiceLocator.Current.GetService<IFileDialogManager>().ShowSaveUsbTraceFileDialog(Path.Combine(myDocuments, "USB.json"));

            if (string.IsNullOrEmpty(fileName))
            {
                return;
            }

            // Success is only reported when the API returns true. A false result ends the method
            // without any message.
            if(ServiceLocator.Current.GetService<ICLIQAPIRemotePD>().GenerateRemotePDUSBTraceFile(remotePD, fileName))
            {
                MessageDialogManager.ShowInformation(LanguageManager["Actions.RemotePDActions.messages.usb_generate_success"]);
                LogManager.LogRemote("Generating file USB OK");
            }
        }

    }
}
