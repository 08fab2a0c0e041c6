/*
 * Renews the controller's certificates from a renewal summary that flags which kinds were renewed:
 * message PDs, the CLM certificate and the controller certificate. RenewCLIQCertificatesAsync
 * first pauses the connection-status timer and the notifications manager. It then handles each
 * flagged kind in a fixed order, fetching the renewal data, applying it locally and confirming it
 * back through the controllers service. It finishes by showing a completion message, resuming the
 * paused services and closing the renewal progress view. ResetControllerToFactorySettingsAsync
 * only logs and forwards a factory-reset request to the same service.
 */
using ElvoTor.CLIQApi.Interfaces;
using ElvoTor.Context;
using ElvoTor.DataModel;
using ElvoTor.Managers.Locations.Interfaces;
using ElvoTor.Managers.Logs.Interfaces;
using ElvoTor.Managers.Notifications.Interfaces;
using ElvoTor.Messages.Remote;
using ElvoTor.RemoteController.DataModel;
using ElvoTor.RestUtils;
using ElvoTor.Services.Interfaces;
using ElvoTor.UIModel.ViewProgressTasks;
using ElvoTor.Utils.DependencyInjection;
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;

namespace ElvoTor.Actions
{
    /*==================================================================================*/

    public partial class ControllerActions : Actions.Base.ActionsBase, Actions.Interfaces.IControllerActions
    {
        

        #region /* SERVICES */



        #endregion



        #region /* METHODs */

