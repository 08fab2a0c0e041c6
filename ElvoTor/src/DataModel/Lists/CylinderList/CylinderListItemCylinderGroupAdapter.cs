/*
 * Presents a cylinder group as a row in the same cylinder grid that holds cylinders, and lets that
 * row expand and collapse. The constructor works out the first node state from the group's
 * cylinder count, then builds the click command only for groups that can expand. On each click the
 * command checks which lockchart list parameter the parameter manager holds. It then sends the
 * click to the matching list service's OpenNode or CloseNode, flips NodeState and, for lockchart
 * lists, posts a refresh message. Services and managers are fetched from the service locator on
 * first use and kept in fields, while name edits are written to the group, saved through an update
 * command and announced through Changed.
 */
using ElvoTor.Commands.Updates;
using ElvoTor.DataModel.Validators;
using ElvoTor.DataModel.Validators.DataModel;
using ElvoTor.Managers.Messages.Interfaces;
using ElvoTor.Managers.Parameters.Interfaces;
using ElvoTor.Messages.List;
using ElvoTor.Parameters.Lockchart;
using ElvoTor.Services.Interfaces;
using ElvoTor.Types.Lists;
using ElvoTor.Utils.Commands;
using ElvoTor.Utils.DependencyInjection;
using System;
using System.Windows.Input;

namespace ElvoTor.DataModel.Lists.CylinderList
{
    public class CylinderListItemCylinderGroupAdapter : CylinderListItemAdapter
    {
        #region Private Properties

        private CylinderGroup underlyingCylinderGroup;
        /// <summary>
        /// These hide the base class's own nodeState and clickNodeCommand fields; the overrides
        /// below read and write these copies, and unlike the base setters they raise change
        /// notifications.
        /// </summary>
        private ListNodeState nodeState;
        private ICommand clickNodeCommand;
        /// <summary>
        /// Each service and manager field stays null until its property getter first asks
        /// ServiceLocator for it.
        /// </summary>
        private ICylinderListService cylinderListService;
        private ICylinderListLockchartService lockchartService;
        private ICylinderListCKeyLockchartService cKeyLockchartService;
        private ICylinderListChangeAccessesLockchartService changeAccessesLockchartService;
        private IParameterManager parameterManager;
        private IMessageManager messageManager;

        #endregion

        #region Constructor

