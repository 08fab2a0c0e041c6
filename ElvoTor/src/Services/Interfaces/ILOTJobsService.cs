/*
 * Declares LOT job handling per system. Callers can list, create, update and delete Job entities
 * and look one up by its full set of identifying values. Other members answer bool and count
 * questions about jobs for a system, a cylinder or a replacement key.
 */
using ElvoTor.DataModel;
using ElvoTor.Types.Jobs;
using ElvoTor.Types.Lockchart;
using System.Collections.ObjectModel;

namespace ElvoTor.Services.Interfaces
{
    public interface ILOTJobsService
    {
        /// <summary>
        /// This DataLoaded has a setter, so callers can write it as well as read it.
        /// </summary>
        bool DataLoaded { get; set; }

        ObservableCollection<Job> GetLOTJobsBySystem(int idSystem);
        void CreateLOTJob(Job job);
        void UpdateLOTJob(Job job);
        /// <summary>
        /// A lookup needs all six values together: system, cylinder, job type, reason, electronic
        /// key and cylinder side.
        /// </summary>
        Job GetLOTJob(int idSystem, int idCylinder, JobType type, JobReason reason, int idElectronicKey, LockchartAccessSide cylinderSide);
        bool AreThereJobs(int idSystem);
        bool AreThereJobsForReplacementKey(int idSystem, int idKey);
        bool AreThereJobsForCylinder(int idSystem, int idCylinder);
        void DeleteJob(Job job);

        ObservableCollection<Job> GetPendingCylinderJobsByReplacementKey(ElectronicKey carrierKey);

        int CountCylinderSidesWithJobs(int idSystem);
        void Reset(int idSystem);

        void SetDataMode(ObservableCollection<Job> baseList, bool filtered);
    }
}
