/*
 * Lists the cylinders that a broken or lost electronic key can open, so the user can tick the ones
 * to handle and pass that choice on to the next step. On deferred construction the view model
 * reads the key, job carrier and free LOT memory from the ParameterManager, wires its commands and
 * subscribes to item-checked messages. It then builds the list on a background task, which also
 * feeds the search context and loads the user's column layout. Search results replace the visible
 * list, and resetting the search rebuilds it from the data services. The Select command hands the
 * ticked items to the ParameterManager as a parameter and closes the view.
 */
using ElvoTor.Actions.Interfaces;
using ElvoTor.CLIQApi.Types;
using ElvoTor.Commands;
using ElvoTor.Context;
using ElvoTor.DataModel;
using ElvoTor.DataModel.SubModel.Accesses;
using ElvoTor.DataModel.SubModel.Cylinders;
using ElvoTor.Managers;
using ElvoTor.Managers.Views.Commands.CommandsParameters;
using ElvoTor.Messages.CylinderGroups;
using ElvoTor.Parameters.KeyBrokenLost;
using ElvoTor.Services.Interfaces;
using ElvoTor.ViewModels.Bases;
using ElvoTor.Types.Accesses;
using ElvoTor.Types.Cylinders;
using ElvoTor.Types.Jobs;
using ElvoTor.Types.Lockchart;
using ElvoTor.UIModel.Columns;
using ElvoTor.Utils;
using ElvoTor.Utils.Commands;
using ElvoTor.Utils.Cylinders;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.Utils.Search;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;

namespace ElvoTor.ViewModels.Views.KeyBrokenLost
{
    public class ViewModelBrokenLostCylinderList : ViewModelSearchable<KeyLostAffectedCylinderItem>
    {
        #region Fields

        private ColumnsDataModel _columns;
        private ObservableCollection<KeyLostAffectedCylinderItem> _items;
        private IColumnsActions _columnsActions;
        private ElectronicKey _electronicKey;
        /// <summary>
        /// Stays CKey until InitializeParameters copies the carrier from the parameter.
        /// </summary>
        private JobCarrier _jobCarrier = JobCarrier.CKey;
        private bool _DeadLockKeyActive = false;
        /// <summary>
        /// Free LOT memory of the carrier; CreateDataList compares the number of affected cylinder
        /// sides against it.
        /// </summary>
        private int _LOTAvailableMemory = 0;
        private string _cylinderMatchingKey = "";
        /// <summary>
        /// Count of ticked items; the select and unselect handlers set it directly, and
        /// CylinderGroupItemChecked recounts it.
        /// </summary>
        private int _CylindersSelected = 0;

        private ICommand _CmdChangeColumns;
        private ICommand _CmdChangeColumnsKeys;
        private ICommand _SelectAllCommand;
        private ICommand _UnselectAllCommand;
        private ICommand _SelectCylindersCommand;

        #endregion Fields

        /// <summary>
        /// Passes the BrokenLostCylinderList section to the searchable base, the same section
        /// LoadColumns uses to fetch the user's columns.
        /// </summary>
        public ViewModelBrokenLostCylinderList() : base(ColumnsSection.BrokenLostCylinderList)
        {
        }

        public override void DeferredConstructor()
        {
            // Parameters are read first because CreateDataList needs _electronicKey, _jobCarrier
            // and _LOTAvailableMemory.
            InitializeParameters();
            InitializeCommands();
            InitializeView();
            SetupMessagesHandling();

            // The load is started and not awaited, so the view appears at once and Items stays
            // null until CopyCylinders assigns it; errors are caught and shown inside
            // CopyCylinders.
            var InitializeData = LoadItemsAsync();
        }

        public override void Dispose()
        {
            // Removes the subscription made in SetupMessagesHandling with the same handler, so a
            // closed view no longer recounts on checkbox messages.
            ReleaseMessagesHandling();
        }

        #region Properties

        /// <summary>
        /// Resolved from the service locator on first use and cached in _columnsActions.
        /// </summary>
        private IColumnsActions ColumnsActions
        {
            get
            {
                if (_columnsActions == null)
                {
                    _columnsActions = ServiceLocator.Current.GetService<IColumnsActions>();
                }
                return _columnsActions;
            }
        }


