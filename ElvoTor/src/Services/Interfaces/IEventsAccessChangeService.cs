/*
 * Declares access-change events keyed by system, element type and element id, with create, delete
 * by element or by key line, and Reset.
 */
using System.Collections.ObjectModel;
using ElvoTor.DataModel.Events;
using ElvoTor.Types.Events;

namespace ElvoTor.Services.Interfaces
{
    public interface IEventsAccessChangeService
    {
        ObservableCollection<EventAccessChangeInformation> GetEventsByElement(int idSystem, EventElementType elementType, int idElement);

        /// <summary>
        /// Returns an EventAccessChangeInformation rather than void, so the caller receives an
        /// object back.
        /// </summary>
        EventAccessChangeInformation CreateEvent(EventAccessChangeInformation eventInfo);

        void DeleteEventsByElement(int idSystem, EventElementType elementType, int idElement);

        void DeleteChangesInCylindersByKeyLines(int idSystem, int idKeyLine);

        void Reset(int idSystem);
    }
}
