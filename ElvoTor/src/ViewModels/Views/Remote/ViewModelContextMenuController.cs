/*
 * Backs the context menu for a controller entry in the remote list. DeferredConstructor first
 * reads the ShowContextMenuParameter from ParameterManager and keeps both the list adapter and its
 * underlying controller. It then builds the close parameters and the commands, and finally shows
 * the close button. The logs command looks up IControllerActions only when it is invoked.
 */
using System.Runtime.CompilerServices;
using ElvoTor.DataModel;
using ElvoTor.DataModel.Lists.RemoteList;
using System.Windows.Input;
using ElvoTor.Actions.Interfaces;
using ElvoTor.Utils.DependencyInjection;

namespace ElvoTor.ViewModels.Views.Remote
{
    public class ViewModelContextMenuController : ElvoTor.ViewModels.Bases.ViewModelBase
    {
        private ElvoTor.DataModel.Controller _Controller;
        private ICommand _ShowCardCommand;

        public ViewModelContextMenuController() // empty constructor required for usage as default control associated to usercontrol
        {
        }

        public ElvoTor.DataModel.Controller Controller { get => _Controller; set => _Controller = value; }

        public override void DeferredConstructor()
        {
            // DataPreload comes first so that the adapter and Controller are already set when the
            // rest of the setup runs.
            DataPreload();
            DataAssignments();
            ParameterSetup();
        }

        public override void Dispose()
        {
        }

        public ICommand ShowCardCommand { get => _ShowCardCommand; private set => _ShowCardCommand = value; }

        private RemoteListItemControllerAdapter _RemoteListAdapter;

        public RemoteListItemControllerAdapter RemoteListAdapter { get => _RemoteListAdapter; set => _RemoteListAdapter = value; }

        private void DataAssignments()
        {
            // ViewID comes from the base class, so these close parameters are tied to this menu's
            // own view.
            CloseViewCommandParams = new ElvoTor.Managers.Views.Commands.CommandsParameters.CloseViewCommandParams(ViewID);
            ShowCardCommand = new ElvoTor.Commands.ShowCardCommand();
            GetControllerLogsCommand = new ElvoTor.Utils.Commands.RelayCommand(OnGetControllerLogs);
        }

        private void DataPreload()
        {
            var parameter = ParameterManager.GetParameter<ElvoTor.Parameters.ContextMenu.ShowContextMenuParameter>();
            // The explicit cast throws InvalidCastException if the menu was opened for an element
            // of another adapter type, so this view model only fits controller entries.
            RemoteListAdapter = (RemoteListItemControllerAdapter)parameter.Element;
            Controller = RemoteListAdapter.Underlyingcontroller;
        }

        private System.Windows.Input.ICommand _GetControllerLogsCommand;

        public System.Windows.Input.ICommand GetControllerLogsCommand { get => _GetControllerLogsCommand; private set => _GetControllerLogsCommand = value; }

        private void ParameterSetup()
        {
            CloseVisible = true;
        }

        private void OnGetControllerLogs(object obj)
        {
            // The service is resolved on each click rather than cached. GetControllerLogs receives
            // no argument, so neither the command parameter nor Controller is passed on.
            var controllerActions = ServiceLocator.Current.GetService<IControllerActions>();
            controllerActions.GetControllerLogs();
        }
    }
}
