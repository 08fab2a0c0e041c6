/*
 * Declares per-system management of dynamic key jobs as Job objects: getters by system, by key, in
 * the controller or not in the controller, plus create, update and delete, and several yes/no
 * checks. Lookups find a job by key, type, reason, auxiliary element and side, by job id, or a
 * pending job for a key.
 */
using System.Collections.ObjectModel;
using ElvoTor.DataModel;
using ElvoTor.Types.Jobs;
using ElvoTor.Types.Lockchart;

namespace ElvoTor.Services.Interfaces
{
    public interface IDynamicKeyJobsService
    {
        bool DataLoaded { get; }

        ObservableCollection<Job> GetDynamicKeyJobsBySystem(int idSystem);

        ObservableCollection<Job> GetDynamicKeyJobsInControllerBySystem(int idSystem);

        ObservableCollection<Job> GetDynamicKeyJobsByDynamicKey(ElectronicKey dynamicKey);

        /// <summary>
        /// breakWhenFound defaults to true when omitted through this interface; the default is
        /// compiled into each call site.
        /// </summary>
        ObservableCollection<Job> GetKeyJobsNotInControllerByKey(ElectronicKey dynamicKey, bool breakWhenFound = true);

        ObservableCollection<Job> GetKeyJobsNotInControllerBySystem(int idSystem);

        void CreateDynamicKeyJob(Job job);

        void UpdateDynamicJob(Job job);

        bool AreThereJobs(int idSystem);

        /// <summary>
        /// With params, callers may pass no job types, which gives an empty array, not null.
        /// </summary>
        bool AreTherePendingJobsForDynamicKey(int idSystem, int idDynamicKey, params JobType[] jobTypesToSearch);

        bool AreTherePendingJobsForSystem(int idSystem, params JobType[] jobTypesToSearch);

        bool AreThereJobsInControllerForDynamicKey(int idSystem, int idDynamicKey, params JobType[] jobTypesToSearch);

        bool AreThereJobsInControllerForDynamicKeys(int idSystem);

        /// <summary>
        /// idAuxElement defaults to 0 and cylinderSide to LockchartAccessSide.None, so a caller
        /// passing only the first four arguments gets those values.
        /// </summary>
        Job GetDynamicKeyJob(int idSystem, int idDynamicKey, JobType type, JobReason reason, int idAuxElement = 0, LockchartAccessSide cylinderSide = LockchartAccessSide.None);

        void DeleteJob(Job job);

        void DeleteAccessesJobsByDynamicKey(int idSystem, int idDynamicKey);

        int CountDynamicKeysWithJobs(int idSystem);

        void Reset(int idSystem);

        Job GetDynamicKeyJobByID(int idSystem, int idJob);

        Job GetDynamicKeyPendingJob(int idSystem, int idDynamicKey);
    }
}
