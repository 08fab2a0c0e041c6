using ElvoTor.CLIQ.CLIQObjects;
using ElvoTor.CLIQApi;
using ElvoTor.CLIQApi.Types;
using ElvoTor.DataModel;
using ElvoTor.RemoteController.DataModel;
using ElvoTor.RestUtils;
using ElvoTor.Services.Base;
using ElvoTor.Types.CLIQ;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace ElvoTor.Services.Interfaces
{
    /// <summary>
    /// This interface defines all services provided by the controller service
    /// </summary>
    public partial interface IControllersService : IDataServiceBase<Controller, int>
    {
        /// <summary>
        /// Remove all jobs by the pending reason.
        /// </summary>
        /// <param name="ct">CLIQ type.</param>
        /// <param name="pendingReason">Jobs removed pending status reason.</param>
        Task DeletePendingJobsByReason(CLIQTypes.CLIQType ct, PendingReasonsEnum pendingReason);

        /// <summary>
        /// Put the pending jobs on error by the pending reason.
        /// </summary>
        /// <param name="ct">CLIQ type.</param>
        /// <param name="pendingReason">Jobs removed pending status reason.</param>
        Task PutPendingJobsByReasonOnError(CLIQTypes.CLIQType ct, PendingReasonsEnum pendingReason);
        
        /// <summary>
        /// Inserts the data of jobs sent to controllers asynchronously.
        /// </summary>
        /// <param name="jobs">List of jobs.</param>
        /// <param name="aacode">AACode result of all jobs.</param>
        /// <param name="MKS">MKS result of all jobs.</param>
        Task<RestResult<bool>> InsertControllerJobs(List<Job> jobs, AACode aacode, string MKS);

        /// <summary>
        /// Sends the KRL data asynchronously.
        /// </summary>
        /// <param name="KRLHeader">KRL header.</param>
        /// <param name="KRLBody">KRL body.</param>
        /// <param name="KRLKeys">KRL keys (thumbprint with algorithm).</param>
        Task<RestResult<bool>> SendKRLData(byte[] KRLHeader, byte[] KRLBody, List<KRLKey> KRLKeys);

        /// <summary>
        /// Sets a list of controller wall prerequisites asynchronously.
        /// </summary>
        Task<RestResult<bool>> AvailableWallPlacementData(List<AvailableWallPD> availableWallPD);

        /// <summary>
        /// Sets an electronic key in a list of controllers asynchronously.
        /// </summary>
        Task<RestResult<bool>> SetElectronicKey(bool hasRevalidation, DateTime revalidationDateTime, CLIQAACode aacode, string mks, CLIQAPIFCode fcode, int group, int uid, string wallPDTransactionID, string revalidationCommand);

        /// <summary>
        /// Sets a list of revalidable electronic key in a list of controllers asynchronously.
        /// </summary>
        Task<RestResult<bool>> SetRevalidableElectronicKey(List<RevalidableElectronicKey> revalidableElectronicKeys);

        /// <summary>
        /// Increases the AA-Code in a list of controllers asynchronously.
        /// </summary>
        Task IncrementAA();

        /// <summary>
        /// Changes the MKS in a list of controllers asynchronously.
        /// </summary>
        Task ChangeMKS();
    }
}
