/*
 * Shows an editable card for one remote PD taken from the remote list, together with its live
 * connection status. The list item's underlying RemotePD is cloned for editing, and the original
 * stays untouched until a successful save. On save, the clone is validated and copied into the
 * original with AssignEntity, then persisted with UpdateRemotePDCommand. UpdateConnectionStatus
 * reads RemotePD, so it runs after LoadFromParameters. It is async void, so DeferredConstructor
 * returns before the status is known.
 */
using System;
using System.Windows.Input;
using ElvoTor.Actions.Interfaces;
using ElvoTor.Commands.Updates;
using ElvoTor.DataModel;
using ElvoTor.DataModel.Validators;
using ElvoTor.DataModel.Validators.DataModel;
using ElvoTor.Managers.Views.Commands;
using ElvoTor.Managers.Views.Commands.CommandsParameters;
using ElvoTor.Parameters.Cards;
using ElvoTor.Types.RemotePDs;
using ElvoTor.Utils.Commands;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.ViewModels.Bases;
using System.Windows.Threading;
using ElvoTor.Managers.Logs;

namespace ElvoTor.ViewModels.Views.Remote
{
    /// <summary>
    /// View model for handling remote pd list card.
    /// </summary>
    public class ViewModelRemotePDCard : ViewModelBase
    {
        #region Attributes
        /// <summary>
        /// Working copy bound to the card; all edits land here.
        /// </summary>
        private RemotePD _remotePD;
        /// <summary>
        /// The list's own entity. It receives the edits only through AssignEntity on a valid save.
        /// </summary>
        private RemotePD _originalRemotePD;

        private ConnectionStatus _connectionStatus;
        #endregion Attributes

        #region Constructor

        public ViewModelRemotePDCard()
            : base()
        {

        }
        public override void DeferredConstructor()
        {
            InitializeCommands();
            LoadFromParameters();
            InitilizeVisibility();
            UpdateConnectionStatus();

        }
        public override void Dispose()
        {

        }
        #endregion Constructor

        #region Properties
        public RemotePD RemotePD
        {
            get { return _remotePD; }
            set
            {
                _remotePD = value;
            }
        }

        public RemotePD OriginalRemotePD
        {
            get { return _originalRemotePD; }
            set
            {
                _originalRemotePD = value;
            }
        }

        public ConnectionStatus ConnectionStatus
        {
            get { return _connectionStatus; }
            set
            {
                _connectionStatus = value;
            }
        }

        #endregion Properties

        #region Initialization
        private void LoadFromParameters()
        {
            ShowCardParameter showEntryDetailsCardParam = ParameterManager.GetParameter<ShowCardParameter>();

            // Both casts throw InvalidCastException if the parameter's Element is not a
            // RemoteListItemRemotePDAdapter.
            RemotePD = ((DataModel.Lists.RemoteList.RemoteListItemRemotePDAdapter)showEntryDetailsCardParam.Element).UnderlyingRemotePD.CloneEntity();
            OriginalRemotePD = ((DataModel.Lists.RemoteList.RemoteListItemRemotePDAdapter)showEntryDetailsCardParam.Element).UnderlyingRemotePD;
        }

        private void InitilizeVisibility()
        {
            CloseVisible = true;
        }

        async void UpdateConnectionStatus()
        {
            IControllerActions controllerActions = ServiceLocator.Current.GetService<IControllerActions>();

            var controllerStatus = await controllerActions.GetControllerStatusAsync();

            // Reset after the controller query. It stays Unknown when the controller is not alive
            // or no wall PD entry matches.
            ConnectionStatus = ConnectionStatus.Unknown;

            if (controllerStatus.Alive)
            {
                var WallPDStatus = await controllerActions.GetWallPDsStatusAsync();

                // A match needs both group and UID to be equal. If several entries match, the last
                // one in the list decides the status.
                for (int i = 0; i < WallPDStatus.Count; i++)
                {
                    if (RemotePD.CLIQGroup == WallPDStatus[i].GR)
                    {
                        if (RemotePD.CLIQUID == WallPDStatus[i].UID)
                        {
                            if (WallPDStatus[i].Alive)
                            {
                                ConnectionStatus = ConnectionStatus.Connected;
                            }
                            else
                            {
                                ConnectionStatus = ConnectionStatus.NotConnected;
                            }
                        }

                    }
                }
            }

            // Raised once at the end so the bound view picks up the status resolved
            // asynchronously.
            Changed(LanguageConstants.SettingsStringID);
        }
        #endregion Initialization

        #region Commands
        public ICommand UpdateRemotePDCommand { get; set; }

        private void InitializeCommands()
        {
            // Placeholder close parameters; OnCloseView replaces them on every close.
            CloseViewCommandParams = new CloseViewCommandParams(ViewID, true);

            UpdateRemotePDCommand = new RelayCommand(
                (object data) =>
                {
                    // Focused input is committed first so validation sees the latest typed value.
                    ForceToSaveFocusedElement();
                    CustomValidationResult validationResult = new RemotePDValidator().ValidateCard(RemotePD);

                    if (!validationResult.Validated)
                    {
                        MessageDialogManager.ShowError(validationResult.ValidationErrorMessage);
                        return;
                    }

                    // Copying happens only after validation passes, so an invalid edit never
                    // reaches the list entity.
                    OriginalRemotePD.AssignEntity(RemotePD);

                    new UpdateRemotePDCommand().Execute(OriginalRemotePD);
                    ViewManager.CloseView(ViewID);
                },
                (object data) =>
                {
                    // The same validation serves as CanExecute, so the command is unavailable
                    // while the card is invalid.
                    return new RemotePDValidator().ValidateCard(RemotePD).Validated;
                });

            // Replaces the base close command so closing can depend on whether the working copy
            // differs from the original.
            CloseViewCommand = new RelayCommand(OnCloseView, null);

        }


        public void OnCloseView(object data)
        {
            // The flag passed to CloseViewCommandParams follows the result of RemotePD.Compare:
            // true when Compare returns false, false when it returns true.
            if (!DataModel.RemotePD.Compare(OriginalRemotePD, RemotePD))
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
        #endregion Commands
    }
}
