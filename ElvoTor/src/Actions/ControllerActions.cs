using ElvoTor.Actions.Interfaces;
using ElvoTor.Context;
using ElvoTor.DataModel;
using ElvoTor.Managers.Locations.Interfaces;
using ElvoTor.Managers.MessageDialogs.Types;
using ElvoTor.Managers.Notifications.Interfaces;
using ElvoTor.Messages.Jobs;
using ElvoTor.Messages.Remote;
using ElvoTor.RemoteController;
using ElvoTor.RemoteController.DataModel;
using ElvoTor.RestUtils;
using ElvoTor.Services.Interfaces;
using ElvoTor.UIModel.ViewProgressTasks;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.Views.Controller;
using ElvoTor.Views.Remote;
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography.X509Certificates;
using System.Threading;
using System.Threading.Tasks;

namespace ElvoTor.Actions
{
    /// <summary>
    /// Class to manage controller actions
    /// </summary>
    public partial class ControllerActions : Base.ActionsBase, IControllerActions
    {
        #region Variables
        private readonly SemaphoreSlim semaphore = new SemaphoreSlim(200);
        private static System.Threading.CountdownEvent _countdown;
        private IConfigurationService _configurationService = null;
        private IConfigurationService _ConfigurationService
        {
            get
            {
                if (_configurationService == null)
                {
                    _configurationService = ServiceLocator.Current.GetService<IConfigurationService>();
                }
                return _configurationService;
            }
        }

        private IProgressViewActions _progressViewActions = null;
        private IProgressViewActions _ProgressViewActions
        {
            get
            {
                if (_progressViewActions == null)
                {
                    _progressViewActions = ServiceLocator.Current.GetService<IProgressViewActions>();
                }
                return _progressViewActions;
            }
        }
        #endregion

        #region Constructor
        /// <summary>
        /// Constructor
        /// </summary>
        public ControllerActions()
        {
        }
        #endregion


        #region Public methods

        /// <summary>
        /// Show status form
        /// </summary>
        public void ShowCard()
        {
            ViewControllerCard page = ViewManager.ShowViewDialog<ViewControllerCard>(LanguageResources.ControllerActions_ControllerStatus);
        }
        /// <summary>
        /// Show context menu cards
        /// </summary>
        public void ShowContextMenu()
        {
            ViewContextMenuController page = ViewManager.ShowViewDialog<ViewContextMenuController>(LanguageResources.ControllerActions_ControllerStatusMenuTitle);
        }

        /// <summary>
        /// Sends command to controller to get info
        /// </summary>
        /// <returns></returns>
        public async Task<ControllerStatus> GetControllerStatusAsync()
        {
            return await GetControllerFirmwareVersion();
        }
        public async Task<bool> SetAvailableWallPDsAsync()
        {
            bool result = false;

            await semaphore.WaitAsync();
            try
            {
                LogManager.LogRemote(LanguageManager[LanguageResources.RemoteController_SendingAvailableWallPDsToController]);
                IProgressViewActions progressActions = ServiceLocator.Current.GetService<IProgressViewActions>();
                progressActions.ShowProgressView(ViewProgressTaskIDs.SendAvailableWallPDsToController, LanguageManager[LanguageResources.RemoteController_SendingAvailableWallPDsToController], false, null, null, true);


                Controller controller = ServiceLocator.Current.GetService<IControllersService>().GetControllerBySystem(ProgramContext.Current.System.CurrentSystem.ID);

                List<AvailableWallPD> wallPDs = new List<AvailableWallPD>();
                foreach (RemotePD remotePD in ServiceLocator.Current.GetService<IRemotePDsService>().GetActiveRemotePDsBySystem(ProgramContext.Current.System.CurrentSystem.ID))
                {
                    wallPDs.Add(new AvailableWallPD(_ConfigurationService.GetConfigurationAACode().Value, ProgramContext.Current.System.CurrentSystem.SystemNumber, (byte)GetFCodeForRemotePDType(remotePD.Type), remotePD.CLIQGroup, remotePD.CLIQUID));
                }
                RestResult<bool> restResult = await ServiceLocator.Current.GetService<IControllersService>().SetAvailableWallPDsAsync(wallPDs);
                if (restResult.IsOK())
                {
                    result = true;
                }
                else
                {
                    result = false;
                    LogManager.LogRemote($"{LanguageManager[LanguageResources.Error_Message]}: {restResult.StatusCode}.");
                }
                progressActions.CloseViewProgress(ViewProgressTaskIDs.SendAvailableWallPDsToController);
            }
            catch (OperationCanceledException)
            {

            }
            finally
            {
                semaphore.Release();
            }
            return result;
        }

