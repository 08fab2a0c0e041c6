/*
 * Sends commands and discovery probes to a controller over REST. Each method creates its own
 * RestCaller and builds its request URI from the same base route, adding a fixed sub-route and
 * sometimes a path segment or query parameter. The methods share no state, so they can be called
 * in any order. The autodiscovery probe reduces the reply to a yes or no answer. Most POST helpers
 * turn a failed response into a result that keeps the status code but carries false, while two
 * helpers return the caller's result untouched.
 */
using A;
using System;
using System.Collections.Generic;
using System.Net;
using System.Threading.Tasks;
using ElvoTor.DataModel;
using ElvoTor.RemoteController.DataModel;
using ElvoTor.RestUtils;
using ElvoTor.Services.Base;
using ElvoTor.Services.Interfaces;

namespace ElvoTor.Services
{
    internal sealed partial class ControllersService : DataServiceBase<Controller, int>, IControllersService
    {
        /// <summary>
        /// Returns true only when three checks pass in order: the response status is OK, the
        /// Hostname matches an expected string, and the MagicInfo matches another. Data is read
        /// only after the status check passes.
        /// </summary>
        public async Task<bool> AutodiscoverControllerAsync(IPAddress ipAddress)
        {
            RestCaller rest = new RestCaller();
            string requestUri = RestCaller.AddSubRouteToURI(cf307839f74d29e44295ef1d31e5aee88.c45007e800a0fd57640906eef20e5f5c3(1405227), cf307839f74d29e44295ef1d31e5aee88.c45007e800a0fd57640906eef20e5f5c3(1405248));
            requestUri = RestCaller.AddParameterToURI(requestUri, cf307839f74d29e44295ef1d31e5aee88.c45007e800a0fd57640906eef20e5f5c3(1405287), cf307839f74d29e44295ef1d31e5aee88.c45007e800a0fd57640906eef20e5f5c3(187702));

            //Logging and checking the response data.
            var response = await rest.GetAutodiscoverAsync<AutodiscoverControllerResult>(ipAddress, requestUri, true);
            // The status is logged before any check, so failed and rejected probes still leave a
            // remote log entry with the address and status code.
            LogManager.LogRemote(cf307839f74d29e44295ef1d31e5aee88.c45007e800a0fd57640906eef20e5f5c3(1405300) + ipAddress.ToString() + cf307839f74d29e44295ef1d31e5aee88.c45007e800a0fd57640906eef20e5f5c3(1405321) + response.StatusCode.ToString());

            if (!rest.IsResultOK(response))
            {
                return false;
            }
            else if (response.Data.Hostname != cf307839f74d29e44295ef1d31e5aee88.c45007e800a0fd57640906eef20e5f5c3(1405382))
            {
                return false;
            }
            else if (response.Data.MagicInfo != cf307839f74d29e44295ef1d31e5aee88.c45007e800a0fd57640906eef20e5f5c3(1405421))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// The action string becomes a further path segment after the fixed sub-route. On success
        /// the response object is returned as it is.
        /// </summary>
        public async Task<RestResult<bool>> PostActionAsync(string action)
        {
            RestCaller rest = new RestCaller();
            string requestUri = RestCaller.AddSubRouteToURI(cf307839f74d29e44295ef1d31e5aee88.c45007e800a0fd57640906eef20e5f5c3(1405227), cf307839f74d29e44295ef1d31e5aee88.c45007e800a0fd57640906eef20e5f5c3(1405464));
            requestUri = RestCaller.AddSubRouteToURI(requestUri, action);

            var response = await rest.PostAsync<bool>(requestUri, true, true);

            if (!rest.IsResultOK(response))
            {
                // Only the status code is kept from a failed call. The data is forced to false, so
                // a caller never reads a true value from a failed request.
                return new RestResult<bool>(response.StatusCode, false);
            }

            return response;
        }

        public async Task<RestResult<bool>> PostRestartCommandAsync()
        {
            RestCaller rest = new RestCaller();
            string requestUri = RestCaller.AddSubRouteToURI(cf307839f74d29e44295ef1d31e5aee88.c45007e800a0fd57640906eef20e5f5c3(1405227), cf307839f74d29e44295ef1d31e5aee88.c45007e800a0fd57640906eef20e5f5c3(1405499));

            var response = await rest.PostAsync<bool>(requestUri, true, true);

            if (!rest.IsResultOK(response))
            {
                return new RestResult<bool>(response.StatusCode, false);
            }

            // The result is rebuilt from the status code and data, which gives the caller the same
            // values as the response.
            return new RestResult<bool>(response.StatusCode, response.Data);
        }

        public async Task<RestResult<bool>> PostRestartAfterRenewalCommandAsync()
        {
            RestCaller rest = new RestCaller();
            string requestUri = RestCaller.AddSubRouteToURI(cf307839f74d29e44295ef1d31e5aee88.c45007e800a0fd57640906eef20e5f5c3(1405227), cf307839f74d29e44295ef1d31e5aee88.c45007e800a0fd57640906eef20e5f5c3(1405564));

            var response = await rest.PostAsync<bool>(requestUri, true, true);

            if (!rest.IsResultOK(response))
            {
                return new RestResult<bool>(response.StatusCode, false);
            }

            return new RestResult<bool>(response.StatusCode, response.Data);
        }

        /// <summary>
        /// The value is sent as a query parameter. There is no status check, so on failure the
        /// caller gets whatever data RestCaller put in the result and must check the status itself.
        /// </summary>
        public async Task<RestResult<bool>> PostWithParameterAsync(string value)
        {
            RestCaller rest = new RestCaller();
            string requestUri = RestCaller.AddSubRouteToURI(cf307839f74d29e44295ef1d31e5aee88.c45007e800a0fd57640906eef20e5f5c3(1405227), cf307839f74d29e44295ef1d31e5aee88.c45007e800a0fd57640906eef20e5f5c3(1405623));
            requestUri = RestCaller.AddParameterToURI(requestUri, cf307839f74d29e44295ef1d31e5aee88.c45007e800a0fd57640906eef20e5f5c3(1405694), value);

            return await rest.PostAsync<bool>(requestUri, true, true);
        }

        public async Task<RestResult<bool>> ConfirmWallPDCertifcatesRenewalAsync(List<WallPDCertificateRenewalConfirmation> confirmations)
        {
            RestCaller rest = new RestCaller();
            string requestUri = RestCaller.AddSubRouteToURI(cf307839f74d29e44295ef1d31e5aee88.c45007e800a0fd57640906eef20e5f5c3(1405227), cf307839f74d29e44295ef1d31e5aee88.c45007e800a0fd57640906eef20e5f5c3(1405721));

            // The confirmation list is sent as the request body. On an OK status the boolean from
            // the controller is passed through.
            var response = await rest.PostAsync<List<WallPDCertificateRenewalConfirmation>, bool>(requestUri, confirmations, true, false);

            if (!rest.IsResultOK(response))
            {
                return new RestResult<bool>(response.StatusCode, false);
            }

            return new RestResult<bool>(response.StatusCode, response.Data);
        }

        /// <summary>
        /// The id list is posted as the body and the returned list is passed back unchecked, so the
        /// caller must inspect the status code before trusting the data.
        /// </summary>
        public async Task<RestResult<List<int>>> PostIdsAsync(List<int> ids)
        {
            var rest = new RestCaller();
            var requestUri = RestCaller.AddSubRouteToURI(cf307839f74d29e44295ef1d31e5aee88.c45007e800a0fd57640906eef20e5f5c3(1405227), cf307839f74d29e44295ef1d31e5aee88.c45007e800a0fd57640906eef20e5f5c3(1405789));

            return await rest.PostAsync<List<int>, List<int>>(requestUri, ids, true);
        }
    }
}
