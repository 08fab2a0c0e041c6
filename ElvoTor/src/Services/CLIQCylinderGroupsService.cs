/*
 * Serves cylinder groups for a system from a cache held by the base data service. Both public
 * methods call GetDataBySystem first, which fetches through the transceiver only while DataLoaded
 * is false and copies the results into the cache. After that, they return the cached collection or
 * look one group up by its ID.
 */
using System.Linq;
using System.Collections.ObjectModel;

using ElvoTor.DataModel;
using ElvoTor.Types.UI;
using ElvoTor.Services.Interfaces;
using ElvoTor.Transceivers.Interfaces;
using ElvoTor.Utils.DependencyInjection;

namespace ElvoTor.Services
{
    public class CLIQCylinderGroupsService : Base.DataServiceBase<CLIQCylinderGroup, int>, ICLIQCylinderGroupsService
    {
        private ICLIQCylinderGroupsTransceiver _transceiver;

        public CLIQCylinderGroupsService() : base(ListEntityType.CLIQCylinderGroups)
        {
        }

        /// <summary>
        /// Resolved from the ServiceLocator on first access and reused afterwards.
        /// </summary>
        private ICLIQCylinderGroupsTransceiver Transceiver
        {
            get
            {
                if (_transceiver is null)
                {
                    _transceiver = ServiceLocator.Current.GetService<ICLIQCylinderGroupsTransceiver>();
                }
                return _transceiver;
            }
        }

        public ObservableCollection<CLIQCylinderGroup> GetCLIQCylinderGroupsBySystem(int idSystem)
        {
            GetDataBySystem(idSystem);
            return Entities;
        }

        public CLIQCylinderGroup GetCLIQCylinderGroupByID(int idSystem, int idCLIQCylinderGroup)
        {
            GetDataBySystem(idSystem);
            // The lookup searches only the cached entities that GetDataBySystem loaded.
            return GetByID(idCLIQCylinderGroup);
        }

        private void GetDataBySystem(int idSystem)
        {
            // Ensure the data is not loaded again, since the data is added to the cached into the collection
            if (DataLoaded)
                return;

            // The finally block clears LoadingData even if the fetch throws. DataLoaded then stays
            // false, so the next call tries the fetch again.
            try
            {
                LoadingData = true;

                // Get the data and update the cache collection
                ObservableCollection<CLIQCylinderGroup> entities = Transceiver.GetCLIQCylinderGroupsBySystem(idSystem);

                // Ensure the entities are cached
                int entitiesCount = entities.Count;
                LogManager.LogTechnical("CLIQCylinderGroupsService.GetDataBySystem Read Records from DB: " + entitiesCount.ToString());
                ClearEntities(); // Usually this step is not required, but just in case
                // Fetched entities are copied one by one into the cache, so three records from the
                // transceiver mean three AddEntity calls.
                for (int i = 0; i < entitiesCount; i++)
                {
                    AddEntity(entities[i]);
                }

                DataLoaded = true;
            }
            finally
            {
                LoadingData = false;
            }            
        }
    }
}
