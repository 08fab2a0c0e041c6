/*
 * Forwards controller operations to the CLIQ local manager as REST POST calls. Each call creates
 * its own RestCaller and builds its URL by appending an operation sub-route to
 * CLIQLocalManagerAPI.CLIQBase. Methods returning RestResult<bool> post a payload. Any non-OK
 * reply is turned into a result with the same status code and Data set to false, so callers can
 * rely on Data alone. The other methods pass only the URL and do not read the reply. The service
 * keeps no state between calls.
 */
using ElvoTor.CLIQ.CLIQObjects;
using ElvoTor.CLIQApi;
using ElvoTor.CLIQApi.Types;
using ElvoTor.DataModel;
using ElvoTor.RemoteController.DataModel;
using ElvoTor.RestUtils;
using ElvoTor.Services.Base;
using ElvoTor.Services.Interfaces;
using ElvoTor.Types.CLIQ;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;

namespace ElvoTor.Services
{
    /// <summary>
    /// This class provides all services relevant for accessing the controller collection in the data base.
    /// The interface IControllersService defines all services provided
    /// </summary>
    sealed partial class ControllersService : DataServiceBase<Controller, int>, IControllersService
    {
        /// <summary>
        /// Delete pending jobs by the pending reason.
        /// </summary>
        /// <param name="ct">CLIQ type.</param>
        /// <param name="pendingReason">Jobs removed pending status reason.</param>
        public async Task DeletePendingJobsByReason(CLIQTypes.CLIQType ct, PendingReasonsEnum pendingReason)
        {
            RestCaller restCaller = new RestCaller();
            // The URL is the base route with the DeletePendingJobsByReason sub-route appended.
            // Only the URL is passed and the reply is not examined, so the returned task only
            // signals that the post has finished.
            var restUrl = RestCaller.AddSubRouteToURI(CLIQLocalManagerAPI.CLIQBase, CLIQLocalManagerAPI.DeletePendingJobsByReason);
            await restCaller.PostAsync(restUrl, true);
        }

        /// <summary>
        /// Put the pending jobs on error by the pending reason.
        /// </summary>
        /// <param name="ct">CLIQ type.</param>
        /// <param name="pendingReason">Jobs removed pending status reason.</param>
        public async Task PutPendingJobsByReasonOnError(CLIQTypes.CLIQType ct, PendingReasonsEnum pendingReason)
        {
            RestCaller restCaller = new RestCaller();
            // Uses the PutPendingJobsWithErrorOnTimerTick sub-route. As in
            // DeletePendingJobsByReason, nothing but the URL is passed and the reply is not read.
            var restUrl = RestCaller.AddSubRouteToURI(CLIQLocalManagerAPI.CLIQBase, CLIQLocalManagerAPI.PutPendingJobsWithErrorOnTimerTick);
            await restCaller.PostAsync(restUrl, true);
        }

