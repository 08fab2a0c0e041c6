/*
 * Declares the controller members of IControllersService: a DataLoaded flag, four synchronous
 * methods that work on a Controller for a system id, and a set of asynchronous operations. Most
 * async members return Task<RestResult<T>>, so a caller awaits them and then inspects the
 * RestResult wrapper rather than getting T directly. Seven return a plain Task, a Task<bool> or a
 * Task<ControllerSoftwareUpdateResult> with no wrapper. None of the async members takes a system
 * id, so any per-system context they use has to come from state held by the implementing class.
 */
using ElvoTor.CLIQ.CLIQObjects;
using ElvoTor.DataModel;
using ElvoTor.RemoteController.DataModel;
using ElvoTor.RestUtils;
using System.Collections.Generic;
using System.Net;
using System.Threading.Tasks;

namespace ElvoTor.Services.Interfaces
{
    public partial interface IControllersService
    {
        bool DataLoaded { get; }

        Controller GetControllerBySystem(int idSystem);

        void UpdateController(Controller controller);

        void CreateController(Controller controller);

        void Reset(int idSystem, bool forceReload);

        Task<ControllerSoftwareUpdateResult> UpdateControllerSoftwareIfNeeded();

        Task<ControllerSoftwareUpdateResult> UpdateControllerAptPackIfNeeded();

        Task<RestResult<ControllerStatus>> GetControllerStatusAsync();

        Task<RestResult<ControllerVersion>> GetControllerVersionAsync();

        Task<RestResult<ControllerVersion>> GetControllerAptPackVersionAsync();

        /// <summary>
        /// Here aaCode is a byte, while SendJobsToController and GetRemoteUpdatedKeys take an
        /// AACode and SetElectronicKeyRevalidationInfoAsync takes a Types.CLIQ.CLIQAACode, so
        /// callers must supply the matching type for each member.
        /// </summary>
        Task<RestResult<LockControllerResult>> LockControllerAsync(byte aaCode, string mks);

        Task<RestResult<bool>> LockControllerConfirmedAsync(byte aaCode, string mks);

        /// <summary>
        /// Returns a plain Task, so awaiting it reports only completion or a thrown exception, with
        /// no result value.
        /// </summary>
        Task RestartControllerAsync();

        Task RestartControllerAfterRenewalAsync();

        /// <summary>
        /// Returns a bare Task&lt;bool&gt; with no RestResult wrapper, so the bool is the whole
        /// outcome a caller can inspect.
        /// </summary>
        Task<bool> AutodiscoverControllerAsync(IPAddress ipAddress);

        Task<RestResult<ControllerCertificateRenewalInformation>> GetControllerCertifcateRenewalInformationAsync();

        Task<RestResult<CLMCertificateRenewalInformation>> GetCLMCertifcateRenewalInformationAsync();

        Task<RestResult<List<WallPDCertificateRenewalInformation>>> GetWallPDCertifcatesRenewalSummaryAsync();

        Task<RestResult<bool>> ConfirmControllerCertifcateRenewalAsync();

        Task<RestResult<bool>> ConfirmCLMCertifcateRenewalAsync();

        Task<RestResult<ControllerSoftwareFileInfoForCLM>> GetControllerLogs();

        Task RenewCertificatesIfNeeded();

        Task ResetControllerToFactorySettings();

        Task<RestResult<List<WallPDStatus>>> GetWallPDsStatusAsync();

        Task<RestResult<GetWallPDCertificatesResult>> GetWallPDCertificatesAsync(byte aaCode, string mks, int group, int uid);

        Task<RestResult<bool>> SetAvailableWallPDsAsync(List<AvailableWallPD> availableWallPDs);

        Task<RestResult<bool>> UpdateWallPDsParameters(List<WallPDUpdateParamsInformation> wallPDParameters);

        Task<RestResult<bool>> ConfirmWallPDCertifcatesRenewalAsync(List<WallPDCertificateRenewalConfirmation> wallPDRenewalConfirmations);

        Task<RestResult<bool>> SendJobsToController(AACode aaCode, string mks, List<Job> selectedSummarizedJobs);

        /// <summary>
        /// Unlike the other job calls, which return a RestResult&lt;bool&gt;, this one wraps a
        /// List&lt;int&gt;.
        /// </summary>
        Task<RestResult<List<int>>> DeleteJobsFromController(List<int> jobIds);

        Task<RestResult<ExecutedJobsInformation>> GetExecutedJobsFromController();

        Task<RestResult<bool>> ClearExecutedJobsFromController(string transactionID);

        Task<RestResult<List<ControllerJobStatusInformation>>> GetJobStatusesFromController();

        Task<RestResult<List<KeyRemoteUpdatedInformation>>> GetRemoteUpdatedKeys(AACode aaCode, string mks);

        Task<RestResult<bool>> SetElectronicKeysForRevalidationAsync(List<RevalidableElectronicKey> revalidableKeys);

        /// <summary>
        /// Nine positional parameters, including two ints and two strings besides mks, so swapped
        /// arguments of the same type still compile; named arguments at call sites guard against
        /// that.
        /// </summary>
        Task<RestResult<bool>> SetElectronicKeyRevalidationInfoAsync(
            Types.CLIQ.CLIQAACode aaCode,
            string mks,
            CLIQApi.Types.CLIQAPIFCode fCode,
            int cliqGroup,
            int cliqUID,
            bool revalidable,
            System.DateTime endRevalidation,
            string wallPDTransactionID,
            string revalidationCommand);

        Task<RestResult<RevalidatedKeysControllerInformation>> GetRevalidatedKeysReportAsync();

        Task<RestResult<bool>> ConfirmRevalidatedKeysAsync(string transactionID);

        Task<RestResult<bool>> DeleteRevalidationJobs();

        /// <summary>
        /// The KRL data is passed as two separate byte arrays plus the key list; the signature sets
        /// no length or null rule for them, so any such rule is up to the implementation.
        /// </summary>
        Task<RestResult<bool>> SendLostKeysAsync(byte[] krlHeader, byte[] krlBody, List<KRLKey> keys);
    }
}
