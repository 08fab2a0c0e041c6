/*
 * Maintains the flat, display-ordered list of a system's cylinders and cylinder groups, in which a
 * group row can be opened to show its member cylinders as rows directly beneath it and closed to
 * hide them again. Data is read from the cylinder and cylinder group services into two parallel
 * lists: the inherited Entities collection that is displayed, and GroupedCylindersNodes, a
 * Position-ordered tree list that also records which groups are open and which member rows exist.
 * LoadCylinderListData must fill both before most other methods run, and it does nothing while
 * DataLoaded is true, so callers clear that flag to force a reread. GetCylinderListBySystem then
 * hides inactive rows or rebuilds Entities from the tree, and the create, delete and update
 * methods patch both lists for single changes. In Filtered mode, set by SetDataMode, opening and
 * closing act on a caller-supplied collection instead, with a snapshot copy as the source of
 * member rows.
 */
namespace ElvoTor.Services
{
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;

    using ElvoTor.DataModel;
    using ElvoTor.DataModel.Lists.CylinderList;
    using ElvoTor.Services.Base;
    using ElvoTor.Services.Interfaces;
    using ElvoTor.Types.Cylinders;
    using ElvoTor.Types.Lists;
    using ElvoTor.Types.Lockchart;
    using ElvoTor.Types.UI;
    using ElvoTor.Utils;
    using ElvoTor.Utils.DependencyInjection;

    /// <summary>
    /// Item kinds seen in the lists are Cylinder (a cylinder with no group), CylinderGroup (an
    /// expandable group row) and CylinderGrouped (a member cylinder shown under its open group).
    /// Several methods treat every item that is neither Cylinder nor CylinderGroup as a child row
    /// of the group above it, and cast every item that is not a cylinder kind to the group adapter.
    /// </summary>
    public class CylinderListService : DataServiceBase<CylinderListItemAdapter, CylinderListItemID>, ICylinderListService
    {
        // Private Service variables
        private ICylindersService _SV_CylindersService;
        /// <summary>
        /// Resolved from the ServiceLocator on first access and cached in the field, so later calls
        /// reuse the same instance.
        /// </summary>
        protected ICylindersService CylindersService
        {
            get
            {
                if (_SV_CylindersService == null)
                {
                    this._SV_CylindersService = ServiceLocator.Current.GetService<ICylindersService>();
                }
                return this._SV_CylindersService;
            }            
        }

        private ICylinderGroupsService _SV_CylinderGroupsService;
        /// <summary>
        /// Same lazy lookup and caching as CylindersService, but private to this class.
        /// </summary>
        private ICylinderGroupsService CylinderGroupsService
        {
            get
            {
                if (_SV_CylinderGroupsService == null)
                {
                    this._SV_CylinderGroupsService = ServiceLocator.Current.GetService<ICylinderGroupsService>();
                }
                return this._SV_CylinderGroupsService;
            }
        }

        // Private Control variables
        private ObservableCollection<CylinderListItemAdapter> CylinderListFilter; 
        /// <summary>
        /// Selects which collection GetEntityIndex, OpenNode and CloseNode work on: Entities in
        /// Normal mode, CylinderListFilter otherwise.
        /// </summary>
        private CylinderListDataMode ListDataMode;
        /// <summary>
        /// Copy of the items passed to SetDataMode; Filtered-mode OpenNode takes member rows from
        /// here, so they can be reinserted after CloseNode has removed them from
        /// CylinderListFilter.
        /// </summary>
        private ObservableCollection<CylinderListItemAdapter> UnfilteredCylinderList;
        /// <summary>
        /// Null until LoadCylinderListData runs and replaced with a new list on every load;
        /// DeleteCylinder, DeleteCylinderGroup, CreateMultipleCylinder and the Normal-mode open and
        /// close paths dereference it without a null check, so the list must be loaded first.
        /// </summary>
        private List<CylinderListItemAdapter> GroupedCylindersNodes;

        /// <summary>
        /// Last filter state seen by GetCylinderListBySystem; a change from this value is what
        /// makes that method reapply the filter, and UpdateCylinderGroup and Reset read it to
        /// request the same filter again.
        /// </summary>
        private bool showAllElements;

