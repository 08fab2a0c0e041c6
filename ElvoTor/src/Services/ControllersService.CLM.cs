/*
 * Each method makes a fresh RestCaller, builds a route under a shared prefix, awaits one GET or
 * POST, and repackages the reply. When IsResultOK rejects a result, most methods keep its status
 * code but replace the data with a fallback: an empty list, false or null. No state is kept
 * between calls, so they may run in any order. GetControllerLogs passes the received data through
 * either way, and GetControllerStatusAsync builds its route from another route group.
 */
using System;
using System.Collections.Generic;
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
		/// Posts every given controller id in a single request and gets back a list of ints from
		/// the server.
		/// </summary>
		public async Task<RestResult<List<int>>> DeleteJobsFromController(List<int> controllerIdList)
		{
			// The id list goes into one request body object, so all ids travel in the same call.
			ControllerJobsToDeleteInformation controllerJobsToDeleteInformation = new ControllerJobsToDeleteInformation(controllerIdList);

			RestCaller restCaller = new RestCaller();

			var route = RestCaller.AddSubRouteToURI(EndpointRoutes.ControllersController.CLM, EndpointRoutes.ControllersController.DATA_STORAGE_DELETE_JOBS);

			var result = await restCaller.PostAsync<ControllerJobsToDeleteInformation, List<int>>(
														route,
														controllerJobsToDeleteInformation, true, false);
			if (!restCaller.IsResultOK(result))
			{
				// The empty list lets callers iterate without a null check, while the kept status
				// code still shows that the call failed.
				return new RestResult<List<int>>(result.StatusCode, new List<int>());
			}

			return result;
		}

		public async Task<RestResult<bool>> ConfirmCLMCertifcateRenewalAsync()
		{
			RestCaller restCaller = new RestCaller();

			var route = RestCaller.AddSubRouteToURI(EndpointRoutes.ControllersController.CLM, EndpointRoutes.ControllersController.CLIQ_LOCAL_MANAGER_CERTIFICATE_RENEW);

			// This POST sends no body, and its reply is read as a bool.
			var result = await restCaller.PostAsync<bool>(route, true, true);

			if (!restCaller.IsResultOK(result))
			{
				// Failure maps to false, so false data alone cannot tell a negative answer from a
				// failed call; callers should check StatusCode.
				return new RestResult<bool>(result.StatusCode, false);
			}

			return new RestResult<bool>(result.StatusCode, result.Data);
		}

		public async Task<RestResult<CLMCertificateRenewalInformation>> GetCLMCertifcateRenewalInformationAsync()
        {
            RestCaller restCaller = new RestCaller();

            var route = RestCaller.AddSubRouteToURI(EndpointRoutes.ControllersController.CLM, EndpointRoutes.ControllersController.CLIQ_LOCAL_MANAGER_CERTIFICATE_RENEWAL_INFORMATION);

            var result = await restCaller.GetAsync<CLMCertificateRenewalInformation>(route, true);

            if (!restCaller.IsResultOK(result))
            {
                // Data is null on failure, so callers must check it before use.
                return new RestResult<CLMCertificateRenewalInformation>(result.StatusCode, null);
            }

            return new RestResult<CLMCertificateRenewalInformation>(result.StatusCode, result.Data);
        }

        public async Task<RestResult<ControllerVersion>> GetControllerVersionAsync()
        {
            RestCaller restCaller = new RestCaller();

            var route = RestCaller.AddSubRouteToURI(EndpointRoutes.ControllersController.CLM, EndpointRoutes.ControllersController.CONTROLLER_INFORMATION_ROUTE_FIRMWARE_VERSION);

            var result = await restCaller.GetAsync<ControllerVersion>(route, true);

            if (!restCaller.IsResultOK(result))
            {
                // As with the other GET methods, a failed call leaves only the status code and
                // null data.
                return new RestResult<ControllerVersion>(result.StatusCode, null);
            }

            return new RestResult<ControllerVersion>(result.StatusCode, result.Data);
        }

        public async Task<RestResult<ControllerCertificateRenewalInformation>> GetControllerCertifcateRenewalInformationAsync()
        {
            RestCaller restCaller = new RestCaller();

            var route = RestCaller.AddSubRouteToURI(EndpointRoutes.ControllersController.CLM, EndpointRoutes.ControllersController.CLIQ_CONNECT_CONTROLLER_CERTIFICATE_RENEWAL_INFORMATION);

            var result = await restCaller.GetAsync<ControllerCertificateRenewalInformation>(route, true);

            if (!restCaller.IsResultOK(result))
            {
                // Null data here means the call failed, not that the server sent an empty answer.
                return new RestResult<ControllerCertificateRenewalInformation>(result.StatusCode, null);
            }

            return new RestResult<ControllerCertificateRenewalInformation>(result.StatusCode, result.Data);
        }

        public async Task<RestResult<ControllerSoftwareFileInfoForCLM>> GetControllerLogs()
        {
            RestCaller restCaller = new RestCaller();

            var route = RestCaller.AddSubRouteToURI(EndpointRoutes.ControllersController.CLM, EndpointRoutes.ControllersController.CLIQ_CONNECT_CONTROLLER_UPDATE_FILE_INFORMATION);

            var result = await restCaller.GetAsync<ControllerSoftwareFileInfoForCLM>(route, true);

            bool resultOK = restCaller.IsResultOK(result);
            // The status code and data are returned as received whether or not the result was OK,
            // so callers must judge success from StatusCode.
            return new RestResult<ControllerSoftwareFileInfoForCLM>(result.StatusCode, result.Data);
        }

        public async Task<RestResult<ControllerStatus>> GetControllerStatusAsync()
        {
            RestCaller restCaller = new RestCaller();

            // The route is joined with a literal '/' instead of AddSubRouteToURI, and the
            // RestCaller result is returned as is, with no fallback data.
            return await restCaller.GetAsync<ControllerStatus>($"{EndpointRoutes.ControllerInformationController.CONTROLLERINFORMATION}/{EndpointRoutes.ControllerInformationController.CONTROLLERINFORMATION_STATUS}");
        }
    }
}
