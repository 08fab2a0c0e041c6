/*
 * Backs a card view that shows and edits one electronic key taken from the key list.
 * DeferredConstructor sets up commands, reads the ShowCardParameter, clones the key for editing
 * and keeps the list's own entity as OriginalElectronicKey, then subscribes to column changes.
 * Bindings edit only the clone; OnUpdateElectronicKey validates it, copies it into the original
 * and runs the update command, and OnCloseView compares the two when closing. Cylinder accesses
 * and LOAL capacity are computed once at load, the cylinder list columns load when that tab is
 * first selected, and battery data changes only when CheckBatteryCommand succeeds.
 */
using ElvoTor.Actions.Interfaces;
using ElvoTor.Context;
using ElvoTor.DataModel;
using ElvoTor.DataModel.Lists.KeyList;
using ElvoTor.DataModel.Validators;
using ElvoTor.DataModel.Validators.DataModel;
using ElvoTor.Messages.Columns;
using ElvoTor.Parameters.Cards;
using ElvoTor.UIModel.CylinderAccesses;
using ElvoTor.UIModel.Columns;
using ElvoTor.UIModel.Columns.CellEditorHandlers;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.ViewModels.Bases;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using ElvoTor.UIModel.Lockchart;
using System.Windows;

namespace ElvoTor.ViewModels.Views.Keys
{
    public class ViewModelElectronicKeyCard : ViewModelBase
    {
        #region Variables

        /// <summary>
        /// List item passed in through ShowCardParameter; the marking edit handlers check it to
        /// decide whether those fields can be edited.
        /// </summary>
        private KeyListItemElectronicKeyAdapter _electronicKeyItem;
        private IColumnsActions _columnsActions;
        private ColumnsDataModel _columnsCylinder;
        private bool _accessesListTabSelected;
        private ObservableCollection<CylinderAccessItem> _cylinders;
        private IStatusChangedActions _statusChangedActions;
        private int _maxCapacity;
        private int _usedCapacity;
        private int _currentBattery;
        private bool _batteryDefined;
        private string _currentBatteryPercent;
        /// <summary>
        /// Entity owned by the key list; it is changed only by AssignEntity in
        /// OnUpdateElectronicKey.
        /// </summary>
        private ElectronicKey _originalElectronicKey;
        /// <summary>
        /// Working copy made with CloneEntity; the card's editable fields bind here, so the list
        /// keeps its old values until an update.
        /// </summary>
        private ElectronicKey _electronicKey;
        private bool _markingReadOnly;
        private bool _altMarkingReadOnly;

        #endregion

        #region Constructor

        public ViewModelElectronicKeyCard()
        {
        }

        /// <summary>
        /// Constructor auxiliar
        /// </summary>
        public override void DeferredConstructor()
        {
            // Set commands
            SetCommands();

            // Load screenParameters
            InitializeScreenParameters();

            // Initialize context
            InitializeContext();

            // Create messages subscribers
            CreateSubscribers();
        }

        public override void Dispose()
        {
            // Dispose subscribers
            DisposeSubscribers();
        }

        #endregion

        #region Controllers

        /// <summary>
        /// Resolved from the ServiceLocator on first use and cached for the life of the view model.
        /// </summary>
        private IStatusChangedActions StatusChangedActions
        {
            get
            {
                if (this._statusChangedActions == null)
                {
                    this._statusChangedActions = ServiceLocator.Current.GetService<IStatusChangedActions>();
                }

                return this._statusChangedActions;
            }
        }

        #endregion

        #region Properties

        /// <summary>
        /// Set or Retrieve an ElectronicKey
        /// </summary>
        public ElectronicKey OriginalElectronicKey
        {
            get
            {
                return _originalElectronicKey;
            }

            set
            {
                _originalElectronicKey = value;
            }
        }

        /// <summary>
        /// Set or Retrieve an ElectronicKey
        /// </summary>
        public ElectronicKey ElectronicKey
        {
            get
            {
                return _electronicKey;
            }

            set
            {
                _electronicKey = value;
            }
        }

        public bool MarkingReadOnly
        {
            get
            {
                return _markingReadOnly;
            }

            set
            {
                _markingReadOnly = value;
            }
        }

        public bool AltMarkingReadOnly
        {
            get
            {
                return _altMarkingReadOnly;
            }

            set
            {
                _altMarkingReadOnly = value;
            }
        }

        /// <summary>
        /// Selecting the accesses tab loads the cylinder list columns the first time. The setter
        /// raises a change for StatusNotesVisible but not for itself.
        /// </summary>
        public bool AccessesListTabSelected
        {
            get
            {
                return _accessesListTabSelected;
            }

            set
            {
                _accessesListTabSelected = value;

                if (_accessesListTabSelected)
                {
                    OnLoadCylinderListColumnsDataModel();
                }

                Changed(nameof(StatusNotesVisible));
            }
        }

