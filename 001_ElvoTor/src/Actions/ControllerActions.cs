using ElvoTor.Actions.Interfaces;
using ElvoTor.Context;
using ElvoTor.DataModel;
using ElvoTor.Managers.Locations.Interfaces;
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

                RESTControllerMaintenance remote = new RESTControllerMaintenance();
                List<WallPD> wallPDs = _ConfigurationService.GetWallPDs(controller.IdController);
                RestResult<bool> restResult = await remote.SetAvailableWallPDsAsync(wallPDs);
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

                List<string> listUniqueIDs = new List<string>();
                foreach (ElectronicKey electronicKey in lostElectronicKeys)
                {
                    listUniqueIDs.Add(electronicKey.UniqueIdentifier);
                }
                Controller controller = ServiceLocator.Current.GetService<IControllersService>().GetControllerBySystem(ProgramContext.Current.System.CurrentSystem.ID);
                RESTControllerConfiguration remote = new RESTControllerConfiguration();
                RestResult<bool> restResult = await remote.SetLostKeysAsync(listUniqueIDs);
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

                IConfigurationService configurationService = ServiceLocator.Current.GetService<IConfigurationService>();
                Controller controller = ServiceLocator.Current.GetService<IControllersService>().GetControllerBySystem(ProgramContext.Current.System.CurrentSystem.ID);

                List<Job> remoteEditedJobs = ActionsUtils.GetRemoteEditedJobs(summarizedJobs, controller);
                if (remoteEditedJobs.Count > 0)
                {
                    RESTControllerJobs remoteEdit = new RESTControllerJobs();
                    RestResult<List<Job>> restEditResult = await remoteEdit.EditJobsFromRemoteAsync(remoteEditedJobs);
                    if (restEditResult.IsOK())
                    {
                        foreach (Job job in remoteEditedJobs)
                        {
                            configurationService.UpdateJobEditField(job, job.IdJob, controller.IdController);
                            ElvoTor.Managers.LogManager.LogFull(ElvoTor.Managers.LogMessages.JobSingleton.GetJobDescription(job, ElvoTor.Context.ProgramContext.Current.System.CurrentSystem.CliqExpression, ElvoTor.Context.ProgramContext.Current.Programmer.LoggedUser, ElvoTor.Resources.LanguageManager.LoggedUserLanguage));
                        }
                    }
                    else
                    {
                        LogManager.LogRemote($"{LanguageManager[LanguageResources.Error_Message]}: {restEditResult.StatusCode}.");
                    }
                }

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

                IConfigurationService configurationService = ServiceLocator.Current.GetService<IConfigurationService>();
                List<ElectronicKey> groupKeysAssigned = configurationService.GetGroupKeys().FindAll(c => c.GroupKey == false);
                List<Job> localJobAdded = new List<Job>();
                Controller controller = ServiceLocator.Current.GetService<IControllersService>().GetControllerBySystem(ProgramContext.Current.System.CurrentSystem.ID);
                RESTControllerMaintenance remote = new RESTControllerMaintenance();
                RestResult<List<Job>> restAddResult = await remote.GetJobsFromController(createNotification);
                if (restAddResult.IsOK())
                {
                    localJobAdded = ActionsUtils.ConvertRemoteJobsToLocal(restAddResult.Data, groupKeysAssigned);
                    foreach (Job job in localJobAdded)
                    {
                        if (job.ExecuteCount == null)
                        {
                            job.ExecuteCount = 0;
                        }
                    }
                    controllerJobs = await MergeJobsFromControllerAsync(localJobAdded);
                }
                else
                {
                    LogManager.LogRemote($"{LanguageManager[LanguageResources.Error_Message]}: {restAddResult.StatusCode}.");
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
                progressActions.ShowProgressView(ViewProgressTaskIDs.ScanNetworkForController, LanguageManager[LanguageResources.RemoteController_ScanningForController], false, null, null, true);

                Controller controller = ServiceLocator.Current.GetService<IControllersService>().GetControllerBySystem(ProgramContext.Current.System.CurrentSystem.ID);

                X509Certificate serverCertificate = null;
                List<string> validCertificateControllerAddresses = new List<string>();

                List<string> addresses = ActionsUtils.GetListOfAddresses();

                using (var cts = new System.Threading.CancellationTokenSource())
                {
                    string currentControllerAddress = null;
                    if ((controller.UseCustomIP == null || controller.UseCustomIP == false) && !string.IsNullOrEmpty(controller.ControllerName))
                    {
                        if (controller.ControllerName.Equals(Controller.ControllerNameAllControllers))
                        {
                            controller.ControllerName = Controller.ControllerNameDefault;
                        }
                        if (controller.ControllerName.Equals(Controller.ControllerNameDefault))
                        {
                            if (controller.IPAddress != Controller.ControllerIPDefault && !string.IsNullOrEmpty(controller.IPAddress))
                            {
                                currentControllerAddress = controller.IPAddress;
                            }
                        }
                    }
                    else
                    {
                        if (!string.IsNullOrEmpty(controller.IPAddress) && controller.IPAddress != Controller.ControllerIPDefault)
                        {
                            currentControllerAddress = controller.IPAddress;
                        }
                        else
                        {
                            controller.IPAddress = "";
                            controller.ControllerName = Controller.ControllerNameDefault;
                        }
                    }
                    if (currentControllerAddress != null)
                    {
                        if (ActionsUtils.IpIsOpen(currentControllerAddress, CancellationManager.CancellationToken))
                        {
#if DEBUG
                            RESTControllerMaintenance remote = new RESTControllerMaintenance(currentControllerAddress);
                            RestResult<string> testResult = await remote.TestAsync();
                            if (testResult.IsOK())
                            {
                                result = true;
                            }
#else
                            RESTControllerMaintenance remote = new RESTControllerMaintenance(currentControllerAddress);

                            X509Certificate currentServerCertificate = await remote.GetServerCertificateAsync();

                            if (currentServerCertificate != null && remote.ValidateCertificate(currentServerCertificate))
                            {
                                validCertificateControllerAddresses.Add(currentControllerAddress);
                                serverCertificate = currentServerCertificate;
                                cts.Cancel();
                                result = true;
                            }
#endif
                        }
                    }
                }

                if (result == false && validCertificateControllerAddresses.Count == 0 && addresses != null)
                {
                    _ProgressViewActions.SetText(ViewProgressTaskIDs.ScanNetworkForController, LanguageManager[LanguageResources.RemoteController_ScanningIPList]);
                    result = await ScanIPsForController(addresses, validCertificateControllerAddresses, serverCertificate);
                }

                if (result == false && validCertificateControllerAddresses.Count == 0)
                {
                    string fatherCurrentIp = GetLocalFatherIPAddres();
                    addresses = new List<string>();

                    _ProgressViewActions.SetText(ViewProgressTaskIDs.ScanNetworkForController, LanguageManager[LanguageResources.RemoteController_ScanningLocalNetwork]);
                    result = await ScanIPsForController(addresses, validCertificateControllerAddresses, serverCertificate, fatherCurrentIp, 2);
                }

                if (result == false && validCertificateControllerAddresses.Count == 0)
                {
                    _ProgressViewActions.SetText(ViewProgressTaskIDs.ScanNetworkForController, LanguageManager[LanguageResources.RemoteController_ScanningNetwork]);
                    result = await ScanIPsForController(addresses, validCertificateControllerAddresses, serverCertificate, "", 2);
                }

                if (result == true && validCertificateControllerAddresses.Count == 1)
                {
                    string currentIp = validCertificateControllerAddresses[0];

                    if (currentIp != null)
                    {
                        controller.IPAddress = currentIp;
                        ServiceLocator.Current.GetService<IControllersService>().UpdateController(controller);
                        RESTConfiguration restConfig = new RESTConfiguration();
                        await restConfig.SaveServerCertificateAsync(serverCertificate, currentIp);
                    }
                }
                else if (result == true && validCertificateControllerAddresses.Count > 1)
                {
                    result = false;
                }
                else
                {
                    result = false;
                }

                progressActions.CloseViewProgress(ViewProgressTaskIDs.ScanNetworkForController);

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

                RESTControllerMaintenance remote = new RESTControllerMaintenance();
                DateTime currentDateTime = DateTime.Now;
                RestResult<ControllerWindowsStatus> restResult = await remote.SetDateTimeAsync(currentDateTime);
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

                ISystemService systemService = ServiceLocator.Current.GetService<ISystemService>();
                Controller controller = ServiceLocator.Current.GetService<IControllersService>().GetControllerBySystem(ProgramContext.Current.System.CurrentSystem.ID);
                RESTControllerMaintenance remote = new RESTControllerMaintenance();
                RestResult<ControllerWindowsStatus> restResult = await remote.GetControllerStatusAsync(CancellationManager.CancellationSourceToken);
                if (restResult.IsOK())
                {
                    await controller.SaveStatusAsync(new ControllerStatus(restResult.Data), systemService);
                }
                else
                {
                    await controller.SaveStatusAsync(null, systemService);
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
                ISystemService systemService = ServiceLocator.Current.GetService<ISystemService>();
                RESTControllerConfiguration remote = new RESTControllerConfiguration();
                RestResult<List<RevalidatedKey>> restResult = await remote.SetElectronicKeysToRevalidateAsync(resetKeys);
                if (restResult.IsOK() && restResult.Data != null)
                {
                    List<ElectronicKey> electronicKeys = systemService.GetElectronicKeys();
                    List<RevalidatedKey> currentRevalidatedKeys = restResult.Data;
                    if (currentRevalidatedKeys != null)
                    {
                        List<ElectronicKey> revalidatedKeys = new List<ElectronicKey>();
                        foreach (ElectronicKey electronicKey in electronicKeys)
                        {
                            RevalidatedKey revalidatedKey = currentRevalidatedKeys.Find(c => c.ProductCode == ((byte)(int)electronicKey.DefaultReaderCode).ToString() &&
                               (c.FirmwareVersion == electronicKey.FirmwareVersion || (c.FirmwareVersion == "1113" && electronicKey.FirmwareVersion == "0113") || (c.FirmwareVersion == "0113" && electronicKey.FirmwareVersion == "1113")) &&
                               c.UID == electronicKey.UniqueIdentifier);
                            if (revalidatedKey != null)
                            {
                                revalidatedKeys.Add(electronicKey);
                            }
                        }

                        ResultCode resultCode;
                        ApplyAuditTrailsForRevalidatedKeys(revalidatedKeys, out resultCode);
                        result = ActionsUtils.IsSuccessResultCode(resultCode);
                    }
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
                ISystemService systemService = ServiceLocator.Current.GetService<ISystemService>();
                ElectronicKey electronicKey = systemService.GetElectronicKey(idElectronicKey);

                RESTControllerConfiguration remote = new RESTControllerConfiguration();
                RestResult<bool> restResult = await remote.SetElectronicKeyToRevalidateAsync(electronicKey);
                if (restResult.IsOK() && restResult.Data == true)
                {
                    if (sendJob == true)
                    {
                        _ConfigurationService.SetJobsFreeze(idElectronicKey, controller.IdController);
                        _ConfigurationService.UpdateContextElectronicKeyRevalidationDueSoon(idElectronicKey, true);
                        _ConfigurationService.UpdateContextElectronicKeyRevalidated(idElectronicKey, false);
                        LogManager.LogFull(String.Format(LanguageManager[LanguageResources.RemoteController_RevalidateRemoteKey], electronicKey.SerialNumber));
                    }
                    else
                    {
                        _ConfigurationService.SetJobsFreeze(idElectronicKey, controller.IdController);
                        _ConfigurationService.UpdateContextElectronicKeyRevalidationDueSoon(idElectronicKey, false);
                        _ConfigurationService.UpdateContextElectronicKeyRevalidated(idElectronicKey, true);
                        LogManager.LogFull(String.Format(LanguageManager[LanguageResources.RemoteController_RevalidateRemoteKey], electronicKey.SerialNumber));
                    }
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
                ISystemService systemService = ServiceLocator.Current.GetService<ISystemService>();
                RESTControllerConfiguration remote = new RESTControllerConfiguration();
                RestResult<bool> restResult = await remote.UpdateWallPDsParametersAsync(revalidationMinutes);
                if (restResult.IsOK())
                {
                    result = true;
                    if (showMessage == true)
                    {
                        MessageManager.Send(new RemoteControllerUpdateWallPDsParametersMessage());
                    }
                    LogManager.LogRemote(LanguageManager[LanguageResources.RemoteController_UpdatingWallPDsParameters]);

                }
                else
                {
                    result = false;
                    LogManager.LogRemote($"{LanguageManager[LanguageResources.Error_Message]}: {restResult.StatusCode}.");
                }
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

                Controller controller = ServiceLocator.Current.GetService<IControllersService>().GetControllerBySystem(ProgramContext.Current.System.CurrentSystem.ID);
                ISystemService systemService = ServiceLocator.Current.GetService<ISystemService>();
                RESTControllerConfiguration remote = new RESTControllerConfiguration();
                RestResult<List<RevalidatedKey>> restResult = await remote.GetValidatedKeysFromController();
                if (restResult.IsOK())
                {
                    List<ElectronicKey> electronicKeys = systemService.GetElectronicKeys();
                    List<RevalidatedKey> revalidatedKeys = restResult.Data;
                    List<ElectronicKey> revalidatedElectronicKeys = new List<ElectronicKey>();
                    if (revalidatedKeys.Count > 0)
                    {
                        foreach (ElectronicKey electronicKey in electronicKeys)
                        {
                            RevalidatedKey revalidatedKey = revalidatedKeys.Find(c => c.ProductCode == ((byte)(int)electronicKey.DefaultReaderCode).ToString() &&
                            c.FirmwareVersion == electronicKey.FirmwareVersion &&
                            c.UID == electronicKey.UniqueIdentifier);
                            if (revalidatedKey != null)
                            {
                                revalidatedElectronicKeys.Add(electronicKey);
                            }
                        }

                        ResultCode resultCode;
                        ApplyActionsForRevalidatedKeys(revalidatedElectronicKeys, out resultCode);
                    }
                }
                else
                {
                    LogManager.LogRemote($"{LanguageManager[LanguageResources.Error_Message]}: {restResult.StatusCode}.");
                }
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
                string fileName = "system_" + (byte)(int)_ConfigurationService.GetConfigurationAACode().Value + "_" + ElvoTor.Context.ProgramContext.Current.System.CurrentSystem.SystemNumber + DataModel.Constants.RemoteControllerSelfSignedCertificateFileExtension;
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
            if (DialogManager.ShowQuestionMessage(LanguageManager[LanguageResources.ControllerActions_ResetControllerQuestion], LanguageManager[LanguageResources.ControllerActions_Reset]) == System.Windows.MessageBoxResult.Yes)
            {
                IProgressViewActions progressActions = ServiceLocator.Current.GetService<IProgressViewActions>();
                progressActions.ShowProgressView(ViewProgressTaskIDs.ResettingController, LanguageManager[LanguageResources.ControllerActions_Reset], false, null, null, true);

                Controller controller = ServiceLocator.Current.GetService<IControllersService>().GetControllerBySystem(ProgramContext.Current.System.CurrentSystem.ID);
                IConfigurationService configurationService = ServiceLocator.Current.GetService<IConfigurationService>();
                RESTControllerMaintenance remote = new RESTControllerMaintenance();
                RestResult<bool> result = await remote.ResetControllerAsync();
                if (result.IsOK())
                {
                    foreach (ElectronicKey electronicKey in configurationService.GetAllElectronicKeys())
                    {
                        if (electronicKey.Assigned == true && electronicKey.CLIQLastTimeWorked == DateTime.MinValue)
                        {
                            configurationService.UpdateCLIQLastTimeWorkedInContext(electronicKey.IdElectronicKey, -1);
                        }
                        else
                        {
                            configurationService.UpdateCLIQLastTimeWorkedInContext(electronicKey.IdElectronicKey, 0);
                        }
                        configurationService.SetJobsFreeze(electronicKey.IdElectronicKey, controller.IdController);
                    }
                    LogManager.LogRemote(LanguageManager[LanguageResources.RemoteController_Reseted]);
                    DialogManager.ShowMessageBox(LanguageManager[LanguageResources.ControllerActions_ResetControllerMessage], System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Information);
                    SwitchToGenericCertificate(controller);
                }
                else
                {
                    LogManager.LogRemote($"{LanguageManager[LanguageResources.Error_Message]}: {result.StatusCode}.");
                    DialogManager.ShowMessageBox(string.Format(LanguageManager[LanguageResources.ControllerActions_ResetError], result.StatusCode), System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Error);
                }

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
