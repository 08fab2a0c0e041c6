/*
 * Checks a local controller software folder for an update file whose name carries a major and
 * minor version, compares it with the version the controller reports, and runs the upload under a
 * progress view when the file is newer. The upload posts the update and rollback ordering files,
 * then sends a rollback setting request, then polls the controller version to confirm the new
 * major and minor numbers. The outcome travels through an UpdateControllerSoftwareResultParameter
 * in the parameter manager: UpdateControllerSoftware adds it, and UpdateControllerSoftwareIfNeeded
 * reads it after the progress view call returns. A separate method posts wall PD parameter updates
 * and wraps the response status and data.
 */
using ElvoTor.Actions.Interfaces;
using ElvoTor.DataModel;
using ElvoTor.Managers.Locations.Interfaces;
using ElvoTor.Managers.Logs.Interfaces;
using ElvoTor.Managers.Parameters.Interfaces;
using ElvoTor.Utils;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.Services.Base;
using ElvoTor.Services.Interfaces;
using ElvoTor.UIModel.ViewProgressTasks;
using ElvoTor.RestUtils;
using ElvoTor.RemoteController.DataModel;
using ElvoTor.Parameters.Remote;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;

namespace ElvoTor.Services
{
    internal sealed partial class ControllersService : DataServiceBase<Controller, int>, IControllersService
    {
        #region Public methods

        #region Common

        /// <summary>
        /// Runs as the progress view's task. The outcome of the update is stored as an
        /// UpdateControllerSoftwareResultParameter; the returned bool is false only when an
        /// exception reaches the catch block.
        /// </summary>
        public async Task<bool> UpdateControllerSoftware(string orderingFilePath, int majorVersionToUpdate, int minorVersionToUpdate)
        {
            try
            {
                IParameterManager parameterManager = ServiceLocator.Current.GetService<IParameterManager>();

                // Both ordering files go to the controller in a single POST as a two-element
                // array, with the update file first and the rollback file second.
                List<ControllerSoftwareFileInfo> controllerSoftwareFilesToSend = new List<ControllerSoftwareFileInfo>();

                // Update file.
                string fullFileNameString = Path.Combine(orderingFilePath, HardcodedStrings.UpdateOrderingFileName);
                ControllerSoftwareFileInfo fileInfo = GetControllerSoftwareFileInfo(fullFileNameString);

                controllerSoftwareFilesToSend.Add(fileInfo);

                // Rollback file.
                fullFileNameString = Path.Combine(orderingFilePath, HardcodedStrings.UpdateRollbackOrderingFileName);
                fileInfo = GetControllerSoftwareFileInfo(fullFileNameString);

                controllerSoftwareFilesToSend.Add(fileInfo);

                RestCaller restCaller = new RestCaller();

                string url = RestCaller.AddSubRouteToURI(HardcodedStrings.Url_Route_Controllers, HardcodedStrings.Url_Route_Controllers_Update_MOD_MAN_REMOTE_SET);

                // If this upload is not OK, an Error result is recorded and the method returns
                // without sending the rollback request or polling the version.
                RestResult<bool> result = await restCaller.PostAsync<ControllerSoftwareFileInfo[], bool>(url, controllerSoftwareFilesToSend.ToArray(), true, true);

                LogManager.LogRemote(HardcodedStrings.Log_LocalController_Controllers_UpdateControllerSoftware_UpdateWithResponse + result.StatusCode.ToString());

                if (!restCaller.IsResultOK<bool>(result))
                {
                    parameterManager.AddParameter(new UpdateControllerSoftwareResultParameter(ControllerSoftwareUpdateResult.Error));
                    return true;
                }

                LogManager.LogRemote(HardcodedStrings.Log_LocalController_Controllers_UpdateControllerSoftware_SendingRollback);

                restCaller = new RestCaller();

                url = RestCaller.AddSubRouteToURI(HardcodedStrings.Url_Route_Controllers, HardcodedStrings.Url_Route_Controllers_SendUpdateRollback);

                // The status of this request is only logged; the version polling below runs
                // whatever it is.
                RestResult<bool> rollbackSettingResult = await restCaller.PostAsync<bool>(url, true, true);

                LogManager.LogRemote(HardcodedStrings.Log_LocalController_Controllers_UpdateControllerSoftware_SendingRollbackWithResponse + rollbackSettingResult.StatusCode.ToString());
                
                // Counts BadGateway replies only. Other outcomes leave the loop on their first
                // pass.
                int retryCount = 0;

                while (true)
                {
                    // Reads the version the controller now reports, which is compared with the
                    // requested major and minor numbers to decide between Done and Error.
                    RestResult<ControllerVersion> getVersionResult = await GetControllerVersionAsync();

                    if (!getVersionResult.IsOK())
                    {
                        Thread.Sleep(1000); // Delay between each try.

                        if (getVersionResult.StatusCode == HttpStatusCode.BadGateway)
                        {
                            // The first BadGateway makes retryCount 1 and loops again after the
                            // one second wait; the tenth makes it 10, fails the retryCount < 10
                            // test, logs a timeout and records Error, so at most ten BadGateway
                            // replies are waited through.
                            retryCount++;

                            // Keep trying until reach limit.
                            if (retryCount < 10)
                                continue;

                            LogManager.LogRemote(HardcodedStrings.Log_LocalController_Controllers_UpdateControllerSoftware_UpdateTimeout);

                            parameterManager.AddParameter(new UpdateControllerSoftwareResultParameter(ControllerSoftwareUpdateResult.Error));
                            break;
                        }

                        LogManager.LogRemote(HardcodedStrings.Log_LocalController_Controllers_UpdateControllerSoftware_UpdateTimeout);

                        parameterManager.AddParameter(new UpdateControllerSoftwareResultParameter(ControllerSoftwareUpdateResult.Error));
                    }

                    // A major or minor mismatch adds an Error result and leaves the loop without
                    // recording Done.
                    if (majorVersionToUpdate != getVersionResult.Data.MajorVersion)
                    {
                        parameterManager.AddParameter(new UpdateControllerSoftwareResultParameter(ControllerSoftwareUpdateResult.Error));
                        break;
                    }

                    if (minorVersionToUpdate != getVersionResult.Data.MinorVersion)
                    {
                        parameterManager.AddParameter(new UpdateControllerSoftwareResultParameter(ControllerSoftwareUpdateResult.Error));
                        break;
                    }

                    // Reached only when both the major and minor numbers equal the requested ones.
                    LogManager.LogRemote(HardcodedStrings.Log_LocalController_Controllers_UpdateControllerSoftware_UpdateRemoteSuccess);

                    parameterManager.AddParameter(new UpdateControllerSoftwareResultParameter(ControllerSoftwareUpdateResult.Done));
                    // The loop ends after this one matching read; only BadGateway replies cause
                    // another pass.
                    break;
                }

                return true;
            }
            catch
            {
                // Any exception records Error, so the caller reading the parameter still finds a
                // result.
                ServiceLocator.Current.GetService<IParameterManager>().AddParameter(new UpdateControllerSoftwareResultParameter(ControllerSoftwareUpdateResult.Error));

                ServiceLocator.Current.GetService<IProgressViewActions>().CloseViewProgress(ViewProgressTaskIDs.UpdateControllerSoftware);

                return false;
            }
            finally
            {
                // Runs on every exit, including the early return after a failed upload, so the
                // progress view is closed however the update ends.
                ServiceLocator.Current.GetService<IProgressViewActions>().CloseViewProgress(ViewProgressTaskIDs.UpdateControllerSoftware);
            }
        }

