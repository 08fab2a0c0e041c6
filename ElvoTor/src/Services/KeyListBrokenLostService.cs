/*
 * Builds a flat list for picking another usable electronic key on the same key line as a given
 * key. Key-group rows come first; a group's electronic-key rows are inserted just below it by
 * OpenNode and removed by CloseNode. A key counts as usable only if it is not the given key, is in
 * functional programmed mode and is in stock or handed out. When the given key is a dynamic key, a
 * usable key must also be a dynamic key. GetKeyListForBrokenLostBySystem must run before OpenNode,
 * because it stores the key that the filters compare against. SetDataMode chooses whether
 * CloseNode works on Entities or on a list the caller supplies.
 */
using System;
using System.Collections.ObjectModel;
using ElvoTor.DataModel;
using ElvoTor.DataModel.Lists.KeyList;
using ElvoTor.CLIQApi.Types;
using ElvoTor.Services.Base;
using ElvoTor.Services.Interfaces;
using ElvoTor.Types.Keys;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.Types.UI;
using ElvoTor.DataModel.Lists;
using ElvoTor.Types.Notifications;

namespace ElvoTor.Services
{
    /// <summary>
    /// Entities is the flat list of group and key rows, keyed by KeyListItemID, whose ItemType
    /// tells group rows from electronic-key rows.
    /// </summary>
    public class KeyListBrokenLostService : DataServiceBase<KeyListItemAdapter, KeyListItemID>, IKeyListBrokenLostService
    {
        #region Members
        /// <summary>
        /// Resolved on first use by KeyGroupsService and cached here.
        /// </summary>
        private IKeyGroupsService m_KeyGroupsService = null;
        /// <summary>
        /// Resolved on first use by ElectronicKeysService and cached here.
        /// </summary>
        private IElectronicKeysService m_ElectronicKeysService = null;

        /// <summary>
        /// In any mode other than Normal, getKeyGroupIndex and CloseNode search and shrink this
        /// caller-supplied list instead of Entities.
        /// </summary>
        private ObservableCollection<KeyListItemAdapter> m_baseList = null;
        /// <summary>
        /// Normal mode makes OpenNode insert into Entities and makes CloseNode remove from it.
        /// </summary>
        private KeyListDataMode m_dataMode = KeyListDataMode.Normal;

        /// <summary>
        /// Holds the entries of the list most recently passed to SetDataMode, in the same order.
        /// </summary>
        private ObservableCollection<KeyListItemAdapter> m_baseListCopy = null;

        /// <summary>
        /// Set by GetKeyListForBrokenLostBySystem; loadData and OpenNode read its ID and
        /// DeviceType, so it must be set before either one runs.
        /// </summary>
        private ElectronicKey m_electronicKey;
        #endregion //end of members

        public KeyListBrokenLostService()
            : base(ListEntityType.KeyList)
        {
            // Both lists start empty, so SetDataMode can clear the copy without a null check.
            m_baseList = new ObservableCollection<KeyListItemAdapter>();
            m_baseListCopy = new ObservableCollection<KeyListItemAdapter>();
            // Starting in Normal mode means OpenNode and CloseNode act on Entities until
            // SetDataMode is called.
            m_dataMode = KeyListDataMode.Normal;
        }

        /// <summary>
        /// Key Groups Service.
        /// </summary>
        private IKeyGroupsService KeyGroupsService
        {
            // The locator is asked only once; every later read returns the cached instance.
            get
            {
                if (m_KeyGroupsService == null)
                    m_KeyGroupsService = ServiceLocator.Current.GetService<IKeyGroupsService>();
                return m_KeyGroupsService;
            }
        }

        /// <summary>
        /// Electronic Keys Service.
        /// </summary>
        private IElectronicKeysService ElectronicKeysService
        {
            // The locator is asked only once; every later read returns the cached instance.
            get
            {
                if (m_ElectronicKeysService == null)
                    m_ElectronicKeysService = ServiceLocator.Current.GetService<IElectronicKeysService>();
                return m_ElectronicKeysService;
            }
        }

