/*
 * Declares per-system management of cylinder jobs, stored as Job objects: a collection getter,
 * create, update and delete, a lookup by cylinder, job type, reason, auxiliary element and access
 * side, and several yes/no checks. Other getters return pending jobs for a CKey or planned jobs
 * for a cylinder side.
 */
using System.Collections.ObjectModel;
using ElvoTor.DataModel;
using ElvoTor.Types.Jobs;
using ElvoTor.Types.Lockchart;

namespace ElvoTor.Services.Interfaces
{
    public interface ICylinderJobsService
    {
        /// <summary>
        /// Unlike the read-only DataLoaded flags of the other services here, this one has a public
        /// setter, so callers can change the load state.
        /// </summary>
        bool DataLoaded { get; set; }

        ObservableCollection<Job> GetCylinderJobsBySystem(int idSystem);

        void CreateCylinderJob(Job job);

        void UpdateCylinderJob(Job job);

        Job GetCylinderJob(int idSystem, int idCylinder, JobType type, JobReason reason, int idAuxElement, LockchartAccessSide cylinderSide);

        bool AreThereJobs(int idSystem);

        bool AreTherePendingJobs(int idSystem);

        /// <summary>
        /// With params, callers may list job types as separate arguments or pass none; with none,
        /// jobTypesToSearch is an empty array, not null.
        /// </summary>
        bool AreTherePlannedJobsForCylinder(int idSystem, int idCylinder, params JobType[] jobTypesToSearch);

        bool AreTherePendingJobsForCylinder(int idSystem, int idCylinder, params JobType[] jobTypesToSearch);

        void DeleteJob(Job job);

        ObservableCollection<Job> GetPendingCylinderJobsByCKey(CKey cKey);

        ObservableCollection<Job> GetPlannedJobsByCylinder(Cylinder cylinder, LockchartAccessSide cylinderSide);

        int CountCylinderSidesWithJobs(int idSystem);

        void Reset(int idSystem);
    }
}
