/*
 * Keeps an in-memory cache of dynamic key jobs for one system, filled from the jobs transceiver on
 * the first call after construction or Reset. The query methods scan that cache, while create,
 * update and delete also go to the store through the transceiver. A per-key counter is kept
 * alongside the cache; it skips audit trail reads on keys with automatic audit trail, and
 * CountDynamicKeysWithJobs reads it. Once loaded, the cache is not refetched for a different
 * system ID until Reset is called.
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
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace ElvoTor.Services
{
    public class DynamicKeyJobsService : DataServiceBase<Job, int>, IDynamicKeyJobsService
    {
        private IJobsTransceiver mJobsTransceiver;
        /// <summary>
        /// Maps a key ID to how many of its cached jobs are counted. A key is present only while
        /// its count is at least 1.
        /// </summary>
        private Dictionary<int, int> DynamicKeyAuditTrailJobsCounter = new Dictionary<int, int>();

        public DynamicKeyJobsService() :
            base(ListEntityType.DynamicKeyJobs)
        {
        }

        /// <summary>
        /// The transceiver is resolved from the service locator on first use and reused afterwards.
        /// </summary>
        private IJobsTransceiver Transceiver
        {
            get
            {
                if (mJobsTransceiver == null)
                {
                    mJobsTransceiver = ServiceLocator.Current.GetService<IJobsTransceiver>();
                }

                return mJobsTransceiver;
            }
        }

        /// <summary>
        /// Returns the cached collection itself, not a copy, so later adds and removes on the
        /// service show up in it.
        /// </summary>
        public ObservableCollection<Job> GetDynamicKeyJobsBySystem(int idSystem)
        {
            LoadJobsIfNecessary(idSystem);
            return Entities;
        }

        /// <summary>
        /// Builds a new collection holding every cached job with status SentToController, in cache
        /// order.
        /// </summary>
        public ObservableCollection<Job> GetDynamicKeyJobsInControllerBySystem(int idSystem)
        {
            LoadJobsIfNecessary(idSystem);

            ObservableCollection<Job> retValue = new ObservableCollection<Job>();

            int count = Entities.Count;

            for (int i = 0; i < count; i++)
            {
                if (Entities[i].Status == JobStatus.SentToController)
                {
                    retValue.Add(Entities[i]);
                }
            }

            return retValue;
        }

        /// <summary>
        /// Matches on IDElement against the key's ID, whatever the job's status or type.
        /// </summary>
        public ObservableCollection<Job> GetDynamicKeyJobsByDynamicKey(ElectronicKey dynamicKey)
        {
            LoadJobsIfNecessary(dynamicKey.IDSystem);

            ObservableCollection<Job> retValue = new ObservableCollection<Job>();

            int count = Entities.Count;

            for (int i = 0; i < count; i++)
            {
                if (Entities[i].IDElement == dynamicKey.ID)
                {
                    retValue.Add(Entities[i]);
                }
            }

            return retValue;
        }

        /// <summary>
        /// With the default breakWhenFound the loop stops at the first Pending job of the key, so
        /// the result holds at most one job. Pass false to get all of them.
        /// </summary>
        public ObservableCollection<Job> GetKeyJobsNotInControllerByKey(ElectronicKey dynamicKey, bool breakWhenFound = true)
        {
            LoadJobsIfNecessary(dynamicKey.IDSystem);

            ObservableCollection<Job> retValue = new ObservableCollection<Job>();

            int count = Entities.Count;

            for (int i = 0; i < count; i++)
            {
                if (Entities[i].IDElement == dynamicKey.ID)
                {
                    if (Entities[i].Status == JobStatus.Pending)
                    {
                        retValue.Add(Entities[i]);

                        if (breakWhenFound)
                        {
                            break;
                        }
                    }
                }
            }

            return retValue;
        }

        /// <summary>
        /// Returns one Pending job per key: the first one in cache order.
        /// </summary>
        public ObservableCollection<Job> GetKeyJobsNotInControllerBySystem(int idSystem)
        {
            LoadJobsIfNecessary(idSystem);

            ObservableCollection<Job> retValue = new ObservableCollection<Job>();

            int count = Entities.Count;

            for (int i = 0; i < count; i++)
            {
                if (Entities[i].Status == JobStatus.Pending)
                {
                    // Example: Pending jobs for keys 5, 5 and 7 in that order give two results,
                    // the first job of key 5 and the job of key 7.
                    if (!retValue.Any(pkJob => pkJob.IDElement == Entities[i].IDElement))
                    {
                        retValue.Add(Entities[i]);
                    }
                }
            }

            return retValue;
        }

        /// <summary>
        /// The job is added to the cache before the store call. It is then counted unless it is an
        /// audit trail read on a key with automatic audit trail.
        /// </summary>
        public void CreateDynamicKeyJob(Job job)
        {
            LoadJobsIfNecessary(job.IDSystem);
            AddEntity(job);
            Transceiver.CreateJob(job);

            // Example: ReadAuditTrail on a key with AutomaticAT true is not counted, while
            // ReadAuditTrail with AutomaticAT false, or any other reason, is counted.
            if (job.Reason != JobReason.ReadAuditTrail ||
                (job.Reason == JobReason.ReadAuditTrail && !job.ElectronicKey.AutomaticAT))
            {
                IncrementDynamicKeyAuditTrailJobsCounter(job.ElectronicKey);
            }
        }

        /// <summary>
        /// Only the store is called here; the cached list is neither searched nor changed.
        /// </summary>
        public void UpdateDynamicJob(Job job)
        {
            LoadJobsIfNecessary(job.IDSystem);
            Transceiver.UpdateJob(job);
        }

        /// <summary>
        /// True when the cache holds any job for the system, whatever its status.
        /// </summary>
        public bool AreThereJobs(int idSystem)
        {
            LoadJobsIfNecessary(idSystem);
            return Entities.Count > 0;
        }

        /// <summary>
        /// Matches jobs of the key in any status and skips audit trail reads on automatic audit
        /// trail keys. Calling with no job types passes an empty array, not null, so no job passes
        /// the type filter; only an explicit null turns the filter off.
        /// </summary>
        public bool AreTherePendingJobsForDynamicKey(int idSystem, int idDynamicKey, params JobType[] jobTypesToSearch)
        {
            LoadJobsIfNecessary(idSystem);

            int count = Entities.Count;

            for (int i = 0; i < count; i++)
            {
                if (Entities[i].IDElement == idDynamicKey)
                {
                    if (Entities[i].Reason == JobReason.ReadAuditTrail && Entities[i].ElectronicKey.AutomaticAT)
                    {
                        continue;
                    }

                    if (jobTypesToSearch != null)
                    {
                        if (!jobTypesToSearch.Contains(Entities[i].Type))
                        {
                            continue;
                        }
                    }

                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Looks at Pending jobs of all keys. Unlike the per-key check, automatic audit trail reads
        /// are not skipped. The same empty-array versus null rule applies to jobTypesToSearch.
        /// </summary>
        public bool AreTherePendingJobsForSystem(int idSystem, params JobType[] jobTypesToSearch)
        {
            LoadJobsIfNecessary(idSystem);

            int count = Entities.Count;

            for (int i = 0; i < count; i++)
            {
                if (Entities[i].Status == JobStatus.Pending)
                {
                    if (jobTypesToSearch != null)
                    {
                        if (!jobTypesToSearch.Contains(Entities[i].Type))
                        {
                            continue;
                        }
                    }

                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Returns true on the first SentToController job of the key that passes the type filter.
        /// The params rule is the same as in the pending checks.
        /// </summary>
        public bool AreThereJobsInControllerForDynamicKey(int idSystem, int idDynamicKey, params JobType[] jobTypesToSearch)
        {
            LoadJobsIfNecessary(idSystem);

            int count = Entities.Count;

            for (int i = 0; i < count; i++)
            {
                if (Entities[i].IDElement == idDynamicKey)
                {
                    if (Entities[i].Status == JobStatus.SentToController)
                    {
                        if (jobTypesToSearch != null)
                        {
                            if (!jobTypesToSearch.Contains(Entities[i].Type))
                            {
                                continue;
                            }
                        }

                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// True as soon as any cached job of any key has status SentToController.
        /// </summary>
        public bool AreThereJobsInControllerForDynamicKeys(int idSystem)
        {
            LoadJobsIfNecessary(idSystem);

            int count = Entities.Count;

            for (int i = 0; i < count; i++)
            {
                if (Entities[i].Status == JobStatus.SentToController)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Returns the first cached job whose key, type, reason, auxiliary element and cylinder
        /// side all match, or null when none does.
        /// </summary>
        public Job GetDynamicKeyJob(int idSystem,
                                    int idDynamicKey,
                                    JobType type,
                                    JobReason reason,
                                    int idAuxElement,
                                    LockchartAccessSide cylinderSide)
        {
            LoadJobsIfNecessary(idSystem);

            int count = Entities.Count;

            for (int i = 0; i < count; i++)
            {
                if (Entities[i].IDElement == idDynamicKey)
                {
                    if (Entities[i].Type == type)
                    {
                        if (Entities[i].Reason == reason)
                        {
                            if (Entities[i].IDAuxElement == idAuxElement)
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

        /// <summary>
        /// Order matters: the store is deleted first, so if it throws, the cache and counter are
        /// left unchanged. The counter is decremented for every job except an audit trail read on
        /// a key with automatic audit trail, which was never counted.
        /// </summary>
        public void DeleteJob(Job job)
        {
            LoadJobsIfNecessary(job.IDSystem);
            Transceiver.DeleteJob(job);
            RemoveEntity(job);

            if (job.Reason != JobReason.ReadAuditTrail || !job.ElectronicKey.AutomaticAT)
            {
                DecrementDyanmicKeyAuditTrailJobsCounter(job.ElectronicKey);
            }

            MessageManager.Process(new RefreshJobNotificationsMessage());
        }

        /// <summary>
        /// The matching jobs are collected first and removed in a second loop. Removing inside the
        /// first loop would shift Entities while count and the index stay fixed. Only
        /// Authorizations jobs of the key are removed from the cache.
        /// </summary>
        public void DeleteAccessesJobsByDynamicKey(int idSystem, int idDynamicKey)
        {
            LoadJobsIfNecessary(idSystem);
            Transceiver.DeleteJobsByDynamicKey(idSystem, idDynamicKey);
            int count = Entities.Count;
            List<Job> keyJobsToDelete = new List<Job>();

            for (int i = 0; i < count; i++)
            {
                Job keyJob = Entities[i];

                if (keyJob.IDElement == idDynamicKey)
                {
                    if (keyJob.Type == JobType.Authorizations)
                    {
                        keyJobsToDelete.Add(keyJob);
                    }
                }
            }

            count = keyJobsToDelete.Count;

            for (int i = 0; i < count; i++)
            {
                // Removes through RemoveEntity, as DeleteJob does.
                RemoveEntity(keyJobsToDelete[i]);
                // Each removed job lowers its key's counter by one, with no audit trail exception.
                DecrementDyanmicKeyAuditTrailJobsCounter(keyJobsToDelete[i].ElectronicKey);
            }

            MessageManager.Process(new RefreshJobNotificationsMessage());
        }

        /// <summary>
        /// Counts the keys that have at least one counted job, not the number of jobs.
        /// </summary>
        public int CountDynamicKeysWithJobs(int idSystem)
        {
            LoadJobsIfNecessary(idSystem);
            return DynamicKeyAuditTrailJobsCounter.Keys.Count;
        }

        /// <summary>
        /// idSystem is not used. The next call of any loading method refetches for the system it is
        /// given.
        /// </summary>
        public void Reset(int idSystem)
        {
            DataLoaded = false;
            ClearEntities();
            ClearDynamicKeyAuditTrailJobsCounter();
        }

        /// <summary>
        /// Looks the job up by its int ID through the base class, after loading.
        /// </summary>
        public Job GetDynamicKeyJobByID(int idSystem, int idJob)
        {
            LoadJobsIfNecessary(idSystem);
            return GetByID(idJob);
        }

        /// <summary>
        /// The first Pending job of the dynamic key in cache order, or null when it has none.
        /// </summary>
        public Job GetDynamicKeyPendingJob(int idSystem, int idDynamicKey)
        {
            LoadJobsIfNecessary(idSystem);

            int count = Entities.Count;

            for (int i = 0; i < count; i++)
            {
                if (Entities[i].IDElement == idDynamicKey && Entities[i].Status == JobStatus.Pending)
                {
                    return Entities[i];
                }
            }

            return null;
        }

        /// <summary>
        /// Once DataLoaded is true this returns at once, even for a different idSystem.
        /// </summary>
        private void LoadJobsIfNecessary(int idSystem)
        {
            if (DataLoaded)
            {
                return;
            }

            try
            {
                LoadingData = true;

                // The fetch runs before ClearEntities, so a failing fetch leaves the current cache
                // in place. DataLoaded then stays false and the next call tries again.
                ObservableCollection<Job> jobs = Transceiver.GetDynamicKeyJobsBySystem(idSystem);
                int count = jobs.Count;
                ClearEntities();

                for (int i = 0; i < count; i++)
                {
                    AddEntity(jobs[i]);

                    // Audit trail reads on keys with automatic audit trail are cached but not
                    // counted, the same rule CreateDynamicKeyJob and DeleteJob follow.
                    if (jobs[i].Reason == JobReason.ReadAuditTrail &&
                        jobs[i].Reason == JobReason.ReadAuditTrail && jobs[i].ElectronicKey.AutomaticAT)
                    {
                        continue;
                    }

                    IncrementDynamicKeyAuditTrailJobsCounter(jobs[i].ElectronicKey);
                }

                // Set only after every job has been added, so a failure partway through leaves the
                // service unloaded. LoadingData is cleared in finally either way.
                DataLoaded = true;
            }
            finally
            {
                LoadingData = false;
            }
        }

        /// <summary>
        /// The first job of a key adds an entry with 1; later ones add 1 to it. Example: three
        /// counted jobs of key 9 give 9 → 3.
        /// </summary>
        private void IncrementDynamicKeyAuditTrailJobsCounter(ElectronicKey key)
        {
            int idKey = key.ID;
            int serviceJobCounter;

            if (DynamicKeyAuditTrailJobsCounter.TryGetValue(idKey, out serviceJobCounter))
            {
                DynamicKeyAuditTrailJobsCounter[idKey]++;
            }
            else
            {
                DynamicKeyAuditTrailJobsCounter.Add(idKey, 1);
            }
        }

        /// <summary>
        /// A count above 1 is lowered by one, and a count of 1 removes the key. Example: 2 → 1 →
        /// removed. An unknown key is ignored, so the count never goes below 1.
        /// </summary>
        private void DecrementDyanmicKeyAuditTrailJobsCounter(ElectronicKey key)
        {
            int idKey = key.ID;
            int serviceJobCounter;

            if (DynamicKeyAuditTrailJobsCounter.TryGetValue(idKey, out serviceJobCounter))
            {
                if (serviceJobCounter > 1)
                {
                    DynamicKeyAuditTrailJobsCounter[idKey]--;
                }
                else
                {
                    DynamicKeyAuditTrailJobsCounter.Remove(idKey);
                }
            }
        }

        private void ClearDynamicKeyAuditTrailJobsCounter()
        {
            DynamicKeyAuditTrailJobsCounter.Clear();
        }
    }
}
