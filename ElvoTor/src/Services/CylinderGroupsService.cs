/*
 * Caches the cylinder groups of one system and mirrors group creates, updates and deletes to a
 * cylinder groups transceiver. Cache-reading methods call LazyLoad with a system ID. Once
 * DataLoaded is set, the cache is not fetched again for a different ID, so Reset must run before
 * switching systems. Position shifts come as two separate calls, one for the store and one for the
 * cached objects, and both are needed to keep the two in step. Name checks compare names
 * case-insensitively after trimming trailing spaces.
 */
using System;
using System.Collections.ObjectModel;
using ElvoTor.DataModel;
using ElvoTor.Messages;
using ElvoTor.Services.Base;
using ElvoTor.Services.Interfaces;
using ElvoTor.Transceivers.Interfaces;
using ElvoTor.Types.UI;
using ElvoTor.Utils.DependencyInjection;

namespace ElvoTor.Services
{
    public class CylinderGroupsService : DataServiceBase<CylinderGroup, int>, ICylinderGroupsService
    {
        public CylinderGroupsService() : base(ListEntityType.CylinderGroups)
        {
        }

        /// <summary>
        /// The transceiver is resolved from the service locator on first access and then reused
        /// from the field below.
        /// </summary>
        private ICylinderGroupsTransceiver Transceiver { get { if (transceiver == null) { transceiver = ServiceLocator.Current.GetService<ICylinderGroupsTransceiver>(); } return transceiver; } }
        private ICylinderGroupsTransceiver transceiver = null;

        #region ICylinderGroupsService methods

        /// <summary>
        /// Gets the snapshot of cylinder groups (non moving collection)
        /// </summary>
        /// <returns>The cylinder groups</returns>
        public ObservableCollection<CylinderGroup> GetCylinderGroupsBySystem(int idSystem)
        {
            LazyLoad(idSystem);
            return Entities;
        }

        public int CountCylinderGroups(int idSystem)
        {
            LazyLoad(idSystem);
            return Entities.Count;
        }

        /// <summary>
        /// When a cached entry has the same ID, its slot gets the new instance, and that instance
        /// is removed and added again through the base helpers. The transceiver is called after the
        /// loop whether or not a match was found.
        /// </summary>
        public void UpdateCylinderGroup(CylinderGroup cylinderGroup)
        {
            LazyLoad(cylinderGroup.IDSystem);
            for (int i = 0; i < Entities.Count; i++)
            {
                if (Entities[i].ID == cylinderGroup.ID)
                {
                    Entities[i] = cylinderGroup;
                    RemoveEntity(cylinderGroup);
                    AddEntity(cylinderGroup);
                }
            }
            Transceiver.UpdateCylinderGroup(cylinderGroup);
        }

        /// <summary>
        /// Looks the group up by ID in the loaded cache through the base GetByID.
        /// </summary>
        public CylinderGroup GetCylinderGroupByID(int idSystem, int idCylinderGroup)
        {
            LazyLoad(idSystem);
            return GetByID(idCylinderGroup);
        }

        public void CreateCylinderGroup(CylinderGroup cylinderGroup)
        {
            LazyLoad(cylinderGroup.IDSystem);
            // The group is cached before the transceiver call, so it stays in Entities even if the
            // store call then throws.
            AddEntity(cylinderGroup);
            Transceiver.CreateCylinderGroup(cylinderGroup);
        }

        public void DeleteCylinderGroup(CylinderGroup cylinderGroup)
        {
            LazyLoad(cylinderGroup.IDSystem);
            RemoveEntity(cylinderGroup);
            Transceiver.DeleteCylinderGroup(cylinderGroup);
        }

        /// <summary>
        /// Example: a stored "Lobby  " matches "LOBBY", because trailing spaces are trimmed and
        /// both sides are upper-cased with the invariant culture. Leading spaces still count in the
        /// comparison.
        /// </summary>
        public bool ExistsCylinderGroupName(int idSystem, string nameToCheck)
        {
            LazyLoad(idSystem);
            for (int i = 0, total = Entities.Count; i < total; i++)
            {
                if (Entities[i].Name.TrimEnd().ToUpperInvariant() == nameToCheck.TrimEnd().ToUpperInvariant())
                {
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Rename check: the group with the same ID is skipped, so keeping a group's current name
        /// returns false. Another group named "Lobby" makes "lobby " return true.
        /// </summary>
        public bool ExistsCylinderGroupName(CylinderGroup cylinderGroup, string nameToCheck)
        {
            LazyLoad(cylinderGroup.IDSystem);
            for (int i = 0, total = Entities.Count; i < total; i++)
            {
                CylinderGroup cylinderGroupToCheck = Entities[i];
                if (cylinderGroup.ID != cylinderGroupToCheck.ID) // If I'm checking a different cylinder group
                {
                    if (cylinderGroupToCheck.Name.TrimEnd().ToUpperInvariant() == nameToCheck.TrimEnd().ToUpperInvariant()) // I check if origin cylinder groups have identical names
                    {
                        return true; // If so, inform so
                    }
                }
                // If I'm checking the same cylinder group, then skip immediately!
            }
            return false; // If I never find the new name to be the same as the old name, return false
        }

        /// <summary>
        /// Only the store is shifted; the cached groups need MoveCylinderGroupPositionsInMemory
        /// with the same arguments.
        /// </summary>
        public void MoveCylinderGroupPositionsInDB(int idSystem, int fromPosition, int offset)
        {
            Transceiver.MoveCylinderGroupPositions(idSystem, fromPosition, offset);
        }

        /// <summary>
        /// Works on whatever is already cached, without calling LazyLoad and without using
        /// idSystem. Every group at or past fromPosition moves by offset. For example, with
        /// fromPosition 3 and offset 1, positions 1,2,3,4 become 1,2,4,5.
        /// </summary>
        public void MoveCylinderGroupPositionsInMemory(int idSystem, int fromPosition, int offset)
        {
            for (int i = 0, total = Entities.Count; i < total; i++)
            {
                if (Entities[i].Position >= fromPosition)
                {
                    Entities[i].Position = Entities[i].Position + offset;
                }
            }
        }

        /// <summary>
        /// With forceReload, the old entries stay until LazyLoad's fetch returns and are then
        /// replaced. Without it, the cache is emptied now and refilled on the next call.
        /// </summary>
        public void Reset(int idSystem, bool forceReload)
        {
            DataLoaded = false;
            if (forceReload)
            {
                LazyLoad(idSystem);
            }
            else
            {
                ClearEntities();
            }
        }
        #endregion

        #region Private methods

        /// <summary>
        /// idSystem is used only while DataLoaded is false. A fetch failure leaves the previous
        /// entries in place and DataLoaded false, so the next call tries again.
        /// </summary>
        private void LazyLoad(int idSystem)
        {
            if (DataLoaded) return;
            try
            {
                LoadingData = true;
                ObservableCollection<CylinderGroup> cylinderGroups = Transceiver.GetCylinderGroupsBySystem(idSystem);
                int total = cylinderGroups.Count;
                ClearEntities();
                for (int i = 0; i < total; i++)
                {
                    AddEntity(cylinderGroups[i]);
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