        /// <summary>
        /// Confirms that the lost keys have been uploaded to the controller
        /// </summary>
        /// <param name="lostElectronicKeys">Lost keys list</param>
        /// <returns></returns>
        public async Task<bool> SendLostKeysAsync(List<ElectronicKey> lostElectronicKeys)
        {
            bool result = false;

            await semaphore.WaitAsync();
            try
            {
                LogManager.LogRemote(LanguageManager[LanguageResources.RemoteController_SendingLostKeysToController]);
                IProgressViewActions progressActions = ServiceLocator.Current.GetService<IProgressViewActions>();
                progressActions.ShowProgressView(ViewProgressTaskIDs.SendLostKeysToController, LanguageManager[LanguageResources.RemoteController_SendingLostKeysToController], false, null, null, true);

                List<KRLKey> keys = new List<KRLKey>();
                foreach (ElectronicKey electronicKey in lostElectronicKeys)
                {
                    keys.Add(new KRLKey { FCode = (byte)electronicKey.CLIQFCode, GR = electronicKey.CLIQGroup, UID = electronicKey.CLIQUID });
                }
                Controller controller = ServiceLocator.Current.GetService<IControllersService>().GetControllerBySystem(ProgramContext.Current.System.CurrentSystem.ID);
                RestResult<bool> restResult = await ServiceLocator.Current.GetService<IControllersService>().SendLostKeysAsync(new byte[0], new byte[0], keys);
                if (restResult.IsOK())
                {
                    result = true;
                }
                else
                {
                    result = false;
                    LogManager.LogRemote($"{LanguageManager[LanguageResources.Error_Message]}: {restResult.StatusCode}.");
                }
                progressActions.CloseViewProgress(ViewProgressTaskIDs.SendLostKeysToController);
            }
            catch (OperationCanceledException)
            {

            }
            finally
            {
                semaphore.Release();
            }

            return result;
        }


        /// <summary>
        /// Edits jobs sent to controller to avoid being received again
        /// </summary>
        /// <param name="summarizedJobs">Summaried jobs list</param>
        public async void EditRemoteJobs(System.Collections.ObjectModel.ObservableCollection<Job> summarizedJobs)
        {
            await semaphore.WaitAsync();
            try
            {
                LogManager.LogRemote(LanguageManager[LanguageResources.RemoteController_EditingRemoteJobs]);

                IProgressViewActions progressActions = ServiceLocator.Current.GetService<IProgressViewActions>();
                progressActions.ShowProgressView(ViewProgressTaskIDs.EditingRemoteJobs, LanguageManager[LanguageResources.RemoteController_EditingRemoteJobs], false, null, null, true);

                await SendJobsToControllerAsync(summarizedJobs, false);

                progressActions.CloseViewProgress(ViewProgressTaskIDs.EditingRemoteJobs);
            }
            catch (OperationCanceledException)
            {

            }
            finally
            {
                semaphore.Release();
                MessageManager.Send(new RefreshJobListRequestMessage());

            }
        }


