/*
 * Keeps one controller record per system in a local store and wraps that controller's remote REST
 * API. Database calls first load the record for the system into the inherited entity cache and
 * then go through a transceiver that is resolved on first use. Most remote calls follow one path:
 * GetControllerBySystem for the current session's system, GenerateUri with the "controller" route,
 * then a Get or Post on the session's RemoteClient with RestOptions carrying the controller
 * reader's certificate set. Methods that change the record persist it in a fixed order: Update,
 * SaveChanges, then UpdateController. Two static timestamps record the last update-check runs and
 * are shared by all instances.
 */
using ElvoTor.Delegates;
using ElvoTor.RemoteController.DataModel;
using ElvoTor.Resources;
using ElvoTor.Services.Base;
using ElvoTor.Services.Interfaces;
using ElvoTor.Transceivers.Interfaces;
using ElvoTor.Utils;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.Utils.MessageBoxes;
using ElvoTor.Utils.Network;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Threading;
using ElvoTor.DataModel;
using ElvoTor.Types.UI;
using CLIQ_Local_Manager.Utils;
using ElvoTor.Utils.REST;
using ElvoTor.RestUtils;
using MessageBox = ElvoTor.Utils.Messages.MessageBox;
using Model = ElvoTor.RemoteController.DataModel;
using System.Windows.Controls;
using ElvoTor.Utils.Windows;
using ElvoTor.CLIQ.CLIQObjects;
using static ElvoTor.DataModel.Extensions.FaceplateIndicatorExtensions;

namespace ElvoTor.Services.Data
{
    /// <inheritdoc cref="IControllersService" />
    internal sealed partial class ControllersService : DataServiceBase<Controller, int>, IControllersService
    {
        #region Constants

        /// <summary>
        /// The route part used to identify controller resources in the controller remote API
        /// </summary>
        private const string CONTROLLER_ROUTE_PATH = "controller";

        #endregion

        #region Private attributes

        /// <summary>
        /// The controllers transceiver
        /// </summary>
        private IControllersTransceiver _transceiver;

        /// <summary>
        /// The timestamp of the last run of the software update check
        /// </summary>
        private static DateTime? _lastSoftwareUpdateCheckRun;

        /// <summary>
        /// The timestamp of the last run of the apt pack update check
        /// </summary>
        private static DateTime? _lastAptPackUpdateCheckRun;

        #endregion

        /// <summary>
        /// Registers the service with the base class under the Controllers list entity type. The
        /// transceiver is not resolved here but on first use.
        /// </summary>
        public ControllersService() : base(ListEntityType.Controllers)
        {
        }

        #region Properties

        /// <summary>
        /// The transceiver providing access to the local remote database
        /// </summary>
        private IControllersTransceiver Transceiver
        {
            get
            {
                // The transceiver is resolved on first access, so IControllersTransceiver must be
                // registered in the service locator before any database method runs. Later
                // accesses reuse the cached field.
                if (_transceiver is null)
                {
                    _transceiver = ServiceLocator.Current.GetService<IControllersTransceiver>();
                }

                return _transceiver;
            }
        }

        #endregion

        #region Controller database related methods

        /// <inheritdoc />
        public Controller GetControllerBySystem(int idSystem)
        {
            // LoadController fills the inherited cache for idSystem, and the result is read from
            // index 0. Callers therefore rely on the load leaving this system's record as the
            // first entity.
            LoadController(idSystem);

            return Entities[0];
        }

        /// <inheritdoc />
        public void CreateController(Controller controller)
        {
            // The cache is loaded for the controller's system before the new entity is added to
            // it. Only then is the controller written through the transceiver, so the cache
            // already holds it when the transceiver call runs.
            LoadController(controller.IDSystem);
            AddEntity(controller);

            Transceiver.CreateController(controller);
        }

        /// <inheritdoc />
        public void UpdateController(Controller controller)
        {
            // Only the passed object is sent to the transceiver. The cache is loaded for the
            // system but not changed here.
            LoadController(controller.IDSystem);
            Transceiver.UpdateController(controller);
        }

