/*
 * Caches the cylinder firmware upgrade sessions of a system in the base class entity list. Every
 * public read and the create first call LoadDataOnce, which fetches from the transceiver only
 * while DataLoaded is false. Single sessions are then found through the base class GetByID. Reset
 * clears the flag and the list so that the next call fetches again.
 */
using ElvoTor.DataModel;
using ElvoTor.DataModel.CylinderFirmwareUpgrade;
using ElvoTor.Services.Base;
using ElvoTor.Services.Interfaces;
using ElvoTor.Transceivers.Interfaces;
using ElvoTor.Types.UI;
using ElvoTor.Utils.DependencyInjection;
using System.Collections.ObjectModel;

namespace ElvoTor.Services
{
    public class CylinderFirmwareUpgradeSessionsService : DataServiceBase<CylinderFirmwareUpgradeSession, int>, ICylinderFirmwareUpgradeSessionsService
    {
        private ICylinderFirmwareUpgradeSessionsTransceiver _transceiver;
        public CylinderFirmwareUpgradeSessionsService() : base(ListEntityType.CylinderFirmwareUpgradeSessions)
        { }

        private ICylinderFirmwareUpgradeSessionsTransceiver Transceiver
        {
            get
            {
                if (_transceiver == null)
                {
                    _transceiver = ServiceLocator.Current.GetService<ICylinderFirmwareUpgradeSessionsTransceiver>();
                }
                return _transceiver;
            }
        }

        public ObservableCollection<CylinderFirmwareUpgradeSession> GetCylinderFirmwareUpgradeSessionsBySystem(int idSystem)
        {
            LoadDataOnce(idSystem);
            return Entities;
        }

        /// <summary>
        /// The transceiver is called first, so if it throws, the session is not added to the cached
        /// list.
        /// </summary>
        public void CreateCylinderFirmwareUpgradeSession(CylinderFirmwareUpgradeSession session)
        {
            LoadDataOnce(session.IDSystem);

            this.Transceiver.CreateCylinderFirmwareUpgradeSession(session);
            AddEntity(session);
        }

        /// <summary>
        /// Looks up the ID in the cached list through the base class. The session must belong to
        /// the system that was loaded first, because the cache is not keyed by idSystem.
        /// </summary>
        public CylinderFirmwareUpgradeSession GetCylinderFirmwareUpgradeSessionByID(int idSystem, int idCylinderFirmwareUpgradeSession)
        {
            LoadDataOnce(idSystem);
            return GetByID(idCylinderFirmwareUpgradeSession);
        }

        /// <summary>
        /// idSystem is not used here.
        /// </summary>
        public void Reset(int idSystem)
        {
            DataLoaded = false;
            ClearEntities();
        }

        /// <summary>
        /// LoadingData is reset in finally. An exception from the transceiver propagates and leaves
        /// DataLoaded false, so the next call tries again. The list is cleared before refilling so
        /// that entries are not added twice.
        /// </summary>
        private void LoadDataOnce(int idSystem, bool forceReload = false)
        {
            if (DataLoaded) { return; }
            try
            {
                this.LoadingData = true;

                var entities = Transceiver.GetCylinderFirmwareUpgradeSessionsBySystem(idSystem);
                int count = entities.Count;

                this.ClearEntities();
                for (int i = 0; i < count; i++)
                {
                    this.AddEntity(entities[i]);
                }

                this.DataLoaded = true;
            }
            finally
            {
                this.LoadingData = false;
            }
        }
    }
}
