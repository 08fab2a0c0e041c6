/*
 * Keeps a lockchart grid of keys and cylinders in step with the rest of the program. Keys sit on
 * the vertical axis and cylinders on the horizontal one; the two swap when the controller is
 * flipped, so almost every method checks Flipped before it picks an axis. DeferredConstructor
 * subscribes to the messages, and Dispose unsubscribes and pauses key detection. Most key handlers
 * follow one pattern: reset the key search index, put the key list service back in Normal data
 * mode, apply the change through the service, then refresh the list through OnRefreshListMessage.
 * Setting LockchartController for the first time restores the saved layout and loads both lists.
 * Every method that reads Flipped needs that controller to be set first.
 */
using ElvoTor.Messages.Cylinders;
using ElvoTor.Messages.CylinderGroups;
using ElvoTor.Messages.Columns;
using ElvoTor.Messages.KeyLines;
using ElvoTor.Messages.List;
using ElvoTor.Messages.Lockchart;
using ElvoTor.Types;
using ElvoTor.Types.Jobs;
using System.Threading.Tasks;
using ElvoTor.Services.Interfaces;
using ElvoTor.ViewModels.Bases;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.GridView;
using ElvoTor.Types.Lockchart;
using ElvoTor.Types.Keys;
using Telerik.Reporting;
using Telerik.Reporting.Processing;
using Image = System.Windows.Controls.Image;
using ElvoTor.DataModel.Lists;
using ElvoTor.CustomControls.Lockchart;
using System.Windows;
using ElvoTor.CustomControls.Interfaces;
using System.Collections.ObjectModel;
using System.Xml.Serialization;
using System.Linq;
using ElvoTor.DataModel.Lists.KeyList;
using ElvoTor.DataModel.Lists.CylinderList;
using ElvoTor.Messages.Jobs;
using System.ComponentModel.DataAnnotations;
using ElvoTor.Messages;
using ElvoTor.Messages.Windows;
using ElvoTor.UIModel.Columns;

