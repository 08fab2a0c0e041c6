namespace ElvoTor.Managers.DBUpdates.DBUpdates._2401_2500
{
    using ElvoTor.Managers.Database.Interfaces;
    using ElvoTor.Managers.DBUpdates.DataModel.Base;
    using ElvoTor.Managers.DBUpdates.Utils;

    /// <summary>
    /// Creates the procedures to get all, create, update, mark as seen and delete backup reminder
    /// notifications; update 591 makes the get by system.
    /// </summary>
    [DBUpdateInformation(2415, "Create the remaining stored procedures of the backup reminder notifications")]
    public class DBUpdate_2415 : DBUpdateBase
    {
        /// <inheritdoc />
        public DBUpdate_2415()
        {
        }

        /// <inheritdoc />
        public override void Execute(IDatabaseConnection connection)
        {
            const string GET_NOTIFICATIONS =
               @"CREATE PROCEDURE [backupReminderNotifications].[GetBackupReminderNotifications]
AS
	SELECT [ID], [IDSystem], [ReminderDateTime], [Status] FROM [backupReminderNotifications].[BackupReminderNotifications];";

            const string CREATE_NOTIFICATION =
               @"CREATE PROCEDURE [backupReminderNotifications].[CreateBackupReminderNotification]
	@IDSystem INT,
	@ReminderDateTime DATETIME,
	@Status TINYINT
AS
BEGIN
	SET NOCOUNT ON;
	INSERT INTO [backupReminderNotifications].[BackupReminderNotifications]([IDSystem], [ReminderDateTime], [Status]) VALUES(@IDSystem, @ReminderDateTime, @Status);
	SELECT CAST(SCOPE_IDENTITY() AS INT);
END";

            const string UPDATE_NOTIFICATION =
               @"CREATE PROCEDURE [backupReminderNotifications].[UpdateBackupReminderNotification]
	@IDSystem INT,
	@ID INT,
	@ReminderDateTime DATETIME,
	@Status TINYINT
AS
	UPDATE [backupReminderNotifications].[BackupReminderNotifications] SET [ReminderDateTime] = @ReminderDateTime, [Status] = @Status
	WHERE [IDSystem] = @IDSystem AND [ID] = @ID;";

            const string SET_NOTIFICATIONS_AS_SEEN =
               @"CREATE PROCEDURE [backupReminderNotifications].[SetBackupReminderNotificationsAsSeen]
AS
	UPDATE [backupReminderNotifications].[BackupReminderNotifications] SET [Status] = 1;";

            const string DELETE_NOTIFICATION =
               @"CREATE PROCEDURE [backupReminderNotifications].[DeleteBackupReminderNotification]
	@IDSystem INT,
	@ID INT
AS
	DELETE FROM [backupReminderNotifications].[BackupReminderNotifications] WHERE [IDSystem] = @IDSystem AND [ID] = @ID;";

            const string DELETE_NOTIFICATIONS_BY_SYSTEM =
               @"CREATE PROCEDURE [backupReminderNotifications].[DeleteBackupReminderNotificationsBySystem]
	@IDSystem INT
AS
	DELETE FROM [backupReminderNotifications].[BackupReminderNotifications] WHERE [IDSystem] = @IDSystem;";

            const string DELETE_NOTIFICATIONS =
               @"CREATE PROCEDURE [backupReminderNotifications].[DeleteBackupReminderNotifications]
AS
	DELETE FROM [backupReminderNotifications].[BackupReminderNotifications];";


            connection.CreateQuery(GET_NOTIFICATIONS).Execute();
            connection.CreateQuery(CREATE_NOTIFICATION).Execute();
            connection.CreateQuery(UPDATE_NOTIFICATION).Execute();
            connection.CreateQuery(SET_NOTIFICATIONS_AS_SEEN).Execute();
            connection.CreateQuery(DELETE_NOTIFICATION).Execute();
            connection.CreateQuery(DELETE_NOTIFICATIONS_BY_SYSTEM).Execute();
            connection.CreateQuery(DELETE_NOTIFICATIONS).Execute();
        }
    }
}