        /// <inheritdoc />
        public void Reset(int idSystem, bool forceReload)
        {
            // Marks the cached data as stale before one of two paths runs. With forceReload the
            // record is loaded again at once and the cached entities are kept. Without it the
            // entities are cleared so the next LoadController reads from the store.
            DataLoaded = false;

            // Reload when asked for direct reload
            if (forceReload)
            {
                LoadController(idSystem);
                return;
            }

            // Make sure to purge any previous stored entity, forcing a reload next time
            ClearEntities();
        }

        #endregion

        #region Controller remote API related methods

        /// <inheritdoc />
        public async Task<ControllerSoftwareUpdateResult> UpdateControllerSoftwareIfNeeded()
        {
            // The record is read before the run time is stored, so the timestamp is only set when
            // loading the controller succeeds.
            var controller = GetControllerBySystem(CurrentSession.Instance.IDSystem);

            // Store the run time in any case to avoid repeated execution of the update check attempts
            var now = _lastSoftwareUpdateCheckRun = DateTime.Now;

            // Exit if active mode is disabled for this controller
            if (!controller.ActiveMode || controller.LockingMode != LockingMode.OFF)
            {
                // Reached when the controller is not in active mode or its locking mode is
                // anything other than OFF. The timestamp above is already stored, so a skipped
                // check still counts as a run.
                LogManager.WriteLog("Update check was skipped!");
                return ControllerSoftwareUpdateResult.Skipped;
            }

            // Update controller software if needed
            var updateResult = await CurrentSession.Instance.RemoteClient.UpdateIfNeeded(RemoteMode.CLIQ);
            // Maps the remote client's result to user feedback. Skipped is logged, Error is logged
            // and shows an error box, NoUpdateNeeded stays silent, and UpdateSucceeded shows an
            // info box. Any other value falls through with no action, and the same value is
            // returned in every case.
            switch (updateResult)
            {
                case ControllerSoftwareUpdateResult.Skipped:
                    LogManager.WriteLog("Update check was skipped!");
                    break;
                case ControllerSoftwareUpdateResult.Error:
                    LogManager.WriteLog("There was a problem with updating the Controller software check!");
                    MessageBox.Error(Strings.msg_MsgBox_SoftwareUpdateCheckFailedBody);
                    break;
                case ControllerSoftwareUpdateResult.NoUpdateNeeded:
                    break;
                case ControllerSoftwareUpdateResult.UpdateSucceeded:
                    MessageBox.Info(Strings.msg_MsgBox_SoftwareUpdateSuccessfulBody);
                    break;
            }

            return updateResult;
        }

        /// <inheritdoc />
        public async Task<ControllerSoftwareUpdateResult> UpdateControllerAptPackIfNeeded()
        {
            // Same flow as UpdateControllerSoftwareIfNeeded but for RemoteMode.CLM. It stores its
            // own timestamp, _lastAptPackUpdateCheckRun.
            var controller = GetControllerBySystem(CurrentSession.Instance.IDSystem);

            // Store the run time in any case to avoid repeated execution of the update check attempts
            var now = _lastAptPackUpdateCheckRun = DateTime.Now;

            // Exit if active mode is disabled for this controller
            if (!controller.ActiveMode || controller.LockingMode != LockingMode.OFF)
            {
                LogManager.WriteLog("Update check was skipped!");
                return ControllerSoftwareUpdateResult.Skipped;
            }

            // Update controller software if needed
            var updateResult = await CurrentSession.Instance.RemoteClient.UpdateIfNeeded(RemoteMode.CLM);
            // Uses the same mapping and the same message strings as the software check, so the
            // user sees no difference between the two kinds of update.
            switch (updateResult)
            {
                case ControllerSoftwareUpdateResult.Skipped:
                    LogManager.WriteLog("Update check was skipped!");
                    break;
                case ControllerSoftwareUpdateResult.Error:
                    LogManager.WriteLog("There was a problem with updating the Controller software check!");
                    MessageBox.Error(Strings.msg_MsgBox_SoftwareUpdateCheckFailedBody);
                    break;
                case ControllerSoftwareUpdateResult.NoUpdateNeeded:
                    break;
                case ControllerSoftwareUpdateResult.UpdateSucceeded:
                    MessageBox.Info(Strings.msg_MsgBox_SoftwareUpdateSuccessfulBody);
                    break;
            }

            return updateResult;
        }