        /// <summary>
        /// Starts in Normal mode with every element shown; the tree list stays null until the first
        /// load.
        /// </summary>
        public CylinderListService()
            : base(ListEntityType.CylinderList)
        {
            this.CylinderListFilter = new ObservableCollection<CylinderListItemAdapter>();
            this.UnfilteredCylinderList = new ObservableCollection<CylinderListItemAdapter>();
            this.ListDataMode = CylinderListDataMode.Normal;
            this.showAllElements = true;
        }
        /// <summary>
        /// Returns the inherited Entities collection itself, edited in place, not a copy. The
        /// filter work runs only in Normal mode and only when the show-all choice differs from the
        /// previous call or reset is true; otherwise the loaded rows are returned unchanged apart
        /// from sorting the tree.
        /// </summary>
        public ObservableCollection<CylinderListItemAdapter> GetCylinderListBySystem(int idSystem, SelectionKeyCylinderStates selectedFilterStates, bool reset)
        {
            // Reads from the services only when DataLoaded is false; otherwise the current lists
            // are kept.
            this.LoadCylinderListData(idSystem);

            bool applyFilter = false;
            // Any value other than AllElements is treated as the active-only view.
            bool showAll = (selectedFilterStates == SelectionKeyCylinderStates.AllElements) ? true : false;
            if (this.showAllElements != showAll)
            {
                applyFilter = true;
            }
            this.showAllElements = showAll;

            // Single & on two bools evaluates both sides; the effect is applyFilter = applyFilter
            // || reset.
            if ((!applyFilter) & reset)
            {
                applyFilter = true;
            }

            // The tree is kept in Position order so the rebuild below inserts rows in display
            // order; List.Sort is not stable, so nodes with equal Position may swap.
            this.GroupedCylindersNodes.Sort((item1, item2) => item1.Position.CompareTo(item2.Position));
            if(applyFilter && (this.ListDataMode == CylinderListDataMode.Normal))
            {
                // Active-only view: removes rows from Entities without touching the tree, so
                // switching back to show-all can restore them from the tree.
                if(!this.showAllElements)
                {
                    // Hide the elements that have no installed or in-stock cylinder
                    var invisibleElements = new ObservableCollection<CylinderListItemAdapter>();
                    for(int i=0; i<this.Entities.Count; i++)
                    {
                        // Cylinder rows, grouped or not, are hidden when their status is Broken,
                        // Lost or Planned; every other status keeps them.
                        if(this.Entities[i].ID.ItemType == CylinderListItemType.CylinderGrouped ||
                            this.Entities[i].ID.ItemType == CylinderListItemType.Cylinder)
                        {
                            if (this.Entities[i].Status == CylinderStatus.Broken ||
                                    this.Entities[i].Status == CylinderStatus.Lost ||
                                    this.Entities[i].Status == CylinderStatus.Planned)
                            {
                                invisibleElements.Add(this.Entities[i]);
                            }
                        }
                        else
                        {
                            // Any row that is not a cylinder kind is assumed to be a group
                            // adapter; the cast throws if another type appears.
                            var node = (CylinderListItemCylinderGroupAdapter)this.Entities[i];
                            // Groups in state None are kept regardless of contents; other groups
                            // are hidden when none of their cylinders is InStock or Installed.
                            if(node.NodeState != ListNodeState.None)
                            {
                                var cylinders = this.CylindersService.GetCylindersByCylinderGroup(node.UnderlyingCylinderGroup);
                                int cyls = cylinders.Count;
                                int installeds = 0;
                                for (int j=0; j < cyls; j++)
                                {
                                    if(cylinders[j].Status == CylinderStatus.InStock || cylinders[j].Status == CylinderStatus.Installed)
                                    {
                                        installeds++;
                                        // Stops at the first active cylinder, so installeds is
                                        // only ever 0 or 1 and acts as a found flag.
                                        break;
                                    }
                                }
                                if(installeds == 0)
                                {
                                    invisibleElements.Add(node);
                                }
                            }
                        }
                    }

                    // Removal is deferred to this second loop so the index-based scan over
                    // Entities above is not disturbed by shifting items.
                    foreach(var elem in invisibleElements)
                    {
                        this.RemoveEntity(elem);
                    }
                }
                else
                {
                    // Show-all view: walks the tree in order and makes Entities match it. The loop
                    // re-reads Count, so member nodes inserted into the tree during an iteration
                    // are visited in later iterations and placed into Entities at the same index.
                    for (int i = 0; i < this.GroupedCylindersNodes.Count; i++)
                    {
                        // alreadyExists is cleared when an entity with the same ID and item type
                        // is found and replaced by the tree's instance; if it stays true the node
                        // is missing from Entities and is inserted at index i below.
                        bool alreadyExists = true;
                        for (int j = 0; j < this.Entities.Count; j++)
                        {
                            if (this.Entities[j].ID.ID == this.GroupedCylindersNodes[i].ID.ID)
                            {
                                if (this.Entities[j].ID.ItemType == this.GroupedCylindersNodes[i].ID.ItemType)
                                {
                                    alreadyExists = false;
                                    this.Entities[j] = this.GroupedCylindersNodes[i];
                                    break;
                                }
                            }
                        }
                        var node = this.GroupedCylindersNodes[i];

                        if (node.ID.ItemType == CylinderListItemType.CylinderGroup)
                        {
                            if (node.NodeState == ListNodeState.Opened)
                            {
                                // For an open group, member nodes not yet in the tree are inserted
                                // after the group's Entities index. Example: group at index 2 with
                                // three cylinders puts them at 3, 4 and 5, and iterations i = 3 to
                                // 5 then copy them into Entities.
                                var cylinderList = this.CylindersService.GetCylindersByCylinderGroup(((CylinderListItemCylinderGroupAdapter)node).UnderlyingCylinderGroup);
                                int parentIndex = this.GetEntityIndex((CylinderListItemCylinderGroupAdapter)node);

                                int cntCylinders = cylinderList.Count;
                                for (int j = 0; j < cntCylinders; j++)
                                {
                                    bool alreadyExistsGrouped = true;
                                    for (int k = 0; k < this.GroupedCylindersNodes.Count; k++)
                                    {
                                        // A cylinder counts as present only when a CylinderGrouped
                                        // node with its ID exists; a standalone Cylinder node with
                                        // the same ID does not stop the insertion.
                                        if (this.GroupedCylindersNodes[k].ID.ID == cylinderList[j].ID)
                                        {
                                            if (this.GroupedCylindersNodes[k].ID.ItemType == CylinderListItemType.CylinderGrouped)
                                            {
                                                alreadyExistsGrouped = false;
                                                break;
                                            }
                                        }
                                    }
                                    if (alreadyExistsGrouped)
                                    {
                                        this.GroupedCylindersNodes.Insert(parentIndex + 1 + j, new CylinderListItemCylinderGroupedAdapter(cylinderList[j]));
                                    }
                                }
                            }
                        }
                        // A group in state None that now has members is set to Closed, so it shows
                        // as collapsible but stays collapsed.
                        if (node.ID.ItemType == CylinderListItemType.CylinderGroup)
                        {
                            if (node.NodeState == ListNodeState.None)
                            {
                                if (((CylinderListItemCylinderGroupAdapter)node).UnderlyingCylinderGroup.CylinderQty > 0)
                                {
                                    node.NodeState = ListNodeState.Closed;
                                }
                            }
                        }
                        if (alreadyExists)
                        {
                            // Inserting at i keeps the first i + 1 entries of Entities in the same
                            // order as the tree.
                            this.Entities.Insert(i, this.GroupedCylindersNodes[i]);
                        }
                    }
                }
            }
            return this.Entities;
        }
        /// <summary>
        /// Builds a fresh list from the services without reading or changing the cached lists or
        /// DataLoaded. All cylinders of the system become plain Cylinder adapters, including those
        /// that belong to a group, followed by the groups.
        /// </summary>
        public List<CylinderListItemAdapter> GetFullCylinderListBySystem(int idSystem)
        {
            var list = new ObservableCollection<CylinderListItemAdapter>();

            var cylinders = this.CylindersService.GetCylindersBySystem(idSystem);
            var groupedCylinderList = new List<CylinderListItemAdapter>();

            for (int i = 0; i < cylinders.Count; i++)
            {
                var cylinderAdapter = new CylinderListItemCylinderAdapter(cylinders[i]);
                list.Add(cylinderAdapter);
            }
            
            var cylinderGroups = this.CylinderGroupsService.GetCylinderGroupsBySystem(idSystem);
            for (int i = 0; i < cylinderGroups.Count; i++)
            {
                var cylinderGroupAdapter = new CylinderListItemCylinderGroupAdapter(cylinderGroups[i]);
                list.Add(cylinderGroupAdapter);
            }

            // OrderBy is a stable sort, so on equal Position the cylinders keep their place ahead
            // of the groups and each keeps its service order.
            return list.OrderBy(item => item.Position).ToList();
        }
        #region Operational methods

