namespace ElvoTor.Managers.DBUpdates.DBUpdates._2401_2500
{
    using ElvoTor.Managers.Database.Interfaces;
    using ElvoTor.Managers.DBUpdates.DataModel.Base;
    using ElvoTor.Managers.DBUpdates.Utils;

    /// <summary>
    /// Creates the file management event procedures that the events transceiver calls, over the table of
    /// step 2410; the create procedure returns the new event ID.
    /// </summary>
    [DBUpdateInformation(2434, "Create the file management event stored procedures of the program")]
    public class DBUpdate_2434 : DBUpdateBase
    {
        private const string SP_GET_FILE_MANAGEMENT_EVENTS_BY_SYSTEM = @"CREATE PROCEDURE [events].[GetFileManagementEventsBySystem]
    @s_id_system INT
AS
    SELECT [IDSystem], [IDEvent], [MKS], [EventType], [FileName], [DateTime]
    FROM [events].[EventsFileManagement] WHERE [IDSystem] = @s_id_system ORDER BY [IDEvent];";

        private const string SP_CREATE_FILE_MANAGEMENT_EVENT = @"CREATE PROCEDURE [events].[CreateFileManagementEvent]
    @s_id_system INT, @s_mks NVARCHAR(50), @s_event_type NVARCHAR(50), @s_file_name NVARCHAR(260), @d_datetime DATETIME
AS
    SET NOCOUNT ON;
    INSERT INTO [events].[EventsFileManagement] ([IDSystem], [MKS], [EventType], [FileName], [DateTime])
    VALUES (@s_id_system, @s_mks, @s_event_type, @s_file_name, @d_datetime);
    SELECT CAST(SCOPE_IDENTITY() AS INT) AS [IDEvent];";

        private const string SP_DELETE_FILE_MANAGEMENT_EVENT_BY_ELEMENT = @"CREATE PROCEDURE [events].[DeleteFileManagementEventByElement]
    @s_id_system INT, @n_id_event INT
AS
    DELETE FROM [events].[EventsFileManagement] WHERE [IDSystem] = @s_id_system AND [IDEvent] = @n_id_event;";

        private const string SP_DELETE_FILE_MANAGEMENT_EVENTS_BY_SYSTEM = @"CREATE PROCEDURE [events].[DeleteFileManagementEventsBySystem]
    @s_id_system INT
AS
    DELETE FROM [events].[EventsFileManagement] WHERE [IDSystem] = @s_id_system;";

        public DBUpdate_2434()
        {
        }

        public override void Execute(IDatabaseConnection connection)
        {
            connection.CreateQuery(SP_GET_FILE_MANAGEMENT_EVENTS_BY_SYSTEM).Execute();
            connection.CreateQuery(SP_CREATE_FILE_MANAGEMENT_EVENT).Execute();
            connection.CreateQuery(SP_DELETE_FILE_MANAGEMENT_EVENT_BY_ELEMENT).Execute();
            connection.CreateQuery(SP_DELETE_FILE_MANAGEMENT_EVENTS_BY_SYSTEM).Execute();
        }
    }
}
