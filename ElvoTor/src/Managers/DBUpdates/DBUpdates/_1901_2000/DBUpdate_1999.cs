namespace ElvoTor.Managers.DBUpdates.DBUpdates._1901_2000
{
    using ElvoTor.Managers.Database.Interfaces;
    using ElvoTor.Managers.DBUpdates.DataModel.Base;
    using ElvoTor.Managers.DBUpdates.Utils;

    /// <summary>
    /// Creates the schema controllerTaskReceivedNotifications and the procedures that steps 2019 to 2025
    /// execute: they create the notifications table, its main index and the procedures to create, delete
    /// and get its notifications by system, and add the job type and result. The schema holds these
    /// procedures, so it is made here and step 2020 makes it only where it is missing.
    /// </summary>
    [DBUpdateInformation(1999, "Create schema controllerTaskReceivedNotifications and the stored procedures that steps 2019 to 2025 run")]
    public class DBUpdate_1999 : DBUpdateBase
    {
        private const string SP_ADD_TABLE = @"CREATE PROCEDURE [controllerTaskReceivedNotifications].[AddTable__ControllerTaskReceivedNotifications] AS
    CREATE TABLE [controllerTaskReceivedNotifications].[ControllerTaskReceivedNotifications] ([ID] INT IDENTITY(1,1) NOT NULL CONSTRAINT [PK_ControllerTaskReceivedNotifications] PRIMARY KEY, [IDSystem] INT NOT NULL, [IDKey] INT NOT NULL, [Status] TINYINT NOT NULL, [DateOfExecution] DATETIME NOT NULL);";

        private const string SP_CREATE_SCHEMA = @"CREATE PROCEDURE [controllerTaskReceivedNotifications].[CreateSchema__ControllerTaskReceivedNotifications] AS
    IF SCHEMA_ID('controllerTaskReceivedNotifications') IS NULL
        EXEC('CREATE SCHEMA [controllerTaskReceivedNotifications]')";

        private const string SP_CREATE_INDEX = @"CREATE PROCEDURE [controllerTaskReceivedNotifications].[CreateIndex__ControllerTaskReceivedNotifications] AS
    CREATE NONCLUSTERED INDEX [IX_ControllerTaskReceivedNotifications_Main] ON [controllerTaskReceivedNotifications].[ControllerTaskReceivedNotifications]([IDSystem] ASC);";

        private const string SP_CREATE_CREATE_NOTIFICATION = @"CREATE PROCEDURE [controllerTaskReceivedNotifications].[CreateStoredProcedure__CreateControllerTaskReceivedNotification] AS
    EXEC(N'CREATE PROCEDURE [controllerTaskReceivedNotifications].[CreateControllerTaskReceivedNotification] @IDSystem INT, @IDKey INT, @Status TINYINT, @DateOfExecution DATETIME AS INSERT INTO [controllerTaskReceivedNotifications].[ControllerTaskReceivedNotifications] ([IDSystem], [IDKey], [Status], [DateOfExecution]) VALUES (@IDSystem, @IDKey, @Status, @DateOfExecution);')";

        private const string SP_CREATE_DELETE_NOTIFICATIONS = @"CREATE PROCEDURE [controllerTaskReceivedNotifications].[CreateStoredProcedure__DeleteControllerTaskReceivedNotificationsBySystem] AS
    EXEC(N'CREATE PROCEDURE [controllerTaskReceivedNotifications].[DeleteControllerTaskReceivedNotificationsBySystem] @IDSystem INT AS DELETE FROM [controllerTaskReceivedNotifications].[ControllerTaskReceivedNotifications] WHERE [IDSystem] = @IDSystem;')";

        private const string SP_CREATE_GET_NOTIFICATIONS = @"CREATE PROCEDURE [controllerTaskReceivedNotifications].[CreateStoredProcedure__GetControllerTaskReceivedNotificationsBySystem] AS
    EXEC(N'CREATE PROCEDURE [controllerTaskReceivedNotifications].[GetControllerTaskReceivedNotificationsBySystem] @IDSystem INT AS SELECT * FROM [controllerTaskReceivedNotifications].[ControllerTaskReceivedNotifications] WHERE [IDSystem] = @IDSystem;')";

        private const string SP_ADD_COLUMN_JOB = @"CREATE PROCEDURE [controllerTaskReceivedNotifications].[AddColumn__Job] AS
    ALTER TABLE [controllerTaskReceivedNotifications].[ControllerTaskReceivedNotifications] ADD [JobType] TINYINT NOT NULL DEFAULT(0), [Result] TINYINT NOT NULL DEFAULT(0);";

        private const string SP_CHANGE_CREATE_NOTIFICATION = @"CREATE PROCEDURE [controllerTaskReceivedNotifications].[ChangeStoredProcedure__CreateControllerTaskReceivedNotification] AS
    EXEC(N'ALTER PROCEDURE [controllerTaskReceivedNotifications].[CreateControllerTaskReceivedNotification] @IDSystem INT, @IDKey INT, @Status TINYINT, @DateOfExecution DATETIME, @JobType TINYINT, @Result TINYINT AS INSERT INTO [controllerTaskReceivedNotifications].[ControllerTaskReceivedNotifications] ([IDSystem], [IDKey], [Status], [DateOfExecution], [JobType], [Result]) VALUES (@IDSystem, @IDKey, @Status, @DateOfExecution, @JobType, @Result);')";

        /// <inheritdoc />
        public DBUpdate_1999()
        {
        }

        /// <inheritdoc />
        public override void Execute(IDatabaseConnection connection)
        {
            this.CreateSchema(connection, "controllerTaskReceivedNotifications");
            connection.CreateQuery(SP_ADD_TABLE).Execute();
            connection.CreateQuery(SP_CREATE_SCHEMA).Execute();
            connection.CreateQuery(SP_CREATE_INDEX).Execute();
            connection.CreateQuery(SP_CREATE_CREATE_NOTIFICATION).Execute();
            connection.CreateQuery(SP_CREATE_DELETE_NOTIFICATIONS).Execute();
            connection.CreateQuery(SP_CREATE_GET_NOTIFICATIONS).Execute();
            connection.CreateQuery(SP_ADD_COLUMN_JOB).Execute();
            connection.CreateQuery(SP_CHANGE_CREATE_NOTIFICATION).Execute();
        }
    }
}
