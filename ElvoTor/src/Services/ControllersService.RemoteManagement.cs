/*
 * Wraps the remote controller management REST endpoints. Each method builds a URI from
 * REMOTE_CONTROLLER_MANAGEMENT_URI plus one operation sub-route, makes a single GET or POST
 * through its own new RestCaller, and returns the status code together with the payload. When
 * IsResultOK rejects a response, the payload is replaced with default, null or false, so callers
 * must check the status before using the data. The methods share no state beyond these constants,
 * so they can be called in any order.
 */
using ElvoTor.Services.Base;
using System;
using System.Collections.Generic;
using System.Windows;
using ElvoTor.Services.Interfaces;
using ElvoTor.RestUtils;
using System.Net.Http;
using ElvoTor.RemoteController.DataModel;
using System.Threading.Tasks;
using ElvoTor.Parameters;

namespace ElvoTor.Services
{
	sealed partial class ControllersService : DataServiceBase<DataModel.Controller, int>, IControllersService
	{
		/// <summary>
		/// Fetches the certificate renewal summary list; on a rejected status the returned list is
		/// null.
		/// </summary>
		public async Task<RestResult<List<WallPDCertificateRenewalInformation>>> GetWallPDCertifcatesRenewalSummaryAsync()
		{
			var caller = new RestCaller();

			var uriMethodSubRoute = RestCaller.AddSubRouteToURI(REMOTE_CONTROLLER_MANAGEMENT_URI, REMOTE_CONTROLLER_MANAGEMENT_GET_RENEWAL_INFO);

			var getResult = await caller.GetAsync<List<WallPDCertificateRenewalInformation>>(uriMethodSubRoute);

			if (!caller.IsResultOK(getResult))
				return new RestResult<List<WallPDCertificateRenewalInformation>>(getResult.StatusCode, default);

		 
			return new RestResult<List<WallPDCertificateRenewalInformation>>(getResult.StatusCode, getResult.Data);

		   
		}

		public async Task<RestResult<GetWallPDCertificatesResult>> GetWallPDCertificatesAsync(byte module, string smac, int seqno, int numToReturn)
		{
			var caller = new RestCaller();

			// The four values below are appended in the order module, smac, seqno, numToReturn,
			// and that order sets their positions in the URI; for example, seqno 10 and
			// numToReturn 50 end the route with 10 then 50, so swapping these lines changes the
			// request.
			var uriMethodSubRoute = RestCaller.AddSubRouteToURI(REMOTE_CONTROLLER_MANAGEMENT_URI, REMOTE_CONTROLLER_MANAGEMENT_GET_RENEW_PD_CERTIFICATES);
			uriMethodSubRoute = RestCaller.AddSubRouteToURI(uriMethodSubRoute, module.ToString());
			uriMethodSubRoute = RestCaller.AddSubRouteToURI(uriMethodSubRoute, smac);
			uriMethodSubRoute = RestCaller.AddSubRouteToURI(uriMethodSubRoute, seqno.ToString());
			uriMethodSubRoute = RestCaller.AddSubRouteToURI(uriMethodSubRoute, numToReturn.ToString());

			var caResult = await caller.GetAsync<GetWallPDCertificatesResult>(uriMethodSubRoute);
			if (!caller.IsResultOK(caResult))
				return new RestResult<GetWallPDCertificatesResult>(caResult.StatusCode, default);


			return new RestResult<GetWallPDCertificatesResult>(caResult.StatusCode, caResult.Data);


		}

		public async Task<RestResult<List<WallPDStatus>>> GetWallPDsStatusAsync()
		{
			var caller = new RestCaller();

			var uriMethodSubRoute = RestCaller.AddSubRouteToURI(REMOTE_CONTROLLER_MANAGEMENT_URI, REMOTE_CONTROLLER_MANAGEMENT_GET_WPD_STATUSES);

			// The response is read as an array and then copied into a List so the return type
			// matches the other methods.
			var wpdStatusesResult = await caller.GetAsync<WallPDStatus[]>(uriMethodSubRoute);

			if (!caller.IsResultOK(wpdStatusesResult))
				return new RestResult<List<WallPDStatus>>(wpdStatusesResult.StatusCode, default);

			// If an accepted response carries null Data, the List constructor throws
			// ArgumentNullException rather than returning a null list.
			List<WallPDStatus> wpdStatusList = new List<WallPDStatus>(
					wpdStatusesResult.Data);

			return new RestResult<List<WallPDStatus>>(wpdStatusesResult.StatusCode, wpdStatusList);



		}

