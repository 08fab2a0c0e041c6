/*
 * Builds one combined list of the keys a person or user holds in a system by wrapping C keys,
 * electronic keys and mechanical keys in list item adapters stored in the base entity list.
 * GetKeysInPossessionListBySystem runs the three loaders in a fixed order: the C key loader clears
 * the list, and the electronic and mechanical loaders append to it, leaving out broken electronic
 * and mechanical keys. A second method narrows that list to keys that can be marked as lost, and
 * HasKeysInPossession asks the transceivers directly without touching the list.
 */
using System.Collections.ObjectModel;

using ElvoTor.Services.Base;
using ElvoTor.DataModel;
using ElvoTor.DataModel.Lists.KeysInPossessionList;
using ElvoTor.Types.UI;
using ElvoTor.Services.Interfaces;
using ElvoTor.Transceivers.Interfaces;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.Types.Keys;
using ElvoTor.Types.CKeys;

namespace ElvoTor.Services
{
    /// <summary>
    /// This class provides the service for loading, displaying and handling the keys in possession.
    /// </summary>
    public class KeysInPossessionListService : DataServiceBase<KeysInPossessionListItemAdapter, KeysInPossessionListItemID>, IKeysInPossessionListService
    {
        private IMechanicalKeysService _MechanicalKeysService = null;
        /// <summary>
        /// Each of the three key services is resolved from the service locator on first access and
        /// kept for later calls.
        /// </summary>
        private IMechanicalKeysService MechanicalKeysService
        {
            get
            {
                 if (this._MechanicalKeysService == null)
                 {
                     this._MechanicalKeysService = ServiceLocator.Current.GetService<IMechanicalKeysService>();
                 }
                 return this._MechanicalKeysService;
            }
        }

        private ICKeysService _CKeysService = null;
        private ICKeysService CKeysService
        {
            get
            {
                if (this._CKeysService == null)
                {
                    this._CKeysService = ServiceLocator.Current.GetService<ICKeysService>();
                }
                return this._CKeysService;
            }
        }

        private IElectronicKeysService _ElectronicKeysService = null;
        private IElectronicKeysService ElectronicKeysService
        {
            get
            {
                if (this._ElectronicKeysService == null)
                {
                    this._ElectronicKeysService = ServiceLocator.Current.GetService<IElectronicKeysService>();
                }
                return this._ElectronicKeysService;
            }
        }

        public KeysInPossessionListService()
            : base(ListEntityType.KeysInPossessionList)
        {
        }

        /// <summary>
        /// The list is rebuilt on every call regardless of DataLoaded; C keys are looked up by user
        /// ID while electronic and mechanical keys are looked up by person ID. The returned
        /// collection is the entity list itself, so its contents change on the next call.
        /// </summary>
        public ObservableCollection<KeysInPossessionListItemAdapter> GetKeysInPossessionListBySystem(int idSystem, int idPerson, int idUser)
        {
            // Must run first, because it is the only loader that clears the entity list.
            this.loadCKeysInPossessionBySystem(idSystem, idUser);
            this.loadElectronicKeysInPossessionBySystem(idSystem, idPerson);
            this.loadMechanicalKeysInPossessionBySystem(idSystem, idPerson);
            return this.Entities;
        }

        /// <summary>
        /// Checks each entry against its current key record: master C keys are never included,
        /// electronic and mechanical keys are included when their KeyStatus is InStock or
        /// HandedOut, and normal or submaster C keys when their CKeyStatus is InStock or HandedOut.
        /// For example, a handed-out mechanical key and an in-stock submaster C key are both
        /// returned, while a master C key is skipped without a lookup.
        /// </summary>
        public ObservableCollection<KeysInPossessionListItemAdapter> GetKeysInPossessionToMarkAsLostBySystem(int idSystem, int idPerson, int idUser)
        {
            ObservableCollection<KeysInPossessionListItemAdapter> keysInPossessionToMarkAsLost = new ObservableCollection<KeysInPossessionListItemAdapter>();

            ObservableCollection<KeysInPossessionListItemAdapter> keysInPossession = GetKeysInPossessionListBySystem(idSystem, idPerson, idUser);

            // Resolved here straight from the service locator rather than through the cached
            // properties.
            var electronicKeysService = ServiceLocator.Current.GetService<IElectronicKeysService>();
            var mechanicalKeysService = ServiceLocator.Current.GetService<IMechanicalKeysService>();
            var cKeysService = ServiceLocator.Current.GetService<ICKeysService>();

            for (int i = 0; i < keysInPossession.Count; i++)
            {
                if (keysInPossession[i].ID.ItemType != KeysInPossessionListItemType.MasterCKey)
                {
                    if (keysInPossession[i].ID.ItemType == KeysInPossessionListItemType.ElectronicKey)
                    {
                        // One lookup by system and key ID per entry, so the cost grows with the
                        // number of keys held.
                        var electronicKey = electronicKeysService.GetElectronicKeyByID(idSystem, keysInPossession[i].ID.ID);
                        if (electronicKey.Status == KeyStatus.InStock || electronicKey.Status == KeyStatus.HandedOut)
                        {
                            keysInPossessionToMarkAsLost.Add(keysInPossession[i]);
                        }
                    }

                    if (keysInPossession[i].ID.ItemType == KeysInPossessionListItemType.MechanicalKey)
                    {
                        var mechanicalKey = mechanicalKeysService.GetMechanicalKeyByID(idSystem, keysInPossession[i].ID.ID);
                        if (mechanicalKey.Status == KeyStatus.InStock || mechanicalKey.Status == KeyStatus.HandedOut)
                        {
                            keysInPossessionToMarkAsLost.Add(keysInPossession[i]);
                        }
                    }

                    if (keysInPossession[i].ID.ItemType == KeysInPossessionListItemType.NormalCKey ||
                             keysInPossession[i].ID.ItemType == KeysInPossessionListItemType.SubmasterCKey)
                    {
                        var cKey = cKeysService.GetCKeyByID(idSystem, keysInPossession[i].ID.ID);
                        if (cKey.Status == CKeyStatus.InStock || cKey.Status == CKeyStatus.HandedOut)
                        {
                            keysInPossessionToMarkAsLost.Add(keysInPossession[i]);
                        }
                    }
                }
            }

            return keysInPossessionToMarkAsLost;
        }

