/*
 * Keeps the audit trail of one cylinder at a time in the inherited Entities collection, fetched
 * through a transceiver that is resolved lazily from the service locator. _idCylinderAuditTrail
 * records which cylinder the list belongs to, and DataLoaded says whether the list reflects a
 * completed load. GetAuditTrailByCylinder always forces a fresh load. CreateAuditTrailItem
 * persists an item and then either reloads or appends it. DeleteCylinderAuditTrail and Reset drop
 * the cache.
 */
using ElvoTor.DataModel;
using ElvoTor.DataModel.Lists.AuditTrailList;
using ElvoTor.Parameters.AuditTrail;
using ElvoTor.Services.Base;
using ElvoTor.Services.Interfaces;
using ElvoTor.Transceivers.Interfaces;
using ElvoTor.Types.Lockchart;
using ElvoTor.Types.UI;
using ElvoTor.Utils.DependencyInjection;
using System.Collections.ObjectModel;
using System.Linq;

namespace ElvoTor.Services
{
    public class AuditTrailCylindersService : DataServiceBase<CylinderAuditTrailItem, int>, IAuditTrailCylindersService
    {
        #region Attributes

        private IAuditTrailCylindersTransceiver _transceiver;

        /// <summary>
        /// Cylinder ID whose items are held in Entities; 0 means none, and both Reset and a failed
        /// load set it back to 0.
        /// </summary>
        private int _idCylinderAuditTrail = 0;
        #endregion // Attributes

        #region CreationMethods

        public AuditTrailCylindersService()
            : base(ListEntityType.AuditTrailCylinders)
        {

        }
        #endregion // CreationMethods

        #region Properties

        /// <summary>
        /// Resolved on first access and then reused for the life of the service.
        /// </summary>
        private IAuditTrailCylindersTransceiver Transceiver
        {
            get
            {
                if (_transceiver == null)
                {
                    _transceiver = ServiceLocator.Current.GetService<IAuditTrailCylindersTransceiver>();
                }

                return _transceiver;
            }
        }
        #endregion // Properties

        #region PublicMethods

        public ObservableCollection<CylinderAuditTrailItem> GetAuditTrailByCylinder(Cylinder cylinder, byte cylinderSide)
        {
            // Clearing the flag first defeats the early return in LoadAuditTrail, so every call
            // fetches from the transceiver instead of returning an earlier list.
            DataLoaded = false;
            LoadAuditTrail(cylinder.IDSystem, cylinder.ID, cylinderSide);

            return Entities;
        }

        public CylinderAuditTrailItem CreateAuditTrailItem(CylinderAuditTrailItem item)
        {
            if (_idCylinderAuditTrail != item.IDCylinder)
            {
                // If the items in memory are from another cylinder, then the memory is cleaned
                ClearEntities();
                _idCylinderAuditTrail = item.IDCylinder;
            }

            // If DataLoaded was already true for another cylinder, the list was just cleared
            // above, so the else branch leaves it holding only the new item.
            CylinderAuditTrailItem newItem = Transceiver.CreateAuditTrailItem(item);

            if (!DataLoaded)
            {
                // If the auditTrail list is not loaded, then we load the list again. That way, the new item is also shown.
                LoadAuditTrail(item.IDSystem, item.IDCylinder, item.CylinderSide);
            }
            else
            {
                // If the data is loaded, then the new item is added to the list
                AddEntity(newItem);
            }

            return newItem;
        }

        public void DeleteCylinderAuditTrail(Cylinder cylinder, LockchartAccessSide cylinderSide)
        {
            // Side B is sent as 2; any other side is sent as 1.
            byte cylinderSideByte = 1;

            if (cylinderSide == LockchartAccessSide.B)
            {
                cylinderSideByte = 2;
            }

            // Only the cache for this cylinder is discarded; a list held for another cylinder
            // stays loaded.
            if (cylinder.ID == _idCylinderAuditTrail)
            {
                // If the items in memory are those of the deleted cylinder, then clear the list.
                _idCylinderAuditTrail = 0;
                ClearEntities();
                DataLoaded = false;
            }

            Transceiver.DeleteCylinderAuditTrail(cylinder.IDSystem, cylinder.ID, cylinderSideByte);
        }

        public void Reset(int idSystem)
        {
            _idCylinderAuditTrail = 0;
            DataLoaded = false;
            ClearEntities();
        }

        #endregion // PublicMethods

        #region PrivateMethods

        private void LoadAuditTrail(int idSystem, int idCylinder, byte cylinderSide)
        {
            // A completed load is kept, so callers that need fresh data clear DataLoaded first.
            if (DataLoaded)
            {
                return;
            }

            try
            {
                LoadingData = true;

                ObservableCollection<CylinderAuditTrailItem> auditTrail = Transceiver.GetAuditTrailByCylinder(idSystem, idCylinder, cylinderSide);
                int auditTrailCount = auditTrail.Count;

                // The fetch runs before this clear. If it throws, the catch still empties the list
                // and resets the cylinder ID before rethrowing.
                ClearEntities();

                for (int index = 0; index < auditTrailCount; index++)
                {
                    AddEntity(auditTrail[index]);
                }

                _idCylinderAuditTrail = idCylinder;
                DataLoaded = true;
            }
            catch
            {
                _idCylinderAuditTrail = 0;
                ClearEntities();
                throw;
            }
            finally
            {
                // Runs on success and on failure, so LoadingData does not stay true.
                LoadingData = false;
            }
        }
        #endregion // Private methods
    }
}
