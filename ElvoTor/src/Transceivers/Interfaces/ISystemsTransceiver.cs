/*
 * Registry of systems, looked up by numeric idSystem or by string systemNumber. CreateSystem
 * returns a SystemData, while CreateSystemExtended returns void.
 */
using System.Collections.ObjectModel;

using ElvoTor.DataModel;

namespace ElvoTor.Transceivers.Interfaces
{
    public interface ISystemsTransceiver
    {
        int CountSystems();

        ObservableCollection<SystemData> GetSystems();

        bool ExistsSystemBySystemNumber(string systemNumber);

        /// <summary>
        /// Returns a long version for a systemNumber, and ExistsSystemBySystemNumber answers for
        /// the same string whether a system exists.
        /// </summary>
        long GetSystemVersionBySystemNumber(string systemNumber);

        SystemData GetSystemByID(int idSystem);

        SystemData GetSystemBySystemNumber(string systemNumber);

        SystemData CreateSystem(SystemData system);

        void CreateSystemExtended(SystemData system);

        void UpdateSystem(SystemData system);

        void DeleteSystem(int idSystem);
    }
}
