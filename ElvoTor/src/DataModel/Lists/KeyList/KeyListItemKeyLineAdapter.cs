/*
 * Wraps a KeyLine so it can appear as an expandable node in the key lists, reading Name, Marking,
 * AltMarking and Status straight from the underlying KeyLine and raising change notifications
 * through Changed. Clicking the node toggles it between Closed and Opened through one of four list
 * services, chosen by which list parameter the parameter manager currently holds. Lines with no
 * mechanical keys or key groups start in None and ignore clicks. The NodeState and
 * ClickNodeCommand overrides use this class's own private fields, so the base class's fields of
 * the same names are never set for this type.
 */
using ElvoTor.Commands.Updates;
using ElvoTor.DataModel.Validators;
using ElvoTor.DataModel.Validators.DataModel;
using ElvoTor.Managers.Messages.Interfaces;
using ElvoTor.Managers.Parameters.Interfaces;
using ElvoTor.Messages.List;
using ElvoTor.Parameters.HandOutIn;
using ElvoTor.Parameters.Lockchart;
using ElvoTor.Types.Keys;
using ElvoTor.Types.Lists;
using ElvoTor.Utils.Commands;
using ElvoTor.Utils.DependencyInjection;
using System.Windows.Input;

namespace ElvoTor.DataModel.Lists.KeyList
{

    /// <summary>
    /// Representation of KeyLine in list keys
    /// </summary>
    public class KeyListItemKeyLineAdapter : KeyListItemAdapter
    {

        /// <summary>
        /// Underlying keyline
        /// </summary>
        private KeyLine EKeyLine;

        /// <summary>
        /// KeyLine node state
        /// </summary>
        private ListNodeState ENodeState;

        /// <summary>
        /// Command executed on click node
        /// </summary>
        private ICommand EClickNodeCommand;

        /// <summary>
        /// Message manager
        /// </summary>
        private IMessageManager EMessageManager;
        /// <summary>
        /// Resolved from the service locator on first access and cached in EMessageManager for
        /// later calls.
        /// </summary>
        private IMessageManager MessageManager
        {
            get
            {
                if (EMessageManager == null) { EMessageManager = ServiceLocator.Current.GetService<IMessageManager>(); }
                return EMessageManager;
            }
        }

        /// <summary>
        /// Parameter manager
        /// </summary>
        private IParameterManager EParameterManager;
        /// <summary>
        /// Resolved lazily like MessageManager and read on every click to choose which list the
        /// node belongs to.
        /// </summary>
        private IParameterManager ParameterManager
        {
            get
            {
                if (EParameterManager == null) { EParameterManager = ServiceLocator.Current.GetService<IParameterManager>(); }
                return EParameterManager;
            }
        }



        /// <summary>
        /// Initializes instance.
        /// </summary>
        /// <param name="keyLine">underlying keyline</param>
        public KeyListItemKeyLineAdapter(KeyLine keyLine)
        {
            // EKeyLine must be assigned before GetNodeState runs, because that method reads the
            // line's key quantities; a null keyLine throws on the next line.
            EKeyLine = keyLine;
            IDSystem = keyLine.IDSystem;
            // Tagging the ID with KeyListItemType.KeyLine makes CompareTo order items first by
            // type and then by number, so a key line and another item type with the same number
            // never compare equal.
            ID = new KeyListItemID(KeyListItemType.KeyLine, keyLine.ID);
            NodeState = GetNodeState();
            // Writes EClickNodeCommand directly, so no Changed notification is raised while the
            // object is still being built.
            InitializeClickNodeCommand();
        }

        #region PROPERTIES

        /// <summary>
        /// Underlying keyline
        /// </summary>
        public KeyLine UnderlyingKeyLine => EKeyLine;

        /// <summary>
        /// Note state
        /// </summary>
        public override ListNodeState NodeState
        {
            get => ENodeState;
            set
            {
                // Returning early on an unchanged value keeps the toggle handlers and the
                // constructor from raising redundant notifications.
                if (ENodeState == value) { return; }
                ENodeState = value;
                Changed(nameof(this.NodeState));
            }
        }

        /// <summary>
        /// Name of keyline
        /// </summary>
        public override string Name
        {
            get => EKeyLine.Name;
            set
            {
                // An unchanged name skips both the update command and the notification.
                if (EKeyLine.Name == value) { return; }
                EKeyLine.Name = value;
                // Name is the only property here that runs an update command; Marking and
                // AltMarking change only the in-memory KeyLine. The command runs before Changed,
                // so listeners see the persisted value.
                new UpdateKeyLineCommand().Execute(EKeyLine);
                Changed(nameof(this.Name));
            }
        }

        /// <summary>
        /// Marking of keyline
        /// </summary>
        public override string Marking
        {
            get => EKeyLine.Marking;
            set
            {
                if (EKeyLine.Marking == value) { return; }
                EKeyLine.Marking = value;
                Changed(nameof(this.Marking));
            }
        }

        /// <summary>
        /// Alternative marking of keyline
        /// </summary>
        public override string AltMarking
        {
            get => EKeyLine.AltMarking;
            set
            {
                if (EKeyLine.AltMarking == value) { return; }
                EKeyLine.AltMarking = value;
                Changed(nameof(this.AltMarking));
            }
        }

        /// <summary>
        /// Command executed on click node
        /// </summary>
        public override ICommand ClickNodeCommand
        {
            get => EClickNodeCommand;
            set
            {
                // There is no equality check, so every assignment raises Changed, even when the
                // same command is assigned again.
                EClickNodeCommand = value;
                Changed(nameof(this.ClickNodeCommand));
            }
        }