        /// <summary>
        /// Receives jobs from the controller
        /// </summary>
        /// <returns></returns>
        public async Task<System.Collections.ObjectModel.ObservableCollection<ControllerJob>> ReceiveJobsFromController(bool createNotification = false)
        {
            System.Collections.ObjectModel.ObservableCollection<ControllerJob> controllerJobs = new System.Collections.ObjectModel.ObservableCollection<ControllerJob>();
            await semaphore.WaitAsync();
            try
            {
                LogManager.LogRemote(LanguageManager[LanguageResources.RemoteController_ReceivingJobsFromController]);
                IProgressViewActions progressActions = ServiceLocator.Current.GetService<IProgressViewActions>();
                progressActions.ShowProgressView(ViewProgressTaskIDs.ReceiveJobsFromController, LanguageManager[LanguageResources.RemoteController_ReceivingJobsFromController], false, null, null, true);

                // The executed jobs are processed (finished jobs deleted, audit trails stored,
                // notifications created when asked for) and cleared on the controller.
                System.Collections.ObjectModel.ObservableCollection<ControllerJob> executedJobs = await GetResultOperationsAsync(createNotification);
                if (executedJobs != null)
                {
                    controllerJobs = executedJobs;
                }
                else
                {
                    LogManager.LogRemote(LanguageManager[LanguageResources.Error_Message]);
                }
                progressActions.CloseViewProgress(ViewProgressTaskIDs.ReceiveJobsFromController);

            }
            catch (Exception)
            {
                controllerJobs = new System.Collections.ObjectModel.ObservableCollection<ControllerJob>();
            }
            finally
            {
                semaphore.Release();

                MessageManager.Send(new RefreshJobListRequestMessage());

            }
            return controllerJobs;
        }

        /// <summary>
        /// Locks the controller
        /// </summary>
        /// <returns>Success</returns>
        public async Task<bool> LockController()
        {
            return await CheckControllerLockAsync();
        }


        /// <summary>
        /// Scan local network to get controller IP
        /// </summary>
        /// <returns>true if the controller has been found, false otherwise</returns>
        public async Task<bool> ScanNetworkForController()
        {
            bool result = false;
            try
            {
                LogManager.LogRemote(LanguageManager[LanguageResources.RemoteController_ScanningForController]);

                MessageManager.Send<ElvoTor.Messages.Remote.PauseConnectionStatusTimerRequestMessage>(new ElvoTor.Messages.Remote.PauseConnectionStatusTimerRequestMessage());
                ServiceLocator.Current.GetService<Managers.Notifications.Interfaces.INotificationsManager>().Stop();

                IProgressViewActions progressActions = ServiceLocator.Current.GetService<IProgressViewActions>();
                progressActions.ShowProgressView(ViewProgressTaskIDs.ScanNetwork, LanguageManager[LanguageResources.RemoteController_ScanningForController], false, null, null, true);

                // The search stores the address of the controller it finds as a
                // ControllerConnectionInformationParameter and in the controller record.
                result = await SearchControllerInAllNetworkAsync();

                progressActions.CloseViewProgress(ViewProgressTaskIDs.ScanNetwork);

                MessageManager.Send<ElvoTor.Messages.Remote.ResumeConnectionStatusTimerRequestMessage>(new ElvoTor.Messages.Remote.ResumeConnectionStatusTimerRequestMessage());

                ServiceLocator.Current.GetService<Managers.Notifications.Interfaces.INotificationsManager>().Start();
            }
            catch (Exception ex)
            {
                result = false;
            }
            return result;
        }

