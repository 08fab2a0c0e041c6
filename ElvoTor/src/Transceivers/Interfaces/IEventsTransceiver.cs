/*
 * Persists four event families, each read and cleared per idSystem: import-creation,
 * status-change, access-change and file-management. Status-change and access-change events can
 * also be read or deleted per element, named by idSystem, an EventElementType and an idElement, or
 * deleted by idEvent alone. All four creates return the event object rather than void.
 */
using System.Collections.ObjectModel;

using ElvoTor.DataModel.Events;
using ElvoTor.Types.Events;

namespace ElvoTor.Transceivers.Interfaces
{
	public interface IEventsTransceiver
	{
		ObservableCollection<EventImportCreationInformation> GetImportCreationEventsBySystem(int idSystem);

		void DeleteImportCreationEventsBySystem(int idSystem);

		EventImportCreationInformation CreateImportCreationEvent(EventImportCreationInformation eventInfo);

		void DeleteImportCreationEvent(EventImportCreationInformation eventInfo);

		ObservableCollection<EventStatusChangeInformation> GetStatusChangeEventsByElement(int idSystem, EventElementType elementType, int idElement);

		void DeleteStatusChangeEventsBySystem(int idSystem);

		EventStatusChangeInformation CreateStatusChangeEvent(EventStatusChangeInformation eventInfo);

		void DeleteStatusChangeEventsByElement(int idSystem, EventElementType elementType, int idElement);

		ObservableCollection<EventStatusChangeInformation> GetStatusChangeEventsBySystem(int idSystem);

		/// <summary>
		/// Takes only idEvent with no idSystem, unlike the element and system deletes above.
		/// </summary>
		void DeleteStatusChangeEventsByID(int idEvent);

		ObservableCollection<EventAccessChangeInformation> GetAccessChangeEventsByElement(int idSystem, EventElementType elementType, int idElement);

		void DeleteAccessChangeEventsBySystem(int idSystem);

		EventAccessChangeInformation CreateAccessChangeEvent(EventAccessChangeInformation eventInfo);

		void DeleteAccessChangeEventsByElement(int idSystem, EventElementType elementType, int idElement);

		ObservableCollection<EventAccessChangeInformation> GetAccessChangeEventsBySystem(int idSystem);

		void DeleteAccessChangeEventsByID(int idEvent);

		/// <summary>
		/// Deletes by key line, addressed by idSystem and idKeyLine, and names no event family or
		/// element type.
		/// </summary>
		void DeleteChangesInCylindersByKeyLines(int idSystem, int idKeyLine);

		ObservableCollection<EventFileManagement> GetFileManagementEventBySystem(int idSystem);

		EventFileManagement CreateFileManagementEvent(EventFileManagement eventFileManagement);

		void DeleteFileManagementEventByElement(int idSystem, int idEvent);

		void DeleteFileManagementEventsBySystem(int idSystem);
	}
}
