using ElvoTor.Managers.Database.DataModel;
using ElvoTor.Managers.Database.Parameters;
using ElvoTor.Utils.Commands;
using ElvoTor.ViewModels.Bases;
using System.Windows.Input;

namespace ElvoTor.ViewModels.Views.Database
{
    /// <summary>
    /// Database connection settings. Accepting tests the connection and, when it works, leaves
    /// the settings in a DatabaseManagerDBConnectionsSettingsDefinedParameter; closing leaves none.
    /// </summary>
    public class ViewModelDatabaseConnection : ViewModelBase
    {
        public string ServerName { get; set; }
        public string DatabaseName { get; set; }
        public string Username { get; set; }
        public string Password { get; set; }
        public string Port { get; set; }

        public ICommand AcceptCommand { get; private set; }

        public override void DeferredConstructor()
        {
            DatabaseConnectionInformation current = DatabaseManager.DatabaseConnectionInformation;
            if (current != null)
            {
                ServerName = current.ServerName.GetData();
                DatabaseName = current.DatabaseName.GetData();
                Username = current.Username.GetData();
                Password = current.Password.GetData();
                Port = current.Port.GetData();
            }
            AcceptCommand = new RelayCommand(ExecuteAcceptCommand, null);
            CloseVisible = true;
        }

        private void ExecuteAcceptCommand(object parameter)
        {
            DatabaseConnectionInformation dbConnectionInfo = new DatabaseConnectionInformation(ServerName, DatabaseName, Username, Password, Port);
            if (!DatabaseManager.TestConnection(dbConnectionInfo))
            {
                return;
            }
            ParameterManager.AddParameter(new DatabaseManagerDBConnectionsSettingsDefinedParameter(dbConnectionInfo));
            ViewManager.CloseView(ViewID);
        }
    }
}
