namespace ElvoTor.Managers.DBUpdates.DBUpdates._2401_2500
{
    using ElvoTor.Managers.Database.Interfaces;
    using ElvoTor.Managers.DBUpdates.DataModel.Base;
    using ElvoTor.Managers.DBUpdates.Utils;

    /// <summary>
    /// Creates the procedures that the events transceiver calls, over the status change, access change,
    /// import/creation and file management event tables of step 2410. The create procedures return the
    /// new event ID.
    /// </summary>
    [DBUpdateInformation(2434, "Create the event stored procedures of the program")]
    public class DBUpdate_2434 : DBUpdateBase
    {
        private const string SP_GET_IMPORT_CREATION_EVENTS_BY_SYSTEM = @"CREATE PROCEDURE [dbo].[Get_ImportCreationEvents_BySystem]
    @s_id_system INT
AS
    SELECT [IDSystem], [IDEvent], [ElementType], [IDElement], [ImportCreationDateTime], [IDCKey], [ElementStatus]
    FROM [events].[ImportCreationEvents] WHERE [IDSystem] = @s_id_system ORDER BY [IDEvent];";

        private const string SP_DELETE_IMPORT_CREATION_EVENTS_BY_SYSTEM = @"CREATE PROCEDURE [dbo].[Delete_ImportCreationEvents_BySystem]
    @s_id_system INT
AS
    DELETE FROM [events].[ImportCreationEvents] WHERE [IDSystem] = @s_id_system;";

        private const string SP_CREATE_IMPORT_CREATION_EVENT = @"CREATE PROCEDURE [dbo].[Create_ImportCreationEvent]
    @s_id_system INT, @o_element_type TINYINT, @n_id_element INT, @d_datetime DATETIME, @s_id_ckey INT, @o_status TINYINT
AS
    SET NOCOUNT ON;
    INSERT INTO [events].[ImportCreationEvents] ([IDSystem], [ElementType], [IDElement], [ImportCreationDateTime], [IDCKey], [ElementStatus])
    VALUES (@s_id_system, @o_element_type, @n_id_element, @d_datetime, @s_id_ckey, @o_status);
    SELECT CAST(SCOPE_IDENTITY() AS INT) AS [IDEvent];";

        private const string SP_DELETE_IMPORT_CREATION_EVENT_BY_ID = @"CREATE PROCEDURE [dbo].[Delete_ImportCreationEvent_ByID]
    @s_id_system INT, @o_element_type TINYINT, @n_id_element INT
AS
    DELETE FROM [events].[ImportCreationEvents] WHERE [IDSystem] = @s_id_system AND [ElementType] = @o_element_type AND [IDElement] = @n_id_element;";

        private const string SP_GET_STATUS_CHANGE_EVENTS_BY_ELEMENT = @"CREATE PROCEDURE [dbo].[Get_StatusChangeEvents_ByElement]
    @s_id_system INT, @o_element_type TINYINT, @n_id_element INT
AS
    SELECT [IDSystem], [IDEvent], [ElementType], [IDElement], [StatusChangeDateTime], [IDCKey], [ElementStatus], [IDKeyHolder], [Comments]
    FROM [events].[StatusChangeEvents] WHERE [IDSystem] = @s_id_system AND [ElementType] = @o_element_type AND [IDElement] = @n_id_element ORDER BY [IDEvent];";

        private const string SP_GET_STATUS_CHANGE_EVENTS_BY_SYSTEM = @"CREATE PROCEDURE [dbo].[Get_StatusChangeEvents_BySystem]
    @s_id_system INT
AS
    SELECT [IDSystem], [IDEvent], [ElementType], [IDElement], [StatusChangeDateTime], [IDCKey], [ElementStatus], [IDKeyHolder], [Comments]
    FROM [events].[StatusChangeEvents] WHERE [IDSystem] = @s_id_system ORDER BY [IDEvent];";

        private const string SP_CREATE_STATUS_CHANGE_EVENT = @"CREATE PROCEDURE [dbo].[Create_StatusChangeEvent]
    @s_id_system INT, @o_element_type TINYINT, @n_id_element INT, @d_datetime DATETIME, @s_id_ckey INT, @o_status TINYINT, @n_id_holder INT, @s_comments NVARCHAR(MAX)
AS
    SET NOCOUNT ON;
    INSERT INTO [events].[StatusChangeEvents] ([IDSystem], [ElementType], [IDElement], [StatusChangeDateTime], [IDCKey], [ElementStatus], [IDKeyHolder], [Comments])
    VALUES (@s_id_system, @o_element_type, @n_id_element, @d_datetime, @s_id_ckey, @o_status, @n_id_holder, @s_comments);
    SELECT CAST(SCOPE_IDENTITY() AS INT) AS [IDEvent];";

