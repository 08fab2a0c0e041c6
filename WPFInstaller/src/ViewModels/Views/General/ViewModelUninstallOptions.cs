using WPFInstaller.Managers.Views.Commands.CommandsParameters;
using WPFInstaller.Parameters;
using WPFInstaller.Types;
using WPFInstaller.Utils.Commands;
using WPFInstaller.ViewModels.Bases;

namespace WPFInstaller.ViewModels.Views.General
{
    /// <summary>
    /// Asks whether the uninstallation removes the database instance too; the choice is posted as
    /// the result.
    /// </summary>
    public class ViewModelUninstallOptions : ViewModelBase
    {
        public System.Windows.Input.ICommand SelectOptionCommand { get; set; }

        public override void DeferredConstructor()
        {
            SelectOptionCommand = new RelayCommand((p) => { SelectOptionCommand_Execute(p); });
            CloseViewCommandParams = new CloseViewCommandParams(ViewID);
            CloseViewCommand = new RelayCommand((p) => { SelectOptionCommand_Execute(UninstallOptionsResultType.Cancel); });

            CloseVisible = true;
        }

        private void SelectOptionCommand_Execute(object option)
        {
            ParameterManager.AddParameter(new UninstallOptionsResultParameter((UninstallOptionsResultType)option));
            ViewManager.CloseView(ViewID);
        }
    }
}
