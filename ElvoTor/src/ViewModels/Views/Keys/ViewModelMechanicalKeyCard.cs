/*
 * Drives a card for editing one mechanical key: the key arrives through a ShowCardParameter, the
 * editors work on a clone, and the clone is copied back into the original only when OK passes
 * validation. DeferredConstructor must run before the bindings are used, because it builds the
 * commands, reads the parameter, loads the manually created key lines and the cylinder accesses,
 * and subscribes to column changes. The column layout for the accesses tab is fetched the first
 * time that tab is selected, and is replaced later by ColumnsChangedMessage broadcasts for the
 * same section. Dispose removes that subscription.
 */
using ElvoTor.Actions.Interfaces;
using ElvoTor.Commands;
using ElvoTor.Commands.Updates;
using ElvoTor.Context;
using ElvoTor.DataModel;
using ElvoTor.DataModel.Lists.KeyList;
using ElvoTor.DataModel.Validators;
using ElvoTor.DataModel.Validators.DataModel;
using ElvoTor.Managers.MessageDialogs;
using ElvoTor.Managers.Parameters;
using ElvoTor.Managers.Views.Commands;
using ElvoTor.Managers.Views.Commands.CommandsParameters;
using ElvoTor.Messages.Columns;
using ElvoTor.Parameters.Cards;
using ElvoTor.Services.Interfaces;
using ElvoTor.Types.Keys;
using ElvoTor.UIModel.Columns;
using ElvoTor.UIModel.Columns.CellEditorHandlers;
using ElvoTor.UIModel.CylinderAccesses;
using ElvoTor.Utils.Commands;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.ViewModels.Bases;
using System;
using System.Collections.ObjectModel;
using System.Windows.Input;

namespace ElvoTor.ViewModels.Views.Keys
{
    public class ViewModelMechanicalKeyCard : ViewModelBase
    {
        #region IOC

        /// <summary>
        /// Resolved from the service locator on first access and cached in the backing field; the
        /// next two properties follow the same pattern.
        /// </summary>
        private IKeyLinesService KeyLinesService
        {
            get
            {
                if (_keyLinesService == null)
                    _keyLinesService = ServiceLocator.Current.GetService<IKeyLinesService>();
                return _keyLinesService;
            }
        }

        private IStatusChangedActions StatusChangedActions
        {
            get
            {
                if (_statusChangedActions == null)
                    _statusChangedActions = ServiceLocator.Current.GetService<IStatusChangedActions>();
                return _statusChangedActions;
            }
        }

        private IColumnsActions ColumnsActions
        {
            get
            {
                if (_columnsActions == null)
                    _columnsActions = ServiceLocator.Current.GetService<IColumnsActions>();
                return _columnsActions;
            }
        }
        #endregion

        #region Attributes

        /// <summary>
        /// The list row that opened the card; its UnderlyingMechanicalKey is the original key, and
        /// the row itself is passed to the marking editor checks.
        /// </summary>
        private KeyListItemMechanicalKeyAdapter _parameter;

        private MechanicalKey _mechanicalKey;
        private IKeyLinesService _keyLinesService;
        private ObservableCollection<KeyLine> _keyLines;
        private IStatusChangedActions _statusChangedActions;
        private IColumnsActions _columnsActions;
        private ColumnsDataModel _columnsCylinder;
        private bool _accessesListTabSelected;
        private ObservableCollection<CylinderAccessItem> _cylinders;

        #endregion

        #region Attributes filled from outside

        /// <summary>
        /// The original key from the list row. It is written only by DoUpdateMechanicalKey, so
        /// closing the card any other way leaves it as it was.
        /// </summary>
        public MechanicalKey OriginalMechanicalKey { get; set; }

        #endregion

        public MechanicalKey MechanicalKey
        {
            get
            {
                return _mechanicalKey;
            }
            set
            {
                // Assigning the same value again returns early, so no change notification is
                // raised.
                if (_mechanicalKey == value)
                    return;
                _mechanicalKey = value;
                Changed(() => MechanicalKey);
            }
        }

        public bool MarkingReadOnly { get; set; }
        public bool AltMarkingReadOnly { get; set; }

        public KeyLine KeyLine { get; set; }

        /// <summary>
        /// Decided by the original key's creation mode, not the clone's, so editing the clone
        /// cannot toggle the key line chooser.
        /// </summary>
        public bool KeyLineVisible
        {
            get
            {
                return OriginalMechanicalKey.CreationMode == KeyCreationMode.Manually;
            }
        }

        public ObservableCollection<KeyLine> KeyLines
        {
            get { return _keyLines; }

        }

        public KeyLine SelectedKeyLine { get; set; }