        /// <summary>
        /// Sets the key list data mode.
        /// </summary>
        /// <param name="baseList"></param>
        /// <param name="dataMode"></param>
        public void SetDataMode(ObservableCollection<KeyListItemAdapter> baseList, KeyListDataMode dataMode)
        {
            //set base list
            m_baseList = baseList;
            //reset base list copy
            m_baseListCopy.Clear();
            //copy base list
            for (int i = 0; i < baseList.Count; i++)
            {
                // The copy is a separate collection, so items the caller later adds to or removes
                // from baseList do not change its count.
                m_baseListCopy.Add(baseList[i]);
            }
            //set mode
            m_dataMode = dataMode;
        }

        /// <summary>
        /// Returns the collapsed group list for the key line of electronicKey, leaving out the key
        /// itself.
        /// </summary>
        public ObservableCollection<KeyListItemAdapter> GetKeyListForBrokenLostBySystem(int idSystem, ElectronicKey electronicKey)
        {
            m_electronicKey = electronicKey;

            // Clearing the flag makes loadData rebuild the list for this key; without it, a list
            // built earlier for another key would be returned unchanged.
            DataLoaded = false;
            // electronicKey is dereferenced here, so a null argument throws before anything is
            // loaded.
            loadData(idSystem, electronicKey.IDKeyLine);
            // The live Entities collection is returned, so later OpenNode and CloseNode changes
            // appear in it.
            return Entities;
        }

        /// <summary>
        /// Inserts the usable electronic keys of the group directly below its row, keeping the
        /// order in which the service returns them.
        /// </summary>
        public void OpenNode(KeyListItemKeyGroupAdapter keyGroupAdapter)
        {
            try
            {
                KeyGroup keyGroup = keyGroupAdapter.UnderlyingKeyGroup;
                int keyGroupIndex = -1;

                // Counts the rows inserted so far, so each next key goes after the previous one;
                // e.g. group at index 3 with usable keys A and B puts A at 4 and B at 5.
                int offset = 0;

                //if electronic key qty is greater/equal than 1
                if (keyGroup.ElectronicKeyQty > 0)
                {
                    // Only Normal mode inserts rows; in any other mode, opening a node adds
                    // nothing.
                    switch (m_dataMode)
                    {
                        //normal mode
                        case KeyListDataMode.Normal:
                            loadElectronicKeyData(keyGroup.IDSystem);
                            ObservableCollection<ElectronicKey> electronicKeys = ElectronicKeysService.GetElectronicKeysByKeyGroup(keyGroup);
                            // IndexOf gives -1 when the group row is not in Entities, and then
                            // insertion starts at index 0.
                            keyGroupIndex = getKeyGroupIndex(keyGroupAdapter);
                            int electronicKeysCount = electronicKeys.Count;
                            for (int i = 0; i < electronicKeysCount; i++)
                            {
                                // The given key is never offered as its own alternative.
                                if (electronicKeys[i].ID == m_electronicKey.ID)
                                {
                                    continue;
                                }

                                // For a dynamic key, only other dynamic keys qualify; for every
                                // other device type, the device type is not checked.
                                if (m_electronicKey.DeviceType == KeyDeviceType.DynamicKey)
                                {
                                    if (electronicKeys[i].DeviceType != m_electronicKey.DeviceType)
                                    {
                                        continue;
                                    }
                                }

                                // These are the same four tests loadData uses, so the rows listed
                                // here are the ones that made loadData show this group.
                                if (electronicKeys[i].ProgrammedMode != CLIQAPIProgrammingMode.Functional)
                                {
                                    continue;
                                }

                                // Only keys in stock or handed out qualify.
                                if (electronicKeys[i].Status != KeyStatus.InStock && electronicKeys[i].Status != KeyStatus.HandedOut)
                                {
                                    continue;
                                }
                                InsertEntity(keyGroupIndex + 1 + offset, new KeyListItemElectronicKeyAdapter(electronicKeys[i]));
                                offset += 1;
                            }
                            break;
                    }
                }
            }
            catch (Exception exp)
            {
                // Any failure is logged and a localized loading error is shown; then the list is
                // rebuilt with collapsed groups.
                LogManager.LogException(exp);
                MessageDialogManager.ShowError(LanguageManager[(int)LanguageTextID.LID_ERR_LOADING_DATA]);

                onLoadingDataException();
            }
        }