        private const string SP_DELETE_STATUS_CHANGE_EVENTS_BY_SYSTEM = @"CREATE PROCEDURE [dbo].[Delete_StatusChangeEvents_BySystem]
    @s_id_system INT
AS
    DELETE FROM [events].[StatusChangeEvents] WHERE [IDSystem] = @s_id_system;";

        private const string SP_DELETE_STATUS_CHANGE_EVENTS_BY_ELEMENT = @"CREATE PROCEDURE [dbo].[Delete_StatusChangeEvents_ByElement]
    @s_id_system INT, @o_element_type TINYINT, @n_id_element INT
AS
    DELETE FROM [events].[StatusChangeEvents] WHERE [IDSystem] = @s_id_system AND [ElementType] = @o_element_type AND [IDElement] = @n_id_element;";

        private const string SP_DELETE_STATUS_CHANGE_EVENTS_BY_ID = @"CREATE PROCEDURE [dbo].[Delete_StatusChangeEvents_ByID]
    @n_id_event INT
AS
    DELETE FROM [events].[StatusChangeEvents] WHERE [IDEvent] = @n_id_event;";

        private const string SP_GET_ACCESS_CHANGE_EVENTS_BY_ELEMENT = @"CREATE PROCEDURE [dbo].[Get_AccessChangeEvents_ByElement]
    @s_id_system INT, @o_element_type TINYINT, @n_id_element INT
AS
    SELECT [IDSystem], [IDEvent], [ElementType], [IDElement], [AccessChangeDateTime], [IDCKey], [ElementChangedType], [IDElementChanged], [ChangedSide], [ChangeType]
    FROM [events].[AccessChangeEvents] WHERE [IDSystem] = @s_id_system AND [ElementType] = @o_element_type AND [IDElement] = @n_id_element ORDER BY [IDEvent];";

        private const string SP_GET_ACCESS_CHANGE_EVENTS_BY_SYSTEM = @"CREATE PROCEDURE [dbo].[Get_AccessChangeEvents_BySystem]
    @s_id_system INT
AS
    SELECT [IDSystem], [IDEvent], [ElementType], [IDElement], [AccessChangeDateTime], [IDCKey], [ElementChangedType], [IDElementChanged], [ChangedSide], [ChangeType]
    FROM [events].[AccessChangeEvents] WHERE [IDSystem] = @s_id_system ORDER BY [IDEvent];";

        private const string SP_CREATE_ACCESS_CHANGE_EVENT = @"CREATE PROCEDURE [dbo].[Create_AccessChangeEvent]
    @s_id_system INT, @o_element_type TINYINT, @n_id_element INT, @d_datetime DATETIME, @s_id_ckey INT, @s_id_element INT, @o_element_changed_type TINYINT, @o_changed_side TINYINT, @o_change_type TINYINT
AS
    SET NOCOUNT ON;
    INSERT INTO [events].[AccessChangeEvents] ([IDSystem], [ElementType], [IDElement], [AccessChangeDateTime], [IDCKey], [IDElementChanged], [ElementChangedType], [ChangedSide], [ChangeType])
    VALUES (@s_id_system, @o_element_type, @n_id_element, @d_datetime, @s_id_ckey, @s_id_element, @o_element_changed_type, @o_changed_side, @o_change_type);
    SELECT CAST(SCOPE_IDENTITY() AS INT) AS [IDEvent];";

        private const string SP_DELETE_ACCESS_CHANGE_EVENTS_BY_SYSTEM = @"CREATE PROCEDURE [dbo].[Delete_AccessChangeEvents_BySystem]
    @s_id_system INT
AS
    DELETE FROM [events].[AccessChangeEvents] WHERE [IDSystem] = @s_id_system;";

        private const string SP_DELETE_ACCESS_CHANGE_EVENTS_BY_ELEMENT = @"CREATE PROCEDURE [dbo].[Delete_AccessChangeEvents_ByElement]
    @s_id_system INT, @o_element_type TINYINT, @n_id_element INT
AS
    DELETE FROM [events].[AccessChangeEvents] WHERE [IDSystem] = @s_id_system AND [ElementType] = @o_element_type AND [IDElement] = @n_id_element;";

        private const string SP_DELETE_ACCESS_CHANGE_EVENTS_BY_ID = @"CREATE PROCEDURE [dbo].[Delete_AccessChangeEvents_ByID]
    @n_id_event INT
AS
    DELETE FROM [events].[AccessChangeEvents] WHERE [IDEvent] = @n_id_event;";

        private const string SP_DELETE_CHANGES_IN_CYLINDERS_BY_KEY_LINES = @"CREATE PROCEDURE [dbo].[Delete_ChangesInCylinders_ByKeyLines]
    @s_id_system INT, @n_id_keyline INT
AS
    DELETE FROM [events].[AccessChangeEvents] WHERE [IDSystem] = @s_id_system AND [ElementType] = 2 AND [ElementChangedType] = 1 AND [IDElementChanged] = @n_id_keyline;";