        /// <summary>
        /// Synchronizes controller
        /// </summary>
        /// <returns></returns>
        public async Task<bool> SyncController()
        {
            bool result = false;
            await semaphore.WaitAsync();
            try
            {
                LogManager.LogRemote(LanguageManager[LanguageResources.RemoteController_Synchronizing]);

                MessageManager.Send<ElvoTor.Messages.Remote.PauseConnectionStatusTimerRequestMessage>(new ElvoTor.Messages.Remote.PauseConnectionStatusTimerRequestMessage());
                ServiceLocator.Current.GetService<Managers.Notifications.Interfaces.INotificationsManager>().Stop();

                IProgressViewActions progressActions = ServiceLocator.Current.GetService<IProgressViewActions>();
                progressActions.ShowProgressView(ViewProgressTaskIDs.SyncController, LanguageManager[LanguageResources.RemoteController_Synchronizing], false, null, null, true);

                RestResult<ControllerStatus> restResult = await ServiceLocator.Current.GetService<IControllersService>().GetControllerStatusAsync();
                if (restResult.IsOK())
                {
                    ControllerActions controllerActions = new ControllerActions();
                    await controllerActions.GetControllerStatusAsync();

                    result = true;
                }
                else
                {
                    result = false;
                    LogManager.LogRemote($"{LanguageManager[LanguageResources.Error_Message]}: {restResult.StatusCode}.");
                }
                progressActions.CloseViewProgress(ViewProgressTaskIDs.SyncController);

                MessageManager.Send<ElvoTor.Messages.Remote.ResumeConnectionStatusTimerRequestMessage>(new ElvoTor.Messages.Remote.ResumeConnectionStatusTimerRequestMessage());

                ServiceLocator.Current.GetService<Managers.Notifications.Interfaces.INotificationsManager>().Start();
            }
            catch (OperationCanceledException)
            {

            }
            finally
            {
                semaphore.Release();
            }

            return result;
        }
        /// <summary>
        /// Gets last remote update from controller
        /// </summary>
        /// <returns></returns>
        public async Task GetLastRemoteUpdate()
        {
            await semaphore.WaitAsync();
            try
            {
                LogManager.LogRemote(LanguageManager[LanguageResources.RemoteController_GettingLastControllerUpdate]);

                Controller controller = ServiceLocator.Current.GetService<IControllersService>().GetControllerBySystem(ProgramContext.Current.System.CurrentSystem.ID);
                RestResult<ControllerStatus> restResult = await ServiceLocator.Current.GetService<IControllersService>().GetControllerStatusAsync();
                if (restResult.IsOK())
                {
                    controller.LastControllerCheck = DateTime.Now;
                    ServiceLocator.Current.GetService<IControllersService>().UpdateController(controller);
                }
                else
                {
                    LogManager.LogRemote($"{LanguageManager[LanguageResources.Error_Message]}: {restResult.StatusCode}.");
                }
            }
            finally
            {
                semaphore.Release();
            }
        }

        /// <summary>
        /// Updates controller software if needed
        /// </summary>
        /// <param name="manualUpdate"></param>
        /// <returns></returns>
        public async Task<ControllerSoftwareUpdateResult> UpdateControllerSoftwareIfNeeded(bool manualUpdate = false)
        {
            return await UpgradeControllerSoftwareIfNeeded(manualUpdate);
        }


