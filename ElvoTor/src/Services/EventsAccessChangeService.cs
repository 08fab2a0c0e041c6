/*
 * Caches the access change events of one element, identified by element type and ID, in the
 * inherited Entities collection. The events are loaded through a lazily resolved events
 * transceiver. _elementTypeChanged and _idElement name the cached element, and DataLoaded marks a
 * completed load. GetEventsByElement reloads only when the element differs. CreateEvent persists
 * an event and then reloads or puts it at the front. The delete methods drop or prune the cache
 * before deleting from the store. A failed load is swallowed, so the identity is reset to None and
 * 0 and DataLoaded stays false.
 */
using ElvoTor.DataModel.Events;
using ElvoTor.Services.Base;
using ElvoTor.Services.Interfaces;
using ElvoTor.Transceivers.Interfaces;
using ElvoTor.Types.Events;
using ElvoTor.Types.UI;
using ElvoTor.Utils.DependencyInjection;
using System.Collections.ObjectModel;
using System.Linq;

namespace ElvoTor.Services
{
    public class EventsAccessChangeService : DataServiceBase<EventAccessChangeInformation, EventItemID>, IEventsAccessChangeService
    {
        #region Attributes

        private IEventsTransceiver _transceiver;

        /// <summary>
        /// Together with the next field, identifies the element whose events are cached; None and 0
        /// mean nothing is cached.
        /// </summary>
        private int _idElement;
        private EventElementType _elementTypeChanged;

        #endregion // Attributes

        #region CreationMethods

        public EventsAccessChangeService()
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

        public ObservableCollection<EventAccessChangeInformation> GetEventsByElement(int idSystem, EventElementType elementType, int idElement)
        {
            // A request for the element already cached returns Entities as it is, without calling
            // the transceiver.
            if (_elementTypeChanged != elementType || _idElement != idElement)
            {
                ClearEntities();
                DataLoaded = false;
                LoadEventsElement(idSystem, elementType, idElement);
            }

            // Set only after a successful load, so a later call for the same element retries a
            // failed load.
            if (DataLoaded)
            {
                _elementTypeChanged = elementType;
                _idElement = idElement;
            }
            return Entities;
        }

        public EventAccessChangeInformation CreateEvent(EventAccessChangeInformation eventInfo)
        {
            // If the items in memory are from another element, then the memory is cleaned.
            if (_elementTypeChanged != eventInfo.ID.ElementType || _idElement != eventInfo.ID.IDElement)
            {
                ClearEntities();
                _elementTypeChanged = eventInfo.ID.ElementType;
                _idElement = eventInfo.ID.IDElement;
                DataLoaded = false;
            }

            // The returned instance replaces the argument, so what is cached and returned is the
            // object the transceiver produced.
            eventInfo = Transceiver.CreateAccessChangeEvent(eventInfo);

            if (!DataLoaded)
            {
                LoadEventsElement(eventInfo.IDSystem, eventInfo.ID.ElementType, eventInfo.ID.IDElement);

            }
            else
            {
                // Inserted at index 0, at the front of the list, rather than appended.
                InsertEntity(0, eventInfo);
            }

            return eventInfo;
        }

        public void DeleteEventsByElement(int idSystem, EventElementType elementType, int idElement)
        {
            // The cache is discarded only when both type and ID match; the store delete runs in
            // every case.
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

            Transceiver.DeleteAccessChangeEventsByElement(idSystem, elementType, idElement);
        }

        public void DeleteChangesInCylindersByKeyLines(int idSystem, int idKeyLine)
        {
            // When a non-cylinder element or nothing is cached, the whole cache is dropped instead
            // of being filtered.
            if (_elementTypeChanged != EventElementType.Cylinder)
            {
                _elementTypeChanged = EventElementType.None;
                _idElement = 0;
                ClearEntities();
                DataLoaded = false;
            }
            else
            {
                // Walks backwards so RemoveAt does not shift items not yet visited. It removes,
                // directly from Entities, only events whose changed element is a key line with
                // this ID.
                for (int index = Entities.Count - 1; index >= 0; index--)
                {
                    EventAccessChangeInformation entity = Entities[index];
                    if (entity.ElementChangedType == EventAccessChangedElementType.KeyLine)
                    {
                        if (entity.IDElementChanged == idKeyLine)
                        {
                            Entities.RemoveAt(index);
                        }
                    }
                }
            }

            Transceiver.DeleteChangesInCylindersByKeyLines(idSystem, idKeyLine);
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

                ObservableCollection<EventAccessChangeInformation> events = Transceiver.GetAccessChangeEventsByElement(idSystem, elementType, idElement);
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
                // The exception is not rethrown. Callers see DataLoaded still false, and with the
                // identity reset, the next GetEventsByElement call reloads.
                _elementTypeChanged = EventElementType.None;
                _idElement = 0;
            }
            finally
            {
                // Cleared on success and failure alike.
                LoadingData = false;
            }

        }


        #endregion // Private methods
    }
}
