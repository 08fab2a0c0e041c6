using ElvoTor.Managers.Database.DBStoredProcedureNames.Base;

namespace ElvoTor.Managers.Database.DBStoredProcedureNames
{
	/// <summary>
	/// Procedure names for the event families: import creation, status change, access change and
	/// file management. All take the schema prefix.
	/// </summary>
	public class EventsStoredProcedureNames : StoredProcedureNamesBase
    {
        public EventsStoredProcedureNames(string schema) : base(schema)
		{ }

        /// <summary>
        /// Import creation events are read per system and deleted either per system or one at a
        /// time by ID.
        /// </summary>
        public string GetImportCreationEventsBySystem => Schema + "Get_ImportCreationEvents_BySystem";
        public string DeleteImportCreationEventsBySystem => Schema + "Delete_ImportCreationEvents_BySystem";
        public string CreateImportCreationEvent => Schema + "Create_ImportCreationEvent";
        public string DeleteImportCreationEventByID => Schema + "Delete_ImportCreationEvent_ByID";

        /// <summary>
        /// Status change events can be read or deleted by element or by system, and also deleted by
        /// ID.
        /// </summary>
        public string GetStatusChangeEventsByElement => Schema + "Get_StatusChangeEvents_ByElement";
        public string DeleteStatusChangeEventsBySystem => Schema + "Delete_StatusChangeEvents_BySystem";
        public string CreateStatusChangeEvent => Schema + "Create_StatusChangeEvent";
        public string DeleteStatusChangeEventsByElement => Schema + "Delete_StatusChangeEvents_ByElement";
        public string GetStatusChangeEventsBySystem => Schema + "Get_StatusChangeEvents_BySystem";
        public string DeleteStatusChangeEventsByID => Schema + "Delete_StatusChangeEvents_ByID";

        /// <summary>
        /// Access change events follow the same pattern as status change events: element, system
        /// and ID scopes.
        /// </summary>
        public string GetAccessChangeEventsByElement => Schema + "Get_AccessChangeEvents_ByElement";
        public string DeleteAccessChangeEventsBySystem => Schema + "Delete_AccessChangeEvents_BySystem";
        public string CreateAccessChangeEvent => Schema + "Create_AccessChangeEvent";
        public string DeleteAccessChangeEventsByElement => Schema + "Delete_AccessChangeEvents_ByElement";
        public string GetAccessChangeEventsBySystem => Schema + "Get_AccessChangeEvents_BySystem";
        public string DeleteAccessChangeEventsByID => Schema + "Delete_AccessChangeEvents_ByID";
        /// <summary>
        /// Grouped with the access change names, but it deletes cylinder changes by key lines
        /// rather than by element or system.
        /// </summary>
        public string DeleteChangesInCylindersByKeyLines => Schema + "Delete_ChangesInCylinders_ByKeyLines";

        /// <summary>
        /// File management events can be created, read per system, and deleted per element or per
        /// system.
        /// </summary>
        public string CreateFileManagementEvent => Schema + "Create_FileManagementEvent";
        public string DeleteFileManagementEventByElement => Schema + "Delete_FileManagementEvent_ByElement";
        public string DeleteFileManagementEventsBySystem => Schema + "Delete_FileManagementEvents_BySystem";
        public string GetFileManagementEventsBySystem => Schema + "Get_FileManagementEvents_BySystem";
    }
}