        /// <summary>
        /// Updates controller apt pack software if needed
        /// </summary>
        /// <returns></returns>
        public async Task<ControllerSoftwareUpdateResult> UpdateControllerAptPackIfNeeded()
        {
            return await UpgradeControllerAptPackIfNeeded();
        }
        /// <summary>
        /// Sets EK for revalidation
        /// </summary>
        /// <param name="resetKeys">Reset all ek to revalidate</param>
        /// <returns></returns>
        public async Task<bool> SetElectronicKeysForRevalidationAsync(bool resetKeys = false)
        {
            bool result = false;

            await semaphore.WaitAsync();
            try
            {
                LogManager.LogRemote(LanguageManager[LanguageResources.RemoteController_RevalidatingKeys]);
                IProgressViewActions progressActions = ServiceLocator.Current.GetService<IProgressViewActions>();
                progressActions.ShowProgressView(ViewProgressTaskIDs.RevalidatingKeysInController, LanguageManager[LanguageResources.RemoteController_RevalidatingKeys], false, null, null, true);

                Controller controller = ServiceLocator.Current.GetService<IControllersService>().GetControllerBySystem(ProgramContext.Current.System.CurrentSystem.ID);
                IControllersService controllersService = ServiceLocator.Current.GetService<IControllersService>();
                RestResult<bool> restResult = new RestResult<bool>(default, default);
                if (resetKeys)
                {
                    restResult = await controllersService.DeleteRevalidationJobs();
                }
                if (!resetKeys || restResult.IsOK())
                {
                    List<RevalidableElectronicKey> revalidableKeys = new List<RevalidableElectronicKey>();
                    foreach (ElectronicKey electronicKey in ServiceLocator.Current.GetService<IElectronicKeysService>().GetRevalidableElectronicKeysBySystem(ProgramContext.Current.System.CurrentSystem.ID))
                    {
                        revalidableKeys.Add(new RevalidableElectronicKey(_ConfigurationService.GetConfigurationAACode().Value, ProgramContext.Current.System.CurrentSystem.SystemNumber, electronicKey.CLIQFCode, electronicKey.CLIQGroup, electronicKey.CLIQUID, electronicKey.EndRevalidation, Guid.NewGuid().ToString(), ""));
                    }
                    restResult = await controllersService.SetElectronicKeysForRevalidationAsync(revalidableKeys);
                }
                if (restResult.IsOK())
                {
                    result = restResult.Data;
                }
                else
                {
                    result = false;
                    LogManager.LogRemote($"{LanguageManager[LanguageResources.Error_Message]}: {restResult.StatusCode}.");
                }
                progressActions.CloseViewProgress(ViewProgressTaskIDs.RevalidatingKeysInController);
            }
            catch (OperationCanceledException)
            {

            }
            finally
            {
                semaphore.Release();
            }

            return result;
        }
        /// <summary>
        /// Sets EK for revalidation
        /// </summary>
        /// <param name="idElectronicKey">Electronic key id</param>
        /// <param name="sendJob">Whether the key revalidation is due soon</param>
        /// <param name="showMessage">Show message</param>
        /// <returns></returns>
        public async Task<bool> SetElectronicKeyRevalidationInfoAsync(int idElectronicKey, bool sendJob, bool showMessage = true)
        {
            bool result = false;

            await semaphore.WaitAsync();
            try
            {
                LogManager.LogRemote(LanguageManager[LanguageResources.RemoteController_RevalidatingKeys]);
                IProgressViewActions progressActions = ServiceLocator.Current.GetService<IProgressViewActions>();
                progressActions.ShowProgressView(ViewProgressTaskIDs.RevalidatingKeysInController, LanguageManager[LanguageResources.RemoteController_RevalidatingKeys], false, null, null, true);

                Controller controller = ServiceLocator.Current.GetService<IControllersService>().GetControllerBySystem(ProgramContext.Current.System.CurrentSystem.ID);
                ElectronicKey electronicKey = ServiceLocator.Current.GetService<IElectronicKeysService>().GetElectronicKeyByID(ProgramContext.Current.System.CurrentSystem.ID, idElectronicKey);

                RestResult<bool> restResult = await ServiceLocator.Current.GetService<IControllersService>().SetElectronicKeyRevalidationInfoAsync(_ConfigurationService.GetConfigurationAACode().Value, ProgramContext.Current.System.CurrentSystem.SystemNumber, electronicKey.CLIQFCode, electronicKey.CLIQGroup, electronicKey.CLIQUID, electronicKey.Revalidable, electronicKey.EndRevalidation, Guid.NewGuid().ToString(), "");
                if (restResult.IsOK() && restResult.Data == true)
                {
                    LogManager.LogRemote(String.Format(LanguageManager[LanguageResources.RemoteController_RevalidateRemoteKey], electronicKey.CLIQUID));
                    result = true;
                }
                else
                {
                    result = false;
                    LogManager.LogRemote($"{LanguageManager[LanguageResources.Error_Message]}: {restResult.StatusCode}.");
                }
                progressActions.CloseViewProgress(ViewProgressTaskIDs.RevalidatingKeysInController);
            }
            catch (OperationCanceledException)
            {

            }
            finally
            {
                semaphore.Release();
            }
            return result;
        }

        /// <summary>
        /// Prepares an specific ek for the automatic audit trail
        /// </summary>
        /// <param name="idElectronicKey">Electronic key id</param>
        /// <returns></returns>
        public async Task<bool> ActivateAutomaticAuditTrailForKey(int idElectronicKey)
        {
            bool result = true;

            Controller controller = ServiceLocator.Current.GetService<IControllersService>().GetControllerBySystem(ProgramContext.Current.System.CurrentSystem.ID);
            ElectronicKey electronicKey = ServiceLocator.Current.GetService<IElectronicKeysService>().GetElectronicKeyByID(ProgramContext.Current.System.CurrentSystem.ID, idElectronicKey);
            return result;
        }