namespace ElvoTor.ViewModels.Fragments.Lockchart
{
    public partial class ViewModelFragmentLockchart : ViewModelSearchableLockchart<KeyListItemAdapter,
        CylinderListItemAdapter>
    {
        #region Fields

        private bool selectingScannedKey;
        private bool keyChangeSeen;
        private bool reportShown;
        /// <summary>
        /// Set to true by ProgramPendingJob, RenewKeyRevalidation and ProgramReplacementKeyTasks
        /// before they program anything, so the flag is already set even if the programming call
        /// then fails.
        /// </summary>
        private bool insertedKeyProgrammed;
        /// <summary>
        /// One-shot flag. OnMechanicalKeyUpdatedForLockchart sets it, and the next
        /// OnMechanicalKeyUpdated clears it and returns without updating, refreshing or changing
        /// the selection. If no such message follows, the flag stays set and swallows the next
        /// unrelated mechanical key update.
        /// </summary>
        private bool skipNextMechanicalKeyUpdate;
        private bool refreshingCylinderList;
        /// <summary>
        /// True only while OnElectronicKeyUpdated runs its body, which covers the refresh and the
        /// selection change it triggers.
        /// </summary>
        private bool updatingElectronicKey;
        private bool skipNextCylinderUpdate;
        private bool cylinderListRefreshed;
        private bool keyDetectionPaused;
        private System.Timers.Timer systemKeyTimer;
        private System.Timers.Timer keyTimer;
        private ObservableCollection<object> verticalItems = new ObservableCollection<object>();
        private ObservableCollection<object> horizontalItems = new ObservableCollection<object>();
        /// <summary>
        /// Every key list handler here sets this back to 0 before it changes the list.
        /// </summary>
        private int keySearchIndex;
        private int selectedCylinderIndex;
        private ElvoTor.Types.Keys.KeyDetectorStatus lastKeyStatus;
        private bool resetKeySearchIndexOnScan;
        /// <summary>
        /// Holds the state from the latest ProgrammingKeyMessage.
        /// </summary>
        private bool programmingKey;
        private bool jobListDisabled;
        private bool autoFillPositionsShifted;
        private bool cylinderGroupClosed;
        private int idCylinderGroup;
        /// <summary>
        /// Captured from the axis that holds keys when programming starts, and used to reselect the
        /// same key by its ID when programming ends.
        /// </summary>
        private KeyListItemAdapter keySelectedBeforeProgramming;
        /// <summary>
        /// Stopped together with clearing BlinkingEditMode in StopBlinkingAndRefresh.
        /// </summary>
        private System.Timers.Timer blinkTimer;
        private object selectedVerticalItem;
        private object selectedHorizontalItem;
        private bool isUpdating;
        private bool isClearTextButtonEnabled;
        private bool isSearchButtonEnabled;
        private bool isBack;
        private bool sameState;
        private int proposedIndexToScroll;
        private int proposedIndex;
        private KeyListItemType originalType;
        private bool editModeKeys;
        private bool blinkingEditMode;
        private bool headerLegendExpanded;
        private bool topButtonsVisible = true;
        private bool isLowResolution;
        private ColumnsDataModel verticalColumns;
        private ColumnsDataModel horizontalColumns;
        private ILockchartController lockchartController;

        #endregion

        #region Properties

        /// <summary>
        /// Resolved lazily on first access and then cached, unlike the services below, which are
        /// looked up again on every access.
        /// </summary>
        private ElvoTor.Services.Interfaces.IUserConfigurationService _userConfigurationService;
        private ElvoTor.Services.Interfaces.IUserConfigurationService UserConfigurationService
        {
            get
            {
                // The service locator is asked only while the field is still null, so later
                // accesses reuse the first result.
                if (this._userConfigurationService == null)
                    this._userConfigurationService = ElvoTor.Utils.DependencyInjection.ServiceLocator.Current.GetService<ElvoTor.Services.Interfaces.IUserConfigurationService>();

                return this._userConfigurationService;
            }
        }

        private double _splitterLeft;
        /// <summary>
        /// Position of the lockchart's vertical splitter, saved in the user configuration.
        /// </summary>
        public double SplitterLeft
        {
            get { return this._splitterLeft; }
            set
            {
                // Raises Changed on every assignment, even when the value does not change.
                this._splitterLeft = value;
                this.Changed(nameof(this.SplitterLeft));
            }
        }

        private double _splitterTop;
        /// <summary>
        /// Position of the lockchart's horizontal splitter, saved in the user configuration.
        /// </summary>
        public double SplitterTop
        {
            get { return this._splitterTop; }
            set
            {
                this._splitterTop = value;
                this.Changed(nameof(this.SplitterTop));
            }
        }

        /// <summary>
        /// Each access resolves the service again from the service locator. KeyDetector, by
        /// contrast, is created once with the view model and kept.
        /// </summary>
        private IKeyListLockchartService KeyListLockchartService => ElvoTor.Utils.DependencyInjection.ServiceLocator.Current.GetService<IKeyListLockchartService>();
        private ICylinderListLockchartService CylinderListLockchartService => ElvoTor.Utils.DependencyInjection.ServiceLocator.Current.GetService<ICylinderListLockchartService>();
        private ElvoTor.Actions.Interfaces.ILockchartActions LockchartActions => ElvoTor.Utils.DependencyInjection.ServiceLocator.Current.GetService<ElvoTor.Actions.Interfaces.ILockchartActions>();
        private ElvoTor.Actions.Interfaces.ICLIQAPIActions CLIQAPIActions => ElvoTor.Utils.DependencyInjection.ServiceLocator.Current.GetService<ElvoTor.Actions.Interfaces.ICLIQAPIActions>();
        private IConfigurationService ConfigurationService => ElvoTor.Utils.DependencyInjection.ServiceLocator.Current.GetService<IConfigurationService>();
        private ElvoTor.Utils.Keys.KeyDetector KeyDetector { get; } = new ElvoTor.Utils.Keys.KeyDetector();

        /// <summary>
        /// Full key and cylinder lists of the current system, as the services return them; the
        /// axes show these items (or the part the open nodes and the search leave visible).
        /// </summary>
        private ObservableCollection<KeyListItemAdapter> KeyList { get; set; } = new ObservableCollection<KeyListItemAdapter>();
        /// <summary>
        /// RefreshKeyList and the cylinder refresh replace these collections wholesale. The axes
        /// receive copies, so later changes to these lists show only after another refresh or move
        /// rebuild.
        /// </summary>
        private ObservableCollection<CylinderListItemAdapter> CylinderList { get; set; } = new ObservableCollection<CylinderListItemAdapter>();

        /// <summary>
        /// Set by the lockchart control once it is ready. The first time, the saved flipped state,
        /// splitters and legend are restored, both lists are loaded and key detection starts.
        /// </summary>
        public ILockchartController LockchartController
        {
            get { return this.lockchartController; }
            set
            {
                // The first flag is read before the assignment. Only a non-null value set while
                // the field was still null runs the setup. For example, setting null, then A, then
                // B runs the setup once, for A: the null returns early and leaves the field null,
                // and B finds the field already set.
                bool first = this.lockchartController == null;
                this.lockchartController = value;
                if (!first || value == null) return;
                // The flipped state is applied first because RefreshListColumns and
                // RefreshFilteredLists both read Flipped to decide which axis gets keys and which
                // gets cylinders.
                value.SetInitialFlippedState(UserConfigurationService.UserConfiguration.Lockchart.Flipped);
                this.SplitterLeft = UserConfigurationService.UserConfiguration.Lockchart.SplitterLeft;
                this.SplitterTop = UserConfigurationService.UserConfiguration.Lockchart.SplitterTop;
                this.HeaderLegendExpanded = UserConfigurationService.UserConfiguration.Lockchart.HeaderExpanded;
                // Columns come before the lists, so each axis has its columns when its items
                // arrive. Key detection is resumed only after both lists are loaded.
                this.RefreshListColumns();
                this.RefreshFilteredLists();
                this.ResumeKeyDetection();
            }
        }

        /// <summary>
        /// The lockchart control reads the accesses through DataProvider and changes them through
        /// DataEditor.
        /// </summary>
        public ILockchartDataProvider DataProvider { get; } = new ElvoTor.Utils.Lockchart.LockchartAccessesDataProvider();
        /// <summary>
        /// Created once per view model and exposed read-only, so the control always talks to the
        /// same provider and editor instances.
        /// </summary>
        public ILockchartDataEditor DataEditor { get; } = new ElvoTor.Utils.Lockchart.LockchartAccessesDataEditor();

        /// <summary>
        /// These setters raise Changed on each assignment. Code that writes the backing field
        /// directly has to call Changed itself, as the OnMovedInList handlers do.
        /// </summary>
        public ObservableCollection<object> VerticalItems { get { return this.verticalItems; } set { this.verticalItems = value; this.Changed(nameof(this.VerticalItems)); } }
        public ObservableCollection<object> HorizontalItems { get { return this.horizontalItems; } set { this.horizontalItems = value; this.Changed(nameof(this.HorizontalItems)); } }
        public object SelectedVerticalItem { get { return this.selectedVerticalItem; } set { this.selectedVerticalItem = value; this.Changed(nameof(this.SelectedVerticalItem)); } }
        public object SelectedHorizontalItem { get { return this.selectedHorizontalItem; } set { this.selectedHorizontalItem = value; this.Changed(nameof(this.SelectedHorizontalItem)); } }
        public ColumnsDataModel VerticalColumns { get { return this.verticalColumns; } set { this.verticalColumns = value; this.Changed(nameof(this.VerticalColumns)); } }
        public ColumnsDataModel HorizontalColumns { get { return this.horizontalColumns; } set { this.horizontalColumns = value; this.Changed(nameof(this.HorizontalColumns)); } }

        /// <summary>
        /// The lockchart has two edit modes, so cylinder edit mode is the opposite of key edit mode.
        /// </summary>
        public bool EditModeKeys { get { return this.editModeKeys; } set { this.editModeKeys = value; this.Changed(nameof(this.EditModeKeys)); this.Changed(nameof(this.EditModeCylinders)); this.Changed(nameof(this.ApplyDKChangesVisible)); this.Changed(nameof(this.ApplyDKChangesVisible2)); } }
        /// <summary>
        /// Writing EditModeCylinders goes through EditModeKeys, so both flags and the two
        /// apply-button visibilities notify together. For example, setting EditModeCylinders to
        /// true sets editModeKeys to false.
        /// </summary>
        public bool EditModeCylinders { get { return !this.editModeKeys; } set { this.EditModeKeys = !value; } }
        public bool BlinkingEditMode { get { return this.blinkingEditMode; } set { this.blinkingEditMode = value; this.Changed(nameof(this.BlinkingEditMode)); } }
        public bool HeaderLegendExpanded { get { return this.headerLegendExpanded; } set { this.headerLegendExpanded = value; this.Changed(nameof(this.HeaderLegendExpanded)); } }
        public bool TopButtonsVisible { get { return this.topButtonsVisible; } set { this.topButtonsVisible = value; this.Changed(nameof(this.TopButtonsVisible)); } }
        public bool IsLowResolution { get { return this.isLowResolution; } set { this.isLowResolution = value; this.Changed(nameof(this.IsLowResolution)); } }

        /// <summary>
        /// The apply-dynamic-key button shows in key edit mode: in the header row at normal
        /// resolution, in the second row at low resolution.
        /// </summary>
        public bool ApplyDKChangesVisible => this.EditModeKeys && !this.IsLowResolution;
        /// <summary>
        /// At most one of the two visibilities is true at a time, and both are false outside key
        /// edit mode. IsLowResolution raises no change notification for them itself.
        /// </summary>
        public bool ApplyDKChangesVisible2 => this.EditModeKeys && this.IsLowResolution;

        /// <summary>
        /// The default All makes RefreshFilteredLists reload both keys and cylinders.
        /// </summary>
        private SelectionKeyCylinderType selectedFilterTarget = SelectionKeyCylinderType.All;
        public SelectionKeyCylinderType SelectedFilterTarget { get { return this.selectedFilterTarget; } set { this.selectedFilterTarget = value; this.Changed(nameof(this.SelectedFilterTarget)); } }
        /// <summary>
        /// These two are plain auto-properties without change notification. They are only read when
        /// RefreshFilteredLists or RefreshKeyList runs.
        /// </summary>
        public SelectionKeyCylinderStates SelectedFilterStates { get; set; } = SelectionKeyCylinderStates.AllElements;
        public SelectionStructure SelectedFilterStructure { get; set; } = SelectionStructure.CLIQStructure;

        #endregion

        #region Methods

        /// <summary>
        /// Commands and timers are set up before subscribing, so no message handler runs against
        /// objects that are not yet created.
        /// </summary>
        public override void DeferredConstructor()
        {
            InitializeCommands();
            InitializeTimers();
            SubscribeToMessages();
        }

        /// <summary>
        /// Unsubscribing comes first, so no message can restart work while key detection is paused
        /// and the base class is disposed.
        /// </summary>
        public override void Dispose()
        {
            UnsubscribeFromMessages();
            PauseKeyDetection();
            base.Dispose();
        }

        /// <summary>
        /// Every Subscribe here has a matching Unsubscribe in UnsubscribeFromMessages, including
        /// both OnMovedInList overloads. A new subscription needs its partner added there too, or
        /// the handler stays registered after Dispose.
        /// </summary>
        private void SubscribeToMessages()
        {
            MessageManager.Subscribe<RefreshListLockchartMessage>(OnRefreshListMessage, false);
            MessageManager.Subscribe<ColumnsChangedMessage>(OnColumnsChanged, false);
            MessageManager.Subscribe<KeyScannedLockchartMessage>(OnUpdateKeyForLockchart, false);
            MessageManager.Subscribe<RefreshLockchartRequestMessage>(OnRefreshLockchartMessage, false);
            MessageManager.Subscribe<FocusToLockchartRequestMessage>(OnFocusToLockchartRequest, false);
            MessageManager.Subscribe<RefreshCylinderListLockchartMessage>(OnRefreshCylinderListForLockchartMesage, false);
            MessageManager.Subscribe<KeyLineCreatedMessage>(OnKeyLineCreated, false);
            MessageManager.Subscribe<KeyLineDeletedMessage>(OnKeyLineDeleted, false);
            MessageManager.Subscribe<KeyLineUpdatedMessage>(OnKeyLineUpdated, false);
            MessageManager.Subscribe<KeyGroupUpdatedMessage>(OnKeyGroupUpdated, false);
            MessageManager.Subscribe<ElectronicKeyUpdatedMessage>(OnElectronicKeyUpdated, false);
            MessageManager.Subscribe<MechanicalKeyDeletedMessage>(OnMechanicalKeyDeleted, false);
            MessageManager.Subscribe<MechanicalKeyCreatedMessage>(OnMechanicalKeyCreated, false);
            MessageManager.Subscribe<MechanicalKeyUpdatedMessage>(OnMechanicalKeyUpdated, false);
            MessageManager.Subscribe<MechanicalKeyUpdatedForLockchartMessage>(OnMechanicalKeyUpdatedForLockchart, false);
            MessageManager.Subscribe<MultipleMechanicalKeyCreatedMessage>(OnMultipleMechanicalKeyCreated, false);
            MessageManager.Subscribe<CylinderUpdatedMessage>(OnCylinderUpdated, false);
            MessageManager.Subscribe<CylinderCreatedMessage>(OnCylinderCreated, false);
            MessageManager.Subscribe<CylinderDeletedMessage>(OnCylinderDeleted, false);
            MessageManager.Subscribe<MultipleCylinderCreatedMessage>(OnMultipleCylinderCreated, false);
            MessageManager.Subscribe<CylinderGroupCreatedMessage>(OnCylinderGroupCreated, false);
            MessageManager.Subscribe<CylinderUpdatedForLockchartMessage>(OnCylinderUpdatedForLockchart, false);
            MessageManager.Subscribe<CylinderGroupDeletedMessage>(OnCylinderGroupDeleted, false);
            MessageManager.Subscribe<CylinderGroupUpdatedMessage>(OnCylinderGroupUpdated, false);
            // The main window size handler and the job notification handler follow a different
            // naming pattern but are registered and removed the same way as the others.
            MessageManager.Subscribe<MainWindowSizeChangedMessage>(LockchartManager_MainWindowSizeChanged, false);
            MessageManager.Subscribe<DynamicKeyJobElementStatusChangedMessage>(OnDynamicKeyJobElementStatusChanged, false);
            MessageManager.Subscribe<PauseLockchartKeyDetectorRequestMessage>(OnPauseLockchartKeyDetectorRequest, false);
            MessageManager.Subscribe<ResumeLockchartKeyDetectorRequestMessage>(OnResumeLockchartKeyDetectorRequest, false);
            MessageManager.Subscribe<KeyDetectedInKeyListMessage>(OnKeyDetectedInKeyList, false);
            MessageManager.Subscribe<RefreshJobNotificationsMessage>(LockchartManager_JobNotificationChanged, false);
            MessageManager.Subscribe<CylinderMovedInListMessage>(OnMovedInList, false);
            MessageManager.Subscribe<KeyGroupMovedInListMessage>(OnMovedInList, false);
            MessageManager.Subscribe<ProgrammingKeyMessage>(OnProgrammingKey, false);
            MessageManager.Subscribe<ReportRangeChangedMessage>(OnReportRangeChangedMessage, false);
        }

        private void UnsubscribeFromMessages()
        {
            MessageManager.Unsubscribe<RefreshListLockchartMessage>(OnRefreshListMessage);
            MessageManager.Unsubscribe<ColumnsChangedMessage>(OnColumnsChanged);
            MessageManager.Unsubscribe<KeyScannedLockchartMessage>(OnUpdateKeyForLockchart);
            MessageManager.Unsubscribe<RefreshLockchartRequestMessage>(OnRefreshLockchartMessage);
            MessageManager.Unsubscribe<FocusToLockchartRequestMessage>(OnFocusToLockchartRequest);
            MessageManager.Unsubscribe<RefreshCylinderListLockchartMessage>(OnRefreshCylinderListForLockchartMesage);
            MessageManager.Unsubscribe<KeyLineCreatedMessage>(OnKeyLineCreated);
            MessageManager.Unsubscribe<KeyLineDeletedMessage>(OnKeyLineDeleted);
            MessageManager.Unsubscribe<KeyLineUpdatedMessage>(OnKeyLineUpdated);
            MessageManager.Unsubscribe<KeyGroupUpdatedMessage>(OnKeyGroupUpdated);
            MessageManager.Unsubscribe<ElectronicKeyUpdatedMessage>(OnElectronicKeyUpdated);
            MessageManager.Unsubscribe<MechanicalKeyDeletedMessage>(OnMechanicalKeyDeleted);
            MessageManager.Unsubscribe<MechanicalKeyCreatedMessage>(OnMechanicalKeyCreated);
            MessageManager.Unsubscribe<MechanicalKeyUpdatedMessage>(OnMechanicalKeyUpdated);
            MessageManager.Unsubscribe<MechanicalKeyUpdatedForLockchartMessage>(OnMechanicalKeyUpdatedForLockchart);
            MessageManager.Unsubscribe<MultipleMechanicalKeyCreatedMessage>(OnMultipleMechanicalKeyCreated);
            MessageManager.Unsubscribe<CylinderUpdatedMessage>(OnCylinderUpdated);
            MessageManager.Unsubscribe<CylinderCreatedMessage>(OnCylinderCreated);
            MessageManager.Unsubscribe<CylinderDeletedMessage>(OnCylinderDeleted);
            MessageManager.Unsubscribe<MultipleCylinderCreatedMessage>(OnMultipleCylinderCreated);
            MessageManager.Unsubscribe<CylinderGroupCreatedMessage>(OnCylinderGroupCreated);
            MessageManager.Unsubscribe<CylinderUpdatedForLockchartMessage>(OnCylinderUpdatedForLockchart);
            MessageManager.Unsubscribe<CylinderGroupDeletedMessage>(OnCylinderGroupDeleted);
            MessageManager.Unsubscribe<CylinderGroupUpdatedMessage>(OnCylinderGroupUpdated);
            MessageManager.Unsubscribe<MainWindowSizeChangedMessage>(LockchartManager_MainWindowSizeChanged);
            MessageManager.Unsubscribe<DynamicKeyJobElementStatusChangedMessage>(OnDynamicKeyJobElementStatusChanged);
            MessageManager.Unsubscribe<PauseLockchartKeyDetectorRequestMessage>(OnPauseLockchartKeyDetectorRequest);
            MessageManager.Unsubscribe<ResumeLockchartKeyDetectorRequestMessage>(OnResumeLockchartKeyDetectorRequest);
            MessageManager.Unsubscribe<KeyDetectedInKeyListMessage>(OnKeyDetectedInKeyList);
            MessageManager.Unsubscribe<RefreshJobNotificationsMessage>(LockchartManager_JobNotificationChanged);
            MessageManager.Unsubscribe<CylinderMovedInListMessage>(OnMovedInList);
            MessageManager.Unsubscribe<KeyGroupMovedInListMessage>(OnMovedInList);
            MessageManager.Unsubscribe<ProgrammingKeyMessage>(OnProgrammingKey);
            MessageManager.Unsubscribe<ReportRangeChangedMessage>(OnReportRangeChangedMessage);
        }

        /// <summary>
        /// Other parts of the program can stop and restart this lockchart's key detection through
        /// these two request messages.
        /// </summary>
        private void OnPauseLockchartKeyDetectorRequest(PauseLockchartKeyDetectorRequestMessage message)
        {
            this.PauseKeyDetection();
        }

        private void OnResumeLockchartKeyDetectorRequest(ResumeLockchartKeyDetectorRequestMessage message)
        {
            this.ResumeKeyDetection();
        }

        /// <summary>
        /// A key detected by the key list releases the key this lockchart is editing. The message's
        /// key is passed on as it is.
        /// </summary>
        private void OnKeyDetectedInKeyList(KeyDetectedInKeyListMessage message)
        {
            this.ReleaseKeyBeingEdited(message.Key);
        }

		#region ReactionToEmergedKeys

        /// <summary>
        /// A new key line is added through the service, and a plain refresh follows. Unlike a
        /// deletion, this needs no reset of the key list data.
        /// </summary>
        private void OnKeyLineCreated(KeyLineCreatedMessage message)
        {
            this.keySearchIndex = 0;
			KeyListLockchartService.SetDataMode(this.KeyList, KeyListDataMode.Normal);

            KeyListLockchartService.CreateKeyLine(new KeyListItemKeyLineAdapter(message.KeyLine));

            this.OnRefreshListMessage(new RefreshListLockchartMessage());
		}

        /// <summary>
        /// Deletions also call ResetKeyListData(true) before the refresh, so the next read of the
        /// current system's keys starts from fresh data.
        /// </summary>
        private void OnKeyLineDeleted(KeyLineDeletedMessage message)
        {
            this.keySearchIndex = 0;
			KeyListLockchartService.SetDataMode(this.KeyList, KeyListDataMode.Normal);
            KeyListLockchartService.DeleteKeyLine(message.KeyLine);

            this.ResetKeyListData(true);
            this.OnRefreshListMessage(new RefreshListLockchartMessage());
		}

        /// <summary>
        /// The refresh message carries the updated key line's ID and the KeyLine type, where
        /// creation and deletion send a message without arguments.
        /// </summary>
        private void OnKeyLineUpdated(KeyLineUpdatedMessage message)
        {
            this.keySearchIndex = 0;
			KeyListLockchartService.SetDataMode(this.KeyList, KeyListDataMode.Normal);

            KeyListItemKeyLineAdapter updatedKeyLine = new KeyListItemKeyLineAdapter(message.KeyLine);

            KeyListLockchartService.UpdateEntity(updatedKeyLine, KeyListItemType.KeyLine);

            this.OnRefreshListMessage(new RefreshListLockchartMessage(updatedKeyLine.ID.ID, KeyListItemType.KeyLine, false, null));
        }

        /// <summary>
        /// A newly created mechanical key goes to the service as a new adapter, followed by a plain
        /// refresh.
        /// </summary>
        private void OnMechanicalKeyCreated(MechanicalKeyCreatedMessage message)
        {
            this.keySearchIndex = 0;
			KeyListLockchartService.SetDataMode(this.KeyList, KeyListDataMode.Normal);

            KeyListLockchartService.CreateMechanicalKey(new KeyListItemMechanicalKeyAdapter(message.MechanicalKey));
            this.OnRefreshListMessage(new RefreshListLockchartMessage());
        }

        private void OnMechanicalKeyDeleted(MechanicalKeyDeletedMessage message)
        {
            this.keySearchIndex = 0;
			KeyListLockchartService.SetDataMode(this.KeyList, KeyListDataMode.Normal);

            KeyListLockchartService.DeleteMechanicalKey(message.MechanicalKey);

            this.ResetKeyListData(true);
            this.OnRefreshListMessage(new RefreshListLockchartMessage());
        }

        private void OnMechanicalKeyUpdated(MechanicalKeyUpdatedMessage message)
        {
            // This consumes the one-shot flag that OnMechanicalKeyUpdatedForLockchart sets.
            if (this.skipNextMechanicalKeyUpdate)
            {
                this.skipNextMechanicalKeyUpdate = false;
                return;
            }

            this.keySearchIndex = 0;
			KeyListLockchartService.SetDataMode(this.KeyList, KeyListDataMode.Normal);

            KeyListItemMechanicalKeyAdapter mechanicalKey = new KeyListItemMechanicalKeyAdapter(message.MechanicalKey);
            KeyListLockchartService.UpdateEntity(mechanicalKey, KeyListItemType.MechanicalKey);
            this.OnRefreshListMessage(new RefreshListLockchartMessage());

            // The selection gets a second adapter built from the message, not the one just passed
            // to UpdateEntity.
            this.OnListSelectionChanged(new KeyListItemMechanicalKeyAdapter(message.MechanicalKey));
        }

        private void OnMechanicalKeyUpdatedForLockchart(MechanicalKeyUpdatedForLockchartMessage message)
        {
            // The flag is set before this handler's own refresh, so only the next
            // MechanicalKeyUpdatedMessage is ignored. The lockchart has already applied the change
            // here, including moving the key from the old key line to the new one.
            this.skipNextMechanicalKeyUpdate = true;
            this.keySearchIndex = 0;
			KeyListLockchartService.SetDataMode(this.KeyList, KeyListDataMode.Normal);
            KeyListLockchartService.UpdateEntity(new KeyListItemMechanicalKeyAdapter(message.MechanicalKey), KeyListItemType.MechanicalKey);
            // Both key line IDs come from the message, so the service can move the key from its
            // old key line to the new one.
            KeyListLockchartService.UpdateMechanicalKeyFromKeyLine(message.IDOldKeyLine, message.IDNewKeyLine);
            this.OnRefreshListMessage(new RefreshListLockchartMessage());
        }

        private void OnMultipleMechanicalKeyCreated(MultipleMechanicalKeyCreatedMessage message)
        {
            this.keySearchIndex = 0;
			KeyListLockchartService.SetDataMode(this.KeyList, KeyListDataMode.Normal);

            // Only the last key in the list is passed to the service, which reopens its key line
            // and so shows every key of the batch. An empty list adds nothing, and the refresh is
            // still sent.
            if (message.MechanicalKeys.Count > 0)
                KeyListLockchartService.CreateMechanicalKey(new KeyListItemMechanicalKeyAdapter(message.MechanicalKeys[message.MechanicalKeys.Count - 1]));

            this.OnRefreshListMessage(new RefreshListLockchartMessage());
        }

        /// <summary>
        /// Start and end of programming are both handled here. The state is stored first, and the
        /// key selection is saved on start and restored on end.
        /// </summary>
        private void OnProgrammingKey(ProgrammingKeyMessage message)
        {
            this.programmingKey = message.ProgrammingKey;

            if (message.ProgrammingKey)
            {
                // Unflipped means keys are on the vertical axis. The cast requires the selected
                // item on the keys axis to be a KeyListItemAdapter or null.
                if (!this.LockchartController.Flipped)
                    this.keySelectedBeforeProgramming = (KeyListItemAdapter)this.SelectedVerticalItem;
                else
                    this.keySelectedBeforeProgramming = (KeyListItemAdapter)this.SelectedHorizontalItem;
            }
            else
            {
                if (!this.LockchartController.Flipped)
                {
                    // The key is found again by ID among the rebuilt axis items. If no key was
                    // saved, the ?. makes the comparison false for every item, so Find returns
                    // null and the selection is cleared. The same happens when the key is no
                    // longer listed.
                    this.SelectedVerticalItem = this.verticalItems.OfType<KeyListItemAdapter>().ToList().Find(k => k.ID.ID == this.keySelectedBeforeProgramming?.ID.ID);
                }
                else
                {
                    this.SelectedHorizontalItem = this.horizontalItems.OfType<KeyListItemAdapter>().ToList().Find(k => k.ID.ID == this.keySelectedBeforeProgramming?.ID.ID);
                }
            }
        }
		#endregion ReactionToEmergedKeys
		

        #region ReactionToListsChanges

        /// <summary>
        /// After a cylinder moves, the cylinder axis is rebuilt from the full CylinderList in its
        /// current order. The axis then shows every cylinder, whatever the search had filtered.
        /// </summary>
        private void OnMovedInList(CylinderMovedInListMessage message)
        {
            int count;

            // Cylinders are on the horizontal axis unless the lockchart is flipped. The key group
            // handler below uses the inverse test.
            if (!this.LockchartController.Flipped)
            {
                // The backing field is replaced directly, so Changed is raised by hand after the
                // loop. Adding items to the new collection raises no change of the property
                // itself.
                this.horizontalItems = new ObservableCollection<object>();

                for (count = 0; count < this.CylinderList.Count; count++)
                    this.horizontalItems.Add(this.CylinderList[count]);

                this.Changed(nameof(this.HorizontalItems));
            }
            else
            {
                this.verticalItems = new ObservableCollection<object>();

                for (count = 0; count < this.CylinderList.Count; count++)
                    this.verticalItems.Add(this.CylinderList[count]);

                this.Changed(nameof(this.VerticalItems));
            }
        }

        /// <summary>
        /// This mirrors the cylinder move for keys. The keys axis is rebuilt from the full KeyList,
        /// dropping any search filtering.
        /// </summary>
        private void OnMovedInList(KeyGroupMovedInListMessage message)
        {
            int count;

            // The two technical log entries bracket the rebuild of the keys axis.
            LogManager.LogTechnical("1");

            if (this.LockchartController.Flipped)
            {
                this.horizontalItems = new ObservableCollection<object>();

                for (count = 0; count < this.KeyList.Count; count++)
                    this.horizontalItems.Add(this.KeyList[count]);

                this.Changed(nameof(this.HorizontalItems));
            }
            else
            {
                this.verticalItems = new ObservableCollection<object>();

                for (count = 0; count < this.KeyList.Count; count++)
                    this.verticalItems.Add(this.KeyList[count]);

                this.Changed(nameof(this.VerticalItems));
            }

            LogManager.LogTechnical("2");
        }

        /// <summary>
        /// Nothing is reloaded here. Raising Changed for both column models makes bound controls
        /// read the columns again, so job status shown in them can update.
        /// </summary>
        private void OnDynamicKeyJobElementStatusChanged(DynamicKeyJobElementStatusChangedMessage message)
        {
            this.Changed(nameof(this.VerticalColumns));
            this.Changed(nameof(this.HorizontalColumns));
        }
		#endregion ReactionToListsChanges

		#region EntitiesChanges

        /// <summary>
        /// Key group updates also select the updated group, using the adapter just passed to the
        /// service.
        /// </summary>
        private void OnKeyGroupUpdated(KeyGroupUpdatedMessage message)
        {
            this.keySearchIndex = 0;
			KeyListLockchartService.SetDataMode(this.KeyList, KeyListDataMode.Normal);

            KeyListItemKeyGroupAdapter updatedKeyGroup = new KeyListItemKeyGroupAdapter(message.KeyGroup);
            KeyListLockchartService.UpdateEntity(updatedKeyGroup, KeyListItemType.KeyGroup);

            this.OnRefreshListMessage(new RefreshListLockchartMessage(updatedKeyGroup.ID.ID, KeyListItemType.KeyGroup, false, null));

            this.OnListSelectionChanged(updatedKeyGroup);
        }

        private void OnElectronicKeyUpdated(ElectronicKeyUpdatedMessage message)
        {
            this.keySearchIndex = 0;
            // The flag is cleared at the end of the method, after the refresh and the selection
            // change it covers.
            this.updatingElectronicKey = true;
			KeyListLockchartService.SetDataMode(this.KeyList, KeyListDataMode.Normal);

            KeyListItemElectronicKeyAdapter updatedElectronicKey = new KeyListItemElectronicKeyAdapter(message.ElectronicKey);

            KeyListLockchartService.UpdateEntity(updatedElectronicKey, KeyListItemType.ElectronicKey);
            // The requery runs on a background task that is not awaited, so the refresh and
            // selection below can run before the commands are requeried.
            Task task = this.RequeryCommandsAsync(true);

            this.OnRefreshListMessage(new RefreshListLockchartMessage(updatedElectronicKey.ID.ID, KeyListItemType.ElectronicKey, false, null));

            this.OnListSelectionChanged(updatedElectronicKey);

            this.updatingElectronicKey = false;
        }
		#endregion EntitiesChanges

        #region Lists and key programming

        private void RefreshLockchart()
        {
            // Without a controller there is nothing to repaint, so the call is skipped.
            if (this.LockchartController != null)
                this.LockchartController.Repaint();
        }

        /// <summary>
        /// On key removal the blinking of the edit mode stops and the chart is repainted.
        /// </summary>
        private void StopBlinkingAndRefresh()
        {
            // The timer is stopped before the flag is cleared and the chart is repainted.
            this.blinkTimer.Stop();
            this.BlinkingEditMode = false;
            this.RefreshLockchart();
        }

        /// <summary>
        /// Resets the key list data of the current system, so the next read gets it fresh.
        /// </summary>
        private void ResetKeyListData(bool forceReload)
        {
            // Only the current system's key data is reset. forceReload is passed straight to the
            // service, and the key line and mechanical key deletions pass true.
            KeyListLockchartService.Reset(ElvoTor.Context.ProgramContext.Current.System.CurrentSystem.ID, forceReload);
        }

        /// <summary>
        /// An updated key may have gained or lost pending jobs, so the commands that depend on
        /// them (apply dynamic key changes) are asked again on the UI thread.
        /// </summary>
        private Task RequeryCommandsAsync(bool requeryCommands)
        {
            // The work goes to a pool thread, and Dispatcher.Invoke brings
            // InvalidateRequerySuggested back onto the UI thread. With false, the task completes
            // without doing anything.
            return Task.Run(() =>
            {
                if (requeryCommands)
                    System.Windows.Application.Current.Dispatcher.Invoke(new System.Action(System.Windows.Input.CommandManager.InvalidateRequerySuggested));
            });
        }

        /// <summary>
        /// Reloads the lists the filter target names with the selected states and structure and
        /// shows them on their axes: keys on the vertical axis, cylinders on the horizontal one,
        /// swapped when flipped.
        /// </summary>
        private void RefreshFilteredLists()
        {
            // Each target reloads its own list. Key reloads only keys, Cylinder only cylinders,
            // and All reloads both: keys first, then cylinders.
            if (this.SelectedFilterTarget == SelectionKeyCylinderType.Key || this.SelectedFilterTarget == SelectionKeyCylinderType.All)
                this.RefreshKeyList();

            if (this.SelectedFilterTarget == SelectionKeyCylinderType.Cylinder || this.SelectedFilterTarget == SelectionKeyCylinderType.All)
                this.OnRefreshCylinderListForLockchartMesage(new RefreshCylinderListLockchartMessage());
        }

        private void RefreshKeyList()
        {
            // KeyList is replaced by the service's result for the current system, filtered by the
            // selected states and structure. The search source then points at the new list, and
            // the axis gets a copy of it.
            this.KeyList = KeyListLockchartService.GetKeyListBySystem(ElvoTor.Context.ProgramContext.Current.System.CurrentSystem.ID, this.SelectedFilterStates, false, this.SelectedFilterStructure);
            this.SearchContext.SetSourceData(this.KeyList);
            if (!this.LockchartController.Flipped)
                this.VerticalItems = new ObservableCollection<object>(this.KeyList);
            else
                this.HorizontalItems = new ObservableCollection<object>(this.KeyList);
        }

        /// <summary>
        /// Points both searches at the current full lists before a search runs again.
        /// </summary>
        private void UpdateRepresentationSearchFilter(bool resetSearch)
        {
            // The first search works on keys and the second on cylinders. Both are pointed at the
            // current full lists, then the search can be reset.
            this.SearchContext.SetSourceData(this.KeyList);
            this.SearchContext2.SetSourceData(this.CylinderList);
            if (resetSearch)
                this.OnResetSearch();
        }

        /// <summary>
        /// Reads the user's key and cylinder columns again; keys go with the vertical axis unless
        /// the lockchart is flipped.
        /// </summary>
        private void RefreshListColumns()
        {
            // The key columns are stored in Columns, which is shared with the base class. The
            // cylinder columns are kept only on their axis.
            int idSystem = ElvoTor.Context.ProgramContext.Current.System.CurrentSystem.ID;
            int idUser = ElvoTor.Context.ProgramContext.Current.Authentication.AuthenticatedUser.ID;
            this.Columns = ColumnsActions.GetColumnsByUser(ColumnsSection.LockchartKeys, idSystem, idUser);
            ColumnsDataModel cylinderColumns = ColumnsActions.GetColumnsByUser(ColumnsSection.LockchartCylinders, idSystem, idUser);
            // Flipped gives the vertical axis the cylinder columns and the horizontal axis the key
            // columns. Unflipped gives the reverse, with keys vertical.
            this.VerticalColumns = this.LockchartController.Flipped ? cylinderColumns : this.Columns;
            this.HorizontalColumns = this.LockchartController.Flipped ? this.Columns : cylinderColumns;
        }

        /// <summary>
        /// The keys, the first entity of the lockchart, are on the vertical axis unless flipped.
        /// </summary>
        private bool IsFirstEntityActive()
        {
            // This needs LockchartController to be set, as all the Flipped checks here do.
            return !this.LockchartController.Flipped;
        }

        /// <summary>
        /// Changes are applied in key edit mode, to the key being edited or, with a remote licence,
        /// through the controller.
        /// </summary>
        private bool IsApplyDKChangesAllowed()
        {
            // For example, key edit mode with no key being edited is still allowed when
            // RemoteLicensed is true. Cylinder edit mode is never allowed.
            return this.EditModeKeys && (ElvoTor.Context.ProgramContext.Current.Lockchart.KeyBeingEdited != null || this.RemoteLicensed);
        }

        /// <summary>
        /// Programs one pending job of a dynamic key into the inserted key, with the alert
        /// manager as progress. Marks the inserted key as handled, so it is not programmed again
        /// until it is removed.
        /// </summary>
        private void ProgramPendingJob(ElvoTor.DataModel.Job job)
        {
            ElvoTor.DataModel.ElectronicKey key = job.ElectronicKey;
            try
            {
                // The context flag is set inside the try and cleared in the finally, so it is
                // reset and the refresh request is still sent even when programming throws.
                ElvoTor.Context.ProgramContext.Current.Lockchart.ProgrammingDynamicKeyAutomatically = true;
                this.insertedKeyProgrammed = true;
                // Only Authorizations, Validity and Schedule program anything. A job of any other
                // type leaves the key untouched, but the inserted key is still marked as
                // programmed and the refresh is still requested.
                switch (job.Type)
                {
                    case JobType.Authorizations:
                        LockchartActions.ApplyDynamicKeyAccessesChanges(key, true);
                        break;
                    case JobType.Validity:
                        this.ProgramKeyValidity(key, true);
                        break;
                    case JobType.Schedule:
                        this.ProgramKeySchedule(key, true);
                        break;
                }
            }
            finally
            {
                ElvoTor.Context.ProgramContext.Current.Lockchart.ProgrammingDynamicKeyAutomatically = false;
                // The refresh request goes out through MessageManager. This view model subscribes
                // to RefreshLockchartRequestMessage as well, so it also reaches
                // OnRefreshLockchartMessage here.
                MessageManager.Send(new RefreshLockchartRequestMessage());
            }
        }

        /// <summary>
        /// A key with no pending job gets its revalidation window renewed.
        /// </summary>
        private void RenewKeyRevalidation(ElvoTor.DataModel.ElectronicKey key)
        {
            // The key is marked as programmed before the revalidation call, so the mark stays even
            // if that call fails.
            this.insertedKeyProgrammed = true;
            this.ProgramKeyRevalidation(key, true);
        }

        /// <summary>
        /// With LOTs in use the inserted key carries the replacement tasks of the cylinders.
        /// </summary>
        private void ProgramReplacementKeyTasks()
        {
            this.insertedKeyProgrammed = true;
            // The replacement tasks are applied to the context's KeyBeingEdited, not to a key
            // passed in by the caller.
            this.ProcessReplacementKeyTasks(ElvoTor.Context.ProgramContext.Current.Lockchart.KeyBeingEdited, true);
        }

        #endregion
		
        #endregion
    }
}
