/*
 * Caches the audit trail of one electronic key at a time in the inherited Entities collection,
 * fetched through a lazily resolved transceiver. _idKeyAuditTrail and DataLoaded together describe
 * what the cache holds. GetAuditTrailByKey always reloads and applies the caller's filter, which
 * keeps the whole trail, the newest N lines, or a date window. CreateAuditTrailItem persists an
 * item and then either reloads with a default filter or appends the item. DeleteKeyAuditTrail and
 * Reset drop the cache.
 */
using ElvoTor.DataModel;
using ElvoTor.DataModel.Lists.AuditTrailList;
using ElvoTor.Parameters.AuditTrail;
using ElvoTor.Services.Base;
using ElvoTor.Services.Interfaces;
using ElvoTor.Transceivers.Interfaces;
using ElvoTor.Types.UI;
using ElvoTor.Utils.DependencyInjection;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace ElvoTor.Services
{
    public class AuditTrailKeysService : DataServiceBase<KeyAuditTrailItem, int>, IAuditTrailKeysService
    {
        #region Attributes

        private IAuditTrailKeysTransceiver _transceiver;

        /// <summary>
        /// Key ID whose items are held in Entities; 0 means none.
        /// </summary>
        private int _idKeyAuditTrail = 0;

        #endregion // Attributes

        #region CreationMethods

        public AuditTrailKeysService()
            : base(ListEntityType.AuditTrailKeys)
        {

        }
        #endregion // CreationMethods

        #region Properties

        private IAuditTrailKeysTransceiver Transceiver
        {
            get
            {
                if (_transceiver == null)
                {
                    _transceiver = ServiceLocator.Current.GetService<IAuditTrailKeysTransceiver>();
                }

                return _transceiver;
            }
        }
        #endregion // Properties

        #region PublicMethods

        public ObservableCollection<KeyAuditTrailItem> GetAuditTrailByKey(ElectronicKey electronicKey, AuditTrailOptionsParameter filter)
        {

            // Forces a reload so a new filter is applied even when the key is the same as the one
            // cached.
            DataLoaded = false;
            LoadAuditTrail(electronicKey.IDSystem, electronicKey.ID, filter);

            return Entities;
        }

        public KeyAuditTrailItem CreateAuditTrailItem(KeyAuditTrailItem item)
        {
            if (_idKeyAuditTrail != item.IDElectronicKey)
            {
                // If the items in memory are from another key, then the memory is cleared.
                ClearEntities();
                _idKeyAuditTrail = item.IDElectronicKey;
            }

            KeyAuditTrailItem newItem = Transceiver.CreateAuditTrailItem(item);

            if (!DataLoaded)
            {
                // If the data is not loaded, then we load the list again. That way, the new item is also shown.
                AuditTrailOptionsParameter auditFilter = new AuditTrailOptionsParameter();

                LoadAuditTrail(item.IDSystem, item.IDElectronicKey, auditFilter);
            }
            else
            {
                // If the data is loaded, then the new item is added to the list
                AddEntity(newItem);
            }

            return newItem;
        }

        public void DeleteKeyAuditTrail(ElectronicKey electronicKey)
        {
            // Only the cache for the same key is discarded; the store delete below runs in every
            // case.
            if (electronicKey.ID == _idKeyAuditTrail)
            {
                // If the items in memory are those of the deleted key, then clear the list.
                _idKeyAuditTrail = 0;
                ClearEntities();
                DataLoaded = false;
            }

            Transceiver.DeleteKeyAuditTrail(electronicKey.IDSystem, electronicKey.ID);
        }

        public void Reset(int idSystem)
        {
            _idKeyAuditTrail = 0;
            DataLoaded = false;
            ClearEntities();
        }

        #endregion // PublicMethods

        #region PrivateMethods

        private void LoadAuditTrail(int idSystem, int idKey, AuditTrailOptionsParameter filter)
        {
            if (DataLoaded)
            {
                return;
            }

            try
            {
                LoadingData = true;

                // Sorted newest first; both the line-count branch and the date branch below depend
                // on this order.
                List<KeyAuditTrailItem> auditTrail = Transceiver.GetAuditTrailByKey(idSystem, idKey).OrderByDescending(item => item.DateTime).ToList();
                int auditTrailCount = auditTrail.Count;

                ClearEntities();

                // Complete takes precedence over SpecificLines when both are set.
                if (filter.Complete)
                {
                    // Populate full list
                    for (int index = 0; index < auditTrailCount; index++)
                    {
                        AddEntity(auditTrail[index]);
                    }
                }
                else if (filter.SpecificLines)
                {
                    // Populate a number of lines only
                    for (int index = 0; index < filter.AuditEventNumber && index < auditTrailCount; index++)
                    {
                        AddEntity(auditTrail[index]);
                    }
                }
                else
                {
                    // Populate specific dates
                    for (int index = 0; index < auditTrailCount; index++)
                    {
                        // Because the list is descending, the first item older than StartDate ends
                        // the scan. Example with dates 10, 8, 5 and 3, StartDate 4 and EndDate 9:
                        // 10 is skipped because it is not before 9, 8 and 5 are added, and 3 stops
                        // the loop. StartDate is therefore inclusive and EndDate exclusive.
                        if (auditTrail[index].DateTime < filter.StartDate)
                        {
                            break;
                        }

                        if (auditTrail[index].DateTime < filter.EndDate)
                        {
                            AddEntity(auditTrail[index]);
                        }
                    }
                }

                _idKeyAuditTrail = idKey;
                DataLoaded = true;
            }
            catch
            {
                // On failure the cache is left empty with no owning key, and the exception is
                // rethrown to the caller.
                _idKeyAuditTrail = 0;
                ClearEntities();
                throw;
            }
            finally
            {
                // Cleared on both paths so LoadingData does not stay set after an exception.
                LoadingData = false;
            }
        }
        #endregion // Private methods
    }
}