        /// <inheritdoc />
        public async Task<bool> AutodiscoverControllerAsync(IPAddress ipAddress)
        {
            // The stored active-controller address only gates the attempt. Discovery itself
            // contacts the ipAddress argument.
            var controller = GetControllerBySystem(CurrentSession.Instance.IDSystem);

            // Try autodiscover only if there's a valid active controller IP address
            if (controller.IPAddressActiveController == "0.0.0.0")
            {
                LogManager.WriteLog($"Could not autodiscover controller with the following IP address: '{controller.IPAddressActiveController}'");
                return false;
            }

            // Update controller if needed and comunicate the user of the process when an update was done
            var updatedReaders = await CurrentSession.Instance.RemoteClient.Autodiscover(ipAddress, string.IsNullOrWhiteSpace(controller.SerialNumberActiveController) ? null : controller.SerialNumberActiveController);

            // A null list means discovery failed. A blank or whitespace stored serial was sent as
            // null rather than as an empty string.
            if (updatedReaders == null)
            {
                LogManager.WriteLog($"Could not autodiscover controller with the following IP address: '{controller.IPAddressActiveController}'");
                return false;
            }

            // The old serial and address are captured before slot 1 is overwritten, because the
            // return value depends on comparing them with the new values.
            var oldSerialNumber = controller.SerialNumberActiveController;
            var oldIpAddress = controller.IPAddressActiveController;
            // Both values come from the first reader of type Controller. If none is returned, both
            // become null and are written into slot 1 as null.
            var newSerialNumber = updatedReaders.FirstOrDefault(readerInfo => readerInfo.Type == ReaderType.Controller)?.SerialNumber;
            var newIpAddress = updatedReaders.FirstOrDefault(readerInfo => readerInfo.Type == ReaderType.Controller)?.IpAddress;

            // Discovered values always go into slot 1, and software versions are then refreshed in
            // CLIQ mode from the updated record.
            controller.IPAddress1 = newIpAddress;
            controller.SerialNumberController1 = newSerialNumber;
            var updateSoftwareVersionResult = await SoftwareVersionController.UpdateControllerSoftwareVersions(ControllerMode.CLIQ, controller);

            // The second address is always cleared. The second serial is cleared only when the
            // serial did not change. For example, old "A1" and new "A1" clears slot 2, while old
            // "A1" and new "B2" leaves it as it was.
            controller.IPAddress2 = null;

            if (oldSerialNumber == newSerialNumber)
            {
                controller.SerialNumberController2 = null;
            }

            // Persists through the base cache first (Update, SaveChanges) and then through the
            // transceiver via UpdateController, the same order used by
            // ResetControllerToFactorySettings.
            Update(controller);
            SaveChanges();
            UpdateController(controller);

            if (Equals(IPAddress.Parse(oldIpAddress), ipAddress) && oldSerialNumber == controller.SerialNumberController1)
            {
                return false;
            }

            // The reconnection and menu refresh are queued on the UI dispatcher at background
            // priority. Because the async lambda runs as an Action, Invoke returns at its first
            // await, so true is returned before the reconnection finishes.
            Application.Current.Dispatcher.Invoke(DispatcherPriority.Background, new Action(async () =>
            {
                await CurrentSession.Instance.RenewConnectionWithController();
                RefreshListViewOfMenu(CurrentSession.Instance.CurrentParentMenu);
            }));

            return true;
        }