        /// <summary>
        /// Returns true when all flagged steps run without an exception and false when one is
        /// thrown. A response that is not OK does not throw; it only skips the rest of that step,
        /// so true does not mean that every step was confirmed.
        /// </summary>
        public async Task<bool> RenewCLIQCertificatesAsync(RestResult<ControllerStatus> controllerCertificatesRenewalSummaryResponse, Controller controller)
        {
            // Services are resolved outside the try block so the catch handler can still use
            // progressActions to close the progress view.
            var controllersService = ServiceLocator.Current.GetService<IControllersService>();
            var progressActions = ServiceLocator.Current.GetService<Actions.Interfaces.IProgressViewActions>();
            var remotePDsService = ServiceLocator.Current.GetService<IRemotePDsService>();
            var cliqAPI = ServiceLocator.Current.GetService<ICLIQAPI>();

            try
            {
                // If the response carries no Data, reading the flags below throws
                // NullReferenceException, which the outer catch turns into a false result.
                var controllerCertificatesRenewalSummary = controllerCertificatesRenewalSummaryResponse.Data;


                //=============================================================================================================


                // PAUSE SYSTEM SERVICES
                this.MessageManager.Send<PauseConnectionStatusTimerRequestMessage>(new PauseConnectionStatusTimerRequestMessage());
                // Stopped here and started again in the resume section, so notification handling
                // does not run while certificates are being replaced.
                ServiceLocator.Current.GetService<INotificationsManager>().Stop();

                //=============================================================================================================


                //=============================================================================================
                //** 1. RENEW WALLPD CERIFICATE **
                //=============================================================================================
                if (controllerCertificatesRenewalSummary.WallPDCertificatesRenewed == true)
                {
                    
                    this.LogManager.LogRemote(LanguageResources.Message_Controller_Renewing_Message_PD_certificates_01);

                    // Fetches the new certificate material for every message PD the controller
                    // renewed, one entry per device.
                    var wallpdRenewalResponse = await controllersService.GetWallPDCertifcatesRenewalSummaryAsync();
                    this.LogManager.LogRemote($"{LanguageResources.Message_Controller_Renewing_Message_PD_certificates_02}{wallpdRenewalResponse.StatusCode.ToString()}");

                    // If this request fails, no PD is updated and no confirmation is sent, but the
                    // CLM and controller steps still run.
                    if (wallpdRenewalResponse.IsOK() == true)
                    {
                        var wallpdRenewalConfirmationCollection = new List<WallPDCertificateRenewalConfirmation>();

                        // Entries whose group and UID match no remote PD in the current system are
                        // skipped, so the confirmation list can be shorter than this count.
                        var togglesCount = wallpdRenewalResponse.Data.Count;
                        this.LogManager.LogRemote($"{LanguageResources.Message_Controller_Renewing_Message_Toggles_found}{togglesCount.ToString()}");
                        for (int i = 0; i < togglesCount; i++)
                        {
                            // Devices are matched by system ID together with the CLIQ group and
                            // UID sent by the controller.
                            var remotePD = remotePDsService.GetRemotePDByGRUID(ProgramContext.Current.System.CurrentSystem.ID, wallpdRenewalResponse.Data[i].Group, wallpdRenewalResponse.Data[i].UID);
                            if (remotePD != null)
                            {
                                // Both the private key and the certificate arrive as base64; each
                                // is decoded to bytes and then read as ASCII text before being
                                // passed to the CLIQ API.
                                var privateContentByteArray = Convert.FromBase64String(wallpdRenewalResponse.Data[i].PrivateContent);
                                var privateContentString = System.Text.Encoding.ASCII.GetString(privateContentByteArray);

                                var certContentByteArray = Convert.FromBase64String(wallpdRenewalResponse.Data[i].CertContent);
                                var certContentString = System.Text.Encoding.ASCII.GetString(certContentByteArray);


                                // Builds the renewal parameters for this PD from its local record
                                // and the decoded key and certificate text.
                                var renewWallPDCertificateParameters = cliqAPI.RemotePD.GenerateRemotePDRenewalCertificateParameters(remotePD, privateContentString, certContentString);
                            
                                // Each confirmation identifies the device by system number,
                                // function code derived from the PD type, group and UID, and
                                // carries the renewal parameters to send back.
                                var confirmation = new WallPDCertificateRenewalConfirmation()
                                {
                                    AACode          = (byte)ServiceLocator.Current.GetService<IConfigurationService>().GetConfigurationAACode().Value,
                                    MKS             = ProgramContext.Current.System.CurrentSystem.SystemNumber,
                                    FCode           = (byte)this.GetFCodeForRemotePDType(remotePD.Type),
                                    Group           = remotePD.CLIQGroup,
                                    UID             = remotePD.CLIQUID,

                                    RenewalParameters = renewWallPDCertificateParameters
                                };

                                wallpdRenewalConfirmationCollection.Add(confirmation);
                            }
                        }

                        // The confirmation call is made only when at least one returned entry
                        // matched a local PD; with zero matches nothing is sent.
                        if (wallpdRenewalConfirmationCollection.Count > 0)
                        {
                            this.LogManager.LogRemote(LanguageResources.Message_Controller_Renewing_Message_PD_certificates_03);
                            // The confirmation status code is only logged; its result does not
                            // change the return value.
                            var wallpdConfirmationResponse = await controllersService.ConfirmWallPDCertifcatesRenewalAsync(wallpdRenewalConfirmationCollection);
                            this.LogManager.LogRemote($"{LanguageResources.Message_Controller_Renewing_Message_PD_certificates_04}{wallpdConfirmationResponse.StatusCode.ToString()}");
                        }
                    }
                }

                

                //=============================================================================================
                //** 2. RENEW CLM CERTIFICATE **
                //=============================================================================================
                if (controllerCertificatesRenewalSummary.CLMCertificateRenewed == true)
                {
                    this.LogManager.LogRemote(LanguageResources.Message_Controller_Renewing_Message_CLM_certificate_01);

                    // The renewal information holds the new CLM certificate's file name and base64
                    // content, which are used only after the controller confirms the renewal.
                    var clmRenewalInforamtionResponse = await controllersService.GetCLMCertifcateRenewalInformationAsync();
                    this.LogManager.LogRemote($"{LanguageResources.Message_Controller_Renewing_Message_CLM_certificate_02}{clmRenewalInforamtionResponse.StatusCode.ToString()}");

                    if (clmRenewalInforamtionResponse.IsOK() == true)
                    {
                        this.LogManager.LogRemote(LanguageResources.Message_Controller_Renewing_Message_CLM_certificate_03);
                        // The controller must report both an OK status and a true payload before
                        // the local certificate files are replaced.
                        var ccmConfirmationResponse = await controllersService.ConfirmCLMCertifcateRenewalAsync();
                        this.LogManager.LogRemote($"{LanguageResources.Message_Controller_Renewing_Message_CLM_certificate_04}{ccmConfirmationResponse.StatusCode.ToString()}");
                        if (ccmConfirmationResponse.IsOK() == true)
                        {
                            if (ccmConfirmationResponse.Data == true)
                            {
                                //----------------------------------------------------------------------------------------------
                                // 1.3 Update file
                                this.LogManager.LogRemote(LanguageResources.Message_Controller_Renewing_Message_CLM_certificate_05);

                                var localLocationsManager = ServiceLocator.Current.GetService<ILocationManager>();

                                try
                                {
                                    // Everything in this folder is removed before writing, so
                                    // afterwards it holds only the new certificate.
                                    var localLocation = localLocationsManager.GetRemoteCertificatesLocation();

                                    // 1.2 Delete old certificate file
                                    var directory = new DirectoryInfo(localLocation);
                                    // Clearing the folder first also keeps the FileMode.CreateNew
                                    // open below from failing because a file with the same name
                                    // already exists.
                                    foreach (var file in directory.GetFiles()) file.Delete();
                                    foreach (var subDirectory in directory.GetDirectories()) System.IO.Directory.Delete(subDirectory.FullName, true);

                                    // Only the bare name is kept, and its extension is replaced
                                    // with .pfx, so a name such as "a/b/clm.cer" becomes "clm.pfx"
                                    // inside the certificates folder.
                                    var fileName = System.IO.Path.GetFileNameWithoutExtension(clmRenewalInforamtionResponse.Data.NewCLMCertificateFilename) + ".pfx";
                                    var filePath = System.IO.Path.Combine(localLocation, fileName);

                                    using (FileStream stream = new FileStream(filePath, FileMode.CreateNew, FileAccess.ReadWrite))
                                    {
                                        // The stored file is the raw bytes decoded from the base64
                                        // content, with no text conversion.
                                        var contentByteArray = Convert.FromBase64String(clmRenewalInforamtionResponse.Data.NewCLMCertificateContent);
                                        stream.Write(contentByteArray, 0, contentByteArray.Length);
                                    }
                                }
                                catch (Exception exc)
                                {
                                    // A file error here returns false at once, before the
                                    // completion message, the service resume and the closing of
                                    // the progress view further down.
                                    this.LogManager.LogRemote(LanguageResources.Message_Controller_Renewing_Message_CLM_certificate_07);
                                    this.LogManager.LogException(exc);

                                    return false;
                                }
                            }
                        }
                    }
                }

                //=============================================================================================
                //** 3. RENEW CONTROLLER CERIFICATE **
                //=============================================================================================
                if (controllerCertificatesRenewalSummary.ControllerCertificateRenewed == true)
                {
                    this.LogManager.LogRemote(LanguageResources.Message_Controller_Renewing_Message_Controller_certificate_01);

                    // The response supplies the new controller certificate's expiration date and
                    // thumbprint, which are applied only after confirmation.
                    var serverRenewalResponse = await controllersService.GetControllerCertifcateRenewalInformationAsync();
                    this.LogManager.LogRemote($"{LanguageResources.Message_Controller_Renewing_Message_Controller_certificate_ServerRenewalResponse02}{serverRenewalResponse.StatusCode.ToString()}");

                    if (serverRenewalResponse.IsOK() == true)
                    {
                        this.LogManager.LogRemote(LanguageResources.Message_Controller_Renewing_Message_CLM_certificate_03);
                        // As with CLM, both an OK status and a true payload are required before
                        // the controller record changes.
                        var ccmConfirmationResponse = await controllersService.ConfirmControllerCertifcateRenewalAsync();
                        this.LogManager.LogRemote($"{LanguageResources.Message_Controller_Renewing_Message_Controller_certificate_ServerConfirmationResponse04}{ccmConfirmationResponse.StatusCode.ToString()}");
                        if (ccmConfirmationResponse.IsOK() == true)
                        {
                            if (ccmConfirmationResponse.Data == true)
                            {
                                this.LogManager.LogRemote(LanguageResources.Message_Controller_Renewing_Message_Controller_certificate_05);

                                // The stored controller record is updated with the new expiration
                                // and thumbprint and saved before the restart is requested.
                                controller.ServerCertificateExpirationDate = serverRenewalResponse.Data.NewControllerCertificateExpiration;
                                controller.ServerCertificateThumbprint     = serverRenewalResponse.Data.NewControllerCertificateThumbprint;

                                controllersService.UpdateController(controller);

                                //----------------------------------------------------------------------------------------------
                                // 4.3 Trigger Controller restart and keep in sync
                                await controllersService.RestartControllerAfterRenewalAsync();

                                // The current remote context takes the new thumbprint, so later
                                // code in this process uses it instead of the old one.
                                ProgramContext.Current.Remote.ControllerCertificateThumbprint = serverRenewalResponse.Data.NewControllerCertificateThumbprint;
                            }
                        }
                    }
                }


                //=============================================================================================
                //** EPILOGUE **
                //=============================================================================================
                this.MessageDialogManager.ShowInformation(this.LanguageManager[LanguageResources.Message_Renewal_Completed]);

                //=============================================================================================
                //** RESUME SYSTEM SERVICES **
                this.MessageManager.Send<ResumeConnectionStatusTimerRequestMessage>(new ResumeConnectionStatusTimerRequestMessage());
                // Restarts the notifications stopped at the start; this runs only on the path that
                // reaches the end of the try block.
                ServiceLocator.Current.GetService<INotificationsManager>().Start();

                //=============================================================================================
                //** CLOSE PROGRESS VIEW **
                progressActions.CloseViewProgress(ViewProgressTaskIDs.RenewCertificates);

                // Reached even when some flagged steps were skipped because of non-OK responses.
                return true;
            }
            catch (Exception)
            {
                // Catches an exception from any step, logs and shows the same error message, and
                // closes the progress view; the paused timer and notifications are not resumed on
                // this path.
                this.LogManager.LogRemote(LanguageResources.Message_Renewal_Error);
                this.MessageDialogManager.ShowInformation(this.LanguageManager[LanguageResources.Message_Renewal_Error]);
                
                progressActions.CloseViewProgress(ViewProgressTaskIDs.RenewCertificates);

                return false;
            }
        }

        /// <summary>
        /// Declared async void, so callers cannot await the reset or observe its result; exceptions
        /// from the awaited call are not returned to the caller.
        /// </summary>
        public async void ResetControllerToFactorySettingsAsync()
        {
            this.LogManager.LogRemote(LanguageResources.Message_Controller_Renewing_Message_Reset_Controller_01);
            
            // The reset itself is done entirely by the controllers service; this method adds only
            // the log entry before it.
            await ServiceLocator.Current.GetService<Services.Interfaces.IControllersService>().ResetControllerToFactorySettings();
        }

        #endregion
    }
}
