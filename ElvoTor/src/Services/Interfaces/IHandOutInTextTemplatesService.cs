/*
 * Declares hand-out and hand-in text templates held as one HandOutInTextTemplate type, with
 * separate getters for each kind, a lookup by id, and create, update and delete.
 */
using System.Collections.ObjectModel;
using ElvoTor.DataModel;

namespace ElvoTor.Services.Interfaces
{
    public interface IHandOutInTextTemplatesService
    {
        bool DataLoaded { get; }

        /// <summary>
        /// These getters and the id lookup take no system id, unlike the getters of the other
        /// services here.
        /// </summary>
        ObservableCollection<HandOutInTextTemplate> GetHandOutTextTemplates();

        ObservableCollection<HandOutInTextTemplate> GetHandInTextTemplates();

        void UpdateHandOutInTextTemplate(HandOutInTextTemplate handOutInTextTemplate);

        HandOutInTextTemplate GetHandOutInTextTemplateByID(int id);

        HandOutInTextTemplate CreateHandOutInTextTemplate(HandOutInTextTemplate handOutInTextTemplate);

        void DeleteHandOutInTextTemplate(HandOutInTextTemplate handOutInTextTemplate);
    }
}
