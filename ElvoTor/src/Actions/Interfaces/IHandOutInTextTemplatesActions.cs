/*
 * Declares card views and create, update and delete operations for hand-out and hand-in text
 * templates. Both kinds use the same HandOutInTextTemplate type, with a separate show method for
 * each.
 */
using ElvoTor.DataModel;

namespace ElvoTor.Actions.Interfaces
{
    public interface IHandOutInTextTemplatesActions
    {
        public void ShowHandOutTextTemplateCard(HandOutInTextTemplate handOutTextTemplate);

        public void ShowHandInTextTemplateCard(HandOutInTextTemplate handInTextTemplate);
        public void ShowNewHandOutTextTemplateCard();

        public void ShowNewHandInTextTemplateCard();

        public void DeleteHandOutInTextTemplate(HandOutInTextTemplate handOutInTextTemplate);

        public void CreateHandOutInTextTemplate(HandOutInTextTemplate handOutInTextTemplate);

        public void UpdateHandOutInTextTemplate(HandOutInTextTemplate handOutInTextTemplate);
    }
}
