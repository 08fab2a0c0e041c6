namespace ElvoTor.Services
{
    using System.Collections.ObjectModel;

    using ElvoTor.DataModel;
    using ElvoTor.Services.Base;
    using ElvoTor.Services.Interfaces;
    using ElvoTor.Transceivers.Interfaces;
    using ElvoTor.Types.UI;
    using ElvoTor.Utils.DependencyInjection;

    /// <summary>
    /// Represents the service to handle Systems
    /// </summary>
    public class SystemsService : DataServiceBase<SystemData, int>, ISystemsService
    {
        private ISystemsTransceiver _Transceiver;

        /// <summary>
        /// Initializes a new instance of the <see cref="SystemsService"/> class.
        /// </summary>
        public SystemsService()
            : base(ListEntityType.Systems)
        {
        }

        /// <summary>
        /// Gets the transceiver.
        /// </summary>
        /// <value>The transceiver.</value>
        private ISystemsTransceiver Transceiver
        {
            get
            {
                if (_Transceiver == null)
                {
                    _Transceiver = ServiceLocator.Current.GetService<ISystemsTransceiver>();
                }

                return _Transceiver;
            }
        }

        /// <summary>
        /// count systems in database
        /// </summary>
        public int CountSystemsInDatabase()
        {
            return (Transceiver.CountSystems());
        }

        /// <summary>
        /// check system in database by system number
        /// </summary>
        /// <param name="systemNumber">system number</param>
        public bool ExistsSystemInDatabaseBySystemNumber(string systemNumber)
        {
            return (Transceiver.ExistsSystemBySystemNumber(systemNumber));
        }

        /// <summary>
        /// gets system version in database by system number
        /// </summary>
        /// <param name="systemNumber">system number</param>
        public long GetSystemVersionInDatabaseBySystemNumber(string systemNumber)
        {
            return (Transceiver.GetSystemVersionBySystemNumber(systemNumber));
        }

        /// <summary>
        /// gets system in database by system number
        /// </summary>
        /// <param name="systemNumber">system number</param>
        public SystemData GetSystemInDatabaseBySystemNumber(string systemNumber)
        {
            return (Transceiver.GetSystemBySystemNumber(systemNumber));
        }

        /// <summary>
        /// gets system in database by idSystem
        /// </summary>
        /// <param name="idSystem">id system</param>
        public SystemData GetSystemInDatabaseByID(int idSystem)
        {
            return (Transceiver.GetSystemByID(idSystem));
        }

        /// <summary>
        /// gets the systems.
        /// </summary>
        /// <returns>systems collection</returns>
        public ObservableCollection<SystemData> GetSystems()
        {
            CheckDataLoaded();
            return Entities;
        }

        /// <summary>
        /// create a system.
        /// </summary>
        /// <param name="system">system</param>
        public SystemData CreateSystem(SystemData system)
        {
            // Loading first means that the added system lands in the cached list instead of being
            // erased by a later first load.
            CheckDataLoaded();

            // The returned instance is the one cached and returned, so the caller should use it
            // rather than the object it passed in.
            system = Transceiver.CreateSystem(system);
            AddEntity(system);

            return system;
        }

        /// <summary>
        /// create a system extended.
        /// </summary>
        /// <param name="system">system</param>
        public void CreateSystemExtended(SystemData system)
        {
            CheckDataLoaded();

            Transceiver.CreateSystemExtended(system);
            AddEntity(system);
        }

        /// <summary>
        /// update a system.
        /// </summary>
        /// <param name="system">system</param>
        public void UpdateSystem(SystemData system)
        {
            CheckDataLoaded();

            Transceiver.UpdateSystem(system);
        }

        /// <summary>
        /// delete a system.
        /// </summary>
        /// <param name="idSystem">id system</param>
        public void DeleteSystem(int idSystem)
        {
            CheckDataLoaded();

            // The system is removed from the database before the cache. It stays cached if
            // DeleteSystem throws.
            Transceiver.DeleteSystem(idSystem);

            SystemData toRemove = GetByID(idSystem);
            // A system with ID 0, or one that is not cached, is skipped.
            if (toRemove != null)
            {
                RemoveEntity(toRemove);
            }
        }

        /// <summary>
        /// delete a system from memory.
        /// </summary>
        /// <param name="index0B">index</param>
        public void DeleteSystemFromMemory(int index0B)
        {
            CheckDataLoaded();

            // The index is zero-based.
            RemoveEntitiesAt(index0B, 1);
        }

        /// <summary>
        /// get system by ID.
        /// </summary>
        /// <param name="id">ID</param>
        public SystemData GetSystemByID(int id)
        {
            CheckDataLoaded();
            return GetByID(id);
        }

        /// <summary>
        /// Resets this service.
        /// </summary>
        public void Reset()
        {
            // Reset reloads right away rather than waiting for the next access, so listeners
            // receive a fresh ListDataLoadedMessage.
            this.DataLoaded = false;
            CheckDataLoaded();
        }

        private void CheckDataLoaded()
        {
            if (!DataLoaded)
            {
                try
                {
                    LoadingData = true;

                    ObservableCollection<SystemData> systems;
                    systems = Transceiver.GetSystems();

                    int count = systems.Count;
                    ClearEntities();

                    for (int n = 0; n < count; n++)
                    {
                        AddEntity(systems[n]);

                        // This is debug output only. Debug.WriteLine calls are compiled out of
                        // release builds.
                        System.Diagnostics.Debug.WriteLine("system " + systems[n].SystemNumber);
                    }

                    DataLoaded = true;
                }
                finally
                {
                    // LoadingData is reset even if GetSystems throws. DataLoaded stays false, so
                    // the next call tries again.
                    LoadingData = false;
                }
            }
        }
    }
}
