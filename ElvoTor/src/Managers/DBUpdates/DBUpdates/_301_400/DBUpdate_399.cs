namespace ElvoTor.Managers.DBUpdates.DBUpdates._301_400
{
    using ElvoTor.Managers.Database.Interfaces;
    using ElvoTor.Managers.DBUpdates.DataModel.Base;
    using ElvoTor.Managers.DBUpdates.Utils;

    /// <summary>
    /// Creates the overdue persons notifications table and the procedures that updates 442 to 446
    /// change to handle IDSystem, which update 438 adds.
    /// </summary>
    [DBUpdateInformation(399, "Create schema overduePersonsNotifications, the table OverduePersonsNotifications and its stored procedures")]
    public class DBUpdate_399 : DBUpdateBase
    {
        /// <inheritdoc />
        public DBUpdate_399()
        {
        }

        /// <inheritdoc />
        public override void Execute(IDatabaseConnection connection)
        {
            this.CreateSchema(connection, "overduePersonsNotifications");
            this.CreateTable(connection, "overduePersonsNotifications", "OverduePersonsNotifications", "[ID] INT IDENTITY(1,1) NOT NULL, [PersonType] TINYINT NOT NULL, [IDPerson] INT NOT NULL, [Status] TINYINT NOT NULL");
            this.CreatePrimaryKeyForTable(connection, "overduePersonsNotifications", "OverduePersonsNotifications", "ID");

            const string CREATE_NOTIFICATION =
               @"CREATE PROCEDURE [overduePersonsNotifications].[CreateOverduePersonNotification]
	@notification_person_type TINYINT,
	@id_overdue_person_notification INTEGER,
	@status TINYINT
AS
	INSERT INTO [overduePersonsNotifications].[OverduePersonsNotifications]([PersonType], [IDPerson], [Status])
		VALUES(@notification_person_type, @id_overdue_person_notification, @status);";

            const string DELETE_NOTIFICATION =
               @"CREATE PROCEDURE [overduePersonsNotifications].[DeleteOverduePersonNotification]
	@notification_person_type TINYINT,
	@id_overdue_person_notification INTEGER
AS
	DELETE FROM [overduePersonsNotifications].[OverduePersonsNotifications]
	WHERE [PersonType]=@notification_person_type AND [IDPerson]=@id_overdue_person_notification;";

            const string DELETE_NOTIFICATIONS =
               @"CREATE PROCEDURE [overduePersonsNotifications].[DeleteOverduePersonNotifications]
	@notification_person_type TINYINT
AS
	DELETE FROM [overduePersonsNotifications].[OverduePersonsNotifications] WHERE [PersonType]=@notification_person_type;";

            const string GET_NOTIFICATIONS =
               @"CREATE PROCEDURE [overduePersonsNotifications].[GetOverduePersonsNotifications]
	@notification_person_type TINYINT
AS
	SELECT [ID], [IDPerson], [Status] FROM [overduePersonsNotifications].[OverduePersonsNotifications] WHERE [PersonType]=@notification_person_type;";

            const string SET_NOTIFICATIONS_AS_SEEN =
               @"CREATE PROCEDURE [overduePersonsNotifications].[SetOverduePersonNotificationsAsSeen]
	@notification_person_type TINYINT
AS
	UPDATE [overduePersonsNotifications].[OverduePersonsNotifications] SET [Status]=1 WHERE [PersonType]=@notification_person_type;";

            connection.CreateQuery(CREATE_NOTIFICATION).Execute();
            connection.CreateQuery(DELETE_NOTIFICATION).Execute();
            connection.CreateQuery(DELETE_NOTIFICATIONS).Execute();
            connection.CreateQuery(GET_NOTIFICATIONS).Execute();
            connection.CreateQuery(SET_NOTIFICATIONS_AS_SEEN).Execute();
        }
    }
}