        public ObservableCollection<KeyLostAffectedCylinderItem> Items
        {
            get { return _items; }
        }

        public ColumnsDataModel Columns
        {
            get { return _columns; }
            set { _columns = value; Changed(nameof(Columns)); }
        }

        public int CylindersSelected
        {
            get { return _CylindersSelected; }
            set { _CylindersSelected = value; Changed(nameof(CylindersSelected)); }
        }

        public int LOTAvailableMemory
        {
            get { return _LOTAvailableMemory; }
            set { _LOTAvailableMemory = value; Changed(nameof(LOTAvailableMemory)); }
        }

        /// <summary>
        /// True only for the ElectronicKey carrier; no change notice is raised, as _jobCarrier is
        /// set once during initialization.
        /// </summary>
        public bool LOTInformationVisible
        {
            get { return _jobCarrier == JobCarrier.ElectronicKey; }
        }

        #endregion Properties

        #region Initialization

        private Task LoadItemsAsync()
        {
            // Runs CopyCylinders on a thread-pool thread; the returned task finishes when the list
            // is built or the error has been shown.
            return Task.Run(CopyCylinders);
        }

        private void LoadColumns()
        {
            // Columns are fetched only once; later reloads keep the layout already loaded.
            if (_columns == null)
            {
                // The layout is looked up per current system and per authenticated user.
                this.Columns = ColumnsActions.GetColumnsByUser(ColumnsSection.BrokenLostCylinderList, ProgramContext.Current.System.CurrentSystem.ID, ProgramContext.Current.Authentication.AuthenticatedUser.ID);
            }
        }

        private void InitializeParameters()
        {
            SetupBrokenLostKeyListParameter parameter = this.ParameterManager.GetParameter<SetupBrokenLostKeyListParameter>();
            _electronicKey = parameter.ElectronicKey;
            _jobCarrier = parameter.JobCarrier;
            _LOTAvailableMemory = parameter.LOTAvailableMemory;
        }

        #endregion Initialization

        #region Views Initialization

        private void InitializeView()
        {
            CloseVisible = true;
        }

        /// <summary>
        /// Every command handler returns at once while Items is still null, that is, before the
        /// background load has finished.
        /// </summary>
        private void InitializeCommands()
        {
            CloseViewCommandParams = new CloseViewCommandParams(ViewID);
            CmdChangeColumns = new ChangeColumnsCommand();
            SelectAllCommand = new RelayCommand(HandleSelectAllCommand);
            UnselectAllCommand = new RelayCommand(HandleUnselectAllCommand);
            SelectCylindersCommand = new RelayCommand(HandleSelectCylindersCommand);
            CmdChangeColumnsKeys = new ChangeColumnsCommand();
        }

        private void HandleSelectAllCommand(object o)
        {
            if (Items == null)
            {
                return;
            }

            try
            {
                // Item-checked messages are paused while every flag changes, so
                // CylinderGroupItemChecked does not recount once per item; the count is set
                // directly instead.
                MessageManager.StopProcessingMessage<CylinderGroupItemCheckedMessage>();

                foreach (KeyLostAffectedCylinderItem item in Items)
                {
                    item.Selected = true;
                }

                CylindersSelected = Items.Count;
            }
            finally
            {
                // Runs in finally so message processing resumes even if setting a flag throws.
                MessageManager.ResumeProcessingMessage<CylinderGroupItemCheckedMessage>();
            }
        }

        private void HandleUnselectAllCommand(object o)
        {
            if (Items == null)
            {
                return;
            }

            try
            {
                MessageManager.StopProcessingMessage<CylinderGroupItemCheckedMessage>();

                foreach (KeyLostAffectedCylinderItem item in Items)
                {
                    item.Selected = false;
                }

                // The count is zero because every item in Items has just been cleared.
                CylindersSelected = 0;
            }
            finally
            {
                MessageManager.ResumeProcessingMessage<CylinderGroupItemCheckedMessage>();
            }
        }

