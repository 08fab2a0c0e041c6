namespace ElvoTor.Managers.DBUpdates.DBUpdates._1901_2000
{
    using ElvoTor.Managers.Database.Interfaces;
    using ElvoTor.Managers.DBUpdates.DataModel.Base;
    using ElvoTor.Managers.DBUpdates.Utils;

    /// <summary>
    /// Creates the controller task received notifications table with its main index, and the procedures
    /// to get, create and delete its notifications by system; update 2026 changes the create procedure
    /// to write the job type and result.
    /// </summary>
    [DBUpdateInformation(1999, "Create schema controllerTaskReceivedNotifications, the table ControllerTaskReceivedNotifications and its stored procedures")]
    public class DBUpdate_1999 : DBUpdateBase
    {
        /// <inheritdoc />
        public DBUpdate_1999()
        {
        }

        /// <inheritdoc />
        public override void Execute(IDatabaseConnection connection)
        {
            this.CreateSchema(connection, "controllerTaskReceivedNotifications");
            this.CreateTable(connection, "controllerTaskReceivedNotifications", "ControllerTaskReceivedNotifications", "[ID] INT IDENTITY(1,1) NOT NULL, [IDSystem] INT NOT NULL, [IDKey] INT NOT NULL, [Status] TINYINT NOT NULL, " +
                "[DateOfExecution] DATETIME NOT NULL, [JobType] TINYINT NOT NULL DEFAULT(0), [Result] TINYINT NOT NULL DEFAULT(0)");
            this.CreatePrimaryKeyForTable(connection, "controllerTaskReceivedNotifications", "ControllerTaskReceivedNotifications", "ID");
            connection.CreateQuery("CREATE NONCLUSTERED INDEX [IX_ControllerTaskReceivedNotifications_Main] ON [controllerTaskReceivedNotifications].[ControllerTaskReceivedNotifications]([IDSystem] ASC)").Execute();

            const string CREATE_NOTIFICATION =
               @"CREATE PROCEDURE [controllerTaskReceivedNotifications].[CreateControllerTaskReceivedNotification]
    @IDSystem INT, @IDKey INT, @Status TINYINT, @DateOfExecution DATETIME
AS
    INSERT INTO [controllerTaskReceivedNotifications].[ControllerTaskReceivedNotifications]
        ([IDSystem], [IDKey], [Status], [DateOfExecution])
    VALUES
        (@IDSystem, @IDKey, @Status, @DateOfExecution);";

            const string DELETE_NOTIFICATIONS =
               @"CREATE PROCEDURE [controllerTaskReceivedNotifications].[DeleteControllerTaskReceivedNotificationsBySystem]
    @IDSystem INT
AS
    DELETE FROM [controllerTaskReceivedNotifications].[ControllerTaskReceivedNotifications] WHERE [IDSystem] = @IDSystem;";

            const string GET_NOTIFICATIONS =
               @"CREATE PROCEDURE [controllerTaskReceivedNotifications].[GetControllerTaskReceivedNotificationsBySystem]
    @IDSystem INT
AS
    SELECT [ID], [IDSystem], [IDKey], [Status], [DateOfExecution], [JobType], [Result]
    FROM [controllerTaskReceivedNotifications].[ControllerTaskReceivedNotifications] WHERE [IDSystem] = @IDSystem;";

            connection.CreateQuery(CREATE_NOTIFICATION).Execute();
            connection.CreateQuery(DELETE_NOTIFICATIONS).Execute();
            connection.CreateQuery(GET_NOTIFICATIONS).Execute();
        }
    }
}
