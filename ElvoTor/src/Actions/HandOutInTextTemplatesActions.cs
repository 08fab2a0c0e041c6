/*
 * Provides the user actions for hand-out and hand-in text templates: opening the shared template
 * card dialog for an existing or new template, and deleting, creating or updating templates
 * through a service. Each dialog action adds a parameter to ParameterManager first and then shows
 * the view. Each data action calls the service first and then sends a message whose type follows
 * the template's TemplateType. Deletion goes ahead only after the user answers Yes.
 */
using ElvoTor.Actions.Base;
using ElvoTor.Actions.Interfaces;
using ElvoTor.DataModel;
using ElvoTor.Managers.MessageDialogs;
using ElvoTor.Managers.MessageDialogs.Types;
using ElvoTor.Messages.HandIns;
using ElvoTor.Messages.HandOuts;
using ElvoTor.Parameters.Cards;
using ElvoTor.Parameters.HandOutInTextTemplates;
using ElvoTor.Services.Interfaces;
using ElvoTor.Types.Configuration;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.Views.HandOutInTextTemplates;

namespace ElvoTor.Actions
{
    public class HandOutInTextTemplatesActions : ActionsBase, IHandOutInTextTemplatesActions
    {
        #region Constructor
        public HandOutInTextTemplatesActions()
        {

        }

        /// <summary>
        /// Backing field for the lazily resolved service; null until the property below is first
        /// read.
        /// </summary>
        private IHandOutInTextTemplatesService _handOutTextTemplatesServiceInstance;

        /// <summary>
        /// On first access the service is fetched from ServiceLocator and cached, and later reads
        /// reuse it; a null result would be fetched again on the next read.
        /// </summary>
        private IHandOutInTextTemplatesService _handOutTextTemplatesService =>
            _handOutTextTemplatesServiceInstance ?? (_handOutTextTemplatesServiceInstance = ServiceLocator.Current.GetService<IHandOutInTextTemplatesService>());
        #endregion

        #region Actions
        public void ShowHandOutTextTemplateCard(HandOutInTextTemplate handOutTextTemplate)
        {
            ParameterManager.AddParameter(new ShowCardParameter(handOutTextTemplate));
            // Hand-out and hand-in templates open the same card view.
            var _modal = ViewManager.ShowViewDialog<ViewHandOutInTextTemplateCard>(Languages.LanguageIds.CLIQ_Local_Manager);
        }

        /// <summary>
        /// Same steps as the hand-out version; only the template's own TemplateType tells the two
        /// apart.
        /// </summary>
        public void ShowHandInTextTemplateCard(HandOutInTextTemplate handInTextTemplate)
        {
            ParameterManager.AddParameter(new ShowCardParameter(handInTextTemplate));
            var _modal = ViewManager.ShowViewDialog<ViewHandOutInTextTemplateCard>(Languages.LanguageIds.CLIQ_Local_Manager);
        }

        public void ShowNewHandOutTextTemplateCard()
        {
            HandOutInTextTemplate handOut = new HandOutInTextTemplate();
            // TemplateType is set before the parameter is added, since the hand-in variant uses
            // the same parameter type.
            handOut.TemplateType = HandOutInTextTemplateType.HandOut;
            ParameterManager.AddParameter(new ShowNewHandOutTextTemplateCardParameter(handOut));
            var _modal = ViewManager.ShowViewDialog<ViewHandOutInTextTemplateCard>(Languages.LanguageIds.CLIQ_Local_Manager);
        }

        public void ShowNewHandInTextTemplateCard()
        {
            HandOutInTextTemplate handIn = new HandOutInTextTemplate();
            handIn.TemplateType = HandOutInTextTemplateType.HandIn;
            // Hand-in reuses the hand-out parameter type; only the TemplateType set above differs.
            ParameterManager.AddParameter(new ShowNewHandOutTextTemplateCardParameter(handIn));
            var _modal = ViewManager.ShowViewDialog<ViewHandOutInTextTemplateCard>(Languages.LanguageIds.CLIQ_Local_Manager);
        }

        public void DeleteHandOutInTextTemplate(HandOutInTextTemplate handOutInTextTemplate)
        {
            // Any answer other than Yes returns before the service is called or a message is sent.
            if (MessageDialogManager.ShowQuestion_No_Yes(LanguageManager[Languages.DeleteHandOutInTextTemplate]) != MessageDialogButtonType.Yes) return;

            _handOutTextTemplatesService.DeleteHandOutInTextTemplate(handOutInTextTemplate);
            // Two separate checks, so a TemplateType that is neither HandOut nor HandIn sends no
            // message.
            if(handOutInTextTemplate.TemplateType == HandOutInTextTemplateType.HandOut) MessageManager.Send(new HandOutTextTemplateDeletedMessage(handOutInTextTemplate));
            if(handOutInTextTemplate.TemplateType == HandOutInTextTemplateType.HandIn) MessageManager.Send(new HandInTextTemplateDeletedMessage(handOutInTextTemplate));
        }

        public void CreateHandOutInTextTemplate(HandOutInTextTemplate handOutInTextTemplate)
        {
            var _result = _handOutTextTemplatesService.CreateHandOutInTextTemplate(handOutInTextTemplate);
            // The message carries the template object that was passed in.
            if (handOutInTextTemplate.TemplateType == HandOutInTextTemplateType.HandOut) MessageManager.Send(new HandOutTextTemplateCreatedMessage(handOutInTextTemplate));
            if (handOutInTextTemplate.TemplateType == HandOutInTextTemplateType.HandIn) MessageManager.Send(new HandInTextTemplateCreatedMessage(handOutInTextTemplate));
        }

        public void UpdateHandOutInTextTemplate(HandOutInTextTemplate handOutInTextTemplate)
        {
            _handOutTextTemplatesService.UpdateHandOutInTextTemplate(handOutInTextTemplate);
            // Messages go out only after the service call returns; if it throws, none is sent.
            if (handOutInTextTemplate.TemplateType == HandOutInTextTemplateType.HandOut) MessageManager.Send(new HandOutTextTemplateChangedMessage(handOutInTextTemplate));
            if (handOutInTextTemplate.TemplateType == HandOutInTextTemplateType.HandIn) MessageManager.Send(new HandInTextTemplateChangedMessage(handOutInTextTemplate));
        }
        #endregion
    }
}