        private void HandleSelectCylindersCommand(object o)
        {
            if (Items == null)
            {
                return;
            }

            // Builds a fresh collection holding only the ticked items, in list order; it may be
            // empty.
            ObservableCollection<KeyLostAffectedCylinderItem> items = new ObservableCollection<KeyLostAffectedCylinderItem>();

            foreach (KeyLostAffectedCylinderItem item in Items)
            {
                if (item.Selected)
                {
                    items.Add(item);
                }
            }

            // The parameter is stored before the view closes, so the selection is already
            // available to the code the close returns control to.
            ParameterManager.AddParameter(new SelectedKeyLostCylinderListParameter(items));
            this.CloseViewCommand.Execute(this.CloseViewCommandParams);
        }

        private void UpdateView()
        {
            // Refreshes both the list and the counter together, used after a recount.
            Changed(nameof(Items));
            Changed(nameof(CylindersSelected));
        }

        #endregion Views Initialization

        #region Search

        public override void OnSearchDone(SearchDoneEventArgs<KeyLostAffectedCylinderItem> e)
        {
            // RunSearch is async void and is not awaited, so this Changed call can fire before the
            // reload branch finishes; RunSearch raises Changed again when done.
            RunSearch(e.FilteredData);
            Changed(nameof(Items));
        }

        private async void RunSearch(ObservableCollection<KeyLostAffectedCylinderItem> data)
        {
            // The filtered items are copied into a new collection, so Items is a different
            // instance from the one the search context holds.
            ObservableCollection<KeyLostAffectedCylinderItem> itemsCopy = new ObservableCollection<KeyLostAffectedCylinderItem>();

            for (int i = 0; i < data.Count; i++)
            {
                itemsCopy.Add(data[i]);
            }

            if (!_DeadLockKeyActive)
            {
                this._items = itemsCopy;
            }

            // In this branch the filtered copy is dropped and the full list is rebuilt through
            // ReloadItemsAsync on the UI dispatcher, with short waits around the call.
            if (_DeadLockKeyActive)
            {
                await System.Threading.Tasks.Task.Delay(5);
                // Invoke<Task> returns the task created on the dispatcher thread, and awaiting it
                // waits for the background load to complete.
                await Application.Current.Dispatcher.Invoke<Task>(ReloadItemsAsync);
                await System.Threading.Tasks.Task.Delay(10);
            }

            Changed(nameof(Items));
        }

        public override async void OnResetSearch()
        {
            await System.Threading.Tasks.Task.Delay(5);
            // CopyDataAsync rebuilds the full list and gives it to the search context again, so
            // later searches filter the unfiltered data.
            await Application.Current.Dispatcher.Invoke<Task>(CopyDataAsync);
            await System.Threading.Tasks.Task.Delay(10);
            Changed(nameof(Items));
        }

        #endregion

        #region Messages Handling

        private void SetupMessagesHandling()
        {
            // Subscribes to item-checked messages so ticking a single row updates the counter.
            MessageManager.Subscribe<CylinderGroupItemCheckedMessage>(CylinderGroupItemChecked, false);
        }

        private void ReleaseMessagesHandling()
        {
            MessageManager.Unsubscribe<CylinderGroupItemCheckedMessage>(CylinderGroupItemChecked);
        }

        private void CylinderGroupItemChecked(CylinderGroupItemCheckedMessage message)
        {
            // Recounts from scratch across _items rather than adjusting by one, so the total stays
            // correct whichever items changed; the field is written directly and UpdateView raises
            // the notifications.
            _CylindersSelected = 0;
            foreach (KeyLostAffectedCylinderItem item in _items)
            {
                if (item.Selected)
                {
                    _CylindersSelected++;
                }
            }

            UpdateView();
        }

        #endregion Messages Handling

        #region Data List

        private async Task ReloadItemsAsync()
        {
            await LoadItemsAsync();
        }

        private async Task CopyDataAsync()
        {
            await LoadItemsAsync();
            // Runs after the reload completes, so the search source is the freshly built list;
            // CopyCylinders has already set it once, and this sets it again to the same list.
            this.SearchContext.SetSourceData(this.Items);
        }

        private void CopyCylinders()
        {
            try
            {
                // The new list replaces _items as a whole instead of being filled in place.
                _items = CreateDataList();

                this.SearchContext.SetSourceData(this.Items);
                LoadColumns();
                Changed(nameof(Items));
            }
            catch
            {
                // Any failure in building the list, setting the search source or loading columns
                // ends in this message, and Items keeps its previous value.
                MessageDialogManager.ShowError(LanguageManager["CYL_LOAD_ERROR"]);
            }
        }

