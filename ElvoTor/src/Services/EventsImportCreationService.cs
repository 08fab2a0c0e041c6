/*
 * Caches the import and creation event records of one system, loaded from the events transceiver
 * on the first call after construction or Reset. Records are found by element type plus element
 * ID, taken from each entry's EventItemID. Create goes to the store before the cache and delete
 * goes to the cache before the store. Once loaded, the cache is not refetched for another system
 * ID until Reset is called.
 */
using ElvoTor.DataModel.Events;
using ElvoTor.Services.Base;
using ElvoTor.Services.Interfaces;
using ElvoTor.Transceivers.Interfaces;
using ElvoTor.Types.Events;
using ElvoTor.Types.UI;
using ElvoTor.Utils.DependencyInjection;
using System.Collections.ObjectModel;

namespace ElvoTor.Services
{
    public class EventsImportCreationService : DataServiceBase<EventImportCreationInformation, EventItemID>, IEventsImportCreationService
    {
        private IEventsTransceiver mTransceiver;

        public EventsImportCreationService() :
            base(ListEntityType.EventsImportCreation)
        {
        }

        /// <summary>
        /// Resolved from the service locator on first use and reused afterwards.
        /// </summary>
        private IEventsTransceiver EventsTransceiver
        {
            get
            {
                if (mTransceiver == null)
                {
                    mTransceiver = ServiceLocator.Current.GetService<IEventsTransceiver>();
                }

                return mTransceiver;
            }
        }
        
        /// <summary>
        /// Returns the cached collection itself, not a copy.
        /// </summary>
        public ObservableCollection<EventImportCreationInformation> GetEventsBySystem(int idSystem)
        {
            LoadEventsIfNecessary(idSystem);
            return Entities;
        }

        /// <summary>
        /// Returns the first record whose ID has both the given element type and element ID, or
        /// null.
        /// </summary>
        public EventImportCreationInformation GetEventByID(int idSystem, EventElementType elementType, int idElement)
        {
            LoadEventsIfNecessary(idSystem);

            int count = Entities.Count;

            for (int i = 0; i < count; i++)
            {
                EventImportCreationInformation eventInfo = Entities[i];

                if (eventInfo.ID.ElementType == elementType)
                {
                    if (eventInfo.ID.IDElement == idElement)
                    {
                        return eventInfo;
                    }
                }
            }

            return null;
        }

        public EventImportCreationInformation CreateEvent(EventImportCreationInformation eventInfo)
        {
            LoadEventsIfNecessary(eventInfo.IDSystem);
            // The object returned by the transceiver replaces the argument, and that returned
            // object is the one cached and handed back.
            eventInfo = EventsTransceiver.CreateImportCreationEvent(eventInfo);
            AddEntity(eventInfo);
            return eventInfo;
        }

        public void DeleteEvent(int idSystem, EventElementType elementType, int idElement)
        {
            LoadEventsIfNecessary(idSystem);
            EventImportCreationInformation eventToRemove = null;
            int count = Entities.Count;

            for (int i = 0; i < count; i++)
            {
                EventImportCreationInformation eventInfo = Entities[i];

                if (eventInfo.ID.ElementType == elementType)
                {
                    if (eventInfo.ID.IDElement == idElement)
                    {
                        eventToRemove = eventInfo;
                        break;
                    }
                }
            }

            // No matching record means nothing is removed and the store is not called.
            if (eventToRemove == null)
            {
                return;
            }

            // The record leaves the cache before the store delete runs, so a failing store call
            // still leaves it out of the cache.
            RemoveEntity(eventToRemove);

            EventsTransceiver.DeleteImportCreationEvent(eventToRemove);
        }

        /// <summary>
        /// With forceReload the records are fetched again at once, and the load clears the old
        /// entries itself. Otherwise the cache is emptied and refilled on the next call.
        /// </summary>
        public void Reset(int idSystem, bool forceReload)
        {
            DataLoaded = false;

            if (forceReload)
            {
                LoadEventsIfNecessary(idSystem);
            }
            else
            {
                ClearEntities();
            }
        }

        private void LoadEventsIfNecessary(int idSystem)
        {
            if (DataLoaded)
            {
                return;
            }

            try
            {
                LoadingData = true;

                // Fetched before clearing, so a failing fetch keeps the old cache. DataLoaded is
                // set only after all records have been added.
                ObservableCollection<EventImportCreationInformation> events = EventsTransceiver.GetImportCreationEventsBySystem(idSystem);
                int count = events.Count;
                ClearEntities();

                for (int i = 0; i < count; i++)
                {
                    AddEntity(events[i]);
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