        /// <inheritdoc />
        public async Task<RestResult<Model.ControllerStatus>> GetControllerStatusAsync()
        {
            // Stays null unless the response passes both checks below.
            Model.ControllerStatus result = null;

            // Make request
            var controller = GetControllerBySystem(CurrentSession.Instance.IDSystem);
            // GenerateUri builds the base address from the stored controller, and each endpoint
            // appends its own path segment to it.
            var uri = controller.GenerateUri(CONTROLLER_ROUTE_PATH);

            var response = await CurrentSession.Instance.RemoteClient.Get<Model.ControllerStatus>($"{uri}/status", new RestOptions(CurrentSession.Instance.RemoteClient.ControllerReader.CertificateSet));

            // A transport or API error is returned unchanged, with its original error details.
            if (response.IsError)
            {
                return response;
            }

            // If something went wrong, we receive an invalid number, in which case we fail the request
            if (!int.TryParse(response.Result.ReaderStatus.WallPDStatus, out var wallPDStatusCode) || !Enum.IsDefined(typeof(WallPDCode), wallPDStatusCode))
            {
                // A successful response is still rejected when WallPDStatus is not an integer or
                // not a defined WallPDCode value. For example, "abc" or a number missing from the
                // enum yields the error "Invalid wall pd status".
                return RestResult<Model.ControllerStatus>.FromError("Invalid wall pd status");
            }
            else
            {
                // The response is filled with local state before it is returned. Faceplate
                // indicator IDs come from the stored controller and night mode from the session,
                // overwriting whatever the remote sent.
                response.Result.ReaderStatus.FaceplateIndicators.FaceplateIndicatorIDs = controller.FaceplateIndicatorIDs;
                response.Result.ReaderStatus.IsNightModeOn = CurrentSession.Instance.IsNightModeOn;

                result = response.Result;
            }

            // A new success result wraps the changed status object rather than returning the
            // original response.
            return RestResult<Model.ControllerStatus>.FromSuccess(result);
        }

        /// <inheritdoc />
        public async Task<RestResult<Model.ControllerVersion>> GetControllerVersionAsync()
        {
            // Make request for application version
            var controller = GetControllerBySystem(CurrentSession.Instance.IDSystem);
            var uri = controller.GenerateUri(CONTROLLER_ROUTE_PATH);

            // Passed through unchanged, including any error.
            var response = await CurrentSession.Instance.RemoteClient.Get<Model.ControllerVersion>($"{uri}/version", new RestOptions(CurrentSession.Instance.RemoteClient.ControllerReader.CertificateSet));

            return response;
        }

        /// <inheritdoc />
        public async Task<RestResult<Model.ControllerVersion>> GetControllerAptPackVersionAsync()
        {
            // Make request for apt pack version
            var controller = GetControllerBySystem(CurrentSession.Instance.IDSystem);
            var uri = controller.GenerateUri(CONTROLLER_ROUTE_PATH);

            // Same as GetControllerVersionAsync but uses the apt-version endpoint, and the result
            // has the same ControllerVersion shape.
            var response = await CurrentSession.Instance.RemoteClient.Get<Model.ControllerVersion>($"{uri}/apt-version", new RestOptions(CurrentSession.Instance.RemoteClient.ControllerReader.CertificateSet));

            return response;
        }

        /// <inheritdoc />
        public async Task<RestResult<Model.LockControllerResult>> LockControllerAsync(byte aaCode, string mks)
        {
            // Perform request
            var controller = GetControllerBySystem(CurrentSession.Instance.IDSystem);
            var uri = controller.GenerateUri(CONTROLLER_ROUTE_PATH);

            // The anonymous object's property names, aaCode and mechanicalKeySystem, become the
            // request body fields.
            var data = new
            {
                aaCode,
                mechanicalKeySystem = mks
            };

            // The lock result is returned as the client produced it, with no check of its content.
            var response = await CurrentSession.Instance.RemoteClient
                .Post<Model.LockControllerResult>($"{uri}/lock", data, new RestOptions(CurrentSession.Instance.RemoteClient.ControllerReader.CertificateSet));

            return response;
        }

        /// <inheritdoc />
        public async Task<RestResult<bool>> LockControllerConfirmedAsync(byte aaCode, string mks)
        {
            // Perform request
            var controller = GetControllerBySystem(CurrentSession.Instance.IDSystem);
            var uri = controller.GenerateUri(CONTROLLER_ROUTE_PATH);

            var data = new
            {
                aaCode,
                mechanicalKeySystem = mks
            };

            // Sends the same body as LockControllerAsync to the confirmation endpoint.
            var response = await CurrentSession.Instance.RemoteClient
                .Post<Model.LockControllerConfirmationResult>($"{uri}/lockconfirmed", data, new RestOptions(CurrentSession.Instance.RemoteClient.ControllerReader.CertificateSet));

            // On error only the description is kept. On success the inner Result flag becomes the
            // bool value.
            return response.IsError
                ? RestResult<bool>.FromError(response.Error.Description)
                : RestResult<bool>.FromSuccess(response.Result.Result);
        }

