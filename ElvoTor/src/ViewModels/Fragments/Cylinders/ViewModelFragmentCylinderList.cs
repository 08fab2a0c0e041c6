/*
 * Backs the cylinder list screen: it builds a flat tree of ungrouped cylinders, cylinder groups
 * and each group's cylinders, filters it by cylinder status, and hands it to the searchable base
 * class for display. The search pipeline drives the data flow. OnBeforeSearch fetches and orders
 * items into _cylinderListItemsForPrint and passes them on as the search source. OnSearchDone then
 * publishes that same list as DataItems. Services are resolved from ServiceLocator on first use
 * and cached. DeferredConstructor sets up filter states, commands, data, licence flags and
 * firmware visibility before wiring the search source.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using ElvoTor.Actions;
using ElvoTor.Actions.Interfaces;
using ElvoTor.Context;
using ElvoTor.DataModel;
using ElvoTor.DataModel.Interfaces;
using ElvoTor.DataModel.Lists.CylinderList;
using ElvoTor.Managers.License;
using ElvoTor.Managers.License.Interfaces;
using ElvoTor.Properties;
using ElvoTor.Services;
using ElvoTor.Services.Interfaces;
using ElvoTor.Types;
using ElvoTor.Types.Cylinders;
using ElvoTor.Types.EncryptedFirmwares;
using ElvoTor.Types.Lists;
using ElvoTor.Types.Lockchart;
using ElvoTor.Types.UserRights;
using ElvoTor.UIModel.Columns;
using ElvoTor.Utils;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.Utils.Search;
using ElvoTor.ViewModels.Bases;

namespace ElvoTor.ViewModels.Fragments.Cylinders
{
    public partial class ViewModelFragmentCylinderList : ViewModelSearchable<CylinderListItemAdapter>
    {

        #region Private Members
        /// <summary>
        /// Read through ShowAllChecked; when false, OnBeforeSearch keeps only cylinders whose
        /// status is InStock or Installed.
        /// </summary>
        private bool        _showAll = true;

        private bool        _canHandleForeignSystems;
        private ICylinderListService              _CylinderListService;
        private CylinderListItemAdapter                      _selectedItem;
        private ObservableCollection<CylinderListItemAdapter> _cylinderListItems;
        private ObservableCollection<object> _selectedGridItems;
        private bool _isLowResolution;

        /// <summary>
        /// Ordered list built by OnBeforeSearch (groups followed by their cylinders); it also
        /// becomes DataItems after a search and is the lookup source for AddExpandedChildElements.
        /// </summary>
        private ObservableCollection<CylinderListItemAdapter> _cylinderListItemsForPrint;
        private bool _reportDataIsEmpty;
        /// <summary>
        /// When true, OnBeforeSearch hands the search a null source instead of the built list.
        /// </summary>
        private bool _reportDataFlag = false;

        private ICylindersService _cylindersService;
        private ICylinderGroupsService _cylinderGroupsService;

        // cylinder filter

        private ObservableCollection<SelectionKeyCylinderStates> _filterStates;

        private SelectionKeyCylinderStates _selectedFilterStates;

        private IUserConfigurationService _userConfigurationService;

        /// <summary>
        /// Cached result of the firmware check in UpdateFirwareVisible; the IsSet flag makes the
        /// lookup run at most once per instance.
        /// </summary>
        private bool _updateFirmwareVisbility;
        private bool _updateFirmwareVisbilityIsSet;

        private IEncryptedFirmwaresService _encryptedFirmwaresService;
	    private ICylinderFirmwareUpgradeSessionsActions _cylinderFirmwareUpgradeSessionsActions;
        private CylinderListDataMode _cylinderListColumnsMode;

        #endregion

        #region Public Properties

        public IEncryptedFirmwaresService EncryptedFirmwaresService
        {
            // Resolved on first access and cached, so later reads reuse the same service instance.
            get
            {
                if (this._encryptedFirmwaresService == null)
                    this._encryptedFirmwaresService = ServiceLocator.Current.GetService<IEncryptedFirmwaresService>();

                return this._encryptedFirmwaresService;
            }
        }

        public ICylinderFirmwareUpgradeSessionsActions CylinderFirmwareUpgradeSessionsActions
        {
            get
            {
                if (this._cylinderFirmwareUpgradeSessionsActions == null)
                    this._cylinderFirmwareUpgradeSessionsActions = ServiceLocator.Current.GetService<ICylinderFirmwareUpgradeSessionsActions>();

                return this._cylinderFirmwareUpgradeSessionsActions;
            }
        }

        public bool ShowAllChecked
        {
	        get { return _showAll; }
        }

        public bool IsLowResolution
        {
            // The setter raises no change notification; Activated raises Changed for this property
            // itself after assigning it.
            get { return _isLowResolution; }
            set { _isLowResolution = value; }
        }

        public bool CanHandleForeignSystems
        {
            get { return _canHandleForeignSystems; }
            set
            {
                _canHandleForeignSystems = value;
                this.Changed(() => this.CanHandleForeignSystems);
            }
        }

        public CylinderListItemAdapter SelectedItem
        {
            // Returns the stored adapter as is, null included.
            get
            {
                if (_selectedItem != null)
                {
                    return (_selectedItem);
                }
                return(null);
            }
            set
            {
                _selectedItem = value;
                this.Changed(() => this.SelectedItem);
            }
        }

        /// <summary>
        /// Holds the displayed cylinder list items.
        /// </summary>
        public ObservableCollection<CylinderListItemAdapter> DataItems
        {
            // The setter raises no notification, so callers such as OnSearchDone and
            // PrepareCylinderListGridData raise Changed for DataItems after replacing the list.
            get
            {
                return _cylinderListItems;
            }
            set
            {
                _cylinderListItems = value;
            }
        }

        /// <summary>
        /// By this converter, the selected grid items may be synchronized between the
        /// UI and the view model. Register this converter for property "SelectedItems".
        /// </summary>
        public ObservableCollection<object> SelectedGridItems
        {
            get { return _selectedGridItems; }
            set
            {
                // Same reference means no change, so no notification is raised and bindings are
                // not re-evaluated.
                if (_selectedGridItems == value) return;
                _selectedGridItems = value;
                this.Changed(() => this.SelectedGridItems);
            }
        }

        public ICylinderListService CylinderListService
        {
            get
            {
                if (_CylinderListService == null)
                    _CylinderListService = ServiceLocator.Current.GetService<ICylinderListService>();
                return _CylinderListService;
            }
        }

        public bool CreateManuallyCylindersEnabled
        {
            // IUserRightsActions is resolved on every read rather than cached, so each evaluation
            // reflects the rights at that moment.
            get
            {
                return ServiceLocator.Current.GetService<IUserRightsActions>().CheckEditUserRight(UserRightItemType.SelfCreatedCylinders, false);
            }
        }

        public bool PrintCylinderListEnabled
        {
            get
            {
                return ServiceLocator.Current.GetService<IUserRightsActions>().CheckEditUserRight(UserRightItemType.PrintCylinderList, false);
            }
        }

        private ICylindersService CylindersService
        {
            get
            {
                if (this._cylindersService == null)
                    this._cylindersService = ServiceLocator.Current.GetService<ICylindersService>();

                return this._cylindersService;
            }
        }

        private ICylinderGroupsService CylinderGroupsService
        {
            get
            {
                if (this._cylinderGroupsService == null)
                    this._cylinderGroupsService = ServiceLocator.Current.GetService<ICylinderGroupsService>();

                return this._cylinderGroupsService;
            }
        }

        private IUserConfigurationService UserConfigurationService
        {
            get
            {
                if (this._userConfigurationService == null)
                    this._userConfigurationService = ServiceLocator.Current.GetService<IUserConfigurationService>();

                return this._userConfigurationService;
            }
        }

        #region Firmware Update Visibility

        public bool UpdateFirwareVisible
        {
            get
            {
                // Both firmware lookups run only on the first read for the current system ID. The
                // result is true only when a Cylinder and a Downloader firmware both exist; if
                // either lookup returns null, the button stays hidden.
                if (!this._updateFirmwareVisbilityIsSet)
                {
                    var resultCylinderFirmware = EncryptedFirmwaresService.GetEncryptedFirmwareByType(ProgramContext.Current.System.CurrentSystem.ID, EncryptedFirmwareType.Cylinder);
                    var resultDownloaderFirmware = EncryptedFirmwaresService.GetEncryptedFirmwareByType(ProgramContext.Current.System.CurrentSystem.ID, EncryptedFirmwareType.Downloader);
                    if ((resultCylinderFirmware == null) || (resultDownloaderFirmware == null))
                    {
                        this._updateFirmwareVisbility = false;
                    }
                    else
                    {
                        this._updateFirmwareVisbility = true;
                    }
                    this._updateFirmwareVisbilityIsSet = true;
                }

                return this._updateFirmwareVisbility;
            }
        }

        #endregion

        // Cylinder Table to display
        public CylinderListDataMode CylinderListColumnsMode
        {
            get
            {
                return this._cylinderListColumnsMode;
            }
            set
            {
                this._cylinderListColumnsMode = value;
                this.Changed(() => this.CylinderListColumnsMode);
            }
        }

        #region new Cylinderfilter

        public ObservableCollection<SelectionKeyCylinderStates> FilterStates
        {
            get { return this._filterStates; }
        }

        public SelectionKeyCylinderStates SelectedFilterStates
        {
            get { return this._selectedFilterStates; }
            set
            {
                this._selectedFilterStates = value;
                this.Changed(() => this.SelectedFilterStates);
            }
        }
        #endregion        

        #endregion

        #region Init

        [System.Diagnostics.CodeAnalysis.SuppressMessage("Performance", "CA1806:DoNotIgnoreMethodResults", MessageId = "ElvoTor.Managers.License.Interfaces.ICLIQLicenseManager.IsForeignSystemsManagementLicensed")]
        private void InitTrackerActions()
        {
            // Stores the licence check result through the property setter so the UI is notified.
            this.CanHandleForeignSystems = ServiceLocator.Current.GetService<ICLIQLicenseManager>().IsForeignSystemsManagementLicensed();
        }

        private void InitCylinderFilterStates()
        {
            // Builds a fixed two-entry choice list and preselects an entry from the stored user
            // configuration: CylinderListShowAll true selects AllElements, otherwise
            // ActiveElements.
            this._filterStates = new ObservableCollection<SelectionKeyCylinderStates>();
            this._filterStates.Add(SelectionKeyCylinderStates.AllElements);
            this._filterStates.Add(SelectionKeyCylinderStates.ActiveElements);
            if (this.UserConfigurationService.UserConfiguration.Lists.CylinderListShowAll)
            {
                this.SelectedFilterStates = SelectionKeyCylinderStates.AllElements;
            }
            else
            {
                this.SelectedFilterStates = SelectionKeyCylinderStates.ActiveElements;
            }
            // FilterStates has no setter, so its change must be raised explicitly once the
            // collection is filled.
            this.Changed(() => this.FilterStates);
        }

        /// <summary>
        /// Constructor
        /// </summary>
        public ViewModelFragmentCylinderList() : base(ColumnsSection.CylinderList) { }


        /// <summary>
        /// Deferred initialization
        /// </summary>
        public override void DeferredConstructor()
        {
            // Order matters. The filter selection is set before search field and commands, and
            // data preparation starts before licence and firmware flags are read. Because the task
            // returned by PrepareData is not awaited, SetSourceData receives whatever
            // _cylinderListItems holds at that moment.
            this.IsLowResolution = false;

            // init
            this.InitCylinderFilterStates();
            this.SetCurrentSearchField();
            this.DeferredInitCommands();
            Task t = this.PrepareData(true);
            this.InitTrackerActions();
            this.InitUpdateFirmwareVisibility();
            this.SearchContext.SetSourceData(this._cylinderListItems);
        }

        public override void Dispose()
        {
            // Local cleanup runs before the base class disposes its own resources.
            this.CleanUp();
            base.Dispose();
        }

        #endregion

        #region ViewModelDockingHost Routines

        public override void Activated()
        {
            // Only a main window as the first application window triggers a fresh width check.
            // Otherwise the shared flag from ProgramContext is just copied below.
            if (Application.Current.Windows[0] != null)
            {
                if (Application.Current.Windows[0] is ElvoTor.Views.General.ViewMain)
                {
                    // The threshold is MinResolution for en-US and 50 units lower for every other
                    // language, so a non-English window must be narrower before it counts as low
                    // resolution.
                    int minResolution = ElvoTor.Themes.Utils.MainButtonsMinWidth.MinResolution - 50;
                    if (LanguageManager.IDLanguage == "en-US")
                    {
                        minResolution = ElvoTor.Themes.Utils.MainButtonsMinWidth.MinResolution;
                    }
                    // The result is written to the shared UI context, so other views reading
                    // ProgramContext see the same low-resolution state.
                    if (Application.Current.Windows[0].RenderSize.Width < minResolution)
                    {
                        ProgramContext.Current.UI.IsLowResolution = true;
                    }
                    else
                    {
                        ProgramContext.Current.UI.IsLowResolution = false;
                    }
                    IsLowResolution = ProgramContext.Current.UI.IsLowResolution;
                    this.Changed(() => IsLowResolution);
                }
            }
            // Runs on every activation, including when the first window is not ViewMain, so the
            // local flag always mirrors the shared context value.
            IsLowResolution = ProgramContext.Current.UI.IsLowResolution;
            this.Changed(() => IsLowResolution);

            return;
        }

        public override bool TransitionAllowed()
        {
            return base.TransitionAllowed();
        }

        public override async void Refresh()
        {
            // Re-runs data preparation without its initial-load argument; as an async void
            // override, the caller cannot await its completion.
            await this.PrepareData();
            return;
        }

        #endregion

        #region Filter Data

        public override void OnSearchDone(SearchDoneEventArgs<CylinderListItemAdapter> e)
        {
            // PrepareCylinderListGridData is async void and returns at its first await, so this
            // notification can fire before DataItems is replaced; the method raises a second one
            // after assigning.
            this.PrepareCylinderListGridData(e.FilteredData);
            this.Changed(() => this.DataItems);
        }

        /// <summary>
        /// Columns listed here are read-only or derived values (type, colour, firmware version), so
        /// copy and paste is refused for them and allowed for every other column.
        /// </summary>
        public override bool CanCopyPaste(UIModel.Columns.Columns field)
        {
            switch (field)
            {
                case UIModel.Columns.Columns.CylinderList_Type:
                case UIModel.Columns.Columns.CylinderList_Color:
                case UIModel.Columns.Columns.CylinderList_FirmwareVersion:
                    return false;
            }
            return true;
        }

        public override void OnBeforeSearch(BeforeSearchEventArgs<CylinderListItemAdapter> e)
        {
            // fetch cylinders
            ObservableCollection<CylinderListItemAdapter> updatedGridList = new ObservableCollection<CylinderListItemAdapter>();

            ObservableCollection<Cylinder> cylinders = CylindersService.GetCylindersBySystem(ProgramContext.Current.System.CurrentSystem.ID);
            ObservableCollection<CylinderListItemAdapter> filteredItems = new ObservableCollection<CylinderListItemAdapter>();
            List<CylinderListItemAdapter> sourceItems = new List<CylinderListItemAdapter>();

            int intCylinderCnt = cylinders.Count;
            // add single cylinders (no groups)
            for (int i = 0; i < intCylinderCnt; i++)
            {
                // IDCylinderGroup 0 marks a cylinder without a group; grouped cylinders are added
                // later under their group row.
                if (cylinders[i].IDCylinderGroup == 0)
                {
                    var cylinderAdapter = new CylinderListItemCylinderAdapter(cylinders[i]);
                    if (!this.ShowAllChecked)
                    {
                        // With ShowAll off, a cylinder passes only when its status is InStock or
                        // Installed; any other status skips it.
                        if (cylinderAdapter.Status != CylinderStatus.InStock &&
                            cylinderAdapter.Status != CylinderStatus.Installed)
                        {
                            continue;
                        }
                    }

                    filteredItems.Add(cylinderAdapter);
                }
            }

            // add cylinder groups
            ObservableCollection<CylinderGroup> cylinderGroups = CylinderGroupsService.GetCylinderGroupsBySystem(ProgramContext.Current.System.CurrentSystem.ID);
            int intCylinderGroupCnt = cylinderGroups.Count;
            for (int i = 0; i < intCylinderGroupCnt; i++)
            {
                // Group rows are always added, whatever the status filter, so a group can appear
                // with no cylinders beneath it.
                CylinderListItemCylinderGroupAdapter cylinderGroupAdapter = new CylinderListItemCylinderGroupAdapter(cylinderGroups[i]);

                filteredItems.Add(cylinderGroupAdapter);
            }

            // sort filter result by type and order
            sourceItems = filteredItems.OrderBy(i => i.Position).ToList();

            // add the cylinders of each cylinder group below the group
            for (int i = 0; i < sourceItems.Count; i++)
            {
                updatedGridList.Add(sourceItems[i]);
                // Cylinders of a group are fetched per group and appended in the order the service
                // returns them, not sorted by Position.
                if (sourceItems[i].ID.ItemType == CylinderListItemType.CylinderGroup)
                {
                    CylinderListItemCylinderGroupAdapter cylinderGroupAdapter = (CylinderListItemCylinderGroupAdapter)sourceItems[i];
                    ObservableCollection<Cylinder> cylinderGroupCylinders = CylindersService.GetCylindersByCylinderGroup(cylinderGroupAdapter.UnderlyingCylinderGroup);
                    for (int cylinderGroupCylinderIndex = 0; cylinderGroupCylinderIndex < cylinderGroupCylinders.Count; cylinderGroupCylinderIndex++)
                    {
                        // Same status rule as for ungrouped cylinders: with ShowAll off, only
                        // InStock or Installed cylinders are listed under their group.
                        if (!this.ShowAllChecked)
                        {
                            if (cylinderGroupCylinders[cylinderGroupCylinderIndex].Status == CylinderStatus.InStock ||
                                cylinderGroupCylinders[cylinderGroupCylinderIndex].Status == CylinderStatus.Installed)
                            {
                                updatedGridList.Add(new CylinderListItemCylinderGroupedAdapter(cylinderGroupCylinders[cylinderGroupCylinderIndex]));
                            }
                        }
                        else
                        {
                            updatedGridList.Add(new CylinderListItemCylinderGroupedAdapter(cylinderGroupCylinders[cylinderGroupCylinderIndex]));
                        }
                    }
                }
            }

            // Saved before the source decision so the list is available even when the search
            // receives a null source.
            this._cylinderListItemsForPrint = updatedGridList;

            this._reportDataIsEmpty = e.IsEmpty;

            // The two conditions are complements: exactly one assignment runs. The built list is
            // passed only when the report flag is off and the event is not empty; otherwise the
            // source is null.
            if (!this._reportDataFlag && !this._reportDataIsEmpty)
            {
                e.SourceData = this._cylinderListItemsForPrint;
            }

            if (this._reportDataFlag || this._reportDataIsEmpty)
            {
                e.SourceData = null;
            }
        }

        #endregion

        #region Tree Expanding / Collapsing

        /// <summary>
        /// Prepares the grid data from the filtered cylinder list.
        /// </summary>
        /// <param name="cylinderListData">The filtered cylinder list data.</param>
        private async void PrepareCylinderListGridData(ObservableCollection<CylinderListItemAdapter> cylinderListData)
        {
            // For non-empty filtered data, the displayed list becomes _cylinderListItemsForPrint
            // as it stands after PrepareCylinderListDataAsync completes. Null or empty filtered
            // data clears DataItems to null.
            if (cylinderListData != null && cylinderListData.Count > 0)
            {
                await this.PrepareCylinderListDataAsync(cylinderListData);
                this._cylinderListItems = this._cylinderListItemsForPrint;
            }
            else
            {
                this._cylinderListItems = null;
            }
            Changed(() => this.DataItems);
        }

        #endregion

        #region Opening grouping here

        /// <summary>
        /// Adds the given element to the opened list or marks it as opened.
        /// </summary>
        /// <param name="itemType"></param>
        /// <param name="itemID"></param>
        /// <param name="tempTreelist"></param>
        private void AddExpandedChildElements(CylinderListItemType itemType, int itemID, ObservableCollection<CylinderListItemAdapter> tempTreelist)
        {
            // Stays true only when no entry in tempTreelist matches both type and ID, so true
            // means the element still has to be added.
            bool isInList = true;
            //Check whether the base element is alread open.
            for (int i = 0; i < tempTreelist.Count; i++)
            {
                if (tempTreelist[i].ID.ItemType == itemType)
                {
                    if (tempTreelist[i].ID.ID == itemID)
                    {
                        isInList = false;
                        break;
                    }
                }
            }
            //Add elements to opened list
            if (isInList)
            {
                // The element is looked up in the full print list by type and ID. The first match
                // is marked Opened, appended to tempTreelist, and the method ends; with no match,
                // nothing is added.
                for (int i = 0; i < this._cylinderListItemsForPrint.Count; i++)
                {
                    if (this._cylinderListItemsForPrint[i].ID.ItemType == itemType)
                    {
                        if (this._cylinderListItemsForPrint[i].ID.ID == itemID)
                        {
                            this._cylinderListItemsForPrint[i].NodeState = ListNodeState.Opened;
                            tempTreelist.Add(this._cylinderListItemsForPrint[i]);
                            return;
                        }
                    }
                }
            }
                //Check list for elements that have to be opened
            else
            {
                for (int i = 0; i < this._cylinderListItemsForPrint.Count; i++)
                {
                    // The element is already present in tempTreelist, so only its state is
                    // updated: it is set to Opened if it was not already, and left unchanged
                    // otherwise.
                    if (tempTreelist[i].ID.ItemType == itemType)
                    {
                        if (tempTreelist[i].ID.ID == itemID)
                        {
                            if (tempTreelist[i].NodeState != ListNodeState.Opened)
                            {
                                tempTreelist[i].NodeState = ListNodeState.Opened;
                            }
                            else
                            {
                                break;
                            }
                            return;
                        }
                    }
                }
            }
        }

        #endregion

        #region Commands

        /// <summary>
        /// These command properties raise no change notification, so a binding sees only the value
        /// present when it reads them. DeferredConstructor calls DeferredInitCommands before data
        /// preparation starts.
        /// </summary>
        public ICommand ShowNewCylinderCommand { get; set; }

        public ICommand ShowNewCylinderGroupCommand { get; set; }

        public ICommand ShowNewMultipleCylinderCommand { get; set; }

        public ICommand DeleteCylinderCommand { get; set; }

        public ICommand MoveCylinderDownCommand { get; set; }

        public ICommand MoveCylinderUpCommand { get; set; }

        /// <summary>
        /// The report and firmware-upgrade commands can only be assigned inside this class, unlike
        /// the other commands, whose setters are public.
        /// </summary>
        public ICommand ShowReportCommand { get; private set; }

        public ICommand ShowUpgradeFirmwareCommand { get; private set; }

		#endregion
    }
}
