/*
 * Caches file-management events and records, as the cache key, the element type and element ID the
 * list was loaded for. The fetch itself asks the transceiver for every file-management event of
 * the system. elementType and idElement are only stored as the key and do not filter the result.
 * Reading with a different key clears and reloads the list. Creation switches the key before
 * storing the event and then either reloads or appends the returned event. Deleting the cached
 * element's events or calling Reset drops the cache and returns the key to None and 0.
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
    public class EventsFileManagementService : DataServiceBase<EventFileManagement, EventFileItemID>, IEventsFileManagementService
    {
        private IEventsTransceiver _transceiver;
        /// <summary>
        /// Together with _currentElementType, this forms the key of the cached list. The pair None
        /// and 0 means nothing is cached.
        /// </summary>
        private int _currentEntityID = 0;
        private EventFileManagementType _currentElementType = EventFileManagementType.None;
        public EventsFileManagementService() : base(ListEntityType.EventsFileManagement)
        { }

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

        public ObservableCollection<EventFileManagement> GetEventsBySystem(int idSystem, EventFileManagementType elementType, int idElement)
        {
            // A change in either part of the key forces a reload. For example, a cache for (type
            // T, 5) asked for (T, 6) is cleared and loaded again. A repeated (T, 5) is served from
            // memory.
            if (_currentElementType != elementType || _currentEntityID != idElement)
            {
                ClearEntities();
                this.DataLoaded = false;
                LoadDataOnce(idSystem, elementType, idElement);
            }
            // Recorded only after a successful load, so a failed load is tried again.
            if (this.DataLoaded)
            {
                _currentElementType = elementType;
                _currentEntityID = idElement;
            }
            return Entities;
        }

        public EventFileManagement CreateEvent(EventFileManagement eventInfo)
        {
            // Unlike the read path, the key is switched here before anything is stored. DataLoaded
            // is then cleared so that the branch below reloads the list.
            if (_currentElementType != eventInfo.ID.ElementType || _currentEntityID != eventInfo.ID.IDElement)
            {
                ClearEntities();
                _currentElementType = eventInfo.ID.ElementType;
                _currentEntityID = eventInfo.ID.IDElement;
                this.DataLoaded = false;
            }

            // The event returned by the transceiver replaces the argument, and that returned event
            // is what is cached and returned.
            eventInfo = Transceiver.CreateFileManagementEvent(eventInfo);
            if (!this.DataLoaded)
            {
                // The reload fetches every event of the system, including the new one, so it is
                // not appended separately.
                LoadDataOnce(eventInfo.IDSystem, eventInfo.ID.ElementType, eventInfo.ID.IDElement);
            }
            else
            {
                AddEntity(eventInfo);
            }

            return eventInfo;
        }

        public void DeleteEventsByElement(int idSystem, EventFileManagementType elementType, int idElement)
        {
            // The cache is dropped only when both the type and the ID match the cached key. The
            // transceiver call below passes only idSystem and idElement, without the type.
            if (_currentElementType == elementType)
            {
                if (_currentEntityID == idElement)
                {
                    _currentElementType = EventFileManagementType.None;
                    _currentEntityID = 0;
                    ClearEntities();
                    this.DataLoaded = false;
                }
            }
            Transceiver.DeleteFileManagementEventByElement(idSystem, idElement);
        }

        /// <summary>
        /// Only the transceiver is called. The cached list and its key are kept until Reset or a
        /// key change.
        /// </summary>
        public void DeleteEventsBySystem(int idSystem)
        {
            Transceiver.DeleteFileManagementEventsBySystem(idSystem);
        }

        public void Reset(int idSystem)
        {
            _currentElementType = EventFileManagementType.None;
            _currentEntityID = 0;
            this.DataLoaded = false;
            ClearEntities();
        }

        private void LoadDataOnce(int idSystem, EventFileManagementType elementType, int idElement)
        {
            // When DataLoaded is already true, the call returns at once without changing the key.
            if (DataLoaded) { return; }

            try
            {
                this.LoadingData = true;

                var entities = Transceiver.GetFileManagementEventBySystem(idSystem);
                int count = entities.Count;

                this.ClearEntities();
                for (int i = 0; i < count; i++)
                {
                    this.AddEntity(entities[i]);
                }

                this._currentElementType = elementType;
                this._currentEntityID = idElement;

                this.DataLoaded = true;
            }
            catch
            {
                _currentElementType = EventFileManagementType.None;
                _currentEntityID = 0;
            }
            finally
            {
                this.LoadingData = false;
            }
        }
    }
}