        /// <summary>
        /// Keeps baseList itself as CylinderListFilter, so later Filtered-mode OpenNode and
        /// CloseNode calls edit the caller's collection, and stores a separate list of the same
        /// items as the unfiltered snapshot.
        /// </summary>
        public void SetDataMode(ObservableCollection<CylinderListItemAdapter> baseList, CylinderListDataMode dataMode)
        {
            this.CylinderListFilter = baseList;
            this.UnfilteredCylinderList.Clear();
            for(int i=0; i < baseList.Count; i++)
            {
                this.UnfilteredCylinderList.Add(baseList[i]);
            }
            this.ListDataMode = dataMode;
        }
        public CylinderListDataMode GetDataMode()
        {
            return this.ListDataMode;
        }
        /// <summary>
        /// Returns the collection passed to SetDataMode, including any rows inserted or removed by
        /// opening and closing groups since then.
        /// </summary>
        public ObservableCollection<CylinderListItemAdapter> GetCylinderListFilterForReport()
        {
            return this.CylinderListFilter;
        }
        /// <summary>
        /// Only cylinders without a group (IDCylinderGroup 0) are added, appended at the end of
        /// both lists rather than at their Position; cylinders with a group are ignored here.
        /// </summary>
        public void CreateCylinder(CylinderListItemCylinderAdapter cylinderAdapter)
        {
            if (cylinderAdapter.UnderlyingCylinder.IDCylinderGroup == 0)
            {
                this.GroupedCylindersNodes?.Add(cylinderAdapter);
                this.InsertEntity(this.Entities.Count, cylinderAdapter);
            }
        }
        /// <summary>
        /// Finds the displayed row with the same ID and item type and removes it from Entities and
        /// the matching node from the tree. A new empty adapter acts as the not-found marker,
        /// detected below by its null ID.
        /// </summary>
        public void DeleteCylinder(CylinderListItemCylinderAdapter cylinderAdapter)
        {
            var foundCylinder = new CylinderListItemAdapter();
            for (int i = 0; i < this.Entities.Count; i++)
            {
                if (this.Entities[i].ID.ID == cylinderAdapter.ID.ID)
                {
                    if (this.Entities[i].ID.ItemType == cylinderAdapter.ID.ItemType)
                    {
                        foundCylinder = this.Entities[i];
                        break;
                    }
                }
            }

            if (foundCylinder.ID != null)
            {
                this.RemoveEntity(foundCylinder);
                // Find matches on ID and Type; when it returns null, List.Remove(null) returns
                // false instead of throwing, so a cylinder missing from the tree is tolerated. The
                // result is not used.
                var removed = this.GroupedCylindersNodes.Remove(this.GroupedCylindersNodes.Find(item => item.ID.ID == foundCylinder.ID.ID && item.Type == foundCylinder.Type));
            }
        }
        /// <summary>
        /// Ungrouped cylinders are appended to the tree and to Entities; cylinders that belong to a
        /// group only get a CylinderGrouped adapter that is added to neither list. Returns the
        /// adapter made for the last cylinder, or null when the list is empty.
        /// </summary>
        public CylinderListItemCylinderAdapter CreateMultipleCylinder(List<Cylinder> cylinders)
        {
            CylinderListItemCylinderAdapter result = null;
            foreach (var cyl in cylinders)
            {
                if (cyl.IDCylinderGroup == 0)
                {
                    var cylinderAdapter = new CylinderListItemCylinderAdapter(cyl);
                    this.GroupedCylindersNodes.Insert(this.GroupedCylindersNodes.Count, cylinderAdapter);
                    // Appended at the end of Entities, whose length can differ from the tree's.
                    this.InsertEntity(this.Entities.Count, cylinderAdapter);
                    result = cylinderAdapter;
                }
                else
                {
                    result = new CylinderListItemCylinderGroupedAdapter(cyl);
                }
            }
            return result;
        }
        /// <summary>
        /// Cylinders that now belong to the new group lose their standalone Cylinder rows in both
        /// the tree and Entities, then the group is appended at the end of both. CylinderGrouped
        /// rows with the same IDs are left in place.
        /// </summary>
        public void CreateCylinderGroup(CylinderListItemCylinderGroupAdapter cylinderGroupAdapter)
        {
            var cylinders = this.CylindersService.GetCylindersByCylinderGroup(cylinderGroupAdapter.UnderlyingCylinderGroup);
            var toDelete = new ObservableCollection<CylinderListItemAdapter>();
            foreach (var cyl in cylinders)
            {
                this.GroupedCylindersNodes?.RemoveAll(item => item.ID.ID == cyl.ID && item.ID.ItemType == CylinderListItemType.Cylinder);
                for (int i = 0; i < this.Entities.Count; i++)
                {
                    if (this.Entities[i].ID.ID == cyl.ID)
                    {
                        // Only Cylinder rows are collected; a CylinderGrouped row of the same
                        // cylinder is kept.
                        switch (this.Entities[i].ID.ItemType)
                        {
                            case CylinderListItemType.Cylinder:
                                toDelete.Add(this.Entities[i]);
                                break;
                        }
                    }
                }
            }

            // Removal runs after the scan so the loop over Entities does not skip items as indexes
            // shift.
            for (int i = 0; i < toDelete.Count; i++)
            {
                this.RemoveEntity(toDelete[i]);
            }
            this.GroupedCylindersNodes?.Add(cylinderGroupAdapter);
            this.AddEntity(cylinderGroupAdapter);
        }
        /// <summary>
        /// Locates the group row by ID and CylinderGroup type, collapses it first when open so its
        /// member rows are removed while the group's index is still known, then removes the group
        /// from Entities and the tree. Nothing happens when the group is not shown.
        /// </summary>
        public void DeleteCylinderGroup(CylinderListItemCylinderGroupAdapter cylinderGroupAdapter)
        {
            var foundNode = new CylinderListItemAdapter();
            for (int i = 0; i < this.Entities.Count; i++)
            {
                if (this.Entities[i].ID.ID == cylinderGroupAdapter.ID.ID)
                {
                    if (this.Entities[i].ID.ItemType == CylinderListItemType.CylinderGroup)
                    {
                        foundNode = this.Entities[i];
                        break;
                    }
                }
            }

            if (foundNode.ID != null)
            {
                if (foundNode.NodeState == ListNodeState.Opened)
                {
                    this.CloseNode((CylinderListItemCylinderGroupAdapter)foundNode);
                }
                this.RemoveEntity(foundNode);
                var removed = this.GroupedCylindersNodes.Remove(foundNode);
            }

        }
        /// <summary>
        /// Remembers the group's previous open state, then forces a full reload with the current
        /// filter and reapplies that state to the reloaded group row.
        /// </summary>
        public void UpdateCylinderGroup(CylinderListItemCylinderGroupAdapter cylinderGroupAdapter)
        {
            ListNodeState nodeState = ListNodeState.None;
            for (int i = 0; i < this.Entities.Count; i++)
            {
                if (this.Entities[i].ID.ID == cylinderGroupAdapter.ID.ID)
                {
                    if (this.Entities[i].ID.ItemType == CylinderListItemType.CylinderGroup)
                    {
                        // If the group is not found, nodeState stays None, which the switch below
                        // treats like Opened.
                        nodeState = this.Entities[i].NodeState;
                        this.Entities[i] = cylinderGroupAdapter;
                        break;
                    }
                }
            }
            var state = (this.showAllElements) ? SelectionKeyCylinderStates.AllElements : SelectionKeyCylinderStates.ActiveElements;
            // Clearing DataLoaded makes GetCylinderListBySystem reread the services and rebuild
            // both lists instead of returning early.
            this.DataLoaded = false;
            var cylinders = this.GetCylinderListBySystem(cylinderGroupAdapter.IDSystem, state, true);

            for (int i = 0; i < this.Entities.Count; i++)
            {
                if(this.Entities[i].ID.ID == cylinderGroupAdapter.ID.ID)
                {
                    if (this.Entities[i].ID.ItemType == CylinderListItemType.CylinderGroup)
                    {
                        // A group that now has no members gets state None; otherwise its
                        // remembered state is restored.
                        if(((CylinderListItemCylinderGroupAdapter)this.Entities[i]).UnderlyingCylinderGroup.CylinderQty == 0)
                        {
                            this.Entities[i].NodeState = ListNodeState.None;
                        }
                        else
                        {
                            this.Entities[i].NodeState = nodeState;
                        }
                        // Every state except Closed reopens the group, including None. Example: a
                        // group that was empty and now holds three cylinders is opened; one that
                        // is still empty passes through OpenNode, which only keeps it at None.
                        switch (nodeState)
                        {
                            case ListNodeState.Closed:
                                break;
                            default:
                                this.OpenNode((CylinderListItemCylinderGroupAdapter)this.Entities[i]);
                                break;
                        }
                        break;
                    }
                }
            }
        }
        /// <summary>
        /// Inserts the group's member rows directly below the group row. Any exception is logged
        /// and shown to the user as an error dialog instead of propagating, so callers continue
        /// with the lists in whatever state was reached.
        /// </summary>
        public void OpenNode(CylinderListItemCylinderGroupAdapter cylinderGroupAdapter)
        {
            try 
            {
                
                var cylinderGroup = cylinderGroupAdapter.UnderlyingCylinderGroup;
                int parentIndex = -1;

                // A group with no members is normalised to state None and nothing is inserted.
                if (cylinderGroup.CylinderQty == 0)
                {
                    switch (cylinderGroupAdapter.NodeState)
                    {
                        case ListNodeState.None:
                            break;
                        default:
                            cylinderGroupAdapter.NodeState = ListNodeState.None;
                            break;
                    }
                }

                if (cylinderGroup.CylinderQty > 0)
                {
                    if(this.ListDataMode == CylinderListDataMode.Normal)
                    {
                        // Members are shown in Position order; the loop bound uses the unsorted
                        // list, which has the same count.
                        var cylinders = this.CylindersService.GetCylindersByCylinderGroup(cylinderGroup);
                        List<Cylinder> sortedCylinderList = cylinders.OrderBy(item => item.Position).ToList();
                        parentIndex = this.GetEntityIndex(cylinderGroupAdapter);

                        int cntSortedCyls = cylinders.Count;
                        int invisibles = 0;
                        for (int i = 0; i < cntSortedCyls; i++)
                        {
                            // Sums the CylinderQty of closed groups placed before this group and
                            // before the current cylinder. The total is used only when the group
                            // is missing from the tree.
                            int closedNodesBetween = 0;
                            foreach (var node in this.GroupedCylindersNodes.OrderBy(item => item.Position))
                            {
                                if (node.Position >= cylinderGroup.Position)
                                {
                                    break;
                                }
                                if (node is CylinderListItemCylinderGroupAdapter)
                                {
                                    switch (node.NodeState)
                                    {
                                        case ListNodeState.Closed:
                                            if (node.Position < sortedCylinderList[i].Position)
                                            {
                                                closedNodesBetween += ((CylinderListItemCylinderGroupAdapter)node).UnderlyingCylinderGroup.CylinderQty;
                                            }
                                            break;
                                    }
                                }
                            }

                            bool toAdd = true;
                            int parentGroupIndex = -1;

                            // One pass finds the group's tree index and checks whether this
                            // cylinder already has a CylinderGrouped node, so reopening does not
                            // create duplicates.
                            for (int j = 0; j < this.GroupedCylindersNodes.Count; j++)
                            {
                                if(this.GroupedCylindersNodes[j].ID.ID == cylinderGroupAdapter.ID.ID)
                                {
                                    if (this.GroupedCylindersNodes[j].ID.ItemType == CylinderListItemType.CylinderGroup)
                                    {
                                        parentGroupIndex = j;
                                    }
                                }
                                if (this.GroupedCylindersNodes[j].ID.ID == sortedCylinderList[i].ID)
                                {
                                    if (this.GroupedCylindersNodes[j].ID.ItemType == CylinderListItemType.CylinderGrouped)
                                    {
                                        toAdd = false;
                                        break;
                                    }
                                }
                            }

                            if(parentGroupIndex == -1)
                            {
                                // The group is put back into the tree at Position minus the
                                // counted members minus one. Example: Position 10 with one closed
                                // earlier group holding 3 cylinders gives index 10 - 3 - 1 = 6.
                                this.GroupedCylindersNodes.Insert(cylinderGroupAdapter.Position - closedNodesBetween - 1, cylinderGroupAdapter);
                                parentGroupIndex = cylinderGroupAdapter.Position - closedNodesBetween - 1;
                            }


                            if (toAdd)
                            {
                                // Child i goes at parent index + i + 1, keeping the sorted member
                                // order under the group.
                                this.GroupedCylindersNodes.Insert(parentGroupIndex + i + 1, new CylinderListItemCylinderGroupedAdapter(sortedCylinderList[i]));
                            }

                            // In the active-only view the tree still receives every member, but
                            // only InStock and Installed cylinders become rows. invisibles counts
                            // the rows inserted so far, keeping them contiguous. Example: statuses
                            // Installed, Lost, InStock go to group + 1, are skipped, then group +
                            // 2.
                            if (!this.showAllElements)
                            {
                                switch (sortedCylinderList[i].Status)
                                {
                                    case CylinderStatus.InStock:
                                    case CylinderStatus.Installed:
                                        break;
                                    default:
                                        continue;
                                }

                                this.InsertEntity(this.Entities.IndexOf(cylinderGroupAdapter) + invisibles + 1, new CylinderListItemCylinderGroupedAdapter(sortedCylinderList[i]));
                                invisibles++;
                            }
                            else
                            {
                                this.InsertEntity(this.Entities.IndexOf(cylinderGroupAdapter) + i + 1, new CylinderListItemCylinderGroupedAdapter(sortedCylinderList[i]));
                            }
                        }

                        // In show-all the group is marked Opened whenever it has members; in
                        // active-only only when at least one row was inserted, so a group whose
                        // members are all inactive keeps its previous state.
                        if (this.showAllElements)
                        {
                            if (cylinderGroup.CylinderQty > 0)
                            {
                                if (cylinderGroupAdapter.NodeState != ListNodeState.Opened)
                                {
                                    cylinderGroupAdapter.NodeState = ListNodeState.Opened;
                                }
                            }
                        }
                        else
                        {
                            if (invisibles > 0)
                            {
                                if (cylinderGroupAdapter.NodeState != ListNodeState.Opened)
                                {
                                    cylinderGroupAdapter.NodeState = ListNodeState.Opened;
                                }
                            }
                        }
                    }
                    // Filtered mode leaves Entities, the tree and the node state alone; it copies
                    // this group's CylinderGrouped items from the snapshot into the filter list
                    // below the group, advancing parentIndex so they keep snapshot order.
                    if(this.ListDataMode == CylinderListDataMode.Filtered)
                    {
                        parentIndex = this.GetEntityIndex(cylinderGroupAdapter);
                        for (int i = 0; i < this.UnfilteredCylinderList.Count; i++)
                        {
                            switch (this.UnfilteredCylinderList[i].ID.ItemType)
                            {
                                case CylinderListItemType.CylinderGrouped:
                                    if (((CylinderListItemCylinderGroupedAdapter)this.UnfilteredCylinderList[i]).UnderlyingCylinder.IDCylinderGroup == cylinderGroupAdapter.ID.ID)
                                    {
                                        this.CylinderListFilter.Insert(parentIndex + 1, this.UnfilteredCylinderList[i]);
                                        parentIndex++;
                                    }
                                    break;
                            }
                        }
                    }
                }
            }
            catch(System.Exception exc)
            {
                LogManager.LogException(exc);
                MessageDialogManager.ShowError(this.LanguageManager["UI_DATA_ERROR_LOADING_CYLINDERS_OP_MODE_MESSAGE"]);
            }
        }
        /// <summary>
        /// Removes the group's member rows from the active list. The rows are the unbroken run
        /// after the group up to the next Cylinder or CylinderGroup row or the end. Errors are
        /// logged and shown as a dialog, as in OpenNode.
        /// </summary>
        public void CloseNode(CylinderListItemCylinderGroupAdapter cylinderGroupAdapter)
        {
            try
            {
                var cylinderGroup = cylinderGroupAdapter.UnderlyingCylinderGroup;

                int parentIndex = this.GetEntityIndex(cylinderGroupAdapter);

                // Example: Entities [G1, c1, c2, G2] with G1 closed gives parentIndex 0, a run of
                // c1 and c2, entitiesToRemove 2, and removal of two entries starting at index 1.
                int i = parentIndex + 1;
                int entitiesToRemove = 0;
                // The run of children is measured in the same list that parentIndex comes from:
                // Entities in Normal mode, CylinderListFilter otherwise.
                var sourceList = (this.ListDataMode == CylinderListDataMode.Normal) ? this.Entities : this.CylinderListFilter;
                int listCnt = sourceList.Count;
                while (i < listCnt)
                {
                    var elem = sourceList[i];
                    if (elem.ID.ItemType == CylinderListItemType.CylinderGroup)
                    {
                        break;
                    }
                    else if (elem.ID.ItemType == CylinderListItemType.Cylinder)
                    {
                        break;
                    }
                    else
                    {
                        entitiesToRemove++;
                        i++;
                    }
                }

                // Normal mode also marks the matching tree node Closed and removes its run of
                // member nodes from the tree; the state change is made on the tree's node found by
                // ID and type, not on the passed adapter.
                if (this.ListDataMode == CylinderListDataMode.Normal)
                {
                    for (i = 0; i < this.GroupedCylindersNodes.Count; i++)
                    {
                        bool changes = false;
                        if (this.GroupedCylindersNodes[i].ID.ID == cylinderGroupAdapter.ID.ID)
                        {
                            if (this.GroupedCylindersNodes[i].ID.ItemType == CylinderListItemType.CylinderGroup)
                            {
                                this.GroupedCylindersNodes[i].NodeState = ListNodeState.Closed;
                                changes = true;
                            }
                        }

                        if (changes)
                        {
                            while (i + 1 < this.GroupedCylindersNodes.Count)
                            {
                                CylinderListItemAdapter nextElem = this.GroupedCylindersNodes[i + 1];
                                if (nextElem.ID.ItemType == CylinderListItemType.CylinderGroup)
                                {
                                    break;
                                }
                                if (nextElem.ID.ItemType == CylinderListItemType.Cylinder)
                                {
                                    break;
                                }
                                else
                                {
                                    this.GroupedCylindersNodes.RemoveAt(i + 1);
                                }
                            }
                            // Only the first matching group in the tree is handled.
                            break;
                        }
                    }
                    this.RemoveEntitiesAt(parentIndex + 1, entitiesToRemove);
                }
                if(this.ListDataMode == CylinderListDataMode.Filtered)
                {
                    // Filtered mode removes at the same index repeatedly, since each removal
                    // shifts the next child into place. NodeState is not changed here.
                    for (int j = 0; j < entitiesToRemove; j++)
                    {
                        this.CylinderListFilter.RemoveAt(parentIndex + 1);
                    }
                }
            }
            catch(System.Exception exc)
            {
                LogManager.LogException(exc);
                MessageDialogManager.ShowError(this.LanguageManager["UI_DATA_ERROR_LOADING_CYLINDERS_OP_MODE_MESSAGE"]);
            }
        }
        /// <summary>
        /// Rereads both lists from the services, then refreshes the member rows of the group a
        /// cylinder left and the group it joined. An unopened group is opened; an open one is
        /// closed and reopened so its rows match the new membership.
        /// </summary>
        public void UpdateCylinderFromCylinderGroup(int idOldCylinderGroup, int idNewCylinderGroup, int idSystem)
        {
            this.DataLoaded = false;
            this.LoadCylinderListData(idSystem);
            
            // Entities grows as OpenNode inserts rows after index i; the new rows are
            // CylinderGrouped and fail the type check, so the loop passes over them.
            for (int i = 0; i < this.Entities.Count; i++)
            {
                if (this.Entities[i].ID.ItemType == CylinderListItemType.CylinderGroup)
                {
                    if (this.Entities[i].ID.ID == idOldCylinderGroup)
                    {
                        if (this.Entities[i].NodeState != ListNodeState.Opened)
                        {
                            this.OpenNode((CylinderListItemCylinderGroupAdapter)this.Entities[i]);
                        }
                        else
                        {
                            this.CloseNode((CylinderListItemCylinderGroupAdapter)this.Entities[i]);
                            this.OpenNode((CylinderListItemCylinderGroupAdapter)this.Entities[i]);
                        }
                    }

                    if (this.Entities[i].ID.ID == idNewCylinderGroup)
                    {
                        if (this.Entities[i].NodeState != ListNodeState.Opened)
                        {
                            this.OpenNode((CylinderListItemCylinderGroupAdapter)this.Entities[i]);
                        }
                        else
                        {
                            this.CloseNode((CylinderListItemCylinderGroupAdapter)this.Entities[i]);
                            this.OpenNode((CylinderListItemCylinderGroupAdapter)this.Entities[i]);
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Both branches clear DataLoaded. forceReload rereads now and reapplies the current
        /// filter, updating Entities in place so the returned collection is not needed; otherwise
        /// rows are only cleared and the next GetCylinderListBySystem call performs the reload.
        /// </summary>
        public void Reset(int idSystem, bool forceReload)
        {
            this.DataLoaded = false;
            var state = (this.showAllElements) ? SelectionKeyCylinderStates.AllElements : SelectionKeyCylinderStates.ActiveElements;
            if (forceReload)
            {
                var newEntities = this.GetCylinderListBySystem(idSystem, state, true);
            }
            else
            {
                this.ClearEntities();
            }
            return;
        }
        #endregion
        #region Private methods

        /// <summary>
        /// Returns at once when DataLoaded is true. Otherwise builds both lists from ungrouped
        /// cylinders and groups in Position order, sharing the same adapter instances, with no
        /// member rows; those appear only when groups are opened. LoadingData is reset in the
        /// finally block even when a query throws, while DataLoaded is set only after success.
        /// </summary>
        private void LoadCylinderListData(int idSystem)
        {
            if (this.DataLoaded)
            {
                return;
            }

            try
            {
                this.LoadingData = true;

                var cylinders = this.CylindersService.GetCylindersBySystem(idSystem);
                // Rows are cleared only after the cylinder query returns, so a throwing query
                // leaves the existing rows in place.
                ClearEntities();


                var list = new ObservableCollection<CylinderListItemAdapter>();
                var groupedCylinderList = new List<CylinderListItemAdapter>();

                for (int i = 0; i < cylinders.Count; i++)
                {
                    if(cylinders[i].IDCylinderGroup == 0)
                    {
                        var cylinderAdapter = new CylinderListItemCylinderAdapter(cylinders[i]);
                        list.Add(cylinderAdapter);
                    }
                }

                var cylinderGroups = this.CylinderGroupsService.GetCylinderGroupsBySystem(idSystem);
                for (int i = 0; i < cylinderGroups.Count; i++)
                {
                    var cylinderGroupAdapter = new CylinderListItemCylinderGroupAdapter(cylinderGroups[i]);
                    list.Add(cylinderGroupAdapter);
                }

                // OrderBy is stable, so for equal Position the ungrouped cylinders, added first,
                // stay ahead of the groups.
                groupedCylinderList = list.OrderBy(item => item.Position).ToList();

                this.GroupedCylindersNodes = new List<CylinderListItemAdapter>();

                for(int i = 0; i < groupedCylinderList.Count; i++)
                {
                    this.GroupedCylindersNodes.Add(groupedCylinderList[i]);
                    AddEntity(groupedCylinderList[i]);
                }

                this.DataLoaded = true;
            }
            finally
            {
                this.LoadingData = false;
            }
        }
        /// <summary>
        /// Looks the group up in Entities in Normal mode and in CylinderListFilter for any other
        /// mode; returns -1 when it is absent, which callers add 1 to as an insert or remove
        /// position.
        /// </summary>
        private int GetEntityIndex(CylinderListItemCylinderGroupAdapter cylinderGroupAdapter)
        {
            switch (this.ListDataMode)
            {
                case CylinderListDataMode.Normal:
                    return this.Entities.IndexOf(cylinderGroupAdapter);
            }
            return this.CylinderListFilter.IndexOf(cylinderGroupAdapter);
        }

        #endregion
    }
}