        private const string SP_GET_FILE_MANAGEMENT_EVENTS_BY_SYSTEM = @"CREATE PROCEDURE [dbo].[Get_FileManagementEvents_BySystem]
    @s_id_system INT
AS
    SELECT [IDSystem], [IDEvent], [MKS], [EventType], [FileName], [DateTime]
    FROM [events].[FileManagementEvents] WHERE [IDSystem] = @s_id_system ORDER BY [IDEvent];";

        private const string SP_CREATE_FILE_MANAGEMENT_EVENT = @"CREATE PROCEDURE [dbo].[Create_FileManagementEvent]
    @s_id_system INT, @s_mks NVARCHAR(50), @s_event_type NVARCHAR(50), @s_file_name NVARCHAR(260), @d_datetime DATETIME
AS
    SET NOCOUNT ON;
    INSERT INTO [events].[FileManagementEvents] ([IDSystem], [MKS], [EventType], [FileName], [DateTime])
    VALUES (@s_id_system, @s_mks, @s_event_type, @s_file_name, @d_datetime);
    SELECT CAST(SCOPE_IDENTITY() AS INT) AS [IDEvent];";

        private const string SP_DELETE_FILE_MANAGEMENT_EVENT_BY_ELEMENT = @"CREATE PROCEDURE [dbo].[Delete_FileManagementEvent_ByElement]
    @s_id_system INT, @n_id_event INT
AS
    DELETE FROM [events].[FileManagementEvents] WHERE [IDSystem] = @s_id_system AND [IDEvent] = @n_id_event;";

        private const string SP_DELETE_FILE_MANAGEMENT_EVENTS_BY_SYSTEM = @"CREATE PROCEDURE [dbo].[Delete_FileManagementEvents_BySystem]
    @s_id_system INT
AS
    DELETE FROM [events].[FileManagementEvents] WHERE [IDSystem] = @s_id_system;";

        public DBUpdate_2434()
        {
        }

        public override void Execute(IDatabaseConnection connection)
        {
            connection.CreateQuery(SP_GET_IMPORT_CREATION_EVENTS_BY_SYSTEM).Execute();
            connection.CreateQuery(SP_DELETE_IMPORT_CREATION_EVENTS_BY_SYSTEM).Execute();
            connection.CreateQuery(SP_CREATE_IMPORT_CREATION_EVENT).Execute();
            connection.CreateQuery(SP_DELETE_IMPORT_CREATION_EVENT_BY_ID).Execute();
            connection.CreateQuery(SP_GET_STATUS_CHANGE_EVENTS_BY_ELEMENT).Execute();
            connection.CreateQuery(SP_GET_STATUS_CHANGE_EVENTS_BY_SYSTEM).Execute();
            connection.CreateQuery(SP_CREATE_STATUS_CHANGE_EVENT).Execute();
            connection.CreateQuery(SP_DELETE_STATUS_CHANGE_EVENTS_BY_SYSTEM).Execute();
            connection.CreateQuery(SP_DELETE_STATUS_CHANGE_EVENTS_BY_ELEMENT).Execute();
            connection.CreateQuery(SP_DELETE_STATUS_CHANGE_EVENTS_BY_ID).Execute();
            connection.CreateQuery(SP_GET_ACCESS_CHANGE_EVENTS_BY_ELEMENT).Execute();
            connection.CreateQuery(SP_GET_ACCESS_CHANGE_EVENTS_BY_SYSTEM).Execute();
            connection.CreateQuery(SP_CREATE_ACCESS_CHANGE_EVENT).Execute();
            connection.CreateQuery(SP_DELETE_ACCESS_CHANGE_EVENTS_BY_SYSTEM).Execute();
            connection.CreateQuery(SP_DELETE_ACCESS_CHANGE_EVENTS_BY_ELEMENT).Execute();
            connection.CreateQuery(SP_DELETE_ACCESS_CHANGE_EVENTS_BY_ID).Execute();
            connection.CreateQuery(SP_DELETE_CHANGES_IN_CYLINDERS_BY_KEY_LINES).Execute();
            connection.CreateQuery(SP_GET_FILE_MANAGEMENT_EVENTS_BY_SYSTEM).Execute();
            connection.CreateQuery(SP_CREATE_FILE_MANAGEMENT_EVENT).Execute();
            connection.CreateQuery(SP_DELETE_FILE_MANAGEMENT_EVENT_BY_ELEMENT).Execute();
            connection.CreateQuery(SP_DELETE_FILE_MANAGEMENT_EVENTS_BY_SYSTEM).Execute();
        }
    }
}
