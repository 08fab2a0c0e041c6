using ElvoTor.Actions.Interfaces;
using ElvoTor.DataModel;
using ElvoTor.Services.Interfaces;
using ElvoTor.Utils.Commands;
using ElvoTor.Utils.DependencyInjection;
using System;
using System.Collections.ObjectModel;
using System.Windows.Input;

namespace ElvoTor.ViewModels.Fragments.Settings
{
    /// <summary>
    /// The hand-out and hand-in text template lists of the general settings: new templates and
    /// deletion through the text template actions. Lists and commands are built on first read.
    /// </summary>
    public partial class ViewModelFragmentGeneralSettings
    {
        private ObservableCollection<HandOutInTextTemplate> _handOutTextTemplates;
        private ObservableCollection<HandOutInTextTemplate> _handInTextTemplates;
        private ICommand _newHandOutTextTemplateCommand, _newHandInTextTemplateCommand, _deleteHandOutTextTemplateCommand, _deleteHandInTextTemplateCommand;

        public ObservableCollection<HandOutInTextTemplate> HandOutTextTemplates =>
            _handOutTextTemplates ?? (_handOutTextTemplates = ServiceLocator.Current.GetService<IHandOutInTextTemplatesService>().GetHandOutTextTemplates());

        public ObservableCollection<HandOutInTextTemplate> HandInTextTemplates =>
            _handInTextTemplates ?? (_handInTextTemplates = ServiceLocator.Current.GetService<IHandOutInTextTemplatesService>().GetHandInTextTemplates());

        public HandOutInTextTemplate SelectedHandOutTextTemplate { get; set; }

        public HandOutInTextTemplate SelectedHandInTextTemplate { get; set; }

        public ICommand NewHandOutTextTemplateCommand =>
            _newHandOutTextTemplateCommand ?? (_newHandOutTextTemplateCommand = new RelayCommand(o => ChangeTextTemplates(a => a.ShowNewHandOutTextTemplateCard())));

        public ICommand NewHandInTextTemplateCommand =>
            _newHandInTextTemplateCommand ?? (_newHandInTextTemplateCommand = new RelayCommand(o => ChangeTextTemplates(a => a.ShowNewHandInTextTemplateCard())));

        public ICommand DeleteHandOutTextTemplateCommand =>
            _deleteHandOutTextTemplateCommand ?? (_deleteHandOutTextTemplateCommand = new RelayCommand(
                o => ChangeTextTemplates(a => a.DeleteHandOutInTextTemplate(SelectedHandOutTextTemplate)), o => SelectedHandOutTextTemplate != null));

        public ICommand DeleteHandInTextTemplateCommand =>
            _deleteHandInTextTemplateCommand ?? (_deleteHandInTextTemplateCommand = new RelayCommand(
                o => ChangeTextTemplates(a => a.DeleteHandOutInTextTemplate(SelectedHandInTextTemplate)), o => SelectedHandInTextTemplate != null));

        /// <summary>
        /// The card is a dialog, so both lists are read again once the action has returned.
        /// </summary>
        private void ChangeTextTemplates(Action<IHandOutInTextTemplatesActions> change)
        {
            change(ServiceLocator.Current.GetService<IHandOutInTextTemplatesActions>());

            _handOutTextTemplates = null;
            _handInTextTemplates = null;
            Changed(nameof(HandOutTextTemplates));
            Changed(nameof(HandInTextTemplates));
        }
    }
}
