using ElvoTor.Actions.Interfaces;
using ElvoTor.DataModel;
using ElvoTor.Services.Interfaces;
using ElvoTor.Utils.DependencyInjection;
using System;
using System.Collections.ObjectModel;
using System.Windows.Input;

namespace ElvoTor.ViewModels.Fragments.Settings
{
    /// <summary>
    /// The hand-out and hand-in text template lists of the general settings: new templates and
    /// deletion through the text template actions. Lists are built on first read, commands in
    /// DeferredConstructor.
    /// </summary>
    public partial class ViewModelFragmentGeneralSettings
    {
        private ObservableCollection<HandOutInTextTemplate> _handOutTextTemplates;
        private ObservableCollection<HandOutInTextTemplate> _handInTextTemplates;

        public ObservableCollection<HandOutInTextTemplate> HandOutTextTemplates =>
            _handOutTextTemplates ?? (_handOutTextTemplates = ServiceLocator.Current.GetService<IHandOutInTextTemplatesService>().GetHandOutTextTemplates());

        public ObservableCollection<HandOutInTextTemplate> HandInTextTemplates =>
            _handInTextTemplates ?? (_handInTextTemplates = ServiceLocator.Current.GetService<IHandOutInTextTemplatesService>().GetHandInTextTemplates());

        public HandOutInTextTemplate SelectedHandOutTextTemplate { get; set; }

        public HandOutInTextTemplate SelectedHandInTextTemplate { get; set; }

        public ICommand NewHandOutTextTemplateCommand { get; private set; }

        public ICommand NewHandInTextTemplateCommand { get; private set; }

        public ICommand DeleteHandOutTextTemplateCommand { get; private set; }

        public ICommand DeleteHandInTextTemplateCommand { get; private set; }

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
