/*
 * Declares CKeyTask storage: listing per system or per job, create, and delete per job or per
 * system.
 */
using ElvoTor.DataModel;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace ElvoTor.Transceivers.Interfaces
{
    public interface ICKeyTasksTransceiver
    {
        ObservableCollection<CKeyTask> GetCKeyTasksBySystem(int idSystem);

        /// <summary>
        /// Returns a plain List rather than an ObservableCollection.
        /// </summary>
        List<CKeyTask> GetCKeyTasksByJob(int idSystem, int idJob);

        void CreateCKeyTask(CKeyTask cKeyTask);

        void DeleteCKeyTasksByJob(int idSystem, int idJob);

        void DeleteCKeyTasksBySystem(int idSystem);
    }
}
