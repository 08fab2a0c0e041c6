/*
 * Backs the context menu for a RemotePD entry in the remote list, with the same setup as the
 * controller menu. DeferredConstructor reads the ShowContextMenuParameter, casts its element to
 * the RemotePD adapter and keeps the underlying RemotePD. It then creates the close parameters and
 * four commands, and shows the close button. Each of the three action commands resolves
 * IRemotePDActions when invoked and passes it the RemotePD kept during preload. DataPreload must
 * therefore have run before any of them fires.
 */
using System.Runtime.CompilerServices;
using ElvoTor.DataModel;
using ElvoTor.DataModel.Lists.RemoteList;
using System.Windows.Input;
using ElvoTor.Actions.Interfaces;
using ElvoTor.Utils;
using ElvoTor.Utils.Commands;
using ElvoTor.Utils.DependencyInjection;

namespace ElvoTor.ViewModels.Views.Remote
{
    public class ViewModelContextMenuRemotePD : ElvoTor.ViewModels.Bases.ViewModelBase
    {
        private ElvoTor.DataModel.RemotePD _RemotePD;
        private ICommand _ShowCardCommand;

        public ViewModelContextMenuRemotePD() // empty constructor required for usage as default control associated to usercontrol
        {
        }

        public ElvoTor.DataModel.RemotePD RemotePD { get => _RemotePD; set => _RemotePD = value; }

        public override void DeferredConstructor()
        {
            DataPreload();
            DataAssignments();
            ParameterSetup();
        }

        public override void Dispose()
        {
        }

        public ICommand ShowCardCommand { get => _ShowCardCommand; private set => _ShowCardCommand = value; }

        private System.Windows.Input.ICommand _GenerateConfigFileCommand;
        private System.Windows.Input.ICommand _SwitchActiveCommand;
        private System.Windows.Input.ICommand _GenerateUsbTraceFileCommand;

        public System.Windows.Input.ICommand GenerateConfigFileCommand { get => _GenerateConfigFileCommand; private set => _GenerateConfigFileCommand = value; }
        public System.Windows.Input.ICommand SwitchActiveCommand { get => _SwitchActiveCommand; private set => _SwitchActiveCommand = value; }
        public System.Windows.Input.ICommand GenerateUsbTraceFileCommand { get => _GenerateUsbTraceFileCommand; private set => _GenerateUsbTraceFileCommand = value; }

        private RemoteListItemRemotePDAdapter _RemoteListAdapter;

        public RemoteListItemRemotePDAdapter RemoteListAdapter { get => _RemoteListAdapter; set => _RemoteListAdapter = value; }

        private void DataAssignments()
        {
            CloseViewCommandParams = new ElvoTor.Managers.Views.Commands.CommandsParameters.CloseViewCommandParams(ViewID);
            ShowCardCommand = new ElvoTor.Commands.ShowCardCommand();

            // All three handlers ignore their command parameter and always act on the RemotePD
            // property.
            GenerateConfigFileCommand = new RelayCommand(OnGenerateConfigFile);
            SwitchActiveCommand = new RelayCommand(OnSwitchActive);
            GenerateUsbTraceFileCommand = new RelayCommand(OnGenerateUsbTraceFile);
        }

        private void DataPreload()
        {
            var parameter = ParameterManager.GetParameter<ElvoTor.Parameters.ContextMenu.ShowContextMenuParameter>();
            // Throws InvalidCastException when the parameter carries a different adapter type,
            // such as a controller entry.
            RemoteListAdapter = (RemoteListItemRemotePDAdapter)parameter.Element;
            // The handlers below use this stored RemotePD, not the adapter, so replacing RemotePD
            // later changes what they act on.
            RemotePD = RemoteListAdapter.UnderlyingRemotePD;
        }

        private void ParameterSetup()
        {
            CloseVisible = true;
        }

        private void OnGenerateConfigFile(object obj)
        {
            // The service is resolved per click, so whatever IRemotePDActions is registered at
            // that moment is the one used.
            var remotePDActions = ServiceLocator.Current.GetService<IRemotePDActions>();
            remotePDActions.GenerateConfigFile(RemotePD);
        }

        private void OnSwitchActive(object obj)
        {
            var remotePDActions = ServiceLocator.Current.GetService<IRemotePDActions>();
            // What switching does to RemotePD is decided entirely by IRemotePDActions; this view
            // model keeps no state about it.
            remotePDActions.SwitchActive(RemotePD);
        }

        private void OnGenerateUsbTraceFile(object obj)
        {
            var remotePDActions = ServiceLocator.Current.GetService<IRemotePDActions>();
            remotePDActions.GenerateUSBTraceFile(RemotePD);
        }
    }
}
