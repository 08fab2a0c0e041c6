/*
 * Declares status-change events keyed by system, element type and element id: a collection getter,
 * a create that returns the event, a delete by element, and Reset by system id.
 */
using System.Collections.ObjectModel;
using ElvoTor.DataModel.Events;
using ElvoTor.Types.Events;

namespace ElvoTor.Services.Interfaces
{
    public interface IEventsStatusChangeService
    {
        ObservableCollection<EventStatusChangeInformation> GetEventsByElement(int idSystem, EventElementType elementType, int idElement);

        EventStatusChangeInformation CreateEvent(EventStatusChangeInformation eventInfo);

        void DeleteEventsByElement(int idSystem, EventElementType elementType, int idElement);

        void Reset(int idSystem);
    }
}
