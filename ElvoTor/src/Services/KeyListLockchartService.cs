/*
 * Maintains the rows of the lockchart key list: a tree of key lines whose children are mechanical
 * keys and key groups, with electronic keys under key groups, flattened so that each child row
 * follows its parent. In Normal mode the shown rows are the base Entities collection.
 * _masterKeyList mirrors them and also keeps every row expanded so far, and it is replayed to
 * rebuild Entities in the CLIQ structure. In Filtered mode the shown rows are a caller-supplied
 * collection that is expanded from a snapshot of the filtered list. OpenNode and CloseNode insert
 * and remove child rows and keep the master list in step, and the create, update, delete and
 * scanned-key methods work by closing and reopening the affected node. LoadKeyLine must run before
 * the methods that dereference _masterKeyList, since that list is null until then.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using ElvoTor.Context;
using ElvoTor.DataModel;
using ElvoTor.DataModel.Lists.KeyList;
using ElvoTor.Managers.Parameters.Interfaces;
using ElvoTor.Messages;
using ElvoTor.Messages.List;
using ElvoTor.Messages.Lockchart;
using ElvoTor.Parameters.Lockchart;
using ElvoTor.Services.Base;
using ElvoTor.Services.Interfaces;
using ElvoTor.Types.Keys;
using ElvoTor.Types.Lists;
using ElvoTor.Types.Lockchart;
using ElvoTor.Types.UI;
using ElvoTor.Utils.DependencyInjection;

namespace ElvoTor.Services
{
    /// <summary>
    /// Every tree operation branches on _dataMode. Normal mode edits Entities and _masterKeyList,
    /// while Filtered mode edits _keyList using rows taken from _keyListFiltered. Rows are matched
    /// on ID.ID together with ID.ItemType, or with the adapter class, so equal numeric IDs of
    /// different item kinds are kept apart.
    /// </summary>
    public class KeyListLockchartService : DataServiceBase <KeyListItemAdapter, KeyListItemID>, IKeyListLockchartService
    {
        #region Private Fields

        private IKeyLinesService _keylineService;
        private IMechanicalKeysService _mechanicalKeyService;
        private IKeyGroupsService _keyGroupService;
        private IElectronicKeysService _electronicKeyService;
        /// <summary>
        /// In Filtered mode this holds the shown rows. SetDataMode stores the caller's collection
        /// itself, so the inserts and removals made by OpenNode, CloseNode and Reset change that
        /// caller's collection.
        /// </summary>
        private ObservableCollection <KeyListItemAdapter> _keyList;
        /// <summary>
        /// Selects which collections every public method reads and edits. It starts as Normal, is
        /// set by SetDataMode and is put back to Normal by Reset(int, bool).
        /// </summary>
        private KeyListDataMode _dataMode;
        /// <summary>
        /// Separate collection holding the same row objects as the list passed to SetDataMode,
        /// taken before any expansion. Filtered-mode OpenNode takes child rows from it, the private
        /// Reset rebuilds _keyList from its key-line rows, and GetKeyListForReport returns it
        /// whole.
        /// </summary>
        private ObservableCollection <KeyListItemAdapter> _keyListFiltered;
        /// <summary>
        /// Filter and structure last applied by GetKeyListBySystem; the next call's arguments are
        /// compared with them to decide whether Entities is rebuilt. OpenNode also overwrites
        /// _previousFilter from the user configuration, so a later call with a different filter
        /// triggers a rebuild.
        /// </summary>
        private SelectionKeyCylinderStates _previousFilter;
        private SelectionStructure _previousStructure;
        /// <summary>
        /// Normal-mode list of all rows expanded so far, in tree order with each child after its
        /// parent, including rows the current filter hides. It is null until LoadKeyLine runs and
        /// again after Reset(id, false). CreateKeyLine, DeleteKeyLine, OpenNode and CloseNode
        /// dereference it without a null check, while UpdateEntity returns early on null.
        /// </summary>
        private ObservableCollection <KeyListItemAdapter> _masterKeyList;

        #endregion Private Fields

        #region Public Constructors

        /// <summary>
        /// Both row collections start empty so SetDataMode and the Filtered-mode methods can use
        /// them before any load; _masterKeyList stays null and the mode starts as Normal.
        /// </summary>
        public KeyListLockchartService() : base(ListEntityType.KeyList)
        {
            this._keyList = new ObservableCollection <KeyListItemAdapter>();
            this._keyListFiltered = new ObservableCollection <KeyListItemAdapter>();
            this._dataMode = KeyListDataMode.Normal;
        }

        #endregion Public Constructors

        #region Private Properties

        /// <summary>
        /// Each of the four service properties resolves its service through ServiceLocator on first
        /// use and keeps it in the field, so the lookup is repeated only while the stored value is
        /// still null.
        /// </summary>
        private IKeyLinesService KeyLinesService
        {
            get
            {
                if (this._keylineService == null)
                {
                    this._keylineService = ServiceLocator.Current.GetService <IKeyLinesService>();
                }

                return this._keylineService;
            }
        }

        private IMechanicalKeysService MechanicalKeysService
        {
            get
            {
                if (this._mechanicalKeyService == null)
                {
                    this._mechanicalKeyService = ServiceLocator.Current.GetService <IMechanicalKeysService>();
                }

                return this._mechanicalKeyService;
            }
        }

        private IKeyGroupsService KeyGroupsService
        {
            get
            {
                if (this._keyGroupService == null)
                {
                    this._keyGroupService = ServiceLocator.Current.GetService <IKeyGroupsService>();
                }

                return this._keyGroupService;
            }
        }

        private IElectronicKeysService ElectronicKeysService
        {
            get
            {
                if (this._electronicKeyService == null)
                {
                    this._electronicKeyService = ServiceLocator.Current.GetService <IElectronicKeysService>();
                }

                return this._electronicKeyService;
            }
        }

        #endregion Private Properties

        #region Public Properties

        /// <summary>
        /// Read-only view of the mode, which changes only through SetDataMode and Reset(int, bool).
        /// </summary>
        public KeyListDataMode KeyListDataMode => this._dataMode;

        #endregion Public Properties

        #region Public Methods
        
        /// <summary>
        /// The caller's collection becomes _keyList by reference, while _keyListFiltered is cleared
        /// and refilled with the same row objects, so later expansion of _keyList leaves the
        /// snapshot unchanged. Entities and _masterKeyList are left as they are; passing Normal
        /// mode here does not reload them.
        /// </summary>
        public void SetDataMode(ObservableCollection<KeyListItemAdapter> baseList, KeyListDataMode dataMode)
        {
            this._keyList = baseList;
            this._keyListFiltered.Clear();
            for (int i = 0; i < baseList.Count; i++)
            {
                this._keyListFiltered.Add(baseList[i]);
            }

            this._dataMode = dataMode;
        }
        
        /// <summary>
        /// Filtered mode returns the full snapshot, including rows under collapsed nodes, rather
        /// than the shown _keyList; Normal mode returns Entities.
        /// </summary>
        public ObservableCollection <KeyListItemAdapter> GetKeyListForReport()
        {
            if (this._dataMode == KeyListDataMode.Filtered)
            {
                return this._keyListFiltered;
            }
            else
            {
                return this.Entities;
            }
        }

        /// <summary>
        /// Builds the Normal-mode rows for a system. LoadKeyLine returns at once while DataLoaded
        /// is set, so key lines are read from the service only on the first call or after Reset.
        /// Entities is rebuilt only when the filter or structure differs from the one last applied
        /// or when reset is true; otherwise the current rows come back untouched. In Filtered mode
        /// nothing is loaded and _keyList is returned.
        /// </summary>
        public ObservableCollection <KeyListItemAdapter> GetKeyListBySystem(int idSystem, SelectionKeyCylinderStates filterState, 
                                                                            bool reset, SelectionStructure filterStructure)
        {
            if (this._dataMode == KeyListDataMode.Normal)
            {
                this.LoadKeyLine(idSystem);
                bool bChangeSelection = false;

                // Each differing argument is stored before the rebuild, because the structure
                // branches below read the new values from the fields, not from the parameters.
                if (this._previousFilter != filterState)
                {
                    bChangeSelection       = true;
                    this._previousFilter   = filterState;
                }

                if (this._previousStructure != filterStructure)
                {
                    bChangeSelection           = true;
                    this._previousStructure    = filterStructure;
                }

                // reset forces a rebuild even when both arguments are unchanged; Reset(int, bool)
                // relies on this.
                if (!bChangeSelection && reset)
                {
                    bChangeSelection = true;
                }

                if (bChangeSelection)
                {
                    // The CLIQ structure replays _masterKeyList in order, so every node expanded
                    // earlier keeps its children. The master list can grow during this loop,
                    // because opened key groups insert their electronic keys after themselves
                    // further down; Count is read again on each pass, so those inserted rows are
                    // reached and added later in the same loop.
                    if (this._previousStructure == SelectionStructure.CLIQStructure)
                    {
                        this.ClearEntities();

                        for (int i = 0; i < this._masterKeyList.Count; i++)
                        {
                            bool addRow = true;

                            // A row already in Entities with the same ID and type is replaced in
                            // place instead of getting a second copy.
                            for (var j = 0; j < this.Entities.Count; j++)
                            {
                                if (this.Entities[j].ID.ID == this._masterKeyList[i].ID.ID)
                                {
                                    if (this.Entities[j].ID.ItemType == this._masterKeyList[i].ID.ItemType)
                                    {
                                        addRow                  = false;
                                        this.Entities[j]        = this._masterKeyList[i];
                                        break;
                                    }
                                }
                            }

                            // ActiveElements drops keys whose status is Broken, Lost or Planned,
                            // and key groups that have no electronic key in stock or handed out.
                            // The dropped rows stay in _masterKeyList, so switching back to
                            // AllElements shows them again.
                            if (this._previousFilter == SelectionKeyCylinderStates.ActiveElements)
                            {
                                if (this._masterKeyList[i].ID.ItemType == KeyListItemType.ElectronicKey ||
                                    this._masterKeyList[i].ID.ItemType == KeyListItemType.MechanicalKey)
                                {
                                    if (this._masterKeyList[i].Status == KeyStatus.Broken ||
                                        this._masterKeyList[i].Status == KeyStatus.Lost ||
                                        this._masterKeyList[i].Status == KeyStatus.Planned)
                                    {
                                        addRow = false;
                                    }
                                }
                                if (this._masterKeyList[i].ID.ItemType == KeyListItemType.KeyGroup)
                                {
                                    var kg = ((KeyListItemKeyGroupAdapter)this._masterKeyList[i]).UnderlyingKeyGroup;
                                    List<ElectronicKey> lEks = this.ElectronicKeysService.GetElectronicKeysByKeyGroup(kg).ToList().FindAll(x => x.Status == KeyStatus.InStock || x.Status == KeyStatus.HandedOut);

                                    if (lEks.Count == 0)
                                    {
                                        addRow = false;
                                    }
                                }
                            }

                            if (addRow)
                            {
                                // With Entities emptied by ClearEntities, it holds at most one row
                                // per earlier master row here, so Insert at i only runs when Count
                                // equals i and then appends, the same as AddEntity.
                                if (this.Entities.Count >= i)
                                {
                                    this.Entities.Insert(i, this._masterKeyList[i]);
                                }
                                else
                                {
                                    this.AddEntity(this._masterKeyList[i]);
                                }
                            }

                            var element = this._masterKeyList[i];

                            // Under AllElements, a key group whose NodeState is None becomes
                            // Closed when it owns electronic keys, so it can be expanded; groups
                            // already Opened or Closed keep their state. Example: a group with
                            // NodeState None and ElectronicKeyQty 3 becomes Closed.
                            if (this._previousFilter == SelectionKeyCylinderStates.AllElements)
                            {
                                if (element.ID.ItemType == KeyListItemType.KeyGroup)
                                {
                                    if (element.NodeState == ListNodeState.None)
                                    {
                                        if (((KeyListItemKeyGroupAdapter)element).UnderlyingKeyGroup.ElectronicKeyQty > 0)
                                        {
                                            element.NodeState           = ListNodeState.Closed;
                                            this.UpdateEntity(element,  KeyListItemType.KeyGroup);
                                        }
                                    }
                                }
                            }
                            else
                            {
                                // Under the other filter, the group's state follows the first of
                                // its electronic keys that is in stock or handed out: Opened if
                                // that key already has an ElectronicKey row in _masterKeyList,
                                // Closed if not. A group with no such key keeps its current state.
                                if (element.ID.ItemType == KeyListItemType.KeyGroup)
                                {
                                    KeyGroup kg = ((KeyListItemKeyGroupAdapter)element).UnderlyingKeyGroup;
                                    List <ElectronicKey> lEks = this.ElectronicKeysService.GetElectronicKeysByKeyGroup(kg).ToList();

                                    foreach (ElectronicKey eks in lEks)
                                    {
                                        if (eks.IDKeyGroup == element.ID.ID)
                                        {
                                            if (eks.Status == KeyStatus.HandedOut || eks.Status == KeyStatus.InStock)
                                            {
                                                if (this._masterKeyList.FirstOrDefault(x => x.ID.ID == eks.ID &&
                                                                                            x.ID.ItemType == KeyListItemType.ElectronicKey) == null)
                                                {
                                                    element.NodeState   = ListNodeState.Closed;
                                                    break;
                                                }
                                                else
                                                {
                                                    element.NodeState   = ListNodeState.Opened;
                                                    break;
                                                }
                                            }
                                        }
                                    }

                                    // UpdateEntity copies over the NodeState of the row it
                                    // replaces; when that row is this same object, the state just
                                    // set is the one that stays.
                                    this.UpdateEntity(element, KeyListItemType.KeyGroup);
                                }
                            }

                            // For an opened group, its electronic keys are inserted into
                            // _masterKeyList right after it at idxKeyGroup + 1 + j, skipping keys
                            // that already have a row. Example: a group at master index 5 with
                            // keys K0 and K1, neither present, puts K0 at 6 and K1 at 7; the outer
                            // loop then reaches them and applies the filter to them.
                            if (element.ID.ItemType == KeyListItemType.KeyGroup)
                            {
                                if (element.NodeState == ListNodeState.Opened)
                                {
                                    KeyGroup kg     = ((KeyListItemKeyGroupAdapter)element).UnderlyingKeyGroup;
                                    // The electronic key service is asked to load the group's
                                    // system when it reports no data loaded, before the group's
                                    // keys are read.
                                    this.LoadElectronicKey(kg.IDSystem);

                                    var lEK         = this.ElectronicKeysService.GetElectronicKeysByKeyGroup(kg);
                                    int idxKeyGroup = -1;

                                    for (int j = 0, iLen = lEK.Count; j < iLen; j++)
                                    {
                                        bool addKeyRow = true;

                                        for (var k = 0; k < this._masterKeyList.Count; k++)
                                        {
                                            if (this._masterKeyList[k].ID.ID == element.ID.ID)
                                            {
                                                if (this._masterKeyList[k].ID.ItemType == KeyListItemType.KeyGroup)
                                                {
                                                    idxKeyGroup = k;
                                                }
                                            }
                                            
                                            if (this._masterKeyList[k].ID.ID == lEK[j].ID)
                                            {
                                                if (this._masterKeyList[k].ID.ItemType == KeyListItemType.ElectronicKey)
                                                {
                                                    addKeyRow = false;
                                                    break;
                                                }
                                            }
                                        }

                                        if (addKeyRow)
                                        {
                                            this._masterKeyList.Insert((idxKeyGroup + 1 + j),
                                                                       new KeyListItemElectronicKeyAdapter(lEK[j]));
                                        }
                                    }
                                }
                            }
                        }
                    }

                    // The Electronic and Physical structures list keys flat, with no key lines or
                    // groups, and take the system from ProgramContext rather than from idSystem.
                    // Any other non-CLIQ structure value leaves Entities empty after the clear.
                    if (this._previousStructure != SelectionStructure.CLIQStructure)
                    {
                        this.ClearEntities();

                        if (this._previousStructure == SelectionStructure.ElectronicElements)
                        {
                            var electronicKeyList = this.ElectronicKeysService.GetElectronicKeysBySystem(ProgramContext.Current.System.CurrentSystem.ID);

                            for (int i = 0; i < electronicKeyList.Count; i++)
                            {
                                if (this._previousFilter == SelectionKeyCylinderStates.ActiveElements)
                                {
                                    if (electronicKeyList[i].Status == KeyStatus.HandedOut || electronicKeyList[i].Status == KeyStatus.InStock)
                                    {
                                        this.AddEntity(new KeyListItemElectronicKeyAdapter(electronicKeyList[i]));
                                    }
                                }
                                else
                                {
                                    this.AddEntity(new KeyListItemElectronicKeyAdapter(electronicKeyList[i]));
                                }
                            }
                        }

                        // PhysicalElements lists electronic keys first and then mechanical keys;
                        // under ActiveElements each list is reduced to keys that are in stock or
                        // handed out.
                        if (this._previousStructure == SelectionStructure.PhysicalElements)
                        {
                            var electronicKeyList = this.ElectronicKeysService.GetElectronicKeysBySystem(ProgramContext.Current.System.CurrentSystem.ID);

                            for (int i = 0; i < electronicKeyList.Count; i++)
                            {
                                if (this._previousFilter == SelectionKeyCylinderStates.ActiveElements)
                                {
                                    if (electronicKeyList[i].Status == KeyStatus.HandedOut || electronicKeyList[i].Status == KeyStatus.InStock)
                                    {
                                        this.AddEntity(new KeyListItemElectronicKeyAdapter(electronicKeyList[i]));
                                    }
                                }
                                else
                                {
                                    this.AddEntity(new KeyListItemElectronicKeyAdapter(electronicKeyList[i]));
                                }
                            }

                            var lMecKeys = this.MechanicalKeysService.GetMechanicalKeysBySystem(ProgramContext.Current.System.CurrentSystem.ID);

                            for (int i = 0; i < lMecKeys.Count; i++)
                            {
                                if (this._previousFilter == SelectionKeyCylinderStates.ActiveElements)
                                {
                                    if (lMecKeys[i].Status == KeyStatus.HandedOut || lMecKeys[i].Status == KeyStatus.InStock)
                                    {
                                        this.AddEntity(new KeyListItemMechanicalKeyAdapter(lMecKeys[i]));
                                    }
                                }
                                else
                                {
                                    this.AddEntity(new KeyListItemMechanicalKeyAdapter(lMecKeys[i]));
                                }
                            }
                        }
                    }
                }
                return this.Entities;
            }
            else
            {
                // Filtered mode returns the caller-supplied collection unchanged, with no load and
                // no filter applied.
                return this._keyList;
            }
        }

        /// <summary>
        /// The new key line is appended at the end of both Entities and _masterKeyList;
        /// _masterKeyList must be non-null here, which means LoadKeyLine must have run.
        /// </summary>
        public void CreateKeyLine(KeyListItemKeyLineAdapter keyLineAdapter)
        {
            this.AddEntity(keyLineAdapter);
            this._masterKeyList.Add(keyLineAdapter);
        }

        /// <summary>
        /// Removes the key line row from Entities and from _masterKeyList, but not its child rows.
        /// When Entities has no matching row, a new empty adapter is passed to RemoveEntity. The
        /// master lookup uses Single, which throws unless exactly one KeyListItemKeyLineAdapter
        /// with that ID is present.
        /// </summary>
        public void DeleteKeyLine(KeyListItemKeyLineAdapter keyLineAdapter)
        {
            KeyListItemAdapter kliaToDelete = new KeyListItemAdapter();

            for (var i = 0; i < this.Entities.Count; i++)
            {
                if (this.Entities[i].ID.ID == keyLineAdapter.ID.ID)
                {
                    if (this.Entities[i].ID.ItemType == KeyListItemType.KeyLine)
                    {
                        kliaToDelete = this.Entities[i];
                        break;
                    }
                }
            }
            this.RemoveEntity(kliaToDelete);

            if (this._masterKeyList.Single(x => x.ID.ID == keyLineAdapter.ID.ID && x is KeyListItemKeyLineAdapter) != null)
            {
                if (this._masterKeyList.Remove(this._masterKeyList.Single(x => x.ID.ID == keyLineAdapter.ID.ID && x is KeyListItemKeyLineAdapter)))
                {
                    //ignore
                }
            }
        }

        /// <summary>
        /// Replaces the first row matching ID and type, first in Entities and then in
        /// _masterKeyList, and copies the NodeState of the replaced row onto the new adapter so an
        /// edit keeps the expand state. Because the same object goes into both lists, the state
        /// copied from _masterKeyList is the one it keeps when both lists hold a match. Example: a
        /// Closed group replaced by a fresh adapter with NodeState None ends up Closed.
        /// </summary>
        public void UpdateEntity(KeyListItemAdapter adapter, KeyListItemType type)
        {
            for (var i = 0; i < this.Entities.Count; i++)
            {
                if (this.Entities[i].ID.ID == adapter.ID.ID)
                {
                    if (this.Entities[i].ID.ItemType == type)
                    {
                        var oldState            = this.Entities[i].NodeState;
                        this.Entities[i]        = adapter;
                        this.Entities[i].NodeState = oldState;
                        break;
                    }
                }
            }
            // Null before the first key line load and after Reset(id, false); Entities has already
            // been updated at this point.
            if (this._masterKeyList == null)
            {
                return;
            }

            for (var i = 0; i < this._masterKeyList.Count; i++)
            {
                if (this._masterKeyList[i].ID.ID == adapter.ID.ID)
                {
                    if (this._masterKeyList[i].ID.ItemType == type)
                    {
                        var oldState = this._masterKeyList[i].NodeState;
                        this._masterKeyList[i] = adapter;
                        this._masterKeyList[i].NodeState = oldState;
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// A new mechanical key is shown by reopening its key line, which reads that line's keys
        /// again from the mechanical key service.
        /// </summary>
        public void CreateMechanicalKey(KeyListItemMechanicalKeyAdapter mechanicalKeyAdapter)
        {
            this.DetermineForUpdateMechanicalKey(mechanicalKeyAdapter);
        }

        /// <summary>
        /// Removes the key's row from Entities if it is shown, refreshes its key line, and then
        /// removes its row from _masterKeyList. isHandedOut only records that a row was found; it
        /// does not reflect the key's status.
        /// </summary>
        public void DeleteMechanicalKey(KeyListItemMechanicalKeyAdapter mechanicalKeyAdapter)
        {
            var kliaToDelete = new KeyListItemAdapter();
            var isHandedOut  = false;

            for (var i = 0; i < this.Entities.Count; i++)
            {
                if (this.Entities[i].ID.ID == mechanicalKeyAdapter.ID.ID)
                {
                    if (this.Entities[i].ID.ItemType == KeyListItemType.MechanicalKey)
                    {
                        kliaToDelete = this.Entities[i];
                        isHandedOut  = true;
                        break;
                    }
                }
            }

            if (isHandedOut)
            {
                this.RemoveEntity(kliaToDelete);
            }

            this.DetermineForUpdateMechanicalKey(mechanicalKeyAdapter);
            
            // Single throws when no row or several rows match, and the empty catch turns that into
            // a no-op, for example when no matching row remains in the master list after the
            // refresh.
            try
            {
                if (this._masterKeyList.Single(x => x.ID.ID == mechanicalKeyAdapter.ID.ID && x is KeyListItemMechanicalKeyAdapter) != null)
                {
                    if (this._masterKeyList.Remove(this._masterKeyList.Single(x => x.ID.ID == mechanicalKeyAdapter.ID.ID && x is KeyListItemMechanicalKeyAdapter)))
                    {
                        //ignore
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Refreshes both key lines when a mechanical key moves from one to another: a collapsed
        /// line is opened, and an opened line is closed and opened again so its children are read
        /// anew. The index scan continues while rows change, because OpenNode and CloseNode only
        /// insert or remove rows after the key line being handled, so the scan still reaches the
        /// later key line.
        /// </summary>
        public void UpdateMechanicalKeyFromKeyLine(int idOldKeyLine, int idNewKeyLine)
        {
            for (var i = 0; i < this.Entities.Count; i++)
            {
                if (this.Entities[i].ID.ItemType == KeyListItemType.KeyLine)
                {
                    if (this.Entities[i].ID.ID == idOldKeyLine)
                    {
                        if (this.Entities[i].NodeState != ListNodeState.Opened)
                        {
                            this.OpenNode((KeyListItemKeyLineAdapter)this.Entities[i]);
                        }
                        else
                        {
                            this.CloseNode((KeyListItemKeyLineAdapter)this.Entities[i]);
                            this.OpenNode((KeyListItemKeyLineAdapter)this.Entities[i]);
                        }
                    }
                    if (this.Entities[i].ID.ID == idNewKeyLine)
                    {
                        if (this.Entities[i].NodeState != ListNodeState.Opened)
                        {
                            this.OpenNode((KeyListItemKeyLineAdapter)this.Entities[i]);
                        }
                        else
                        {
                            this.CloseNode((KeyListItemKeyLineAdapter)this.Entities[i]);
                            this.OpenNode((KeyListItemKeyLineAdapter)this.Entities[i]);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Expands a key line, placing its mechanical keys directly under it and then its key
        /// groups. The filter is taken from the user configuration, not from the last
        /// GetKeyListBySystem call, and is stored in _previousFilter. In Normal mode rows go into
        /// Entities and _masterKeyList; in Filtered mode they are copied from _keyListFiltered into
        /// _keyList. Any exception is logged and shown as an error, and the private Reset then
        /// collapses the list back to key lines.
        /// </summary>
        public void OpenNode(KeyListItemKeyLineAdapter keyLineAdapter)
        {
            try
            {
                this._previousFilter = SelectionKeyCylinderStates.AllElements;
                // Configuration values 1 and 3 select ActiveElements; every other value keeps
                // AllElements.
                int iFilter = ServiceLocator.Current.GetService<IUserConfigurationService>().UserConfiguration.Lists.LockchartShowStates;
                switch (iFilter)
                {
                    case 1:
                    case 3:
                        this._previousFilter = SelectionKeyCylinderStates.ActiveElements;
                        break;
                }

                KeyLine kl = keyLineAdapter.UnderlyingKeyLine;
                int keyLineIndex = -1;
                int mechanicalKeyIndex = -1;

                // A key line with neither mechanical keys nor key groups gets NodeState None, so
                // it shows no expander and nothing is inserted for it.
                if (kl.MechanicalKeyQty == 0 && kl.KeyGroupQty == 0)
                {
                    if (keyLineAdapter.NodeState != ListNodeState.None)
                    {
                        keyLineAdapter.NodeState = ListNodeState.None;
                    }
                }

                if (kl.MechanicalKeyQty > 0)
                {
                    if (this._dataMode == KeyListDataMode.Normal)
                    {
                        // The mechanical key service is asked to load the system only when it
                        // reports no data, before this line's keys are read.
                        this.LoadMechanicalKeys(kl.IDSystem);
                        var lMecKeys = this.MechanicalKeysService.GetMechanicalKeysByKeyLine(kl);
                        keyLineIndex = this.GetAdapterIndex(keyLineAdapter);

                        for (int i = 0, iLen = lMecKeys.Count; i < iLen; i++)
                        {
                            bool existsKey = false;

                            // A key already shown under this key line is replaced in place with a
                            // fresh adapter and advances mechanicalKeyIndex, so reopening an open
                            // node refreshes its rows instead of duplicating them.
                            for (int j = 0; j < this.Entities.Count; j++)
                            {
                                if (this.Entities[j].ID.ItemType == KeyListItemType.MechanicalKey)
                                {
                                    var mechanicalKeyAdapter = (KeyListItemMechanicalKeyAdapter)this.Entities[j];

                                    if (mechanicalKeyAdapter.UnderlyingMechanicalKey.IDKeyLine == keyLineAdapter.ID.ID)
                                    {
                                        if (lMecKeys[i].ID == this.Entities[j].ID.ID)
                                        {
                                            existsKey       = true;
                                            mechanicalKeyIndex++;
                                            this.Entities[j]= new KeyListItemMechanicalKeyAdapter(lMecKeys[i]);

                                            break;
                                        }
                                    }
                                }
                            }

                            // A key not shown yet is added to _masterKeyList at keyLineIndexMaster
                            // + 1 + i, unless the master list already holds it, so the master list
                            // keeps the keys in service order after the key line.
                            if (!existsKey)
                            {
                                bool applyInsert = true;
                                int keyLineIndexMaster = -1;

                                for (int j = 0; j < this._masterKeyList.Count; j++)
                                {
                                    if (this._masterKeyList[j].ID.ID == keyLineAdapter.ID.ID)
                                    {
                                        if (this._masterKeyList[j].ID.ItemType == KeyListItemType.KeyLine)
                                        {
                                            keyLineIndexMaster = j;
                                        }
                                    }

                                    if (this._masterKeyList[j].ID.ID == lMecKeys[i].ID)
                                    {
                                        if (this._masterKeyList[j].ID.ItemType == KeyListItemType.MechanicalKey)
                                        {
                                            applyInsert  = false;
                                            break;
                                        }
                                    }
                                }

                                if (applyInsert)
                                {
                                    this._masterKeyList.Insert(keyLineIndexMaster + 1 + i,
                                        new KeyListItemMechanicalKeyAdapter(lMecKeys[i]));
                                }

                                // AllElements inserts every key at keyLineIndex + 1 + i. Otherwise
                                // only keys in stock or handed out are inserted, packed together
                                // by mechanicalKeyIndex, which starts at -1 and is raised to 0
                                // before the first insert. Example: a key line at 4 with keys A in
                                // stock, B lost and C handed out puts A at 5, skips B and puts C
                                // at 6, leaving mechanicalKeyIndex at 2.
                                if (this._previousFilter == SelectionKeyCylinderStates.AllElements)
                                {
                                    this.InsertEntity(keyLineIndex + 1 + i, new KeyListItemMechanicalKeyAdapter(lMecKeys[i]));
                                }
                                else
                                {
                                    if (lMecKeys[i].Status == KeyStatus.HandedOut || lMecKeys[i].Status == KeyStatus.InStock)
                                    {

                                        if (mechanicalKeyIndex < 0)
                                        {
                                            mechanicalKeyIndex = 0;
                                        }
                                        this.InsertEntity(keyLineIndex + 1 + mechanicalKeyIndex, new KeyListItemMechanicalKeyAdapter(lMecKeys[i]));
                                        mechanicalKeyIndex++;
                                    }
                                }
                            }
                        }

                        // Under AllElements the line opens whenever it has mechanical keys. Under
                        // the other filter it opens only when mechanicalKeyIndex ends above 0; a
                        // single inserted key leaves it at 1 and opens the line.
                        if (this._previousFilter == SelectionKeyCylinderStates.AllElements)
                        {
                            if (kl.MechanicalKeyQty > 0)
                            {
                                if (keyLineAdapter.NodeState != ListNodeState.Opened)
                                {
                                    keyLineAdapter.NodeState = ListNodeState.Opened;
                                }
                            }
                        }
                        else
                        {
                            if (mechanicalKeyIndex > 0)
                            {
                                if (keyLineAdapter.NodeState != ListNodeState.Opened)
                                {
                                    keyLineAdapter.NodeState = ListNodeState.Opened;
                                }
                            }

                        }
                    }
                    
                    // Filtered mode copies this line's mechanical key rows from the snapshot into
                    // _keyList in snapshot order. A row already shown with the same ID is replaced
                    // in place; otherwise the row is inserted at keyLineIndex + 1. keyLineIndex
                    // advances once per key, so each row lands after the previous one. Example: a
                    // key line at 2 with snapshot keys X and Y, neither shown, puts X at 3 and Y
                    // at 4.
                    if (this._dataMode == KeyListDataMode.Filtered)
                    {
                        keyLineIndex = this.GetAdapterIndex(keyLineAdapter);
                        for (var i = 0; i < this._keyListFiltered.Count; i++)
                        {
                            if (this._keyListFiltered[i].ID.ItemType == KeyListItemType.MechanicalKey)
                            {
                                var mechanicalKeyAdapter = (KeyListItemMechanicalKeyAdapter)this._keyListFiltered[i];
                                if (mechanicalKeyAdapter.UnderlyingMechanicalKey.IDKeyLine == keyLineAdapter.ID.ID)
                                {
                                    bool applyAdd  = false;

                                    foreach (var keyAdapter in this._keyList)
                                    {
                                        if (keyAdapter.ID.ItemType == KeyListItemType.MechanicalKey)
                                        {
                                           var keyAdp = (KeyListItemMechanicalKeyAdapter)keyAdapter;
                                            if (keyAdp.UnderlyingMechanicalKey.IDKeyLine == keyLineAdapter.ID.ID)
                                            {
                                                if (this._keyListFiltered[i].ID.ID == keyAdapter.ID.ID)
                                                {
                                                    applyAdd = true;
                                                    this._keyList[this._keyList.IndexOf(keyAdapter)] = this._keyListFiltered[i];
                                                    break;
                                                }
                                            }
                                        }
                                    }

                                    if (!applyAdd)
                                    {
                                        this._keyList.Insert((keyLineIndex + 1), this._keyListFiltered[i]);
                                    }
                                    keyLineIndex++;
                                }
                            }
                        }
                    }
                }

                // Key groups follow the mechanical keys. The key line is marked Opened here in
                // both modes, before any group row is added.
                if (kl.KeyGroupQty > 0)
                {
                    if (keyLineAdapter.NodeState != ListNodeState.Opened)
                    {
                        keyLineAdapter.NodeState = ListNodeState.Opened;
                    }

                    if (this._dataMode == KeyListDataMode.Normal)
                    {
                        this.LoadKeyGroup(kl.IDSystem);
                        var lKgs = this.KeyGroupsService.GetKeyGroupsByKeyLine(kl);

                        // keyLineIndex is still -1 when the line has no mechanical keys, because
                        // only the mechanical key branch sets it.
                        if (keyLineIndex == -1)
                        {
                            keyLineIndex = this.GetAdapterIndex(keyLineAdapter);
                        }

                        // Under AllElements every mechanical key has a row, so the groups start
                        // after MechanicalKeyQty rows. Example: a key line at 4 with 2 mechanical
                        // keys and groups G0 and G1 puts G0 at 7 and G1 at 8. Group rows are
                        // inserted without checking Entities for existing ones, so the callers in
                        // this class close an opened line before reopening it.
                        if (this._previousFilter == SelectionKeyCylinderStates.AllElements)
                        {
                            keyLineIndex = keyLineIndex + kl.MechanicalKeyQty;
                            for (int i = 0, iLen = lKgs.Count; i < iLen; i++)
                            {
                                bool applyInsert = true;
                                int keyLineIndexMaster = -1;

                                for (int j = 0; j < this._masterKeyList.Count; j++)
                                {
                                    if (this._masterKeyList[j].ID.ID == keyLineAdapter.ID.ID)
                                    {
                                        if (this._masterKeyList[j].ID.ItemType == KeyListItemType.KeyLine)
                                        {
                                            keyLineIndexMaster = j;
                                        }
                                    }

                                    if (this._masterKeyList[j].ID.ID == lKgs[i].ID)
                                    {
                                        if (this._masterKeyList[j].ID.ItemType == KeyListItemType.KeyGroup)
                                        {
                                            applyInsert = false;
                                            break;
                                        }
                                    }
                                }

                                if (applyInsert)
                                {
                                    // The master position adds MechanicalKeyQty after the key line
                                    // to step over the line's mechanical key rows.
                                    this._masterKeyList.Insert((keyLineIndexMaster + 1 + i + kl.MechanicalKeyQty),
                                                            new KeyListItemKeyGroupAdapter(lKgs[i]));
                                }

                                this.InsertEntity(keyLineIndex + 1 + i, new KeyListItemKeyGroupAdapter(lKgs[i]));
                            }
                        }
                        else
                        {
                            // Under the other filter the groups start after the shown mechanical
                            // key rows, which mechanicalKeyIndex counts; the -1 left when no key
                            // was handled is raised to 0. Example: a key line at 4 with two shown
                            // keys gives mechanicalKeyIndex 2, so the first group goes to 7.
                            if (mechanicalKeyIndex == -1)
                            {
                                mechanicalKeyIndex++;
                            }

                            keyLineIndex = keyLineIndex + mechanicalKeyIndex;
                            for (int i = 0, iLen = lKgs.Count; i < iLen; i++)
                            {
                                KeyListItemKeyGroupAdapter kgAdapter = new KeyListItemKeyGroupAdapter(lKgs[i]);

                                // A group whose electronic keys are all Broken, Lost or Planned,
                                // or that has no keys at all (0 equals 0), gets NodeState None and
                                // shows no expander.
                                int inactives = 0;
                                var lstEKs = this.ElectronicKeysService.GetElectronicKeysByKeyGroup(lKgs[i]);
                                foreach (ElectronicKey ek in lstEKs)
                                {
                                    if (ek.Status == KeyStatus.Broken ||
                                        ek.Status == KeyStatus.Lost ||
                                        ek.Status == KeyStatus.Planned)
                                    {
                                        inactives++;
                                    }
                                }

                                if (inactives == lstEKs.Count)
                                {
                                    kgAdapter.NodeState = ListNodeState.None;
                                }

                                bool applyInsert    = true;
                                int keyLineIndexMaster = -1;

                                for (int j = 0; j < this._masterKeyList.Count; j++)
                                {
                                    if (this._masterKeyList[j].ID.ID == keyLineAdapter.ID.ID)
                                    {
                                        if (this._masterKeyList[j].ID.ItemType == KeyListItemType.KeyLine)
                                        {
                                            keyLineIndexMaster = j;
                                        }
                                    }

                                    if (this._masterKeyList[j].ID.ID == kgAdapter.ID.ID)
                                    {
                                        if (this._masterKeyList[j].ID.ItemType == KeyListItemType.KeyGroup)
                                        {
                                            applyInsert = false;
                                            break;
                                        }
                                    }
                                }

                                if (applyInsert)
                                {
                                    this._masterKeyList.Insert((keyLineIndexMaster + 1 + i + kl.MechanicalKeyQty), kgAdapter);
                                }

                                this.InsertEntity(keyLineIndex + 1 + i, kgAdapter);

                                if (keyLineAdapter.NodeState != ListNodeState.Opened)
                                {
                                    keyLineAdapter.NodeState = ListNodeState.Opened;
                                }
                            }
                        }
                    }
                    // Filtered mode copies this line's key group rows from the snapshot into
                    // _keyList, marking each one Closed on the shared snapshot object. The row
                    // right after keyLineIndex is replaced when it is the same key group;
                    // otherwise the group is inserted there, or appended when _keyList ends at
                    // keyLineIndex. keyLineIndex has already moved past the mechanical keys added
                    // above, so the groups follow them.
                    if (this._dataMode == KeyListDataMode.Filtered)
                    {
                        if (keyLineIndex == -1)
                        {
                            keyLineIndex = this.GetAdapterIndex(keyLineAdapter);
                        }

                        // index keeps the key line's own position, so the line can be marked
                        // Opened after the inserts have moved keyLineIndex on.
                        int index = this.GetAdapterIndex(keyLineAdapter);

                        for (var i = 0; i < this._keyListFiltered.Count; i++)
                        {
                            if (this._keyListFiltered[i].ID.ItemType == KeyListItemType.KeyGroup)
                            {
                                if (((KeyListItemKeyGroupAdapter)this._keyListFiltered[i]).UnderlyingKeyGroup.IDKeyLine == keyLineAdapter.ID.ID)
                                {
                                    this._keyListFiltered[i].NodeState = ListNodeState.Closed;

                                    if (this._keyList.Count > keyLineIndex + 1)
                                    {
                                        if (this._keyList[keyLineIndex + 1].ID.ID == this._keyListFiltered[i].ID.ID)
                                        {
                                            if (this._keyList[keyLineIndex + 1].ID.ItemType == KeyListItemType.KeyGroup)
                                            {
                                                this._keyList[keyLineIndex + 1] = this._keyListFiltered[i];
                                            }
                                            else
                                            {
                                                this._keyList.Insert((keyLineIndex + 1), this._keyListFiltered[i]);
                                            }
                                        }
                                        else
                                        {
                                            this._keyList.Insert((keyLineIndex + 1), this._keyListFiltered[i]);
                                        }


                                    }
                                    else
                                    {
                                        this._keyList.Add(this._keyListFiltered[i]);
                                    }
                                    keyLineIndex++;
                                }
                            }
                        }

                        this._keyList[index].NodeState = ListNodeState.Opened;
                    }
                }

                // The focus request is sent only on success; the error path below sends none.
                MessageManager.Process(new FocusToLockchartRequestMessage());
            }
            catch (Exception ex)
            {
                // A failure may leave the list half expanded, so the private Reset rebuilds it
                // with collapsed key lines only.
                LogManager.LogException(ex);
                MessageDialogManager.ShowError(this.LanguageManager[MessageID.KeyList_OpenNode_ErrorOpenNode]);
                this.Reset();
            }
        }

        /// <summary>
        /// Expands a key group with its electronic keys using the same steps as the key-line
        /// overload: the filter comes from the user configuration, the master list is kept in step
        /// in Normal mode, snapshot rows are copied in Filtered mode, and any exception resets the
        /// list to key lines. Nothing is inserted when ElectronicKeyQty is 0.
        /// </summary>
        public void OpenNode(KeyListItemKeyGroupAdapter keyGroupAdapter)
        {
            try
            {
                this._previousFilter = SelectionKeyCylinderStates.AllElements;
                int iFilter = ServiceLocator.Current.GetService<IUserConfigurationService>().UserConfiguration.Lists.LockchartShowStates;
                switch (iFilter)
                {
                    case 1:
                    case 3:
                        this._previousFilter = SelectionKeyCylinderStates.ActiveElements;
                        break;
                }

                KeyGroup kg = keyGroupAdapter.UnderlyingKeyGroup;
                int keyGroupIndex = -1;

                if (kg.ElectronicKeyQty > 0)
                {
                    if (this._dataMode == KeyListDataMode.Normal)
                    {
                        this.LoadElectronicKey(kg.IDSystem);
                        var lEks = this.ElectronicKeysService.GetElectronicKeysByKeyGroup(kg);
                        keyGroupIndex = this.GetAdapterIndex(keyGroupAdapter);

                        // keyGroupInsertIndex counts the rows inserted under ActiveElements,
                        // starting at 0, so shown keys are packed directly under the group.
                        // Example: a group at 3 with keys E0 lost, E1 in stock and E2 handed out
                        // puts E1 at 4 and E2 at 5.
                        int keyGroupInsertIndex = 0;
                        int lenQuantityElectronicKeys = lEks.Count;
                        for (var i = 0; i < lenQuantityElectronicKeys; i++)
                        {
                            bool applyAdd = true;
                            int keyGroupIndexMaster = -1;

                            for (int j = 0; j < this._masterKeyList.Count; j++)
                            {
                                if (this._masterKeyList[j].ID.ID == keyGroupAdapter.ID.ID)
                                {
                                    if (this._masterKeyList[j].ID.ItemType == KeyListItemType.KeyGroup)
                                    {
                                        keyGroupIndexMaster = j;
                                    }
                                }

                                if (this._masterKeyList[j].ID.ID == lEks[i].ID)
                                {
                                    if (this._masterKeyList[j].ID.ItemType == KeyListItemType.ElectronicKey)
                                    {
                                        applyAdd = false;
                                        break;
                                    }
                                }
                            }

                            // Master inserts use the loop index i, so _masterKeyList receives
                            // every key of the group in service order, whatever the filter shows.
                            if (applyAdd)
                            {
                                this._masterKeyList.Insert((keyGroupIndexMaster + 1 + i), new KeyListItemElectronicKeyAdapter(lEks[i]));
                            }

                            if (this._previousFilter == SelectionKeyCylinderStates.AllElements)
                            {
                                this.InsertEntity(keyGroupIndex + 1 + i, new KeyListItemElectronicKeyAdapter(lEks[i]));
                            }
                            else
                            {
                                if (lEks[i].Status == KeyStatus.InStock || lEks[i].Status == KeyStatus.HandedOut)
                                {
                                    this.InsertEntity(keyGroupIndex + 1 + keyGroupInsertIndex, new KeyListItemElectronicKeyAdapter(lEks[i]));
                                    keyGroupInsertIndex++;
                                }
                            }
                        }

                        // Under AllElements the group opens, since ElectronicKeyQty is above 0;
                        // under the other filter it opens only if at least one key row was
                        // inserted.
                        if (this._previousFilter == SelectionKeyCylinderStates.AllElements)
                        {
                            if (kg.ElectronicKeyQty > 0)
                            {
                                if (keyGroupAdapter.NodeState != ListNodeState.Opened)
                                {
                                    keyGroupAdapter.NodeState = ListNodeState.Opened;
                                }
                            }
                        }
                        else
                        {
                            if (keyGroupInsertIndex > 0)
                            {
                                if (keyGroupAdapter.NodeState != ListNodeState.Opened)
                                {
                                    keyGroupAdapter.NodeState = ListNodeState.Opened;
                                }
                            }
                        }
                    }
                    // Filtered mode copies the group's electronic key rows from the snapshot into
                    // _keyList after the group. The next row is replaced when it is the same
                    // electronic key; otherwise the row is inserted there, or appended at the end
                    // of the list. toUpdateIndex keeps the group's own position for the final
                    // Opened state.
                    if (this._dataMode == KeyListDataMode.Filtered)
                    {
                        int toUpdateIndex = this.GetAdapterIndex(keyGroupAdapter);
                        keyGroupIndex = this.GetAdapterIndex(keyGroupAdapter);
                        for (var i = 0; i < this._keyListFiltered.Count; i++)
                        {
                            if (this._keyListFiltered[i].ID.ItemType == KeyListItemType.ElectronicKey)
                            {
                                var kga = (KeyListItemElectronicKeyAdapter)this._keyListFiltered[i];
                                if (kga.UnderlyingElectronicKey.IDKeyGroup == keyGroupAdapter.ID.ID)
                                {
                                    if (this._keyList.Count > keyGroupIndex + 1)
                                    {
                                        if (this._keyList[keyGroupIndex + 1].ID.ID == this._keyListFiltered[i].ID.ID &&
                                            this._keyList[keyGroupIndex + 1].ID.ItemType == KeyListItemType.ElectronicKey)
                                        {
                                            this._keyList[keyGroupIndex + 1] = this._keyListFiltered[i];
                                        }
                                        else
                                        {
                                            this._keyList.Insert((keyGroupIndex + 1), this._keyListFiltered[i]);
                                        }
                                    }
                                    else
                                    {
                                        this._keyList.Add(this._keyListFiltered[i]);
                                    }
                                    keyGroupIndex++;
                                }
                            }
                        }

                        this._keyList[toUpdateIndex].NodeState = ListNodeState.Opened;
                    }
                }

                MessageManager.Process(new FocusToLockchartRequestMessage());
            }
            catch (Exception ex)
            {
                LogManager.LogException(ex);
                MessageDialogManager.ShowError(this.LanguageManager[MessageID.KeyList_OpenNode_ErrorOpenNode]);
                this.Reset();
            }
        }

        /// <summary>
        /// Collapses a key line by removing the run of rows after it up to the next key line, so
        /// mechanical keys, key groups and the electronic keys under those groups all go. Example:
        /// rows KL1, MK, KG, EK, KL2 with KL1 at 0 give contActualKeys 3 and leave KL1 and KL2.
        /// Exceptions are handled as in OpenNode.
        /// </summary>
        public void CloseNode(KeyListItemKeyLineAdapter keyLineAdapter)
        {
            try
            {
                KeyLine kl = keyLineAdapter.UnderlyingKeyLine;
                int keyLineIndex = this.GetAdapterIndex(keyLineAdapter);

                int posActualLockchart = keyLineIndex + 1;
                int contActualKeys = 0;
                // The count comes from the same list as keyLineIndex: Entities in Normal mode,
                // _keyList in Filtered mode.
                ObservableCollection<KeyListItemAdapter> rowList = this._dataMode == KeyListDataMode.Normal ? this.Entities : this._keyList;
                int lenKeyList = rowList.Count;
                bool isActualKeylineOpened = false;

                while (posActualLockchart < lenKeyList)
                {
                    if (rowList[posActualLockchart].ID.ItemType == KeyListItemType.KeyLine)
                    {
                        break;
                    }
                    else
                    {
                        contActualKeys++;
                        posActualLockchart++;
                    }
                }

                // The master copy of the key line is marked Closed; where Entities holds the same
                // object, as after LoadKeyLine, the shown row closes too.
                if (this._dataMode == KeyListDataMode.Normal)
                {
                    if (this._masterKeyList.FirstOrDefault(x =>
                                                     x.ID.ID == keyLineAdapter.ID.ID &&
                                                     x.ID.ItemType == KeyListItemType.KeyLine) != null)
                    {
                        this._masterKeyList.FirstOrDefault(x =>
                                                      x.ID.ID == keyLineAdapter.ID.ID &&
                                                      x.ID.ItemType == KeyListItemType.KeyLine).NodeState = ListNodeState.Closed;

                        isActualKeylineOpened = true;
                    }
                    // The loop body runs at most once, and only when contActualKeys is above 0. It
                    // uses the Entities position keyLineIndex as a position in _masterKeyList and
                    // removes the non-key-line rows that follow it there. OpenNode inserts those
                    // rows into the master list again from the services the next time the line
                    // opens.
                    for (var i = keyLineIndex; i < keyLineIndex + contActualKeys; i++)
                    {
                        if (isActualKeylineOpened)
                        {
                            while (true)
                            {
                                if (i + 1 < this._masterKeyList.Count &&
                                    this._masterKeyList[i + 1].ID.ItemType != KeyListItemType.KeyLine)
                                {
                                    this._masterKeyList.RemoveAt(i + 1);
                                    continue;
                                }
                                break;
                            }
                            break;
                        }
                    }
                    
                    this.RemoveEntitiesAt((keyLineIndex + 1), contActualKeys);
                }
                // Filtered mode removes the same run from _keyList one row at a time and marks the
                // key line Closed; _keyListFiltered is untouched, so reopening the line restores
                // the rows.
                if (this._dataMode == KeyListDataMode.Filtered)
                {
                    for (int i = 0; i < contActualKeys; i++)
                    {
                        this._keyList.RemoveAt(keyLineIndex + 1);
                    }

                    this._keyList[keyLineIndex].NodeState = ListNodeState.Closed;
                }
                MessageManager.Process(new FocusToLockchartRequestMessage());
            }
            catch (Exception ex)
            {
                LogManager.LogException(ex);
                MessageDialogManager.ShowError(this.LanguageManager[MessageID.KeyList_OpenNode_ErrorOpenNode]);
                this.Reset();
            }
        }

        /// <summary>
        /// Collapses a key group by removing only the electronic key rows directly after it; the
        /// scan stops at the first row of any other type. Example: rows KG, EK, EK, MK with KG at 5
        /// give contActualKeys 2.
        /// </summary>
        public void CloseNode(KeyListItemKeyGroupAdapter keyGroupAdapter)
        {
            try
            {
                KeyGroup kg = keyGroupAdapter.UnderlyingKeyGroup;
                int keyGroupIndex = this.GetAdapterIndex(keyGroupAdapter);

                int posActualLockchart = keyGroupIndex + 1;
                int contActualKeys = 0;
                ObservableCollection<KeyListItemAdapter> rowList = this._dataMode == KeyListDataMode.Normal ? this.Entities : this._keyList;
                int lenKeyList = rowList.Count;

                while (posActualLockchart < lenKeyList)
                {
                    if (rowList[posActualLockchart].ID.ItemType != KeyListItemType.ElectronicKey)
                    {
                        break;
                    }
                    else
                    {
                        contActualKeys++;
                        posActualLockchart++;
                    }
                }

                if (this._dataMode == KeyListDataMode.Normal)
                {
                    // Normal mode finds the group in _masterKeyList by its own index there, marks
                    // it Closed and removes the electronic key rows directly after it; the for
                    // loop ends after the first match.
                    for (var i = 0; i < this._masterKeyList.Count; i++)
                    {
                        bool isActualKeyGroupOpened = false;
                        if (this._masterKeyList[i].ID.ID == keyGroupAdapter.ID.ID)
                        {
                            if (this._masterKeyList[i].ID.ItemType == KeyListItemType.KeyGroup)
                            {
                                this._masterKeyList[i].NodeState = ListNodeState.Closed;
                                isActualKeyGroupOpened = true;
                            }
                        }

                        if (isActualKeyGroupOpened)
                        {
                            while (true)
                            {
                                if (i + 1 < this._masterKeyList.Count &&
                                    this._masterKeyList[i + 1].ID.ItemType == KeyListItemType.ElectronicKey)
                                {
                                    this._masterKeyList.RemoveAt(i + 1);
                                    continue;
                                }
                                break;
                            }
                            break;
                        }
                    }
                    this.RemoveEntitiesAt((keyGroupIndex + 1), contActualKeys);
                }
                if (this._dataMode == KeyListDataMode.Filtered)
                {
                    for (int i = 0; i < contActualKeys; i++)
                    {
                        this._keyList.RemoveAt(keyGroupIndex + 1);
                    }

                    this._keyList[keyGroupIndex].NodeState = ListNodeState.Closed;
                }
                MessageManager.Process(new FocusToLockchartRequestMessage());
            }
            catch (Exception ex)
            {
                LogManager.LogException(ex);
                MessageDialogManager.ShowError(this.LanguageManager[MessageID.KeyList_OpenNode_ErrorOpenNode]);
                this.Reset();
            }
        }

        /// <summary>
        /// Finds the row of a scanned electronic key. If the row is missing, it expands the key's
        /// group, or the key's line if no group was opened, and then searches again. Example: key E
        /// in group G under line L, all collapsed: the first call finds neither E nor G and opens
        /// L, which inserts G; the second call opens G; the third call finds E and sends
        /// RefreshListLockchartMessage with its index. The recursion stops because each level only
        /// opens a node that was not Opened yet.
        /// </summary>
        public bool SearchScannedKey(ElectronicKey electronicKey)
        {
            if (this._dataMode == KeyListDataMode.Normal)
            {
                int idxEKDest = -1;
                for (var i = 0; i < this.Entities.Count; i++)
                {
                    if (this.Entities[i].ID.ItemType == KeyListItemType.ElectronicKey)
                    {
                        if (this.Entities[i].ID.ID == electronicKey.ID)
                        {
                            idxEKDest = i;
                            break;
                        }
                    }
                }

                if (idxEKDest == -1)
                {
                    // The group row is marked Opened in Entities and, through Single, in
                    // _masterKeyList before OpenNode runs; Single throws when the master list has
                    // no match or several matches, and that exception is ignored.
                    bool kgOpened   = false;
                    for (var i = 0; i < this.Entities.Count; i++)
                    {
                        if (this.Entities[i].ID.ItemType == KeyListItemType.KeyGroup)
                        {

                            if (this.Entities[i].ID.ID == electronicKey.IDKeyGroup)
                            {
                                if (this.Entities[i].NodeState != ListNodeState.Opened)
                                {
                                    this.Entities[i].NodeState      = ListNodeState.Opened;

                                    try
                                    {
                                        ((KeyListItemKeyGroupAdapter)this._masterKeyList.Single(x => x.ID.ID == electronicKey.IDKeyGroup && x.ID.ItemType == KeyListItemType.KeyGroup)).NodeState = ListNodeState.Opened;
                                    }
                                    catch
                                    {
                                        // ignore
                                    }

                                    this.OpenNode((KeyListItemKeyGroupAdapter)this.Entities[i]);
                                    kgOpened        = true;
                                    break;
                                }
                            }
                        }
                    }

                    // The recursive call's return value is not used; in Normal mode this method
                    // returns true whether or not the key was found.
                    if (kgOpened)
                    {
                        this.SearchScannedKey(electronicKey);
                    }

                    // When no group row was opened, the key's line is tried instead, matched by
                    // IDKeyLine.
                    if (!kgOpened)
                    {
                        bool klOpened = false;

                        for (var i = 0; i < this.Entities.Count; i++)
                        {
                            if (this.Entities[i].ID.ItemType == KeyListItemType.KeyLine)
                            {
                                if (this.Entities[i].ID.ID == electronicKey.IDKeyLine)
                                {
                                    if (this.Entities[i].NodeState != ListNodeState.Opened)
                                    {
                                        this.Entities[i].NodeState = ListNodeState.Opened;
                                        this.OpenNode((KeyListItemKeyLineAdapter)this.Entities[i]);
                                        klOpened = true;
                                        break;
                                    }
                                }
                            }
                        }

                        if (klOpened)
                        {
                            this.SearchScannedKey(electronicKey);
                        }
                    }
                }

                // Only the call that finds the row sends the message with its index and the key;
                // callers further up the recursion still hold -1 and send nothing here.
                if (idxEKDest != -1)
                {
                    MessageManager.Process(new RefreshListLockchartMessage(idxEKDest, electronicKey));
                }
            }
            else
            {
                // Filtered mode searches _keyList in the same way, and the OpenNode overloads copy
                // rows from the snapshot, so a key missing from _keyListFiltered is never reached.
                int idxEKDest = -1;
                for (var i = 0; i < this._keyList.Count; i++)
                {
                    if (this._keyList[i].ID.ItemType == KeyListItemType.ElectronicKey)
                    {
                        if (this._keyList[i].ID.ID == electronicKey.ID)
                        {
                            idxEKDest = i;
                            break;
                        }
                    }
                }

                if (idxEKDest == -1)
                {
                    bool kgOpened = false;
                    for (var i = 0; i < this._keyList.Count; i++)
                    {
                        if (this._keyList[i].ID.ItemType == KeyListItemType.KeyGroup)
                        {

                            if (this._keyList[i].ID.ID == electronicKey.IDKeyGroup)
                            {
                                if (this._keyList[i].NodeState != ListNodeState.Opened)
                                {
                                    this._keyList[i].NodeState = ListNodeState.Opened;
                                    this.OpenNode((KeyListItemKeyGroupAdapter)this._keyList[i]);
                                    kgOpened = true;
                                    break;
                                }
                            }
                        }
                    }

                    if (kgOpened)
                    {
                        this.SearchScannedKey(electronicKey);
                    }

                    if (!kgOpened)
                    {
                        bool klOpened = false;

                        for (var i = 0; i < this._keyList.Count; i++)
                        {
                            if (this._keyList[i].ID.ItemType == KeyListItemType.KeyLine)
                            {
                                if (this._keyList[i].ID.ID == electronicKey.IDKeyLine)
                                {
                                    if (this._keyList[i].NodeState != ListNodeState.Opened)
                                    {
                                        this._keyList[i].NodeState = ListNodeState.Opened;
                                        this.OpenNode((KeyListItemKeyLineAdapter)this._keyList[i]);
                                        klOpened = true;
                                        break;
                                    }
                                }
                            }
                        }

                        if (klOpened)
                        {
                            this.SearchScannedKey(electronicKey);
                        }
                    }
                }

                if (idxEKDest != -1)
                {
                    // Filtered mode sends the index without the key.
                    MessageManager.Process(new RefreshListLockchartMessage(idxEKDest, null));
                }
                else
                {
                    // When no row was found, the filter notice is shown only if
                    // ScannedKeyAlreadyShowMessageFilterParameter is not yet in the parameter
                    // manager. The parameter is added before the notice, so later misses skip the
                    // notice, and false is returned either way.
                    if (!ServiceLocator.Current.GetService<IParameterManager>().ExistsParameter<ScannedKeyAlreadyShowMessageFilterParameter>())
                    {
                        ServiceLocator.Current.GetService<IParameterManager>().AddParameter(new ScannedKeyAlreadyShowMessageFilterParameter());
                        MessageDialogManager.ShowInformation(this.LanguageManager[MessageID.KeyList_SearchScannedKey_KeyDisabledByFilter]);
                    }
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Puts the service back in Normal mode and clears DataLoaded, so the next LoadKeyLine
        /// reads key lines again. With forceReload, GetKeyListBySystem rebuilds the rows at once
        /// using the stored filter and structure with reset true; LoadKeyLine replaces
        /// _masterKeyList with key lines only, so every node ends collapsed, and the result is
        /// discarded because it is Entities itself. Without forceReload, Entities is cleared and
        /// _masterKeyList is set to null until the next load.
        /// </summary>
        public void Reset(int idSystem, bool forceReload)
        {
            this._dataMode  = KeyListDataMode.Normal;
            this.DataLoaded = false;

            if (forceReload)
            {
                var entites = this.GetKeyListBySystem(idSystem, this._previousFilter, true, this._previousStructure);
            }
            else
            {
                this.ClearEntities();
                this._masterKeyList = null;
            }
        }

        #endregion Public Methods

        #region Private Methods

        /// <summary>
        /// Fills Entities and a new _masterKeyList with the same adapter objects, one per key line,
        /// in service order. DataLoaded is set only after the loop completes, so an exception from
        /// the service leaves it false and the next call tries again; LoadingData is cleared in
        /// every case.
        /// </summary>
        private void LoadKeyLine(int ID_system)
        {
            if (this.DataLoaded)
            {
                return;
            }

            try
            {
                this.LoadingData                    = true;
                ObservableCollection<KeyLine> keyLines    = this.KeyLinesService.GetKeyLinesBySystem(ID_system);
                int lenKeyLines                     = keyLines.Count;

                this.ClearEntities();
                this._masterKeyList = new ObservableCollection <KeyListItemAdapter>();
                for (var i = 0; i < lenKeyLines; i++)
                {
                    KeyListItemKeyLineAdapter kla  = new KeyListItemKeyLineAdapter(keyLines[i]);
                    this.AddEntity(kla);
                    this._masterKeyList.Add(kla);
                }
                this.DataLoaded = true;
            }
            finally
            {
                this.LoadingData = false;
            }
        }

        /// <summary>
        /// Asks the mechanical key service for the system's keys only while that service reports
        /// DataLoaded false, and does not use the returned collection. LoadingData is raised on
        /// this service, not on the one being asked. LoadKeyGroup and LoadElectronicKey below
        /// follow the same pattern.
        /// </summary>
        private void LoadMechanicalKeys(int ID_system)
        {
            if (this.MechanicalKeysService.DataLoaded)
            {
                return;
            }
            try
            {
                this.LoadingData = true;
                var mechanicalKeys = this.MechanicalKeysService.GetMechanicalKeysBySystem(ID_system);
            }
            finally
            {
                this.LoadingData = false;
            }
        }

        private void LoadKeyGroup(int ID_system)
        {
            if (this.KeyGroupsService.DataLoaded)
            {
                return;
            }
            try
            {
                this.LoadingData = true;
                var keyGroups = this.KeyGroupsService.GetKeyGroupsBySystem(ID_system);
            }
            finally
            {
                this.LoadingData = false;
            }
        }

        private void LoadElectronicKey(int ID_system)
        {
            if (this.ElectronicKeysService.DataLoaded)
            {
                return;
            }
            try
            {
                this.LoadingData = true;
                var electronicKeys = this.ElectronicKeysService.GetElectronicKeysBySystem(ID_system);
            }
            finally
            {
                this.LoadingData = false;
            }
        }

        /// <summary>
        /// Normal mode uses IndexOf on Entities. Filtered mode matches ID and item type in
        /// _keyList, so a different object for the same key line is found too; the final IndexOf is
        /// the fallback when no such match exists.
        /// </summary>
        private int GetAdapterIndex(KeyListItemKeyLineAdapter keyLineAdapter)
        {
            if (this._dataMode == KeyListDataMode.Normal)
            {
                return this.Entities.IndexOf(keyLineAdapter);
            }
            else
            {
                for (var i = 0; i < this._keyList.Count; i++)
                {
                    if (this._keyList[i].ID.ID == keyLineAdapter.ID.ID)
                    {
                        if (this._keyList[i].ID.ItemType == keyLineAdapter.ID.ItemType)
                        {
                            return i;
                        }
                    }
                }
                return this._keyList.IndexOf(keyLineAdapter);
            }
        }

        /// <summary>
        /// Same lookup as the key-line overload, for key group rows.
        /// </summary>
        private int GetAdapterIndex(KeyListItemKeyGroupAdapter keyGroupAdapter)
        {
            if (this._dataMode == KeyListDataMode.Normal)
            {
                return this.Entities.IndexOf(keyGroupAdapter);
            }
            else
            {
                for (var i = 0; i < this._keyList.Count; i++)
                {
                    if (this._keyList[i].ID.ID == keyGroupAdapter.ID.ID)
                    {
                        if (this._keyList[i].ID.ItemType == keyGroupAdapter.ID.ItemType)
                        {
                            return i;
                        }
                    }
                }
                return this._keyList.IndexOf(keyGroupAdapter);
            }
        }

        /// <summary>
        /// Error recovery for OpenNode and CloseNode: it rebuilds the shown list with collapsed key
        /// lines only and sends RefreshListLockchartMessage. Normal mode takes the system ID from
        /// the first row, which must then be a key-line adapter, and creates new adapters without
        /// touching _masterKeyList, so a later CLIQ rebuild still replays the rows expanded
        /// earlier. Filtered mode rebuilds _keyList from the snapshot's key-line rows. An empty
        /// list returns early without the message; LoadingData is cleared on every path.
        /// </summary>
        private void Reset()
        {
            try
            {
                this.LoadingData = true;

                if (this._dataMode == KeyListDataMode.Normal)
                {
                    if (this.Entities.Count == 0)
                    {
                        return;
                    }

                    var idSystem        = ((KeyListItemKeyLineAdapter)this.Entities[0]).UnderlyingKeyLine.IDSystem;
                    ObservableCollection<KeyLine> keyLines    = this.KeyLinesService.GetKeyLinesBySystem(idSystem);
                    int lenKeyLines     = keyLines.Count;

                    this.ClearEntities();
                    for (var i = 0; i < lenKeyLines; i++)
                    {
                        KeyListItemKeyLineAdapter kla    = new KeyListItemKeyLineAdapter(keyLines[i]);
                        this.AddEntity(kla);
                    }
                }
                if (this._dataMode == KeyListDataMode.Filtered)
                {
                    if (this._keyList.Count == 0)
                    {
                        return;
                    }

                    this._keyList.Clear();
                    
                    for (var i = 0; i < this._keyListFiltered.Count; i++)
                    {
                        if (this._keyListFiltered[i].ID.ItemType == KeyListItemType.KeyLine)
                        {
                            this._keyList.Add(this._keyListFiltered[i]);
                        }
                    }
                }

                MessageManager.Process(new RefreshListLockchartMessage());
            }
            finally
            {
                this.LoadingData = false;
            }
        }

        /// <summary>
        /// Refreshes the key line that owns the given mechanical key, found by IDKeyLine among the
        /// Entities rows: a collapsed line is opened, and an opened one is closed and opened again
        /// so its keys are read anew. Only the first matching line is handled, and nothing happens
        /// when that line has no row in Entities; the search covers Entities in either mode.
        /// </summary>
        private void DetermineForUpdateMechanicalKey(KeyListItemMechanicalKeyAdapter mechKeyAdp)
        {
            for (var i = 0; i < this.Entities.Count; i++)
            {
                if (this.Entities[i].ID.ItemType == KeyListItemType.KeyLine)
                {
                    if (this.Entities[i].ID.ID == mechKeyAdp.UnderlyingMechanicalKey.IDKeyLine)
                    {
                        if (this.Entities[i].NodeState != ListNodeState.Opened)
                        {
                            this.OpenNode((KeyListItemKeyLineAdapter)this.Entities[i]);
                        }
                        else
                        {
                            this.CloseNode((KeyListItemKeyLineAdapter)this.Entities[i]);
                            this.OpenNode((KeyListItemKeyLineAdapter)this.Entities[i]);
                        }
                        return;
                    }
                }
            }
        }

        #endregion Private Methods
    }
}
