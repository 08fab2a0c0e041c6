/*
 * Caches the status change events of one element, identified by element type and ID, in the
 * inherited Entities collection. The events are loaded through a lazily resolved events
 * transceiver. The element identity fields and DataLoaded decide whether GetEventsByElement
 * returns the cached list or must reload. CreateEvent persists an event and then either reloads
 * the element or appends the returned event at the end. DeleteEventsByElement and Reset drop the
 * cache.
 */
using System.Collections.ObjectModel;
using System.Linq;
using ElvoTor.DataModel.Events;
using ElvoTor.Services.Base;
using ElvoTor.Services.Interfaces;
using ElvoTor.Transceivers.Interfaces;
using ElvoTor.Types.Events;
using ElvoTor.Types.UI;
using ElvoTor.Utils.DependencyInjection;

namespace ElvoTor.Services
{
    public class EventsStatusChangeService : DataServiceBase<EventStatusChangeInformation, EventItemID>, IEventsStatusChangeService
    {
        #region Attributes

        private IEventsTransceiver _transceiver;

        /// <summary>
        /// With _elementTypeChanged, names the cached element; None and 0 mean no element is
        /// cached.
        /// </summary>
        private int _idElement;
        private EventElementType _elementTypeChanged;

        #endregion // Attributes

        #region CreationMethods

        public EventsStatusChangeService()
            : base(ListEntityType.EventsStatusChanged)
        {

        }
        #endregion // CreationMethods

        #region Properties

        private IEventsTransceiver Transceiver
        {
            get
            {
                if (_transceiver == null)
                {
                    _transceiver = ServiceLocator.Current.GetService<IEventsTransceiver>();
                }

                return _transceiver;
            }
        }
        #endregion // Properties

        #region PublicMethods

        public ObservableCollection<EventStatusChangeInformation> GetEventsByElement(int idSystem, EventElementType elementType, int idElement)
        {
            // Switching element clears the list and the loaded flag before loading, so events of
            // two elements are never mixed.
            if (_elementTypeChanged != elementType || _idElement != idElement)
            {
                ClearEntities();
                DataLoaded = false;
                LoadEventsElement(idSystem, elementType, idElement);
            }

            // Recorded only after a successful load, so a repeated request for the same element
            // returns the cached list without reloading, while a failed load is tried again.
            if (DataLoaded)
            {
                _elementTypeChanged = elementType;
                _idElement = idElement;
            }
            return Entities;
        }

        public EventStatusChangeInformation CreateEvent(EventStatusChangeInformation eventInfo)
        {
            // If the items in memory are from another element, then the memory is cleaned.
            if (_elementTypeChanged != eventInfo.ID.ElementType || _idElement != eventInfo.ID.IDElement)
            {
                // An event for a new element starts from an empty list. Because DataLoaded is then
                // false, the event is shown through a full reload below rather than being
                // appended.
                ClearEntities();
                _elementTypeChanged = eventInfo.ID.ElementType;
                _idElement = eventInfo.ID.IDElement;
                DataLoaded = false;
            }

            // The returned instance replaces the argument and is what gets cached and returned.
            eventInfo = Transceiver.CreateStatusChangeEvent(eventInfo);

            if (!DataLoaded)
            {
                LoadEventsElement(eventInfo.IDSystem, eventInfo.ID.ElementType, eventInfo.ID.IDElement);

            }
            else
            {
                // Appended at the end of the list.
                AddEntity(eventInfo);
            }

            return eventInfo;
        }

        public void DeleteEventsByElement(int idSystem, EventElementType elementType, int idElement)
        {
            // Both type and ID must match for the cache to be dropped; the store delete below
            // always runs.
            if (_elementTypeChanged == elementType)
            {
                if (_idElement == idElement)
                {
                    _elementTypeChanged = EventElementType.None;
                    _idElement = 0;
                    ClearEntities();
                    DataLoaded = false;
                }
            }
            Transceiver.DeleteStatusChangeEventsByElement(idSystem, elementType, idElement);
        }

        public void Reset(int idSystem)
        {
            _elementTypeChanged = EventElementType.None;
            _idElement = 0;
            DataLoaded = false;
            ClearEntities();
        }
        #endregion // PublicMethods

        #region PrivateMethods

        private void LoadEventsElement(int idSystem, EventElementType elementType, int idElement)
        {
            if (DataLoaded)
            {
                return;
            }

            try
            {
                LoadingData = true;

                // Fetched before clearing. On failure the catch only resets the identity, so
                // Entities keeps what it held and DataLoaded stays false.
                ObservableCollection<EventStatusChangeInformation> events = Transceiver.GetStatusChangeEventsByElement(idSystem, elementType, idElement);
                int eventCount = events.Count;

                ClearEntities();

                for (int index = 0; index < eventCount; index++)
                {
                    AddEntity(events[index]);
                }

                _elementTypeChanged = elementType;
                _idElement = idElement;
                DataLoaded = true;
            }
            catch
            {
                // The exception is swallowed, not rethrown; the reset identity makes the next
                // GetEventsByElement call reload.
                _elementTypeChanged = EventElementType.None;
                _idElement = 0;
            }
            finally
            {
                LoadingData = false;
            }

        }


        #endregion // Private methods
    }
}
