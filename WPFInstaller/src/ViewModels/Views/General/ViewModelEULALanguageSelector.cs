using System.Collections.Generic;
using System.IO;
using System.Linq;
using WPFInstaller.Managers.Installation;
using WPFInstaller.Managers.Views.Commands.CommandsParameters;
using WPFInstaller.Parameters;
using WPFInstaller.Utils.Commands;
using WPFInstaller.ViewModels.Bases;

namespace WPFInstaller.ViewModels.Views.General
{
    /// <summary>
    /// Lets the user pick the language of the licence agreement among the agreement files in the
    /// set-up's EULA folder, one file a language.
    /// </summary>
    public class ViewModelEULALanguageSelector : ViewModelBase
    {
        public const string EULA_FOLDER_NAME = "EULA";

        public System.Windows.Input.ICommand AcceptLanguageCommand { get; set; }

        public List<string> Languages { get; private set; }

        public string SelectedLanguage { get; set; }

        public override void DeferredConstructor()
        {
            AcceptLanguageCommand = new RelayCommand((p) => { AcceptLanguageCommand_Execute(p); });
            CloseViewCommandParams = new CloseViewCommandParams(ViewID);
            CloseViewCommand = new RelayCommand((p) => { ViewManager.CloseView(ViewID); });

            CloseVisible = true;
            Languages = Directory.GetFiles(Path.Combine(IOManager.ExecutingAssemblyLocation(), EULA_FOLDER_NAME), "*.txt").Select(Path.GetFileNameWithoutExtension).ToList();
            SelectedLanguage = Languages.FirstOrDefault();
        }

        private void AcceptLanguageCommand_Execute(object args)
        {
            ParameterManager.AddParameter(new SelectedEULALanguageParameter(SelectedLanguage));
            ViewManager.CloseView(ViewID);
        }
    }
}