        /// <summary>
        /// Produces one row per cylinder side the key can open; a double cylinder whose sides both
        /// qualify gives two rows with the same ID and different CylinderSide.
        /// </summary>
        private ObservableCollection<KeyLostAffectedCylinderItem> CreateDataList()
        {
            ObservableCollection<KeyLostAffectedCylinderItem> keyLostAffectedCylinders = new ObservableCollection<KeyLostAffectedCylinderItem>();
            // The key's access row is indexed by each cylinder's AccessesIndex to give the access
            // type on side A and side B.
            Accesses accesses = ServiceLocator.Current.GetService<IAccessesService>().GetAccessesByID(_electronicKey.IDSystem, AccessesKeyType.ElectronicKey, _electronicKey.ID);
            CylinderUtils cylinderUtils = new CylinderUtils();

            ObservableCollection<Cylinder> cylinders = ServiceLocator.Current.GetService<ICylindersService>().GetCylindersBySystem(_electronicKey.IDSystem);

            for (int i = 0; i < cylinders.Count; i++)
            {
                Cylinder cylinder = cylinders[i];

                AccessTypes accessType = accesses.GetAccess(cylinder.AccessesIndex);

                if (accessType.IsEmpty()) // skip all cylinders not opened by the broken/lost key
                {
                    continue;
                }

                // Only electronic cylinders whose status is neither Broken nor Lost are examined;
                // others are never listed.
                if (cylinderUtils.IsElectronic(cylinder))
                {
                    bool added = false;

                    if (cylinder.Status != CylinderStatus.Broken && cylinder.Status != CylinderStatus.Lost)
                    {
                        if (cylinderUtils.IsSingle(cylinder))
                        {
                            // A single cylinder has one key side: A for type E_, B for every other
                            // single type; the access type of that side decides whether it is
                            // listed.
                            LockchartAccessSide side = cylinder.Type == ElvoTor.Types.Cylinders.CylinderType.E_ ? LockchartAccessSide.A : LockchartAccessSide.B;

                            // The three checks accept a single cylinder if any one side is
                            // Functional, any one side has a group above zero and any one side has
                            // a UID above zero, not necessarily the same side.
                            if (
                                    cylinder.ProgrammedModeA != CLIQAPIProgrammingMode.Functional &&
                                    cylinder.ProgrammedModeB != CLIQAPIProgrammingMode.Functional
                                )
                            {
                                continue;
                            }

                            if (
                                cylinder.CLIQGroupA <= 0 && cylinder.CLIQGroupB <= 0
                            )
                            {
                                continue;
                            }

                            if (
                                cylinder.CLIQUIDA <= 0 && cylinder.CLIQUIDB <= 0
                            )
                            {
                                continue;
                            }

                            // Only add a single for opening if at least one of the accesses is open
                            if (cylinder.Type == Types.Cylinders.CylinderType.E_) { added = CheckAccessOpenByKeyBrokenLost(cylinder, side, accessType.A); }
                            else { added = CheckAccessOpenByKeyBrokenLost(cylinder, side, accessType.B); }

                            // The signal of the key with the side must be added if the key can open it
                            if (added)
                            {
                                KeyLostAffectedCylinderItem keyBrokenLost = new KeyLostAffectedCylinderItem();

                                keyBrokenLost.IDSystem = cylinder.IDSystem;
                                keyBrokenLost.ID = cylinder.ID;
                                keyBrokenLost.IDElement = cylinder.ID;
                                keyBrokenLost.CylinderSide = side;

                                keyLostAffectedCylinders.Add(keyBrokenLost);
                            }
                        }
                        else
                        {
                            // Each side of a double cylinder is judged on its own: it must be
                            // Functional with a group and UID above zero. For example, side A
                            // Functional with group 3, UID 7 and access ON_ON, and side B not
                            // Functional, gives one row for side A.
                            bool isProgrammed = true;

                            if (cylinder.ProgrammedModeA != CLIQAPIProgrammingMode.Functional)
                            {
                                isProgrammed = false;
                            }
                            if (cylinder.CLIQGroupA <= 0)
                            {
                                isProgrammed = false;
                            }
                            if (cylinder.CLIQUIDA <= 0)
                            {
                                isProgrammed = false;
                            }

                            if (isProgrammed)
                            {
                                added = CheckAccessOpenByKeyBrokenLost(cylinder, LockchartAccessSide.A, accessType.A);

                                // The signal of the key with the side must be added if the key can open it
                                if (added)
                                {
                                    KeyLostAffectedCylinderItem keyBrokenLost = new KeyLostAffectedCylinderItem();

                                    keyBrokenLost.IDSystem = cylinder.IDSystem;
                                    keyBrokenLost.ID = cylinder.ID;
                                    keyBrokenLost.IDElement = cylinder.ID;
                                    keyBrokenLost.CylinderSide = LockchartAccessSide.A;

                                    keyLostAffectedCylinders.Add(keyBrokenLost);
                                }
                            }

                            // The flag is reset so side B is judged independently of side A's
                            // result.
                            isProgrammed = true;

                            if (cylinder.ProgrammedModeB != CLIQAPIProgrammingMode.Functional)
                            {
                                isProgrammed = false;
                            }
                            if (cylinder.CLIQGroupB <= 0)
                            {
                                isProgrammed = false;
                            }
                            if (cylinder.CLIQUIDB <= 0)
                            {
                                isProgrammed = false;
                            }

                            if (isProgrammed)
                            {
                                added = CheckAccessOpenByKeyBrokenLost(cylinder, LockchartAccessSide.B, accessType.B);

                                // The signal of the key with the side must be added if the key can open it
                                if (added)
                                {
                                    KeyLostAffectedCylinderItem keyBrokenLost = new KeyLostAffectedCylinderItem();

                                    keyBrokenLost.IDSystem = cylinder.IDSystem;
                                    keyBrokenLost.ID = cylinder.ID;
                                    keyBrokenLost.IDElement = cylinder.ID;
                                    keyBrokenLost.CylinderSide = LockchartAccessSide.B;

                                    keyLostAffectedCylinders.Add(keyBrokenLost);
                                }
                            }
                        }
                    }
                }
            }

            if (_jobCarrier == JobCarrier.ElectronicKey)
            {
                // For example, 12 rows with 10 free LOT slots shows the message with 12; the list
                // is still returned whole and nothing is trimmed.
                if (keyLostAffectedCylinders.Count > _LOTAvailableMemory)
                {
                    MessageDialogManager.ShowInformation(string.Format(LanguageManager["LOT_SPACE_CYLINDERS_TOO_MUCH"], keyLostAffectedCylinders.Count));
                }
            }

            return keyLostAffectedCylinders;
        }

