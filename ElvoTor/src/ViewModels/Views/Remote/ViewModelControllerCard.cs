/*
 * Drives an edit card for one controller. DataPreload keeps the list's controller as
 * OriginalController and a CloneEntity copy as Controller, so user edits and network-scan results
 * touch only the copy. Saving validates the copy, writes it back with AssignEntity, points
 * RestCaller at the chosen host and runs UpdateControllerCommand. Closing compares the copy with
 * the original to decide whether discarding changes must be confirmed. DataRefresh asks for the
 * controller's status without blocking setup and raises a change notification for ConnectionStatus
 * when the answer arrives.
 */
using System;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using ElvoTor.Actions.Interfaces;
using ElvoTor.Commands.Updates;
using ElvoTor.DataModel;
using ElvoTor.DataModel.Lists.RemoteList;
using ElvoTor.DataModel.Validators;
using ElvoTor.Managers.Views.Commands.CommandsParameters;
using ElvoTor.Parameters.Cards;
using ElvoTor.Parameters.Remote;
using ElvoTor.RemoteController.DataModel;
using ElvoTor.RestUtils;
using ElvoTor.Types.RemotePDs;
using ElvoTor.Utils.Commands;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.Managers.Views.Commands;
using System.Windows.Input;

namespace ElvoTor.ViewModels.Views.Remote
{

    public class ViewModelControllerCard : ElvoTor.ViewModels.Bases.ViewModelBase
    {
        private ElvoTor.DataModel.Controller _Controller;
        private ElvoTor.DataModel.Controller _OriginalController;
        private ConnectionStatus _ConnectionStatus;

        public ViewModelControllerCard() // empty constructor required for usage as default control associated to usercontrol
        {
        }

        public override void DeferredConstructor()
        {
            DataAssignments();
            // DataRefresh is async void: it runs up to its first await and DeferredConstructor
            // continues without waiting, so ConnectionStatus is filled in later.
            DataRefresh();
            DataPreload();
            ParameterSetup();
        }

        public override void Dispose()
        {
        }

        public ElvoTor.DataModel.Controller Controller { get => _Controller; set => _Controller = value; }

        public ElvoTor.DataModel.Controller OriginalController { get => _OriginalController; set => _OriginalController = value; }
        public ConnectionStatus ConnectionStatus { get => _ConnectionStatus; set => _ConnectionStatus = value; }

        private void DataPreload()
        {
            var parameter = ParameterManager.GetParameter<ShowCardParameter>();
            // Edits go to this clone. OriginalController stays unchanged until OnUpdateController
            // copies the clone back.
            Controller = ((RemoteListItemControllerAdapter)parameter.Element).Underlyingcontroller.CloneEntity();
            OriginalController = ((RemoteListItemControllerAdapter)parameter.Element).Underlyingcontroller;
        }

        private void ParameterSetup()
        {
            CloseVisible = true;
        }

        private System.Windows.Input.ICommand _UpdateControllerCommand;

        public System.Windows.Input.ICommand UpdateControllerCommand { get => _UpdateControllerCommand; set => _UpdateControllerCommand = value; }

        private ICommand _ScanNetworkCommand;

        public ICommand ScanNetworkCommand { get => _ScanNetworkCommand; set => _ScanNetworkCommand = value; }

        private void DataAssignments()
        {
            // Starts with the confirm flag set; OnCloseView rebuilds these parameters on every
            // close from the comparison result.
            CloseViewCommandParams = new ElvoTor.Managers.Views.Commands.CommandsParameters.CloseViewCommandParams(ViewID, true);

            // CanBeSaved is the CanExecute predicate, so saving is enabled only while the clone
            // passes ControllerValidator.ValidateCard.
            UpdateControllerCommand = new RelayCommand(OnUpdateController, CanBeSaved);
            // Replaces the base CloseViewCommand so that every close goes through the change check
            // in OnCloseView.
            CloseViewCommand = new RelayCommand(OnCloseView);
            ScanNetworkCommand = new RelayCommand(OnScanNetwork);
        }

        public void OnCloseView(object data)
        {
            // Compare is given the original and the clone; any difference, including one made by a
            // scan, sets the confirm flag.
            if (!DataModel.Controller.Compare(OriginalController, Controller))
            {
                // Cambiaron cosas en el registro, confirmar descarte de cambios
                CloseViewCommandParams = new CloseViewCommandParams(ViewID, true);
            }
            else
            {
                // No cambiaron cosas, cerrar normalmente
                CloseViewCommandParams = new CloseViewCommandParams(ViewID, false);
            }
            new ElvoTor.Managers.Views.Commands.CloseViewCommand().Execute(CloseViewCommandParams);
        }

        /// <summary>
        /// The values are taken from the parameter store rather than from the returned bool. If no
        /// ControllerConnectionInformationParameter exists, Controller is left as it was.
        /// </summary>
        public async void OnScanNetwork(object data)
        {
            var controllerActions = ServiceLocator.Current.GetService<IControllerActions>();
            // The scan adds the connection information of the controller it finds.
            bool result = await controllerActions.ScanNetworkForController();
            if (ParameterManager.ExistsParameter<ElvoTor.Parameters.Remote.ControllerConnectionInformationParameter>())
            {
                var parameter = ParameterManager.GetParameter<ElvoTor.Parameters.Remote.ControllerConnectionInformationParameter>();
                // Written to the clone only, so a scanned address shows up as an unsaved change
                // and closing will ask for confirmation.
                Controller.UseCustomIP = parameter.UseCustom;
                Controller.IPAddress = parameter.Ip;
            }
        }

        private bool CanBeSaved(object data)
        {
            var validator = new ControllerValidator();
            var result = validator.ValidateCard(Controller);
            return result.Validated;
        }

        private void OnUpdateController(object data)
        {
            // Runs before validation, so whatever it commits into Controller is validated and
            // saved as well.
            ForceToSaveFocusedElement();

            var validator = new ControllerValidator();
            var result = validator.ValidateCard(Controller);
            if (!result.Validated)
            {
                // Mostrar error
                MessageDialogManager.ShowError(result.ValidationErrorMessage);
                // On failure the view stays open and OriginalController is untouched.
                return;
            }

            // Copies the validated clone into the list's controller, so other views holding that
            // object see the new values.
            OriginalController.AssignEntity(Controller);

            if (OriginalController.UseCustomIP)
            {
                RestCaller.URLBase = "http://" + OriginalController.IPAddress + ":51130" + "/remote_controller";
            }
            else
            {
                RestCaller.URLBase = "http://localhost" + ":51130" + "/remote_controller";
            }
            new UpdateControllerCommand().Execute(OriginalController);

            // Closes directly through ViewManager and bypasses OnCloseView, so no discard
            // confirmation follows a save.
            ViewManager.CloseView(ViewID);
        }

        private async void DataRefresh()
        {
            var controllerActions = ElvoTor.Utils.DependencyInjection.ServiceLocator.Current.GetService<IControllerActions>();
            ControllerStatus status = await controllerActions.GetControllerStatusAsync();
            // Only the Alive flag of the status is used, mapped to Connected or NotConnected.
            if (status.Alive)
            {
                ConnectionStatus = ConnectionStatus.Connected;
            }
            else
            {
                ConnectionStatus = ConnectionStatus.NotConnected;
            }
            // The ConnectionStatus setter raises no notification itself, so Changed is called
            // explicitly for bindings to refresh.
            Changed("ConnectionStatus");
        }
    }
}
