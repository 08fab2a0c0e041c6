/*
 * Declares SystemData operations. The InDatabase members count systems, test whether one exists,
 * read its version as a long, and fetch one by ID or by system number. The other members list,
 * create, update, fetch and delete systems.
 */
using ElvoTor.DataModel;
using System.Collections.ObjectModel;

namespace ElvoTor.Services.Interfaces
{
    public interface ISystemsService
    {
        bool DataLoaded { get; }

        int CountSystemsInDatabase();

        bool ExistsSystemInDatabaseBySystemNumber(string systemNumber);

        long GetSystemVersionInDatabaseBySystemNumber(string systemNumber);

        SystemData GetSystemInDatabaseByID(int idSystem);

        SystemData GetSystemInDatabaseBySystemNumber(string systemNumber);

        ObservableCollection<SystemData> GetSystems();

        /// <summary>
        /// Returns a SystemData, while CreateSystemExtended returns nothing.
        /// </summary>
        SystemData CreateSystem(SystemData system);

        void CreateSystemExtended(SystemData system);

        void UpdateSystem(SystemData systemData);

        SystemData GetSystemByID(int id);

        void DeleteSystem(int idSystem);

        /// <summary>
        /// Takes an index0B int rather than a system ID, unlike DeleteSystem.
        /// </summary>
        void DeleteSystemFromMemory(int index0B);

        void Reset();
    }
}
