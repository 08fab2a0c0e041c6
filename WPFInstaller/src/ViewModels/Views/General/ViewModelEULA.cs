using System.IO;
using WPFInstaller.Managers.Installation;
using WPFInstaller.Managers.MessageDialogs.Parameters;
using WPFInstaller.Managers.MessageDialogs.Types;
using WPFInstaller.Managers.Views.Commands.CommandsParameters;
using WPFInstaller.Parameters;
using WPFInstaller.Utils.Commands;
using WPFInstaller.ViewModels.Bases;

namespace WPFInstaller.ViewModels.Views.General
{
    /// <summary>
    /// Shows the licence agreement in the selected language; the button pressed is posted as the
    /// result, OK accepting it.
    /// </summary>
    public class ViewModelEULA : ViewModelBase
    {
        public System.Windows.Input.ICommand DialogResultCommand { get; set; }

        public string EULAText { get; private set; }

        public override void DeferredConstructor()
        {
            DialogResultCommand = new RelayCommand((dialogResult) => { DialogResult_Execute(dialogResult); });
            CloseViewCommandParams = new CloseViewCommandParams(ViewID);
            CloseViewCommand = new RelayCommand((p) => { ViewManager.CloseView(ViewID); });

            CloseVisible = true;
            string language = ParameterManager.GetParameter<SelectedEULALanguageParameter>().SelectedLanguage;
            EULAText = File.ReadAllText(Path.Combine(IOManager.ExecutingAssemblyLocation(), ViewModelEULALanguageSelector.EULA_FOLDER_NAME, language + ".txt"));
        }

        private void DialogResult_Execute(object dialogResult)
        {
            ParameterManager.AddParameter(new MessageDialogResultParameter((MessageDialogButtonType)dialogResult));
            ViewManager.CloseView(ViewID);
        }
    }
}
