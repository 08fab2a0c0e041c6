/*
 * Talks to the controller through the services it pulls from the ServiceLocator, and updates local
 * records from the controller's answers. Reading the status is the main path: if the controller is
 * not yet locked, it is locked, then software and apt pack updates run, wall PD statuses are
 * refreshed and lost or broken keys are sent. After that, renewed certificates and a changed IP
 * address are written back. Other entry points copy remote key update times into stored keys, read
 * the revalidated keys report, and save the controller's log file under the logs folder after
 * checking that its path stays inside that folder.
 */
using ElvoTor.Commands;
using ElvoTor.Commands.Updates;
using ElvoTor.Context;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.Utils.Extensions;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;

using ElvoTor.DataModel;
using System.Net;
using System.IO.Compression;
using Newtonsoft.Json;
using System.IO;
using ElvoTor.CLIQApi.Interfaces;
using ElvoTor.RemoteController.DataModel;
using System.Security.Cryptography.X509Certificates;
using ElvoTor.Managers.Logs.Interfaces;
using System.Timers;
using ElvoTor.RestUtils;
using ElvoTor.Services.Interfaces;
using ElvoTor.Actions.Interfaces;
using ElvoTor.Actions.Base;
using ElvoTor.Services;

namespace ElvoTor.Actions
{
    public partial class ControllerActions : ActionsBase, IControllerActions
    {
        public async Task<ControllerStatus> GetControllerFirmwareVersion()
        {
            LogManager.LogRemote("Getting the Controller Firmware Version...");

            IControllersService controllersService = ServiceLocator.Current.GetService<IControllersService>();
            IRemotePDsService remotePDsService = ServiceLocator.Current.GetService<IRemotePDsService>();
            ICLIQAPI cliqApiService = ServiceLocator.Current.GetService<ICLIQAPI>();
            // The controller record for the current system is loaded up front, because the update
            // and IP steps below change it and save it through the same service.
            Controller controller = controllersService.GetControllerBySystem(ProgramContext.Current.System.CurrentSystem.ID);

            RestResult<ControllerStatus> getStatusResult = await controllersService.GetControllerStatusAsync();

            LogManager.LogRemote($"STATUS RESULT: {getStatusResult.StatusCode.ToString()}");

            if (getStatusResult.IsOK())
            {
                // The lock, update, wall PD and lost key steps run only when the status reports
                // the controller unlocked. An already locked controller goes straight on to the
                // certificate and IP checks.
                if (!getStatusResult.Data.Locked)
                {
                    LogManager.LogRemote("LOCKING To Controller...");

                    // Lock the Access to the Controller
                    bool locked = await LockController();

                    if (locked)
                    {
                        // The returned status is flagged as locked so the caller sees the lock
                        // this call just took.
                        getStatusResult.Data.Locked = true;
                        ControllerSoftwareUpdateResult updateResult = await UpdateControllerSoftwareIfNeeded(false);

                        // LastControllerCheck is stamped only when the software update reports
                        // Done. Any other result leaves the previous check time in place.
                        if (updateResult == ControllerSoftwareUpdateResult.Done)
                        {
                            controller.LastControllerCheck = DateTime.Now;
                            controllersService.UpdateController(controller);
                        }

                        // The apt pack update runs whatever the software update returned.
                        updateResult = await UpdateControllerAptPackIfNeeded();

                        // after updating everything needed.. we need to get the Wall PD Statuses...
                        await SetAvailableWallPDsAsync();

                        // Now we send the lost keys

                        IElectronicKeysService electronicKeysService = ServiceLocator.Current.GetService<IElectronicKeysService>();
                        // The list is built from the controller's IDSystem rather than the current
                        // system ID used to load the controller.
                        ObservableCollection<ElectronicKey> keys = electronicKeysService.GetLostBrokenElectronicKeysBySystem(controller.IDSystem);

                        await SendLostKeysAsync(keys.ToList<ElectronicKey>());
                    }
                }

                // If a certificate was renewed, we should update the Key value on CLIQ Web API too
                if (getStatusResult.Data.ControllerCertificateRenewed || getStatusResult.Data.CLMCertificateRenewed || getStatusResult.Data.WallPDCertificatesRenewed)
                {
                    // This runs whether or not the lock above was taken, as long as any of the
                    // three renewed flags is set.
                    await RenewCLIQCertificatesAsync(getStatusResult, controller);
                }

                // Update the IPAddress
                if (!String.IsNullOrEmpty(getStatusResult.Data.IPAddress))
                {
                    // The record is saved only when the reported address is non-empty and differs
                    // from the stored one.
                    if (getStatusResult.Data.IPAddress != controller.IPAddress)
                    {
                        controller.IPAddress = getStatusResult.Data.IPAddress;
                        controllersService.UpdateController(controller);
                    }
                }

                return getStatusResult.Data;
            }
            else
            {
                // On a failed status call, a new ControllerStatus made from false, zero and empty
                // arguments is returned instead of null.
                return new ControllerStatus(false, false, 0, "", false, false, false, "");
            }
        }

