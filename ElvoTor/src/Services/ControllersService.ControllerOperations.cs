/*
 * Sends electronic-key revalidations to the remote controllers-operations API, and runs a
 * controller software update from a local MSI catalog. The update path reads the installed major
 * and build numbers from the single MSI's file name and fetches the server's APT pack version. It
 * proceeds only when IsControllerVersionLower returns true, in which case it runs a three-step
 * upload and install inside a progress view. The outcome travels from the progress-view task back
 * to UpdateControllerAptPackIfNeeded through an UpdateControllerSoftwareResultParameter in the
 * parameter manager, which is read after ShowProgressView returns.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Telerik.Windows.Data;
using ElvoTor.DataModel;
using ElvoTor.Services.Base;
using ElvoTor.RestUtils;
using System.Net;
using Telerik.Windows.Controls.GridView;
using System.Windows;
using System.Windows.Controls;
using ElvoTor.Utils;
using ElvoTor.UIModel;
using ElvoTor.UIModel.ViewProgressTasks;
using System.IO;
using System.IO.Ports;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Managers.Parameters.Interfaces;
using ElvoTor.Managers.Languages.Interfaces;
using ElvoTor.Services.Interfaces;
using ElvoTor.RemoteController.DataModel;
using ElvoTor.Managers.Locations.Interfaces;
using ElvoTor.DataModel.Base;
using ElvoTor.Parameters.Remote;
using ElvoTor.Actions.Interfaces;

namespace ElvoTor.Services
{
    sealed partial class ControllersService : DataServiceBase<Controller, int>, IControllersService
    {
        /// <summary>
        /// Normalizes each key's EndRevalidation in place, then posts the whole list as an array.
        /// The result's status code is passed through, and Data is forced to false when the call is
        /// not OK.
        /// </summary>
        public async Task<RestResult<bool>> RevalidateRemoteElectronicKeysAsync(List<RevalidableElectronicKey> electronicKeysForUpdate)
        {
            RestCaller restCaller = new RestCaller();
            string callRoute = RestCaller.AddSubRouteToURI(ParametersAPI.CONTROLLERS_OPERATIONS_ROUTE, ParametersAPI.CONTROLLERS_OPERATIONS_REVALIDATE_KEYS_SERVICE_ROUTE);
            
            // The caller's key objects are modified, not copies, so the caller sees the normalized
            // dates after this returns.
            int listLength = electronicKeysForUpdate.Count;
            for (int i = 0; i < listLength; i++)
            {
                // An unset date (DateTime.MinValue) is replaced by the fixed 1900 midnight value.
                // Any other date is rebuilt from its parts with seconds set to zero, which also
                // drops milliseconds and resets Kind to Unspecified; for example, 14:37:52.5
                // becomes 14:37:00.
                if (electronicKeysForUpdate[i].EndRevalidation == DateTime.MinValue)
                    electronicKeysForUpdate[i].EndRevalidation = new DateTime(1900, 1, 1, 0, 0, 0);
                else
                    electronicKeysForUpdate[i].EndRevalidation = new DateTime(electronicKeysForUpdate[i].EndRevalidation.Year,
                                                                              electronicKeysForUpdate[i].EndRevalidation.Month,
                                                                              electronicKeysForUpdate[i].EndRevalidation.Day,
                                                                              electronicKeysForUpdate[i].EndRevalidation.Hour,
                                                                              electronicKeysForUpdate[i].EndRevalidation.Minute, 
                                                                              0);
            }

            RestResult<bool> res = await restCaller.PostAsync<RevalidableElectronicKey[], bool>(callRoute, electronicKeysForUpdate.ToArray(), true, false);
            // On failure the server's Data is discarded so callers never see a true value with an
            // error status.
            if (!restCaller.IsResultOK(res))
                return new RestResult<bool>(res.StatusCode, false);


            return new RestResult<bool>(res.StatusCode, res.Data);
        }

        /// <summary>
        /// Every validation failure below returns Error, as does any exception. NotNeeded is
        /// returned when the remote version is not lower. Otherwise the result comes from the
        /// parameter written by UploadControllerSoftwareAsync.
        /// </summary>
        public async Task<ControllerSoftwareUpdateResult> UpdateControllerAptPackIfNeeded()
        {
            try
            {
                LogManager.LogRemote("(UpdateController) starting Controller's software UPDATE !!!");

                ILocationManager locationManager = ServiceLocator.Current.GetService<ILocationManager>();
                // The folder must exist and hold the MSI, the update zip and the MSI named by
                // ParametersLocalController, since the upload step builds its paths from this same
                // folder.
                string softwareMSICatalogPath = locationManager.GetControllerOSLocation(false);
                if (!Directory.Exists(softwareMSICatalogPath))
                    return ControllerSoftwareUpdateResult.Error;

                // Exactly one .msi file is required; zero files or several files both give Error,
                // because the version must come from a single name.
                string[] controllerSoftwareMSIFilePath = Directory.GetFiles(softwareMSICatalogPath, "*.msi");
                if (controllerSoftwareMSIFilePath.Length != 1)
                    return ControllerSoftwareUpdateResult.Error;

                // The name without extension is split on '_' with empty parts dropped, and it must
                // give exactly two parts. For example, "12_345.msi" gives "12" and "345", so the
                // version is 12 and the build is 345. "12__345" also passes, but "1_2_3" and "12"
                // fail.
                string[] controllerSoftwareMSIFileName = Path.GetFileNameWithoutExtension(Path.GetFileName(controllerSoftwareMSIFilePath[0])).Split(new char[] { '_' }, StringSplitOptions.RemoveEmptyEntries);
                if (controllerSoftwareMSIFileName.Length != 2)
                    return ControllerSoftwareUpdateResult.Error;

                int versionInstalled = 0;
                // Both parts must parse as Int32, or the method stops with Error before any
                // network call.
                if (!Int32.TryParse(controllerSoftwareMSIFileName[0], out versionInstalled))
                    return ControllerSoftwareUpdateResult.Error;

                int buildInstalled = 0;
                if (!Int32.TryParse(controllerSoftwareMSIFileName[1], out buildInstalled))
                    return ControllerSoftwareUpdateResult.Error;


                LogManager.LogRemote("(UpdateController) checking Controller's software for updates ...");

                RestResult<ControllerVersion> res = await GetControllerAptPackVersionAsync();
                LogManager.LogRemote("(UpdateController) Apt pack version result is ... " + res.StatusCode.ToString());
                // Any non-OK status ends the update as Error. A 500 response only adds a log line
                // saying the pack seems absent on the server.
                if (!res.IsOK())
                {
                    // Internal server error ? APT Pack actually doesn't exists !!
                    if (res.StatusCode == HttpStatusCode.InternalServerError)
                        LogManager.LogRemote("(UpdateController) Get controller's APT Pack returned internal server error => looks like APT Pack doesn't exists on the remote server.");

                    return ControllerSoftwareUpdateResult.Error;
                }
                    

                LogManager.LogRemote("(UpdateController) Got controller's software version = OK");
                LogManager.LogRemote("(UpdateController) Local controller's version = " + versionInstalled + "." + buildInstalled);
                LogManager.LogRemote("(UpdateController) Remote controller's version = " + res.Data.MajorVersion + "." + res.Data.MinorVersion);

                // The remote MajorVersion and MinorVersion are compared with the local version and
                // build numbers. The update continues only when this call returns true.
                if (!IsControllerVersionLower(res.Data, versionInstalled, buildInstalled))
                {
                    LogManager.LogRemote("(UpdateController) Controller's software is up to date => nothing is needed ...");
                    return ControllerSoftwareUpdateResult.NotNeeded;
                }


                // Controller's software update is available, let's upload and applay this update ...
                IProgressViewActions progressViewActions = ServiceLocator.Current.GetService<IProgressViewActions>();
                LogManager.LogRemote("(UpdateController) Starting controller's software update...");
                // The progress task runs UploadControllerSoftwareAsync with the local version as
                // major and the build as minor. The task's bool return is discarded; the outcome
                // is passed through the parameter manager instead.
                progressViewActions.ShowProgressView(ViewProgressTaskIDs.UploadSecurityUpdate,
                                                    LanguageManager[LanguageLabelIDs.ProgressMessages.PROGRESS_TITLE],
                                                    false,
                                                    LanguageManager[LanguageLabelIDs.ProgressMessages.PREPARING_SECURITY_UPDATE],
                                                    async () =>
                                                    {
                                                        await UploadControllerSoftwareAsync(softwareMSICatalogPath, versionInstalled, buildInstalled);
                                                    },
                                                    true);


                // If no result parameter has been stored, the outcome is treated as Error.
                IParameterManager parameterManager = ServiceLocator.Current.GetService<IParameterManager>();
                if (parameterManager.ExistsParameter<UpdateControllerSoftwareResultParameter>())
                    return parameterManager.GetParameter<UpdateControllerSoftwareResultParameter>().Result;
                else
                    return ControllerSoftwareUpdateResult.Error;
            }
            catch (Exception ex)
            {
                // Exceptions from the file checks, the REST call or the progress view are all
                // logged and reported as Error rather than rethrown.
                LogManager.LogException(ex);
                return ControllerSoftwareUpdateResult.Error;
            }
        }

        /// <summary>
        /// Runs three REST calls in order: upload the zip, post the MSI file info, then request the
        /// install with the version numbers. Each failure stores an Error parameter and returns
        /// true, so true means it ended without throwing. Done is stored only when all three
        /// succeed, and false is returned only from the catch.
        /// </summary>
        private async Task<bool> UploadControllerSoftwareAsync(string softwareMSICatalogPath, int majorVersion, int minorVersion)
        {
            try
            { 
                IParameterManager parameterManager = ServiceLocator.Current.GetService<IParameterManager>();
                IProgressViewActions progressViewActions = ServiceLocator.Current.GetService<IProgressViewActions>();
                List<ControllerSoftwareFileInfo> controllerSoftwareFilesInfo = new List<ControllerSoftwareFileInfo>();

                // The zip path is built from the same catalog folder that was checked in
                // UpdateControllerAptPackIfNeeded.
                string zipSoftwareMsiFilePath = System.IO.Path.Combine(softwareMSICatalogPath, ParametersLocalController.SOFTWARE_UPDATE_ZIP_FILE_NAME);
                

                // Start progress bar ...
                progressViewActions.SetProgressViewBarMode(ViewProgressTaskIDs.UploadSecurityUpdate,
                                                           true,
                                                           false);

                progressViewActions.SetProgressViewTextAndProgressBarData(ViewProgressTaskIDs.UploadSecurityUpdate,
                                                                          LanguageManager[LanguageLabelIDs.ProgressMessages.UPLOADING_APT_PACK_PROGRESS_MESSAGE],
                                                                          0,
                                                                          100,
                                                                          0);

                RestCaller restCaller = new RestCaller();
                string callRouteApt = RestCaller.AddSubRouteToURI(ParametersAPI.CONTROLLERS_OPERATIONS_ROUTE, ParametersAPI.CONTROLLERS_OPERATIONS_GET_APT_PACK);
                // The zip is sent with the large-file call, not the plain PostAsync used for the
                // later steps.
                RestResult<bool> resultApt = await restCaller.PostAsyncLargeFile<ControllerSoftwareFileInfo[], bool>(callRouteApt, zipSoftwareMsiFilePath, true, true);
                LogManager.LogRemote("(UploadFile) upload file result => " + resultApt.StatusCode.ToString());
                // A failed upload stops here, so the extract and install steps never run.
                if (!restCaller.IsResultOK(resultApt))
                {
                    parameterManager.AddParameter(new UpdateControllerSoftwareResultParameter(ControllerSoftwareUpdateResult.Error));
                    return true;
                }


                // Set progress bar to indeterminate since Apt pack extraction is in progress ...
                progressViewActions.SetProgressViewBarMode(ViewProgressTaskIDs.UploadSecurityUpdate,
                                                           true,
                                                           true);

                progressViewActions.SetProgressViewText(ViewProgressTaskIDs.UploadSecurityUpdate,
                                                        LanguageManager[LanguageLabelIDs.ProgressMessages.EXTRACT_APT_PACK_PROGRESS_MESSAGE],
                                                        "");

                LogManager.LogRemote("(UpdateController) Extracting controller's APT Pack on the remote server ...");

                string msiSoftwareFilePath = Path.Combine(softwareMSICatalogPath, ParametersLocalController.SOFTWARE_UPDATE_MSI_FILE_NAME);
                // The MSI's file info is built from the local copy and sent as a one-element
                // array.
                ControllerSoftwareFileInfo msiFileInfo = GetControllerSoftwareFileInfo(msiSoftwareFilePath);
                controllerSoftwareFilesInfo.Add(msiFileInfo);

                // A new RestCaller is created for each of the three calls.
                restCaller = new RestCaller();
                string callRouteSoftware = RestCaller.AddSubRouteToURI(ParametersAPI.CONTROLLERS_OPERATIONS_ROUTE, ParametersAPI.CONTROLLERS_OPERATIONS_GET_MSI);
                RestResult<bool> resultSoftware = await restCaller.PostAsync<ControllerSoftwareFileInfo[], bool>(callRouteSoftware, controllerSoftwareFilesInfo.ToArray(), true, true);
                LogManager.LogRemote("(UploadFile) upload files result => " + resultSoftware.StatusCode.ToString());
                // If the MSI info post fails, the install request is never sent.
                if (!restCaller.IsResultOK(resultSoftware))
                {
                    parameterManager.AddParameter(new UpdateControllerSoftwareResultParameter(ControllerSoftwareUpdateResult.Error));
                    return true;
                }

                // Set progress bar to indeterminate since MSI installing is in progress ...
                progressViewActions.SetProgressViewBarMode(ViewProgressTaskIDs.UploadSecurityUpdate,
                                                           true,
                                                           true);

                progressViewActions.SetProgressViewText(ViewProgressTaskIDs.UploadSecurityUpdate,
                                                        LanguageManager[LanguageLabelIDs.ProgressMessages.APPLY_UPDATE_PROGRESS_MESSAGE],
                                                        "");

                LogManager.LogRemote("(UpdateController) Intalling controller's MSI Pack on the remote server ...");
                restCaller = new RestCaller();
                string callRouteUploadMsiFiles = RestCaller.AddSubRouteToURI(ParametersAPI.CONTROLLERS_OPERATIONS_ROUTE, ParametersAPI.CONTROLLERS_OPERATIONS_GET_UPDATE);
                // The major version is added with AddParameterToURI, and the minor version is then
                // added with AddAddittionalParameterToURI.
                callRouteUploadMsiFiles = RestCaller.AddParameterToURI(callRouteUploadMsiFiles, ParametersAPI.PARAMETER_MAJOR_VERSION_ROUTE, majorVersion);
                callRouteUploadMsiFiles = RestCaller.AddAddittionalParameterToURI(callRouteUploadMsiFiles, ParametersAPI.PARAMETER_MINOR_VERSION_ROUTE, minorVersion);

                // This request has no body; the version numbers travel only in the URI.
                RestResult<bool> resultMsi = await restCaller.PostAsync<bool>(callRouteUploadMsiFiles, true, true);
                if (!restCaller.IsResultOK(resultMsi))
                {
                    parameterManager.AddParameter(new UpdateControllerSoftwareResultParameter(ControllerSoftwareUpdateResult.Error));
                    return true;
                }

                // Done is recorded only after all three calls return OK.
                parameterManager.AddParameter(new UpdateControllerSoftwareResultParameter(ControllerSoftwareUpdateResult.Done));
                return true;
            }
            catch
            {
                // An exception stores Error and closes the progress view before the finally block
                // closes it again, then returns false.
                ServiceLocator.Current.GetService<IParameterManager>().AddParameter(new UpdateControllerSoftwareResultParameter(ControllerSoftwareUpdateResult.Error));
                ServiceLocator.Current.GetService<IProgressViewActions>().CloseViewProgress(ViewProgressTaskIDs.UploadSecurityUpdate);
                return false;
            }
            finally
            {
                // The progress view is closed on every exit path, including the early returns
                // after a failed call.
                IProgressViewActions progressViewActions = ServiceLocator.Current.GetService<IProgressViewActions>();
                progressViewActions.CloseViewProgress(ViewProgressTaskIDs.UploadSecurityUpdate);
            }
        }
    }
}