        /// <inheritdoc />
        public async Task RestartControllerAsync()
        {
            // No need for restarting if not using controller certificate
            var controller = GetControllerBySystem(CurrentSession.Instance.IDSystem);

            // Only controllers using the CONTROLLER certificate type are restarted. Every other
            // type returns without a request.
            if (controller.CertificateType != CertificateType.CONTROLLER)
            {
                return;
            }

            // Perform request
            var uri = controller.GenerateUri(CONTROLLER_ROUTE_PATH);
            // Sends an empty body with no string error handler, and the outcome of the post is not
            // inspected.
            await CurrentSession.Instance.RemoteClient.Post($"{uri}/restart", new {}, stringErrorHandler: null, new RestOptions(CurrentSession.Instance.RemoteClient.ControllerReader.CertificateSet));
        }

        /// <inheritdoc />
        public async Task RestartControllerAfterRenewalAsync()
        {
            // No need for restarting if using NEW certificate type or above
            var controller = GetControllerBySystem(CurrentSession.Instance.IDSystem);

            // Skipped for NEW and OLD_AND_NEW. Every other type, CONTROLLER included, is
            // restarted.
            if (controller.CertificateType is CertificateType.NEW or CertificateType.OLD_AND_NEW)
            {
                return;
            }

            // Perform request
            var uri = controller.GenerateUri(CONTROLLER_ROUTE_PATH);
            // Unlike the other calls, this one authenticates with NewCertificateSet, the renewed
            // certificates.
            await CurrentSession.Instance.RemoteClient.Post($"{uri}/restart", new {}, stringErrorHandler: null, new RestOptions(CurrentSession.Instance.RemoteClient.ControllerReader.NewCertificateSet));
        }

        /// <inheritdoc />
        public async Task<RestResult<Model.ControllerCertificateRenewalInformation>> GetControllerCertifcateRenewalInformationAsync()
        {
            // Make request
            var controller = GetControllerBySystem(CurrentSession.Instance.IDSystem);
            var uri = controller.GenerateUri(CONTROLLER_ROUTE_PATH);

            // Test mode is a flag on the shared session client. It is switched on only around this
            // request and set back to false after the request returns, so later calls run in
            // normal mode.
            CurrentSession.Instance.RemoteClient.IsTestMode = CertificateUpdateConfiguration.IsCertificateRenewalTestModeEnabled(CurrentSession.Instance.RemoteClient.ControllerReader);
            var response = await CurrentSession.Instance.RemoteClient.Get<Model.ControllerCertificateRenewalInformation>($"{uri}/cert", new RestOptions(CurrentSession.Instance.RemoteClient.ControllerReader.CertificateSet));

            CurrentSession.Instance.RemoteClient.IsTestMode = false;

            return response;
        }

        /// <inheritdoc />
        public async Task<RestResult<Model.CLMCertificateRenewalInformation>> GetCLMCertifcateRenewalInformationAsync()
        {
            // Make request
            var controller = GetControllerBySystem(CurrentSession.Instance.IDSystem);
            var uri = controller.GenerateUri(CONTROLLER_ROUTE_PATH);
            
            // Returned directly, with no test-mode switch, unlike the controller certificate
            // query.
            return await CurrentSession.Instance.RemoteClient.Get<Model.CLMCertificateRenewalInformation>($"{uri}/clmcert", new RestOptions(CurrentSession.Instance.RemoteClient.ControllerReader.CertificateSet));
        }

        /// <inheritdoc />
        public async Task<RestResult<bool>> ConfirmControllerCertifcateRenewalAsync()
        {
            // Make request
            var controller = GetControllerBySystem(CurrentSession.Instance.IDSystem);
            var uri = controller.GenerateUri(CONTROLLER_ROUTE_PATH);

            // Success is reported as true whatever the body contains. Only IsError decides the
            // outcome.
            var response = await CurrentSession.Instance.RemoteClient
                .Post($"{uri}/certconfirmed", new {}, null, new RestOptions(CurrentSession.Instance.RemoteClient.ControllerReader.CertificateSet));

            return response.IsError
                ? RestResult<bool>.FromError(response.Error.Description)
                : RestResult<bool>.FromSuccess(true);
        }

