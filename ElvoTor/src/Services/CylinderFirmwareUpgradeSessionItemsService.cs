/*
 * Holds the items of a single cylinder firmware upgrade session at a time, and _currentSessionID
 * records which session that is. Reading by session always fetches from the transceiver, because
 * this LoadDataOnce has no DataLoaded check. Creation switches the cached session when the item
 * belongs to another one. It then stores the item through the transceiver and either runs a full
 * load or appends the item the transceiver returns. A failed load is swallowed and leaves an empty
 * list, session 0 and DataLoaded false.
 */
using System.Collections.ObjectModel;
using ElvoTor.DataModel;
using ElvoTor.DataModel.CylinderFirmwareUpgrade;
using ElvoTor.Services.Base;
using ElvoTor.Services.Interfaces;
using ElvoTor.Transceivers.Interfaces;
using ElvoTor.Types.UI;
using ElvoTor.Utils.DependencyInjection;

namespace ElvoTor.Services
{
    public class CylinderFirmwareUpgradeSessionItemsService : DataServiceBase<CylinderFirmwareUpgradeSessionItem, int>, ICylinderFirmwareUpgradeSessionItemsService
    {
        private ICylinderFirmwareUpgradeSessionItemsTransceiver _transceiver;
        /// <summary>
        /// 0 means that no session is cached. It is set by a successful load or by a create for a
        /// new session, and it is cleared by Reset or a failed load.
        /// </summary>
        private int _currentSessionID = 0;
        public CylinderFirmwareUpgradeSessionItemsService() : base(ListEntityType.CylinderFirmwareUpgradeSessionItems)
        { }

        private ICylinderFirmwareUpgradeSessionItemsTransceiver Transceiver
        {
            get
            {
                if (_transceiver == null)
                {
                    _transceiver = ServiceLocator.Current.GetService<ICylinderFirmwareUpgradeSessionItemsTransceiver>();
                }
                return _transceiver;
            }
        }

        /// <summary>
        /// Each call fetches the items of session.ID again and replaces the list, so callers get
        /// the current content of the same collection.
        /// </summary>
        public ObservableCollection<CylinderFirmwareUpgradeSessionItem> GetCylinderFirmwareUpgradeSessionItemsBySession(CylinderFirmwareUpgradeSession session)
        {
            LoadDataOnce(session.IDSystem, session.ID);
            return Entities;
        }

        public CylinderFirmwareUpgradeSessionItem CreateCylinderFirmwareUpgradeSessionItem(CylinderFirmwareUpgradeSessionItem item)
        {
            // Changing to another session drops the cached items, but DataLoaded is kept. When the
            // previous session was loaded, the list then holds only the item added below.
            if (_currentSessionID != item.IDSession)
            {
                ClearEntities();
                _currentSessionID = item.IDSession;
            }

            // The item returned by the transceiver is the one that is cached and returned, not the
            // argument.
            CylinderFirmwareUpgradeSessionItem updatedItem = Transceiver.CreateCylinderFirmwareUpgradeSessionItem(item);
            if (!this.DataLoaded)
            {
                // A full load also brings in the item that was just created, so it is not added
                // separately on this path.
                LoadDataOnce(item.IDSystem, item.IDSession);
            }
            else
            {
                AddEntity(updatedItem);
            }
            return updatedItem;
        }

        public void Reset(int idSystem)
        {
            _currentSessionID = 0;
            this.DataLoaded = false;
            ClearEntities();
        }

        /// <summary>
        /// Errors are caught without being rethrown. The catch resets the session, the flag and the
        /// list, so the caller sees an empty collection rather than an exception.
        /// </summary>
        private void LoadDataOnce(int idSystem, int idCylinderFirmwareUpgradeSession)
        {
            try
            {
                this.LoadingData = true;

                var entities = Transceiver.GetCylinderFirmwareUpgradeSessionItemsBySession(idSystem, idCylinderFirmwareUpgradeSession);
                int count = entities.Count;

                this.ClearEntities();
                for (int i = 0; i < count; i++)
                {
                    this.AddEntity(entities[i]);
                }

                _currentSessionID = idCylinderFirmwareUpgradeSession;
                this.DataLoaded = true;
            }
            catch
            {
                _currentSessionID = 0;
                this.DataLoaded = false;
                this.ClearEntities();
            }
            finally
            {
                this.LoadingData = false;
            }
        }
    }
}