        /// <summary>
        /// Removes the run of electronic-key rows that directly follows the group row, which closes
        /// the node.
        /// </summary>
        public void CloseNode(KeyListItemKeyGroupAdapter keyGroupAdapter)
        {
            try
            {
                KeyGroup keyGroup = keyGroupAdapter.UnderlyingKeyGroup;
                int keyGroupIndex = getKeyGroupIndex(keyGroupAdapter);

                // Scanning starts at the row just after the group.
                int offset = keyGroupIndex + 1;
                int electronicKeysQty = 0;
                // The scan uses the same list that getKeyGroupIndex searched, so the index and the
                // count refer to the same rows.
                ObservableCollection<KeyListItemAdapter> scanList = m_dataMode == KeyListDataMode.Normal ? Entities : m_baseList;
                int listCount = scanList.Count;

                //skip all the electronic keys of the node
                while (offset < listCount)
                {
                    // Counting stops at the first row that is not an electronic key; e.g. [G0, G1,
                    // K, K, G4] with the group at 1 counts 2 and stops at 4.
                    switch (scanList[offset].ID.ItemType)
                    {
                        case KeyListItemType.ElectronicKey:
                            //increase electronic keys qty
                            electronicKeysQty += 1;
                            //move forward the offset (index)
                            offset += 1;
                            break;
                        default:
                            //break the while loop
                            offset = listCount;
                            break;
                    }

                }

                // In Normal mode the rows are counted in Entities and removed from Entities at the
                // group's index there.
                switch (m_dataMode)
                {
                    case KeyListDataMode.Normal:
                        // Removes the counted rows as one block that starts just after the group
                        // row.
                        RemoveEntitiesAt(keyGroupIndex + 1, electronicKeysQty);
                        break;
                }
                switch (m_dataMode)
                {
                    case KeyListDataMode.Filtered:
                        // Each removal shifts the following rows down, so removing at the same
                        // index again takes the next key row; modes other than Normal and Filtered
                        // remove nothing.
                        for (int i = 0; i < electronicKeysQty; i++)
                        {
                            m_baseList.RemoveAt(keyGroupIndex + 1);
                        }
                        break;
                }
            }
            catch (Exception exp)
            {
                LogManager.LogException(exp);
                MessageDialogManager.ShowError(LanguageManager[(int)LanguageTextID.LID_ERR_LOADING_DATA]);

                onLoadingDataException();
            }
        }

        /// <summary>
        /// Reloads the Key List
        /// </summary>
        /// <param name="idSystem"></param>
        public void Reset(int idSystem)
        {
            // The next GetKeyListForBrokenLostBySystem call rebuilds the list from the services.
            DataLoaded = false;
            ClearEntities();
        }

        #region Private Methods

        /// <summary>
        /// Loads the key list with the key groups of the key line that hold replacement keys
        /// </summary>
        /// <param name="idSystem"></param>
        /// <param name="idKeyLine"></param>
        private void loadData(int idSystem, int idKeyLine)
        {
            // A list that is already built is kept, until DataLoaded is cleared.
            if (DataLoaded)
            {
                return;
            }

            try
            {
                // The finally block resets LoadingData even when a service call throws; DataLoaded
                // then stays false, so the next call tries again.
                LoadingData = true;
                ObservableCollection<KeyGroup> keyGroups = KeyGroupsService.GetKeyGroupsBySystem(idSystem);

                int count = keyGroups.Count;
                // The old rows are cleared only after the group fetch succeeds, so a failed fetch
                // leaves them in place.
                ClearEntities();
                for (int i = 0; i < count; i++)
                {
                    // Only groups on the key line of the given key are considered.
                    if (keyGroups[i].IDKeyLine == idKeyLine)
                    {
                        // Keys for the system are requested before they are queried by group.
                        loadElectronicKeyData(keyGroups[i].IDSystem);
                        ObservableCollection<ElectronicKey> electronicKeys = ElectronicKeysService.GetElectronicKeysByKeyGroup(keyGroups[i]);
                        bool containsKeys = false;
                        // j fixes the key count once, before the loop starts.
                        for (int j = electronicKeys.Count, k = 0; k < j; k++)
                        {
                            if (electronicKeys[k].ID == m_electronicKey.ID)
                            {
                                continue;
                            }

                            if (m_electronicKey.DeviceType == KeyDeviceType.DynamicKey)
                            {
                                if (electronicKeys[k].DeviceType != m_electronicKey.DeviceType)
                                {
                                    continue;
                                }
                            }

                            if (electronicKeys[k].ProgrammedMode != CLIQAPIProgrammingMode.Functional)
                            {
                                continue;
                            }

                            if (electronicKeys[k].Status != KeyStatus.InStock && electronicKeys[k].Status != KeyStatus.HandedOut)
                            {
                                continue;
                            }

                            // One usable key is enough to show the group; the remaining keys do
                            // not change the result.
                            containsKeys = true;
                        }
                        if (containsKeys)
                        {
                            // Groups are added collapsed; their key rows appear only through
                            // OpenNode.
                            KeyListItemKeyGroupAdapter keyGroupAdapter = new KeyListItemKeyGroupAdapter(keyGroups[i]);
                            AddEntity(keyGroupAdapter);
                        }
                    }
                }

                DataLoaded = true;
            }
            finally
            {
                LoadingData = false;
            }
        }

