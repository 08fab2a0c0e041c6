/*
 * Caches the jobs of one system's cylinders and keeps a per-side tally of how many jobs each
 * cylinder side has. LazyLoad fills both the job cache and the CylindersWithJobs tally from the
 * jobs transceiver once; after that, queries scan the cached Entities. Creating and deleting a job
 * update the store, the cache and the tally together, and a delete also sends a message that
 * refreshes job notifications. Reset clears the cache and the tally. It must run before another
 * system is loaded, because later LazyLoad calls ignore their system ID once DataLoaded is set.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using ElvoTor.DataModel;
using ElvoTor.Messages;
using ElvoTor.Messages.Jobs;
using ElvoTor.Services.Base;
using ElvoTor.Services.Interfaces;
using ElvoTor.Transceivers.Interfaces;
using ElvoTor.Types;
using ElvoTor.Types.Jobs;
using ElvoTor.Types.Lockchart;
using ElvoTor.Types.UI;
using ElvoTor.Utils.DependencyInjection;

namespace ElvoTor.Services
{
    public class CylinderJobsService : DataServiceBase<Job, int>, ICylinderJobsService
    {
        public CylinderJobsService() : base(ListEntityType.CylinderJobs)
        {
        }

        /// <summary>
        /// The transceiver is resolved from the service locator on first access and then reused
        /// from the field below.
        /// </summary>
        private IJobsTransceiver Transceiver { get { if (transceiver == null) { transceiver = ServiceLocator.Current.GetService<IJobsTransceiver>(); } return transceiver; } }
        private IJobsTransceiver transceiver = null;
        /// <summary>
        /// Maps a cylinder side to its number of jobs. The key is the cylinder ID for sides A and
        /// Both, and the negated ID for side B. Example: two jobs on cylinder 7 side A and one on
        /// side B give {7: 2, -7: 1}.
        /// </summary>
        private Dictionary<int, int> CylindersWithJobs = new Dictionary<int, int>();

        #region Methods that Transceive with DB

        public ObservableCollection<Job> GetCylinderJobsBySystem(int idSystem)
        {
            LazyLoad(idSystem);
            return Entities;
        }

        public void CreateCylinderJob(Job job)
        {
            LazyLoad(job.IDSystem);
            AddEntity(job); // It has to go before Notifying the DB in order to update the ID of the new object
            Transceiver.CreateJob(job);
            
            AddCylinderSideWithJob(job.Cylinder, job.CylinderSide);
        }
        
        /// <summary>
        /// Only the store is updated; the cached list and the side tally are left unchanged.
        /// </summary>
        public void UpdateCylinderJob(Job job)
        {
            LazyLoad(job.IDSystem);
            Transceiver.UpdateJob(job);
        }

        /// <summary>
        /// Returns the first cached job that matches all five fields, or null; idCylinder is
        /// compared against the job's IDElement.
        /// </summary>
        public Job GetCylinderJob(int idSystem, int idCylinder, JobType type, JobReason reason, int idAuxElement, LockchartAccessSide cylinderSide)
        {
            LazyLoad(idSystem);
            for (int i = 0, total = Entities.Count; i < total; i++)
            {
                if (Entities[i].IDElement == idCylinder && Entities[i].Type == type && Entities[i].Reason == reason && Entities[i].IDAuxElement == idAuxElement && Entities[i].CylinderSide == cylinderSide)
                {
                    return Entities[i];
                }
            }
            return null;
        }

        public bool AreThereJobs(int idSystem)
        {
            LazyLoad(idSystem);
            return Entities.Count > 0;
        }

        /// <summary>
        /// Copies the cache to a list and filters it; returns true when at least one cached job is
        /// Pending.
        /// </summary>
        public bool AreTherePendingJobs(int idSystem)
        {
            LazyLoad(idSystem);
            return Entities.ToList().FindAll(job => job.Status == JobStatus.Pending).Count > 0;
        }

        /// <summary>
        /// A null jobTypesToSearch means any type counts. A call that passes no types gets an empty
        /// array, which matches no type, so the method returns false.
        /// </summary>
        public bool AreTherePlannedJobsForCylinder(int idSystem, int idCylinder, params JobType[] jobTypesToSearch)
        {
            LazyLoad(idSystem);
            for (int i = 0, total = Entities.Count; i < total; i++)
            {
                if (Entities[i].IDElement == idCylinder && Entities[i].Status == JobStatus.Planned)
                {
                    if (jobTypesToSearch != null)
                    {
                        if (!jobTypesToSearch.Contains(Entities[i].Type))
                        {
                            continue; // jump to next iteration of next job in list
                        }
                    }
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Same rule as the planned check above, but for Pending status.
        /// </summary>
        public bool AreTherePendingJobsForCylinder(int idSystem, int idCylinder, params JobType[] jobTypesToSearch)
        {
            LazyLoad(idSystem);
            for (int i = 0, total = Entities.Count; i < total; i++)
            {
                if (Entities[i].IDElement == idCylinder && Entities[i].Status == JobStatus.Pending)
                {
                    if (jobTypesToSearch != null)
                    {
                        if (!jobTypesToSearch.Contains(Entities[i].Type))
                        {
                            continue; // jump to next iteration of next job in list
                        }
                    }
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Order: store delete, cache removal, tally decrement, then
        /// RefreshJobNotificationsMessage. The message goes out after the cache and the tally no
        /// longer hold the job.
        /// </summary>
        public void DeleteJob(Job job)
        {
            LazyLoad(job.IDSystem);
            Transceiver.DeleteJob(job);
            RemoveEntity(job);

            RemoveCylinderSideWithJob(job.Cylinder, job.CylinderSide);

            MessageManager.Process(new RefreshJobNotificationsMessage());
        }


        /// <summary>
        /// Returns a new collection holding the same Job instances. Adding or removing items in it
        /// leaves the cache alone, but edits to a job also change the cached one.
        /// </summary>
        public ObservableCollection<Job> GetPendingCylinderJobsByCKey(CKey cKey)
        {
            LazyLoad(cKey.IDSystem);
            ObservableCollection<Job> pendingJob = new ObservableCollection<Job>();
            for (int i = 0, total = Entities.Count; i < total; i++)
            {
                Job job = Entities[i];
                if (job.Status == JobStatus.Pending)
                {
                    if (job.IDCKey == cKey.ID)
                    {
                        pendingJob.Add(job);
                    }
                }
            }
            return pendingJob;
        }

        /// <summary>
        /// Side filter: a request for A or Both returns planned jobs on side A or Both; a request
        /// for B returns only side-B jobs. Example: planned jobs on sides A, B and Both give two
        /// jobs for an A request and one for a B request.
        /// </summary>
        public ObservableCollection<Job> GetPlannedJobsByCylinder(Cylinder cylinder, LockchartAccessSide cylinderSide)
        {
            LazyLoad(cylinder.IDSystem);
            ObservableCollection<Job> pendingJob = new ObservableCollection<Job>();
            for (int i = 0, total = Entities.Count; i < total; i++)
            {
                Job job = Entities[i];
                if (job.Cylinder.ID == cylinder.ID)
                {
                    if (job.Status == JobStatus.Planned)
                    {
                        if (cylinderSide != LockchartAccessSide.B) // Request comes from A or Both Side Cylinder
                        {
                            if (job.CylinderSide != LockchartAccessSide.A && job.CylinderSide != LockchartAccessSide.Both)
                            {
                                continue;
                            }
                            pendingJob.Add(job);
                        }
                        else // This cylinder is in B Side, so it needs to find Planned jobs on B side, not those grabbed from A side
                        {
                            if (job.CylinderSide == LockchartAccessSide.B)
                            {
                                pendingJob.Add(job);
                            }
                        }
                    }
                }
            }
            return pendingJob;
        }
        #endregion

        /// <summary>
        /// Counts distinct keys. Cylinder 7 with jobs on A and B counts 2, while jobs on A and Both
        /// count 1, because both use key 7.
        /// </summary>
        public int CountCylinderSidesWithJobs(int idSystem)
        {
            LazyLoad(idSystem);
            return CylindersWithJobs.Keys.Count;
        }

        /// <summary>
        /// Clears the cache and the tally without fetching; the next call reloads both.
        /// </summary>
        public void Reset(int idSystem)
        {
            DataLoaded = false;
            ClearEntities();
            ClearCylinderSideDictionary();
        }

        #region Private methods

        /// <summary>
        /// The fetch runs before ClearEntities, so if it throws, the cache keeps its old entries
        /// and DataLoaded stays false. The tally isn't cleared here; Reset clears it together with
        /// DataLoaded.
        /// </summary>
        private void LazyLoad(int idSystem)
        {
            if (DataLoaded) return;
            try
            {
                LoadingData = true;
                ObservableCollection<Job> cylinderJobs = Transceiver.GetCylinderJobsBySystem(idSystem);
                int total = cylinderJobs.Count;
                ClearEntities();
                for (int i = 0; i < total; i++)
                {
                    AddEntity(cylinderJobs[i]);
                    AddCylinderSideWithJob(cylinderJobs[i].Cylinder, cylinderJobs[i].CylinderSide);
                }
                DataLoaded = true;
            }
            finally
            {
                LoadingData = false;
            }
        }

        /// <summary>
        /// Side B negates the ID so the two sides of one cylinder keep separate counts. A new key
        /// starts at 1, and an existing key is incremented.
        /// </summary>
        private void AddCylinderSideWithJob(Cylinder cylinder, LockchartAccessSide cylinderSide)
        {
            int cylinderID = cylinder.ID;
            if (cylinderSide == LockchartAccessSide.B)
            {
                cylinderID = -cylinderID;
            }
            if (CylindersWithJobs.TryGetValue(cylinderID, out int counter))
            {
                CylindersWithJobs[cylinderID]++;
            }
            else
            {
                CylindersWithJobs.Add(cylinderID, 1);
            }
        }

        /// <summary>
        /// Decrements the side's count, or removes the key when the count is 1.
        /// CountCylinderSidesWithJobs therefore drops only when a side's last job is deleted. A key
        /// that isn't in the tally is ignored.
        /// </summary>
        private void RemoveCylinderSideWithJob(Cylinder cylinder, LockchartAccessSide cylinderSide)
        {
            int cylinderID = cylinder.ID;
            if (cylinderSide == LockchartAccessSide.B)
            {
                cylinderID = -cylinderID;
            }
            if (CylindersWithJobs.TryGetValue(cylinderID, out int counter))
            {
                if (counter > 1)
                {
                    CylindersWithJobs[cylinderID]--;
                }
                else
                {
                    CylindersWithJobs.Remove(cylinderID);
                }
            }
        }

        private void ClearCylinderSideDictionary()
        {
            CylindersWithJobs.Clear();
        }
        #endregion
    }
}