        /// <inheritdoc />
        public async Task<RestResult<bool>> ConfirmCLMCertifcateRenewalAsync()
        {
            // Make request
            var controller = GetControllerBySystem(CurrentSession.Instance.IDSystem);
            var uri = controller.GenerateUri(CONTROLLER_ROUTE_PATH);

            // Same confirmation pattern as ConfirmControllerCertifcateRenewalAsync, but for the
            // CLM certificate endpoint.
            var response = await CurrentSession.Instance.RemoteClient
                .Post($"{uri}/clmcertconfirmed", new {}, null, new RestOptions(CurrentSession.Instance.RemoteClient.ControllerReader.CertificateSet));

            return response.IsError
                ? RestResult<bool>.FromError(response.Error.Description)
                : RestResult<bool>.FromSuccess(true);
        }

        /// <inheritdoc />
        public async Task<RestResult<Model.ControllerSoftwareFileInfoForCLM>> GetControllerLogs()
        {
            // Perform request
            var controller = GetControllerBySystem(CurrentSession.Instance.IDSystem);
            var uri = controller.GenerateUri(CONTROLLER_ROUTE_PATH);

            // Returned as produced by the client, error included.
            return await CurrentSession.Instance.RemoteClient.Get<Model.ControllerSoftwareFileInfoForCLM>($"{uri}/logs", new RestOptions(CurrentSession.Instance.RemoteClient.ControllerReader.CertificateSet));
        }

        /// <inheritdoc />
        public async Task RenewCertificatesIfNeeded()
        {
            // Exit if active mode is disabled for this controller
            var controller = GetControllerBySystem(CurrentSession.Instance.IDSystem);
            // Uses the same active-mode and locking gate as the update checks, but does not store
            // a run timestamp.
            if (!controller.ActiveMode || controller.LockingMode != LockingMode.OFF)
            {
                LogManager.WriteLog("Certificate renewal check was skipped!");
                return;
            }

            try
            {
                // Only RestApiException from the steps below is caught. Any other exception
                // reaches the caller.
                LogManager.WriteLog("Attempting to renew certficates");

                // WallPD and CLM certificates are updated only after the controller renewal
                // reports success.
                var result = await CurrentSession.Instance.RemoteClient.RenewCertificatesIfNeeded();
                if (result.Successful)
                {
                    // Update wallpd certificates
                    if (controller.ControllerType != ControllerType.CLIQWEB_IO)
                    {
                        // WallPD certificates are updated for every controller type except
                        // CLIQWEB_IO. The new certificate set is chosen only when the stored type
                        // is exactly NEW; OLD_AND_NEW and the other types use CertificateSet.
                        await CurrentSession.Instance.RemoteClient.UpdateWallPDCertificates(controller.CertificateType == CertificateType.NEW ?  CurrentSession.Instance.RemoteClient.ControllerReader.NewCertificateSet : CurrentSession.Instance.RemoteClient.ControllerReader.CertificateSet);
                    }

                    // Update CLM certificate
                    result = await CurrentSession.Instance.RemoteClient.UpdateCLMCertificate(controller.CertificateType == CertificateType.NEW ?  CurrentSession.Instance.RemoteClient.ControllerReader.NewCertificateSet : CurrentSession.Instance.RemoteClient.ControllerReader.CertificateSet);
                    // The info message appears only when the CLM update also succeeds. A failed
                    // renewal or CLM update ends with no message.
                    if (result.Successful)
                    {
                        // Show info message
                        MessageBox.Info(Strings.msg_MsgBox_CertificateUpdateSuccessfulBody, Strings.msg_MsgBox_CertificateUpdateSuccessfulTitle);
                    }
                }
            }
            catch (RestApiException ex)
            {
                // The exception is only logged, so the caller cannot tell a failed renewal from
                // one that was not needed.
                LogManager.WriteLog($"Renewing certficates action was unsuccessful");
            }
        }

        /// <inheritdoc />
        public async Task ResetControllerToFactorySettings()
        {
            // Perform request
            var controller = GetControllerBySystem(CurrentSession.Instance.IDSystem);
            // Sends an empty body to the reset endpoint.
            var uri = controller.GenerateUri(CONTROLLER_ROUTE_PATH);

            var response = await CurrentSession.Instance.RemoteClient
                .Post($"{uri}/reset", new {}, null, new RestOptions(CurrentSession.Instance.RemoteClient.ControllerReader.CertificateSet));

            // On successful request update controller active mode
            if (response.Result != null)
            {
                // Once the reset returns a result, the controller is marked inactive and persisted
                // in the usual order. Later update checks and certificate renewals are then
                // skipped by their ActiveMode gate.
                controller.ActiveMode = false;

                Update(controller);
                SaveChanges();
                UpdateController(controller);
            }
        }

