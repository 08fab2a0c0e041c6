/*
 * Declares import/creation events: a per-system getter, a lookup by element, create, delete by
 * element, and Reset with a forceReload flag.
 */
using System.Collections.ObjectModel;
using ElvoTor.DataModel.Events;
using ElvoTor.Types.Events;

namespace ElvoTor.Services.Interfaces
{
    public interface IEventsImportCreationService
    {
        ObservableCollection<EventImportCreationInformation> GetEventsBySystem(int idSystem);

        /// <summary>
        /// Returns a single event for the given element rather than a collection.
        /// </summary>
        EventImportCreationInformation GetEventByID(int idSystem, EventElementType elementType, int idElement);

        EventImportCreationInformation CreateEvent(EventImportCreationInformation eventInfo);

        void DeleteEvent(int idSystem, EventElementType elementType, int idElement);

        void Reset(int idSystem, bool forceReload);
    }
}
