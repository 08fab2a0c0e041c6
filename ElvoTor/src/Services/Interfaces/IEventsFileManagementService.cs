/*
 * Declares file-management events with a filtered getter, create, delete by element or by whole
 * system, and Reset.
 */
using System.Collections.ObjectModel;
using ElvoTor.DataModel.Events;
using ElvoTor.Types.Events;

namespace ElvoTor.Services.Interfaces
{
    public interface IEventsFileManagementService
    {
        /// <summary>
        /// Also filters by element type and element id, not only by system.
        /// </summary>
        ObservableCollection<EventFileManagement> GetEventsBySystem(int idSystem, EventFileManagementType elementType, int idElement);

        EventFileManagement CreateEvent(EventFileManagement eventInfo);

        void DeleteEventsByElement(int idSystem, EventFileManagementType elementType, int idElement);

        void DeleteEventsBySystem(int idSystem);

        void Reset(int idSystem);
    }
}