        /// <summary>
        /// Inserts the data of jobs sent to controllers asynchronously.
        /// </summary>
        /// <param name="jobs">List of jobs.</param>
        /// <param name="aacode">AACode result of all jobs.</param>
        /// <param name="MKS">MKS result of all jobs.</param>
        public async Task<RestResult<bool>> InsertControllerJobs(List<Job> jobs, AACode aacode, string MKS)
        {
            // Builds one ControllerJob per Job, in list order. An empty list still produces a
            // post, carrying an empty array.
            int jobsLength = jobs.Count;
            List<ControllerJob> controllerJobs = new List<ControllerJob>();
            for (int i = 0; i < jobsLength; i++)
            {
                ControllerJob controllerJob = new ControllerJob();

                controllerJob.IDJob = jobs[i].ID;
                controllerJob.JobType = jobs[i].Type;
                controllerJob.JobReason = jobs[i].Reason;

                // The same AA-Code and MKS are stamped on every job. The AA-Code value is narrowed
                // to byte, as is the F-code below, so only values from 0 to 255 pass through
                // unchanged.
                controllerJob.AACode = (byte)(aacode.Value);
                controllerJob.MKS = MKS;

                // Reads the key identity from each job's ElectronicKey, which must not be null.
                controllerJob.FCode = (byte)jobs[i].ElectronicKey.CLIQFCode;
                controllerJob.GR = jobs[i].ElectronicKey.CLIQGroup;
                controllerJob.UID = jobs[i].ElectronicKey.CLIQUID;

                // Optional byte payloads become text through ASCII decoding. A null array becomes
                // an empty string. Bytes above 127 come out as '?', because the ASCII decoder
                // replaces them.
                string extraData = "";
                if (jobs[i].ExtraData != null)
                {
                    extraData = System.Text.Encoding.ASCII.GetString(jobs[i].ExtraData);
            }

                controllerJob.ExtraData = extraData;

                controllerJob.HasAuditTrails = jobs[i].HasAuditTrails;
                controllerJob.LinkedJobs = jobs[i].LinkedJobs;

                // Follows the same null-to-empty and ASCII rule as ExtraData above.
                string remoteCommandData = "";
                if (jobs[i].RemoteCommandData != null)
                {
                    remoteCommandData = System.Text.Encoding.ASCII.GetString(jobs[i].RemoteCommandData);
            }

                controllerJob.RemoteCommandData = remoteCommandData;

                controllerJobs.Add(controllerJob);
            }

            RestCaller restCaller = new RestCaller();
            var restUrl = RestCaller.AddSubRouteToURI(CLIQLocalManagerAPI.CLIQBase, CLIQLocalManagerAPI.InsertControllerJobs);

            // The list is sent as an array of ControllerJob, and the reply data is read as a bool.
            RestResult<bool> result = await restCaller.PostAsync<ControllerJob[], bool>(restUrl, controllerJobs.ToArray(), true);
            // On any non-OK reply, the result is rebuilt with the original status code and Data
            // false, so a failed call never reports true.
            if (!restCaller.IsResultOK(result))
            {
                result = new RestResult<bool>(result.StatusCode, false);
            }

            return result;
        }

        /// <summary>
        /// Sends the KRL data asynchronously.
        /// </summary>
        /// <param name="KRLHeader">KRL header.</param>
        /// <param name="KRLBody">KRL body.</param>
        /// <param name="KRLKeys">KRL keys (thumbprint with algorithm).</param>
        public async Task<RestResult<bool>> SendKRLData(byte[] KRLHeader, byte[] KRLBody, List<KRLKey> KRLKeys)
        {
            RestCaller restCaller = new RestCaller();

            KRLData KRLData = new KRLData();
            KRLData.KRLHeader = KRLHeader;
            KRLData.KRLBody = KRLBody;
            // KRLKeys must not be null, because calling ToArray on it would throw before any
            // request is made.
            KRLData.KRLKeys = KRLKeys.ToArray();

            var restUrl = RestCaller.AddSubRouteToURI(CLIQLocalManagerAPI.CLIQBase, CLIQLocalManagerAPI.SendKRL);
            RestResult<bool> result = await restCaller.PostAsync<KRLData, bool>(restUrl, KRLData, true);

            if (!restCaller.IsResultOK(result))
            {
                result = new RestResult<bool>(result.StatusCode, false);
            }

            // Returns a new result carrying just the status code and Data, whether or not the
            // failure branch replaced it.
            return new RestResult<bool>(result.StatusCode, result.Data);
        }

        /// <summary>
        /// Sets a list of controller wall prerequisites asynchronously.
        /// </summary>
        public async Task<RestResult<bool>> AvailableWallPlacementData(List<AvailableWallPD> availableWallPD)
        {
            RestCaller restCaller = new RestCaller();

            var restUrl = RestCaller.AddSubRouteToURI(CLIQLocalManagerAPI.CLIQBase, CLIQLocalManagerAPI.AvailableWallPlacementData);
            // The list is posted as it is. Failures are normalised to Data false, as in the other
            // posting methods.
            RestResult<bool> result = await restCaller.PostAsync<List<AvailableWallPD>, bool>(restUrl, availableWallPD, true);

            if (!restCaller.IsResultOK(result))
            {
                result = new RestResult<bool>(result.StatusCode, false);
            }

            return new RestResult<bool>(result.StatusCode, result.Data);
        }

