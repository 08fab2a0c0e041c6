/*
 * Runs the remote-controller locking workflow and supporting network helpers for
 * ControllerActions. Locking is two-phase: the controller's certificate is fetched and stored as a
 * temporary file and its CA is installed, then the lock is confirmed, the controller restarted and
 * the file renamed to .p12. The new thumbprint and expiry are saved to the local controller
 * record. The check path pauses the connection status timer while it runs, and pings share a
 * semaphore so concurrent network-scan calls are throttled.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.NetworkInformation;
using System.Security.Cryptography.X509Certificates;
using System.Threading.Tasks;
using ElvoTor.Actions.Base;
using ElvoTor.Actions.Interfaces;
using ElvoTor.Context;
using ElvoTor.Managers.Locations.Interfaces;
using ElvoTor.Messages.Remote;
using ElvoTor.RemoteController.DataModel;
using ElvoTor.RestUtils;
using ElvoTor.Services.Interfaces;
using ElvoTor.UIModel.ViewProgressTasks;
using ElvoTor.Utils.Certificates;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.Utils.Instances;

namespace ElvoTor.Actions
{
    public partial class ControllerActions : ActionsBase, IControllerActions
    {
        /// <summary>
        /// Logs the request and the HTTP status code, then returns the status list only when the
        /// result is OK; otherwise it returns null, so callers must treat null as failure rather
        /// than as an empty list.
        /// </summary>
        public async Task<List<WallPDStatus>> GetWallPDsStatusAsync()
        {
            LogManager.LogRemote(LanguageManager[982]);

            Services.Interfaces.IControllersService controllersService = ServiceLocator.Current.GetService<Services.Interfaces.IControllersService>();

            DataModel.Controller localController = controllersService.GetControllerBySystem(ProgramContext.Current.System.CurrentSystem.ID);

            RestResult<List<WallPDStatus>> result = await controllersService.GetWallPDsStatusAsync();

            LogManager.LogRemote(LanguageManager[983] + result.StatusCode.ToString());

            if (result.IsOK())
            {
                LogManager.LogRemote(LanguageManager[985] + result.Data.Count.ToString());
                return result.Data;
            }

            return null;
        }

        /// <summary>
        /// Returns true only when the process runs as administrator and the LockController progress
        /// view has been started with CheckController as its work.
        /// </summary>
        public async Task<bool> CheckControllerLockAsync()
        {
            bool result = false;
            MessageManager.Send(new PauseConnectionStatusTimerRequestMessage());

            if (!new ApplicationInstanceUtils().IsAdministrator())
            {
                // The notice is shown at most once, because the flag is cleared right after it.
                if (ProgramContext.Current.Remote.ShowRunAsAdmin)
                    MessageDialogManager.ShowInformation(LanguageManager[1239]);

                ProgramContext.Current.Remote.ShowRunAsAdmin = false;
            }
            else
            {
                ServiceLocator.Current.GetService<IProgressViewActions>().ShowProgressView(ViewProgressTaskIDs.LockController, LanguageManager[512], false, LanguageManager[1243], () =>
                {
                    CheckController();
                }, true);

                // Set as soon as ShowProgressView returns; nothing here inspects what
                // CheckController did.
                result = true;
            }

            // Sent on both branches so the timer paused above is restarted.
            MessageManager.Send(new ResumeConnectionStatusTimerRequestMessage());

            return result;
        }

        /// <summary>
        /// Returns the lock data on success and null on every failure path, each of which first
        /// shows an information dialog and closes the LockController progress view.
        /// </summary>
        public async Task<LockControllerResult> LockControllerAsync(byte chosenController, string chosenLocation)
        {
            IProgressViewActions progressViewActions = ServiceLocator.Current.GetService<IProgressViewActions>();

            IControllersService controllersService = ServiceLocator.Current.GetService<IControllersService>();
            // This record receives the new server certificate thumbprint and expiry once the lock
            // is confirmed.
            DataModel.Controller localController = controllersService.GetControllerBySystem(ProgramContext.Current.System.CurrentSystem.ID);

            LogManager.LogRemote(LanguageManager[1247]);

            RestResult<LockControllerResult> lockControllerResult = await controllersService.LockControllerAsync(chosenController, chosenLocation);

            LogManager.LogRemote(LanguageManager[1248] + lockControllerResult.StatusCode.ToString());

            if (lockControllerResult.IsOK())
            {
                LogManager.LogRemote(LanguageManager[1249]);

                ILocationManager locationManager = ServiceLocator.Current.GetService<ILocationManager>();

                try
                {
                    // Empties the remote certificates directory, deleting files and subdirectories
                    // recursively, so only the incoming certificate is left there.
                    string certificateDirectory = locationManager.GetRemoteCertificatesLocation();

                    DirectoryInfo info = new DirectoryInfo(certificateDirectory);
                    foreach (FileInfo file in info.GetFiles())
                    {
                        file.Delete();
                    }

                    foreach (DirectoryInfo subDirectory in info.GetDirectories())
                    {
                        Directory.Delete(subDirectory.FullName, true);
                    }

                    // The name keeps the controller's base name with a .tmp extension, e.g.
                    // "ctrl.p12" becomes "ctrl.tmp"; it stays temporary until the lock is
                    // confirmed.
                    string certificateFile = Path.GetFileNameWithoutExtension(lockControllerResult.Data.CLMCertificateFilename) + ".tmp";

                    string localCertificateFile = Path.Combine(certificateDirectory, certificateFile);

                    // FileMode.CreateNew throws if the file exists; the directory cleanup above
                    // avoids that.
                    using (FileStream fs = new FileStream(localCertificateFile, FileMode.CreateNew, FileAccess.ReadWrite))
                    {
                        Byte[] certificateContent = Convert.FromBase64String(lockControllerResult.Data.CertificateContent);

                        fs.Write(certificateContent, 0, certificateContent.Length);
                    }

                    // A failed CA install throws so the catch block logs it, shows the failure
                    // dialog and returns null.
                    if (!CertificateUtils.InstallCAInRootStore(lockControllerResult.Data.CAContent))
                    {
                        throw new Exception();
                    }

                    LogManager.LogRemote(LanguageManager[1250]);

                    // The confirmation is sent only after the certificate file and CA are both in
                    // place.
                    RestResult<bool> lockConfirmationResult = await controllersService.LockControllerConfirmedAsync(chosenController, chosenLocation);

                    LogManager.LogRemote(LanguageManager[1251] + lockConfirmationResult.StatusCode.ToString());

                    if (lockConfirmationResult.IsOK())
                    {
                        LogManager.LogRemote(LanguageManager[1252]);

                        await controllersService.RestartControllerAsync();

                        // The rename happens after the restart is awaited; following the example,
                        // "ctrl.tmp" becomes "ctrl.p12".
                        File.Move(localCertificateFile, Path.ChangeExtension(localCertificateFile, "p12"));

                        LogManager.LogRemote(LanguageManager[1253]);

                        // The certificate is decoded again from the same base64 content only to
                        // read its expiry date, which DateTime.Parse converts using the current
                        // culture.
                        X509Certificate2 controllerCertificate = new X509Certificate2(Convert.FromBase64String(lockControllerResult.Data.CertificateContent), "");

                        localController.ServerCertificateThumbprint = lockControllerResult.Data.ControllerCertificateThumbprint;
                        localController.ServerCertificateExpirationDate = DateTime.Parse(controllerCertificate.GetExpirationDateString());

                        controllersService.UpdateController(localController);

                        ProgramContext.Current.Remote.ControllerCertificateThumbprint = lockControllerResult.Data.ControllerCertificateThumbprint;
                    }
                    else
                    {
                        // A refused confirmation removes the temporary file and throws into the
                        // shared failure handling.
                        File.Delete(localCertificateFile);

                        throw new Exception();
                    }

                    // Runs only after a confirmed lock, once the controller record has been
                    // updated.
                    ServiceLocator.Current.GetService<IBackupActions>().DoSystemBackup(true, "");

                    LogManager.LogRemote(LanguageManager[1254]);

                    MessageDialogManager.ShowInformation(LanguageManager[1255]);

                    progressViewActions.CloseViewProgress(ViewProgressTaskIDs.LockController);

                    return lockControllerResult.Data;
                }
                catch (Exception ex)
                {
                    LogManager.LogException(ex);

                    MessageDialogManager.ShowInformation(LanguageManager[1256]);

                    progressViewActions.CloseViewProgress(ViewProgressTaskIDs.LockController);

                    return null;
                }
            }

            // Reached when the initial lock request is not OK; nothing has been written locally
            // yet.
            MessageDialogManager.ShowInformation(LanguageManager[1256]);

            progressViewActions.CloseViewProgress(ViewProgressTaskIDs.LockController);

            return null;
        }

        /// <summary>
        /// Each call waits on the shared semaphore, then lets the ScanNetwork task cancel if needed
        /// and updates its progress bar with the given maximum and value before pinging.
        /// </summary>
        private async Task PingAddressAsync(int progressMaximum, int progressValue, string address)
        {
            await semaphore.WaitAsync();

            ServiceLocator.Current.GetService<IProgressViewActions>().CancelIfNeeded(ViewProgressTaskIDs.ScanNetwork);
            ServiceLocator.Current.GetService<IProgressViewActions>().SetProgressViewProgressBarData(ViewProgressTaskIDs.ScanNetwork, 0, progressMaximum, progressValue);

            try
            {
                using (Ping ping = new Ping())
                {
                    try
                    {
                        // Uses a 100 ms timeout; the reply and any exception are discarded, so the
                        // call itself reports nothing about reachability.
                        await ping.SendPingAsync(address, 100);
                    }
                    catch
                    {
                    }
                }
            }
            finally
            {
                // Released in finally so the next waiting ping can proceed even when the ping
                // throws.
                semaphore.Release();
            }
        }
    }
}
