/*
 * These methods make up the controller-information part of ControllersService. Each one creates
 * its own RestCaller, builds a URL under the ControllersInformation route, makes one GET, POST or
 * DELETE call, and returns a RestResult that always keeps the response status code. On success
 * they pass the data through. On failure they return null, false or an empty list, depending on
 * the method. The status and job-status requests also send the current local time and, when both
 * are set, the stored login and logout times. The clear and confirm calls take a transaction ID as
 * a query parameter.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows.Documents;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.GridView;
using ElvoTor.RestUtils;
using ElvoTor.CLIQ;
using ElvoTor.CLIQ.CLIQObjects;
using Microsoft.Win32;
using ElvoTor.RemoteController.DataModel;
using System.Net.Http;
using System.Security.Cryptography;
using System.Windows;
using ElvoTor.Services.Base;
using ElvoTor.DataModel;
using System.Windows.Controls;
using ElvoTor.Utils;
using ElvoTor.Services.Interfaces;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;

namespace ElvoTor.Services
{
    internal sealed partial class ControllersService : DataServiceBase<Controller, int>, IControllersService
    {
        public async Task<RestResult<ControllerStatus>> GetControllerStatus()
        {
            // A new RestCaller is created for each call, so nothing is shared between requests
            // beyond the service's own fields.
            RestCaller restCaller = new RestCaller();

            string url = RestCaller.AddSubRouteToURI(RestAPI.ControllersInformation, RestAPI.ControllerStatus);
            // The first query parameter goes through AddParameterToURI and later ones through
            // AddAddittionalParameterToURI; the same order is used in GetControllerJobsStatus.
            url = RestCaller.AddParameterToURI(url, RestParameters.DateTimeNow, RestDateTimeUtils.DateTimeToURLParameter(DateTime.Now));
            // This runs before LoginTimeInDB and LogoutTimeInDB are read below, so the times sent
            // are whatever these fields hold after it returns.
            SetRequestControllerSelection();

            // Both times must be present; if only one is set, neither is added and the request
            // carries just the current time.
            if (LoginTimeInDB != null && LogoutTimeInDB != null)
            {
                url = RestCaller.AddAddittionalParameterToURI(url, RestParameters.LoginTimeInDB, RestDateTimeUtils.DateTimeToURLParameter(LoginTimeInDB.Value));
                url = RestCaller.AddAddittionalParameterToURI(url, RestParameters.LogoutTimeInDB, RestDateTimeUtils.DateTimeToURLParameter(LogoutTimeInDB.Value));
            }

            var result = await restCaller.GetAsync<ControllerStatus>(url);

            // On a failed call the status code is still returned so callers can tell the kind of
            // failure; the data is null.
            if (!restCaller.IsResultOK(result))
            {
                return new RestResult<ControllerStatus>(result.StatusCode, null);
            }
            
            return new RestResult<ControllerStatus>(result.StatusCode, result.Data);
        }

        public async Task<RestResult<ControllerVersion>> GetControllerVersion()
        {
            RestCaller restCaller = new RestCaller();

            // No query parameters are added, unlike the status request.
            string url = RestCaller.AddSubRouteToURI(RestAPI.ControllersInformation, RestAPI.ControllerVersion);

            var result = await restCaller.GetAsync<ControllerVersion>(url);

            if (!restCaller.IsResultOK(result))
            {
                return new RestResult<ControllerVersion>(result.StatusCode, null);
            }

            return new RestResult<ControllerVersion>(result.StatusCode, result.Data);
        }

        public async Task<RestResult<ExecutedJobsInformation>> GetExecutedJobsFromController()
        {
            RestCaller restCaller = new RestCaller();

            // Reading uses the same route as ClearExecutedJobsDataFromController; GET reads the
            // data and DELETE clears it.
            string url = RestCaller.AddSubRouteToURI(RestAPI.ControllersInformation, RestAPI.ControllerUpdatedJobsData);

            var result = await restCaller.GetAsync<ExecutedJobsInformation>(url);

            if (!restCaller.IsResultOK(result))
            {
                return new RestResult<ExecutedJobsInformation>(result.StatusCode, null);
            }

            return new RestResult<ExecutedJobsInformation>(result.StatusCode, result.Data);
        }

        /// <summary>
        /// Clears the executed jobs read under the given transaction ID; returns false with the
        /// status code when the call fails.
        /// </summary>
        public async Task<RestResult<bool>> ClearExecutedJobsDataFromController(string transactionID)
        {
            RestCaller restCaller = new RestCaller();

            string url = RestCaller.AddSubRouteToURI(RestAPI.ControllersInformation, RestAPI.ControllerUpdatedJobsData);
            // The transaction ID is the only parameter on the DELETE, so it decides which read
            // batch is cleared.
            url = RestCaller.AddParameterToURI(url, RestParameters.TransactionID, transactionID);

            var result = await restCaller.DeleteAsync(url);

            if (!restCaller.IsResultOK(result))
            {
                return new RestResult<bool>(result.StatusCode, false);
            }

            // The bool in result.Data comes straight from DeleteAsync; on failure it is replaced
            // by false.
            return new RestResult<bool>(result.StatusCode, result.Data);
        }

        /// <summary>
        /// Gets the controller's APT pack version; returns null data with the status code when the
        /// call fails.
        /// </summary>
        public async Task<RestResult<ControllerVersion>> GetControllerAptPackVersionAsync()
        {
            RestCaller restCaller = new RestCaller();

            // This uses the same ControllerVersion type as GetControllerVersion but its own
            // sub-route.
            string url = RestCaller.AddSubRouteToURI(RestAPI.ControllersInformation, RestAPI.ControllerAptPackVersion);

            var result = await restCaller.GetAsync<ControllerVersion>(url);

            if (!restCaller.IsResultOK(result))
            {
                return new RestResult<ControllerVersion>(result.StatusCode, null);
            }

            return new RestResult<ControllerVersion>(result.StatusCode, result.Data);
        }

        /// <summary>
        /// This builds the same time parameters as GetControllerStatus but expects a JSON array of
        /// job entries, and it logs the call on the remote log.
        /// </summary>
        public async Task<RestResult<List<ControllerJobStatusInformation>>> GetControllerJobsStatus()
        {
            RestCaller restCaller = new RestCaller();

            string url = RestCaller.AddSubRouteToURI(RestAPI.ControllersInformation, RestAPI.ControllerJobsStatus);
            url = RestCaller.AddParameterToURI(url, RestParameters.DateTimeNow, RestDateTimeUtils.DateTimeToURLParameter(DateTime.Now));
            SetRequestControllerSelection();

            if (LoginTimeInDB != null && LogoutTimeInDB != null)
            {
                url = RestCaller.AddAddittionalParameterToURI(url, RestParameters.LoginTimeInDB, RestDateTimeUtils.DateTimeToURLParameter(LoginTimeInDB.Value));
                url = RestCaller.AddAddittionalParameterToURI(url, RestParameters.LogoutTimeInDB, RestDateTimeUtils.DateTimeToURLParameter(LogoutTimeInDB.Value));
            }

            // The remote log gets one line before the call and one with the status code after it,
            // whether the call succeeds or not.
            LogManager.LogRemote("[Check jobs] Starting checking of Jobs status data to Remote Controller");
            var result = await restCaller.GetAsync<ControllerJobStatusInformation[]>(url);
            LogManager.LogRemote("[Check jobs] Result of Jobs status data to Remote Controller with status code: " + result.StatusCode.ToString());
            if (!restCaller.IsResultOK(result))
            {
                return new RestResult<List<ControllerJobStatusInformation>>(result.StatusCode, null);
            }

            // The response array is copied into a new List so the method can return the list type
            // its signature promises.
            List<ControllerJobStatusInformation> controllerJobStatusInformationList = new List<ControllerJobStatusInformation>(result.Data);
            return new RestResult<List<ControllerJobStatusInformation>>(result.StatusCode, controllerJobStatusInformationList);
        }

        public async Task<RestResult<List<KeyRemoteUpdatedInformation>>> RequestGetKeyUpdatedLocalCopy(AACode aaCode, string keyId)
        {
             RestCaller restCaller = new RestCaller();

            // The URL is built as three path segments in order: the GetKeyUpdatedLocalCopy
            // sub-route, the AA code, then the key ID.
            string url = RestCaller.AddSubRouteToURI(RestAPI.ControllersInformation, RestAPI.GetKeyUpdatedLocalCopy);
            // The code's Value is cast to byte and written as a decimal number; for example, a
            // value of 5 gives the segment 5 rather than a name.
            url = RestCaller.AddSubRouteToURI(url, ((byte)aaCode.Value).ToString());
            url = RestCaller.AddSubRouteToURI(url, keyId); 
            
            var result = await restCaller.GetAsync<List<KeyRemoteUpdatedInformation>>(url);

            if (!restCaller.IsResultOK(result))
            {
                // Unlike the other methods, failure here gives an empty list instead of null, so
                // callers can iterate without a null check.
                return new RestResult<List<KeyRemoteUpdatedInformation>>(result.StatusCode, new List<KeyRemoteUpdatedInformation>());
            }

            // On success the result from GetAsync is returned as is, since it already has the
            // needed type.
            return result;
        }

        public async Task<RestResult<RevalidatedKeysControllerInformation>> GetRevalidatedKeysController()
        {
            RestCaller restCaller = new RestCaller();

            // The RevalidatedKeys route serves three methods: GET reads, POST with a transaction
            // ID confirms, and DELETE with no parameters deletes.
            string url = RestCaller.AddSubRouteToURI(RestAPI.ControllersInformation, RestAPI.RevalidatedKeys);

            var result = await restCaller.GetAsync<RevalidatedKeysControllerInformation>(url);

            if (!restCaller.IsResultOK(result))
            {
                return new RestResult<RevalidatedKeysControllerInformation>(result.StatusCode, null);
            }

            return new RestResult<RevalidatedKeysControllerInformation>(result.StatusCode, result.Data);
        }

        /// <summary>
        /// Confirms the revalidated keys read under the given transaction ID.
        /// </summary>
        public async Task<RestResult<bool>> ConfirmRevalidatedKeysController(string transactionID)
        {
            RestCaller restCaller = new RestCaller();

            string url = RestCaller.AddSubRouteToURI(RestAPI.ControllersInformation, RestAPI.RevalidatedKeys);
            url = RestCaller.AddParameterToURI(url, RestParameters.TransactionID, transactionID);

            // The POST sends no body; only the transaction ID in the URL identifies what is
            // confirmed.
            var result = await restCaller.PostAsync<bool>(url);

            if (!restCaller.IsResultOK(result))
            {
                // Any failure gives false, so callers cannot tell a failed call from a false reply
                // without the status code.
                return new RestResult<bool>(result.StatusCode, false);
            }

            return new RestResult<bool>(result.StatusCode, result.Data);
        }

        /// <summary>
        /// Deletes the controller's revalidation jobs.
        /// </summary>
        public async Task<RestResult<bool>> DeleteRevalidatedKeysController()
        {
            RestCaller restCaller = new RestCaller();

            string url = RestCaller.AddSubRouteToURI(RestAPI.ControllersInformation, RestAPI.RevalidatedKeys);

            // No transaction ID is sent, so this DELETE is not tied to any read batch.
            var result = await restCaller.DeleteAsync(url);

            if (!restCaller.IsResultOK(result))
            {
                return new RestResult<bool>(result.StatusCode, false);
            }

            return new RestResult<bool>(result.StatusCode, result.Data);
        }
    }
}