        /// <summary>
        /// Sets an electronic key in a list of controllers asynchronously.
        /// </summary>
        public async Task<RestResult<bool>> SetElectronicKey(bool hasRevalidation, DateTime revalidationDateTime, CLIQAACode aacode, string mks, CLIQAPIFCode fcode, int group, int uid, string wallPDTransactionID, string revalidationCommand)
        {
            RestCaller restCaller = new RestCaller();

            var restUrl = RestCaller.AddSubRouteToURI(CLIQLocalManagerAPI.CLIQBase, CLIQLocalManagerAPI.SetElectronicKey);

            // 1900-01-01 00:00 marks a key without revalidation. When revalidation is requested,
            // the given time is kept only to the minute: 14:35:47.250 becomes 14:35:00 on the same
            // day. The rebuilt value has DateTimeKind Unspecified.
            DateTime endRevalidation = new DateTime(1900, 01, 01, 00, 00, 00);
            if (hasRevalidation)
            {
                endRevalidation = new DateTime(revalidationDateTime.Year, revalidationDateTime.Month, revalidationDateTime.Day, revalidationDateTime.Hour, revalidationDateTime.Minute, 00);
            }

            // All key fields and the revalidation end are bundled into one
            // RevalidableElectronicKey. This is the same type that SetRevalidableElectronicKey
            // posts as a list.
            RevalidableElectronicKey revalidableElectronicKey = new RevalidableElectronicKey(aacode, mks, fcode, group, uid, endRevalidation, wallPDTransactionID, revalidationCommand);
            RestResult<bool> result = await restCaller.PostAsync<RevalidableElectronicKey, bool>(restUrl, revalidableElectronicKey, true);

            if (!restCaller.IsResultOK(result))
            {
                result = new RestResult<bool>(result.StatusCode, false);
            }

            return new RestResult<bool>(result.StatusCode, result.Data);
        }

        /// <summary>
        /// Sets a list of revalidable electronic key in a list of controllers asynchronously.
        /// </summary>
        public async Task<RestResult<bool>> SetRevalidableElectronicKey(List<RevalidableElectronicKey> revalidableElectronicKeys)
        {
            RestCaller restCaller = new RestCaller();

            var restUrl = RestCaller.AddSubRouteToURI(CLIQLocalManagerAPI.CLIQBase, CLIQLocalManagerAPI.SetRevalidableKey);

            // Posts the caller's list unchanged. Each key, including its revalidation end, must
            // already be built by the caller.
            RestResult<bool> result = await restCaller.PostAsync<List<RevalidableElectronicKey>, bool>(restUrl, revalidableElectronicKeys, true);

            if (!restCaller.IsResultOK(result))
            {
                result = new RestResult<bool>(result.StatusCode, false);
            }

            return new RestResult<bool>(result.StatusCode, result.Data);
        }

        /// <summary>
        /// Increases the AA-Code in a list of controllers asynchronously.
        /// </summary>
        public async Task IncrementAA()
        {
            RestCaller restCaller = new RestCaller();
            // No AA-Code value is sent: the post carries only the route, and the reply is not
            // checked.
            var restUrl = RestCaller.AddSubRouteToURI(CLIQLocalManagerAPI.CLIQBase, CLIQLocalManagerAPI.IncrementAA);
            await restCaller.PostAsync(restUrl, true);
        }

        /// <summary>
        /// Changes the MKS in a list of controllers asynchronously.
        /// </summary>
        public async Task ChangeMKS()
        {
            RestCaller restCaller = new RestCaller();
            // Like IncrementAA, only the ChangeMKS route is posted and the reply is ignored.
            var restUrl = RestCaller.AddSubRouteToURI(CLIQLocalManagerAPI.CLIQBase, CLIQLocalManagerAPI.ChangeMKS);
            await restCaller.PostAsync(restUrl, true);
        }
    }
}
