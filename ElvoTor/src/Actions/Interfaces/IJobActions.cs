/*
 * Declares per-system job handling for dynamic keys, cylinders and LOT. It covers querying jobs,
 * creating jobs for cylinders and electronic keys, moving cylinder tasks to and from a C-key over
 * a PD port, and deleting jobs. It extends IActionsBase and IDisposable, so implementations must
 * be disposed by their owner.
 */
using ElvoTor.Actions.Base;
using ElvoTor.CLIQApi.Types;
using ElvoTor.DataModel;
using ElvoTor.Types.Jobs;
using ElvoTor.Types.Lockchart;
using System;
using System.Collections.ObjectModel;

namespace ElvoTor.Actions.Interfaces
{
    public interface IJobActions : IActionsBase, IDisposable
    {
        ObservableCollection<Job> GetDynamicKeyJobsBySystem(int idSystem);
        ObservableCollection<Job> GetCylinderJobsBySystem(int idSystem);
        ObservableCollection<Job> GetLOTJobsBySystem(int idSystem);
        bool AreThereCylinderJobsPending(int idSystem);
        bool AreThereDynamicKeyJobs(int idSystem);
        /// <summary>
        /// The two CreateCylinderJob overloads differ only by the trailing extraData byte array.
        /// </summary>
        void CreateCylinderJob(Cylinder cylinder, JobType jobType, JobReason reason, int idAuxElement, LockchartAccessSide cylinderSide);
        void CreateCylinderJob(Cylinder cylinder, JobType jobType, JobReason reason, int idAuxElement, LockchartAccessSide cylinderSide, byte[] extraData);
        void CreateDynamicKeyAccessesJob(ElectronicKey dynamicKey, JobType jobType, JobReason reason, int idAuxElement, LockchartAccessSide cylinderSide);
        void CreateElectronicKeyReadAuditTrailJob(ElectronicKey dynamicKey, JobType jobType, JobReason reason, byte[] extraData);
        void CreateElectronicKeyUpdateValidityJob(ElectronicKey electronicKey, JobType jobType, JobReason reason, byte[] extraData);
        void CreateElectronicKeyUpdateScheduleJob(ElectronicKey electronicKey, JobType jobType, JobReason reason, byte[] extraData);
        void CreateDynamicKeyJob(ElectronicKey dynamicKey, JobType jobType, JobReason reason, int idAuxElement, LockchartAccessSide cylinderSide, byte[] extraData);
        /// <summary>
        /// Unlike the other create methods, CreateLOTJob returns an int and also takes the id of a
        /// replacement key.
        /// </summary>
        int CreateLOTJob(ElectronicKey electronicKey, JobType jobType, JobReason reason, int idAuxElement, LockchartAccessSide cylinderSide, int idReplacementKey);
        /// <summary>
        /// Sending takes a summarized job collection and the target port, while receiving from a
        /// C-key takes only the port.
        /// </summary>
        void SendCylinderTasksToCKey(ObservableCollection<Job> summarizedJobs, CLIQAPIPDPort portToSendJobs);
        void ReceiveCylinderTasksFromCKey(CLIQAPIPDPort cLIQAPIPDPort);
        void ReceiveCylinderTasksFromReplacementKey();
        void DeletePlannedJobsForCylinder(Cylinder cylinder);
        /// <summary>
        /// Each delete method accepts an auto flag that defaults to false.
        /// </summary>
        void DeleteCylinderJobs(ObservableCollection<Job> summarizedJobs, bool auto = false);
        void DeleteLOTJobs(bool auto = false);
        void DeleteKeyJobs(ObservableCollection<Job> summarizedJobs, bool auto = false);
    }
}
