/*
 * Pulls jobs back from the controller and reconciles them with the current system's locally stored
 * dynamic key jobs, runs controller APT pack and software upgrades, and pushes controller-derived
 * parameters to the system's wall PDs. Each method gets its services from the service locator,
 * reads the current system from ProgramContext, and reports through LogManager and
 * MessageDialogManager dialogs. The reconciliation removes entries from the job status list as it
 * matches them, so the counts shown afterwards describe only what was left unmatched.
 */
using ElvoTor.Actions.Base;
using ElvoTor.Actions.Interfaces;
using ElvoTor.CLIQApi.Interfaces;
using ElvoTor.Context;
using ElvoTor.DataModel;
using ElvoTor.DataModel.CylinderFirmwareUpgrade;
using ElvoTor.Parameters.Firmwares;
using ElvoTor.RemoteController.DataModel;
using ElvoTor.RestUtils;
using ElvoTor.Services.Interfaces;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.Views.Firmware;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace ElvoTor.Actions
{
    public partial class ControllerActions : ActionsBase, IControllerActions
    {
        /// <summary>
        /// Runs the ReceiveJobsFromController(true) overload first, then compares the controller's
        /// job statuses with the local jobs recorded as being in the controller, deletes or resends
        /// as needed, and shows a summary dialog.
        /// </summary>
        public async Task<bool> ReceiveJobsFromController()
        {
            LogManager.LogRemote("Beginning ReceiveJobsFromController (and delete the on received from the controller)");

            var m_ControllerService = ServiceLocator.Current.GetService<IControllersService>();
            var m_DynamicKeyJobsService = ServiceLocator.Current.GetService<IDynamicKeyJobsService>();

            //Scarico i lavori dal controller
            var m_ControllerJobCollection = await ReceiveJobsFromController(true);

            //Recupero gli stati dei lavori dal controller
            RestResult<List<ControllerJobStatusInformation>> m_GetJobStatuses = await m_ControllerService.GetJobStatusesFromController();

            // A null result, a non-OK status or null data returns false before anything is deleted
            // or resent, although the jobs have already been downloaded by the earlier call.
            if (m_GetJobStatuses == null || !m_GetJobStatuses.IsOK() || m_GetJobStatuses.Data == null)
            {
                LogManager.LogRemote("ReceiveJobsFromController: unable to read job statuses from the controller");
                return false;
            }

            var m_CurrentSystemDynamicKeyJobs = m_DynamicKeyJobsService
                .GetDynamicKeyJobsInControllerBySystem(ProgramContext.Current.System.CurrentSystem.ID);

            var m_CurrentSystemSentJobs = new List<ElvoTor.DataModel.Job>();
            var m_CurrentJobStatuses = new List<int>();

            // If the controller reports a status for a local job's ID, every status entry with
            // that ID is removed from the list; otherwise the job is queued for resending. For
            // example, with local jobs 5 and 7 and statuses for 5 and 9, the statuses left are [9]
            // and the resend list is [7].
            for (int i = 0; i < m_CurrentSystemDynamicKeyJobs.Count; i++)
            {
                if (m_GetJobStatuses.Data.Any(x => x.IDJob == m_CurrentSystemDynamicKeyJobs[i].ID))
                {
                    m_GetJobStatuses.Data.RemoveAll(x => x.IDJob == m_CurrentSystemDynamicKeyJobs[i].ID);
                }
                else
                {
                    m_CurrentSystemSentJobs.Add(m_CurrentSystemDynamicKeyJobs[i]);
                }
            }

            //Creo una collection che utilizzerò per eliminare dal controller gli lavori ricevuti dal controller
            if (m_GetJobStatuses.Data.Count > 0)
            {
                // The statuses still left belong to jobs the controller holds that match no local
                // in-controller job, so their IDs are collected and deleted from the controller.
                // In the example, job 9 is deleted. The delete result does not affect the message
                // or the return value.
                foreach (var m_GetJobStatus in m_GetJobStatuses.Data)
                {
                    m_CurrentJobStatuses.Add(m_GetJobStatus.IDJob);
                }

                LogManager.LogRemote("Elimino i lavori dal controller");
                //Cancello dal controller gli lavori ricevuti
                RestResult<List<int>> m_UpdateJobWithStatus = await m_ControllerService.DeleteJobsFromController(m_CurrentJobStatuses);
            }

            if (m_CurrentSystemSentJobs.Count > 0)
            {
                LogManager.LogRemote("Reinvio i lavori non ricevuti correttamente");
                // The resend uses the configured AA code and the current system number. Its
                // outcome does not change the summary dialog.
                RestResult<bool> m_SendJobToController = await m_ControllerService.SendJobsToController(ServiceLocator.Current.GetService<IConfigurationService>().GetConfigurationAACode(), ProgramContext.Current.System.CurrentSystem.SystemNumber, m_CurrentSystemSentJobs);
            }

            var m_DisplayMessage = LanguageManager["DynamicKeyReadComplete"] + Environment.NewLine;

            // Adds a line with the number of jobs from the earlier download when it is nonzero.
            // Because Data was trimmed in the loop, the next line's count covers only the leftover
            // statuses that were deleted, not every status read.
            if (m_ControllerJobCollection.Count > 0)
                m_DisplayMessage = m_DisplayMessage + Environment.NewLine + string.Format(LanguageManager["ReceivedJobsFromControllerThisSystem"], m_ControllerJobCollection.Count.ToString());

            // If we received 1 Job or more ...
            if (m_GetJobStatuses.Data.Count > 0)
                m_DisplayMessage = m_DisplayMessage + Environment.NewLine + string.Format(LanguageManager["ReceivedJobsFromControllerThisSystem"], m_GetJobStatuses.Data.Count.ToString());

            // Reports how many jobs were queued for resending, counted whether or not the send
            // succeeded.
            if (m_CurrentSystemSentJobs.Count > 0)
                m_DisplayMessage = m_DisplayMessage + Environment.NewLine + string.Format(LanguageManager["ReceivedJobsToControllerThisSystem"], m_CurrentSystemSentJobs.Count.ToString());

            LogManager.LogRemote("Ending ReceiveJobsFromController");
            MessageDialogManager.ShowInformation(m_DisplayMessage);

            // Always true once the steps have run; only a failure to read the job statuses is
            // reported through the return value.
            return true;
        }

        /// <summary>
        /// NotNeeded returns without a dialog, and Done shows a success message. Any other result
        /// is returned without a dialog, leaving any reporting to the caller.
        /// </summary>
        public async Task<ControllerSoftwareUpdateResult> UpgradeControllerAptPackIfNeeded()
        {
            var result = await ServiceLocator.Current.GetService<IControllersService>().UpdateControllerAptPackIfNeeded();

            if (result == ControllerSoftwareUpdateResult.NotNeeded)
                return result;

            if (result == ControllerSoftwareUpdateResult.Done)
                MessageDialogManager.ShowInformation(LanguageManager["ControllerSoftwareUpdate.Success"]);

            return result;
        }

        /// <summary>
        /// Only a NotNeeded result respects showMessageIfNotNeeded. Done shows a success dialog,
        /// and every other value is shown as a failure. All paths return the service's result
        /// unchanged.
        /// </summary>
        public async Task<ControllerSoftwareUpdateResult> UpgradeControllerSoftwareIfNeeded(bool showMessageIfNotNeeded)
        {
            var result = await ServiceLocator.Current.GetService<IControllersService>().UpdateControllerSoftwareIfNeeded();

            if (result == ControllerSoftwareUpdateResult.NotNeeded)
            {
                if (showMessageIfNotNeeded)
                    MessageDialogManager.ShowInformation(LanguageManager["ControllerSoftwareAlreadyUpToDate"]);

                return result;
            }

            if (result == ControllerSoftwareUpdateResult.Done)
            {
                MessageDialogManager.ShowInformation(LanguageManager["ControllerSoftware.UpdateSuccess"]);
                return result;
            }

            MessageDialogManager.ShowError(LanguageManager["ControllerSoftware.UpdateFailure"]);
            return result;
        }

        /// <summary>
        /// Builds one update request for each active remote PD of the current system that has a
        /// public or a private wall PD certificate, and skips PDs with neither. MKS comes from the
        /// current system, while the systemNumber argument goes only into parameter generation.
        /// </summary>
        public async Task<bool> UpdateRemotePDsParametersWithControllerCode(int systemNumber, bool showMessages)
        {
            LogManager.LogRemote("Remote Operation: trying to get the Controller Code ...");

            var MKS = ProgramContext.Current.System.CurrentSystem.SystemNumber;
            const byte FCode = (byte)ElvoTor.CLIQApi.Types.CLIQAPIFCode.WallPD;

            var ControllerService = ServiceLocator.Current.GetService<IControllersService>();
            var RemotePDService = ServiceLocator.Current.GetService<IRemotePDsService>();
            var CLIQApi = ServiceLocator.Current.GetService<ICLIQAPI>();

            //Recupero tutti i remote pd attuali del sistema attuale
            var currentSystemRemotePDs = RemotePDService.GetActiveRemotePDsBySystem(ProgramContext.Current.System.CurrentSystem.ID);

            var wallPDRequests = new List<WallPDUpdateParamsInformation>();

            int m_RemotePdCount = currentSystemRemotePDs.Count;
            for (int i = 0; i < m_RemotePdCount; i++)
            {
                if ((currentSystemRemotePDs[i].WallPDCertificate != null) || (currentSystemRemotePDs[i].WallPDCertificatePrivate != null))
                {
                    WallPDUpdateParamsInformation requestWallPDUPdate = new WallPDUpdateParamsInformation();

                    // The AA code is read from configuration for each request and cast to byte.
                    requestWallPDUPdate.AACode = (byte)ServiceLocator.Current.GetService<IConfigurationService>().GetConfigurationAACode().Value;
                    requestWallPDUPdate.MKS = MKS;
                    requestWallPDUPdate.FCode = FCode;
                    requestWallPDUPdate.Group = currentSystemRemotePDs[i].CLIQGroup;
                    requestWallPDUPdate.UID = currentSystemRemotePDs[i].CLIQUID;
                    // The parameters depend on the current system ID, the systemNumber argument,
                    // this PD and the controller for the current system, which is looked up again
                    // on each iteration.
                    requestWallPDUPdate.UpdateParameters = GenerateRemoteControllerConfigurationParameters(ProgramContext.Current.System.CurrentSystem.ID, systemNumber, currentSystemRemotePDs[i], ControllerService.GetControllerBySystem(ProgramContext.Current.System.CurrentSystem.ID));

                    wallPDRequests.Add(requestWallPDUPdate);
                }
            }

            // The call is made with the list whatever its size, including when no PD qualified.
            var WallPDUpdateParamsResult = await ControllerService.UpdateWallPDsParameters(wallPDRequests);

            LogManager.LogRemote("Remote Operation Result: " + WallPDUpdateParamsResult.StatusCode.ToString());

            // When the status is OK, the success dialog is shown but the method returns the
            // service's Data flag, which can itself be false. A non-OK status returns false and
            // shows its not-success text as an information dialog.
            if (WallPDUpdateParamsResult.IsOK())
            {
                if (showMessages)
                    MessageDialogManager.ShowInformation(LanguageManager["UpdateRemotePDsWithControllerCodeSuccess"]);

                return WallPDUpdateParamsResult.Data;
            }

            if (showMessages)
                MessageDialogManager.ShowInformation(LanguageManager["UpdateRemotePDsWithControllerCodeNotSuccess"]);

            return false;
        }
    }
}
