namespace ElvoTor.Managers.DBUpdates.DBUpdates._2401_2500
{
    using ElvoTor.Managers.Database.Interfaces;
    using ElvoTor.Managers.DBUpdates.DataModel.Base;
    using ElvoTor.Managers.DBUpdates.Utils;

    /// <summary>
    /// Creates the overdue keys notifications table, one row a key of a system, and the procedures the
    /// overdue keys notifications transceiver calls.
    /// </summary>
    [DBUpdateInformation(2419, "Create schema overdueKeysNotifications, the table OverdueKeysNotifications and its stored procedures")]
    public class DBUpdate_2419 : DBUpdateBase
    {
        /// <inheritdoc />
        public DBUpdate_2419()
        {
        }

        /// <inheritdoc />
        public override void Execute(IDatabaseConnection connection)
        {
            this.CreateSchema(connection, "overdueKeysNotifications");
            this.CreateTable(connection, "overdueKeysNotifications", "OverdueKeysNotifications", "[ID] INT IDENTITY(1,1) NOT NULL, [IDSystem] INT NOT NULL, [KeyType] TINYINT NOT NULL, [IDKey] INT NOT NULL, [Status] TINYINT NOT NULL");
            this.CreatePrimaryKeyForTable(connection, "overdueKeysNotifications", "OverdueKeysNotifications", "ID");

            const string GET_NOTIFICATIONS =
               @"CREATE PROCEDURE [dbo].[GetOverdueKeysNotificationsBySystem]
	@IDSystem INT
AS
	SELECT [ID], [IDSystem], [KeyType], [IDKey], [Status] FROM [overdueKeysNotifications].[OverdueKeysNotifications] WHERE [IDSystem] = @IDSystem;";

            const string CREATE_NOTIFICATION =
               @"CREATE PROCEDURE [dbo].[CreateOverdueKeyNotification]
	@IDSystem INT,
	@KeyType TINYINT,
	@KeyID INT,
	@Status TINYINT
AS
	INSERT INTO [overdueKeysNotifications].[OverdueKeysNotifications]([IDSystem], [KeyType], [IDKey], [Status]) VALUES(@IDSystem, @KeyType, @KeyID, @Status);";

            const string SET_NOTIFICATIONS_AS_SEEN =
               @"CREATE PROCEDURE [dbo].[SetOverdueKeyNotificationsAsSeen]
	@IDSystem INT
AS
	UPDATE [overdueKeysNotifications].[OverdueKeysNotifications] SET [Status] = 1 WHERE [IDSystem] = @IDSystem;";

            const string DELETE_NOTIFICATIONS_BY_SYSTEM =
               @"CREATE PROCEDURE [dbo].[DeleteOverdueKeysNotificationsBySystem]
	@IDSystem INT
AS
	DELETE FROM [overdueKeysNotifications].[OverdueKeysNotifications] WHERE [IDSystem] = @IDSystem;";

            const string DELETE_NOTIFICATION =
               @"CREATE PROCEDURE [dbo].[DeleteOverdueKeyNotification]
	@IDSystem INT,
	@KeyType INT,
	@KeyID INT
AS
	DELETE FROM [overdueKeysNotifications].[OverdueKeysNotifications] WHERE [IDSystem] = @IDSystem AND [KeyType] = @KeyType AND [IDKey] = @KeyID;";

            const string DELETE_NOTIFICATIONS =
               @"CREATE PROCEDURE [dbo].[DeleteOverdueKeysNotifications]
AS
	DELETE FROM [overdueKeysNotifications].[OverdueKeysNotifications];";


            connection.CreateQuery(GET_NOTIFICATIONS).Execute();
            connection.CreateQuery(CREATE_NOTIFICATION).Execute();
            connection.CreateQuery(SET_NOTIFICATIONS_AS_SEEN).Execute();
            connection.CreateQuery(DELETE_NOTIFICATIONS_BY_SYSTEM).Execute();
            connection.CreateQuery(DELETE_NOTIFICATION).Execute();
            connection.CreateQuery(DELETE_NOTIFICATIONS).Execute();
        }
    }
}
