using ElvoTor.DataModel;
using ElvoTor.Services.Interfaces;
using ElvoTor.Utils.Commands;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.ViewModels.Bases;
using System.Collections.ObjectModel;
using System.IO.Ports;
using System.Windows.Input;

namespace ElvoTor.ViewModels.Views.General
{
    /// <summary>
    /// Lists the serial ports of the machine; accepting stores the chosen one as the last COM port
    /// of the configuration.
    /// </summary>
    public class ViewModelSelectCOMPort : ViewModelBase
    {
        public ObservableCollection<string> Ports { get; private set; }

        private string _SelectedPort;
        public string SelectedPort
        {
            get => _SelectedPort;
            set
            {
                _SelectedPort = value;
                Changed(nameof(SelectedPort));
            }
        }

        public ICommand AcceptCommand { get; private set; }

        public override void DeferredConstructor()
        {
            Ports = new ObservableCollection<string>(SerialPort.GetPortNames());
            SelectedPort = ServiceLocator.Current.GetService<IConfigurationService>().GetConfiguration().Other.LastCOMPort;
            AcceptCommand = new RelayCommand(ExecuteAcceptCommand, parameter => !string.IsNullOrEmpty(SelectedPort));
            CloseVisible = true;
        }

        private void ExecuteAcceptCommand(object parameter)
        {
            IConfigurationService configurationService = ServiceLocator.Current.GetService<IConfigurationService>();
            Configuration configuration = configurationService.GetConfiguration();
            configuration.Other.LastCOMPort = SelectedPort;
            configurationService.UpdateConfiguration(configuration);
            ViewManager.CloseView(ViewID);
        }
    }
}