        /// <summary>
        /// Asks ElectronicKeysService for every key of the system only while that service reports
        /// DataLoaded as false; once it reports true, the method returns at once.
        /// </summary>
        private void loadElectronicKeyData(int idSystem)
        {
            if (ElectronicKeysService.DataLoaded)
            {
                return;
            }

            try
            {
                LoadingData = true;
                // The returned collection is not kept by this method.
                ObservableCollection<ElectronicKey> electronicKeys = ElectronicKeysService.GetElectronicKeysBySystem(idSystem);
            }
            finally
            {
                LoadingData = false;
            }
        }

        /// <summary>
        /// Gets the key group index.
        /// </summary>
        /// <param name="keyGroupAdapter"></param>
        /// <returns></returns>
        private int getKeyGroupIndex(KeyListItemKeyGroupAdapter keyGroupAdapter)
        {
            // Normal mode searches Entities; every other mode searches the caller-supplied base
            // list.
            switch (m_dataMode)
            {
                case KeyListDataMode.Normal:
                    //get node index on current entities
                    return Entities.IndexOf(keyGroupAdapter);
                default:
                    //get node index on base list
                    return m_baseList.IndexOf(keyGroupAdapter);
            }
        }

        /// <summary>
        /// On loading data exception.
        /// </summary>
        private void onLoadingDataException()
        {
            // Rebuilds Entities with every key group of the current key line, which collapses all
            // open nodes; unlike loadData, it does not filter groups by usable keys.
            try
            {
                //set loading data to true
                LoadingData = true;

                switch (m_dataMode)
                {
                    case KeyListDataMode.Normal:
                        //if data mode is normal (not filtered)
                        if (Entities.Count == 0)
                        {
                            return;
                        }

                        //get node current system id and line id
                        int idSystem = ((KeyListItemKeyGroupAdapter)Entities[0]).UnderlyingKeyGroup.IDSystem;
                        int currentIDKeyLine = ((KeyListItemKeyGroupAdapter)Entities[0]).UnderlyingKeyGroup.IDKeyLine;

                        // Entities[0] is gone after this clear, which is why its values were read
                        // first.
                        ClearEntities();

                        ObservableCollection<KeyGroup> keyGroups = KeyGroupsService.GetKeyGroupsBySystem(idSystem);

                        int count = keyGroups.Count;

                        ClearEntities();
                        for (int i = 0; i < count; i++)
                        {
                            // Every group on the line is added, even groups that have no usable
                            // key.
                            if (keyGroups[i].IDKeyLine == currentIDKeyLine)
                            {
                                KeyListItemKeyGroupAdapter keyGroupAdapter = new KeyListItemKeyGroupAdapter(keyGroups[i]);
                                AddEntity(keyGroupAdapter);
                            }
                        }
                        break;
                }
            }
            finally
            {
                //set loading data to false
                LoadingData = false;
            }
        }
        #endregion //end of private methods
    }
}
