/*
 * Holds every CKey task of a system in the inherited Entities collection, alongside a dictionary
 * that groups the same task objects by job ID. LoadCKeyTasks fills both structures together and
 * runs only until DataLoaded is set. Every public method calls it first, so the job index is built
 * before it is read. Creating a task updates both structures and then the store. Deleting by job
 * removes the job's tasks from both structures after the store delete.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using ElvoTor.DataModel;
using ElvoTor.DataModel.CKeyTasks;
using ElvoTor.Services.Base;
using ElvoTor.Services.Interfaces;
using ElvoTor.Transceivers.Interfaces;
using ElvoTor.Types.UI;
using ElvoTor.Utils.DependencyInjection;

namespace ElvoTor.Services
{
    public class CKeyTasksService : DataServiceBase<CKeyTask, CKeyTaskID>, ICKeyTasksService
    {
        #region Attributes

        private ICKeyTasksTransceiver _transceiver;

        /// <summary>
        /// Maps a job ID to the tasks whose ID.IDJob is that job; the lists hold the same instances
        /// that are added to Entities.
        /// </summary>
        private Dictionary<int, List<CKeyTask>> _keyTasksInJob = new Dictionary<int, List<CKeyTask>>();

        #endregion // Attributes

        #region CreationMethods

        public CKeyTasksService()
            : base(ListEntityType.CKeyTasks)
        {

        }

        #endregion // CreationMethods

        #region Properties

        private ICKeyTasksTransceiver Transceiver
        {
            get
            {
                if (_transceiver == null)
                {
                    _transceiver = ServiceLocator.Current.GetService<ICKeyTasksTransceiver>();
                }

                return _transceiver;
            }
        }
        #endregion // Properties

        #region PublicMethods

        public ObservableCollection<CKeyTask> GetCKeyTasksBySystem(int idSystem)
        {
            // idSystem only matters on the first load; once DataLoaded is true, the cached tasks
            // are returned whatever system is passed.
            LoadCKeyTasks(idSystem);

            return Entities;
        }

        public List<CKeyTask> GetCKeyTasksByJob(Job job)
        {
            LoadCKeyTasks(job.IDSystem);

            List<CKeyTask> keyTasks;
            // TryGetValue leaves keyTasks null when the job has no tasks, so callers receive null
            // rather than an empty list.
            bool success = _keyTasksInJob.TryGetValue(job.ID, out keyTasks);

            return keyTasks;
        }

        public void CreateCKeyTask(CKeyTask cKeyTask)
        {
            LoadCKeyTasks(cKeyTask.IDSystem);

            // Memory is updated before the store call, so both structures already contain the task
            // if the transceiver throws.
            AddEntity(cKeyTask);
            AddTaskToJobList(cKeyTask);

            Transceiver.CreateCKeyTask(cKeyTask);
        }

        public void DeleteCKeyTasksByJob(Job job)
        {
            LoadCKeyTasks(job.IDSystem);

            List<CKeyTask> keyTaskList = GetCKeyTasksByJob(job);

            // A job with no indexed tasks is neither deleted in the store nor changed in memory.
            if(keyTaskList == null)
            {
                return;
            }

            Transceiver.DeleteCKeyTasksByJob(job.IDSystem, job.ID);

            // Remove from general list
            int taskCount = keyTaskList.Count;
            // Iterates the job's own list, not Entities, so removing items from Entities does not
            // disturb the loop.
            for (int index = 0; index < taskCount; index++)
            {
                CKeyTask keyTask = keyTaskList[index];
                RemoveEntity(keyTask);
            }

            // Delete job from dictionary
            _keyTasksInJob.Remove(job.ID);
        }

        public void Reset(int idSystem)
        {
            DataLoaded = false;
            // The job dictionary is left as is here; the next LoadCKeyTasks clears and rebuilds
            // it.
            ClearEntities();
        }
        #endregion // PublicMethods

        #region PrivateMethods

        private void LoadCKeyTasks(int idSystem)
        {

            if (DataLoaded)
            {
                return;
            }

            try
            {
                LoadingData = true;

                ObservableCollection<CKeyTask> keyTask = Transceiver.GetCKeyTasksBySystem(idSystem);
                int keyTaskCount = keyTask.Count;

                ClearEntities();
                // Cleared together with Entities so the index never keeps tasks from an earlier
                // load.
                _keyTasksInJob.Clear();

                // Populate list
                for (int index = 0; index < keyTaskCount; index++)
                {
                    AddEntity(keyTask[index]);
                    AddTaskToJobList(keyTask[index]);
                }

                DataLoaded = true;
            }
            finally
            {
                LoadingData = false;
            }
        }

        private void AddTaskToJobList(CKeyTask keyTask)
        {
            List<CKeyTask> jobKeyTask;
            // The first task of a job creates that job's list; later tasks are appended to it.
            bool success = _keyTasksInJob.TryGetValue(keyTask.ID.IDJob, out jobKeyTask);

            if (success == false)
            {
                jobKeyTask = new List<CKeyTask>();
                jobKeyTask.Add(keyTask);
                _keyTasksInJob.Add(keyTask.ID.IDJob, jobKeyTask); // Add the list of task to the dictionary, with the idJob as key
            }
            else
            {
                jobKeyTask.Add(keyTask);
            }
        }
        #endregion // Private methods
    }
}