        public async Task GetRevalidatedAccessTokenKeysInformation()
        {
            LogManager.LogRemote("Getting Revalidate Keys from Controller History...");

            // The request is keyed by the configured AA code and the current system's
            // SystemNumber.
            RestResult<List<KeyRemoteUpdatedInformation>> remoteUpdateResult = await ServiceLocator.Current.GetService<IControllersService>().GetRemoteUpdatedKeys(ServiceLocator.Current.GetService<IConfigurationService>().GetConfigurationAACode(), ProgramContext.Current.System.CurrentSystem.SystemNumber);

            LogManager.LogRemote($"REMOTEUPDATE GET RESULT: {remoteUpdateResult.StatusCode.ToString()}");

            if (remoteUpdateResult.IsOK())
            {
                if (remoteUpdateResult.Data.Count > 0)
                {
                    IElectronicKeysService electronicKeysService = ServiceLocator.Current.GetService<IElectronicKeysService>();
                    // Local lookups use the system ID, not the SystemNumber sent in the request
                    // above.
                    int bookID = ProgramContext.Current.System.CurrentSystem.ID;

                    foreach (KeyRemoteUpdatedInformation keyRemote in remoteUpdateResult.Data)
                    {
                        // The key is looked up by group and UID within the current system. Keys
                        // not stored locally are skipped.
                        ElectronicKey key = electronicKeysService.GetElectronicKeyByCLIQOIdentity(bookID, keyRemote.Group, keyRemote.UID);

                        // A key whose stored LastRemoteUpdate already equals the remote time is
                        // skipped, so running this again causes no new writes.
                        if (key != null && keyRemote.UpdatedDateTime != key.LastRemoteUpdate)
                        {
                            key.LastRemoteUpdate = keyRemote.UpdatedDateTime;
                            new UpdateElectronicKeyCommand().Execute(key);
                        }
                    }
                }
            }
        }

        public async Task<RevalidatedKeysInformation> GetRevalidatedKeysInformation()
        {
            LogManager.LogRemote("Getting Revalidate Keys from Controller...");

            RestResult<RevalidatedKeysControllerInformation> remoteUpdateResult = await ServiceLocator.Current.GetService<IControllersService>().GetRevalidatedKeysReportAsync();

            LogManager.LogRemote($"GET REVALIDATED KEYS RESULT: {remoteUpdateResult.StatusCode.ToString()}");

            if (remoteUpdateResult.IsOK())
            {
                List<RevalidatedKey> list = new List<RevalidatedKey>();

                // The report's array is copied item by item into a list for
                // RevalidatedKeysInformation. The array length is read once, at the start.
                for (int x = 0, l = remoteUpdateResult.Data.RevalidatedKeys.Length; x < l; x++)
                {
                    list.Add(remoteUpdateResult.Data.RevalidatedKeys[x]);
                }

                RevalidatedKeysInformation info = new RevalidatedKeysInformation()
                {
                    TransactionID = remoteUpdateResult.Data.TransactionID,
                    RevalidatedKeys = list
                };

                return info;
            }

            // A failed request gives null, so callers must check for it before reading
            // TransactionID.
            return null;
        }

        /// <summary>
        /// The log file arrives as base64 content with a file name. It is written under the logs
        /// folder, and the outcome is shown to the user in a dialog rather than returned.
        /// </summary>
        public async void GetControllerLogs()
        {
            LogManager.LogRemote("Getting logs from Controller...");

            // Get Controller Logs Info
            IControllersService controllersService = ServiceLocator.Current.GetService<IControllersService>();

            RestResult<ControllerSoftwareFileInfoForCLM> getControllerLogsResult = await controllersService.GetControllerLogs();

            LogManager.LogRemote($"GET CONTROLLER LOGS STATUS RESULT: {getControllerLogsResult.StatusCode.ToString()}");

            if (getControllerLogsResult.IsOK())
            {
                string logsLocation = LocationManager.GetLogsLocation();
                // Path.GetFileName drops any directory part of the reported name, so "sub/ctl.log"
                // becomes "ctl.log". A null name becomes empty, which leaves logFilePath equal to
                // the logs folder itself.
                string logFilePath = Path.Combine(logsLocation, Path.GetFileName(getControllerLogsResult.Data.Filename ?? String.Empty));

                // For an empty name, or a name such as "..", the combined path does not resolve to
                // a file below the folder. The no-logs message is shown and nothing is written.
                if (!IsFileInsideFolder(logsLocation, logFilePath))
                {
                    MessageDialogManager.ShowInformation(LanguageManager[LanguageResources.ControllerLogs_NoLogsAvailable]);
                    return;
                }

                if (File.Exists(logFilePath))
                {
                    File.Delete(logFilePath);
                }

                // FileMode.CreateNew throws if the file exists, which is why any previous copy is
                // deleted just before this.
                using (FileStream fileStream = new FileStream(logFilePath, FileMode.CreateNew, FileAccess.ReadWrite))
                {
                    // Convert.FromBase64String throws a FormatException if the content is not
                    // valid base64.
                    byte[] fileContentBinary = Convert.FromBase64String(getControllerLogsResult.Data.FileContent);
                    fileStream.Write(fileContentBinary, 0, fileContentBinary.Length);
                }

                // Send a message indicating Success
                MessageDialogManager.ShowInformation(LanguageManager[LanguageResources.ControllerLogs_GettingLogsSuccessfully]);
            }
            else
            {
                // Send a message indicating No Logs Available.
                MessageDialogManager.ShowInformation(LanguageManager[LanguageResources.ControllerLogs_NoLogsAvailable]);
            }
        }

        private static bool IsFileInsideFolder(string folder, string filePath)
        {
            // The base is made absolute and given exactly one trailing separator. For example,
            // "C:\Logs" and "C:\Logs\" both become "C:\Logs\". An empty folder falls back to the
            // working directory.
            string baseFull = Path.GetFullPath(String.IsNullOrEmpty(folder) ? "." : folder)
                .TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
            string fileFull = Path.GetFullPath(filePath);

            // "C:\Logs\ctl.log" passes because it is longer than the base and starts with it.
            // "C:\Logs" fails on length, "C:\" (from "C:\Logs\..") fails on length too, and
            // "C:\LogsX\a" fails the prefix test because of the trailing separator. Case is
            // ignored when comparing.
            return fileFull.Length > baseFull.Length && fileFull.StartsWith(baseFull, StringComparison.OrdinalIgnoreCase);
        }
    }
}