        /// <summary>
        /// Returns true exactly when the access type is one of the six listed values, Plus_ON,
        /// Plus_Plus, ON_ON, ON_Plus, Minus_ON or Minus_Plus; any other value, including empty,
        /// returns false.
        /// </summary>
        private bool CheckAccessOpenByKeyBrokenLost(Cylinder cylinder, LockchartAccessSide side, AccessType accessType)
        {
            // The access is openable only with the key with the corresponding side
            if (accessType == AccessType.Plus_ON ||
                accessType == AccessType.Plus_Plus ||
                accessType == AccessType.ON_ON ||
                accessType == AccessType.ON_Plus ||
                accessType == AccessType.Minus_ON ||
                accessType == AccessType.Minus_Plus)
            {
                return true;
            }

            return false;
        }

        #endregion Data List

        #region Commands

        /// <summary>
        /// Command properties raise no change notification, so a later assignment is not seen by a
        /// binding that has already read the value; all are set once in InitializeCommands.
        /// </summary>
        public ICommand CmdChangeColumns
        {
            get { return _CmdChangeColumns; }
            set { _CmdChangeColumns = value; }
        }

        public ICommand CmdChangeColumnsKeys
        {
            get { return _CmdChangeColumnsKeys; }
            set { _CmdChangeColumnsKeys = value; }
        }

        public ICommand SelectAllCommand
        {
            get { return _SelectAllCommand; }
            set { _SelectAllCommand = value; }
        }

        public ICommand UnselectAllCommand
        {
            get { return _UnselectAllCommand; }
            set { _UnselectAllCommand = value; }
        }

        public ICommand SelectCylindersCommand
        {
            get { return _SelectCylindersCommand; }
            set { _SelectCylindersCommand = value; }
        }

        #endregion Commands
    }
}