        /// <summary>
        /// Set or retrieve columns colection to cylinder list
        /// </summary>
        public ColumnsDataModel ColumnsCylinder
        {
            get
            {
                return _columnsCylinder;
            }

            set
            {
                _columnsCylinder = value;
                Changed(nameof(ColumnsCylinder));
            }
        }

        /// <summary>
        /// Retrieve hand out date and time
        /// </summary>
        public DateTime HandOutDateTime
        {
            // Returns DateTime.MinValue unless the working copy's status is HandedOut, so the view
            // gets a date only for handed-out keys.
            get
            {
                if (ElectronicKey.Status == Types.Keys.KeyStatus.HandedOut)
                {
                    return ElectronicKey.HandOut.HandOutDateTime;
                }

                return DateTime.MinValue;
            }
        }

        /// <summary>
        /// Retrieve Access cylinders collection from given key
        /// </summary>
        public ObservableCollection<CylinderAccessItem> Cylinders
        {
            get
            {
                return _cylinders;
            }
        }


        /// <summary>
        /// Reads the original entity rather than the clone, so notes follow the saved state.
        /// </summary>
        public bool StatusNotesVisible
        {
            get
            {
                return !StatusChangedActions.AreStatusChangedNotesEmpty(OriginalElectronicKey.StatusChangedNotes);
            }
        }

        public string StatusNotes
        {
            get
            {
                return StatusChangedActions.BuildStatusChangedNotes(OriginalElectronicKey.StatusChangedNotes);
            }
        }

        /// <summary>
        /// Retrieve logic to show capacity feedback
        /// </summary>
        public bool ShowCapacityFeedback
        {
            // True only when the key is in Functional programming mode, is a DynamicKey, has
            // LOALMaxSize above zero, and the program is not read-only. Any other combination
            // returns false, and InitializeProperties then skips the capacity calculation.
            get
            {
                if (ElectronicKey.ProgrammedMode == CLIQApi.Types.CLIQAPIProgrammingMode.Functional)
                {
                    // Dynamic keys can have LOAL
                    if (ElectronicKey.DeviceType == Types.Keys.KeyDeviceType.DynamicKey)
                    {
                        // LOALMax is positive
                        if (ElectronicKey.LOALMaxSize > 0)
                        {
                            return !ProgramContext.Current.IsReadOnlyMode;
                        }
                    }
                }

                return false;
            }
        }

        /// <summary>
        /// LOAL Management
        /// </summary>
        public int MaxCapacity
        {
            get
            {
                return _maxCapacity;
            }

            set
            {
                _maxCapacity = value;
                Changed(nameof(MaxCapacity));
                Changed(nameof(MaxCapacity));
                Changed(nameof(ShowCapacityFeedback));
            }
        }

        /// <summary>
        /// LOAL Management
        /// </summary>
        public int UsedCapacity
        {
            get
            {
                return _usedCapacity;
            }

            set
            {
                _usedCapacity = value;
                Changed(nameof(ShowCapacityFeedback));
                Changed(nameof(MaxCapacity));
                Changed(nameof(ShowCapacityFeedback));
            }
        }

        /// <summary>
        /// Battery information
        /// </summary>
        public bool BatteryDefined
        {
            get
            {
                return _batteryDefined;
            }

            set
            {
                _batteryDefined = value;
                Changed(nameof(BatteryDefined));
            }
        }

        /// <summary>
        /// Battery information
        /// </summary>
        public int CurrentBattery
        {
            get
            {
                return _currentBattery;
            }

            set
            {
                _currentBattery = value;
                // Integer division truncates. A reading of 12 gives 1200 / 16 = 75 and shows
                // "75%"; 10 gives 1000 / 16 = 62, so "62%"; 16 gives "100%".
                CurrentBatteryPercent = ((value * 100) / 16).ToString() + "%";
                Changed(nameof(CurrentBattery));
                Changed(nameof(BatteryDefined));
            }
        }

        /// <summary>
        /// Retrieve the battery percentage
        /// </summary>
        public string CurrentBatteryPercent
        {
            get
            {
                return _currentBatteryPercent;
            }

            set
            {
                _currentBatteryPercent = value;
                Changed(nameof(CurrentBatteryPercent));
            }
        }
        #endregion

        #region Service locators
        /// <summary>
        /// Resolved on first use and cached, like StatusChangedActions.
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
        #endregion

        #region Methods