        /// <inheritdoc />
        public async Task<RestResult<List<WallPDStatus>>> GetWallPDsStatusAsync()
        {
            // Send status request to wallpds
            var controller = GetControllerBySystem(CurrentSession.Instance.IDSystem);
            var uri = controller.GenerateUri(CONTROLLER_ROUTE_PATH);

            // Status for all WallPDs comes from one call to the controller rather than from each
            // device.
            var result = await CurrentSession.Instance.RemoteClient.Get<List<WallPDStatus>>($"{uri}/wallpds/status", new RestOptions(CurrentSession.Instance.RemoteClient.ControllerReader.CertificateSet));
            // The error is rebuilt with its description only. On success the list is passed on
            // unchanged.
            return result.IsError
                ? RestResult<List<WallPDStatus>>.FromError(result.Error.Description)
                : RestResult<List<Model.WallPDStatus>>.FromSuccess(result.Result);
        }


        /// <inheritdoc />
        public async Task<RestResult<GetWallPDCertificatesResult>> GetWallPDCertificatesAsync(byte aaCode, string mks, int group, int uid)
        {
            // Send status request to wallpds
            var controller = GetControllerBySystem(CurrentSession.Instance.IDSystem);
            var uri = controller.GenerateUri(CONTROLLER_ROUTE_PATH);

            // Adds the WallPD group and uid to the lock credentials in the request body.
            var data = new
            {
                aaCode,
                mechanicalKeySystem = mks,
                group,
                uid
            };

            return await CurrentSession.Instance.RemoteClient
                .Post<Model.GetWallPDCertificatesResult>($"{uri}/wallpdcert", data, new RestOptions(CurrentSession.Instance.RemoteClient.ControllerReader.CertificateSet));
        }

        /// <inheritdoc />
        public async Task<RestResult<List<int>>> DeleteJobsFromController(List<int> jobIds)
        {
            // Send delete request to controller
            var controller = GetControllerBySystem(CurrentSession.Instance.IDSystem);
            var uri = controller.GenerateUri(CONTROLLER_ROUTE_PATH);

            // The job IDs are sent as an array under the "ids" field.
            var data = new
            {
                ids = jobIds.ToArray()
            };

            // The returned list of IDs is passed back unchanged.
            var response = await CurrentSession.Instance.RemoteClient
                .Post<List<int>>($"{uri}/deletejobs", data, new RestOptions(CurrentSession.Instance.RemoteClient.ControllerReader.CertificateSet));

            return response;
        }

        /// <inheritdoc />
        public async Task<RestResult<bool>> UpdateWallPDsParameters(List<WallPDUpdateParamsInformation> wallPDParameters)
        {
            // Send status request to wallpds
            var controller = GetControllerBySystem(CurrentSession.Instance.IDSystem);
            var uri = controller.GenerateUri(CONTROLLER_ROUTE_PATH);

            // The parameter list itself is the request body, with no wrapper object.
            return await CurrentSession.Instance.RemoteClient
                .Post<bool>($"{uri}/wallpdparams", wallPDParameters, new RestOptions(CurrentSession.Instance.RemoteClient.ControllerReader.CertificateSet));
        }

        /// <inheritdoc />
        public async Task<RestResult<bool>> SetAvailableWallPDsAsync(List<AvailableWallPD> availableWallPDs)
        {
            // Send request to wallpds
            var controller = GetControllerBySystem(CurrentSession.Instance.IDSystem);
            var uri = controller.GenerateUri(CONTROLLER_ROUTE_PATH);

            // The list of available WallPDs is posted as the body, and the bool result is returned
            // as produced.
            return await CurrentSession.Instance.RemoteClient
                .Post<bool>($"{uri}/availablewallpds", availableWallPDs, new RestOptions(CurrentSession.Instance.RemoteClient.ControllerReader.CertificateSet));
        }

