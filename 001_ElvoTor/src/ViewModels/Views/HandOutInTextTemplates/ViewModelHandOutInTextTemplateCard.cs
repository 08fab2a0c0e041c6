using ElvoTor.DataModel;
using ElvoTor.Parameters.Cards;
using ElvoTor.Parameters.HandOutInTextTemplates;
using ElvoTor.ViewModels.Bases;

namespace ElvoTor.ViewModels.Views.HandOutInTextTemplates
{
    /// <summary>
    /// Hand-out or hand-in text template card, for a template given in a ShowCardParameter or a
    /// new one given in a ShowNewHandOutTextTemplateCardParameter.
    /// </summary>
    public class ViewModelHandOutInTextTemplateCard : ViewModelBase
    {
        public HandOutInTextTemplate Template { get; private set; }

        public bool IsNew { get; private set; }

        public override void DeferredConstructor()
        {
            if (ParameterManager.ExistsParameter<ShowNewHandOutTextTemplateCardParameter>())
            {
                Template = ParameterManager.GetParameter<ShowNewHandOutTextTemplateCardParameter>().Element as HandOutInTextTemplate;
                IsNew = true;
            }
            else if (ParameterManager.ExistsParameter<ShowCardParameter>())
            {
                Template = ParameterManager.GetParameter<ShowCardParameter>().Element as HandOutInTextTemplate;
            }
            CloseVisible = true;
        }
    }
}