        /// <summary>
        /// Stops at the first kind of key found, checking electronic and then mechanical keys by
        /// person, and C keys by user last. C keys are checked only when idUser is greater than
        /// zero; for example, a person with no electronic or mechanical keys and idUser 0 gives
        /// false without any C key query.
        /// </summary>
        public bool HasKeysInPossession(int idPerson, int idUser, int idSystem)
        {
            var electronicKeysTransceiver = ServiceLocator.Current.GetService<IElectronicKeysTransceiver>();
            if (electronicKeysTransceiver.HasElectronicKeysInPossessionByPerson(idPerson, idSystem))
            {
                return true;
            }

            var mechanicalKeysTransceiver = ServiceLocator.Current.GetService<IMechanicalKeysTransceiver>();
            if (mechanicalKeysTransceiver.HasMechanicalKeysInPossessionByPerson(idPerson, idSystem))
            {
                return true;
            }

            if (idUser > 0)
            {
                var cKeysTransceiver = ServiceLocator.Current.GetService<ICKeysTransceiver>();
                if (cKeysTransceiver.HasCKeysInPossessionByUser(idUser, idSystem))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Empties the cached list and clears DataLoaded; GetKeysInPossessionListBySystem rebuilds
        /// the list on its own either way.
        /// </summary>
        public void Reset(int idSystem)
        {
            this.DataLoaded = false;
            this.ClearEntities();
        }

        private void loadCKeysInPossessionBySystem(int idSystem, int idUser)
        {
            try
            {
                LoadingData = true;
                var cKeys = this.CKeysService.GetCKeysInPossessionBySystem(idSystem, idUser);
                int cKeyCount = cKeys.Count;
                // Clearing here, after the C key fetch has succeeded, starts the combined list
                // afresh; a fetch that throws leaves the previous list in place.
                this.ClearEntities();
                for (int i = 0; i < cKeyCount; ++i)
                {
                    // The adapter wraps the C key so it shares the list item type used for the
                    // other kinds of key.
                    KeysInPossessionListItemAdapter adapter = new KeysInPossessionListItemCKeyAdapter(cKeys[i]);
                    this.AddEntity(adapter);
                }
            }
            finally
            {
                LoadingData = false;
            }
        }

        private void loadElectronicKeysInPossessionBySystem(int idSystem, int idPerson)
        {
            try
            {
                LoadingData = true;
                var electronicKeys = this.ElectronicKeysService.GetElectronicKeysInPossessionBySystem(idSystem, idPerson);
                
                int electronicKeyCount = electronicKeys.Count;
                // Appends to the entries added by the C key loader; this loader does not clear the
                // list.
                for (int i = 0; i < electronicKeyCount; ++i)
                {
                    KeysInPossessionListItemAdapter adapter = new KeysInPossessionListItemElectronicKeyAdapter(electronicKeys[i]);

                    // Since changes to Availability can be slow to replicate in edge cases, 
                    // it is still possible that a key appears in the list of keys in possession, if it is still marked as checked out. 
                    // Therefore, broken keys should be filtered from the list here.
                    if (adapter.Status != KeyStatus.Broken)
                    {
                        this.AddEntity(adapter);
                    }
                }
            }
            finally
            {
                LoadingData = false;
            }
        }

        private void loadMechanicalKeysInPossessionBySystem(int idSystem, int idPerson)
        {
            try
            {
                LoadingData = true;
                var mechanicalKeys = this.MechanicalKeysService.GetMechanicalKeysInPossessionBySystem(idSystem, idPerson);
                
                int mechanicalKeyCount = mechanicalKeys.Count;
                for (int i = 0; i < mechanicalKeyCount; ++i)
                {
                    KeysInPossessionListItemAdapter adapter = new KeysInPossessionListItemMechanicalKeyAdapter(mechanicalKeys[i]);

                    // Since changes to Availability can be slow to replicate in edge cases, 
                    // it is still possible that a key appears in the list of keys in possession, if it is still marked as checked out. 
                    // Therefore, broken keys should be filtered from the list here.
                    if (adapter.Status != KeyStatus.Broken)
                    {
                        this.AddEntity(adapter);
                    }
                }
                // This is the only loader that sets DataLoaded, and it runs last, so the flag
                // becomes true only after all three loaders in GetKeysInPossessionListBySystem
                // have finished.
                DataLoaded = true;
            }
            finally
            {
                LoadingData = false;
            }
        }
    }
}