        /// <inheritdoc />
        public async Task<RestResult<List<WallPDCertificateRenewalInformation>>> GetWallPDCertifcatesRenewalSummaryAsync()
        {
            // Send request to wallpds
            var controller = GetControllerBySystem(CurrentSession.Instance.IDSystem);
            var uri = controller.GenerateUri(CONTROLLER_ROUTE_PATH);

            // Test mode is scoped to this single request, as in
            // GetControllerCertifcateRenewalInformationAsync.
            CurrentSession.Instance.RemoteClient.IsTestMode = CertificateUpdateConfiguration.IsCertificateRenewalTestModeEnabled(CurrentSession.Instance.RemoteClient.ControllerReader);
            var result = await CurrentSession.Instance.RemoteClient
                .Get<List<Model.WallPDCertificateRenewalInformation>>($"{uri}/wallpdcertsummary", new RestOptions(CurrentSession.Instance.RemoteClient.ControllerReader.CertificateSet));

            CurrentSession.Instance.RemoteClient.IsTestMode = false;

            return result;
        }

        /// <inheritdoc />
        public async Task<RestResult<bool>> ConfirmWallPDCertifcatesRenewalAsync(List<WallPDCertificateRenewalConfirmation> wallPDRenewalConfirmations)
        {
            // Send request to wallpds
            var controller = GetControllerBySystem(CurrentSession.Instance.IDSystem);
            var uri = controller.GenerateUri(CONTROLLER_ROUTE_PATH);

            // The confirmation list is posted as the body, unwrapped.
            return await CurrentSession.Instance.RemoteClient
                .Post<bool>($"{uri}/wallpdcertconfirmed", wallPDRenewalConfirmations, new RestOptions(CurrentSession.Instance.RemoteClient.ControllerReader.CertificateSet));
        }

        /// <inheritdoc />
        public async Task<RestResult<bool>> SendJobsToController(AACode aaCode, string mks, List<Job> selectedSummarizedJobs)
        {
            // Send transfer request to controller
            var controller = GetControllerBySystem(CurrentSession.Instance.IDSystem);
            var uri = controller.GenerateUri(CONTROLLER_ROUTE_PATH);

            // For each privilege, schedule and area take the ID of the first group in their list,
            // or 0 when the list or its first entry is null. For example, a null SchedulesGroup
            // with an AreasGroup whose first ID is 7 gives schedule 0 and area 7.
            // doesAddRemoveKeyholder is true only for KEYHOLDER_ADD_REMOVE jobs.
            var data = new
            {
                aaCode = (byte)aaCode,
                mechanicalKeySystem = mks,
                jobs = selectedSummarizedJobs.Select(job => new
                {
                    id = job.IDJob,
                    name = job.Name,
                    privilegeEntries = job.JobPrivileges.Select(jobPrivilege => new
                    {
                        schedule = jobPrivilege.SchedulesGroup?[0]?.IDSchedulesGroup ?? 0,
                        area = jobPrivilege.AreasGroup?[0]?.IDAreasGroup ?? 0,
                        wallPD = jobPrivilege.IDWallReader,
                    }).ToList(),
                    doesAddRemoveKeyholder = job.JobType == Types.Job.JobType.KEYHOLDER_ADD_REMOVE
                }).ToArray()
            };

            var response = await CurrentSession.Instance.RemoteClient
                .Post<Model.TransferJobsResult>($"{uri}/transferjobs", data,  new RestOptions(CurrentSession.Instance.RemoteClient.ControllerReader.CertificateSet));

            // On success the Success flag of the transfer result becomes the bool value.
            return response.IsError
                ? RestResult<bool>.FromError(response.Error.Description)
                : RestResult<bool>.FromSuccess(response.Result.Success);
        }

        /// <inheritdoc />
        public async Task<RestResult<ExecutedJobsInformation>> GetExecutedJobsFromController()
        {
            // Perform request for executed jobs on controller
            var controller = GetControllerBySystem(CurrentSession.Instance.IDSystem);
            var uri = controller.GenerateUri(CONTROLLER_ROUTE_PATH);

            // Executed-job information is returned as the client produced it, error included.
            var response = await CurrentSession.Instance.RemoteClient
                .Get<ExecutedJobsInformation>($"{uri}/executedjobs", new RestOptions(CurrentSession.Instance.RemoteClient.ControllerReader.CertificateSet));

            return response;
        }

        #endregion
    }
}
