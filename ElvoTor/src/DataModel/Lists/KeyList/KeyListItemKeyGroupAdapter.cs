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
    /// Representation of KeyGroup in list keys. Its children are the group's electronic keys.
    /// </summary>
    public class KeyListItemKeyGroupAdapter : KeyListItemAdapter
    {
        private KeyGroup EKeyGroup;

        private ListNodeState ENodeState;

        private ICommand EClickNodeCommand;

        private IMessageManager EMessageManager;

        private IMessageManager MessageManager
        {
            get
            {
                if (EMessageManager == null) { EMessageManager = ServiceLocator.Current.GetService<IMessageManager>(); }
                return EMessageManager;
            }
        }

        private IParameterManager EParameterManager;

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
        /// <param name="keyGroup">underlying key group</param>
        public KeyListItemKeyGroupAdapter(KeyGroup keyGroup)
        {
            EKeyGroup = keyGroup;
            IDSystem = keyGroup.IDSystem;
            ID = new KeyListItemID(KeyListItemType.KeyGroup, keyGroup.ID);
            // A key group without electronic keys has nothing to expand.
            NodeState = EKeyGroup.ElectronicKeyQty > 0 ? ListNodeState.Closed : ListNodeState.None;
            InitializeClickNodeCommand();
        }

        #region PROPERTIES

        /// <summary>
        /// Underlying key group
        /// </summary>
        public KeyGroup UnderlyingKeyGroup => EKeyGroup;

        public override ListNodeState NodeState
        {
            get => ENodeState;
            set
            {
                if (ENodeState == value) { return; }
                ENodeState = value;
                Changed(nameof(this.NodeState));
            }
        }

        /// <summary>
        /// Name of key group; a change is written back through UpdateKeyGroupCommand.
        /// </summary>
        public override string Name
        {
            get => EKeyGroup.Name;
            set
            {
                if (EKeyGroup.Name == value) { return; }
                EKeyGroup.Name = value;
                new UpdateKeyGroupCommand().Execute(EKeyGroup);
                Changed(nameof(this.Name));
            }
        }

        public override ICommand ClickNodeCommand
        {
            get => EClickNodeCommand;
            set
            {
                EClickNodeCommand = value;
                Changed(nameof(this.ClickNodeCommand));
            }
        }

        public override KeyStatus Status => EKeyGroup.Status;

        /// <summary>
        /// Returns the key group adapter
        /// </summary>
        public override object Element => this;

        #endregion

        protected override CustomValidationResult Validate(string columnName)
        {
            switch (columnName)
            {
                case nameof(this.Name): return new KeyGroupValidator().ValidateName(Name);
                default: return new CustomValidationResult();
            }
        }

        #region CLICK COMMAND

        private void HandleOpenNode(object obj)
        {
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
        /// A true bool argument means a single key list: only the node is toggled and no lockchart
        /// refresh message is sent.
        /// </summary>
        private void HandleLockchartOpenNode(object param)
        {
            if (NodeState == ListNodeState.None) { return; }
            if (NodeState == ListNodeState.Closed)
            {
                KeyListLockchartService.OpenNode(this);
                NodeState = ListNodeState.Opened;
                if (param is bool && (bool)param) { return; }
                MessageManager.Process(new RefreshListLockchartMessage(ID.ID, KeyListItemType.KeyGroup, false, this));
            }
            else
            {
                KeyListLockchartService.CloseNode(this);
                NodeState = ListNodeState.Closed;
                if (param is bool && (bool)param) { return; }
                MessageManager.Process(new RefreshListLockchartMessage(ID.ID, KeyListItemType.KeyGroup, true, this));
            }
        }

        private void HandleHandOutOpenNode()
        {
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

        private void HandleHandInOpenNode()
        {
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

        /// <summary>
        /// The list mode comes from whichever list parameter is registered, checked in the same
        /// order as for key lines: hand-out, hand-in, lockchart, then the plain list.
        /// </summary>
        private void InitializeClickNodeCommand()
        {
            EClickNodeCommand = new RelayCommand((obj) =>
            {
                if (ParameterManager.ExistsParameter<HandOutKeyListParameter>()) { HandleHandOutOpenNode(); }
                else if (ParameterManager.ExistsParameter<HandInKeyListParameter>()) { HandleHandInOpenNode(); }
                else if (ParameterManager.ExistsParameter<LockchartKeyListParameter>()) { HandleLockchartOpenNode(obj); }
                else { HandleOpenNode(obj); };
            }, null);
        }

        #endregion
    }
}