        /// <summary>
        /// Updates wall pds parameters
        /// </summary>
        /// <param name="revalidationMinutes">Revalidation minutes</param>
        /// <returns></returns>
        public async Task<bool> UpdateWallPDsParameters(int revalidationMinutes, bool showMessage = true)
        {
            bool result = false;

            await semaphore.WaitAsync();
            try
            {
                LogManager.LogRemote(LanguageManager[LanguageResources.RemoteController_UpdatingWallPDsParameters]);
                IProgressViewActions progressActions = ServiceLocator.Current.GetService<IProgressViewActions>();
                progressActions.ShowProgressView(ViewProgressTaskIDs.UpdatingWallPDsParameters, LanguageManager[LanguageResources.RemoteController_UpdatingWallPDsParameters], false, null, null, true);

                Controller controller = ServiceLocator.Current.GetService<IControllersService>().GetControllerBySystem(ProgramContext.Current.System.CurrentSystem.ID);
                result = await UpdateRemotePDsParametersWithControllerCode(ProgramContext.Current.System.CurrentSystem.ID, showMessage);
                progressActions.CloseViewProgress(ViewProgressTaskIDs.UpdatingWallPDsParameters);
            }
            catch (OperationCanceledException)
            {

            }
            finally
            {
                semaphore.Release();
            }
            return result;
        }
        /// <summary>
        /// Gets validated keys from controller
        /// </summary>
        /// <returns></returns>
        public async void ReceiveRevalidatedKeys()
        {
            await semaphore.WaitAsync();
            try
            {
                LogManager.LogRemote(LanguageManager[LanguageResources.RemoteController_ReceivingRevalidatedKeysInformation]);

                IProgressViewActions progressActions = ServiceLocator.Current.GetService<IProgressViewActions>();
                progressActions.ShowProgressView(ViewProgressTaskIDs.ReceiveRevalidatedElectronicKeysFromController, LanguageManager[LanguageResources.RemoteController_ReceivingRevalidatedKeysInformation], false, null, null, true);

                await GetRevalidatedAccessTokenKeysInformation();
                progressActions.CloseViewProgress(ViewProgressTaskIDs.ReceiveRevalidatedElectronicKeysFromController);
            }
            catch (Exception)
            {
            }
            finally
            {
                semaphore.Release();
            }
        }

        /// <summary>
        /// Gets a revalidation report from controller
        /// </summary>
        /// <returns></returns>
        public async Task<RevalidatedKeysInformation> GetRevalidatedKeysReportAsync()
        {
            return await GetRevalidatedKeysInformation();
        }

        /// <summary>
        /// Confirms revalidated keys
        /// </summary>
        /// <param name="transactionID">Transaction id</param>
        /// <returns></returns>
        public async Task<bool> ConfirmRevalidatedKeysAsync(string transactionID)
        {
            return await ConfirmRevalidatedKeys(transactionID);
        }

        /// <summary>
        /// Gets a certificate to switch to the common certificate
        /// </summary>
        /// <param name="controller">Controller</param>
        /// <returns></returns>
        public bool SwitchToGenericCertificate(Controller controller)
        {
            try
            {
                LogManager.LogRemote(LanguageResources.RemoteController_SwitchingToGenericCertificate);

                string directory = ServiceLocator.Current.GetService<ILocationManager>().GetRemoteCertificatesLocation();
                string fileName = "aacode_" + (byte)(int)_ConfigurationService.GetConfigurationAACode().Value + "_slock-" + ElvoTor.Context.ProgramContext.Current.System.CurrentSystem.SystemNumber + ".cert.pfx";
                string filePath = Path.Combine(directory, fileName);
                LogManager.LogRemote(LanguageResources.RemoteController_GenericCertificateLocation + " " + filePath);
                File.Delete(filePath);
                controller.ServerCertificateThumbprint = "";
                controller.ServerCertificateExpirationDate = DateTime.MinValue;
                controller.UseCustomIP = false;
                controller.IPAddress = "";
                ServiceLocator.Current.GetService<IControllersService>().UpdateController(controller);
                return true;
            }
            catch (Exception)
            {
                return false;
            }

        }



