/*
 * Gathers procedure names for four event kinds: import creation, status change, access change and
 * file management events. Each name is the base Schema followed by fixed text, so all four kinds
 * sit under one schema. Each kind can be created one at a time and read and deleted by system;
 * further deletes by element or by ID vary per kind.
 */
using ElvoTor.Managers.Database.DBStoredProcedureNames.Base;

namespace ElvoTor.Managers.Database.DBStoredProcedureNames
{
	public class EventsStoredProcedureNames : StoredProcedureNamesBase
    {
        public EventsStoredProcedureNames(string schema) : base(schema)
		{ }

        /// <summary>
        /// Import creation events have no by-element read or delete, only the single delete by ID.
        /// </summary>
        public string GetImportCreationEventsBySystem => Schema + "GetImportCreationEventsBySystem";
        public string DeleteImportCreationEventsBySystem => Schema + "DeleteImportCreationEventsBySystem";
        public string CreateImportCreationEvent => Schema + "CreateImportCreationEvent";
        public string DeleteImportCreationEventByID => Schema + "DeleteImportCreationEventByID";

        /// <summary>
        /// Status change and access change events share the same six operations, by element, by
        /// system and by ID.
        /// </summary>
        public string GetStatusChangeEventsByElement => Schema + "GetStatusChangeEventsByElement";
        public string DeleteStatusChangeEventsBySystem => Schema + "DeleteStatusChangeEventsBySystem";
        public string CreateStatusChangeEvent => Schema + "CreateStatusChangeEvent";
        public string DeleteStatusChangeEventsByElement => Schema + "DeleteStatusChangeEventsByElement";
        public string GetStatusChangeEventsBySystem => Schema + "GetStatusChangeEventsBySystem";
        public string DeleteStatusChangeEventsByID => Schema + "DeleteStatusChangeEventsByID";

        public string GetAccessChangeEventsByElement => Schema + "GetAccessChangeEventsByElement";
        public string DeleteAccessChangeEventsBySystem => Schema + "DeleteAccessChangeEventsBySystem";
        public string CreateAccessChangeEvent => Schema + "CreateAccessChangeEvent";
        public string DeleteAccessChangeEventsByElement => Schema + "DeleteAccessChangeEventsByElement";
        public string GetAccessChangeEventsBySystem => Schema + "GetAccessChangeEventsBySystem";
        public string DeleteAccessChangeEventsByID => Schema + "DeleteAccessChangeEventsByID";
        /// <summary>
        /// The one name here whose text is not tied to an event kind; it sits among the access
        /// change names.
        /// </summary>
        public string DeleteChangesInCylindersByKeyLines => Schema + "DeleteChangesInCylindersByKeyLines";

        /// <summary>
        /// File management events have a singular by-element delete and no read by element or
        /// delete by ID.
        /// </summary>
        public string CreateFileManagementEvent => Schema + "CreateFileManagementEvent";
        public string DeleteFileManagementEventByElement => Schema + "DeleteFileManagementEventByElement";
        public string DeleteFileManagementEventsBySystem => Schema + "DeleteFileManagementEventsBySystem";
        public string GetFileManagementEventsBySystem => Schema + "GetFileManagementEventsBySystem";
    }
}
