/*
 * Declares the application's work with a remote controller. This covers status and WallPD queries,
 * sending jobs and lost keys, syncing and locking, network scanning, software and package updates,
 * key revalidation, certificates and reset. Most calls return a Task. ShowContextMenu, ShowCard,
 * EditRemoteJobs, ReceiveRevalidatedKeys, GetControllerLogs, CheckCertificates and ResetController
 * are void, and SwitchToGenericCertificate returns bool.
 */
using ElvoTor.Actions.Base;
using ElvoTor.DataModel;
using ElvoTor.RemoteController.DataModel;
using ElvoTor.RestUtils;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;

namespace ElvoTor.Actions.Interfaces
{
    public interface IControllerActions : IActionsBase
    {
        void ShowContextMenu();
        void ShowCard();
        Task<ControllerStatus> GetControllerStatusAsync();
        Task<List<WallPDStatus>> GetWallPDsStatusAsync();
        Task<bool> SetAvailableWallPDsAsync();
        /// <summary>
        /// revalidationMinutes has no default. showMessage defaults to true, as it does in
        /// SendJobsToControllerAsync and SetElectronicKeyRevalidationInfoAsync.
        /// </summary>
        Task<bool> UpdateWallPDsParameters(int revalidationMinutes, bool showMessage = true);
        Task<bool> SendLostKeysAsync(List<ElectronicKey> lostElectronicKeys);
        Task<bool> SendJobsToControllerAsync(ObservableCollection<Job> selectedSummarizedJobs, bool showMessage = true);
        void EditRemoteJobs(ObservableCollection<Job> summarizedJobs);
        /// <summary>
        /// Takes job ids and returns a List&lt;int&gt; instead of a success flag.
        /// </summary>
        Task<List<int>> DeleteJobsFromControllerAsync(List<int> jobIds);
        /// <summary>
        /// createNotification defaults to false.
        /// </summary>
        Task<ObservableCollection<ControllerJob>> ReceiveJobsFromController(bool createNotification = false);
        Task<bool> SyncController();
        Task<bool> LockController();
        Task<bool> ScanNetworkForController();
        Task GetLastRemoteUpdate();
        /// <summary>
        /// Both update calls return a ControllerSoftwareUpdateResult. Only this one takes a flag,
        /// manualUpdate, which defaults to false.
        /// </summary>
        Task<ControllerSoftwareUpdateResult> UpdateControllerSoftwareIfNeeded(bool manualUpdate = false);
        Task<ControllerSoftwareUpdateResult> UpdateControllerAptPackIfNeeded();
        /// <summary>
        /// resetKeys defaults to false.
        /// </summary>
        Task<bool> SetElectronicKeysForRevalidationAsync(bool resetKeys = false);
        /// <summary>
        /// sendJob has no default, so each caller decides whether a job is sent.
        /// </summary>
        Task<bool> SetElectronicKeyRevalidationInfoAsync(int idElectronicKey, bool sendJob, bool showMessage = true);      
        Task<bool> ActivateAutomaticAuditTrailForKey(int idElectronicKey);
        void ReceiveRevalidatedKeys();
        Task<RevalidatedKeysInformation> GetRevalidatedKeysReportAsync();
        Task<bool> ConfirmRevalidatedKeysAsync(string transactionID);
        bool SwitchToGenericCertificate(Controller controller);
        void GetControllerLogs();
        void CheckCertificates();
        /// <summary>
        /// Takes the RestResult of a ControllerStatus request together with the Controller it
        /// belongs to.
        /// </summary>
        Task<bool> RenewCLIQCertificatesAsync(RestResult<ControllerStatus> controllerCertificatesRenewalSummaryResponse, Controller controller);
        void ResetController();
    }
}