        /// <summary>
        /// Returns Error for any missing folder, unusable file name, failed version read,
        /// exception, or missing result parameter; NotNeeded when the file is not newer; otherwise
        /// the result stored by UpdateControllerSoftware.
        /// </summary>
        public async Task<ControllerSoftwareUpdateResult> UpdateControllerSoftwareIfNeeded()
        {
            try
            {
                LogManager.LogRemote(HardcodedStrings.Log_LocalController_Controllers_CheckControllerSoftwareToUpdate_GettingLocation);

                ILocationManager locationManager = ServiceLocator.Current.GetService<ILocationManager>();

                string location = locationManager.GetControllerSoftwareLocation(false);

                // Without the folder there is no file to read a version from, so the check stops
                // here.
                if (!Directory.Exists(location))
                {
                    return ControllerSoftwareUpdateResult.Error;
                }

                // Try search the specific software update file to send.
                string[] update = Directory.GetFiles(location, HardcodedStrings.ControllerSoftware_UpdateFile_Filter);

                // Exactly one matching file is required; zero or several matches give Error, since
                // the version must come from a single file name.
                if (update.Length != 1)
                {
                    return ControllerSoftwareUpdateResult.Error;
                }

                // The file name, without directory and extension, must split on underscores into
                // two parts. For example, a name of 3_7 gives major 3 and minor 7. Empty parts are
                // dropped, so 3__7 also gives two parts, while 3_7_1 gives three and is rejected.
                string[] splitted = Path.GetFileNameWithoutExtension(Path.GetFileName(update[0])).Split(new char[] { '_' }, StringSplitOptions.RemoveEmptyEntries);

                if (splitted.Length != 2)
                {
                    return ControllerSoftwareUpdateResult.Error;
                }

                if (!int.TryParse(splitted[0], out int majorVersionToUpdate))
                {
                    return ControllerSoftwareUpdateResult.Error;
                }

                if (!int.TryParse(splitted[1], out int minorVersionToUpdate))
                {
                    return ControllerSoftwareUpdateResult.Error;
                }

                LogManager.LogRemote(HardcodedStrings.Log_LocalController_Controllers_CheckControllerSoftwareToUpdate_GettingRemoteVersion);

                // The controller's current version is needed for the comparison below; a failed
                // read gives Error before any upload starts.
                var getVersionResult = await GetControllerVersionAsync();

                LogManager.LogRemote(HardcodedStrings.Log_LocalController_Controllers_CheckControllerSoftwareToUpdate_GettingRemoteVersionWithResponse + getVersionResult.StatusCode.ToString());

                if (!getVersionResult.IsOK())
                {
                    return ControllerSoftwareUpdateResult.Error;
                }

                LogManager.LogRemote(HardcodedStrings.Log_LocalController_Controllers_CheckControllerSoftwareToUpdate_CheckSoftwareToUpdadeLog + majorVersionToUpdate.ToString() + HardcodedStrings.Log_String_Dot + minorVersionToUpdate.ToString());
                LogManager.LogRemote(HardcodedStrings.Log_LocalController_Controllers_CheckControllerSoftwareToUpdate_RemoteSoftwareVersionLog + getVersionResult.Data.MajorVersion.ToString() + HardcodedStrings.Log_String_Dot + getVersionResult.Data.MinorVersion.ToString());

                // Only a file version that IsControllerVersionLower finds newer starts an update;
                // otherwise NotNeeded is returned without contacting the controller again.
                if (!IsControllerVersionLower(getVersionResult.Data, majorVersionToUpdate, minorVersionToUpdate))
                {
                    LogManager.LogRemote(HardcodedStrings.Log_LocalController_Controllers_CheckControllerSoftwareToUpdate_NoUpdateNeeded);
                    return ControllerSoftwareUpdateResult.NotNeeded;
                }

                IProgressViewActions progressViewActions = ServiceLocator.Current.GetService<IProgressViewActions>();

                // Starting update.
                LogManager.LogRemote(HardcodedStrings.Log_LocalController_Controllers_CheckControllerSoftwareToUpdate_StartingUpdate);
                // The callback passes the same folder as the ordering file path, so the update and
                // rollback ordering files are read from the folder where the update file was
                // found.
                progressViewActions.ShowProgressView(ViewProgressTaskIDs.UpdateControllerSoftware, LanguageManager[HardcodedStrings.LocalizationKey_Progress_UpdateControllerSoftware], false, LanguageManager[HardcodedStrings.LocalizationKey_Cancel], () => UpdateControllerSoftware(location, majorVersionToUpdate, minorVersionToUpdate), true);

                IParameterManager parameterManager = ServiceLocator.Current.GetService<IParameterManager>();

                // The result is read from the parameter that UpdateControllerSoftware adds; if
                // none is present when ShowProgressView returns, Error is returned.
                if (parameterManager.ExistsParameter<UpdateControllerSoftwareResultParameter>())
                {
                    return parameterManager.GetParameter<UpdateControllerSoftwareResultParameter>().Result;
                }

                return ControllerSoftwareUpdateResult.Error;
            }
            catch (Exception exception)
            {
                // The exception is logged and turned into Error, so this method does not throw to
                // its caller.
                LogManager.LogException(exception);

                return ControllerSoftwareUpdateResult.Error;
            }
        }

        /// <summary>
        /// Posts the wall PD parameter list to the controllers update route and returns the HTTP
        /// status together with a bool.
        /// </summary>
        public async Task<RestResult<bool>> UpdateWallPDsParameters(List<WallPDUpdateParamsInformation> wallPDUpdateParamsInformations)
        {
            RestCaller restCaller = new RestCaller();

            string url = RestCaller.AddSubRouteToURI(HardcodedStrings.Url_Route_Controllers, HardcodedStrings.Url_Route_Controllers_UpdateWallPDParams);

            RestResult<bool> result = await restCaller.PostAsync<List<WallPDUpdateParamsInformation>, bool>(url, wallPDUpdateParamsInformations, true, false);

            // A response that is not OK is returned as false with its status code kept, so the
            // caller can still see why the call failed.
            if (!restCaller.IsResultOK(result))
            {
                return new RestResult<bool>(result.StatusCode, false);
            }

            // On success the controller's bool reply and status code are passed on unchanged.
            return new RestResult<bool>(result.StatusCode, result.Data);
        }
        #endregion

        #endregion
    }
}