        /// <summary>
        /// KeyLine status
        /// </summary>
        public override KeyStatus Status
        {
            // Status has no setter here; it always mirrors the current status of the underlying
            // KeyLine.
            get => EKeyLine.Status;
        }

        /// <summary>
        /// Returns the KeyLine adapter
        /// </summary>
        public override object Element => this;

        #endregion

        #region VALIDATION

        /// <summary>
        /// Validates keyline field.
        /// </summary>
        /// <param name="columnName">field to validate</param>
        /// <returns>validation result</returns>
        protected override CustomValidationResult Validate(string columnName)
        {
            switch (columnName)
            {
                // Name validation also takes the line's CreationMode into account; any column
                // other than these three gets a default CustomValidationResult.
                case nameof(this.Name): return new KeyLineValidator().ValidateName(Name, UnderlyingKeyLine.CreationMode);
                case nameof(this.Marking): return new KeyLineValidator().ValidateMarking(Marking);
                case nameof(this.AltMarking): return new KeyLineValidator().ValidateAltMarking(AltMarking);
                default: return new CustomValidationResult();
            }
        }

        #endregion

        #region NODE STATE

        /// <summary>
        /// Determine the initial state of node
        /// </summary>
        /// <returns></returns>
        private ListNodeState GetNodeState()
        {
            // For example, a line with MechanicalKeyQty 0 and KeyGroupQty 2 starts Closed and can
            // be expanded, while one with both quantities at 0 starts None and is treated as a
            // leaf.
            if (EKeyLine.MechanicalKeyQty > 0 || EKeyLine.KeyGroupQty > 0) { return ListNodeState.Closed; }
            return ListNodeState.None;
        }

        #endregion

        #region CLICK COMMAND

        /// <summary>
        /// Handle open node
        /// </summary>
        /// <param name="obj"></param>
        private void HandleOpenNode(object obj)
        {
            // A None node ignores clicks. A Closed node has its children opened by the service and
            // then becomes Opened; any other state closes the node and becomes Closed. The service
            // call comes before the state change.
            if (NodeState == ListNodeState.None) { return; }
            if (NodeState == ListNodeState.Closed)
            {
                KeyListService.OpenNode(this);
                NodeState = ListNodeState.Opened;
            }
            else
            {
                KeyListService.CloseNode(this);
                NodeState = ListNodeState.Closed;
            }
        }

        /// <summary>
        /// Handle lockchart open node
        /// </summary>
        /// <param name="param">is preview or single list</param>
        private void HandleLockchartOpenNode(object param)
        {
            if (NodeState == ListNodeState.None) { return; }
            if (NodeState == ListNodeState.Closed)
            {
                KeyListLockchartService.OpenNode(this);
                NodeState = ListNodeState.Opened;
                // A boolean true argument (single key list) stops after the toggle. Any other
                // argument, including null, also sends a refresh message carrying the line ID,
                // with the flag false on open.
                if (param is bool && (bool)param) { return; }  // true == keylist single
                MessageManager.Process(new RefreshListLockchartMessage(ID.ID, KeyListItemType.KeyLine, false, this));
            }
            else
            {
                KeyListLockchartService.CloseNode(this);
                NodeState = ListNodeState.Closed;
                if (param is bool && (bool)param) { return; }  // true == keylist single
                // The same refresh message is sent on close, with the flag set to true.
                MessageManager.Process(new RefreshListLockchartMessage(ID.ID, KeyListItemType.KeyLine, true, this));
            }
        }

        /// <summary>
        /// Handle handout open node
        /// </summary>
        private void HandleHandOutOpenNode()
        {
            // This follows the same None/Closed/Opened toggle as the default list, using the
            // hand-out service and taking no command argument.
            if (NodeState == ListNodeState.None) { return; }
            if (NodeState == ListNodeState.Closed)
            {
                KeyListHandOutService.OpenNode(this);
                NodeState = ListNodeState.Opened;
            }
            else
            {
                KeyListHandOutService.CloseNode(this);
                NodeState = ListNodeState.Closed;
            }
        }

        /// <summary>
        /// Handle handin open node
        /// </summary>
        private void HandleHandInOpenNode()
        {
            // Mirrors the hand-out handler, using the hand-in service instead.
            if (NodeState == ListNodeState.None) { return; }
            if (NodeState == ListNodeState.Closed)
            {
                KeyListHandInService.OpenNode(this);
                NodeState = ListNodeState.Opened;
            }
            else
            {
                KeyListHandInService.CloseNode(this);
                NodeState = ListNodeState.Closed;
            }

        }

        #endregion

        #region COMMANDS

        /// <summary>
        /// Initialize click node command
        /// </summary>
        private void InitializeClickNodeCommand()
        {
            EClickNodeCommand = new RelayCommand((obj) =>
            {
                // The parameters are checked in this order: hand-out, then hand-in, then
                // lockchart, with the plain key list as the fallback, so when several parameters
                // exist the first match wins. Only the lockchart handler uses the command
                // argument.
                if (ParameterManager.ExistsParameter<HandOutKeyListParameter>()) { HandleHandOutOpenNode(); }
                else if (ParameterManager.ExistsParameter<HandInKeyListParameter>()) { HandleHandInOpenNode(); }
                else if (ParameterManager.ExistsParameter<LockchartKeyListParameter>()) { HandleLockchartOpenNode(obj); }
                else { HandleOpenNode(obj); };
            }, null);
        }

        #endregion
    }

}
