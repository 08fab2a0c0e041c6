/*
 * Maintains a flat, tree-ordered list of key lines, mechanical keys, key groups and electronic
 * keys for one locking system, in which each node's children sit directly after it and are
 * inserted on expand and removed on collapse. Data comes from the key line, mechanical key, key
 * group and electronic key services, which are looked up lazily through the service locator, and
 * is wrapped in adapters. The adapters are kept in two places: the inherited Entities collection
 * that is displayed, and the allKeys master list that remembers every row fetched so far.
 * GetKeyListBySystem first loads the key lines and then rebuilds Entities for a status filter and
 * a structure choice; OpenNode and CloseNode then expand or collapse one parent at a time. In
 * filtered mode, set through SetDataMode, expand and collapse work on filteredList and take their
 * rows from a private copy instead of the services.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using ElvoTor.Context;
using ElvoTor.DataModel;
using ElvoTor.DataModel.Lists.KeyList;
using ElvoTor.Services.Base;
using ElvoTor.Services.Interfaces;
using ElvoTor.Types.Keys;
using ElvoTor.Types.Lists;
using ElvoTor.Types.Lockchart;
using ElvoTor.Types.UI;
using ElvoTor.Utils.DependencyInjection;
using Telerik.Windows.Controls;

namespace ElvoTor.Services
{
    public class KeyListService : DataServiceBase<KeyListItemAdapter, KeyListItemID>, IKeyListService
    {

        #region private atributes

        /// <summary>
        /// Each service field is null until its matching property below first asks the service
        /// locator for it; after that the cached instance is reused.
        /// </summary>
        private IKeyLinesService keyLinesService;
        private IMechanicalKeysService mechanicalKeysService;
        private IKeyGroupsService keyGroupsService;
        private IElectronicKeysService electronicKeysService;

        /// <summary>
        /// Master list of every adapter fetched so far, kept in tree order with each parent
        /// followed by its children. It is null until LoadAllData or SetItems assigns it, so
        /// UpdateEntity, UpdateElement and DeleteElectronicKey check it for null first.
        /// </summary>
        private ObservableCollection<KeyListItemAdapter> allKeys;
        /// <summary>
        /// Normal means expand and collapse query the services and change Entities and allKeys;
        /// Filtered means they copy rows from baseList into filteredList. It starts as Normal and
        /// only SetDataMode changes it.
        /// </summary>
        private KeyListDataMode dataMode;

        /// <summary>
        /// Private copy of the list given to SetDataMode. In filtered mode it is the source of the
        /// children that OpenNode inserts and of the key lines that ResetList restores.
        /// </summary>
        private ObservableCollection<KeyListItemAdapter> baseList;

        /// <summary>
        /// In filtered mode this holds the caller's own collection, because SetDataMode stores the
        /// reference and not a copy, so inserts and removes made here change that collection
        /// directly.
        /// </summary>
        private ObservableCollection<KeyListItemAdapter> filteredList;

        /// <summary>
        /// The status and structure filters from the last call to GetKeyListBySystem; a change in
        /// either one forces the list to be rebuilt on the next call.
        /// </summary>
        private SelectionKeyCylinderStates returnSelectionStatus;
        private SelectionStructure returnSelectionStructure;

        /// <summary>
        /// When true, OpenNode inserts every child row whatever its status. When false, only
        /// children that are handed out or in stock are inserted, and the parent is marked Opened
        /// only if the count of inserted children goes above zero.
        /// </summary>
        private bool autoExpandElements = true;
        #endregion

        #region constructor

        /// <summary>
        /// Starts in Normal mode with empty filtered and base lists; allKeys stays null until data
        /// is loaded or set.
        /// </summary>
        public KeyListService() : base(ListEntityType.KeyList)
        {
            this.filteredList = new ObservableCollection<KeyListItemAdapter>();
            this.baseList = new ObservableCollection<KeyListItemAdapter>();
            this.dataMode = KeyListDataMode.Normal;
        }

        #endregion

        #region private methods

        /// <summary>
        /// Property get the ServicesLocater instance.
        /// </summary>
        private IKeyLinesService KeyLinesService
        {
            // On first access the service is taken from ServiceLocator.Current and stored in the
            // field, so every later access returns the same instance without another lookup.
            get
            {
                if (keyLinesService == null)
                {
                    keyLinesService = ServiceLocator.Current.GetService<IKeyLinesService>();
                }

                return keyLinesService;
            }
        }

        /// <summary>
        /// Property get the ServicesLocater instance.
        /// </summary>
        private IMechanicalKeysService MechanicalKeysService
        {
            get
            {
                if (mechanicalKeysService == null)
                {
                    mechanicalKeysService = ServiceLocator.Current.GetService<IMechanicalKeysService>();
                }

                return mechanicalKeysService;
            }
        }

        /// <summary>
        /// Property get the ServicesLocater instance.
        /// </summary>
        private IKeyGroupsService KeyGroupsService
        {
            get
            {
                if (keyGroupsService == null)
                {
                    keyGroupsService = ServiceLocator.Current.GetService<IKeyGroupsService>();
                }

                return keyGroupsService;
            }
        }

        /// <summary>
        /// Property get the ServicesLocater instance.
        /// </summary>
        private IElectronicKeysService ElectronicKeysService
        {
            get
            {
                if (electronicKeysService == null)
                {
                    electronicKeysService = ServiceLocator.Current.GetService<IElectronicKeysService>();
                }

                return electronicKeysService;
            }
        }

        #endregion

        #region public methods

        /// <summary>
        /// Method to get a key list filter.
        /// </summary>
        /// <returns>ObservableCollection<KeyListItemAdapter></returns>
        public ObservableCollection<KeyListItemAdapter> GetKeyListFilterForReport()
        {
            // Returns the filteredList reference itself and not a copy, so the caller sees later
            // expand and collapse changes made in filtered mode.
            return filteredList;
        }

        /// <summary>
        /// Method set the datamode.
        /// </summary>
        /// <param name="baseList"></param>
        /// <param name="dataMode"></param>
        public void SetDataMode(ObservableCollection<KeyListItemAdapter> baseList, KeyListDataMode dataMode)
        {
            // filteredList becomes an alias of the caller's collection, while baseList is cleared
            // and refilled item by item as a separate collection. Rows that OpenNode later inserts
            // into the caller's list therefore never reach baseList, which keeps the full source
            // set. Example: passing 5 rows leaves baseList with those 5 rows even after 3 children
            // have been inserted into the caller's list.
            this.filteredList = baseList;
            this.baseList.Clear();

            for (int i = 0; i < baseList.Count; i++)
            {
                this.baseList.Add(baseList[i]);
            }

            // The mode decides which collection GetEntityIndex searches and which branches
            // OpenNode, CloseNode and ResetList take.
            this.dataMode = dataMode;
        }

        /// <summary>
        /// Loads the key lines once, since LoadAllData returns at once while DataLoaded is true.
        /// Entities is rebuilt only when the status or structure filter differs from the previous
        /// call, or when reset is true; otherwise Entities is returned as earlier expand and
        /// collapse calls left it. The rebuild happens only in Normal mode.
        /// </summary>
        public ObservableCollection<KeyListItemAdapter> GetKeyListBySystem(int idSystem, SelectionKeyCylinderStates filterState
            , bool reset, SelectionStructure filterStructure)
        {
            LoadAllData(idSystem);
            // Example: two calls in a row with ActiveElements, CLIQStructure and reset false
            // rebuild at most once; the second call finds both filters unchanged and returns
            // Entities as it is.
            bool filterReset = false;

            if (returnSelectionStatus != filterState)
            {
                filterReset = true;
            }

            // The filters are stored before the rebuild, so the next call compares against these
            // values.
            returnSelectionStatus = filterState;

            if (returnSelectionStructure != filterStructure)
            {
                filterReset = true;
            }

            returnSelectionStructure = filterStructure;

            if (!filterReset)
            {
                if (reset)
                {
                    filterReset = true;
                }
            }

            if (filterReset)
            {
                if (dataMode == KeyListDataMode.Normal)
                {
                    // The CLIQ structure rebuilds the tree view from allKeys in its stored order,
                    // so children fetched by earlier expansions reappear under their parents.
                    if (returnSelectionStructure == SelectionStructure.CLIQStructure)
                    {
                        // Entities is emptied first, so the duplicate check in the loop below only
                        // finds rows that were added again during this pass.
                        this.ClearEntities();

                        for (int i = 0; i < allKeys.Count; i++)
                        {
                            bool canAdd = true;

                            // A row with the same ID and item type that is already present is
                            // replaced in place and is not added a second time.
                            for (int j = 0; j < Entities.Count; j++)
                            {
                                if (Entities[j].ID.ID == allKeys[i].ID.ID)
                                {
                                    if (Entities[j].ID.ItemType == allKeys[i].ID.ItemType)
                                    {
                                        canAdd = false;
                                        Entities[j] = allKeys[i];
                                        break;
                                    }
                                }
                            }

                            // With the active filter, electronic and mechanical keys that are
                            // broken, lost or planned are dropped. A key group is dropped unless
                            // it has at least one electronic key in stock or handed out.
                            if (returnSelectionStatus == SelectionKeyCylinderStates.ActiveElements)
                            {
                                if (allKeys[i].ID.ItemType == KeyListItemType.ElectronicKey ||
                                    allKeys[i].ID.ItemType == KeyListItemType.MechanicalKey)
                                {
                                    if (allKeys[i].Status == KeyStatus.Broken ||
                                        allKeys[i].Status == KeyStatus.Lost ||
                                        allKeys[i].Status == KeyStatus.Planned)
                                    {
                                        canAdd = false;
                                    }
                                }

                                if (allKeys[i].ID.ItemType == KeyListItemType.KeyGroup)
                                {
                                    KeyGroup group = ((KeyListItemKeyGroupAdapter)allKeys[i]).UnderlyingKeyGroup;
                                    // ToList copies the service's collection so that FindAll can
                                    // filter it; the number of active keys decides whether the
                                    // group row is shown.
                                    var electronicsList = ElectronicKeysService.GetElectronicKeysByKeyGroup(group).ToList().FindAll(x => x.Status == KeyStatus.InStock || x.Status == KeyStatus.HandedOut);
                                    if (electronicsList.Count == 0)
                                    {
                                        canAdd = false;
                                    }
                                }
                            }

                            // The allKeys index i is reused as the insert position while Entities
                            // holds at least i rows, so the row keeps its allKeys position when
                            // all earlier rows were kept; otherwise it is appended. Example: i = 3
                            // with 3 rows inserts at 3, the end; i = 5 with 3 rows appends at
                            // position 3.
                            if (canAdd)
                            {
                                if (Entities.Count >= i)
                                {
                                    Entities.Insert(i, allKeys[i]);
                                }
                                else
                                {
                                    this.AddEntity(allKeys[i]);
                                }
                            }

                            // update the node state to the node if have to open all the tree
                            var item = allKeys[i];

                            // When all elements are shown, a key group still in state None that
                            // has electronic keys is given state Closed, so it shows as
                            // expandable. The new state is written back through UpdateEntity,
                            // which also updates the allKeys entry.
                            if (returnSelectionStatus == SelectionKeyCylinderStates.AllElements)
                            {
                                if (item.ID.ItemType == KeyListItemType.KeyGroup)
                                {
                                    if (item.NodeState == ListNodeState.None)
                                    {
                                        if (((KeyListItemKeyGroupAdapter)item).UnderlyingKeyGroup.ElectronicKeyQty > 0)
                                        {
                                            item.NodeState = ListNodeState.Closed;
                                            UpdateEntity(item, KeyListItemType.KeyGroup);
                                        }
                                    }
                                }
                            }
                            else
                            {
                                // Otherwise each key group is marked Opened if its first active
                                // electronic key, in stock or handed out, is already in allKeys,
                                // which is the case once that group's keys were fetched; it is
                                // marked Closed if not. Groups with no active key keep their
                                // state, but are still passed through UpdateEntity.
                                if (item.ID.ItemType == KeyListItemType.KeyGroup)
                                {
                                    KeyGroup group = ((KeyListItemKeyGroupAdapter)item).UnderlyingKeyGroup;
                                    ObservableCollection<ElectronicKey> electronicKeyList = this.ElectronicKeysService.GetElectronicKeysByKeyGroup(group);
                                    foreach (ElectronicKey electronicKey in electronicKeyList)
                                    {
                                        if (electronicKey.IDKeyGroup == item.ID.ID)
                                        {
                                            if (electronicKey.Status == KeyStatus.InStock || electronicKey.Status == KeyStatus.HandedOut)
                                            {
                                                if (allKeys.FirstOrDefault(x => x.ID.ID == electronicKey.ID && x.ID.ItemType == KeyListItemType.ElectronicKey) != null)
                                                {
                                                    item.NodeState = ListNodeState.Opened;
                                                }
                                                else
                                                {
                                                    item.NodeState = ListNodeState.Closed;
                                                }
                                                break;
                                            }
                                        }
                                    }
                                    UpdateEntity(item, KeyListItemType.KeyGroup);
                                }
                            }

                            // For an opened group, its electronic keys missing from allKeys are
                            // inserted into allKeys right after the group. The outer loop reads
                            // allKeys.Count on every pass, so it later reaches these new rows and
                            // adds them to Entities as well.
                            if (item.ID.ItemType == KeyListItemType.KeyGroup)
                            {
                                if (item.NodeState == ListNodeState.Opened)
                                {
                                    KeyGroup group = ((KeyListItemKeyGroupAdapter)item).UnderlyingKeyGroup;
                                    // Runs the electronic key service's system-wide query first,
                                    // unless that service already reports its data as loaded.
                                    LoadElectronicKeysDataFromService(group.IDSystem);
                                    ObservableCollection<ElectronicKey> electronicKeyList = this.ElectronicKeysService.GetElectronicKeysByKeyGroup(group);
                                    // index is the group's position in allKeys, found during the
                                    // scan; it stays -1 if the group is not there, and insertion
                                    // then starts at position j. Example: group at 4 with keys A
                                    // and B, A already present, puts B at 4 + 1 + 1 = 6.
                                    int index = -1;

                                    for (int j = 0, max = electronicKeyList.Count; j < max; j++)
                                    {
                                        bool add = true;
                                        for (int f = 0; f < allKeys.Count; f++)
                                        {
                                            if (allKeys[f].ID.ID == item.ID.ID)
                                            {
                                                if (allKeys[f].ID.ItemType == KeyListItemType.KeyGroup)
                                                {
                                                    index = f;
                                                }
                                            }

                                            if (allKeys[f].ID.ID == electronicKeyList[j].ID)
                                            {
                                                if (allKeys[f].ID.ItemType == KeyListItemType.ElectronicKey)
                                                {
                                                    add = false;
                                                    break;
                                                }
                                            }
                                        }

                                        if (add)
                                        {
                                            allKeys.Insert(index + 1 + j, new KeyListItemElectronicKeyAdapter(electronicKeyList[j]));
                                        }
                                    }
                                }
                            }
                        }
                    }

                    // The other structures ignore allKeys and build a flat list straight from the
                    // services. They use the current system from ProgramContext, not the idSystem
                    // argument.
                    if (returnSelectionStructure != SelectionStructure.CLIQStructure)
                    {
                        this.ClearEntities();

                        // ElectronicElements lists only electronic keys. PhysicalElements lists
                        // the electronic keys followed by the mechanical keys. With the active
                        // filter, only keys that are handed out or in stock are kept.
                        if (returnSelectionStructure == SelectionStructure.ElectronicElements)
                        {
                            ObservableCollection<ElectronicKey> electronicKeys = this.ElectronicKeysService.GetElectronicKeysBySystem(ProgramContext.Current.System.CurrentSystem.ID);

                            for (int i = 0; i < electronicKeys.Count; i++)
                            {
                                if (returnSelectionStatus == SelectionKeyCylinderStates.ActiveElements)
                                {
                                    if (electronicKeys[i].Status == KeyStatus.HandedOut || electronicKeys[i].Status == KeyStatus.InStock)
                                    {
                                        this.AddEntity(new KeyListItemElectronicKeyAdapter(electronicKeys[i]));
                                    }
                                }
                                else
                                {
                                    this.AddEntity(new KeyListItemElectronicKeyAdapter(electronicKeys[i]));
                                }
                            }
                        }

                        if (returnSelectionStructure == SelectionStructure.PhysicalElements)
                        {
                            ObservableCollection<ElectronicKey> electronicKeyList = this.ElectronicKeysService.GetElectronicKeysBySystem(ProgramContext.Current.System.CurrentSystem.ID);

                            for (int i = 0; i < electronicKeyList.Count; i++)
                            {
                                if (returnSelectionStatus == SelectionKeyCylinderStates.ActiveElements)
                                {
                                    if (electronicKeyList[i].Status == KeyStatus.HandedOut
                                        || electronicKeyList[i].Status == KeyStatus.InStock)
                                    {
                                        this.AddEntity(new KeyListItemElectronicKeyAdapter(electronicKeyList[i]));
                                    }
                                }
                                else
                                {
                                    this.AddEntity(new KeyListItemElectronicKeyAdapter(electronicKeyList[i]));
                                }
                            }

                            ObservableCollection<MechanicalKey> mechanicalKeyList = this.MechanicalKeysService.GetMechanicalKeysBySystem(ProgramContext.Current.System.CurrentSystem.ID);

                            for (int i = 0; i < mechanicalKeyList.Count; i++)
                            {
                                if (returnSelectionStatus == SelectionKeyCylinderStates.ActiveElements)
                                {
                                    if (mechanicalKeyList[i].Status == KeyStatus.HandedOut
                                        || mechanicalKeyList[i].Status == KeyStatus.InStock)
                                    {
                                        this.AddEntity(new KeyListItemMechanicalKeyAdapter(mechanicalKeyList[i]));
                                    }
                                }
                                else
                                {
                                    this.AddEntity(new KeyListItemMechanicalKeyAdapter(mechanicalKeyList[i]));
                                }
                            }
                        }
                    }
                }
            }

            // The same Entities collection is returned in every case, so anything bound to it sees
            // the rebuild.
            return Entities;
        }

        /// <summary>
        /// Method to update an entity.
        /// </summary>
        /// <param name="adapter"></param>
        /// <param name="type"></param>
        public void UpdateEntity(KeyListItemAdapter adapter, KeyListItemType type)
        {
            // The first row in Entities with a matching ID and type is replaced by the given
            // adapter, and the node state of the old row is copied onto it, so refreshing a row's
            // data does not expand or collapse it. The same is done for the first match in
            // allKeys, which is skipped while allKeys is null. Example: an Opened row replaced by
            // a new adapter in state None ends up as the new adapter in state Opened.
            for (int i = 0; i < Entities.Count; i++)
            {
                if (Entities[i].ID.ID == adapter.ID.ID)
                {
                    if (Entities[i].ID.ItemType == type)
                    {
                        ListNodeState originalnodeState = Entities[i].NodeState;
                        Entities[i] = adapter;
                        Entities[i].NodeState = originalnodeState;
                        break;
                    }
                }
            }

            if (allKeys != null)
            {
                for (int i = 0; i < allKeys.Count; i++)
                {
                    if (allKeys[i].ID.ID == adapter.ID.ID)
                    {
                        if (allKeys[i].ID.ItemType == type)
                        {
                            ListNodeState originalMasterNodeState = allKeys[i].NodeState;
                            allKeys[i] = adapter;
                            allKeys[i].NodeState = originalMasterNodeState;
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Method to reset a service.
        /// </summary>
        /// <param name="idSystem"></param>
        /// <param name="forceReload"></param>
        public void Reset(int idSystem, bool forceReload)
        {
            // Clearing DataLoaded lets the next LoadAllData call run again. With forceReload the
            // key lines are reloaded at once; otherwise only ClearEntities is called and allKeys
            // keeps its contents until the next load.
            this.DataLoaded = false;

            if (forceReload)
            {
                LoadAllData(idSystem);
            }
            else
            {
                this.ClearEntities();
            }
        }

        /// <summary>
        /// Method to update an element.
        /// </summary>
        /// <param name="element"></param>
        public void UpdateElement(object element)
        {
            // Swaps the adapter of a key that is already in allKeys for a new one built from the
            // given object. Objects of other types, and keys not found in allKeys, are ignored.
            // Only allKeys changes here; Entities is not touched.
            if (element is ElectronicKey)
            {
                ElectronicKey electronicKey = (ElectronicKey)element;

                // Electronic keys are matched on device type as well as on ID and item type.
                if (allKeys == null || allKeys.FirstOrDefault(x => x.ID.ID == electronicKey.ID && x.ID.ItemType == KeyListItemType.ElectronicKey && x.DeviceType == electronicKey.DeviceType) == null)
                {
                    return;
                }

                var prevKeyItem = allKeys.FirstOrDefault(x => x.ID.ID == electronicKey.ID && x.ID.ItemType == KeyListItemType.ElectronicKey && x.DeviceType == electronicKey.DeviceType);
                var newKeyItem = new KeyListItemElectronicKeyAdapter(electronicKey);

                // Example: if the old adapter sits at index 7 under its group, Remove shifts the
                // following rows up by one and inserting at 7 restores the order.
                int prevIndex = allKeys.IndexOf(prevKeyItem);
                var removeResult = allKeys.Remove(prevKeyItem);

                // The replacement is put back at the old position in allKeys.
                allKeys.Insert(prevIndex, newKeyItem);
            }

            // In this branch the new mechanical key adapter is added at the end of allKeys, not at
            // the old key's position.
            if (element is MechanicalKey)
            {
                MechanicalKey key = (MechanicalKey)element;

                if (allKeys == null || allKeys.FirstOrDefault(x => x.ID.ID == key.ID && x.ID.ItemType == KeyListItemType.MechanicalKey) == null)
                {
                    return;
                }

                KeyListItemAdapter itemToRemove = allKeys.First(x => x.ID.ID == key.ID && x.ID.ItemType == KeyListItemType.MechanicalKey);
                KeyListItemAdapter itemToAdd = new KeyListItemMechanicalKeyAdapter(key);

                bool removeResult = allKeys.Remove(itemToRemove);

                allKeys.Add(itemToAdd);
            }
        }

        /// <summary>
        /// Inserting at allKeys.Count appends, so the new key line goes after all existing rows in
        /// allKeys, and it is added to the displayed entities through AddEntity.
        /// </summary>
        public void CreateKeyLine(KeyListItemKeyLineAdapter keyLineAdapter)
        {
            this.AddEntity(keyLineAdapter);
            allKeys.Insert(allKeys.Count, keyLineAdapter);
        }

        public void DeleteKeyLine(KeyListItemKeyLineAdapter keyLineAdapter)
        {
            // If no displayed key line has a matching ID, this new empty adapter is what
            // RemoveEntity receives.
            KeyListItemAdapter entity = new KeyListItemAdapter();

            for (int i = 0; i < Entities.Count; i++)
            {
                if (Entities[i].ID.ID == keyLineAdapter.ID.ID)
                {
                    if (Entities[i].ID.ItemType == KeyListItemType.KeyLine)
                    {
                        entity = Entities[i];
                        break;
                    }
                }
            }

            RemoveEntity(entity);

            // allKeys.Remove looks up the given adapter object itself, not a row with the same ID.
            bool removeResult = allKeys.Remove(keyLineAdapter);
        }

        /// <summary>
        /// allKeys becomes the caller's collection, so later expansions insert into that
        /// collection. Entities is rebuilt from its current items in order; DataLoaded is not
        /// changed.
        /// </summary>
        public void SetItems(ObservableCollection<KeyListItemAdapter> keyListItems)
        {
            allKeys = keyListItems;

            this.ClearEntities();

            foreach (var item in keyListItems)
            {
                this.AddEntity(item);
            }
        }

        /// <summary>
        /// No row is inserted directly: the owning key line is opened, or closed and reopened if it
        /// is already open, so OpenNode reads the line's keys from the service again, including the
        /// new one.
        /// </summary>
        public void CreateMechanicalKey(KeyListItemMechanicalKeyAdapter mechanicalKeyAdapter)
        {
            OpenClose_KeyLineNode(mechanicalKeyAdapter);
        }

        public void DeleteMechanicalKey(KeyListItemMechanicalKeyAdapter mechanicalKeyAdapter)
        {
            // The displayed row with a matching ID and type is removed, or an empty adapter is
            // passed when none matches. The owning key line is then refreshed the same way as on
            // create.
            KeyListItemAdapter entity = new KeyListItemAdapter();

            for (int i = 0; i < Entities.Count; i++)
            {
                if (Entities[i].ID.ID == mechanicalKeyAdapter.ID.ID)
                {
                    if (Entities[i].ID.ItemType == KeyListItemType.MechanicalKey)
                    {
                        entity = Entities[i];
                        break;
                    }
                }
            }

            RemoveEntity(entity);

            OpenClose_KeyLineNode(mechanicalKeyAdapter);
        }

        public void DeleteElectronicKey(KeyListItemElectronicKeyAdapter electronicKeyAdapter)
        {
            // After the matching displayed row is removed, the first allKeys entry with the same
            // ID as an electronic key is removed too; the null-conditional skips this while
            // allKeys is null.
            KeyListItemAdapter entity = new KeyListItemAdapter();

            for (int i = 0; i < Entities.Count; i++)
            {
                if (Entities[i].ID.ID == electronicKeyAdapter.ID.ID)
                {
                    if (Entities[i].ID.ItemType == KeyListItemType.ElectronicKey)
                    {
                        entity = Entities[i];
                        break;
                    }
                }
            }

            RemoveEntity(entity);

            allKeys?.Remove(allKeys.FirstOrDefault(x => x.ID.ID == electronicKeyAdapter.ID.ID && x.ID.ItemType == KeyListItemType.ElectronicKey));
        }

        public void UpdateMechanicalKeyFromKeyLine(int idOldKeyLine, int idNewKeyLine)
        {
            // After a mechanical key moves from one key line to another, both lines are refreshed.
            // A line that is not open is opened, and an open line is closed and reopened, so its
            // children match the service. Each loop stops at the first key line with the given ID.
            for (int i = 0; i < Entities.Count; i++)
            {
                if (Entities[i].ID.ItemType == KeyListItemType.KeyLine)
                {
                    if (Entities[i].ID.ID == idOldKeyLine)
                    {
                        if (Entities[i].NodeState != ListNodeState.Opened)
                        {
                            OpenNode((KeyListItemKeyLineAdapter)Entities[i]);
                            break;
                        }
                        else
                        {
                            CloseNode((KeyListItemKeyLineAdapter)Entities[i]);
                            OpenNode((KeyListItemKeyLineAdapter)Entities[i]);
                            break;
                        }
                    }
                }
            }

            for (int i = 0; i < Entities.Count; i++)
            {
                if (Entities[i].ID.ItemType == KeyListItemType.KeyLine)
                {
                    if (Entities[i].ID.ID == idNewKeyLine)
                    {
                        if (Entities[i].NodeState != ListNodeState.Opened)
                        {
                            OpenNode((KeyListItemKeyLineAdapter)Entities[i]);
                            break;
                        }
                        else
                        {
                            CloseNode((KeyListItemKeyLineAdapter)Entities[i]);
                            OpenNode((KeyListItemKeyLineAdapter)Entities[i]);
                            break;
                        }
                    }
                }
            }
        }

        public void OpenNode(KeyListItemKeyLineAdapter keyLineAdapter)
        {
            // Expands a key line in place: its mechanical keys go directly below it, then its key
            // groups. Normal mode takes the children from the services and records them in allKeys
            // as well as in Entities; Filtered mode copies them from baseList into filteredList.
            // Any exception is logged, reported with an error dialog and followed by ResetList.
            try
            {
                KeyLine keyLine = keyLineAdapter.UnderlyingKeyLine;
                // indexOldMechanicalKeys starts as the line's row and then marks where children
                // go. indexNewMechanicalKeys counts keys that were matched or inserted, with -1
                // meaning none counted yet.
                int indexOldMechanicalKeys = -1;
                int indexNewMechanicalKeys = -1;

                // A line without mechanical keys has its node state set to None; if it has key
                // groups, the group branch below sets it to Opened again.
                if (keyLine.MechanicalKeyQty == 0)
                {
                    if (keyLineAdapter.NodeState != ListNodeState.None)
                    {
                        keyLineAdapter.NodeState = ListNodeState.None;
                    }
                }

                if (keyLine.MechanicalKeyQty > 0)
                {
                    if (dataMode == KeyListDataMode.Normal)
                    {
                        // Runs the mechanical key service's system-wide query first, unless that
                        // service already reports its data as loaded, and then asks for this
                        // line's keys.
                        LoadMechanicalKeysDataFromService(keyLine.IDSystem);

                        ObservableCollection<MechanicalKey> mechanicalKeyList = MechanicalKeysService.GetMechanicalKeysByKeyLine(keyLine);

                        indexOldMechanicalKeys = GetEntityIndex(keyLineAdapter);

                        int max = mechanicalKeyList.Count;

                        for (int i = 0; i < max; i++)
                        {
                            bool found = false;

                            // A key of this line that is already displayed is replaced in place by
                            // a fresh adapter, so reopening an open line does not duplicate rows.
                            for (int j = 0; j < Entities.Count; j++)
                            {
                                if (Entities[j].ID.ItemType == KeyListItemType.MechanicalKey)
                                {
                                    if (((KeyListItemMechanicalKeyAdapter)Entities[j]).UnderlyingMechanicalKey.IDKeyLine == keyLineAdapter.ID.ID)
                                    {
                                        if (mechanicalKeyList[i].ID == Entities[j].ID.ID)
                                        {
                                            found = true;
                                            indexNewMechanicalKeys++;
                                            Entities[j] = new KeyListItemMechanicalKeyAdapter(mechanicalKeyList[i]);
                                            break;
                                        }
                                    }
                                }
                            }

                            if (!found)
                            {
                                bool add = true;
                                int index = -1;

                                // allKeys is scanned for the line's position and for an existing
                                // entry of this key. The key is added only when absent, at line +
                                // 1 + i. Example: with the line at 2, the third key (i = 2) goes
                                // to 5.
                                for (int j = 0; j < allKeys.Count; j++)
                                {
                                    if (allKeys[j].ID.ID == keyLineAdapter.ID.ID)
                                    {
                                        if (allKeys[j].ID.ItemType == KeyListItemType.KeyLine)
                                        {
                                            index = j;
                                        }
                                    }

                                    if (allKeys[j].ID.ID == mechanicalKeyList[i].ID)
                                    {
                                        if (allKeys[j].ID.ItemType == KeyListItemType.MechanicalKey)
                                        {
                                            add = false;
                                            break;
                                        }
                                    }
                                }

                                if (add)
                                {
                                    allKeys.Insert(index + 1 + i, new KeyListItemMechanicalKeyAdapter(mechanicalKeyList[i]));
                                }

                                // With auto expand, the key goes to the line's row + 1 + i in
                                // Entities, so the order follows the service's list. Example: a
                                // line at row 10 puts key i = 1 at row 12.
                                if (autoExpandElements)
                                {
                                    InsertEntity(indexOldMechanicalKeys + 1 + i, new KeyListItemMechanicalKeyAdapter(mechanicalKeyList[i]));
                                }
                                else
                                {
                                    // Without auto expand, only keys that are handed out or in
                                    // stock are inserted, packed one after another. The counter is
                                    // raised from -1 to 0 before first use, so the first key lands
                                    // right below the line. Example: a line at row 10 gives rows
                                    // 11, 12 and so on.
                                    if (mechanicalKeyList[i].Status == KeyStatus.HandedOut ||
                                        mechanicalKeyList[i].Status == KeyStatus.InStock)
                                    {
                                        if (indexNewMechanicalKeys < 0)
                                        {
                                            indexNewMechanicalKeys = 0;
                                        }

                                        InsertEntity(indexOldMechanicalKeys + 1 + indexNewMechanicalKeys, new KeyListItemMechanicalKeyAdapter(mechanicalKeyList[i]));
                                        indexNewMechanicalKeys++;
                                    }
                                }
                            }
                        }

                        // With auto expand, the line is marked Opened whenever it has mechanical
                        // keys. Otherwise it needs a counter above zero. Example: one active key
                        // inserted moves the counter from -1 to 0 and then to 1, so the line
                        // opens.
                        if (autoExpandElements)
                        {
                            if (keyLine.MechanicalKeyQty > 0)
                            {
                                if (keyLineAdapter.NodeState != ListNodeState.Opened)
                                {
                                    keyLineAdapter.NodeState = ListNodeState.Opened;
                                }
                            }
                        }
                        else
                        {
                            if (indexNewMechanicalKeys > 0)
                            {
                                if (keyLineAdapter.NodeState != ListNodeState.Opened)
                                {
                                    keyLineAdapter.NodeState = ListNodeState.Opened;
                                }
                            }
                        }
                    }

                    // Filtered mode: each mechanical key of this line in baseList replaces its
                    // copy in filteredList if one exists, and is otherwise inserted just below the
                    // previous child. The insert point moves down by one per key either way, which
                    // keeps baseList order.
                    if (dataMode == KeyListDataMode.Filtered)
                    {
                        indexOldMechanicalKeys = GetEntityIndex(keyLineAdapter);

                        for (int i = 0; i < baseList.Count; i++)
                        {
                            if (baseList[i].ID.ItemType == KeyListItemType.MechanicalKey)
                            {
                                if (((KeyListItemMechanicalKeyAdapter)baseList[i]).UnderlyingMechanicalKey.IDKeyLine == keyLineAdapter.ID.ID)
                                {
                                    bool found = false;

                                    for (int j = 0; j < filteredList.Count; j++)
                                    {
                                        if (filteredList[j].ID.ItemType == KeyListItemType.MechanicalKey)
                                        {
                                            if (((KeyListItemMechanicalKeyAdapter)filteredList[j]).UnderlyingMechanicalKey.IDKeyLine == keyLineAdapter.ID.ID)
                                            {
                                                if (baseList[i].ID.ID == filteredList[j].ID.ID)
                                                {
                                                    found = true;
                                                    filteredList[j] = baseList[i];
                                                    break;
                                                }
                                            }
                                        }
                                    }

                                    if (!found)
                                    {
                                        filteredList.Insert(indexOldMechanicalKeys + 1, baseList[i]);
                                    }

                                    indexOldMechanicalKeys++;
                                }
                            }
                        }
                    }
                }

                // Key groups follow the line's mechanical keys. A line with groups is marked
                // Opened here even when no mechanical key was shown.
                if (keyLine.KeyGroupQty > 0)
                {
                    if (keyLineAdapter.NodeState != ListNodeState.Opened)
                    {
                        keyLineAdapter.NodeState = ListNodeState.Opened;
                    }

                    if (dataMode == KeyListDataMode.Normal)
                    {
                        // Runs the key group service's system-wide query first, unless that
                        // service already reports its data as loaded.
                        LoadKeyGroupDataFromService(keyLine.IDSystem);

                        ObservableCollection<KeyGroup> keyGroupList = this.KeyGroupsService.GetKeyGroupsByKeyLine(keyLine);

                        // When the mechanical key part did not run, the groups' insert point
                        // starts from the line's own row.
                        if (indexOldMechanicalKeys == -1)
                        {
                            indexOldMechanicalKeys = GetEntityIndex(keyLineAdapter);
                        }

                        if (autoExpandElements)
                        {
                            // With auto expand, the start is moved past MechanicalKeyQty rows,
                            // counting on every mechanical key of the line being displayed below
                            // it. Example: a line at row 4 with 3 mechanical keys puts the first
                            // group at 4 + 3 + 1 = 8.
                            indexOldMechanicalKeys += keyLine.MechanicalKeyQty;
                            int max = keyGroupList.Count;

                            for (int i = 0; i < max; i++)
                            {
                                bool add = true;
                                int index = -1;

                                for (int j = 0; j < allKeys.Count; j++)
                                {
                                    if (allKeys[j].ID.ID == keyLineAdapter.ID.ID)
                                    {
                                        if (allKeys[j].ID.ItemType == KeyListItemType.KeyLine)
                                        {
                                            index = j;
                                        }
                                    }

                                    if (allKeys[j].ID.ID == keyGroupList[i].ID)
                                    {
                                        if (allKeys[j].ID.ItemType == KeyListItemType.KeyGroup)
                                        {
                                            add = false;
                                            break;
                                        }
                                    }
                                }

                                // A group is added to allKeys at line + 1 + i only when the scan
                                // found no entry for it.
                                if (add)
                                {
                                    allKeys.Insert(index + 1 + i, new KeyListItemKeyGroupAdapter(keyGroupList[i]));
                                }

                                // The group row is inserted into Entities whether or not it was
                                // already in allKeys, and its allKeys entry is marked Opened.
                                // Single throws unless exactly one entry matches, and the empty
                                // catch ignores that.
                                this.InsertEntity(indexOldMechanicalKeys + 1 + i, new KeyListItemKeyGroupAdapter(keyGroupList[i]));
                                try
                                {
                                    (allKeys.Single(x => x.ID.ID == keyGroupList[i].ID && x.ID.ItemType == KeyListItemType.KeyGroup) as KeyListItemKeyGroupAdapter).NodeState = ListNodeState.Opened;
                                }
                                catch { }
                            }
                        }
                        else
                        {
                            // Without auto expand, the start moves past the active keys counted
                            // above, with -1 treated as 0. Example: a line at row 4 with 2 active
                            // keys inserted puts the first group at 4 + 2 + 1 = 7.
                            if (indexNewMechanicalKeys == -1)
                                indexNewMechanicalKeys++;

                            indexOldMechanicalKeys += indexNewMechanicalKeys;
                            int max = keyGroupList.Count;

                            for (int i = 0; i < max; i++)
                            {
                                KeyListItemKeyGroupAdapter keyGroupAdapter = new KeyListItemKeyGroupAdapter(keyGroupList[i]);

                                // A group whose electronic keys are all broken, lost or planned
                                // gets node state None. This includes a group with no keys, since
                                // a count of 0 equals a list size of 0.
                                int expirationNullCounter = 0;
                                ObservableCollection<ElectronicKey> electronicKeyList = this.ElectronicKeysService.GetElectronicKeysByKeyGroup(keyGroupList[i]);

                                foreach (ElectronicKey electronicKey in electronicKeyList)
                                {
                                    if (electronicKey.Status == KeyStatus.Broken ||
                                        electronicKey.Status == KeyStatus.Lost ||
                                        electronicKey.Status == KeyStatus.Planned)
                                    {
                                        expirationNullCounter++;
                                    }
                                }

                                if (expirationNullCounter == electronicKeyList.Count)
                                {
                                    keyGroupAdapter.NodeState = ListNodeState.None;
                                }

                                bool add = true;
                                int index = -1;

                                for (int j = 0; j < allKeys.Count; j++)
                                {
                                    if (allKeys[j].ID.ID == keyLineAdapter.ID.ID)
                                    {
                                        if (allKeys[j].ID.ItemType == KeyListItemType.KeyLine)
                                        {
                                            index = j;
                                        }
                                    }

                                    if (allKeys[j].ID.ID == keyGroupAdapter.ID.ID)
                                    {
                                        if (allKeys[j].ID.ItemType == KeyListItemType.KeyGroup)
                                        {
                                            add = false;
                                            break;
                                        }
                                    }
                                }

                                if (add)
                                {
                                    // A new group entry goes into allKeys at line + 1 + i only
                                    // when none exists; the adapter inserted into Entities below
                                    // is the same object.
                                    allKeys.Insert(index + 1 + i, keyGroupAdapter);
                                }

                                this.InsertEntity(indexOldMechanicalKeys + 1 + i, keyGroupAdapter);

                                // The key line is marked Opened at the first group. The following
                                // Single looks in allKeys for a key group entry carrying the
                                // line's ID, and the empty catch ignores the exception thrown when
                                // there is not exactly one.
                                if (keyLineAdapter.NodeState != ListNodeState.Opened)
                                {
                                    keyLineAdapter.NodeState = ListNodeState.Opened;
                                    try
                                    {
                                        (allKeys.Single(x => x.ID.ID == keyLineAdapter.ID.ID && x.ID.ItemType == KeyListItemType.KeyGroup) as KeyListItemKeyGroupAdapter).NodeState = ListNodeState.Opened;
                                    }
                                    catch { }
                                }
                            }
                        }
                    }

                    // Filtered mode: every key group of this line in baseList is inserted into
                    // filteredList just below the previous child. An open state is reset to Closed
                    // so the group starts collapsed; groups in state None keep it.
                    if (dataMode == KeyListDataMode.Filtered)
                    {
                        if (indexOldMechanicalKeys == -1)
                        {
                            indexOldMechanicalKeys = GetEntityIndex(keyLineAdapter);
                        }

                        for (int i = 0; i < baseList.Count; i++)
                        {
                            if (baseList[i].ID.ItemType == KeyListItemType.KeyGroup)
                            {
                                if (((KeyListItemKeyGroupAdapter)baseList[i]).UnderlyingKeyGroup.IDKeyLine == keyLineAdapter.ID.ID)
                                {
                                    if (baseList[i].NodeState != ListNodeState.None)
                                    {
                                        baseList[i].NodeState = ListNodeState.Closed;
                                    }

                                    filteredList.Insert(indexOldMechanicalKeys + 1, baseList[i]);
                                    indexOldMechanicalKeys++;
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // After any failure while expanding, the error is logged, the localized load error
                // is shown, and ResetList rebuilds the displayed rows from key lines only.
                LogManager.LogException(ex);
                MessageDialogManager.ShowError(LanguageManager[I.KEY_LIST_SERVICE_LOAD_KEY_LIST_ERROR_MESS]);
                ResetList();
            }
        }

        public void OpenNode(KeyListItemKeyGroupAdapter keyGroupAdapter)
        {
            // Expands a key group by inserting its electronic keys directly below it. Normal mode
            // fetches them from the electronic key service and records them in allKeys below the
            // group; Filtered mode copies the group's keys from baseList into filteredList. Errors
            // are handled as in the key line version.
            try
            {
                KeyGroup keyGroup = keyGroupAdapter.UnderlyingKeyGroup;
                int index = -1;

                if (keyGroup.ElectronicKeyQty > 0)
                {
                    if (dataMode == KeyListDataMode.Normal)
                    {
                        LoadElectronicKeysDataFromService(keyGroup.IDSystem);

                        ObservableCollection<ElectronicKey> electronicKeyList = this.ElectronicKeysService.GetElectronicKeysByKeyGroup(keyGroup);

                        // index is the group's row. With auto expand, key i goes to index + 1 + i;
                        // otherwise active keys are packed from index + 1. Example: a group at row
                        // 6 with keys Lost, InStock, HandedOut and auto expand off puts the two
                        // active keys at rows 7 and 8.
                        index = GetEntityIndex(keyGroupAdapter);
                        int max = electronicKeyList.Count;
                        int indexNewElectronicKeys = 0;
                        for (int i = 0; i < max; i++)
                        {
                            bool add = true;
                            int indexGroup = -1;

                            // The scan finds the group's position in allKeys and any existing
                            // entry for this key; the key is added at group + 1 + i only when
                            // missing.
                            for (int f = 0; f < allKeys.Count; f++)
                            {
                                if (allKeys[f].ID.ID == keyGroupAdapter.ID.ID)
                                {
                                    if (allKeys[f].ID.ItemType == KeyListItemType.KeyGroup)
                                    {
                                        indexGroup = f;
                                    }
                                }

                                if (allKeys[f].ID.ID == electronicKeyList[i].ID)
                                {
                                    if (allKeys[f].ID.ItemType == KeyListItemType.ElectronicKey)
                                    {
                                        add = false;
                                        break;
                                    }
                                }
                            }

                            if (add)
                            {
                                allKeys.Insert(indexGroup + 1 + i, new KeyListItemElectronicKeyAdapter(electronicKeyList[i]));
                            }

                            if (autoExpandElements)
                            {
                                InsertEntity(index + 1 + i, new KeyListItemElectronicKeyAdapter(electronicKeyList[i]));
                            }
                            else
                            {
                                if (electronicKeyList[i].Status == KeyStatus.InStock || electronicKeyList[i].Status == KeyStatus.HandedOut)
                                {
                                    this.InsertEntity(index + 1 + indexNewElectronicKeys, new KeyListItemElectronicKeyAdapter(electronicKeyList[i]));
                                    indexNewElectronicKeys++;
                                }
                            }
                        }

                        // With auto expand, the group is marked Opened whenever it has electronic
                        // keys; otherwise at least one active key must have been inserted.
                        if (autoExpandElements)
                        {
                            if (keyGroup.ElectronicKeyQty > 0)
                            {
                                if (keyGroupAdapter.NodeState != ListNodeState.Opened)
                                {
                                    keyGroupAdapter.NodeState = ListNodeState.Opened;
                                }
                            }
                        }
                        else
                        {
                            if (indexNewElectronicKeys > 0)
                            {
                                if (keyGroupAdapter.NodeState != ListNodeState.Opened)
                                {
                                    keyGroupAdapter.NodeState = ListNodeState.Opened;
                                }
                            }
                        }
                    }

                    if (dataMode == KeyListDataMode.Filtered)
                    {
                        // Filtered mode: each electronic key in baseList whose group ID matches is
                        // inserted after the previous one, keeping baseList order.
                        index = GetEntityIndex(keyGroupAdapter);

                        for (int i = 0; i < baseList.Count; i++)
                        {
                            if (baseList[i].ID.ItemType == KeyListItemType.ElectronicKey)
                            {
                                if (((KeyListItemElectronicKeyAdapter)baseList[i]).UnderlyingElectronicKey.IDKeyGroup == keyGroupAdapter.ID.ID)
                                {
                                    filteredList.Insert(index + 1, baseList[i]);
                                    index++;
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                LogManager.LogException(ex);
                MessageDialogManager.ShowError(LanguageManager[I.KEY_LIST_SERVICE_LOAD_KEY_LIST_ERROR_MESS]);
                ResetList();
            }
        }

        public void CloseNode(KeyListItemKeyLineAdapter keyLineAdapter)
        {
            // Collapses a key line by removing the rows between it and the next key line. The
            // count is measured in filteredList from the line's index as given by GetEntityIndex.
            // Example: filteredList L1, M1, M2, G1, L2 with L1 at 0 stops at L2 with count 3.
            try
            {
                KeyLine keyLine = keyLineAdapter.UnderlyingKeyLine;
                int index = GetEntityIndex(keyLineAdapter);
                int final = index + 1;
                int count = 0;
                int max = filteredList.Count;
                while (final < max)
                {
                    if (filteredList[final].ID.ItemType == KeyListItemType.KeyLine)
                    {
                        break;
                    }
                    count++;
                    final++;
                }

                if (dataMode == KeyListDataMode.Normal)
                {
                    // In allKeys the line stays but is marked Closed, and every entry after it up
                    // to the next key line is removed, including key groups and their electronic
                    // keys, so a later expansion fetches them from the services again.
                    for (int i = 0; i < allKeys.Count; i++)
                    {
                        var found = false;

                        if (allKeys[i].ID.ID == keyLineAdapter.ID.ID)
                        {
                            if (allKeys[i].ID.ItemType == KeyListItemType.KeyLine)
                            {
                                allKeys[i].NodeState = ListNodeState.Closed;
                                found = true;
                            }
                        }

                        if (found)
                        {
                            while (i + 1 < allKeys.Count)
                            {
                                if (allKeys[i + 1].ID.ItemType == KeyListItemType.KeyLine)
                                {
                                    break;
                                }

                                allKeys.RemoveAt(i + 1);
                            }

                            break;
                        }
                    }

                    // Removes count rows from the displayed list, starting just below the line.
                    RemoveEntitiesAt(index + 1, count);
                }

                if (dataMode == KeyListDataMode.Filtered)
                {
                    // Removing at the same index count times works because each removal shifts the
                    // next row up.
                    for (int i = 0; i < count; i++)
                    {
                        filteredList.RemoveAt(index + 1);
                    }
                }
            }
            catch (Exception ex)
            {
                LogManager.LogException(ex);
                MessageDialogManager.ShowError(LanguageManager[I.KEY_LIST_SERVICE_LOAD_KEY_LIST_ERROR_MESS]);
                ResetList();
            }
        }

        public void CloseNode(KeyListItemKeyGroupAdapter keyGroupAdapter)
        {
            // Collapses a key group: only the electronic key rows directly below it are removed,
            // stopping at the first row of any other type. Example: G1, E1, E2, G2 gives count 2.
            // In Normal mode the allKeys entry is marked Closed and its following electronic key
            // entries are dropped too.
            try
            {
                KeyGroup keyGroup = keyGroupAdapter.UnderlyingKeyGroup;

                int index = GetEntityIndex(keyGroupAdapter);
                int final = index + 1;
                int count = 0;

                int max = filteredList.Count;

                while (final < max)
                {
                    if (filteredList[final].ID.ItemType != KeyListItemType.ElectronicKey)
                    {
                        break;
                    }

                    count++;
                    final++;
                }

                if (dataMode == KeyListDataMode.Normal)
                {
                    for (int i = 0; i < allKeys.Count; i++)
                    {
                        bool found = false;
                        if (allKeys[i].ID.ID == keyGroupAdapter.ID.ID)
                        {
                            if (allKeys[i].ID.ItemType == KeyListItemType.KeyGroup)
                            {
                                allKeys[i].NodeState = ListNodeState.Closed;
                                found = true;
                            }
                        }

                        if (found)
                        {
                            while (i + 1 < allKeys.Count)
                            {
                                if (allKeys[i + 1].ID.ItemType != KeyListItemType.ElectronicKey)
                                {
                                    break;
                                }

                                allKeys.RemoveAt(i + 1);
                            }

                            break;
                        }
                    }

                    RemoveEntitiesAt(index + 1, count);
                }

                if (dataMode == KeyListDataMode.Filtered)
                {
                    // Each removal at index + 1 shifts the next electronic key up into that slot.
                    for (int i = 0; i < count; i++)
                    {
                        filteredList.RemoveAt(index + 1);
                    }
                }
            }
            catch (Exception ex)
            {
                // After any failure while collapsing, the error is logged, the localized load
                // error is shown, and ResetList rebuilds the displayed rows from key lines only.
                LogManager.LogException(ex);
                MessageDialogManager.ShowError(LanguageManager[I.KEY_LIST_SERVICE_LOAD_KEY_LIST_ERROR_MESS]);
                ResetList();
            }
        }

        #endregion

        #region private methods

        /// <summary>
        /// Method to load all data.
        /// </summary>
        /// <param name="idSystem"></param>
        /// <exception cref="CLIQDatabaseException"></exception>
        private void LoadAllData(int idSystem)
        {
            // Runs only while DataLoaded is false. It fetches the system's key lines, clears
            // Entities and replaces allKeys with a new collection holding only those key line
            // rows, in service order. If the fetch throws, DataLoaded stays false so the next call
            // tries again, and the finally block still clears LoadingData.
            if (DataLoaded)
            {
                return;
            }

            try
            {
                LoadingData = true;

                var keyLines = this.KeyLinesService.GetKeyLinesBySystem(idSystem);
                int max = keyLines.Count;

                this.ClearEntities();
                // A new collection replaces allKeys, so a collection given earlier through
                // SetItems is no longer changed by this service.
                allKeys = new ObservableCollection<KeyListItemAdapter>();

                for (int i = 0; i < max; i++)
                {
                    KeyListItemKeyLineAdapter item = new KeyListItemKeyLineAdapter(keyLines[i]);
                    this.AddEntity(item);
                    allKeys.Add(item);
                }

                DataLoaded = true;
            }
            finally
            {
                LoadingData = false;
            }
        }

        /// <summary>
        /// Method to load mechanical keys data from a service.
        /// </summary>
        /// <param name="idSystem"></param>
        /// <exception cref="CLIQDatabaseException"></exception>
        private void LoadMechanicalKeysDataFromService(int idSystem)
        {
            // The returned collection is not used; only the system-wide call on the mechanical key
            // service matters, and it is skipped once that service reports its data as loaded.
            // LoadingData is set around the call.
            if (this.MechanicalKeysService.DataLoaded) return;

            try
            {
                LoadingData = true;

                var keys = this.MechanicalKeysService.GetMechanicalKeysBySystem(idSystem);
            }
            finally
            {
                LoadingData = false;
            }
        }

        /// <summary>
        /// Method to load key groups data from a service.
        /// </summary>
        /// <param name="idSystem"></param>
        /// <exception cref="CLIQDatabaseException"></exception>
        private void LoadKeyGroupDataFromService(int idSystem)
        {
            // Same pattern for the key group service: the result is discarded and the call is
            // skipped once that service reports its data as loaded.
            if (this.KeyGroupsService.DataLoaded) return;

            try
            {
                LoadingData = true;

                var groups = this.KeyGroupsService.GetKeyGroupsBySystem(idSystem);
            }
            finally
            {
                LoadingData = false;
            }
        }

        /// <summary>
        /// Method to load electronic keys data from a service.
        /// </summary>
        /// <param name="idSystem"></param>
        /// <exception cref="CLIQDatabaseException"></exception>
        private void LoadElectronicKeysDataFromService(int idSystem)
        {
            // Same pattern for the electronic key service, which OpenNode and GetKeyListBySystem
            // run before asking for a group's keys.
            if (this.ElectronicKeysService.DataLoaded) return;

            try
            {
                LoadingData = true;

                var keys = this.ElectronicKeysService.GetElectronicKeysBySystem(idSystem);
            }
            finally
            {
                LoadingData = false;
            }
        }

        /// <summary>
        /// Method to get an index from a service through an adapter.
        /// </summary>
        /// <param name="keyLineAdapter"></param>
        /// <returns>int</returns>
        private int GetEntityIndex(KeyListItemKeyLineAdapter keyLineAdapter)
        {
            // Normal mode searches Entities and Filtered mode searches filteredList. The result is
            // -1 when the adapter is absent, so children inserted at index + 1 would start from
            // row 0.
            if (dataMode == KeyListDataMode.Normal)
            {
                return Entities.IndexOf(keyLineAdapter);
            }

            return filteredList.IndexOf(keyLineAdapter);
        }

        /// <summary>
        /// Method to get an index from a service through an adapter.
        /// </summary>
        /// <param name="keyGroupAdapter"></param>
        /// <returns>int</returns>
        private int GetEntityIndex(KeyListItemKeyGroupAdapter keyGroupAdapter)
        {
            // Same lookup for key groups; the returned row is the base from which OpenNode and
            // CloseNode count child positions.
            if (dataMode == KeyListDataMode.Normal)
            {
                return Entities.IndexOf(keyGroupAdapter);
            }

            return filteredList.IndexOf(keyGroupAdapter);
        }

        /// <summary>
        /// Method to reset a list.
        /// </summary>
        public void ResetList()
        {
            // Collapses everything back to key lines. Normal mode takes the system ID from the
            // first displayed row, refetches the key lines and rebuilds Entities, leaving allKeys
            // unchanged. Filtered mode keeps only baseList's key lines in filteredList. An empty
            // list returns early, and the finally block clears LoadingData on those returns too.
            try
            {
                LoadingData = true;

                if (dataMode == KeyListDataMode.Normal)
                {
                    if (Entities.Count == 0)
                    {
                        return;
                    }

                    // The cast requires row 0 to be a key line adapter; the system ID of that line
                    // is used for the refetch.
                    int idSystem = ((KeyListItemKeyLineAdapter)Entities[0]).UnderlyingKeyLine.IDSystem;

                    var keyLines = this.KeyLinesService.GetKeyLinesBySystem(idSystem);
                    int max = keyLines.Count;

                    this.ClearEntities();

                    for (int i = 0; i < max; i++)
                    {
                        KeyListItemKeyLineAdapter adapter = new KeyListItemKeyLineAdapter(keyLines[i]);
                        this.AddEntity(adapter);
                    }
                }

                if (dataMode == KeyListDataMode.Filtered)
                {
                    if (filteredList.Count == 0)
                    {
                        return;
                    }

                    filteredList.Clear();

                    for (int i = 0; i < baseList.Count; i++)
                    {
                        if (baseList[i].ID.ItemType == KeyListItemType.KeyLine)
                        {
                            filteredList.Add(baseList[i]);
                        }
                    }
                }
            }
            finally
            {
                LoadingData = false;
            }
        }

        /// <summary>
        /// Method to open a key line node.
        /// </summary>
        /// <param name="mechanicalKeyAdapter"></param>
        private void OpenClose_KeyLineNode(KeyListItemMechanicalKeyAdapter mechanicalKeyAdapter)
        {
            // Refreshes the key line that owns the given mechanical key: it is opened if it is not
            // open, otherwise closed and reopened so OpenNode reads its keys again. Only the first
            // matching displayed key line is used, and nothing happens if none is displayed.
            for (int i = 0; i < Entities.Count; i++)
            {
                if (Entities[i].ID.ItemType == KeyListItemType.KeyLine)
                {
                    if (Entities[i].ID.ID == mechanicalKeyAdapter.UnderlyingMechanicalKey.IDKeyLine)
                    {
                        if (Entities[i].NodeState != ListNodeState.Opened)
                        {
                            OpenNode((KeyListItemKeyLineAdapter)Entities[i]);
                            break;
                        }
                        else
                        {
                            CloseNode((KeyListItemKeyLineAdapter)Entities[i]);
                            OpenNode((KeyListItemKeyLineAdapter)Entities[i]);
                            break;
                        }
                    }
                }
            }
        }

        #endregion private methods
    }
}