        /// <summary>
        /// Load screen parameters by the given kind
        /// </summary>
        private void InitializeScreenParameters()
        {
            // Loag info
            ShowCardParameter parameter = ParameterManager.GetParameter<ShowCardParameter>();

            // Load parameters
            _electronicKeyItem = (KeyListItemElectronicKeyAdapter)parameter.Element;
            // Edits go to a clone so that closing without saving leaves the list item unchanged.
            ElectronicKey = _electronicKeyItem.UnderlyingElectronicKey.CloneEntity();
            OriginalElectronicKey = _electronicKeyItem.UnderlyingElectronicKey;

            // Initialize properties
            InitializeProperties();
        }

        /// <summary>
        /// Initialize view properties
        /// </summary>
        private void InitializeProperties()
        {
            // Can edit marking field
            MarkingReadOnly = !new KeyMarkingCellEditionHandler().CanShowEditor(_electronicKeyItem, 252);

            // Can edit alt marking field
            AltMarkingReadOnly = !new KeyAltMarkingCellEditionHandler().CanShowEditor(_electronicKeyItem, 253);

            // Battery status
            BatteryDefined = false;
            // Stays "Unknown" until OnCheckBattery gets a reading other than -1.
            CurrentBatteryPercent = "Unknown";

            // Load collection from key
            _cylinders = new ObservableCollection<UIModel.CylinderAccesses.CylinderAccessItem>();
            // Replaces the empty collection created just above with the accesses built from the
            // original entity.
            _cylinders = ServiceLocator.Current.GetService<IElectronicKeyActions>().GetCylinderAccesses(OriginalElectronicKey);

            // Exclude planned cylinders
            _cylinders = new ObservableCollection<CylinderAccessItem>(_cylinders.ToList().FindAll(c => c.Status != Types.Cylinders.CylinderStatus.Planned));

            // LOAL Management
            if (ShowCapacityFeedback == true)
            {
                ILockchartActions lockchartActions = ServiceLocator.Current.GetService<ILockchartActions>();
                // Scales the stored maximum by 1.33 and rounds it: a LOALMaxSize of 10 gives 13.3,
                // rounded to 13; a LOALMaxSize of 100 gives 133.
                this.MaxCapacity = (int)Math.Round(ElectronicKey.LOALMaxSize * 1.33);

                // Generate used capacity (LOAL).
                List<LOALListItem> firstAuxList = new List<LOALListItem>();
                List<LOALListItem> secondAuxList = new List<LOALListItem>();
                // Only the returned list is used. The two auxiliary lists passed by ref are
                // discarded after the call.
                ObservableCollection<LOALListItem> LOALReport = lockchartActions.GenerateDynamicKeyLOALList(this.ElectronicKey, ref firstAuxList, ref secondAuxList);

                // Set used capacity
                this.UsedCapacity = LOALReport.Count;
            }
        }

        /// <summary>
        /// Initialize view context
        /// </summary>
        private void InitializeContext()
        {
            CloseVisible = true;
        }

        /// <summary>
        /// Dispose subscribers
        /// </summary>
        private void DisposeSubscribers()
        {
            // Removes the handler added in CreateSubscribers. Dispose calls this so the message
            // manager stops calling this view model.
            MessageManager.Unsubscribe<ColumnsChangedMessage>(OnColumnsChanged);
        }

        /// <summary>
        /// Create messages subscribers
        /// </summary>
        private void CreateSubscribers()
        {
            MessageManager.Subscribe<ColumnsChangedMessage>(OnColumnsChanged, false);
        }

        /// <summary>
        /// Ignores changes for any other column section, so only the cylinder/key group list
        /// columns replace ColumnsCylinder.
        /// </summary>
        private void OnColumnsChanged(ColumnsChangedMessage data)
        {
            // Not my screen section? go out
            if (data.ColumnsDataModel.Collection != ColumnsSection.CylinderKeyGroupList)
            {
                return;
            }

            // Cylinder list
            if (data.ColumnsDataModel.Collection == ColumnsSection.CylinderKeyGroupList)
            {
                ColumnsCylinder = data.ColumnsDataModel;
                Changed(nameof(ColumnsCylinder));
            }
        }

        /// <summary>
        /// Load online list columns
        /// </summary>
        private void OnLoadCylinderListColumnsDataModel()
        {
            // Fetches only while no column model is set, so later tab selections reuse it, and a
            // model received through OnColumnsChanged is not overwritten.
            if (ColumnsCylinder == null)
            {
                // Retrieve columns collection from database
                ColumnsCylinder = ColumnsActions.GetColumnsByUser(ColumnsSection.CylinderKeyGroupList, ProgramContext.Current.System.CurrentSystem.ID, ProgramContext.Current.Authentication.AuthenticatedUser.ID);
            }
        }

        #endregion

        #region Commands
        public ICommand UpdateElectronicKeyCommand { get; set; }

        public ICommand CmdChangeColumnsCylinder { get; set; }

        public ICommand ShowSelectColumnsCylinderViewCommand { get; set; }