		/// <summary>
		/// Posts to the LOCK_WPD route and expects a bool. A rejected call also yields false, so
		/// false alone cannot tell a refused lock from a failed request; read the status code.
		/// </summary>
		public async Task<RestResult<bool>> LockControllerConfirmedAsync(byte module, string smac)
		{
			var caller = new RestCaller();

			var uriMethodSubRoute = RestCaller.AddSubRouteToURI(REMOTE_CONTROLLER_MANAGEMENT_URI, REMOTE_CONTROLLER_MANAGEMENT_LOCK_WPD);

			var lockRequest = new LockControllerRequest(module, smac);

			var putResult = await caller.PostAsync<LockControllerRequest, bool>(uriMethodSubRoute, lockRequest, true, false);

			if (!caller.IsResultOK(putResult))
				return new RestResult<bool>(putResult.StatusCode, false);


			return new RestResult<bool>(putResult.StatusCode, putResult.Data);
		}

		/// <summary>
		/// Sends the same LockControllerRequest body as the lock methods; only the UNLOCK_WPD route
		/// tells the server which action to take.
		/// </summary>
		public async Task<RestResult<LockControllerResult>> SendPDUnlockRequest(byte module, string smac)
		{
			var caller = new RestCaller();

			var uriMethodSubRoute = RestCaller.AddSubRouteToURI(REMOTE_CONTROLLER_MANAGEMENT_URI, REMOTE_CONTROLLER_MANAGEMENT_UNLOCK_WPD);

			var lockRequest = new LockControllerRequest(module, smac);

			var unlockResult = await caller.PostAsync<LockControllerRequest, LockControllerResult>(uriMethodSubRoute, lockRequest, true, true);

			if (!caller.IsResultOK(unlockResult))
				return new RestResult<LockControllerResult>(unlockResult.StatusCode, null);

			return new RestResult<LockControllerResult>(unlockResult.StatusCode, unlockResult.Data);
		}

		#region IControllersService Members

		

		/// <summary>
		/// Differs from LockControllerConfirmedAsync in its route, LOCK_PD_CERTS, and in returning
		/// a LockControllerResult, which is null on a rejected status.
		/// </summary>
		public async Task<RestResult<LockControllerResult>> LockControllerAsync(byte module, string smac)
		{
			var caller = new RestCaller();

			var uriMethodSubRoute = RestCaller.AddSubRouteToURI(REMOTE_CONTROLLER_MANAGEMENT_URI, REMOTE_CONTROLLER_MANAGEMENT_LOCK_PD_CERTS);

			var lockRequest = new LockControllerRequest(module, smac);

			var postResult = await caller.PostAsync<LockControllerRequest, LockControllerResult>(uriMethodSubRoute, lockRequest, true, true);

			if (!caller.IsResultOK(postResult))
				return new RestResult<LockControllerResult>(postResult.StatusCode, null);

			return new RestResult<LockControllerResult>(postResult.StatusCode, postResult.Data);
		}

		#endregion

		/// <summary>
		/// The response is awaited but never checked, so the caller cannot tell success from
		/// failure; only exceptions thrown by PostAsync reach the caller.
		/// </summary>
		public async Task ClearMemory()
		{
			var caller = new RestCaller();

			var uriMethodSubRoute = RestCaller.AddSubRouteToURI(REMOTE_CONTROLLER_MANAGEMENT_URI, REMOTE_CONTROLLER_CLEAR_MEMORY);
			await caller.PostAsync(uriMethodSubRoute, true);

		}

		/// <summary>
		/// Follows the same pattern as ClearMemory, using the CLEAR_CACHE route.
		/// </summary>
		public async Task ClearCache()
		{
			var caller = new RestCaller();

			var uriMethodSubRoute = RestCaller.AddSubRouteToURI(REMOTE_CONTROLLER_MANAGEMENT_URI, REMOTE_CONTROLLER_CLEAR_CACHE);
			await caller.PostAsync(uriMethodSubRoute, true);

		}
	}
}