        /// <summary>
        /// Cylinder list item adapter constructor with cylinder group as a parameter.
        /// </summary>
        /// <param name="cylinderGroup"></param>
        public CylinderListItemCylinderGroupAdapter(CylinderGroup cylinderGroup)
        {
            underlyingCylinderGroup = cylinderGroup;

            IDSystem = cylinderGroup.IDSystem;

            ID = new CylinderListItemID (CylinderListItemType.CylinderGroup, cylinderGroup.ID);

            // Set through the property so Changed can fire, and set before SetupdClickNodeCommand,
            // which reads NodeState and stops early when it is None.
            NodeState = GetNodeState();

            // For a group whose state is None the command is never built, so ClickNodeCommand
            // stays null and the row has nothing to click.
            SetupdClickNodeCommand();
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Property which contains underlying CylinderGroup 
        /// </summary>
        public CylinderGroup UnderlyingCylinderGroup
        {
            get
            {
                return underlyingCylinderGroup;
            }
        }

        /// <summary>
        /// State of the node. Could also be non existing.
        /// </summary>
        public override ListNodeState NodeState
        {
            get
            {
                return nodeState;
            }
            set
            {
                // The equality guard keeps repeated assignments of the same state from raising
                // extra Changed notifications.
                if (nodeState == value) return;
                nodeState = value;

                Changed(Strings.DataModel_Lists_NodeState);
            }
        }

        /// <summary>
        /// Property that gets or sets name of the cylinder group. Setter also updates 
        /// value in the underlying cylinder group.
        /// </summary>
        public override string Name
        {
            get
            {
                return underlyingCylinderGroup.Name;
            }
            set
            {
                // If the name is unchanged, the setter skips both the update command and the
                // notification, so writing back the same text saves nothing.
                if (underlyingCylinderGroup.Name == value) return;

                underlyingCylinderGroup.Name = value;

                // The group is changed first, so the update command runs on the new name;
                // listeners are told afterwards through Changed.
                new UpdateCylinderGroupCommand().Execute(UnderlyingCylinderGroup);

                Changed(Strings.DataModel_Name);
            }
        }

        /// <summary>
        /// Property that gets position of the adapter. Only gets because CylinderGroup position
        /// is implicitly configured in the createCylinderGroup task.
        /// </summary>
        public override int Position
        {
            get
            {
                // Only a getter is given, so the grid cannot move a group by editing this column.
                return underlyingCylinderGroup.Position;
            }
        }

        /// <summary>
        /// Property that gets type of the adapter.
        /// </summary>
        public override CylinderListItemTypeType Type
        {
            get
            {
                // Every group row reports type G, whatever the underlying group holds.
                return CylinderListItemTypeType.G;
            }
        }

        /// <summary>
        /// Property that gets or sets clickNodeCommand
        /// </summary>
        public override ICommand ClickNodeCommand
        {
            get
            {
                return clickNodeCommand;
            }
            set
            {
                clickNodeCommand = value;

                // Unlike the base setter this one notifies, so a command assigned after
                // construction still reaches any bound row.
                Changed(Strings.DataModel_Lists_ClickNodeCommand);
            }
        }

        /// <summary>
        /// <see cref="ICylinderListService"/>
        /// </summary>
        private ICylinderListService CylinderListService
        {
            get
            {
                // If the locator returns null, the field stays null and the lookup runs again on
                // the next access.
                if (cylinderListService == null )
                {
                    cylinderListService = ServiceLocator.Current.GetService<ICylinderListService>();
                }
                
                return cylinderListService;
            }
        }

        /// <summary>
        /// <see cref="ICylinderListLockchartService"/>
        /// </summary>
        private ICylinderListLockchartService CylinderListLockchartService
        {
            get
            {
                if ( lockchartService == null)
                {
                    lockchartService = ServiceLocator.Current.GetService<ICylinderListLockchartService>();
                }

                return lockchartService;
            }
        }

        /// <summary>
        /// <see cref="ICylinderListCKeyLockchartService"/>
        /// </summary>
        private ICylinderListCKeyLockchartService CylinderListCKeyLockchartService
        {
            get
            {
                if (cKeyLockchartService == null)
                {
                    cKeyLockchartService = ServiceLocator.Current.GetService<ICylinderListCKeyLockchartService>();
                }

                return cKeyLockchartService;
            }
        }

        /// <summary>
        /// <see cref="ICylinderListChangeAccessesLockchartService"/>
        /// </summary>
        private ICylinderListChangeAccessesLockchartService CylinderListChangeAccessesLockchartService
        {
            get
            {
                if (changeAccessesLockchartService == null)
                {
                    changeAccessesLockchartService = ServiceLocator.Current.GetService<ICylinderListChangeAccessesLockchartService>();
                }

                return changeAccessesLockchartService;
            }
        }

        /// <summary>
        /// <see cref="CylinderGroup.AccessesIndex"/>
        /// </summary>
        public override int AccessesIndex
        {
            get
            {
                return underlyingCylinderGroup.AccessesIndex;
            }
        }

        #endregion

        #region Protected Methods

        /// <summary>
        /// Method for validating adapter properties. Mainly names of cylinders and cylinder groups.
        /// </summary>
        /// <param name="columnName"></param>
        /// <returns></returns>
        protected override CustomValidationResult Validate(string columnName)
        {
            // Only the name column is checked, using the group validator; any other column gets an
            // empty CustomValidationResult.
            if (columnName == Strings.DataModel_Name)
            {
                return new CylinderGroupValidator().ValidateName(Name);
            }

            return new CustomValidationResult();
        }

        #endregion

        #region Private Properties

        /// <summary>
        /// <see cref="IMessageManager"/>
        /// </summary>
        private IMessageManager MessageManager
        {
            get
            {
                if (messageManager == null)
                {
                    messageManager = ServiceLocator.Current.GetService<IMessageManager>();
                }

                return messageManager;
            }
        }

        /// <summary>
        /// <see cref="IParameterManager"/>
        /// </summary>
        private IParameterManager ParameterManager
        {
            get
            {
                if (parameterManager == null)
                {
                    parameterManager = ServiceLocator.Current.GetService<IParameterManager>();
                }

                return parameterManager;
            }
        }

        #endregion

        #region CylinderGroupfunctions

        /// <summary>
        /// Method for getting node state.
        /// </summary>
        /// <returns></returns>
        private ListNodeState GetNodeState()
        {
            // A cylinder count of zero or less gives None, meaning nothing to expand; a count of 3
            // gives Closed, so every group with cylinders starts collapsed.
            if (underlyingCylinderGroup.CylinderQty <= 0)
            {
                return ListNodeState.None;
            }

            return ListNodeState.Closed;
        }

        /// <summary>
        /// Method that expands and collapses node. Used for normalCylinderGroup expanding
        /// </summary>
        private void ClickOnNode()
        {
            // A None node ignores the click, before any service is asked for.
            if (NodeState == ListNodeState.None) return;

            if (NodeState == ListNodeState.Closed)
            {
                // The service is called before the state flips, so OpenNode still sees this group
                // as Closed.
                CylinderListService.OpenNode(this);
                NodeState = ListNodeState.Opened;
            }
            else
            {
                CylinderListService.CloseNode(this);
                NodeState = ListNodeState.Closed;
            }
        }

        /// <summary>
        /// Method that expands and colapses node in the lockchart list.
        /// </summary>
        private void ClickOnLockchartNode(object data = null)
        {
            if (NodeState == ListNodeState.None) return;

            if (NodeState == ListNodeState.Closed)
            {
                CylinderListLockchartService.OpenNode(this);
                NodeState = ListNodeState.Opened;

                // A boolean true passed as the command parameter opens the node without posting
                // the refresh message; null, false or any value that is not a bool lets the
                // message go out.
                if (data != null && data is bool && (bool) data)
                {
                    return;
                }

                // The refresh message carries the group ID and false when the node opens, while
                // the closing branch sends true.
                MessageManager.Process<RefreshCylinderListLockchartMessage>(new RefreshCylinderListLockchartMessage(ID.ID, false));
            }
            else
            {
                CylinderListLockchartService.CloseNode(this);
                NodeState = ListNodeState.Closed;

                // The same bool check applies on closing, so true leaves the node closed without
                // posting the refresh.
                if ( data != null && data is bool && (bool) data)
                {
                    return;
                }

                MessageManager.Process<RefreshCylinderListLockchartMessage>(new RefreshCylinderListLockchartMessage(ID.ID, true));
            }
        }

        /// <summary>
        /// Method that expands and colapses node in the cKey lockchart list.
        /// </summary>
        private void ClickOnLockchartCKeyNode()
        {
            // The cKey list variant has no suppression parameter, so every open or close posts its
            // refresh message.
            if (NodeState == ListNodeState.None) return;

            if (NodeState == ListNodeState.Closed)
            {
                CylinderListCKeyLockchartService.OpenNode(this);
                NodeState = ListNodeState.Opened;

                MessageManager.Process<RefreshCylinderListCKeyLockchartMessage>(new RefreshCylinderListCKeyLockchartMessage(ID.ID, false));
            }
            else
            {
                CylinderListCKeyLockchartService.CloseNode(this);
                NodeState = ListNodeState.Closed;

                // True marks a close here, as in the other lockchart refreshes.
                MessageManager.Process<RefreshCylinderListCKeyLockchartMessage>(new RefreshCylinderListCKeyLockchartMessage(ID.ID, true));
            }
        }

        /// <summary>
        /// Method that expands and colapses node in the change accesses lockchart list.
        /// </summary>
        private void ClickOnLockchartChangeAccessesNode()
        {
            // The change-accesses variant follows the cKey pattern: a guard for None, a service
            // call, a state flip, then a refresh message on every click.
            if (NodeState == ListNodeState.None) return;

            if (NodeState == ListNodeState.Closed)
            {
                CylinderListChangeAccessesLockchartService.OpenNode(this);
                NodeState = ListNodeState.Opened;

                MessageManager.Process<RefreshCylinderListChangeAccessesLockchartMessage>(new RefreshCylinderListChangeAccessesLockchartMessage(ID.ID, false));
            }
            else
            {
                CylinderListChangeAccessesLockchartService.CloseNode(this);
                NodeState = ListNodeState.Closed;

                MessageManager.Process<RefreshCylinderListChangeAccessesLockchartMessage>(new RefreshCylinderListChangeAccessesLockchartMessage(ID.ID, true));
            }
        }

        /// <summary>
        /// Method that setups clickNodeCommand.
        /// </summary>
        private void SetupdClickNodeCommand()
        {
            // The command is built only here, so a group that starts with no cylinders keeps a
            // null command even if NodeState later changes.
            if (NodeState == ListNodeState.None) return;

            clickNodeCommand = new RelayCommand(data =>
            {
                // The parameters are checked in a fixed order: lockchart list, then cKey list,
                // then change-accesses list. The first one present decides, and the plain list is
                // the fallback; only the first branch receives the command parameter.
                if (ParameterManager.ExistsParameter<LockchartCylinderListParameter>())
                {
                    ClickOnLockchartNode(data);
                }
                else if (ParameterManager.ExistsParameter<LockchartCylinderCKeyListParameter>())
                {
                    ClickOnLockchartCKeyNode();
                }
                else if (ParameterManager.ExistsParameter<LockchartCylinderChangeAccessesListParameter>())
                {
                    ClickOnLockchartChangeAccessesNode();
                }
                else
                {
                    ClickOnNode();
                }
            }, null);
        }

        #endregion
    }
}