        public ICommand ListSettingsCommand { get; set; }

        public ICommand GenerateReportCommand { get; set; }

        public ICommand CheckBatteryCommand { get; set; }

        /// <summary>
        /// Set commands
        /// </summary>
        private void SetCommands()
        {
            // Sets an initial close parameter for the view's ID with the flag true; OnCloseView
            // replaces it when closing.
            CloseViewCommandParams = new Managers.Views.Commands.CommandsParameters.CloseViewCommandParams(ViewID, true);
            // Updating is enabled only while the working copy passes
            // ElectronicKeyValidator.ValidateCard.
            UpdateElectronicKeyCommand = new Utils.Commands.RelayCommand(OnUpdateElectronicKey, CanUpdate);
            CmdChangeColumnsCylinder = new Commands.ChangeColumnsCommand();
            ShowSelectColumnsCylinderViewCommand = new Utils.Commands.RelayCommand(OnShowSelectColumnsCylinderView, null);
            ListSettingsCommand = new Utils.Commands.RelayCommand(OnSettingsCommand, null);
            GenerateReportCommand = new Utils.Commands.RelayCommand(OnPrintAccesses, null);
            CloseViewCommand = new Utils.Commands.RelayCommand(OnCloseView, null);
            CheckBatteryCommand = new Utils.Commands.RelayCommand(OnCheckBattery, null);
        }

        public void OnCloseView(object data)
        {
            // When the Compare call returns false, the close runs with the flag true; otherwise
            // the flag is false. Either way the view is closed through CloseViewCommand.
            if (!ElectronicKey.Compare(OriginalElectronicKey, ElectronicKey))
            {
                CloseViewCommandParams = new Managers.Views.Commands.CommandsParameters.CloseViewCommandParams(ViewID, true);
                new Managers.Views.Commands.CloseViewCommand().Execute(CloseViewCommandParams);
                return;
            }
            CloseViewCommandParams = new Managers.Views.Commands.CommandsParameters.CloseViewCommandParams(ViewID, false);
            new Managers.Views.Commands.CloseViewCommand().Execute(CloseViewCommandParams);
        }

        private void OnPrintAccesses(object obj)
        {
            IElectronicKeyActions keyActions = ServiceLocator.Current.GetService<IElectronicKeyActions>();
            // The report is built from the working copy, so unsaved edits are included.
            keyActions.ShowKeyAccessCylinderListReport(this.ElectronicKey);
        }

        private void OnSettingsCommand(object obj)
        {
            // Does nothing unless the accesses tab is selected.
            if (AccessesListTabSelected)
            {
                // We are in the accesses list tab, show the list settings
                OnShowSelectColumnsCylinderView(null);
            }
        }

        /// <summary>
        /// Show select columns view
        /// </summary>
        /// <param name="obj"></param>
        private void OnShowSelectColumnsCylinderView(object obj)
        {
            ColumnsActions.ShowColumnsView(ColumnsSection.CylinderKeyGroupList, null);
        }

        /// <summary>
        /// Update command validation
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        private bool CanUpdate(object data)
        {
            // Runs the full card validation each time the command's availability is queried.
            return new ElectronicKeyValidator().ValidateCard(ElectronicKey).Validated;
        }

        /// <summary>
        /// Update command
        /// </summary>
        /// <param name="data"></param>
        private void OnUpdateElectronicKey(object data)
        {
            // Save focused element
            ForceToSaveFocusedElement();

            // Validate input
            CustomValidationResult result = new ElectronicKeyValidator().ValidateCard(ElectronicKey);

            // Something wrong? Notify and wait
            if (!result.Validated)
            {
                MessageDialogManager.ShowError(result.ValidationErrorMessage);
                return;
            }

            // Update data
            OriginalElectronicKey.AssignEntity(ElectronicKey);
            new Commands.Updates.UpdateElectronicKeyCommand().Execute(OriginalElectronicKey);

            // Close view
            ViewManager.CloseView(ViewID);
        }

        private void OnCheckBattery(object data)
        {
            // Checking the battery is blocked in read-only mode; a dialog is shown and battery
            // state is left as it is.
            if (ProgramContext.Current.IsReadOnlyMode)
            {
                MessageDialogManager.ShowReadOnlyMode();
                return;
            }

            int batteryCharge = ServiceLocator.Current.GetService<IElectronicKeyActions>().CheckBatteryStatus(this.ElectronicKey);
            // A result of -1 is treated as no reading: BatteryDefined stays false and the
            // percentage text is unchanged.
            if (batteryCharge != -1)
            {
                // The CurrentBattery setter also recomputes CurrentBatteryPercent.
                this.CurrentBattery = batteryCharge;
                this.BatteryDefined = true;
            }
        }
        #endregion
    }
}
