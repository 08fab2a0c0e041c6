/*
 * Produces the ordered rows of standalone cylinders and cylinder groups for one system. It filters
 * them by status, electronic type and programming, and can expand or collapse a group into its
 * grouped cylinder rows. LoadData builds a master list, _cylinderListBySystem, ordered by
 * Position. GetCylinderListBySystem rebuilds the displayed Entities from that list whenever a
 * load, a changed flag or a reset calls for it. OpenNode and CloseNode insert or remove grouped
 * rows in both the master list and the shown list, so later rebuilds start from the same rows. In
 * Filtered mode, set through SetDataMode, the caller's list is returned and edited instead, with
 * grouped rows taken from a snapshot copied at that call.
 */
using ElvoTor.DataModel;
using ElvoTor.DataModel.Lists.CylinderList;
using ElvoTor.Messages.Lockchart;
using ElvoTor.Services.Base;
using ElvoTor.Services.Interfaces;
using ElvoTor.Types.Cylinders;
using ElvoTor.Types.Lockchart;
using ElvoTor.Types.Lists;
using ElvoTor.Utils.DependencyInjection;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace ElvoTor.Services
{
    /// <summary>
    /// Entities, DataLoaded, LoadingData, AddEntity, InsertEntity, ClearEntities and
    /// RemoveEntitiesAt are not declared here and come from DataServiceBase, which is given
    /// ListEntityType.CylinderList.
    /// </summary>
    public class CylinderListChangeAccessesLockchartService : DataServiceBase<CylinderListItemAdapter, CylinderListItemID>, ICylinderListChangeAccessesLockchartService
    {
        /// <summary>
        /// Resolved on first use through the CylindersService property; read it through that
        /// property, since the field stays null until then.
        /// </summary>
        private ICylindersService _cylindersService = null;
        private ICylinderGroupsService _cylinderGroupsService = null;

        /// <summary>
        /// The caller's collection itself, taken by reference in SetDataMode: Filtered-mode
        /// GetCylinderListBySystem returns it unchanged, and OpenNode and CloseNode insert into and
        /// remove from it directly.
        /// </summary>
        private ObservableCollection<CylinderListItemAdapter> _listFiltered = null;

        /// <summary>
        /// Selects which lists every method works on: Normal uses Entities and
        /// _cylinderListBySystem, Filtered uses _listFiltered and _listBySystemCurrent.
        /// </summary>
        private CylinderListDataMode _dataMode = CylinderListDataMode.Normal;

        /// <summary>
        /// Copy of the base list taken in SetDataMode; Filtered-mode OpenNode takes grouped rows
        /// from it to put back rows that CloseNode removed from _listFiltered.
        /// </summary>
        private ObservableCollection<CylinderListItemAdapter> _listBySystemCurrent = null;
        /// <summary>
        /// Last showOnlyElectronic value passed to GetCylinderListBySystem; a change forces a
        /// rebuild, and true selects the electronic-only rebuild.
        /// </summary>
        private bool _isSystemAuxiliar = false;

        /// <summary>
        /// Master list built by LoadData: standalone cylinders and groups ordered by Position, plus
        /// grouped cylinder rows inserted under opened groups and removed on close. It is null
        /// until the first LoadData, and each reload replaces it, dropping any inserted grouped
        /// rows.
        /// </summary>
        private ObservableCollection<CylinderListItemAdapter> _cylinderListBySystem = null;

        /// <summary>
        /// Last showAll value, starting true; a change forces a rebuild, and false keeps Broken,
        /// Lost and Planned cylinders out of the shown rows.
        /// </summary>
        private bool _showAll = true;

        /// <summary>
        /// Starts in Normal mode with empty filtered and snapshot lists; the master list stays null
        /// until data is loaded.
        /// </summary>
        public CylinderListChangeAccessesLockchartService() :
            base(Types.UI.ListEntityType.CylinderList)
        {
            _listFiltered = new ObservableCollection<CylinderListItemAdapter>();
            _listBySystemCurrent = new ObservableCollection<CylinderListItemAdapter>();
            _dataMode = CylinderListDataMode.Normal;
        }

        /// <summary>
        /// Service lookups are deferred to first use, so ServiceLocator only has to provide them
        /// once a list is built or a node is opened.
        /// </summary>
        private ICylindersService CylindersService
        {
            get
            {
                if (_cylindersService == null)
                {
                    _cylindersService = ServiceLocator.Current.GetService<ICylindersService>();
                }
                return _cylindersService;
            }
        }

        private ICylinderGroupsService CylinderGroupsService
        {
            get
            {
                if (_cylinderGroupsService == null)
                {
                    _cylinderGroupsService = ServiceLocator.Current.GetService<ICylinderGroupsService>();
                }
                return _cylinderGroupsService;
            }
        }

        /// <summary>
        /// Switches the mode and supplies the list used in Filtered mode. baseList is kept by
        /// reference while _listBySystemCurrent receives its own copy of the rows, so later edits
        /// of the filtered list leave the snapshot intact. Calling with Normal also replaces both
        /// lists, though Normal-mode code reads neither.
        /// </summary>
        public void SetDataMode(ObservableCollection<CylinderListItemAdapter> baseList, CylinderListDataMode dataMode)
        {
            _listFiltered = baseList;

            // Clears the existing snapshot collection rather than replacing it, then copies the
            // rows in order.
            _listBySystemCurrent.Clear();
            for (int i = 0; i < baseList.Count; i++)
            {
                _listBySystemCurrent.Add(baseList[i]);
            }
            _dataMode = dataMode;
        }

        /// <summary>
        /// Returns the rows to display. In Normal mode it loads data if needed and rebuilds
        /// Entities only when something changed; otherwise the current Entities are returned as
        /// they are. In Filtered mode every argument is ignored and _listFiltered is returned.
        /// idSystem only matters when a load happens, since LoadData returns at once while
        /// DataLoaded is set.
        /// </summary>
        public ObservableCollection<CylinderListItemAdapter> GetCylinderListBySystem(int idSystem, bool showAll, bool reset, bool showOnlyElectronic, bool initial,bool changingAccesses = false)
        {
            if (_dataMode == CylinderListDataMode.Normal)
            {
                // initial forces a reload from the services even if data was already loaded by
                // this instance.
                if (initial)
                {
                    DataLoaded = false;
                }

                // Captured before LoadData sets DataLoaded, so a fresh load counts as a change.
                bool reloaded = !DataLoaded;
                LoadData(idSystem);

                bool change = reloaded;

                // A flip of showAll or showOnlyElectronic since the previous call also counts as a
                // change; the new values are stored either way.
                if (_showAll != showAll)
                {
                    change = true;
                }
                _showAll = showAll;

                if (_isSystemAuxiliar != showOnlyElectronic)
                {
                    change = true;
                }
                _isSystemAuxiliar = showOnlyElectronic;


                // reset forces a rebuild even when nothing else changed; both operands are bools,
                // so the non-short-circuit & gives the same result as &&.
                if (change == false & reset == true)
                {
                    change = true;
                }



                // Two separate rebuilds follow and only one runs, chosen by _isSystemAuxiliar;
                // each begins with ClearEntities.
                if (change && _dataMode == CylinderListDataMode.Normal)
                {
                    // Full rebuild: each master row's fate is held in add, which starts true and
                    // can be turned off by the access-change checks and the status filter below.
                    // Grouped rows inserted under an opened group during this loop are reached
                    // later by the same loop, because its bound is read on every pass.
                    if (_isSystemAuxiliar == false)
                    {
                        ClearEntities();

                        for (int i = 0; i < _cylinderListBySystem.Count; i++)
                        {
                            bool add = true;
                            // A row matching an existing entity by ID and ItemType replaces that
                            // entity in place and clears add, though the group check below
                            // reassigns add outright.
                            for (int j = 0; j < Entities.Count; j++)
                            {
                                if (Entities[j].ID.ID == _cylinderListBySystem[i].ID.ID && Entities[j].ID.ItemType == _cylinderListBySystem[i].ID.ItemType)
                                {
                                    add = false;
                                    Entities[j] = _cylinderListBySystem[i];
                                    break;
                                }
                            }

                            // With changingAccesses, only rows that can take electronic accesses
                            // stay: a group needs at least one qualifying cylinder, and any other
                            // row is checked on its own.
                            if (changingAccesses)
                            {
                                #region Groups


                                // The group stays only if some cylinder in it is InStock or
                                // Installed, passes ReturnMechanickOnly, has type EE, E_, _E, EM
                                // or ME and is not CylinderPending; the loop stops at the first
                                // such cylinder.
                                if (_cylinderListBySystem[i].Type == CylinderListItemTypeType.G)
                                {
                                    bool electronicCylindersA = false;
                                    var cg = CylinderGroupsService.GetCylinderGroupByID(_cylinderListBySystem[i].IDSystem, _cylinderListBySystem[i].ID.ID);
                                    var groupCylinders = CylindersService.GetCylindersByCylinderGroup(cg);
                                    for (int j2 = 0; j2 < groupCylinders.Count; j2++)
                                    {
                                        if (electronicCylindersA)
                                        {
                                            break;
                                        }

                                        if (groupCylinders[j2].Status == CylinderStatus.InStock || groupCylinders[j2].Status == CylinderStatus.Installed)
                                        {
                                            if (ReturnMechanickOnly(null, groupCylinders[j2]))
                                            {
                                                if (groupCylinders[j2].Type == CylinderType.EE || groupCylinders[j2].Type == CylinderType.E_ || groupCylinders[j2].Type == CylinderType._E || groupCylinders[j2].Type == CylinderType.EM || groupCylinders[j2].Type == CylinderType.ME)
                                                {
                                                    if (groupCylinders[j2].JobElementStatus != Types.Jobs.JobElementStatus.CylinderPending)
                                                    {
                                                        electronicCylindersA = true;
                                                    }
                                                }
                                            }
                                        }
                                    }
                                    // Overwrites add, including a false set by the duplicate check
                                    // above.
                                    add = electronicCylindersA;
                                }
                                #endregion


                                #region CylinderWithCyGroup


                                // Rows not of type G are looked up as cylinders by ID and kept
                                // only when InStock or Installed, not CylinderPending, not of type
                                // MM, M_, _M or None, and accepted by ReturnMechanickOnly.
                                // Example: an Installed EM row whose side A is not Functional
                                // fails ReturnMechanickOnly and is dropped.
                                if (_cylinderListBySystem[i].Type != CylinderListItemTypeType.G)
                                {
                                    var cy = CylindersService.GetCylinderByID(_cylinderListBySystem[i].IDSystem, _cylinderListBySystem[i].ID.ID);

                                    if (_cylinderListBySystem[i].Status == CylinderStatus.InStock || _cylinderListBySystem[i].Status == CylinderStatus.Installed)
                                    {
                                        if (cy.JobElementStatus == Types.Jobs.JobElementStatus.CylinderPending)
                                        {
                                            add = false;
                                        }
                                        else if (_cylinderListBySystem[i].Type == CylinderListItemTypeType.MM || _cylinderListBySystem[i].Type == CylinderListItemTypeType.M_ || _cylinderListBySystem[i].Type == CylinderListItemTypeType._M || _cylinderListBySystem[i].Type == CylinderListItemTypeType.None)
                                        {
                                            add = false;
                                        }
                                        else if (!ReturnMechanickOnly(_cylinderListBySystem[i], null))
                                        {
                                            add = false;
                                        }
                                    }
                                    else
                                    {
                                        add = false;
                                    }
                                }
                                #endregion
                            }


                            #region ShowAllState

                            // With showAll off, standalone and grouped cylinders that are Broken,
                            // Lost or Planned are dropped. Any other row is cast to a group
                            // adapter; if its NodeState is not None, it is set to None when none
                            // of its cylinders is Installed or InStock, while the group row itself
                            // stays.
                            if (!_showAll)
                            {
                                if (_cylinderListBySystem[i].ID.ItemType == CylinderListItemType.CylinderGrouped || _cylinderListBySystem[i].ID.ItemType == CylinderListItemType.Cylinder)
                                {
                                    if (_cylinderListBySystem[i].Status == CylinderStatus.Broken || _cylinderListBySystem[i].Status == CylinderStatus.Lost || _cylinderListBySystem[i].Status == CylinderStatus.Planned)
                                    {
                                        add = false;
                                    }
                                }
                                else
                                {
                                    var cylinderGroup = (CylinderListItemCylinderGroupAdapter)_cylinderListBySystem[i];
                                    if (cylinderGroup.NodeState != ListNodeState.None)
                                    {
                                        var cylinders = CylindersService.GetCylindersByCylinderGroup(cylinderGroup.UnderlyingCylinderGroup);
                                        var qty = cylinders.Count;
                                        var validCylinders = 0;
                                        // validCylinders only needs to reach one, so the loop
                                        // breaks at the first Installed or InStock cylinder.
                                        for (int j = 0; j < qty; j++)
                                        {
                                            if (cylinders[j].Status == CylinderStatus.Installed || cylinders[j].Status == CylinderStatus.InStock)
                                            {
                                                validCylinders++;
                                                break;
                                            }
                                        }

                                        if (validCylinders == 0)
                                        {
                                            cylinderGroup.NodeState = ListNodeState.None;
                                        }
                                    }
                                }
                            }

                            #endregion



                            // After ClearEntities each pass adds at most one entity, so
                            // Entities.Count never exceeds i. Insert is used while it equals i,
                            // which puts the row at the end, and AddEntity is used once earlier
                            // rows were skipped.
                            if (add)
                            {
                                if (Entities.Count >= i)
                                {
                                    Entities.Insert(i, _cylinderListBySystem[i]);
                                }
                                else
                                {
                                    this.AddEntity(_cylinderListBySystem[i]);
                                }
                            }

                            // For an Opened group, cylinders not yet in the master list as grouped
                            // rows are inserted after it at index + 1 + j, where index is the
                            // group's position in Entities. The outer loop then reaches these rows
                            // and filters them like any other, so the group's cylinders stay
                            // listed across rebuilds.
                            var adapter = _cylinderListBySystem[i];
                            if (adapter.ID.ItemType == CylinderListItemType.CylinderGroup)
                            {
                                if (adapter.NodeState == ListNodeState.Opened)
                                {
                                    var cylinders = this.CylindersService.GetCylindersByCylinderGroup(((CylinderListItemCylinderGroupAdapter)adapter).UnderlyingCylinderGroup);
                                    var index = GetIndexOfListOfCylinderGroup((CylinderListItemCylinderGroupAdapter)adapter);
                                    var count = cylinders.Count;
                                    for (int j = 0; j < count; j++)
                                    {
                                        bool inserted = true;
                                        // A cylinder already present anywhere in the master list
                                        // as a CylinderGrouped row is skipped, so repeated
                                        // rebuilds do not duplicate it.
                                        for (int i2 = 0; i2 < _cylinderListBySystem.Count; i2++)
                                        {
                                            if (_cylinderListBySystem[i2].ID.ID == cylinders[j].ID)
                                            {
                                                if (_cylinderListBySystem[i2].ID.ItemType == CylinderListItemType.CylinderGrouped)
                                                {
                                                    inserted = false;
                                                    break;
                                                }
                                            }
                                        }
                                        if (inserted)
                                        {
                                            _cylinderListBySystem.Insert(index + 1 + j, new CylinderListItemCylinderGroupedAdapter(cylinders[j]));
                                        }
                                    }
                                }
                            }

                            // With showAll on, a group previously set to None goes back to Closed
                            // as long as its group reports cylinders, undoing the reset made while
                            // showAll was off.
                            if (_showAll)
                            {
                                var item = _cylinderListBySystem[i];
                                if (item.ID.ItemType == CylinderListItemType.CylinderGroup)
                                {
                                    if (item.NodeState == ListNodeState.None)
                                    {
                                        if (((CylinderListItemCylinderGroupAdapter)item).UnderlyingCylinderGroup.CylinderQty > 0)
                                        {
                                            item.NodeState = ListNodeState.Closed;
                                        }
                                    }
                                }
                            }
                        }
                    }

                    // Electronic-only rebuild: every group row is shown, while standalone and
                    // grouped cylinders are shown only when IsElectronic holds and, with showAll
                    // off, when they are InStock or Installed. changingAccesses and the
                    // Opened-group expansion are not applied here.
                    if (_isSystemAuxiliar == true)
                    {
                        ClearEntities();

                        for (int i = 0; i < _cylinderListBySystem.Count; i++)
                        {
                            if (_cylinderListBySystem[i].ID.ItemType == CylinderListItemType.CylinderGroup)
                            {
                                var item = _cylinderListBySystem[i];
                                var cylinders = this.CylindersService.GetCylindersByCylinderGroup(((CylinderListItemCylinderGroupAdapter)item).UnderlyingCylinderGroup);
                                // Counts cylinders that are not electronic; with showAll off, only
                                // non-electronic ones that are Broken, Lost or Planned are
                                // counted. When the count equals the group size, NodeState becomes
                                // None: for example a group of 3 non-electronic cylinders with
                                // showAll on, or an empty group, where 0 equals 0.
                                var electronicCylindersA = 0;
                                foreach (var cl in cylinders)
                                {
                                    if (!_showAll)
                                    {
                                        if (cl.Status == CylinderStatus.Broken || cl.Status == CylinderStatus.Lost || cl.Status == CylinderStatus.Planned)
                                        {
                                            if (!new Utils.Cylinders.CylinderUtils().IsElectronic(cl))
                                            {
                                                electronicCylindersA++;
                                            }
                                        }
                                    }
                                    else
                                    {
                                        if (!new Utils.Cylinders.CylinderUtils().IsElectronic(cl))
                                        {
                                            electronicCylindersA++;
                                        }
                                    }
                                }
                                if (electronicCylindersA == cylinders.Count)
                                {
                                    item.NodeState = ListNodeState.None;
                                }
                                // Same append pattern as the full rebuild: each pass adds at most
                                // one row, so Entities.Count never exceeds i.
                                if (Entities.Count >= i)
                                {
                                    Entities.Insert(i, item);

                                }
                                else
                                {
                                    this.AddEntity(item);
                                }
                            }

                            if (_cylinderListBySystem[i].ID.ItemType == CylinderListItemType.Cylinder)
                            {
                                if (new Utils.Cylinders.CylinderUtils().IsElectronic(((CylinderListItemCylinderAdapter)_cylinderListBySystem[i]).UnderlyingCylinder))
                                {
                                    if (!_showAll)
                                    {
                                        if (_cylinderListBySystem[i].Status == CylinderStatus.InStock || _cylinderListBySystem[i].Status == CylinderStatus.Installed)
                                        {
                                            if (Entities.Count >= i)
                                            {
                                                Entities.Insert(i, _cylinderListBySystem[i]);
                                            }
                                            else
                                            {
                                                this.AddEntity(_cylinderListBySystem[i]);
                                            }
                                        }
                                    }
                                    else
                                    {
                                        if (Entities.Count >= i)
                                        {
                                            Entities.Insert(i, _cylinderListBySystem[i]);
                                        }
                                        else
                                        {
                                            this.AddEntity(_cylinderListBySystem[i]);
                                        }
                                    }
                                }
                            }

                            if (_cylinderListBySystem[i].ID.ItemType == CylinderListItemType.CylinderGrouped)
                            {
                                if (new Utils.Cylinders.CylinderUtils().IsElectronic(((CylinderListItemCylinderGroupedAdapter)_cylinderListBySystem[i]).UnderlyingCylinder))
                                {
                                    if (!_showAll)
                                    {
                                        if (_cylinderListBySystem[i].Status == CylinderStatus.InStock || _cylinderListBySystem[i].Status == CylinderStatus.Installed)
                                        {
                                            if (Entities.Count >= i)
                                            {
                                                Entities.Insert(i, _cylinderListBySystem[i]);
                                            }
                                            else
                                            {
                                                this.AddEntity(_cylinderListBySystem[i]);
                                            }
                                        }
                                    }
                                    else
                                    {
                                        if (Entities.Count >= i)
                                        {
                                            Entities.Insert(i, _cylinderListBySystem[i]);
                                        }
                                        else
                                        {
                                            this.AddEntity(_cylinderListBySystem[i]);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                // Returned whether or not a rebuild ran.
                return this.Entities;
            }
            else
            {
                // Filtered mode: the caller-supplied list as left by OpenNode and CloseNode.
                return _listFiltered;
            }
        }

        /// <summary>
        /// Expands a group. In Normal mode, grouped rows for its cylinders are added to the master
        /// list and to Entities directly below the group. In Filtered mode, matching grouped rows
        /// from the snapshot are put back below it in _listFiltered. A group with no cylinders only
        /// has its NodeState set to None. Exceptions are logged and reported through a localized
        /// error dialog rather than thrown.
        /// </summary>
        public void OpenNode(CylinderListItemCylinderGroupAdapter cylinderGroupAdapter)
        {
            try
            {
                var g = cylinderGroupAdapter.UnderlyingCylinderGroup;
                int idx = -1;
                if (g.CylinderQty == 0)
                {
                    if (cylinderGroupAdapter.NodeState != ListNodeState.None)
                    {
                        cylinderGroupAdapter.NodeState = ListNodeState.None;
                    }
                }

                if (g.CylinderQty > 0)
                {
                    if (_dataMode == CylinderListDataMode.Normal)
                    {
                        // idx is the group's row in Entities; the inserts into both lists follow
                        // the cylinders' order as returned by the service.
                        var cs = this.CylindersService.GetCylindersByCylinderGroup(g);

                        idx = GetIndexOfListOfCylinderGroup(cylinderGroupAdapter);
                        var groupCylinderCount = cs.Count;
                        var indexInsert = 0;
                        for (int i = 0; i < groupCylinderCount; i++)
                        {
                            bool electronic = true;
                            int positionFather = -1;
                            // Finds the group's row in the master list and checks whether this
                            // cylinder already has a grouped row there; a new grouped adapter is
                            // inserted at positionFather + 1 + i only when it does not.
                            for (int j = 0; j < _cylinderListBySystem.Count; j++)
                            {
                                if (_cylinderListBySystem[j].ID.ID == cylinderGroupAdapter.ID.ID)
                                {
                                    if (_cylinderListBySystem[j].ID.ItemType == CylinderListItemType.CylinderGroup)
                                    {
                                        positionFather = j;
                                    }
                                }

                                if (_cylinderListBySystem[j].ID.ID == cs[i].ID)
                                {
                                    if (_cylinderListBySystem[j].ID.ItemType == CylinderListItemType.CylinderGrouped)
                                    {
                                        electronic = false;
                                        break;
                                    }
                                }
                            }


                            if (electronic)
                            {
                                _cylinderListBySystem.Insert(positionFather + 1 + i, new CylinderListItemCylinderGroupedAdapter(cs[i]));
                            }


                            // Entities gets a new adapter, separate from the one put in the master
                            // list. With showAll on, cylinder i goes to idx + 1 + i. With showAll
                            // off, only InStock or Installed cylinders are inserted, packed by
                            // indexInsert: for a group holding Installed, Lost, InStock, the two
                            // rows go to idx + 1 and idx + 2.
                            if (_showAll)
                            {
                                InsertEntity(idx + 1 + i, new CylinderListItemCylinderGroupedAdapter(cs[i]));
                            }
                            else
                            {
                                if (cs[i].Status == CylinderStatus.InStock || cs[i].Status == CylinderStatus.Installed)
                                {
                                    InsertEntity(idx + 1 + indexInsert, new CylinderListItemCylinderGroupedAdapter(cs[i]));
                                    indexInsert++;
                                }
                            }
                        }


                        // The group is marked Opened when showAll is on, or otherwise only if at
                        // least one row was inserted; with showAll off and no qualifying cylinder,
                        // its state is left as it was.
                        if (_showAll)
                        {
                            if (g.CylinderQty > 0)
                            {
                                if (cylinderGroupAdapter.NodeState != ListNodeState.Opened)
                                {
                                    cylinderGroupAdapter.NodeState = ListNodeState.Opened;
                                }
                            }
                        }
                        else
                        {
                            if (indexInsert > 0)
                            {
                                if (cylinderGroupAdapter.NodeState != ListNodeState.Opened)
                                {
                                    cylinderGroupAdapter.NodeState = ListNodeState.Opened;
                                }
                            }
                        }
                    }

                    // Filtered mode: snapshot rows whose cylinder belongs to this group are placed
                    // right after the group's row, in snapshot order. When the next row is already
                    // the same grouped cylinder it is replaced instead, so rows already present in
                    // the same order are not duplicated. NodeState is not changed in this mode.
                    if (_dataMode == CylinderListDataMode.Filtered)
                    {
                        idx = GetIndexOfListOfCylinderGroup(cylinderGroupAdapter);

                        for (int i = 0; i < _listBySystemCurrent.Count; i++)
                        {
                            if (_listBySystemCurrent[i].ID.ItemType == CylinderListItemType.CylinderGrouped)
                            {
                                if (((CylinderListItemCylinderGroupedAdapter)_listBySystemCurrent[i]).UnderlyingCylinder.IDCylinderGroup == cylinderGroupAdapter.ID.ID)
                                {
                                    // At or past the end of the list, Insert appends.
                                    if (this._listFiltered.Count <= idx + 1)
                                    {
                                        this._listFiltered.Insert(idx + 1, _listBySystemCurrent[i]);
                                    }
                                    else
                                    {
                                        if (_listFiltered[idx + 1].ID.ID == _listBySystemCurrent[i].ID.ID && _listFiltered[idx + 1].ID.ItemType == CylinderListItemType.CylinderGrouped)
                                        {
                                            _listFiltered[idx + 1] = _listBySystemCurrent[i];
                                        }
                                        else
                                        {
                                            this._listFiltered.Insert(idx + 1, _listBySystemCurrent[i]);
                                        }
                                    }
                                    // Advancing idx keeps the group's rows in snapshot order
                                    // instead of stacking each new one directly under the group.
                                    idx++;
                                }
                            }
                        }
                    }
                }

                // Sent in either mode once the lists are updated.
                MessageManager.Process(new FocusToLockchartRequestMessage());
            }
            catch (Exception ex)
            {
                // Errors are logged and shown with a localized message; rows changed before the
                // failure stay changed.
                LogManager.LogException(ex);
                MessageDialogManager.ShowError(LanguageManager["ListOnlyElectronic.Error"]);
            }
        }

        /// <summary>
        /// Collapses a group by removing the grouped rows that directly follow it. The count is
        /// taken from the shown list, up to the next group, standalone cylinder or the end. Normal
        /// mode also marks the group Closed in the master list and removes its following rows
        /// there. Filtered mode marks the row in _listFiltered Closed.
        /// </summary>
        public void CloseNode(CylinderListItemCylinderGroupAdapter cylinderGroupAdapter)
        {
            try
            {
                var g = cylinderGroupAdapter.UnderlyingCylinderGroup;

                // In Normal mode this is a reference lookup in Entities; in Filtered mode it is a
                // match by ID and ItemType.
                var index = GetIndexOfListOfCylinderGroup(cylinderGroupAdapter);

                int count = 0;

                // In Normal mode the count is taken from Entities, the list that is displayed.
                IList<CylinderListItemAdapter> shown = _dataMode == CylinderListDataMode.Normal ? Entities : _listFiltered;
                // Counting stops at the first group or standalone cylinder row, so only
                // consecutive rows after the group count; rows Group, Grouped, Grouped, Cylinder
                // give count 2.
                for (int i = index + 1; i < shown.Count; i++)
                {
                    var item = shown[i];

                    if (item.ID.ItemType == CylinderListItemType.CylinderGroup || item.ID.ItemType == CylinderListItemType.Cylinder)
                    {
                        break;
                    }
                    else
                    {
                        count++;
                    }
                }

                // The master list is cleaned separately because it can hold grouped rows under the
                // group that the shown list filtered out; all of them are removed, then count rows
                // are removed from Entities.
                if (_dataMode == CylinderListDataMode.Normal)
                {
                    for (int i = 0; i < _cylinderListBySystem.Count; i++)
                    {
                        bool close = false;
                        if (_cylinderListBySystem[i].ID.ID == cylinderGroupAdapter.ID.ID)
                        {
                            if (_cylinderListBySystem[i].ID.ItemType == CylinderListItemType.CylinderGroup)
                            {
                                _cylinderListBySystem[i].NodeState = ListNodeState.Closed;
                                close = true;
                            }
                        }

                        if (close)
                        {
                            // Removes every following row up to the next group or standalone
                            // cylinder, then stops searching the master list.
                            while (i + 1 < _cylinderListBySystem.Count)
                            {
                                var siguiente = _cylinderListBySystem[i + 1];
                                if (siguiente.ID.ItemType == CylinderListItemType.CylinderGroup || siguiente.ID.ItemType == CylinderListItemType.Cylinder)
                                {
                                    break;
                                }
                                _cylinderListBySystem.RemoveAt(i + 1);
                            }
                            break;
                        }
                    }
                    // Removes count rows starting just after the group's position in Entities.
                    RemoveEntitiesAt(index + 1, count);
                }

                if (_dataMode == CylinderListDataMode.Filtered)
                {
                    for (int i = 0; i < count; i++)
                    {
                        _listFiltered.RemoveAt(index + 1);
                    }

                    // The group's index found before the removals is still valid, because every
                    // removed row lay after it.
                    _listFiltered[index].NodeState = ListNodeState.Closed;
                }

                MessageManager.Process(new FocusToLockchartRequestMessage());
            }
            catch (Exception ex)
            {
                LogManager.LogException(ex);
                MessageDialogManager.ShowError(LanguageManager["ListOnlyElectronic.Error"]);
            }
        }

        /// <summary>
        /// Marks data as not loaded. With forceReload, the master list and Entities are rebuilt
        /// now. Otherwise Entities are only cleared, and the next GetCylinderListBySystem call
        /// reloads, which also counts as a change there.
        /// </summary>
        public void Reset(int idSystem, bool forceReload)
        {
            this.DataLoaded = false;
            if (forceReload)
            {
                this.LoadData(idSystem);
            }
            else
            {
                this.ClearEntities();
            }
        }

        /// <summary>
        /// Builds the master list and Entities for a system, and does nothing while DataLoaded is
        /// set. Cylinders with IDCylinderGroup 0 become standalone rows and every group becomes a
        /// group row; grouped cylinders are not added here. LoadingData is true during the load and
        /// reset in finally, and DataLoaded becomes true only if every step succeeds.
        /// </summary>
        private void LoadData(int idSystem)
        {
            if (DataLoaded)
            {
                return;
            }

            try
            {
                LoadingData = true;
                var cs = this.CylindersService.GetCylindersBySystem(idSystem);

                ClearEntities();

                ObservableCollection<CylinderListItemAdapter> items = new ObservableCollection<CylinderListItemAdapter>();

                List<CylinderListItemAdapter> _entities = new List<CylinderListItemAdapter>();

                var count = cs.Count;

                for (int i = 0; i < count; i++)
                {
                    if (cs[i].IDCylinderGroup == 0)
                    {
                        var ca = new CylinderListItemCylinderAdapter(cs[i]);
                        items.Add(ca);
                    }
                }

                var cgs = this.CylinderGroupsService.GetCylinderGroupsBySystem(idSystem);
                var cylinderGroupCount = cgs.Count;
                for (int i = 0; i < cylinderGroupCount; i++)
                {
                    var cga = new CylinderListItemCylinderGroupAdapter(cgs[i]);
                    items.Add(cga);
                }

                // OrderBy is a stable sort, so rows with equal Position keep their insertion
                // order: standalone cylinders before groups, each in service order.
                _entities = items.OrderBy(x => x.Position).ToList();

                // A new collection replaces the master list, dropping grouped rows inserted by
                // earlier open operations; each row is also added to Entities in the same order,
                // so both lists start aligned.
                _cylinderListBySystem = new ObservableCollection<CylinderListItemAdapter>();
                for (int i = 0; i < _entities.Count; i++)
                {
                    _cylinderListBySystem.Add(_entities[i]);
                    AddEntity(_entities[i]);
                }

                this.DataLoaded = true;
            }
            finally
            {
                LoadingData = false;
            }
        }

        /// <summary>
        /// Returns the group's row index in the shown list, or -1 when it is absent. Normal mode
        /// compares by reference in Entities. Filtered mode first matches ID and ItemType, so an
        /// equal row from another adapter instance is found, then falls back to a reference
        /// IndexOf.
        /// </summary>
        private int GetIndexOfListOfCylinderGroup(CylinderListItemCylinderGroupAdapter cylinderGroupAdapter)
        {
            if (_dataMode == CylinderListDataMode.Normal)
            {
                return this.Entities.IndexOf(cylinderGroupAdapter);
            }
            else
            {
                for (int i = 0; i < _listFiltered.Count; i++)
                {
                    if (_listFiltered[i].ID.ID == cylinderGroupAdapter.ID.ID)
                    {
                        if (_listFiltered[i].ID.ItemType == cylinderGroupAdapter.ID.ItemType)
                        {
                            return i;
                        }
                    }
                }
                return _listFiltered.IndexOf(cylinderGroupAdapter);
            }
        }

        /// <summary>
        /// Returns false only when an electronic side that the type calls for is not set up: EE
        /// needs side A or side B, EM and E_ need side A, ME and _E need side B, and every other
        /// type passes. When an adapter is given, it is used and the cylinder is ignored; with both
        /// null the result is true. Example: an EE cylinder with side A not Functional but side B
        /// Functional passes.
        /// </summary>
        private bool ReturnMechanickOnly(CylinderListItemAdapter adapter, Cylinder cylinder)
        {
            if (adapter != null)
            {
                switch (adapter.Type)
                {
                    case CylinderListItemTypeType.EE:
                        if (!ReturnMechanickOnlyCylinderCode(adapter, null, LockchartAccessSide.A))
                        {
                            if (!ReturnMechanickOnlyCylinderCode(adapter, null, LockchartAccessSide.B))
                            {
                                return false;
                            }
                        }

                        break;
                    case CylinderListItemTypeType.EM:
                    case CylinderListItemTypeType.E_:
                        if (!ReturnMechanickOnlyCylinderCode(adapter, null, LockchartAccessSide.A))
                        {
                            return false;
                        }

                        break;
                    case CylinderListItemTypeType.ME:
                    case CylinderListItemTypeType._E:
                        if (!ReturnMechanickOnlyCylinderCode(adapter, null, LockchartAccessSide.B))
                        {
                            return false;
                        }

                        break;
                    default:
                        break;
                }
                return true;
            }
            if (cylinder != null)
            {
                switch (cylinder.Type)
                {
                    case CylinderType.EE:
                        if (!ReturnMechanickOnlyCylinderCode(null, cylinder, LockchartAccessSide.A))
                        {
                            if (!ReturnMechanickOnlyCylinderCode(null, cylinder, LockchartAccessSide.B))
                            {
                                return false;
                            }
                        }

                        break;
                    case CylinderType.EM:
                    case CylinderType.E_:
                        if (!ReturnMechanickOnlyCylinderCode(null, cylinder, LockchartAccessSide.A))
                        {
                            return false;
                        }

                        break;
                    case CylinderType.ME:
                    case CylinderType._E:
                        if (!ReturnMechanickOnlyCylinderCode(null, cylinder, LockchartAccessSide.B))
                        {
                            return false;
                        }

                        break;
                    default:
                        break;
                }
            }

            return true;
        }

        /// <summary>
        /// Returns true when the given side is in Functional programming mode and its CLIQ group
        /// and UID are both above zero, otherwise false. An adapter is resolved by searching all
        /// cylinders of its system for its ID; a given cylinder takes precedence, and if neither
        /// yields a cylinder the result is false. Example: side A Functional with CLIQGroupA 3 and
        /// CLIQUIDA 0 returns false.
        /// </summary>
        private bool ReturnMechanickOnlyCylinderCode(CylinderListItemAdapter adapter, Cylinder cylinder, LockchartAccessSide side)
        {
            Cylinder cy = null;
            if (adapter != null)
            {
                cy = this.CylindersService.GetCylindersBySystem(adapter.IDSystem).Where(x => x.ID == adapter.ID.ID).FirstOrDefault();
            }
            if (cylinder != null)
            {
                cy = cylinder;
            }

            if (cy == null)
            {
                return false;
            }

            // Set when the checked side is not usable; a side value other than A or B leaves it
            // false, so the method returns true.
            var mechaOnly = false;
            if (side == LockchartAccessSide.A)
            {
                if (cy.ProgrammedModeA != CLIQApi.Types.CLIQAPIProgrammingMode.Functional || cy.CLIQGroupA <= 0 || cy.CLIQUIDA <= 0)
                {
                    mechaOnly = true;
                }
            }
            if (side == LockchartAccessSide.B)
            {
                if (cy.ProgrammedModeB != CLIQApi.Types.CLIQAPIProgrammingMode.Functional || cy.CLIQGroupB <= 0 || cy.CLIQUIDB <= 0)
                {
                    mechaOnly = true;
                }
            }

            if (mechaOnly)
            {
                return false;
            }

            return true;
        }
    }
}
