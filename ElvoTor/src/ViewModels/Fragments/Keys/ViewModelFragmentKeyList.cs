/*
 * Drives the key list screen, a tree of key lines, mechanical keys, key groups and electronic keys
 * that the user can filter, search, expand, collapse and reorder. From it the user also opens the
 * dialogs for creating, deleting, firmware and DST. Rows reach DataItems in three ways: through
 * LoadDataAsync, through the search hooks that rebuild the full tree and filter it, and through
 * message handlers that patch single rows when keys are created, updated or deleted elsewhere. A
 * one-second timer polls a key detector on a worker thread; for an inserted key it compares
 * firmware versions, sets the key's clock, and expands the tree to select that key. PauseThreads
 * and ResumeThreads stop and restart that timer around loads and dialogs.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Timers;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using ElvoTor.Actions.Interfaces;
using ElvoTor.CLIQApi.Types;
using ElvoTor.Commands;
using ElvoTor.Context;
using ElvoTor.DataModel;
using ElvoTor.DataModel.Lists.KeyList;
using ElvoTor.Managers.Parameters.Interfaces;
using ElvoTor.Managers.Reports.Interfaces;
using ElvoTor.Managers.Views.Interfaces;
using ElvoTor.Messages;
using ElvoTor.Messages.Configuration;
using ElvoTor.Messages.KeyLines;
using ElvoTor.Messages.List;
using ElvoTor.Messages.Lockchart;
using ElvoTor.Messages.Systems;
using ElvoTor.Messages.Windows;
using ElvoTor.Parameters.ContextMenu;
using ElvoTor.Parameters.Firmwares;
using ElvoTor.Parameters.Keys;
using ElvoTor.Parameters.Lockchart;
using ElvoTor.Services.Interfaces;
using ElvoTor.Themes;
using ElvoTor.Themes.Utils;
using ElvoTor.Types;
using ElvoTor.Types.Keys;
using ElvoTor.Types.Lists;
using ElvoTor.Types.Login;
using ElvoTor.Types.Lockchart;
using ElvoTor.Types.Fragments;
using ElvoTor.Types.EncryptedFirmwares;
using ElvoTor.Types.UI;
using ElvoTor.UIModel.Columns;
using ElvoTor.UIModel.ViewProgressTasks;
using ElvoTor.UIModel.Lockchart;
using ElvoTor.Utils;
using ElvoTor.Utils.Commands;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.Utils.Keys;
using ElvoTor.Utils.Limits;
using Search = ElvoTor.Utils.Search;
using ElvoTor.ViewModels.Bases;
using ElvoTor.Views.DST;
using ElvoTor.Views.Firmware;
using ElvoTor.Views.General;
using ElvoTor.Views.Keys;
using ElvoTor.Views.Pickers;

namespace ElvoTor.ViewModels.Fragments.Keys;

/// <summary>
/// View model for the key list fragment, built on ViewModelSearchable with the KeyList column
/// section. The constructor only prepares the filter choices and the detector timer.
/// DeferredConstructor does the loading, subscribing and timer start, so it must run before the
/// list is used. The base search machinery calls OnBeforeSearch, OnSearchDone and OnResetSearch.
/// Dispose undoes the subscriptions and disposes the timer.
/// </summary>
public class ViewModelFragmentKeyList : ViewModelSearchable<ElvoTor.DataModel.Lists.KeyList.KeyListItemAdapter>
{
    #region Private Members

    /// <summary>
    /// Rows bound to the view. LoadDataAsync and FilterData replace this collection as a whole; the
    /// message handlers patch it row by row.
    /// </summary>
    private ObservableCollection<ElvoTor.DataModel.Lists.KeyList.KeyListItemAdapter> _dataItems;

    private ElvoTor.DataModel.Lists.KeyList.KeyListItemAdapter _selectedItem;

    /// <summary>
    /// Full tree built by OnBeforeSearch from the services, independent of node states. FilterData
    /// pulls missing parent rows from it through AddChildrenNodes. FilterAfterScanEvent checks it
    /// to tell whether a scanned key exists but is not listed.
    /// </summary>
    private ObservableCollection<ElvoTor.DataModel.Lists.KeyList.KeyListItemAdapter> _dataItemsRefreshed;

    private IKeyListService _keyListService;

    private IKeyLinesService _keyLinesService;

    private IMechanicalKeysService _mechanicalKeysService;

    private IKeyGroupsService _keyGroupsService;

    private IElectronicKeysService _electronicKeyService;

    private IEncryptedFirmwaresService _encryptedFirmwaresService;

    private IUserConfigurationService _userConfigurationService;

    /// <summary>
    /// Set by OnResetSearch. While it is true, the next OnBeforeSearch gives the base a null source
    /// and FilterData does not apply the results; FilterData then clears it.
    /// </summary>
    private bool _requestListRefreshed;

    /// <summary>
    /// Copy of e.IsEmpty from the last OnBeforeSearch. When true, FilterData keeps node states as
    /// they are and reloads the whole list instead of showing filtered rows.
    /// </summary>
    private bool _filterForcedByScanning;

    private bool _canHandleForeignSystems;

    /// <summary>
    /// Polls the key detector once per second. AutoReset is off, so each tick restarts the timer in
    /// its own finally block unless _threadsPaused is set.
    /// </summary>
    private Timer _keyDetectorTimer;

    private KeyDetector _keyDetector;

    /// <summary>
    /// Last non-Checking status seen by the timer; it lets a KeyInserted result be handled only
    /// once while the same key stays inserted.
    /// </summary>
    private ElvoTor.Types.Keys.KeyDetectorStatus _keyDetectorStatus;

    /// <summary>
    /// Written on the UI thread by PauseThreads and ResumeThreads and read on the timer's
    /// thread-pool thread, which is why it is volatile.
    /// </summary>
    private volatile bool _threadsPaused;

    /// <summary>
    /// Loop flag for FilterAfterScanEvent. It is cleared when the key is found, when the opened
    /// group's electronic key count is reached, or when a pass opens no node.
    /// </summary>
    private bool _searchingScannedKey;

    /// <summary>
    /// Cache flag for UpdateFirwareVisible. OnEncryptedFirmwaresChanged clears it so the next read
    /// queries the firmware service again.
    /// </summary>
    private bool _firmwareVisibleRefreshed;

    private bool _updateFirmwareVisible;

    private bool _updateDSTVisible;

    /// <summary>
    /// Set by FilterAppliedFromContextMenu. LoadDataAsync turns it into a forced reset and clears
    /// it after a successful load.
    /// </summary>
    private bool _isUpdating;

    /// <summary>
    /// Gates the firmware comparison on key insert or change; the timer clears it when the key is
    /// removed or no key is detected.
    /// </summary>
    private bool _filterAppliedByScanning;

    /// <summary>
    /// True until the first successful load has clicked every key line node once;
    /// DeferredConstructor sets it again.
    /// </summary>
    private bool _firstTime;

    /// <summary>
    /// State filter choices (all elements or active elements), filled once in
    /// InitializeCollections.
    /// </summary>
    private ObservableCollection<SelectionKeyCylinderStates> _filterStates;

    private SelectionKeyCylinderStates _selectedFilterStates;

    /// <summary>
    /// Structure filter choices: CLIQ structure, physical elements and electronic elements, in that
    /// order.
    /// </summary>
    private ObservableCollection<SelectionStructure> _filterStructure;

    private SelectionStructure _selectedFilterStructure;

    /// <summary>
    /// When false, OnBeforeSearch keeps only mechanical and electronic keys whose status is InStock
    /// or HandedOut, and FilterAfterScanEvent ignores lost or broken scanned keys. The initial true
    /// is overwritten from the user configuration in InitializeValues.
    /// </summary>
    private bool _showAllChecked = true;

    #endregion

    #region Constructor

    /// <summary>
    /// Runs before DeferredConstructor. InitializeCollections already reads the user configuration
    /// to pick the initial filter selections. The timer is created here but stays stopped until
    /// ResumeThreads enables it.
    /// </summary>
    public ViewModelFragmentKeyList() : base(ColumnsSection.KeyList)
    {
        InitializeCollections();

        InitializeTimers();
    }

    /// <summary>
    /// Second construction phase, which does the actual loading and wiring. It sets _firstTime
    /// before starting the load, so that load expands every key line.
    /// </summary>
    public override void DeferredConstructor()
    {
        IsLowResolution = false;

        _firstTime = true;

        InitializeCommands();
        // Refreshes _showAllChecked from the configuration because OnBeforeSearch and the scan
        // handler filter on it.
        InitializeValues();

        // The load starts on a worker task and is not awaited, so the lines below run while it
        // proceeds.
        Task loadCollection = LoadDataAsync(true);

        CheckForeignSystems();
        InitializeSubscriptions();

        // Points the search at the current DataItems instance. Every reload or in-place change
        // below repeats this call with the collection then current.
        SearchContext.SetSourceData(DataItems);
        // Starts the one-second key detector polling.
        ResumeThreads();

        // The DST button's visibility comes from the global configuration here; OnUpdateDSTChanged
        // overrides it later.
        UpdateDSTVisible = ServiceLocator.Current.GetService<IConfigurationService>().Configuration.DateTimeSettings.AllowUserToConfigureDST;
    }


    /// <summary>
    /// Unsubscribes before base disposal so that no message handler runs after the object is torn
    /// down, then drops the rows and disposes the detector timer.
    /// </summary>
    public override void Dispose()
    {
        DisposeSubscriptions();

        base.Dispose();
        DataItems = null;

        _keyDetectorTimer.Dispose();
    }

    #endregion

    #region Public Properties

    /// <summary>
    /// Read-only for the view. InitializeValues and FilterAppliedFromContextMenu change the backing
    /// field without raising a change notification.
    /// </summary>
    public bool ShowAllChecked
    {
        get
        {
            return _showAllChecked;
        }
    }

    public bool IsLowResolution { get; set; }

    public ElvoTor.DataModel.Lists.KeyList.KeyListItemAdapter SelectedItem
    {
        get
        {
            if (_selectedItem != null)
            {
                return _selectedItem;
            }
            else
            {
                return null;
            }
        }
        set
        {
            _selectedItem = value;
            Changed("SelectedItem");
        }
    }

    /// <summary>
    /// Created on first access and reused by every timer tick.
    /// </summary>
    public KeyDetector KeyDetector
    {
        get
        {
            if (_keyDetector == null)
            {
                _keyDetector = new KeyDetector();
            }

            return _keyDetector;
        }
    }

    /// <summary>
    /// The setter raises no change notification; callers raise Changed("DataItems") themselves
    /// after replacing or editing the collection.
    /// </summary>
    public ObservableCollection<ElvoTor.DataModel.Lists.KeyList.KeyListItemAdapter> DataItems
    {
        get
        {
            return _dataItems;
        }
        set
        {
            _dataItems = value;
        }
    }

    /// <summary>
    /// Each service property resolves its service from the ServiceLocator on first use and caches
    /// it for the life of the view model.
    /// </summary>
    public IKeyListService KeyListService
    {
        get
        {
            if (_keyListService == null)
            {
                _keyListService = ServiceLocator.Current.GetService<IKeyListService>();
            }

            return _keyListService;
        }
    }

    private IKeyLinesService KeyLinesService
    {
        get
        {
            if (_keyLinesService == null)
            {
                _keyLinesService = ServiceLocator.Current.GetService<IKeyLinesService>();
            }

            return _keyLinesService;
        }
    }

    private IMechanicalKeysService MechanicalKeysService
    {
        get
        {
            if (_mechanicalKeysService == null)
            {
                _mechanicalKeysService = ServiceLocator.Current.GetService<IMechanicalKeysService>();
            }

            return _mechanicalKeysService;
        }
    }

    private IKeyGroupsService KeyGroupsService
    {
        get
        {
            if (_keyGroupsService == null)
            {
                _keyGroupsService = ServiceLocator.Current.GetService<IKeyGroupsService>();
            }

            return _keyGroupsService;
        }
    }


    private IElectronicKeysService ElectronicKeysService
    {
        get
        {
            if (_electronicKeyService == null)
            {
                _electronicKeyService = ServiceLocator.Current.GetService<IElectronicKeysService>();
            }

            return _electronicKeyService;
        }
    }

    public IEncryptedFirmwaresService EncryptedFirmwaresService
    {
        get
        {
            if (_encryptedFirmwaresService == null)
            {
                _encryptedFirmwaresService = ServiceLocator.Current.GetService<IEncryptedFirmwaresService>();
            }

            return _encryptedFirmwaresService;
        }
    }

    private IUserConfigurationService UserConfigurationService
    {
        get
        {
            if (_userConfigurationService == null)
            {
                _userConfigurationService = ServiceLocator.Current.GetService<IUserConfigurationService>();
            }

            return _userConfigurationService;
        }
    }

    public bool CanHandleForeignSystems
    {
        get
        {
            return _canHandleForeignSystems;
        }
        set
        {
            _canHandleForeignSystems = value;
            Changed("CanHandleForeignSystems");
        }
    }

    public bool UpdateDSTVisible
    {
        get { return _updateDSTVisible; }
        set
        {
            if (_updateDSTVisible == value)
            {
                return;
            }

            _updateDSTVisible = value;
            Changed("UpdateDSTVisible");
        }
    }


    /// <summary>
    /// Computed lazily and cached: true only when the current system has both a Key and a
    /// Downloader encrypted firmware. OnEncryptedFirmwaresChanged resets the cache.
    /// OnWindowSizeChanged and ShowUpgradeFirmware also read this value.
    /// </summary>
    public bool UpdateFirwareVisible
    {
        get
        {
            if (!_firmwareVisibleRefreshed)
            {
                ElvoTor.DataModel.EncryptedFirmware keyEncriptedFirmware = EncryptedFirmwaresService.GetEncryptedFirmwareByType(ProgramContext.Current.System.CurrentSystem.ID, EncryptedFirmwareType.Key);
                ElvoTor.DataModel.EncryptedFirmware downloaderEncriptedFirmware = EncryptedFirmwaresService.GetEncryptedFirmwareByType(ProgramContext.Current.System.CurrentSystem.ID, EncryptedFirmwareType.Downloader);

                if (keyEncriptedFirmware == null || downloaderEncriptedFirmware == null)
                {
                    _updateFirmwareVisible = false;
                }
                else
                {
                    _updateFirmwareVisible = true;
                }

                _firmwareVisibleRefreshed = true;
            }

            return _updateFirmwareVisible;
        }
    }

    /// <summary>
    /// Always visible; the command itself opens the revalidation picker.
    /// </summary>
    public bool BulkRevalidationVisible
    {
        get
        {
            return true;
        }
    }

    /// <summary>
    /// Evaluated on every read, so a change of user rights appears the next time the binding reads
    /// it.
    /// </summary>
    public bool CreateManuallyKeysEnabled
    {
        get { return ServiceLocator.Current.GetService<ElvoTor.Actions.Interfaces.IUserRightsActions>().CheckEditUserRight(ElvoTor.Types.UserRights.UserRightItemType.SelfCreatedKeys,false); }
    }


    /// <summary>
    /// Same live rights check as CreateManuallyKeysEnabled, for the print key list right.
    /// </summary>
    public bool PrintKeyListEnabled
    {
        get { return ServiceLocator.Current.GetService<ElvoTor.Actions.Interfaces.IUserRightsActions>().CheckEditUserRight(ElvoTor.Types.UserRights.UserRightItemType.PrintKeyList,false); }
    }


    public ObservableCollection<SelectionKeyCylinderStates> FilterStates
    {
        get { return _filterStates; }
    }

    /// <summary>
    /// Raises a change on every set, even for an equal value. The choice takes effect only when
    /// SetFilterCommand applies it.
    /// </summary>
    public SelectionKeyCylinderStates SelectedFilterStates
    {
        get { return _selectedFilterStates; }
        set
        {
            _selectedFilterStates = value;
            Changed("SelectedFilterStates");
        }
    }

    public ObservableCollection<SelectionStructure> FilterStructure
    {
        get { return _filterStructure; }
    }

    public SelectionStructure SelectedFilterStructure
    {
        get { return _selectedFilterStructure; }
        set
        {
            _selectedFilterStructure = value;
            Changed("SelectedFilterStructure");
        }
    }

    #endregion

    #region Subscriptions From ViewModelBase

    /// <summary>
    /// Called when the fragment is shown again. It resumes polling and returns at once if the
    /// service already holds data. Otherwise it reloads and then sends ListDataLoadedMessage with
    /// true.
    /// </summary>
    public async override void Refresh()
    {
        // Clears any key that the lockchart context marks as being edited.
        ProgramContext.Current.Lockchart.KeyBeingEdited = null;

        ResumeThreads();

        if (KeyListService.DataLoaded)
        {
            return;
        }

        await Task.Delay(5);

        // Dispatcher.Invoke with an async lambda returns the lambda's Task, and awaiting it means
        // the message below is sent only after LoadDataAsync finishes.
        await Application.Current.Dispatcher.Invoke(async () =>
        {
            await LoadDataAsync(false);
        });

        await Task.Delay(10);

        MessageManager.Send(new ListDataLoadedMessage(ListEntityType.KeyList, true));
        Changed("UpdateDSTVisible");
    }

    /// <summary>
    /// Runs when the fragment becomes active. It replays a pending context-menu request and
    /// recomputes the low-resolution flag from the main window's width.
    /// </summary>
    public override void Activated()
    {
        if (ParameterManager.ExistsParameter<ShowContextMenuParameter>())
        {
            // The parameter is read and then added back, and its element is passed to
            // ShowContextCardCommand.
            ShowContextMenuParameter ctx = ParameterManager.GetParameter<ShowContextMenuParameter>();
            ParameterManager.AddParameter(ctx);
            new ShowContextCardCommand().Execute(ctx.Element);
        }

        if (Application.Current.Windows[0] != null)
        {
            if (Application.Current.Windows[0] is ViewMain)
            {
                // The threshold is MinResolution + 125, or + 255 for de-DE. Example: with
                // MinResolution 800 and en-US, a 900-pixel-wide window is below 925 and switches
                // to low resolution.
                int width = MainButtonsMinWidth.MinResolution + 125;

                if (LanguageManager.IDLanguage == "de-DE")
                {
                    width = MainButtonsMinWidth.MinResolution + 255;
                }

                if (Application.Current.Windows[0].RenderSize.Width < width)
                {
                    ProgramContext.Current.UI.IsLowResolution = true;
                }
                else
                {
                    ProgramContext.Current.UI.IsLowResolution = false;
                }

                IsLowResolution = ProgramContext.Current.UI.IsLowResolution;
                Changed("IsLowResolution");
            }
        }

        // Copied again outside the if, so the local flag follows the shared one even when the
        // first window is not ViewMain.
        IsLowResolution = ProgramContext.Current.UI.IsLowResolution;
        Changed("IsLowResolution");
    }

    public override bool TransitionAllowed()
    {
        return base.TransitionAllowed();
    }

    /// <summary>
    /// Receives the base search's matches and rebuilds DataItems from them in FilterData.
    /// </summary>
    public override void OnSearchDone(Search.SearchDoneEventArgs<ElvoTor.DataModel.Lists.KeyList.KeyListItemAdapter> e)
    {
        FilterData(e.FilteredData);
    }

    /// <summary>
    /// Before each search, rebuilds the complete tree from the services in parent-then-child order:
    /// each key line, then its mechanical keys, then each key group followed by its electronic
    /// keys. Key lines and key groups are always included. Keys are filtered by status only when
    /// ShowAllChecked is false.
    /// </summary>
    public override void OnBeforeSearch(Search.BeforeSearchEventArgs<ElvoTor.DataModel.Lists.KeyList.KeyListItemAdapter> e)
    {
        if (ParameterManager.ExistsParameter<ScannedKeyAlreadyShowMessageFilterParameter>())
        {
            ScannedKeyAlreadyShowMessageFilterParameter filterparameter = ParameterManager.GetParameter<ScannedKeyAlreadyShowMessageFilterParameter>();
        }

        ObservableCollection<ElvoTor.DataModel.Lists.KeyList.KeyListItemAdapter> itemsTemporal = new ObservableCollection<ElvoTor.DataModel.Lists.KeyList.KeyListItemAdapter>();

        // The quantity fields skip service calls for empty branches; a line with MechanicalKeyQty
        // 0 gets no mechanical key lookup.
        foreach (KeyLine keyLine in KeyLinesService.GetKeyLinesBySystem(ProgramContext.Current.System.CurrentSystem.ID))
        {
            itemsTemporal.Add(new ElvoTor.DataModel.Lists.KeyList.KeyListItemKeyLineAdapter(keyLine));

            if (keyLine.MechanicalKeyQty > 0)
            {
                foreach (MechanicalKey mechanicalKey in MechanicalKeysService.GetMechanicalKeysByKeyLine(keyLine))
                {
                    if (!ShowAllChecked)
                    {
                        // The single | evaluates both comparisons but gives the same result as ||:
                        // a key is kept when it is InStock or HandedOut.
                        if (mechanicalKey.Status == KeyStatus.InStock | mechanicalKey.Status == KeyStatus.HandedOut)
                        {
                            itemsTemporal.Add(new ElvoTor.DataModel.Lists.KeyList.KeyListItemMechanicalKeyAdapter(mechanicalKey));
                        }
                    }
                    else
                    {
                        itemsTemporal.Add(new ElvoTor.DataModel.Lists.KeyList.KeyListItemMechanicalKeyAdapter(mechanicalKey));
                    }
                }
            }

            if (keyLine.KeyGroupQty > 0)
            {
                foreach (KeyGroup keyGroup in KeyGroupsService.GetKeyGroupsByKeyLine(keyLine))
                {
                    itemsTemporal.Add(new ElvoTor.DataModel.Lists.KeyList.KeyListItemKeyGroupAdapter(keyGroup));

                    if (keyGroup.ElectronicKeyQty > 0)
                    {
                        foreach (ElectronicKey electronicKey in ElectronicKeysService.GetElectronicKeysByKeyGroup(keyGroup))
                        {
                            if (!ShowAllChecked)
                            {
                                if (electronicKey.Status == KeyStatus.InStock | electronicKey.Status == KeyStatus.HandedOut)
                                {
                                    itemsTemporal.Add(new ElvoTor.DataModel.Lists.KeyList.KeyListItemElectronicKeyAdapter(electronicKey));
                                }
                            }
                            else
                            {
                                itemsTemporal.Add(new ElvoTor.DataModel.Lists.KeyList.KeyListItemElectronicKeyAdapter(electronicKey));
                            }
                        }
                    }
                }
            }
        }

        // The full tree is stored even when it is not handed to the base, because FilterData and
        // the scan handler read it.
        _dataItemsRefreshed = itemsTemporal;
        _filterForcedByScanning = e.IsEmpty;

        // Only a normal search gets the fresh tree as its source; after a reset request, or on an
        // empty search, the source is set to null. The two conditions are complements, so exactly
        // one branch runs.
        if (!_requestListRefreshed && !_filterForcedByScanning)
        {
            e.SourceData = _dataItemsRefreshed;
        }

        if (_requestListRefreshed || _filterForcedByScanning)
        {
            e.SourceData = null;
        }
    }

    /// <summary>
    /// Marks the next filter pass as a refresh, then resets the service list and points the search
    /// back at DataItems. FilterData consumes the flag.
    /// </summary>
    public async override void OnResetSearch()
    {
        _requestListRefreshed = true;

        await Task.Delay(5);

        await Application.Current.Dispatcher.Invoke(async () =>
        {
            KeyListService.ResetList();
            SearchContext.SetSourceData(DataItems);
        });

        await Task.Delay(10);

        Changed("DataItems");
    }

    /// <summary>
    /// Blocks copy and paste for the KeyList_Type column and for column values 252 to 262 and 1317
    /// to 1319, both ranges inclusive; every other column allows it. Example: 262 returns false and
    /// 263 returns true.
    /// </summary>
    public override bool CanCopyPaste(Columns field)
    {
        if (field == UIModel.Columns.Columns.KeyList_Type)
        {
            return false;
        }

        if ((int)field >= 252 && (int)field <= 262)
        {
            return false;
        }

        if ((int)field >= 1317 && (int)field <= 1319)
        {
            return false;
        }

        return true;
    }

    #endregion

    #region Initialization of Private Members

    /// <summary>
    /// Fills the filter choice lists and selects the entries stored in the user configuration.
    /// KeyListShowStructure maps 1 to PhysicalElements, 2 to ElectronicElements and any other value
    /// to CLIQStructure. KeyListShowAll picks AllElements or ActiveElements.
    /// </summary>
    private void InitializeCollections()
    {
        _filterStates = new ObservableCollection<SelectionKeyCylinderStates>();
        _filterStates.Add(SelectionKeyCylinderStates.AllElements);
        _filterStates.Add(SelectionKeyCylinderStates.ActiveElements);

        _filterStructure = new ObservableCollection<SelectionStructure>();
        _filterStructure.Add(SelectionStructure.CLIQStructure);
        _filterStructure.Add(SelectionStructure.PhysicalElements);
        _filterStructure.Add(SelectionStructure.ElectronicElements);

        if (UserConfigurationService.UserConfiguration.Lists.KeyListShowAll)
        {
            SelectedFilterStates = SelectionKeyCylinderStates.AllElements;
        }
        else
        {
            SelectedFilterStates = SelectionKeyCylinderStates.ActiveElements;
        }

        if (UserConfigurationService.UserConfiguration.Lists.KeyListShowStructure == 1)
        {
            SelectedFilterStructure = SelectionStructure.PhysicalElements;
        }
        else if (UserConfigurationService.UserConfiguration.Lists.KeyListShowStructure == 2)
        {
            SelectedFilterStructure = SelectionStructure.ElectronicElements;
        }
        else
        {
            SelectedFilterStructure = SelectionStructure.CLIQStructure;
        }

        Changed("FilterStates");
        Changed("FilterStructure");
    }

    private void InitializeValues()
    {
        _showAllChecked = UserConfigurationService.UserConfiguration.Lists.KeyListShowAll;
    }

    #endregion

    #region Load Data

    /// <summary>
    /// Starts the load on a thread-pool task and returns that task without awaiting it. The fetch
    /// runs inside Dispatcher.Invoke, so DataItems is replaced on the UI thread while the rest runs
    /// on the worker.
    /// </summary>
    private Task LoadDataAsync(bool reset = false)
    {
        Task _loadData = Task.Run(() =>
        {
            try
            {
                // A pending filter change from the context menu forces a reset whatever the
                // argument was. The lambda captures reset, so the change applies to the fetch
                // below.
                if (_isUpdating)
                {
                    reset = true;
                }

                IsLowResolution = ProgramContext.Current.UI.IsLowResolution;
                Changed("IsLowResolution");

                // If the service already holds data, a ListDataLoadedMessage with false is sent
                // before the fetch; Refresh sends one with true after its reload.
                if (KeyListService.DataLoaded)
                {
                    MessageManager.Send(new ListDataLoadedMessage(ListEntityType.KeyList, false));
                }

                // Polling stops for the fetch and resumes after the data mode is set.
                PauseThreads();

                Application.Current.Dispatcher.Invoke(() =>
                {
                    // The fetch uses the current system and both filter selections.
                    DataItems = KeyListService.GetKeyListBySystem(ProgramContext.Current.System.CurrentSystem.ID, SelectedFilterStates, reset, SelectedFilterStructure);

                    // On the first load only, every key line row's ClickNodeCommand is executed,
                    // and then _firstTime is cleared.
                    if (_firstTime)
                    {
                        for (int i = 0; i < DataItems.Count; i++)
                        {
                            if (DataItems[i] is ElvoTor.DataModel.Lists.KeyList.KeyListItemKeyLineAdapter)
                            {
                                ((ElvoTor.DataModel.Lists.KeyList.KeyListItemKeyLineAdapter)DataItems[i]).ClickNodeCommand.Execute(null);
                            }
                        }

                        _firstTime = false;
                    }
                });

                // Sets the service's data mode to Normal for the new rows, as the message handlers
                // also do before they edit rows.
                KeyListService.SetDataMode(DataItems, KeyListDataMode.Normal);

                _isUpdating = false;

                ResumeThreads();
            }
            catch (Exception)
            {
                MessageDialogManager.ShowError(LanguageManager["da8bbef4dfd2d814bfaf5ad763472caf6"]);
            }
        });

        return _loadData;
    }

    #endregion

    #region Handling Foreign Systems

    /// <summary>
    /// CanHandleForeignSystems follows the license manager; OnLicenseChanged runs this check again.
    /// </summary>
    private void CheckForeignSystems()
    {
        CanHandleForeignSystems = ServiceLocator.Current.GetService<ElvoTor.Managers.License.Interfaces.ICLIQLicenseManager>().IsForeignSystemsManagementLicensed();
    }

    #endregion

    #region Search/Filter Methods

    /// <summary>
    /// Turns search matches into a displayable list that keeps every match in result order,
    /// together with the parent rows it needs. Example: a match on electronic key E in group G of
    /// line L yields L, G, E, with L and G marked Opened; a second match in G adds only itself.
    /// Matched key lines and groups get NodeState None unless the search is forced empty.
    /// </summary>
    private async void FilterData(ObservableCollection<ElvoTor.DataModel.Lists.KeyList.KeyListItemAdapter> results)
    {
        ObservableCollection<ElvoTor.DataModel.Lists.KeyList.KeyListItemAdapter> changeList = new ObservableCollection<ElvoTor.DataModel.Lists.KeyList.KeyListItemAdapter>();

        for (int i = 0; i < results.Count; i++)
        {
            if (results[i].ID.ItemType == ElvoTor.DataModel.Lists.KeyList.KeyListItemType.KeyLine)
            {
                if (!_filterForcedByScanning)
                {
                    results[i].NodeState = ElvoTor.Types.Lists.ListNodeState.None;
                }

                changeList.Add(results[i]);
            }

            if (results[i].ID.ItemType == ElvoTor.DataModel.Lists.KeyList.KeyListItemType.MechanicalKey)
            {
                KeyListItemMechanicalKeyAdapter mechanicalKeyAdapter = (KeyListItemMechanicalKeyAdapter)results[i];

                // Adds the owning key line from the full tree if it is not yet in the list, or
                // marks the existing row Opened, before the key itself is added.
                AddChildrenNodes(ElvoTor.DataModel.Lists.KeyList.KeyListItemType.KeyLine, mechanicalKeyAdapter.UnderlyingMechanicalKey.IDKeyLine, changeList);

                changeList.Add(results[i]);
            }

            if (results[i].ID.ItemType == ElvoTor.DataModel.Lists.KeyList.KeyListItemType.KeyGroup)
            {
                KeyListItemKeyGroupAdapter keyGroupAdapter = (KeyListItemKeyGroupAdapter)results[i];

                AddChildrenNodes(ElvoTor.DataModel.Lists.KeyList.KeyListItemType.KeyLine, keyGroupAdapter.UnderlyingKeyGroup.IDKeyLine, changeList);

                if (!_filterForcedByScanning)
                {
                    results[i].NodeState = ElvoTor.Types.Lists.ListNodeState.None;
                }

                changeList.Add(results[i]);
            }

            if (results[i].ID.ItemType == ElvoTor.DataModel.Lists.KeyList.KeyListItemType.ElectronicKey)
            {
                KeyListItemElectronicKeyAdapter electronicKeyAdapter = (KeyListItemElectronicKeyAdapter)results[i];

                // Electronic keys need both ancestors, the key line first and then the key group,
                // so the group row follows its line.
                AddChildrenNodes(ElvoTor.DataModel.Lists.KeyList.KeyListItemType.KeyLine, electronicKeyAdapter.UnderlyingElectronicKey.IDKeyLine, changeList);
                AddChildrenNodes(ElvoTor.DataModel.Lists.KeyList.KeyListItemType.KeyGroup, electronicKeyAdapter.UnderlyingElectronicKey.IDKeyGroup, changeList);

                changeList.Add(results[i]);
            }
        }

        // Filtered rows replace DataItems only on a normal search, and the service is then
        // switched to Filtered mode.
        if (!_requestListRefreshed && !_filterForcedByScanning)
        {
            DataItems = changeList;
            KeyListService.SetDataMode(DataItems, KeyListDataMode.Filtered);
        }

        // A pending refresh request is consumed here whatever the search outcome, and becomes the
        // reset argument of the reload below.
        bool reset = false;

        if (_requestListRefreshed)
        {
            reset = true;
            _requestListRefreshed = false;
        }

        // An empty search reloads the whole list instead of showing filtered rows, awaiting the
        // load through the dispatcher.
        if (_filterForcedByScanning)
        {
            await Task.Delay(5);

            await Application.Current.Dispatcher.Invoke(async () =>
            {
                await LoadDataAsync(reset);
            });

            await Task.Delay(10);
        }

        Changed("DataItems");
    }

    #endregion

    #region Refreshers

    /// <summary>
    /// Makes sure the row of the given type and ID is present in node and marked Opened. Presence
    /// is checked by scanning node. A missing row is taken from _dataItemsRefreshed, set to Opened
    /// and appended; if that tree does not contain it either, nothing is added.
    /// </summary>
    private void AddChildrenNodes(ElvoTor.DataModel.Lists.KeyList.KeyListItemType itemType, int ID, ObservableCollection<ElvoTor.DataModel.Lists.KeyList.KeyListItemAdapter> node)
    {
        bool addNode = true;

        for (int j = 0; j < node.Count; j++)
        {
            if (node[j].ID.ItemType == itemType)
            {
                if (node[j].ID.ID == ID)
                {
                    addNode = false;

                    break;
                }
            }
        }

        if (addNode)
        {
            for (int i = 0; i < _dataItemsRefreshed.Count; i++)
            {
                if (_dataItemsRefreshed[i].ID.ItemType == itemType)
                {
                    if (_dataItemsRefreshed[i].ID.ID == ID)
                    {
                        _dataItemsRefreshed[i].NodeState = ElvoTor.Types.Lists.ListNodeState.Opened;
                        node.Add(_dataItemsRefreshed[i]);
                        break;
                    }
                }
            }
        }
        else
        {
            for (int i = 0; i < _dataItemsRefreshed.Count; i++)
            {
                if (node[i].ID.ItemType == itemType)
                {
                    if (node[i].ID.ID == ID)
                    {
                        if (node[i].NodeState == ElvoTor.Types.Lists.ListNodeState.Opened)
                        {
                            break;
                        }

                        node[i].NodeState = ElvoTor.Types.Lists.ListNodeState.Opened;
                        break;
                    }
                }
            }
        }
    }

    #endregion

    #region Commands

    public ICommand ShowNewKeyLineCommand
    {
        get;
        private set;
    }

    public ICommand ShowNewMechanicalKeyCommand
    {
        get;
        private set;
    }

    public ICommand ShowNewMultipleMechanicalKeyCommand
    {
        get;
        private set;
    }

    public ICommand DeleteKeyCommand
    {
        get;
        private set;
    }

    public ICommand ShowUpdateDSTCommand
    {
        get;
        private set;
    }

    public ICommand ShowReportCommand
    {
        get;
        private set;
    }

    public ICommand OpenCloseNodesCommand
    {
        get;
        private set;
    }

    public ICommand OpenNodesCommand
    {
        get;
        private set;
    }

    public ICommand CloseNodesCommand
    {
        get;
        private set;
    }

    public ICommand ShowUpgradeFirmwareCommand
    {
        get;
        private set;
    }

    public ICommand MoveKeyGroupUpCommand
    {
        get;
        private set;
    }

    public ICommand MoveKeyGroupDownCommand
    {
        get;
        private set;
    }

    public ICommand SetFilterCommand
    {
        get;
        private set;
    }

    public ICommand ResetFilterCommand
    {
        get;
        private set;
    }

    public ICommand BulkRevalidationCommand
    {
        get;
        private set;
    }

    #endregion

    #region Initialization of Commands

    /// <summary>
    /// Wires each command to its handler. Commands with a second delegate use it as CanExecute, and
    /// each of those handlers checks it again before acting.
    /// </summary>
    private void InitializeCommands()
    {
        ShowNewKeyLineCommand = new RelayCommand(
            ShowNewKeyLine);

        ShowNewMechanicalKeyCommand = new RelayCommand(
            ShowNewMechanicalKey,
            CanShowNewMechanicalKey);

        ShowNewMultipleMechanicalKeyCommand = new RelayCommand(
            ShowNewMultipleMechanicalKey,
            CanShowNewMultipleMechanicalKey);

        DeleteKeyCommand = new RelayCommand(
            DeleteKey,
            CanDeleteKey);

        ShowUpdateDSTCommand = new RelayCommand(
            ShowUpdateDST);

        ShowReportCommand = new RelayCommand(
            ShowReport);

        OpenCloseNodesCommand = new RelayCommand(
            OpenCloseNodes);

        OpenNodesCommand = new RelayCommand(
            OpenNodes);

        CloseNodesCommand = new RelayCommand(
            CloseNodes);

        ShowUpgradeFirmwareCommand = new RelayCommand(
            ShowUpgradeFirmware);

        MoveKeyGroupUpCommand = new RelayCommand(
            MoveKeyGroupUp,
            CanMoveKeyGroupUp);

        MoveKeyGroupDownCommand = new RelayCommand(
            MoveKeyGroupDown,
            CanMoveKeyGroupDown);

        SetFilterCommand = new RelayCommand(
            SetFilter);

        ResetFilterCommand = new RelayCommand(
            ResetFilter);

        BulkRevalidationCommand = new RelayCommand(
            BulkRevalidation);
    }

    #region SetFilter

    /// <summary>
    /// Applies the filter selections currently chosen in the view.
    /// </summary>
    private void SetFilter(object obj)
    {
        FilterAppliedFromContextMenu();
    }

    #endregion

    #region ResetFilter

    /// <summary>
    /// Restores all elements in CLIQ structure and applies it, which also writes it to the user
    /// configuration.
    /// </summary>
    private void ResetFilter(object obj)
    {
        SelectedFilterStates = SelectionKeyCylinderStates.AllElements;
        SelectedFilterStructure = SelectionStructure.CLIQStructure;

        FilterAppliedFromContextMenu();
    }

    #endregion

    #region MoveKeyGroupUp

    /// <summary>
    /// Swaps the selected key group with the group directly above it, both in storage and in
    /// DataItems.
    /// </summary>
    private void MoveKeyGroupUp(object obj)
    {
        if (!CanMoveKeyGroupUp(obj))
        {
            return;
        }

        // Refused with an information dialog while any row other than a key line is Opened. An
        // opened group puts key rows between groups, and the swap below casts the row directly
        // above to KeyListItemKeyGroupAdapter.
        if (DataItems.ToList().FindAll(x => x.NodeState == ListNodeState.Opened && x.ID.ItemType != KeyListItemType.KeyLine).Count > 0)
        {
            MessageDialogManager.ShowInformation(LanguageManager["b71bfa491fe133f82606921f257b908ca"]);
            return;
        }

        int selectedIndex = DataItems.IndexOf(_selectedItem);
        KeyListItemKeyGroupAdapter inventory = (KeyListItemKeyGroupAdapter)DataItems[selectedIndex];
        KeyListItemKeyGroupAdapter moveBeforeItem = (KeyListItemKeyGroupAdapter)DataItems[selectedIndex - 1];

        // Positions are swapped by arithmetic: the selected position p becomes p - 1 and the
        // position q above becomes q + 1. Example: with the selected group at 3 and the one above
        // at 2, they end at 2 and 3.
        int groupPosition = inventory.UnderlyingKeyGroup.GroupPosition;

        inventory.UnderlyingKeyGroup.GroupPosition = groupPosition - 1;

        groupPosition = moveBeforeItem.UnderlyingKeyGroup.GroupPosition;

        moveBeforeItem.UnderlyingKeyGroup.GroupPosition = groupPosition + 1;

        // Both groups are written back before the rows move.
        KeyGroupsService.UpdateKeyGroup(inventory.UnderlyingKeyGroup);
        KeyGroupsService.UpdateKeyGroup(moveBeforeItem.UnderlyingKeyGroup);

        // Both rows are removed, then each is inserted at selectedIndex - 1, so the selected group
        // lands first. Example: [L, G1, G2] with G2 at index 2 becomes [L], then [L, G1], then [L,
        // G2, G1]. The selection follows G2 to index 1.
        bool inventoryRemoved = DataItems.Remove(inventory);
        bool previewRemoved = DataItems.Remove(moveBeforeItem);

        DataItems.Insert(selectedIndex - 1, moveBeforeItem);
        DataItems.Insert(selectedIndex - 1, inventory);

        Changed("DataItems");

        _selectedItem = DataItems[selectedIndex - 1];

        Changed("SelectedItem");

        // The cached key groups and key list lockchart data are reset for the system, and other
        // views are told through KeyGroupMovedInListMessage.
        ServiceLocator.Current.GetService<IKeyGroupsService>().Reset(ProgramContext.Current.System.CurrentSystem.ID, true);
        ServiceLocator.Current.GetService<IKeyListLockchartService>().Reset(ProgramContext.Current.System.CurrentSystem.ID, true);

        MessageManager.Send(new KeyGroupMovedInListMessage());
    }

    /// <summary>
    /// Allows moving up only for a selected key group at position 2 or higher, and only when the
    /// structure setting is 0 or show-all is on. In read-only mode this check also shows the
    /// read-only dialog each time it runs.
    /// </summary>
    private bool CanMoveKeyGroupUp(object obj)
    {
        if (ProgramContext.Current.IsReadOnlyMode)
        {
            MessageDialogManager.ShowReadOnlyMode();
            return false;
        }

        if (SelectedItem == null)
        {
            return false;
        }

        if (_selectedItem.ID.ItemType != ElvoTor.DataModel.Lists.KeyList.KeyListItemType.KeyGroup)
        {
            return false;
        }

        // These values come from the stored user configuration, not from unsaved filter selections
        // in the view.
        int _structure = ServiceLocator.Current.GetService<IUserConfigurationService>().UserConfiguration.Lists.KeyListShowStructure;

        bool _aux = ServiceLocator.Current.GetService<IUserConfigurationService>().UserConfiguration.Lists.KeyListShowAll;

        if (_structure != 0 && !_aux)
        {
            return false;
        }

        // Positions at or below 0 and position 1 both return false. Example: position 3 gives true
        // and position 1 gives false.
        if (_selectedItem is KeyListItemKeyGroupAdapter && ((KeyListItemKeyGroupAdapter)_selectedItem).UnderlyingKeyGroup.GroupPosition <= 0)
        {
            return false;
        }

        if (_selectedItem is KeyListItemKeyGroupAdapter && ((KeyListItemKeyGroupAdapter)_selectedItem).UnderlyingKeyGroup.GroupPosition > 1)
        {
            return true;
        }

        return false;
    }

    #endregion

    #region MoveKeyGroupDown

    /// <summary>
    /// Mirror of MoveKeyGroupUp: swaps the selected key group with the group directly below it.
    /// </summary>
    private void MoveKeyGroupDown(object obj)
    {
        if (!CanMoveKeyGroupDown(obj))
        {
            return;
        }

        if (DataItems.ToList().FindAll(x => x.NodeState == ListNodeState.Opened && x.ID.ItemType != KeyListItemType.KeyLine).Count > 0)
        {
            MessageDialogManager.ShowInformation(LanguageManager["b71bfa491fe133f82606921f257b908ca"]);
            return;
        }

        int selectedIndex = DataItems.IndexOf(_selectedItem);
        KeyListItemKeyGroupAdapter inventory = (KeyListItemKeyGroupAdapter)DataItems[selectedIndex];
        KeyListItemKeyGroupAdapter moveBeforeItem = (KeyListItemKeyGroupAdapter)DataItems[selectedIndex + 1];

        // The selected position p becomes p + 1 and the position q below becomes q - 1. The rows
        // are written back in the reverse order to MoveKeyGroupUp.
        int groupPosition = inventory.UnderlyingKeyGroup.GroupPosition;

        inventory.UnderlyingKeyGroup.GroupPosition = groupPosition + 1;

        groupPosition = moveBeforeItem.UnderlyingKeyGroup.GroupPosition;

        moveBeforeItem.UnderlyingKeyGroup.GroupPosition = groupPosition - 1;

        KeyGroupsService.UpdateKeyGroup(moveBeforeItem.UnderlyingKeyGroup);
        KeyGroupsService.UpdateKeyGroup(inventory.UnderlyingKeyGroup);

        // Both rows are removed and reinserted at selectedIndex, the selected one first, so the
        // lower group ends up above it. Example: [L, G1, G2] with G1 at index 1 becomes [L], then
        // [L, G1], then [L, G2, G1]. The selection moves to index 2, which is still G1.
        bool inventoryRemoved = DataItems.Remove(moveBeforeItem);
        bool previewRemoved = DataItems.Remove(inventory);

        DataItems.Insert(selectedIndex, inventory);
        DataItems.Insert(selectedIndex, moveBeforeItem);

        Changed("DataItems");

        _selectedItem = DataItems[selectedIndex + 1];

        Changed("SelectedItem");

        ServiceLocator.Current.GetService<IKeyGroupsService>().Reset(ProgramContext.Current.System.CurrentSystem.ID, true);
        ServiceLocator.Current.GetService<IKeyListLockchartService>().Reset(ProgramContext.Current.System.CurrentSystem.ID, true);

        MessageManager.Send(new KeyGroupMovedInListMessage());
    }

    /// <summary>
    /// Allows moving down only while the group's position is below the owning key line's
    /// KeyGroupQty, so the last group stays where it is. Example: a line with 4 groups allows
    /// positions 1 to 3.
    /// </summary>
    private bool CanMoveKeyGroupDown(object obj)
    {
        if (ProgramContext.Current.IsReadOnlyMode)
        {
            MessageDialogManager.ShowReadOnlyMode();
            return false;
        }

        if (SelectedItem == null)
        {
            return false;
        }

        if (_selectedItem.ID.ItemType != ElvoTor.DataModel.Lists.KeyList.KeyListItemType.KeyGroup)
        {
            return false;
        }

        int _structure = ServiceLocator.Current.GetService<IUserConfigurationService>().UserConfiguration.Lists.KeyListShowStructure;

        bool _aux = ServiceLocator.Current.GetService<IUserConfigurationService>().UserConfiguration.Lists.KeyListShowAll;

        if (_structure != 0 && !_aux)
        {
            return false;
        }

        // Looks up the owning key line to get its group count for the upper bound.
        KeyLine _kl = KeyLinesService.GetKeyLineByID(ProgramContext.Current.System.CurrentSystem.ID, ((KeyListItemKeyGroupAdapter)_selectedItem).UnderlyingKeyGroup.IDKeyLine);

        if (_selectedItem is KeyListItemKeyGroupAdapter && ((KeyListItemKeyGroupAdapter)_selectedItem).UnderlyingKeyGroup.GroupPosition <= 0)
        {
            return false;
        }

        if (_selectedItem is KeyListItemKeyGroupAdapter && ((KeyListItemKeyGroupAdapter)_selectedItem).UnderlyingKeyGroup.GroupPosition < _kl.KeyGroupQty)
        {
            return true;
        }

        return false;
    }

    #endregion

    #region OpenCloseNodes

    /// <summary>
    /// Acts as a toggle. If any key line is Opened, everything is closed; only when every key line
    /// is closed is everything opened.
    /// </summary>
    private void OpenCloseNodes(object obj)
    {
        bool _shouldOpen = true;

        for (int i = 0; i < DataItems.Count; i++)
        {
            if (DataItems[i].ID.ItemType == KeyListItemType.KeyLine)
            {
                if (((KeyListItemKeyLineAdapter)DataItems[i]).NodeState == ListNodeState.Opened)
                {
                    _shouldOpen = false;
                    break;
                }
            }
        }

        if (_shouldOpen)
        {
            OpenNodes(obj);
        }
        else
        {
            CloseNodes(obj);
        }
    }

    #endregion

    #region OpenNodes

    /// <summary>
    /// Opens every key line and key group. Notifications and key polling are stopped before the
    /// work and restarted afterwards.
    /// </summary>
    private void OpenNodes(object obj)
    {
        ServiceLocator.Current.GetService<ElvoTor.Managers.Notifications.Interfaces.INotificationsManager>().Stop();

        PauseThreads();

        int ID = ProgramContext.Current.System.CurrentSystem.ID;

        // Systems with fewer than 15000 mechanical plus electronic keys open at once; 15000 or
        // more use a progress view running ExecuteOpenNode. Example: 9000 + 5999 = 14999 opens
        // instantly, while 9000 + 6000 uses the progress view.
        if ((MechanicalKeysService.GetMechanicalKeysBySystem(ID).Count + ElectronicKeysService.GetElectronicKeysBySystem(ID).Count) < 15000)
        {
            InstantOpenNodes();
        }
        else
        {
            ServiceLocator.Current.GetService<IProgressViewActions>()
                .ShowProgressView(ViewProgressTaskIDs.OpenNodes,
                    LanguageManager["b006f0e7b5a6675b6bbe31194b5ddaebc"],
                    false,
                    LanguageManager["b9c92601a3ede469e3155f02635bda537"],
                    ExecuteOpenNode,
                    true);
        }

        ServiceLocator.Current.GetService<ElvoTor.Managers.Notifications.Interfaces.INotificationsManager>().Start();

        ResumeThreads();
    }

    /// <summary>
    /// Count is read again on each iteration, so any rows inserted during the loop are visited too;
    /// closed key lines and key groups are clicked open.
    /// </summary>
    private void InstantOpenNodes()
    {
        for (int i = 0; i < DataItems.Count; i++)
        {
            if (DataItems[i].ID.ItemType == KeyListItemType.KeyLine)
            {
                if (((KeyListItemKeyLineAdapter)DataItems[i]).NodeState == ListNodeState.Closed)
                {
                    ((KeyListItemKeyLineAdapter)DataItems[i]).ClickNodeCommand.Execute(null);
                }
            }

            if (DataItems[i].ID.ItemType == KeyListItemType.KeyGroup)
            {
                if (((KeyListItemKeyGroupAdapter)DataItems[i]).NodeState == ListNodeState.Closed)
                {
                    ((KeyListItemKeyGroupAdapter)DataItems[i]).ClickNodeCommand.Execute(null);
                }
            }
        }

        Changed("DataItems");
    }

    /// <summary>
    /// The progress total is the key lines in DataItems plus every key group of the system, read
    /// from DataItems[0].IDSystem, so the list must not be empty. Each key line or group row
    /// advances the label. Example: 2 lines and 5 groups give a total of 7 and labels such as 3/7.
    /// </summary>
    private void ExecuteOpenNode()
    {
        int count = (DataItems.ToList().FindAll(x => x.ID.ItemType == KeyListItemType.KeyLine)).Count + KeyGroupsService.GetKeyGroupsBySystem(DataItems[0].IDSystem).Count;

        int labelCount = 0;

        IProgressViewActions progressViewFileManagementActions = ServiceLocator.Current.GetService<IProgressViewActions>();

        progressViewFileManagementActions.SetProgressViewProgressBarData(ViewProgressTaskIDs.OpenNodes, 0, count, 0);

        string textFormat = "{0}: {1}/{2}";

        for (int i = 0; i < DataItems.Count; i++)
        {
            if (DataItems[i].ID.ItemType == KeyListItemType.KeyLine)
            {
                labelCount += 1;

                progressViewFileManagementActions.SetProgressViewText(ViewProgressTaskIDs.OpenNodes,
                    string.Format(textFormat, LanguageManager["b9c92601a3ede469e3155f02635bda537"], labelCount, count), "");

                if (((KeyListItemKeyLineAdapter)DataItems[i]).NodeState == ListNodeState.Closed)
                {
                    ((KeyListItemKeyLineAdapter)DataItems[i]).ClickNodeCommand.Execute(null);
                }
            }

            if (DataItems[i].ID.ItemType == KeyListItemType.KeyGroup)
            {
                labelCount += 1;

                progressViewFileManagementActions.SetProgressViewText(ViewProgressTaskIDs.OpenNodes,
                    string.Format(textFormat, LanguageManager["b9c92601a3ede469e3155f02635bda537"], labelCount, count), "");

                if (((KeyListItemKeyGroupAdapter)DataItems[i]).NodeState == ListNodeState.Closed)
                {
                    ((KeyListItemKeyGroupAdapter)DataItems[i]).ClickNodeCommand.Execute(null);
                }
            }
        }

        Changed("DataItems");

        progressViewFileManagementActions.CloseViewProgress(ViewProgressTaskIDs.OpenNodes);
    }

    #endregion

    #region CloseNodes

    /// <summary>
    /// Collapses the tree, using the same 15000-key split as OpenNodes between instant closing and
    /// a progress view running ExecuteCloseNode.
    /// </summary>
    private void CloseNodes(object obj)
    {
        ElvoTor.Actions.Interfaces.IProgressViewActions progressViewFileManagementActions = ServiceLocator.Current.GetService<ElvoTor.Actions.Interfaces.IProgressViewActions>();

        ServiceLocator.Current.GetService<ElvoTor.Managers.Notifications.Interfaces.INotificationsManager>().Stop();

        PauseThreads();

        int ID = ProgramContext.Current.System.CurrentSystem.ID;

        if ((MechanicalKeysService.GetMechanicalKeysBySystem(ID).Count + ElectronicKeysService.GetElectronicKeysBySystem(ID).Count) < 15000)
        {
            InstantCloseNodes();
        }
        else
        {
            progressViewFileManagementActions
                .ShowProgressView(ViewProgressTaskIDs.CloseNodes,
                    LanguageManager["b1e21526506ad4f66a93662c93a69da2c"],
                    false,
                    LanguageManager["b3e3f641c9a6e6cbc87936f5f03f625bf"],
                    ExecuteCloseNode,
                    true);
        }

        ServiceLocator.Current.GetService<ElvoTor.Managers.Notifications.Interfaces.INotificationsManager>().Start();

        ResumeThreads();
    }

    /// <summary>
    /// Only key lines are clicked closed here; group rows are not toggled. A change is raised after
    /// each click.
    /// </summary>
    private void InstantCloseNodes()
    {
        for (int i = 0; i < DataItems.Count; i++)
        {
            if (DataItems[i].ID.ItemType == KeyListItemType.KeyLine)
            {
                if (((KeyListItemKeyLineAdapter)DataItems[i]).NodeState == ListNodeState.Opened)
                {
                    ((KeyListItemKeyLineAdapter)DataItems[i]).ClickNodeCommand.Execute(null);

                    Changed("DataItems");
                }
            }
        }
    }

    /// <summary>
    /// Rebuilds DataItems from a snapshot of the key line rows alone, each marked Closed, so every
    /// group and key row disappears. The service is then set to Normal mode and given a copy of the
    /// new rows.
    /// </summary>
    private async void ExecuteCloseNode()
    {
        int labelCount = 0;

        List<KeyListItemAdapter> opened = new List<KeyListItemAdapter>(DataItems.ToList().FindAll(x => x.ID.ItemType == KeyListItemType.KeyLine));

        IProgressViewActions progressViewFileManagementActions = ServiceLocator.Current.GetService<ElvoTor.Actions.Interfaces.IProgressViewActions>();

        int count = opened.Count;

        progressViewFileManagementActions.SetProgressViewProgressBarData(ViewProgressTaskIDs.CloseNodes, 0, count, 0);

        string textFormat = "{0}: {1}/{2}";

        // The key lines were snapshotted above because the bound collection is cleared before they
        // are added back.
        DataItems.Clear();

        await Task.Delay(1);

        for (int i = 0; i < count; i++)
        {
            labelCount += 1;

            progressViewFileManagementActions.SetProgressViewText(ViewProgressTaskIDs.CloseNodes,
                string.Format(textFormat, LanguageManager["b3e3f641c9a6e6cbc87936f5f03f625bf"], labelCount, count), "");

            opened[i].NodeState = ListNodeState.Closed;
            DataItems.Add(opened[i]);
        }

        KeyListService.SetDataMode(DataItems, KeyListDataMode.Normal);

        KeyListService.SetItems(new ObservableCollection<KeyListItemAdapter>(DataItems));

        progressViewFileManagementActions.CloseViewProgress(ViewProgressTaskIDs.CloseNodes);

        Changed("DataItems");
    }

    #endregion

    #region ShowReport

    /// <summary>
    /// Hands report generation to the report manager.
    /// </summary>
    private void ShowReport(object obj)
    {
        ServiceLocator.Current.GetService<IReportManager>().GenerateKeyListReport(true);
    }

    #endregion

    #region ShowUpdateDST

    /// <summary>
    /// Key polling is paused while the DST dialog call runs; finally resumes it even if the call
    /// throws.
    /// </summary>
    private void ShowUpdateDST(object obj)
    {
        try
        {
            PauseThreads();
            ViewDSTCard viewDSTCard = ViewManager.ShowViewDialog<ViewDSTCard>("3d8fec1b71ddc7831c327872eacc3acf1");
        }
        finally
        {
            ResumeThreads();
        }
    }

    #endregion

    #region ShowUpgradeFirmware

    /// <summary>
    /// Checks read-only mode and firmware availability after pausing polling; the early returns
    /// still pass through finally, which resumes it. The parameter marks the upgrade as targeting
    /// electronic keys before the dialog opens.
    /// </summary>
    private void ShowUpgradeFirmware(object obj)
    {
        try
        {
            PauseThreads();
            if (ProgramContext.Current.IsReadOnlyMode)
            {
                MessageDialogManager.ShowReadOnlyMode();
                return;
            }

            if (!UpdateFirwareVisible)
            {
                return;
            }

            ParameterManager.AddParameter(new UpgradeFirmwareParameter(UpgradeFirmwareElementType.ElectronicKey));
            ViewUpgradeFirmwareCard viewUpgradeFirmwareCard = ViewManager.ShowViewDialog<ViewUpgradeFirmwareCard>("55e2eb2c618690aa53e3331a92de16bd2");
        }
        finally
        {
            ResumeThreads();
        }
    }

    #endregion

    #region ShowNewKeyLine

    /// <summary>
    /// Opens the new key line dialog unless read-only mode is on; polling resumes in finally either
    /// way.
    /// </summary>
    private void ShowNewKeyLine(object obj)
    {
        try
        {
            PauseThreads();
            if (ProgramContext.Current.IsReadOnlyMode)
            {
                MessageDialogManager.ShowReadOnlyMode();
                return;
            }

            ViewNewKeyLineCard viewNewKeyLineCard = ViewManager.ShowViewDialog<ViewNewKeyLineCard>("0a68bff1d735033dc6ebcb612e1367b9c");
        }
        finally
        {
            ResumeThreads();
        }
    }

    #endregion

    #region ShowNewMechanicalKey

    /// <summary>
    /// Enabled only for a selected key line whose CreationMode is Manually.
    /// </summary>
    private bool CanShowNewMechanicalKey(object obj)
    {
        if (SelectedItem == null)
        {
            return false;
        }

        if (SelectedItem.ID.ItemType != ElvoTor.DataModel.Lists.KeyList.KeyListItemType.KeyLine)
        {
            return false;
        }

        if (((KeyListItemKeyLineAdapter)_selectedItem).UnderlyingKeyLine.CreationMode != ElvoTor.Types.Keys.KeyCreationMode.Manually)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Checks the selection, read-only mode and the application limit for one more mechanical key
    /// again, then passes the key line ID to the dialog through a SetupNewMechanicalKeyParameter.
    /// </summary>
    private void ShowNewMechanicalKey(object obj)
    {
        try
        {
            PauseThreads();
            if (!CanShowNewMechanicalKey(obj))
            {
                return;
            }

            if (ProgramContext.Current.IsReadOnlyMode)
            {
                MessageDialogManager.ShowReadOnlyMode();
                return;
            }

            if (!ApplicationLimits.Current.CanCreateAmmountOfMechanicalKeys(ProgramContext.Current.System.CurrentSystem.ID, 1))
            {
                MessageDialogManager.ShowInformation(LanguageManager["5bee02fc68c84ebcdb6fd3c756c41b2cd"]);
                return;
            }

            ParameterManager.AddParameter(new SetupNewMechanicalKeyParameter(((KeyListItemKeyLineAdapter)_selectedItem).UnderlyingKeyLine.ID));

            ViewNewMechanicalKeyCard viewNewMechanicalKeyCard = ViewManager.ShowViewDialog<ViewNewMechanicalKeyCard>("57139298eca9e0c4f428d84c416b071f7");
        }
        finally
        {
            ResumeThreads();
        }
    }

    #endregion

    #region ShowNewMultipleMechanicalKey

    /// <summary>
    /// Same conditions as CanShowNewMechanicalKey.
    /// </summary>
    private bool CanShowNewMultipleMechanicalKey(object obj)
    {
        if (SelectedItem == null)
        {
            return false;
        }

        if (SelectedItem.ID.ItemType != ElvoTor.DataModel.Lists.KeyList.KeyListItemType.KeyLine)
        {
            return false;
        }

        if (((KeyListItemKeyLineAdapter)_selectedItem).UnderlyingKeyLine.CreationMode != ElvoTor.Types.Keys.KeyCreationMode.Manually)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Same checks and parameter as ShowNewMechanicalKey, but opens the multiple-key dialog
    /// instead.
    /// </summary>
    private void ShowNewMultipleMechanicalKey(object obj)
    {
        try
        {
            PauseThreads();
            if (!CanShowNewMultipleMechanicalKey(obj))
            {
                return;
            }

            if (ProgramContext.Current.IsReadOnlyMode)
            {
                MessageDialogManager.ShowReadOnlyMode();
                return;
            }

            if (!ApplicationLimits.Current.CanCreateAmmountOfMechanicalKeys(ProgramContext.Current.System.CurrentSystem.ID, 1))
            {
                MessageDialogManager.ShowInformation(LanguageManager["5bee02fc68c84ebcdb6fd3c756c41b2cd"]);
                return;
            }

            ParameterManager.AddParameter(new SetupNewMechanicalKeyParameter(((KeyListItemKeyLineAdapter)_selectedItem).UnderlyingKeyLine.ID));

            ViewNewMultipleMechanicalKeyCard viewNewMechanicalKeyCard = ViewManager.ShowViewDialog<ViewNewMultipleMechanicalKeyCard>("599a2c4589e3814fb713a32ddfa6338a4");
        }
        finally
        {
            ResumeThreads();
        }
    }

    #endregion

    #region DeleteKey

    /// <summary>
    /// Only manually created key lines and manually created mechanical keys can be deleted; key
    /// groups and electronic keys never can.
    /// </summary>
    private bool CanDeleteKey(object obj)
    {
        if (SelectedItem == null)
        {
            return false;
        }

        if (SelectedItem.ID.ItemType != ElvoTor.DataModel.Lists.KeyList.KeyListItemType.KeyLine && SelectedItem.ID.ItemType != ElvoTor.DataModel.Lists.KeyList.KeyListItemType.MechanicalKey)
        {
            return false;
        }

        if (SelectedItem.ID.ItemType == ElvoTor.DataModel.Lists.KeyList.KeyListItemType.KeyLine)
        {
            if (((KeyListItemKeyLineAdapter)_selectedItem).UnderlyingKeyLine.CreationMode != ElvoTor.Types.Keys.KeyCreationMode.Manually)
            {
                return false;
            }
        }

        if (SelectedItem.ID.ItemType == ElvoTor.DataModel.Lists.KeyList.KeyListItemType.MechanicalKey)
        {
            if (((KeyListItemMechanicalKeyAdapter)_selectedItem).UnderlyingMechanicalKey.CreationMode != ElvoTor.Types.Keys.KeyCreationMode.Manually)
            {
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// In read-only mode, deletion is still allowed for a Support login. The actions perform the
    /// deletion; the deleted-message handlers below update the rows when those messages arrive.
    /// </summary>
    private void DeleteKey(object obj)
    {
        try
        {
            PauseThreads();
            if (!CanDeleteKey(obj))
            {
                return;
            }

            if (ProgramContext.Current.IsReadOnlyMode)
            {
                if (ProgramContext.Current.LoginMode != LoginMode.Support)
                {
                    MessageDialogManager.ShowReadOnlyMode();
                    return;
                }
            }

            if (SelectedItem.ID.ItemType == ElvoTor.DataModel.Lists.KeyList.KeyListItemType.KeyLine)
            {
                ServiceLocator.Current.GetService<IKeyLineActions>().DeleteKeyLine((KeyListItemKeyLineAdapter)SelectedItem);

                return;
            }

            if (SelectedItem.ID.ItemType == ElvoTor.DataModel.Lists.KeyList.KeyListItemType.MechanicalKey)
            {
                ServiceLocator.Current.GetService<IMechanicalKeyActions>().DeleteMechanicalKey((KeyListItemMechanicalKeyAdapter)SelectedItem);

                return;
            }
        }
        finally
        {
            ResumeThreads();
        }
    }

    #endregion

    #region FilterAppliedFromContextMenu

    /// <summary>
    /// Stores the filter selections in the user configuration, then reloads from scratch and points
    /// the search at the new rows. KeyListShowStructure holds the integer value of the selected
    /// structure, which InitializeCollections maps back on the next start.
    /// </summary>
    private async void FilterAppliedFromContextMenu()
    {
        _showAllChecked = SelectedFilterStates == SelectionKeyCylinderStates.AllElements;

        UserConfigurationService.UserConfiguration.Lists.KeyListShowAll = SelectedFilterStates == SelectionKeyCylinderStates.AllElements;
        UserConfigurationService.UserConfiguration.Lists.KeyListShowStructure = (int)SelectedFilterStructure;

        // Marks the load as an update so that LoadDataAsync forces a reset.
        _isUpdating = true;

        UserConfigurationService.UpdateUserConfiguration(ProgramContext.Current.System.CurrentSystem.ID, ProgramContext.Current.Authentication.AuthenticatedUser.ID, UserConfigurationService.UserConfiguration);

        PauseThreads();

        await Task.Delay(5);

        // The reload is awaited through the dispatcher before the search source is set, so the
        // search receives the new collection.
        await Application.Current.Dispatcher.Invoke(async () =>
        {
            await LoadDataAsync(true);

            SearchContext.SetSourceData(DataItems);
        });

        await Task.Delay(10);

        ResumeThreads();
    }

    #endregion

    #region BulkRevalidation

    /// <summary>
    /// Opens the electronic key revalidation picker through the view manager.
    /// </summary>
    private void BulkRevalidation(object obj)
    {
        IViewManager viewManager = ServiceLocator.Current.GetService<IViewManager>();

        ViewPickerElectronicKeyRevalidation viewPickerElectronic = viewManager.ShowViewDialog<ViewPickerElectronicKeyRevalidation>("11aa1f04b3264d19b1e527d7876619d0a");
    }

    #endregion

    #endregion

    #region Initialization of Subscriptions

    /// <summary>
    /// Sixteen message subscriptions. DisposeSubscriptions removes the same sixteen handlers, so a
    /// handler added here needs its Unsubscribe there as well.
    /// </summary>
    private void InitializeSubscriptions()
    {
        MessageManager.Subscribe<KeyLineUpdatedMessage>(OnKeyLineUpdated);
        MessageManager.Subscribe<KeyGroupUpdatedMessage>(OnKeyGroupUpdated);
        MessageManager.Subscribe<MechanicalKeyUpdatedMessage>(OnMechanicalKeyUpdated);
        MessageManager.Subscribe<ElectronicKeyUpdatedMessage>(OnElectronicKeyUpdated);
        MessageManager.Subscribe<KeyLineCreatedMessage>(OnKeyLineCreated);
        MessageManager.Subscribe<MechanicalKeyCreatedMessage>(OnMechanicalKeyCreated);
        MessageManager.Subscribe<MultipleMechanicalKeyCreatedMessage>(OnMultipleMechanicalKeyCreated);
        MessageManager.Subscribe<KeyLineDeletedMessage>(OnKeyLineDeleted);
        MessageManager.Subscribe<MechanicalKeyDeletedMessage>(OnMechanicalKeyDeleted);
        MessageManager.Subscribe<ElectronicKeyDeletedMessage>(OnElectronicKeyDeleted);
        MessageManager.Subscribe<PauseKeyListKeyDetectorRequestMessage>(OnPauseKeyListKeyDetectorRequest);
        MessageManager.Subscribe<ResumeKeyListKeyDetectorRequestMessage>(OnResumeKeyListKeyDetectorRequest);
        MessageManager.Subscribe<LicenseChangedMessage>(OnLicenseChanged);
        MessageManager.Subscribe<MainWindowSizeChangedMessage>(OnWindowSizeChanged);
        MessageManager.Subscribe<EncryptedFirmwaresChangedMessage>(OnEncryptedFirmwaresChanged);
        MessageManager.Subscribe<UpdateDSTChangedMessage>(OnUpdateDSTChanged);
    }

    private void DisposeSubscriptions()
    {
        MessageManager.Unsubscribe<KeyLineUpdatedMessage>(OnKeyLineUpdated);
        MessageManager.Unsubscribe<KeyGroupUpdatedMessage>(OnKeyGroupUpdated);
        MessageManager.Unsubscribe<MechanicalKeyUpdatedMessage>(OnMechanicalKeyUpdated);
        MessageManager.Unsubscribe<ElectronicKeyUpdatedMessage>(OnElectronicKeyUpdated);
        MessageManager.Unsubscribe<KeyLineCreatedMessage>(OnKeyLineCreated);
        MessageManager.Unsubscribe<MechanicalKeyCreatedMessage>(OnMechanicalKeyCreated);
        MessageManager.Unsubscribe<MultipleMechanicalKeyCreatedMessage>(OnMultipleMechanicalKeyCreated);
        MessageManager.Unsubscribe<KeyLineDeletedMessage>(OnKeyLineDeleted);
        MessageManager.Unsubscribe<MechanicalKeyDeletedMessage>(OnMechanicalKeyDeleted);
        MessageManager.Unsubscribe<ElectronicKeyDeletedMessage>(OnElectronicKeyDeleted);
        MessageManager.Unsubscribe<PauseKeyListKeyDetectorRequestMessage>(OnPauseKeyListKeyDetectorRequest);
        MessageManager.Unsubscribe<ResumeKeyListKeyDetectorRequestMessage>(OnResumeKeyListKeyDetectorRequest);
        MessageManager.Unsubscribe<LicenseChangedMessage>(OnLicenseChanged);
        MessageManager.Unsubscribe<MainWindowSizeChangedMessage>(OnWindowSizeChanged);
        MessageManager.Unsubscribe<EncryptedFirmwaresChangedMessage>(OnEncryptedFirmwaresChanged);
        MessageManager.Unsubscribe<UpdateDSTChangedMessage>(OnUpdateDSTChanged);
    }

    #endregion

    #region Subscriptions

    #region OnEncryptedFirmwaresChanged

    /// <summary>
    /// Invalidates the cached firmware visibility and tells the view to read it again.
    /// </summary>
    private void OnEncryptedFirmwaresChanged(EncryptedFirmwaresChangedMessage message)
    {
        _firmwareVisibleRefreshed = false;
        Changed("UpdateFirwareVisible");
    }

    #endregion

    #region OnUpdateDSTChanged

    /// <summary>
    /// Follows DST changes announced by other components; the setter ignores unchanged values.
    /// </summary>
    private void OnUpdateDSTChanged(UpdateDSTChangedMessage message)
    {
        UpdateDSTVisible = message.UpdateDSTEnabled;
    }

    #endregion

    #region OnWindowSizeChanged

    /// <summary>
    /// Recomputes the low-resolution flag only while the main slot shows the key list. The per-language
    /// checks run in sequence, so the last one that matches wins. Example: for en-US the threshold
    /// is MinResolution + 365, or MinResolution + 265 when the firmware button is hidden.
    /// </summary>
    private void OnWindowSizeChanged(MainWindowSizeChangedMessage message)
    {
        if (message.Window is ViewMain)
        {
            if (FragmentManager.GetSlot("Main").CurrentFragment.FragmentType == FragmentType.KeyList)
            {
                int width = MainButtonsMinWidth.MinResolution + 150;

                if (LanguageManager.IDLanguage == "en-US")
                {
                    width = MainButtonsMinWidth.MinResolution + 365;
                }

                if (LanguageManager.IDLanguage == "fr-FR")
                {
                    width = MainButtonsMinWidth.MinResolution + 315;
                }

                // Example: for de-DE with the firmware button visible the threshold is
                // MinResolution + 280; with the button hidden it is + 180.
                if ((LanguageManager.IDLanguage == "de-DE" || LanguageManager.IDLanguage == "ru-RU" || LanguageManager.IDLanguage == "pt-BR"))
                {
                    width = MainButtonsMinWidth.MinResolution + 280;
                }

                if (LanguageManager.IDLanguage == "it-IT" || LanguageManager.IDLanguage == "sv-SE")
                {
                    width = MainButtonsMinWidth.MinResolution + 205;
                }

                if (!UpdateFirwareVisible)
                {
                    width = width - 100;
                }

                // Both the shared UI context and the local property are set, so Activated and
                // LoadDataAsync later copy the same value.
                if (message.Size.Width < width)
                {
                    ProgramContext.Current.UI.IsLowResolution = true;
                    IsLowResolution = true;
                }
                else
                {
                    ProgramContext.Current.UI.IsLowResolution = false;
                    IsLowResolution = false;
                }

                Changed("IsLowResolution");
            }
        }
    }

    #endregion

    #region OnLicenseChanged

    private void OnLicenseChanged(LicenseChangedMessage message)
    {
        CheckForeignSystems();
    }

    #endregion

    #region OnKeyLineCreated

    /// <summary>
    /// The service inserts the new key line rather than the list being reloaded, and the new row is
    /// then selected. The mode is set to Normal first, as every handler here does before touching
    /// rows.
    /// </summary>
    private void OnKeyLineCreated(KeyLineCreatedMessage message)
    {
        KeyListItemKeyLineAdapter adapter = new KeyListItemKeyLineAdapter(message.KeyLine);

        KeyListService.SetDataMode(DataItems, KeyListDataMode.Normal);

        KeyListService.CreateKeyLine(adapter);

        SearchContext.SetSourceData(DataItems);

        Changed("DataItems");

        SelectedItem = adapter;
    }

    #endregion

    #region OnKeyLineDeleted

    /// <summary>
    /// Removes the key line through the service and points the search at the rows again, without a
    /// full reload.
    /// </summary>
    private void OnKeyLineDeleted(KeyLineDeletedMessage message)
    {
        KeyListService.SetDataMode(DataItems, KeyListDataMode.Normal);

        KeyListService.DeleteKeyLine(message.KeyLine);

        SearchContext.SetSourceData(DataItems);

        Changed("DataItems");
    }

    #endregion

    #region OnKeyLineUpdated

    /// <summary>
    /// Clears the key lines cache, then replaces the matching row with a fresh adapter that keeps
    /// the old row's expanded or collapsed state, and selects it. A row matches only when both its
    /// ID and its KeyLine type agree.
    /// </summary>
    private void OnKeyLineUpdated(KeyLineUpdatedMessage message)
    {
        ServiceLocator.Current.GetService<IKeyLinesService>().Reset(ProgramContext.Current.System.CurrentSystem.ID, true);

        KeyListService.SetDataMode(DataItems, KeyListDataMode.Normal);

        for (int i = 0; i < DataItems.Count; i++)
        {
            if (DataItems[i].ID.ID == message.KeyLine.ID)
            {
                if (DataItems[i].ID.ItemType == ElvoTor.DataModel.Lists.KeyList.KeyListItemType.KeyLine)
                {
                    ElvoTor.Types.Lists.ListNodeState previousState = DataItems[i].NodeState;
                    DataItems[i] = new ElvoTor.DataModel.Lists.KeyList.KeyListItemKeyLineAdapter(message.KeyLine);

                    DataItems[i].NodeState = previousState;

                    SelectedItem = DataItems[i];

                    break;
                }
            }
        }

        SearchContext.SetSourceData(DataItems);

        Changed("DataItems");
    }

    #endregion

    #region OnKeyGroupUpdated

    /// <summary>
    /// Same pattern as OnKeyLineUpdated, for key groups: the cache is reset, the row is replaced
    /// with its previous NodeState kept, and the selection moves to it.
    /// </summary>
    private void OnKeyGroupUpdated(KeyGroupUpdatedMessage message)
    {
        ServiceLocator.Current.GetService<IKeyGroupsService>().Reset(ProgramContext.Current.System.CurrentSystem.ID, true);

        KeyListService.SetDataMode(DataItems, KeyListDataMode.Normal);

        for (int i = 0; i < DataItems.Count; i++)
        {
            if (DataItems[i].ID.ID == message.KeyGroup.ID)
            {
                if (DataItems[i].ID.ItemType == ElvoTor.DataModel.Lists.KeyList.KeyListItemType.KeyGroup)
                {
                    ElvoTor.Types.Lists.ListNodeState previousState = DataItems[i].NodeState;

                    DataItems[i] = new ElvoTor.DataModel.Lists.KeyList.KeyListItemKeyGroupAdapter(message.KeyGroup);

                    DataItems[i].NodeState = previousState;

                    SelectedItem = DataItems[i];

                    break;
                }
            }
        }

        SearchContext.SetSourceData(DataItems);

        Changed("DataItems");
    }

    #endregion

    #region OnMechanicalKeyUpdated

    /// <summary>
    /// Handles two cases. If a MechanicalKeyChangedFromKeyLineParameter is present, the list is
    /// reloaded, the service updates the key from IDOldKeyLine to IDNewKeyLine, and the list is
    /// reloaded again before the key is selected again. Otherwise the key's row is replaced in
    /// place.
    /// </summary>
    private async void OnMechanicalKeyUpdated(MechanicalKeyUpdatedMessage message)
    {
        ServiceLocator.Current.GetService<IMechanicalKeysService>().Reset(ProgramContext.Current.System.CurrentSystem.ID, true);

        if (ParameterManager.ExistsParameter<MechanicalKeyChangedFromKeyLineParameter>())
        {
            MechanicalKeyChangedFromKeyLineParameter parameter = ParameterManager.GetParameter<MechanicalKeyChangedFromKeyLineParameter>();

            await LoadDataAsync(false);

            KeyListService.SetDataMode(DataItems, KeyListDataMode.Normal);

            KeyListService.UpdateMechanicalKeyFromKeyLine(parameter.IDOldKeyLine, parameter.IDNewKeyLine);

            await LoadDataAsync(false);

            SearchContext.SetSourceData(DataItems);

            Changed("DataItems");

            for (int i = 0; i < DataItems.Count; i++)
            {
                if (DataItems[i].ID.ID == message.MechanicalKey.ID)
                {
                    if (DataItems[i].ID.ItemType == ElvoTor.DataModel.Lists.KeyList.KeyListItemType.MechanicalKey)
                    {
                        // The selection passes through null, so bound views see a change even if
                        // the row selected again equals the old selection.
                        SelectedItem = null;

                        Changed("SelectedItem");

                        SelectedItem = DataItems[i];

                        Changed("SelectedItem");

                        break;
                    }
                }
            }
        }
        else
        {
            // In-place path: the row is swapped for a new adapter without a reload, and its
            // NodeState is not copied over.
            KeyListService.SetDataMode(DataItems, KeyListDataMode.Normal);

            for (int i = 0; i < DataItems.Count; i++)
            {
                if (DataItems[i].ID.ID == message.MechanicalKey.ID)
                {
                    if (DataItems[i].ID.ItemType == ElvoTor.DataModel.Lists.KeyList.KeyListItemType.MechanicalKey)
                    {
                        DataItems[i] = new ElvoTor.DataModel.Lists.KeyList.KeyListItemMechanicalKeyAdapter(message.MechanicalKey);

                        SelectedItem = DataItems[i];

                        break;
                    }
                }
            }

            SearchContext.SetSourceData(DataItems);
            Changed("DataItems");
        }
    }

    #endregion

    #region OnMechanicalKeyCreated

    /// <summary>
    /// Inserts the new key through the service, reloads, and selects the new row, then resets the
    /// service cache and the search. OnResetSearch is async void and not awaited, so it completes
    /// after this handler returns.
    /// </summary>
    private async void OnMechanicalKeyCreated(MechanicalKeyCreatedMessage message)
    {
        KeyListService.SetDataMode(DataItems, KeyListDataMode.Normal);

        MechanicalKey mechanicalKey = message.MechanicalKey;

        KeyListItemMechanicalKeyAdapter adapter = new KeyListItemMechanicalKeyAdapter(mechanicalKey);

        KeyListService.CreateMechanicalKey(adapter);

        await LoadDataAsync(false);

        SearchContext.SetSourceData(DataItems);

        Changed("DataItems");

        for (int i = 0; i < DataItems.Count; i++)
        {
            if (DataItems[i].ID.ID == message.MechanicalKey.ID)
            {
                if (DataItems[i].ID.ItemType == ElvoTor.DataModel.Lists.KeyList.KeyListItemType.MechanicalKey)
                {
                    SelectedItem = DataItems[i];
                    break;
                }
            }
        }

        KeyListService.Reset(adapter.IDSystem, true);
        OnResetSearch();
    }

    #endregion

    #region OnMultipleMechanicalKeyCreated

    private async void OnMultipleMechanicalKeyCreated(MultipleMechanicalKeyCreatedMessage message)
    {
        // An empty batch returns before touching the list or the service.
        if (message.MechanicalKeys.Count == 0) return;

        KeyListService.SetDataMode(DataItems, KeyListDataMode.Normal);

        // Only the last created key is added through the service and selected.
        MechanicalKey mechanicalKey = message.MechanicalKeys[message.MechanicalKeys.Count - 1];

        KeyListItemMechanicalKeyAdapter adapter = new KeyListItemMechanicalKeyAdapter(mechanicalKey);

        KeyListService.CreateMechanicalKey(adapter);

        await LoadDataAsync(false);

        SearchContext.SetSourceData(DataItems);

        Changed("DataItems");

        // After the reload, the row is found by the adapter's ID together with the MechanicalKey
        // type.
        for (int i = 0; i < DataItems.Count; i++)
        {
            if (DataItems[i].ID.ID == adapter.ID.ID)
            {
                if (DataItems[i].ID.ItemType == ElvoTor.DataModel.Lists.KeyList.KeyListItemType.MechanicalKey)
                {
                    SelectedItem = DataItems[i];
                    break;
                }
            }
        }
    }
    #endregion

    #region OnMechanicalKeyDeleted

    /// <summary>
    /// Deletes through the service, then reloads without a reset and points the search at the rows
    /// again.
    /// </summary>
    private async void OnMechanicalKeyDeleted(MechanicalKeyDeletedMessage message)
    {
        KeyListService.SetDataMode(DataItems, KeyListDataMode.Normal);

        KeyListService.DeleteMechanicalKey(message.MechanicalKey);

        await LoadDataAsync(false);

        SearchContext.SetSourceData(DataItems);

        Changed("DataItems");
    }

    #endregion

    #region OnElectronicKeyUpdated

    /// <summary>
    /// Replaces the matching electronic key row and selects it. SyncronizeKeyDateTime processes
    /// this message type on the UI thread after a firmware update.
    /// </summary>
    private void OnElectronicKeyUpdated(ElectronicKeyUpdatedMessage message)
    {
        KeyListService.SetDataMode(DataItems, KeyListDataMode.Normal);

        for (int i = 0; i < DataItems.Count; i++)
        {
            if (DataItems[i].ID.ID == message.ElectronicKey.ID)
            {
                if (DataItems[i].ID.ItemType == ElvoTor.DataModel.Lists.KeyList.KeyListItemType.ElectronicKey)
                {
                    DataItems[i] = new ElvoTor.DataModel.Lists.KeyList.KeyListItemElectronicKeyAdapter(message.ElectronicKey);

                    SelectedItem = DataItems[i];

                    break;
                }
            }
        }

        SearchContext.SetSourceData(DataItems);
        Changed("DataItems");
    }

    #endregion

    #region OnElectronicKeyDeleted

    /// <summary>
    /// LoadDataAsync() uses its default reset of false, the same value the mechanical key handler
    /// passes explicitly.
    /// </summary>
    private async void OnElectronicKeyDeleted(ElectronicKeyDeletedMessage message)
    {
        KeyListService.SetDataMode(DataItems, KeyListDataMode.Normal);

        KeyListService.DeleteElectronicKey(message.ElectronicKey);

        await LoadDataAsync();

        SearchContext.SetSourceData(DataItems);

        Changed("DataItems");
    }

    #endregion

    #region OnPauseKeyListKeyDetectorRequest

    /// <summary>
    /// Lets other components stop key polling through a message; the matching resume message
    /// restarts it.
    /// </summary>
    private void OnPauseKeyListKeyDetectorRequest(PauseKeyListKeyDetectorRequestMessage message)
    {
        PauseThreads();
    }

    #endregion

    #region OnResumeKeyListKeyDetectorRequest

    private void OnResumeKeyListKeyDetectorRequest(ResumeKeyListKeyDetectorRequestMessage message)
    {
        ResumeThreads();
    }

    #endregion

    #endregion

    #region Threads and Pause/Resume Mehods

    /// <summary>
    /// One-shot timer: a 1000 ms interval with AutoReset off, so a detection that runs long never
    /// overlaps the next tick.
    /// </summary>
    private void InitializeTimers()
    {
        _keyDetectorTimer = new Timer();

        _keyDetectorTimer.Interval = 1000;

        _keyDetectorTimer.AutoReset = false;

        _keyDetectorTimer.Elapsed += _keyDetectorTimerOnElapsed;
    }

    /// <summary>
    /// Runs on a thread-pool thread. Each tick detects the key synchronously and reacts to the
    /// status. It then restarts the timer in finally unless polling is paused, so an early return
    /// or an exception still reaches the restart.
    /// </summary>
    private void _keyDetectorTimerOnElapsed(object sender, ElapsedEventArgs e)
    {
        try
        {
            // Detection is skipped while a dynamic key is being programmed automatically; the
            // finally block still restarts the timer.
            if (ProgramContext.Current.Lockchart.ProgrammingDynamicKeyAutomatically)
            {
                return;
            }

            KeyDetectorResult _keyDetectorResult = KeyDetector.DetectSynchronous();

            switch (_keyDetectorResult.Status)
            {
                case KeyDetectorStatus.KeyInserted:
                    // A key that stays inserted reports KeyInserted on every tick, and only the
                    // first such tick after a different status is handled. Example: Removed,
                    // Inserted, Inserted handles the key once.
                    if (_keyDetectorStatus == KeyDetectorStatus.KeyInserted)
                    {
                        break;
                    }

                    if (!_filterAppliedByScanning)
                    {
                        // The firmware comparison runs on the worker thread; the tree search
                        // touches DataItems, so it goes through the dispatcher.
                        SyncronizeKeyDateTime(_keyDetectorResult.CurrentKey);
                    }

                    Application.Current.Dispatcher.Invoke(() =>
                    {
                        FilterAfterScanEvent(_keyDetectorResult.CurrentKey);
                    });

                    _keyDetectorStatus = KeyDetectorStatus.KeyInserted;

                    // Afterwards the key's clock is set, if indirect authentication succeeds.
                    KeyAutoDiagnostic(false);

                    break;

                case KeyDetectorStatus.KeyChanged:
                    // KeyChanged is handled on every tick that reports it, with no repeat guard.
                    if (!_filterAppliedByScanning)
                    {
                        SyncronizeKeyDateTime(_keyDetectorResult.CurrentKey);
                    }

                    Application.Current.Dispatcher.Invoke(() =>
                    {
                        FilterAfterScanEvent(_keyDetectorResult.CurrentKey);
                    });

                    KeyAutoDiagnostic(false);
                    delete_key();

                    break;

                case KeyDetectorStatus.KeyRemoved:
                    // Removal and no-detection both clear the scanning flag; only KeyNotDetected
                    // stores its status inside the case.
                    _filterAppliedByScanning = false;
                    delete_key();

                    break;

                case KeyDetectorStatus.KeyNotDetected:
                    _filterAppliedByScanning = false;
                    _keyDetectorStatus = KeyDetectorStatus.KeyNotDetected;

                    break;
            }

            // Checking results leave the remembered status untouched, so an inserted key
            // interrupted by a Checking tick is not handled again.
            if (_keyDetectorResult.Status != KeyDetectorStatus.Checking)
            {
                _keyDetectorStatus = _keyDetectorResult.Status;
            }
        }
        finally
        {
            if (!_threadsPaused)
            {
                if (_keyDetectorTimer != null)
                {
                    _keyDetectorTimer.Start();
                }
            }
        }
    }

    /// <summary>
    /// Sets the key's clock to the computer's local time, only when indirect authentication on the
    /// key port returns Authenticated. The timer passes false for forceValidation.
    /// </summary>
    private void KeyAutoDiagnostic(bool forceValidation = true)
    {
        if (ServiceLocator.Current.GetService<IAuthenticationActions>().AuthenticateIndirect(CLIQAPIPDPort.Key, forceValidation) == CLIQAPIIndirectAuthenticationResult.Authenticated)
        {
            ServiceLocator.Current.GetService<ElvoTor.CLIQApi.Interfaces.ICLIQAPI>().Time.SetTime(CLIQAPIPDPort.Key, DateTime.Now);
        }
    }

    private void delete_key()
    {
        if (ServiceLocator.Current.GetService<IParameterManager>().ExistsParameter<ScannedKeyAlreadyShowMessageFilterParameter>())
        {
            ScannedKeyAlreadyShowMessageFilterParameter filterparameter = ServiceLocator.Current.GetService<IParameterManager>().GetParameter<ScannedKeyAlreadyShowMessageFilterParameter>();
        }
    }

    /// <summary>
    /// Expands the tree down to the scanned electronic key and selects it. Each pass opens the
    /// closed key line and key group that contain the key. Passes repeat while a node was opened
    /// and the key has not been reached.
    /// </summary>
    private void FilterAfterScanEvent(ElvoTor.DataModel.ElectronicKey scannedKey)
    {
        int _eqListRefresh = 0;

        int countElectronicKeys = 0;

        bool found = false;
        bool treeRefreshed = false;

        _searchingScannedKey = true;

        // When only active keys are listed, lost or broken keys are ignored before
        // KeyDetectedInKeyListMessage is sent.
        if (scannedKey.Status == KeyStatus.Lost || scannedKey.Status == KeyStatus.Broken)
        {
            if (!ShowAllChecked)
            {
                return;
            }
        }

        MessageManager.Send(new KeyDetectedInKeyListMessage(scannedKey));

        while (_searchingScannedKey)
        {
            treeRefreshed = false;

            try
            {
                // If opening a node changes DataItems during the foreach, the enumerator throws
                // InvalidOperationException. It is caught below, and because treeRefreshed is
                // already true, another pass starts over the updated list.
                foreach (ElvoTor.DataModel.Lists.KeyList.KeyListItemAdapter item in DataItems)
                {
                    ElvoTor.DataModel.Lists.KeyList.KeyListItemKeyLineAdapter itemKeyLineAdapter = item as ElvoTor.DataModel.Lists.KeyList.KeyListItemKeyLineAdapter;

                    if (itemKeyLineAdapter != null)
                    {
                        if (itemKeyLineAdapter.ID.ID == scannedKey.IDKeyLine)
                        {
                            if (DataItems[DataItems.IndexOf(itemKeyLineAdapter)].NodeState == ListNodeState.Closed)
                            {
                                ServiceLocator.Current.GetService<IKeyListService>().OpenNode(item as ElvoTor.DataModel.Lists.KeyList.KeyListItemKeyLineAdapter);
                                DataItems[DataItems.IndexOf(itemKeyLineAdapter)].NodeState = ListNodeState.Opened;

                                treeRefreshed = true;
                            }
                        }
                    }

                    ElvoTor.DataModel.Lists.KeyList.KeyListItemKeyGroupAdapter itemKeyGroupAdapter = item as ElvoTor.DataModel.Lists.KeyList.KeyListItemKeyGroupAdapter;

                    if (itemKeyGroupAdapter != null)
                    {
                        if (itemKeyGroupAdapter.ID.ID == scannedKey.IDKeyGroup)
                        {
                            if (DataItems[DataItems.IndexOf(itemKeyGroupAdapter)].NodeState == ListNodeState.Closed)
                            {
                                ServiceLocator.Current.GetService<IKeyListService>().OpenNode(item as ElvoTor.DataModel.Lists.KeyList.KeyListItemKeyGroupAdapter);
                                DataItems[DataItems.IndexOf(itemKeyGroupAdapter)].NodeState = ListNodeState.Opened;
                                // The opened group's electronic key count becomes the stop mark
                                // for the counting below.
                                _eqListRefresh = itemKeyGroupAdapter.UnderlyingKeyGroup.ElectronicKeyQty;

                                treeRefreshed = true;
                            }
                        }
                    }

                    ElvoTor.DataModel.Lists.KeyList.KeyListItemElectronicKeyAdapter itemElectronicKeyAdapter = item as ElvoTor.DataModel.Lists.KeyList.KeyListItemElectronicKeyAdapter;

                    if (itemElectronicKeyAdapter != null)
                    {
                        if (itemElectronicKeyAdapter.ID.ID == scannedKey.ID)
                        {
                            SelectedItem = DataItems[DataItems.IndexOf(itemElectronicKeyAdapter)];
                            _searchingScannedKey = false;
                            found = true;
                        }

                        // countElectronicKeys counts every electronic key row seen since the call
                        // began, and reaching the opened group's ElectronicKeyQty ends the search.
                        // Example: if the first electronic key rows seen are a group's 3 keys, the
                        // search stops after the third.
                        countElectronicKeys += 1;

                        if (countElectronicKeys == _eqListRefresh)
                        {
                            _searchingScannedKey = false;
                        }
                    }
                }
            }
            catch (InvalidOperationException) { }

            // A pass that opened nothing ends the loop, so a key that is never listed cannot keep
            // the loop running.
            if (!treeRefreshed)
            {
                _searchingScannedKey = false;
            }
        }

        // If the key is not in DataItems but the full tree holds it for the same system, an
        // information dialog is shown. The ScannedKeyAlreadyShowMessageFilterParameter ensures it
        // is shown only once.
        if (!found)
        {
            if (DataItems.FirstOrDefault(x => x.ID.ID == scannedKey.ID && x.ID.ItemType == KeyListItemType.ElectronicKey) == null)
            {
                if (_dataItemsRefreshed.FirstOrDefault(x => x.ID.ID == scannedKey.ID && x.ID.ItemType == KeyListItemType.ElectronicKey && x.IDSystem == scannedKey.IDSystem) != null)
                {
                    if (!ServiceLocator.Current.GetService<IParameterManager>().ExistsParameter<ScannedKeyAlreadyShowMessageFilterParameter>())
                    {
                        ServiceLocator.Current.GetService<IParameterManager>().AddParameter(new ScannedKeyAlreadyShowMessageFilterParameter());
                        MessageDialogManager.ShowInformation(LanguageManager["c282af8bfbdce8a2efc389303faec00b8"]);
                    }
                }

                return;
            }
        }
    }

    /// <summary>
    /// Reads the firmware version from the key in the reader and compares Major, Minor and Stamp
    /// with the stored key. On any difference, the stored version is updated through the firmware
    /// actions and an ElectronicKeyUpdatedMessage is processed on the UI thread.
    /// </summary>
    private void SyncronizeKeyDateTime(ElvoTor.DataModel.ElectronicKey electronicKey)
    {
        ElvoTor.DataModel.SubModel.FirmwareVersion firmwareKey = ServiceLocator.Current.GetService<ElvoTor.CLIQApi.Interfaces.ICLIQAPI>().Information.ReadFirmwareVersion(CLIQAPIPDPort.Key);

        if (firmwareKey.Major != electronicKey.FirmwareVersion.Major || firmwareKey.Minor != electronicKey.FirmwareVersion.Minor || firmwareKey.Stamp != electronicKey.FirmwareVersion.Stamp)
        {
            ElvoTor.DataModel.ElectronicKey key = ServiceLocator.Current.GetService<IFirmwareActions>().UpdateFirmwareVersion(electronicKey);

            Application.Current.Dispatcher.Invoke(() =>
            {
                MessageManager.Process(new ElectronicKeyUpdatedMessage(key));
            });
        }
    }

    /// <summary>
    /// Disabling the timer stops future ticks. A tick that is already running sees _threadsPaused
    /// in its finally block and does not restart the timer.
    /// </summary>
    private void PauseThreads()
    {
        _threadsPaused = true;
        _keyDetectorTimer.Enabled = false;
    }

    /// <summary>
    /// Enabling the timer starts it again; calling this while it is already running leaves it
    /// running.
    /// </summary>
    private void ResumeThreads()
    {
        _threadsPaused = false;
        _keyDetectorTimer.Enabled = true;
    }

    #endregion
}