        public DateTime HandOutDateTime
        {
            get
            {
                // The hand-out record is read only for HandedOut keys; any other status yields
                // DateTime.MinValue.
                if (MechanicalKey.Status == KeyStatus.HandedOut)
                    return MechanicalKey.HandOut.HandOutDateTime;
                return DateTime.MinValue;
            }
        }

        public bool StatusNotesVisible
        {
            get
            {
                // Both status-note properties read the original key's notes, so they show the
                // stored state and not the edits.
                return !StatusChangedActions.AreStatusChangedNotesEmpty(OriginalMechanicalKey.StatusChangedNotes);
            }
        }

        public string StatusNotes
        {
            get
            {
                return StatusChangedActions.BuildStatusChangedNotes(OriginalMechanicalKey.StatusChangedNotes);
            }
        }

        public bool AccessesListTabSelected
        {
            get
            {
                return _accessesListTabSelected;
            }
            set
            {
                _accessesListTabSelected = value;
                // Selecting the tab loads the column layout. GetColumnsCylinder fetches only while
                // none is loaded, so selecting the tab again does not reload it.
                if (_accessesListTabSelected)
                {
                    GetColumnsCylinder();
                }

                Changed(() => AccessesListTabSelected);
            }
        }
        public ColumnsDataModel ColumnsCylinder
        {
            get => _columnsCylinder;
            set
            {
                _columnsCylinder = value;
                Changed(() => ColumnsCylinder);
            }
        }

        public ObservableCollection<CylinderAccessItem> Cylinders
        {
            get
            {
                return _cylinders;
            }
        }

        public ViewModelMechanicalKeyCard()
        {

        }


        public override void DeferredConstructor()
        {
            // The command lambdas read MechanicalKey only when invoked, so the commands can be
            // built before the parameter is read.
            SetupCommands();
            SetupParameters();
            SetupVisibility();
            SetupMessaging();
        }

        private void SetupParameters()
        {
            ShowCardParameter parameter = ParameterManager.GetParameter<ShowCardParameter>();
            _parameter = (KeyListItemMechanicalKeyAdapter)parameter.Element;

            // The editors bind to this clone. The original is kept so that OnCloseView can compare
            // against it and OK can copy the edits into it.
            MechanicalKey = _parameter.UnderlyingMechanicalKey.CloneEntity();
            OriginalMechanicalKey = _parameter.UnderlyingMechanicalKey;

            // Must be set before SetupKeyLines, which finds the matching list entry by this line's
            // ID.
            KeyLine = KeyLinesService.GetKeyLineByID(OriginalMechanicalKey.IDSystem, OriginalMechanicalKey.IDKeyLine);
            SetupKeyLines();
        }

        private void SetupKeyLines()
        {
            // Each read-only flag is the negation of whether its cell editor may be shown for this
            // row.
            MarkingReadOnly = !new KeyMarkingCellEditionHandler().CanShowEditor(_parameter, 252);
            AltMarkingReadOnly = !new KeyAltMarkingCellEditionHandler().CanShowEditor(_parameter, 253);
            _keyLines = new ObservableCollection<KeyLine>();
            // Only manually created lines are offered. For example, a system with lines A (manual)
            // and B (automatic) yields a list holding A alone.
            foreach (KeyLine keyLine in KeyLinesService.GetKeyLinesBySystem(OriginalMechanicalKey.IDSystem))
            {
                if (keyLine.CreationMode == KeyCreationMode.Manually)
                {
                    _keyLines.Add(keyLine);
                }
            }

            // Picks the instance inside KeyLines whose ID equals the current line, so the
            // selector's binding matches an item in its list. If the current line was not created
            // manually, nothing matches and SelectedKeyLine keeps its previous value.
            foreach (KeyLine keyLine in _keyLines)
            {
                if (keyLine.ID == KeyLine.ID)
                {
                    SelectedKeyLine = keyLine;
                    break;
                }
            }

            _cylinders = new ObservableCollection<CylinderAccessItem>();
            // The accesses are computed from the clone once, during setup. Cylinders raises no
            // change notification, so later edits do not refresh this list.
            _cylinders = ServiceLocator.Current.GetService<IMechanicalKeyActions>().GetCylinderAccesses(MechanicalKey);
        }

        private void SetupVisibility()
        {
            CloseVisible = true;
        }

        private void GetColumnsCylinder()
        {
            if (_columnsCylinder == null)
            {
                // The layout is looked up per section, current system and authenticated user, all
                // taken from ProgramContext.
                ColumnsCylinder = ColumnsActions.GetColumnsByUser(ColumnsSection.CylinderKeyGroupList, ProgramContext.Current.System.CurrentSystem.ID, ProgramContext.Current.Authentication.AuthenticatedUser.ID);
            }
        }