        /// <summary>
        /// Checks certificates
        /// </summary>
        /// <returns></returns>
        public void CheckCertificates()
        {
            MessageManager.Send<ElvoTor.Messages.Remote.PauseConnectionStatusTimerRequestMessage>(new ElvoTor.Messages.Remote.PauseConnectionStatusTimerRequestMessage());
            ServiceLocator.Current.GetService<Managers.Notifications.Interfaces.INotificationsManager>().Stop();

            IProgressViewActions progressActions = ServiceLocator.Current.GetService<IProgressViewActions>();
            LogManager.LogRemote(LanguageResources.RemoteController_ValidatingControllerCertificates);
            progressActions.ShowProgressView(ViewProgressTaskIDs.CheckCertificates, LanguageManager[LanguageResources.Loading_Message], false, LanguageManager[LanguageResources.RemoteController_ValidatingControllerCertificates], () => RenewCertificateIfNeeded(), true);

            MessageManager.Send<ElvoTor.Messages.Remote.ResumeConnectionStatusTimerRequestMessage>(new ElvoTor.Messages.Remote.ResumeConnectionStatusTimerRequestMessage());

            ServiceLocator.Current.GetService<Managers.Notifications.Interfaces.INotificationsManager>().Start();
        }

        /// <summary>
        /// Resets controller
        /// </summary>
        public async void ResetController()
        {
            LogManager.LogRemote(LanguageManager[LanguageResources.RemoteController_Resetting]);
            if (MessageDialogManager.ShowQuestion_Cancel_OK(LanguageManager[LanguageResources.ControllerActions_ResetControllerQuestion]) == MessageDialogButtonType.OK)
            {
                IProgressViewActions progressActions = ServiceLocator.Current.GetService<IProgressViewActions>();
                progressActions.ShowProgressView(ViewProgressTaskIDs.ResettingController, LanguageManager[LanguageResources.ControllerActions_Reset], false, null, null, true);

                Controller controller = ServiceLocator.Current.GetService<IControllersService>().GetControllerBySystem(ProgramContext.Current.System.CurrentSystem.ID);
                await ServiceLocator.Current.GetService<IControllersService>().ResetControllerToFactorySettings();
                LogManager.LogRemote(LanguageManager[LanguageResources.RemoteController_Reseted]);
                MessageDialogManager.ShowInformation(LanguageManager[LanguageResources.ControllerActions_ResetControllerMessage]);
                SwitchToGenericCertificate(controller);

                progressActions.CloseViewProgress(ViewProgressTaskIDs.ResettingController);
            }
        }
        #endregion

        #region Private methods

        /// <summary>
        /// Checks if electronic key has any job on controller to delete
        /// </summary>
        /// <param name="electronicKey">Electronic key</param>
        /// <param name="summaryJobs">Summaried jobs</param>
        /// <returns></returns>
        private bool ElectronicKeyHasJobs(ElectronicKey electronicKey, List<Job> summaryJobs)
        {
            int countSummaryJobs = summaryJobs.Count;
            for (int i = 0; i < countSummaryJobs; i++)
            {
                if (summaryJobs[i].ElectronicKey != null)
                {
                    if (summaryJobs[i].ElectronicKey.CLIQFCode == electronicKey.CLIQFCode)
                    {
                        if (summaryJobs[i].ElectronicKey.CLIQGroup == electronicKey.CLIQGroup)
                        {
                            if (summaryJobs[i].ElectronicKey.CLIQUID == electronicKey.CLIQUID)
                            {
                                return true;
                            }
                        }
                    }
                }
            }
            return false;
        }

        #endregion
    }
}
