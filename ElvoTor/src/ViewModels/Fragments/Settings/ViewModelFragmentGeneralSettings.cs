using ElvoTor.Context;
using ElvoTor.DataModel;
using ElvoTor.Messages.Configuration;
using ElvoTor.Utils.Commands;
using ElvoTor.ViewModels.Bases;
using System.Windows.Input;

namespace ElvoTor.ViewModels.Fragments.Settings
{
    /// <summary>
    /// Model of the general settings fragment: the program's configuration, saved as a whole.
    /// Saving tells the idle detector and the key list of the new idle and daylight saving
    /// settings.
    /// </summary>
    public partial class ViewModelFragmentGeneralSettings : ViewModelFragment
    {
        private Configuration _Configuration;

        public ViewModelFragmentGeneralSettings()
        {
        }

        public Configuration Configuration
        {
            get => _Configuration;
            private set
            {
                _Configuration = value;
                Changed(nameof(Configuration));
            }
        }

        public ICommand SaveConfigurationCommand { get; private set; }

        public override void DeferredConstructor()
        {
            Configuration = ConfigurationActions.GetConfiguration();
            SaveConfigurationCommand = new RelayCommand(OnSaveConfiguration);
            NewHandOutTextTemplateCommand = new RelayCommand(o => ChangeTextTemplates(a => a.ShowNewHandOutTextTemplateCard()));
            NewHandInTextTemplateCommand = new RelayCommand(o => ChangeTextTemplates(a => a.ShowNewHandInTextTemplateCard()));
            DeleteHandOutTextTemplateCommand = new RelayCommand(o => ChangeTextTemplates(a => a.DeleteHandOutInTextTemplate(SelectedHandOutTextTemplate)), o => SelectedHandOutTextTemplate != null);
            DeleteHandInTextTemplateCommand = new RelayCommand(o => ChangeTextTemplates(a => a.DeleteHandOutInTextTemplate(SelectedHandInTextTemplate)), o => SelectedHandInTextTemplate != null);
        }

        private void OnSaveConfiguration(object parameter)
        {
            if (ProgramContext.Current.IsReadOnlyMode)
            {
                MessageDialogManager.ShowReadOnlyMode();
                return;
            }

            ForceToSaveFocusedElement();
            ConfigurationActions.UpdateConfiguration(Configuration);
            MessageManager.Send(new ConfigurationIdleChangedMessage());
            MessageManager.Send(new UpdateDSTChangedMessage(Configuration.DateTimeSettings.AllowUserToConfigureDST));
        }
    }
}
