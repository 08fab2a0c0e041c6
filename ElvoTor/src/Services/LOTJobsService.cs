/*
 * Caches the jobs of a system and, next to them, the number of jobs per cylinder side in
 * _cylinderSidesJobsCount. LoadDataOnce fetches once while DataLoaded is false and fills both the
 * list and the counts. Creation and deletion update both the list and the counts, while updates go
 * only to the transceiver. Queries scan the cached list in a linear pass. Deletion also sends
 * RefreshJobNotificationsMessage through MessageManager.
 */
using ElvoTor.DataModel;
using ElvoTor.Messages.Jobs;
using ElvoTor.Services.Base;
using ElvoTor.Services.Interfaces;
using ElvoTor.Transceivers.Interfaces;
using ElvoTor.Types.Jobs;
using ElvoTor.Types.Lockchart;
using ElvoTor.Types.UI;
using ElvoTor.Utils.DependencyInjection;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace ElvoTor.Services
{
    public class LOTJobsService : DataServiceBase<Job, int>, ILOTJobsService
    {
        private IJobsTransceiver _transceiver;
        /// <summary>
        /// The key is the cylinder ID, made negative for side B. The value is the number of jobs on
        /// that side. For example, two jobs on cylinder 12 side A and one on side B give {12: 2,
        /// -12: 1}.
        /// </summary>
        private Dictionary<int, int> _cylinderSidesJobsCount = new Dictionary<int, int>();
        private bool usingFilteredData = false;
        private ObservableCollection<Job> filteredBaseList;
        public LOTJobsService() : base(ListEntityType.CylinderJobs)
        {
            // filteredBaseList and usingFilteredData start empty and unfiltered. SetDataMode
            // replaces them.
            filteredBaseList = new ObservableCollection<Job>();
            usingFilteredData = false;
        }

        private IJobsTransceiver Transceiver
        {
            get
            {
                if (_transceiver == null)
                {
                    _transceiver = ServiceLocator.Current.GetService<IJobsTransceiver>();
                }
                return _transceiver;
            }
        }

        public ObservableCollection<Job> GetLOTJobsBySystem(int idSystem)
        {
            LoadDataOnce(idSystem);
            return this.Entities;
        }

        /// <summary>
        /// Loading first ensures the counts already hold the stored jobs before this one is added.
        /// The list and the counts are both updated after the transceiver call.
        /// </summary>
        public void CreateLOTJob(Job job)
        {
            this.LoadDataOnce(job.IDSystem);

            // Add to list and Transceiver (BBDD)
            this.AddEntity(job);
            this.Transceiver.CreateJob(job);
            AddCylinderSidesCount(job.Cylinder, job.CylinderSide);
        }

        /// <summary>
        /// Only the transceiver is updated. The cached Job object is kept, and the side counts are
        /// not recomputed if the job's cylinder or side changes.
        /// </summary>
        public void UpdateLOTJob(Job job)
        {
            this.LoadDataOnce(job.IDSystem);

            this.Transceiver.UpdateJob(job);
        }

        /// <summary>
        /// Returns the first cached job that matches all five values, or null. idCylinder is
        /// compared with IDAuxElement and idElectronicKey with IDElement.
        /// </summary>
        public Job GetLOTJob(int idSystem, int idCylinder, JobType type, JobReason reason, int idElectronicKey, LockchartAccessSide cylinderSide)
        {
            LoadDataOnce(idSystem);

            int count = Entities.Count;
            for (int i = 0; i < count; i++)
            {
                if (Entities[i].IDAuxElement == idCylinder)
                {
                    if (Entities[i].Type == type)
                    {
                        if (Entities[i].Reason == reason)
                        {
                            if (Entities[i].IDElement == idElectronicKey)
                            {
                                if (Entities[i].CylinderSide == cylinderSide)
                                {
                                    return Entities[i];
                                }
                            }
                        }
                    }
                }
            }

            return null;
        }

        public bool AreThereJobs(int idSystem)
        {
            LoadDataOnce(idSystem);
            return Entities.Count > 0;
        }

        /// <summary>
        /// Only Pending jobs are considered, matched on IDCKey. It stops at the first match.
        /// </summary>
        public bool AreThereJobsForReplacementKey(int idSystem, int idKey)
        {
            LoadDataOnce(idSystem);
            int count = this.Entities.Count;
            for (int i = 0; i < count; i++)
            {
                if (this.Entities[i].Status == JobStatus.Pending)
                {
                    if (this.Entities[i].IDCKey == idKey)
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Any job status counts here. Only IDAuxElement is compared.
        /// </summary>
        public bool AreThereJobsForCylinder(int idSystem, int idCylinder)
        {
            LoadDataOnce(idSystem);
            int count = Entities.Count;
            for (int i = 0; i < count; i++)
            {
                if (Entities[i].IDAuxElement == idCylinder)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// The transceiver deletes the job first, so if it throws, the list and the counts stay
        /// unchanged and no message is sent.
        /// </summary>
        public void DeleteJob(Job job)
        {
            this.LoadDataOnce(job.IDSystem);

            this.Transceiver.DeleteJob(job);
            this.RemoveEntity(job);
            SubtractCylinderSidesCount(job.Cylinder, job.CylinderSide);

            MessageManager.Process(new RefreshJobNotificationsMessage());
        }

        /// <summary>
        /// Returns a new collection built from the list at the time of the call, so later changes
        /// to Entities do not show in it.
        /// </summary>
        public ObservableCollection<Job> GetPendingCylinderJobsByReplacementKey(ElectronicKey carrierKey)
        {
            LoadDataOnce(carrierKey.IDSystem);
            
            var newJobs = new ObservableCollection<Job>();
            int idCKey = carrierKey.ID;
            int count = Entities.Count;
            for (int i = 0; i < count; i++)
            {
                Job job = Entities[i];
                if (job.Status == JobStatus.Pending)
                {
                    if (job.IDCKey == idCKey)
                    {
                        newJobs.Add(job);
                    }
                }
            }

            return newJobs;
        }

        /// <summary>
        /// Counts the keys, which is the number of distinct cylinder sides with at least one job.
        /// For example, jobs on 12 A, 12 A and 12 B give 2.
        /// </summary>
        public int CountCylinderSidesWithJobs(int idSystem)
        {
            LoadDataOnce(idSystem);
            return _cylinderSidesJobsCount.Keys.Count;
        }

        public void Reset(int idSystem)
        {
            this.DataLoaded = false;
            ClearEntities();
            // The counts must be cleared here, because LoadDataOnce adds to them without clearing
            // first. Without this, a reload would double them.
            ClearCylinderSidesCount();
        }

        public void SetDataMode(ObservableCollection<Job> baseList, bool filtered)
        {
            this.filteredBaseList = baseList;
            this.usingFilteredData = filtered;
        }

        /// <summary>
        /// LoadingData is reset in finally. An exception propagates and leaves DataLoaded false.
        /// The list is cleared before refilling, but the counts are not.
        /// </summary>
        private void LoadDataOnce(int idSystem)
        {
            if (DataLoaded) { return; }
            try
            {
                this.LoadingData = true;

                ObservableCollection<Job> entities = Transceiver.GetLOTJobsBySystem(idSystem);
                int count = entities.Count;

                this.ClearEntities();
                for (int i = 0; i < count; i++)
                {
                    this.AddEntity(entities[i]);
                    AddCylinderSidesCount(entities[i].Cylinder, entities[i].CylinderSide);
                }

                this.DataLoaded = true;
            }
            finally
            {
                this.LoadingData = false;
            }
        }

        /// <summary>
        /// For example, cylinder 7 on side B uses key -7. A key that is missing is created with 1,
        /// and an existing key is raised by 1.
        /// </summary>
        private void AddCylinderSidesCount(Cylinder cylinder, LockchartAccessSide side)
        {
            int cylinderID = cylinder.ID;
            if (side == LockchartAccessSide.B)
            {
                cylinderID = -cylinderID;
            }
            if (_cylinderSidesJobsCount.TryGetValue(cylinderID, out int count))
            {
                _cylinderSidesJobsCount[cylinderID] += 1;
            }
            else
            {
                this._cylinderSidesJobsCount.Add(cylinderID, 1);
            }
        }
        /// <summary>
        /// A side whose count would drop to 0 loses its key, so the number of keys stays equal to
        /// the number of sides with jobs. A missing key is left alone.
        /// </summary>
        private void SubtractCylinderSidesCount(Cylinder cylinder, LockchartAccessSide side)
        {
            int cylinderID = cylinder.ID;
            if (side == LockchartAccessSide.B)
            {
                cylinderID = -cylinderID;
            }
            if (_cylinderSidesJobsCount.TryGetValue(cylinderID, out int count))
            {
                if (count > 1)
                {
                    _cylinderSidesJobsCount[cylinderID] -= 1;
                }
                else
                {
                    _cylinderSidesJobsCount.Remove(cylinderID);
                }
            }
        }
        private void ClearCylinderSidesCount()
        {
            _cylinderSidesJobsCount.Clear();
        }
    }
}