        public ICommand UpdateMechanicalKeyCommand { get; set; }
        public ICommand CmdChangeColumnsCylinder { get; set; }
        public ICommand ShowSelectColumnsCylinderViewCommand { get; set; }
        public ICommand ListSettingsCommand { get; set; }
        public ICommand GenerateReportCommand { get; set; }


        private void SetupCommands()
        {
            // Initial close parameters; OnCloseView replaces them each time it runs.
            CloseViewCommandParams = new CloseViewCommandParams(ViewID, true);
            // OK stays enabled only while the clone validates. DoUpdateMechanicalKey validates
            // again after the focused editor has been flushed.
            UpdateMechanicalKeyCommand = new RelayCommand(o => DoUpdateMechanicalKey(), o => CanPressOk());
            CmdChangeColumnsCylinder = new ChangeColumnsCommand();
            ShowSelectColumnsCylinderViewCommand = new RelayCommand(o => DoshowColumnsCylinder());
            ListSettingsCommand = new RelayCommand(o => DoListSettings());
            GenerateReportCommand = new RelayCommand(o => DoGenerateReport());
            CloseViewCommand = new RelayCommand(OnCloseView);
        }

        public void OnCloseView(object data)
        {
            // Compare is called through the clone but receives both keys. A false result closes
            // the view with the flag set to true; otherwise the flag is false.
            if (!MechanicalKey.Compare(OriginalMechanicalKey, MechanicalKey))
            {
                CloseViewCommandParams = new CloseViewCommandParams(ViewID, true);
                new CloseViewCommand().Execute(CloseViewCommandParams);
            }
            else
            {
                CloseViewCommandParams = new CloseViewCommandParams(ViewID, false);
                new CloseViewCommand().Execute(CloseViewCommandParams);
            }
        }

        private void DoGenerateReport()
        {
            ServiceLocator.Current.GetService<IMechanicalKeyActions>().ShowMechanicalKeyAccessCylinderListReport(MechanicalKey);
        }

        private bool CanPressOk()
        {
            return new MechanicalKeyValidator().ValidateCard(MechanicalKey).Validated;
        }

        private void DoUpdateMechanicalKey()
        {
            // Pushes the focused editor's pending value into the clone, so the last typed value is
            // part of validation and of the save.
            ForceToSaveFocusedElement();

            var result = new MechanicalKeyValidator().ValidateCard(MechanicalKey);
            if (!result.Validated)
            {
                MessageDialogManager.ShowError(result.ValidationErrorMessage);
                return;
            }
            // The chosen key line is written only when the chooser is shown; otherwise the clone
            // keeps its existing IDKeyLine.
            if (KeyLineVisible)
                MechanicalKey.IDKeyLine = SelectedKeyLine.ID;
            // The clone's values are copied into the original, so the list row reflects the edit.
            // The update command then receives the original, not the clone.
            OriginalMechanicalKey.AssignEntity(MechanicalKey);
            new UpdateMechanicalKeyCommand().Execute(OriginalMechanicalKey);

            // Closes the view directly, without the comparison that OnCloseView makes.
            ViewManager.CloseView(ViewID);
        }

        private void DoListSettings()
        {
            // List settings act only on the accesses tab; on other tabs the command does nothing.
            if (AccessesListTabSelected)
            {
                DoshowColumnsCylinder();
            }
        }

        private void DoshowColumnsCylinder()
        {
            ColumnsActions.ShowColumnsView(ColumnsSection.CylinderKeyGroupList, null);
        }

        private void SetupMessaging()
        {
            // This subscription is paired with the Unsubscribe call in Dispose.
            MessageManager.Subscribe<ColumnsChangedMessage>(OnListDialogWindowColumnsChangedMessage, false);
        }

        public override void Dispose()
        {
            MessageManager.Unsubscribe<ColumnsChangedMessage>(OnListDialogWindowColumnsChangedMessage);
        }


        private void OnListDialogWindowColumnsChangedMessage(ColumnsChangedMessage msg)
        {
            // Ignores messages for other column sections, so layouts edited for other lists leave
            // this card unchanged.
            if (msg.ColumnsDataModel.Collection != ColumnsSection.CylinderKeyGroupList)
                return;

            switch (msg.ColumnsDataModel.Collection)
            {
                case ColumnsSection.CylinderKeyGroupList:
                    ColumnsCylinder = msg.ColumnsDataModel;
                    break;
                default:
                    return;
            }

            Changed(() => ColumnsCylinder);
        }
    }
}
