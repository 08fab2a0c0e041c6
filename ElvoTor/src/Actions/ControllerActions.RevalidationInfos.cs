/*
 * Builds revalidation jobs for dynamic electronic keys and sends them to the controllers service,
 * either for one key by id or for every revalidable key of the current system. Each job gets a
 * fresh GUID and a parameter string encrypted with the system's common update key, and it carries
 * the AA code, system number and the key's CLIQ identifiers and end of revalidation. The
 * single-key path sends one request per key. The list path bundles all keys into one request and,
 * on success, asks the service to delete revalidation jobs before passing the list on. Both paths
 * read the system ID and number from ProgramContext.Current.System.CurrentSystem, take the AA code
 * from aaCodeActions, and can hand the built list to UpdateUpdateKeyRevalidationInfosAsync.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using ElvoTor.Actions.Base;
using ElvoTor.Actions.Interfaces;
using ElvoTor.Context;
using ElvoTor.DataModel;
using ElvoTor.RemoteController.DataModel;
using ElvoTor.RestUtils;
using ElvoTor.Services.Interfaces;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.Utils.Security;
using ElvoTor.CLIQApi.Interfaces;

namespace ElvoTor.Actions
{
    public partial class ControllerActions : ActionsBase, IControllerActions
    {
        /// <summary>
        /// Returns false when no key matches id or when the request is not OK; otherwise it returns
        /// the response's Data flag. Services are resolved through ServiceLocator on each call.
        /// </summary>
        public async Task<bool> SetDynamicKeyJobRevalidationInfoAsync(int id, bool updateController, bool showMessages = false)
        {
            LogManager.LogRemote("======== Dynamic Key Revalidate ========");

            IControllersService controllersService = ServiceLocator.Current.GetService<IControllersService>();
            IElectronicKeysService electronicKeysService = ServiceLocator.Current.GetService<IElectronicKeysService>();
            ICLIQAPI cliqAPI = ServiceLocator.Current.GetService<ICLIQAPI>();

            // The lookup is scoped by the current system's ID together with id; a null result is
            // handled by the check below.
            ElectronicKey dynamicKey = electronicKeysService.GetElectronicKeyByID(ProgramContext.Current.System.CurrentSystem.ID, id);

            // Get CommonUpdateKey
            ProtectedBytes commonUpdateKey = cliqAPI.Systems.GetCommonUpdateKey(ProgramContext.Current.System.CurrentSystem.ID);

            // A missing key ends the method with false, and no request is sent and no message is
            // shown.
            if (dynamicKey == null)
                return false;

            // Generate Job Guid
            Guid jobGuid = Guid.NewGuid();
            // The same GUID string goes into the encrypted payload, the request and the list
            // entry, so all three refer to one job.
            string jobGuidString = jobGuid.ToString();

            // Generate Encrypted Parameter Data
            string encryptedData = EncryptParameterData(aaCodeActions.GetConfigurationAACode().Value,
                                                        ProgramContext.Current.System.CurrentSystem.SystemNumber,
                                                        dynamicKey.CLIQFCode,
                                                        dynamicKey.CLIQGroup,
                                                        dynamicKey.CLIQUID,
                                                        dynamicKey.EndRevalidation,
                                                        jobGuidString,
                                                        commonUpdateKey);

            // Send Request
            RestResult<bool> jobCreationResult = await controllersService.SetElectronicKeyRevalidationInfoAsync(aaCodeActions.GetConfigurationAACode().Value,
                                                                                                    ProgramContext.Current.System.CurrentSystem.SystemNumber,
                                                                                                    dynamicKey.CLIQFCode,
                                                                                                    dynamicKey.CLIQGroup,
                                                                                                    dynamicKey.CLIQUID,
                                                                                                    dynamicKey.Revalidable,
                                                                                                    dynamicKey.EndRevalidation,
                                                                                                    jobGuidString,
                                                                                                    encryptedData);

            // Logs the HTTP status code whether or not the request succeeded.
            LogManager.LogRemote("Set Revalidation Info Job Status Code: " + jobCreationResult.StatusCode.ToString());

            // Only on an OK result is a one-element list built, in the same shape the batch method
            // builds for many keys.
            if (jobCreationResult.IsOK())
            {
                List<RevalidableElectronicKey> revalidableElectronicKeySendList = new List<RevalidableElectronicKey>();

                // Holds the same values that were encrypted; the key's Revalidable flag goes only
                // into the request above, not into this entry.
                revalidableElectronicKeySendList.Add(new RevalidableElectronicKey(aaCodeActions.GetConfigurationAACode().Value,
                                                                                ProgramContext.Current.System.CurrentSystem.SystemNumber,
                                                                                dynamicKey.CLIQFCode,
                                                                                dynamicKey.CLIQGroup,
                                                                                dynamicKey.CLIQUID,
                                                                                dynamicKey.EndRevalidation,
                                                                                jobGuidString,
                                                                                encryptedData));

                // The list reaches UpdateUpdateKeyRevalidationInfosAsync only when
                // updateController is true.
                if (updateController)
                    UpdateUpdateKeyRevalidationInfosAsync(revalidableElectronicKeySendList);

                // The confirmation appears only when showMessages is true.
                if (showMessages)
                    MessageDialogManager.ShowInformation(LanguageManager["dynamickeyviewmodel_wizard_electronickey_revalidation_job_created_message"]);

                // An OK response whose Data is false still makes the method return false.
                return jobCreationResult.Data;
            }

            // Reached only when the request was not OK; this message is shown whatever
            // showMessages holds.
            MessageDialogManager.ShowInformation(LanguageManager["dynamickeyviewmodel_wizard_electronickey_revalidation_job_not_created_message"]);

            return false;
        }

        /// <summary>
        /// Sends one request that holds a job for every revalidable key of the current system, and
        /// returns false if that request fails. When updateController is true, the returned flag
        /// comes from the job deletion call instead.
        /// </summary>
        public async Task<bool> SetDynamicKeyJobsRevalidationInfosAsync(bool useTaskList, bool updateController = true)
        {
            LogManager.LogRemote("======== Dynamic Key Job Revalidate List ========");

            IControllersService controllersService = ServiceLocator.Current.GetService<IControllersService>();
            IElectronicKeysService electronicKeysService = ServiceLocator.Current.GetService<IElectronicKeysService>();
            ICLIQAPI cliqAPI = ServiceLocator.Current.GetService<ICLIQAPI>();

            // If no key is revalidable, the loop does nothing and an empty list is still sent.
            ObservableCollection<ElectronicKey> dynamicKeys = electronicKeysService.GetRevalidableElectronicKeysBySystem(ProgramContext.Current.System.CurrentSystem.ID);

            // Create Job with ELK-Identifcation-Numbers
            List<RevalidableElectronicKey> revalidableElectronicKeySendList = new List<RevalidableElectronicKey>();

            // Get CommonUpdateKey
            ProtectedBytes commonUpdateKey = cliqAPI.Systems.GetCommonUpdateKey(ProgramContext.Current.System.CurrentSystem.ID);

            // The common update key is fetched once before the loop and shared, while each key
            // gets its own GUID and its own encrypted data.
            foreach (ElectronicKey dynamicKey in dynamicKeys)
            {
                // Generate Job Guid
                Guid jobGuid = Guid.NewGuid();
                string jobGuidString = jobGuid.ToString();

                // Generate Encrypted Parameter Data
                string encryptedData = EncryptParameterData(aaCodeActions.GetConfigurationAACode().Value,
                                                            ProgramContext.Current.System.CurrentSystem.SystemNumber,
                                                            dynamicKey.CLIQFCode,
                                                            dynamicKey.CLIQGroup,
                                                            dynamicKey.CLIQUID,
                                                            dynamicKey.EndRevalidation,
                                                            jobGuidString,
                                                            commonUpdateKey);

                revalidableElectronicKeySendList.Add(new RevalidableElectronicKey(aaCodeActions.GetConfigurationAACode().Value,
                                                                                ProgramContext.Current.System.CurrentSystem.SystemNumber,
                                                                                dynamicKey.CLIQFCode,
                                                                                dynamicKey.CLIQGroup,
                                                                                dynamicKey.CLIQUID,
                                                                                dynamicKey.EndRevalidation,
                                                                                jobGuidString,
                                                                                encryptedData));
            }

            // Logs the number of entries built, which equals the number of revalidable keys.
            LogManager.LogRemote("Revalidable-ELK Info Count to sending: " + revalidableElectronicKeySendList.Count.ToString());

            // Send Request
            RestResult<bool> jobCreationResult = await controllersService.SetElectronicKeysForRevalidationAsync(revalidableElectronicKeySendList);

            LogManager.LogRemote("Create Job Status Code: " + jobCreationResult.StatusCode.ToString());

            // A failed creation returns false before any deletion or controller update is tried.
            if (!jobCreationResult.IsOK())
                return false;

            if (updateController)
            {
                // The result variable is reused, so from here on it holds the deletion response
                // and no longer the creation response.
                jobCreationResult = await controllersService.DeleteRevalidationJobs();

                if (jobCreationResult.IsOK())
                    UpdateUpdateKeyRevalidationInfosAsync(revalidableElectronicKeySendList);
            }

            // For example, if creation is OK and updateController is false, this returns the
            // creation's Data. If updateController is true and deletion is not OK, it returns the
            // deletion's Data, and the list is never passed on.
            return jobCreationResult.Data;
        }
    }
}
