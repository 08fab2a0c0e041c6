using ElvoTor.Actions.Interfaces;
using ElvoTor.DataModel;
using ElvoTor.DataModel.Validators;
using ElvoTor.DataModel.Validators.DataModel;
using ElvoTor.Managers.Views.Commands.CommandsParameters;
using ElvoTor.Parameters.Cards;
using ElvoTor.Parameters.HandOutInTextTemplates;
using ElvoTor.Utils.Commands;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.ViewModels.Bases;
using System.Windows.Input;

namespace ElvoTor.ViewModels.Views.HandOutInTextTemplates
{
    /// <summary>
    /// Hand-out or hand-in text template card, for a template given in a ShowCardParameter or a
    /// new one given in a ShowNewHandOutTextTemplateCardParameter. Edits go to a clone and reach
    /// OriginalTemplate only on a save that passes validation.
    /// </summary>
    public class ViewModelHandOutInTextTemplateCard : ViewModelBase
    {
        public HandOutInTextTemplate Template { get; private set; }

        public HandOutInTextTemplate OriginalTemplate { get; private set; }

        public bool IsNew { get; private set; }

        /// <summary>
        /// Creates a new template or updates an existing one.
        /// </summary>
        public ICommand SaveTemplateCommand { get; private set; }

        /// <summary>
        /// Deletes an existing template, after the action's question.
        /// </summary>
        public ICommand DeleteTemplateCommand { get; private set; }

        public override void DeferredConstructor()
        {
            if (ParameterManager.ExistsParameter<ShowNewHandOutTextTemplateCardParameter>())
            {
                OriginalTemplate = ParameterManager.GetParameter<ShowNewHandOutTextTemplateCardParameter>().Element as HandOutInTextTemplate;
                IsNew = true;
            }
            else if (ParameterManager.ExistsParameter<ShowCardParameter>())
            {
                OriginalTemplate = ParameterManager.GetParameter<ShowCardParameter>().Element as HandOutInTextTemplate;
            }
            Template = OriginalTemplate?.CloneEntity();

            CloseViewCommandParams = new CloseViewCommandParams(ViewID, false);
            SaveTemplateCommand = new RelayCommand(OnSaveTemplate, o => Template != null);
            DeleteTemplateCommand = new RelayCommand(OnDeleteTemplate, o => Template != null && !IsNew);
            CloseVisible = true;
        }

        private void OnSaveTemplate(object parameter)
        {
            ForceToSaveFocusedElement();

            CustomValidationResult result = new HandOutInTextTemplateValidator().ValidateCard(Template);
            if (!result.Validated)
            {
                MessageDialogManager.ShowError(result.ValidationErrorMessage);
                return;
            }

            OriginalTemplate.AssignEntity(Template);

            IHandOutInTextTemplatesActions actions = ServiceLocator.Current.GetService<IHandOutInTextTemplatesActions>();
            if (IsNew)
            {
                actions.CreateHandOutInTextTemplate(OriginalTemplate);
            }
            else
            {
                actions.UpdateHandOutInTextTemplate(OriginalTemplate);
            }

            ViewManager.CloseView(ViewID);
        }

        private void OnDeleteTemplate(object parameter)
        {
            ServiceLocator.Current.GetService<IHandOutInTextTemplatesActions>().DeleteHandOutInTextTemplate(OriginalTemplate);

            ViewManager.CloseView(ViewID);
        }
    }
}
