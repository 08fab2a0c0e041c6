/*
 * Keeps the predefined hand-out and hand-in text templates in the entity list of its base class
 * and splits them by template type on request. Each public method first calls EnsureLoaded, which
 * here fetches the full template list from the transceiver again and rebuilds the entity list, so
 * callers see the transceiver's current set. Deletion reloads both before and after the
 * transceiver call.
 */
using System.Collections.ObjectModel;

using ElvoTor.DataModel;
using ElvoTor.Services;
using ElvoTor.Services.Base;
using ElvoTor.Services.Interfaces;
using ElvoTor.Types.UI;
using ElvoTor.Transceivers.Interfaces;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.Types.Configuration;

namespace ElvoTor.Services
{
    /// <summary>
    /// This class provides the service for loading, displaying and handling the predefined hand out/in texts.
    /// </summary>
    public class HandOutInTextTemplatesService : DataServiceBase<HandOutInTextTemplate, int>, IHandOutInTextTemplatesService
    {
        private IHandOutInTextTemplatesTransceiver _Transceiver = null;
        private IHandOutInTextTemplatesTransceiver Transceiver
        {
            get
            {
                if (this._Transceiver == null)
                {
                    this._Transceiver = ServiceLocator.Current.GetService<IHandOutInTextTemplatesTransceiver>();
                }
                return this._Transceiver;
            }
        }

        public HandOutInTextTemplatesService()
            : base(ListEntityType.HandOutTextTemplate)
        {
        }

        /// <summary>
        /// Builds a new collection of the HandOut-type templates; editing that collection does not
        /// change the entity list.
        /// </summary>
        public ObservableCollection<HandOutInTextTemplate> GetHandOutTextTemplates()
        {
            this.EnsureLoaded();
            ObservableCollection<HandOutInTextTemplate> filteredCollection = new ObservableCollection<HandOutInTextTemplate>();
            int count = this.Entities.Count;
            for (int i = 0; i < count; i++)
            {
                if (Entities[i].TemplateType == HandOutInTextTemplateType.HandOut)
                {
                    filteredCollection.Add(Entities[i]);
                }
            }
            return filteredCollection;
        }

        public ObservableCollection<HandOutInTextTemplate> GetHandInTextTemplates()
        {
            this.EnsureLoaded();
            ObservableCollection<HandOutInTextTemplate> filteredCollection = new ObservableCollection<HandOutInTextTemplate>();
            int count = this.Entities.Count;
            for (int i = 0; i < count; i++)
            {
                if (Entities[i].TemplateType == HandOutInTextTemplateType.HandIn)
                {
                    filteredCollection.Add(Entities[i]);
                }
            }
            return filteredCollection;
        }

        /// <summary>
        /// The instance returned by the transceiver, not the argument, is added to the entity list
        /// and returned, so callers should keep using the return value.
        /// </summary>
        public HandOutInTextTemplate CreateHandOutInTextTemplate(HandOutInTextTemplate handOutInTextTemplate)
        {
            this.EnsureLoaded();
            handOutInTextTemplate = this.Transceiver.CreateHandOutInTextTemplate(handOutInTextTemplate);
            this.Entities.Add(handOutInTextTemplate);
            return handOutInTextTemplate;
        }

        public void UpdateHandOutInTextTemplate(HandOutInTextTemplate handOutInTextTemplate)
        {
            this.EnsureLoaded();
            // The edited template is not written into the entity list here; the next read rebuilds
            // the list from what the transceiver then returns.
            this.Transceiver.UpdateHandOutInTextTemplate(handOutInTextTemplate);
        }

        public HandOutInTextTemplate GetHandOutInTextTemplateByID(int id)
        {
            this.EnsureLoaded();
            return this.GetByID(id);
        }

        public void DeleteHandOutInTextTemplate(HandOutInTextTemplate handOutInTextTemplate)
        {
            // The list is reloaded before the lookup, so a template no longer returned by the
            // transceiver is found missing and the method returns without a delete call.
            this.DataLoaded = false;
            this.EnsureLoaded();
            if (this.GetByID(handOutInTextTemplate.ID) == null)
            {
                return;
            }
            this.Transceiver.DeleteHandOutInTextTemplate(handOutInTextTemplate.ID);
            bool result = this.Entities.Remove(handOutInTextTemplate);
            // Reloading after the delete makes the entity list match what the transceiver now
            // returns, whatever the Remove call did.
            this.DataLoaded = false;
            this.EnsureLoaded();
        }

        /// <summary>
        /// This loader has no DataLoaded shortcut: each call fetches all templates, clears the
        /// entity list and refills it. LoadingData is reset in the finally block even when the
        /// fetch throws, and in that case the old entities remain because ClearEntities is never
        /// reached.
        /// </summary>
        private void EnsureLoaded()
        {
            try
            {
                LoadingData = true;
                ObservableCollection<HandOutInTextTemplate> handOutInTextTemplates = Transceiver.GetHandOutInTextTemplates();
                int handOutInTextTemplateCount = handOutInTextTemplates.Count;
                this.ClearEntities();
                for (int i = 0; i < handOutInTextTemplateCount; i++)
                {
                    this.AddEntity(handOutInTextTemplates[i]);
                }
                DataLoaded = true;
            }
            finally
            {
                LoadingData = false;
            }
        }
    }
}
