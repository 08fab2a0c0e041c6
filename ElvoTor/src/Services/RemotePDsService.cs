/*
 * Caches the remote PDs of one system, loaded from the remote PD transceiver on the first call
 * after construction or Reset. Lookups scan that cache by ID, status, group and UID, or external
 * ID. Create updates the cache and then the store, while update goes only to the store. Once
 * loaded, the cache is not refetched for another system ID until Reset is called.
 */
using ElvoTor.DataModel;
using ElvoTor.DataModel.SubModel.RemotePDs;
using ElvoTor.Services.Base;
using ElvoTor.Services.Interfaces;
using ElvoTor.Transceivers.Interfaces;
using ElvoTor.Types.UI;
using ElvoTor.Utils.DependencyInjection;
using System.Collections.ObjectModel;

namespace ElvoTor.Services
{
    public class RemotePDsService : DataServiceBase<RemotePD, int>, IRemotePDsService
    {
        #region Private props

        private IRemotePDsTransceiver mTransceiver;

        #endregion

        #region Constructors

        public RemotePDsService() : base(ListEntityType.RemotePDs)
        {

        }

        #endregion

        #region Properties

        /// <summary>
        /// Resolved from the service locator on first use and reused afterwards.
        /// </summary>
        private IRemotePDsTransceiver Transceiver
        {
            get
            {
                if (mTransceiver == null)
                {
                    mTransceiver = ServiceLocator.Current.GetService<IRemotePDsTransceiver>();
                }

                return mTransceiver;
            }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Returns the cached collection itself, not a copy.
        /// </summary>
        public ObservableCollection<RemotePD> GetRemotePDsBySystem(int idSystem)
        {
            LoadPDsIfNecessary(idSystem);
            return Entities;
        }

        /// <summary>
        /// Builds a new collection of the cached PDs whose status is Active, in cache order.
        /// </summary>
        public ObservableCollection<RemotePD> GetActiveRemotePDsBySystem(int idSystem)
        {
            LoadPDsIfNecessary(idSystem);

            ObservableCollection<RemotePD> activeRemotePDs = new ObservableCollection<RemotePD>();
            int count = Entities.Count;

            for (int i = 0; i < count; i++)
            {
                if (Entities[i].Status == RemotePDStatus.Active)
                {
                    activeRemotePDs.Add(Entities[i]);
                }
            }

            return activeRemotePDs;
        }

        /// <summary>
        /// Only the store is called; the cached list is not searched or replaced.
        /// </summary>
        public void UpdateRemotePD(RemotePD remotePD)
        {
            LoadPDsIfNecessary(remotePD.IDSystem);

            Transceiver.UpdateRemotePD(remotePD);
        }

        public RemotePD GetRemotePDByID(int idSystem, int idRemotePD)
        {
            LoadPDsIfNecessary(idSystem);

            return GetByID(idRemotePD);
        }

        /// <summary>
        /// Returns the first PD whose group and UID both match, or null.
        /// </summary>
        public RemotePD GetRemotePDByGRUID(int idSystem, int gr, int uid)
        {
            LoadPDsIfNecessary(idSystem);

            int count = Entities.Count;

            for (int i = 0; i < count; i++)
            {
                RemotePD pd = Entities[i];

                if (pd.CLIQGroup == gr)
                {
                    if (pd.CLIQUID == uid)
                    {
                        return pd;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// String == is an ordinal, case-sensitive comparison, and a null externalID matches a PD
        /// whose IDExternal is null.
        /// </summary>
        public RemotePD GetRemotePDByExternalID(int idSystem, string externalID)
        {
            LoadPDsIfNecessary(idSystem);

            int count = Entities.Count;

            for (int i = 0; i < count; i++)
            {
                RemotePD pd = Entities[i];

                if (pd.IDExternal == externalID)
                {
                    return pd;
                }
            }

            return null;
        }

        /// <summary>
        /// The PD is cached before the store call, so if that call throws the PD stays cached until
        /// Reset.
        /// </summary>
        public void CreateRemotePD(RemotePD remotePD)
        {
            LoadPDsIfNecessary(remotePD.IDSystem);
            AddEntity(remotePD);
            Transceiver.CreateRemotePD(remotePD);
        }

        /// <summary>
        /// With forceReload the PDs are fetched again at once, and the load clears the old entries
        /// itself. Otherwise the cache is emptied and refilled on the next call.
        /// </summary>
        public void Reset(int idSystem, bool forceReload)
        {
            DataLoaded = false;

            if (forceReload)
            {
                LoadPDsIfNecessary(idSystem);
            }
            else
            {
                ClearEntities();
            }
        }

        #endregion

        #region Private methods

        private void LoadPDsIfNecessary(int idSystem)
        {
            if (DataLoaded)
            {
                return;
            }

            try
            {
                LoadingData = true;

                // Fetched before clearing, so a failing fetch keeps the old cache. DataLoaded is
                // set only after every PD has been added, and LoadingData is cleared in finally.
                ObservableCollection<RemotePD> pds = Transceiver.GetRemotePDsBySystem(idSystem);
                int count = pds.Count;
                ClearEntities();

                for (int i = 0; i < count; i++)
                {
                    AddEntity(pds[i]);
                }

                DataLoaded = true;
            }
            finally
            {
                LoadingData = false;
            }
        }

        #endregion
    }
}
