using System.Collections.Generic;
using System.Collections.ObjectModel;
using ElvoTor.DataModel;

namespace ElvoTor.Services.Interfaces
{
    /// <summary>Describes a service object for CKey Tasks.</summary>
    public interface ICKeyTasksService
    {
        /// <summary>Gets the CKey Tasks of a system.</summary>
        /// <param name="idSystem">The id System.</param>
        /// <returns>The list of CKey Tasks.</returns>
        ObservableCollection<CKeyTask> GetCKeyTasksBySystem(int idSystem);
        /// <summary>
        /// Returns the tasks that belong to one job.
        /// </summary>
        List<CKeyTask> GetCKeyTasksByJob(Job job);
        void CreateCKeyTask(CKeyTask cKeyTask);
        /// <summary>
        /// Removes every task of the job.
        /// </summary>
        void DeleteCKeyTasksByJob(Job job);
        void Reset(int idSystem);
    }
}
