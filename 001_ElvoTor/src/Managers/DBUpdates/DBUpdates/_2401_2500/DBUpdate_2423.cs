namespace ElvoTor.Managers.DBUpdates.DBUpdates._2401_2500
{
    using ElvoTor.Managers.Database.Interfaces;
    using ElvoTor.Managers.DBUpdates.DataModel.Base;
    using ElvoTor.Managers.DBUpdates.Utils;

    /// <summary>
    /// Creates the procedures the overdue employees and visitors notifications transceivers call, on
    /// the overdue persons notifications table, where the person type tells employees from visitors.
    /// </summary>
    [DBUpdateInformation(2423, "Create the stored procedures of the overdue employees and visitors notifications")]
    public class DBUpdate_2423 : DBUpdateBase
    {
        /// <inheritdoc />
        public DBUpdate_2423()
        {
        }

        /// <inheritdoc />
        public override void Execute(IDatabaseConnection connection)
        {
            const string GET_EMPLOYEES_NOTIFICATIONS =
               @"CREATE PROCEDURE [dbo].[GetOverdueEmployeesNotifications]
	@id_system INTEGER,
	@notification_person_type TINYINT
AS
	SELECT [ID], [IDSystem], [IDPerson], [Status] FROM [overduePersonsNotifications].[OverduePersonsNotifications]
	WHERE [IDSystem] = @id_system AND [PersonType] = @notification_person_type;";

            const string CREATE_EMPLOYEE_NOTIFICATION =
               @"CREATE PROCEDURE [dbo].[CreateOverdueEmployeeNotification]
	@id_system INTEGER,
	@notification_person_type TINYINT,
	@id_overdue_employee_notification INTEGER,
	@status TINYINT
AS
	INSERT INTO [overduePersonsNotifications].[OverduePersonsNotifications]([IDSystem], [PersonType], [IDPerson], [Status])
	VALUES(@id_system, @notification_person_type, @id_overdue_employee_notification, @status);";

            const string SET_EMPLOYEE_NOTIFICATIONS_AS_SEEN =
               @"CREATE PROCEDURE [dbo].[SetOverdueEmployeeNotificationsAsSeen]
	@id_system INTEGER,
	@notification_person_type TINYINT
AS
	UPDATE [overduePersonsNotifications].[OverduePersonsNotifications] SET [Status] = 1 WHERE [IDSystem] = @id_system AND [PersonType] = @notification_person_type;";

            const string DELETE_EMPLOYEE_NOTIFICATION =
               @"CREATE PROCEDURE [dbo].[DeleteOverdueEmployeeNotification]
	@id_system INTEGER,
	@notification_person_type TINYINT,
	@id_overdue_employee_notification INTEGER
AS
	DELETE FROM [overduePersonsNotifications].[OverduePersonsNotifications] WHERE [IDSystem] = @id_system AND [PersonType] = @notification_person_type AND [IDPerson] = @id_overdue_employee_notification;";

            const string DELETE_EMPLOYEE_NOTIFICATIONS =
               @"CREATE PROCEDURE [dbo].[DeleteOverdueEmployeeNotifications]
	@notification_person_type TINYINT
AS
	DELETE FROM [overduePersonsNotifications].[OverduePersonsNotifications] WHERE [PersonType] = @notification_person_type;";

            const string DELETE_EMPLOYEE_NOTIFICATIONS_BY_SYSTEM =
               @"CREATE PROCEDURE [dbo].[DeleteOverdueEmployeeNotificationsBySystem]
	@id_system INTEGER,
	@notification_person_type TINYINT
AS
	DELETE FROM [overduePersonsNotifications].[OverduePersonsNotifications] WHERE [IDSystem] = @id_system AND [PersonType] = @notification_person_type;";

            const string GET_VISITORS_NOTIFICATIONS =
               @"CREATE PROCEDURE [dbo].[GetOverdueVisitorsNotifications]
	@id_system INTEGER,
	@notification_person_type TINYINT
AS
	SELECT [ID], [IDSystem], [IDPerson], [Status] FROM [overduePersonsNotifications].[OverduePersonsNotifications]
	WHERE [IDSystem] = @id_system AND [PersonType] = @notification_person_type;";

            const string CREATE_VISITOR_NOTIFICATION =
               @"CREATE PROCEDURE [dbo].[CreateOverdueVisitorNotification]
	@id_system INTEGER,
	@notification_person_type TINYINT,
	@id_overdue_visitor_notification INTEGER,
	@status TINYINT
AS
	INSERT INTO [overduePersonsNotifications].[OverduePersonsNotifications]([IDSystem], [PersonType], [IDPerson], [Status])
	VALUES(@id_system, @notification_person_type, @id_overdue_visitor_notification, @status);";

            const string SET_VISITOR_NOTIFICATIONS_AS_SEEN =
               @"CREATE PROCEDURE [dbo].[SetOverdueVisitorNotificationsAsSeen]
	@id_system INTEGER,
	@notification_person_type TINYINT
AS
	UPDATE [overduePersonsNotifications].[OverduePersonsNotifications] SET [Status] = 1 WHERE [IDSystem] = @id_system AND [PersonType] = @notification_person_type;";

            const string DELETE_VISITOR_NOTIFICATION =
               @"CREATE PROCEDURE [dbo].[DeleteOverdueVisitorNotification]
	@id_system INTEGER,
	@notification_person_type TINYINT,
	@id_overdue_visitor_notification INTEGER
AS
	DELETE FROM [overduePersonsNotifications].[OverduePersonsNotifications] WHERE [IDSystem] = @id_system AND [PersonType] = @notification_person_type AND [IDPerson] = @id_overdue_visitor_notification;";

            const string DELETE_VISITOR_NOTIFICATIONS =
               @"CREATE PROCEDURE [dbo].[DeleteOverdueVisitorNotifications]
	@notification_person_type TINYINT
AS
	DELETE FROM [overduePersonsNotifications].[OverduePersonsNotifications] WHERE [PersonType] = @notification_person_type;";

            const string DELETE_VISITOR_NOTIFICATIONS_BY_SYSTEM =
               @"CREATE PROCEDURE [dbo].[DeleteOverdueVisitorNotificationsBySystem]
	@id_system INTEGER,
	@notification_person_type TINYINT
AS
	DELETE FROM [overduePersonsNotifications].[OverduePersonsNotifications] WHERE [IDSystem] = @id_system AND [PersonType] = @notification_person_type;";


            connection.CreateQuery(GET_EMPLOYEES_NOTIFICATIONS).Execute();
            connection.CreateQuery(CREATE_EMPLOYEE_NOTIFICATION).Execute();
            connection.CreateQuery(SET_EMPLOYEE_NOTIFICATIONS_AS_SEEN).Execute();
            connection.CreateQuery(DELETE_EMPLOYEE_NOTIFICATION).Execute();
            connection.CreateQuery(DELETE_EMPLOYEE_NOTIFICATIONS).Execute();
            connection.CreateQuery(DELETE_EMPLOYEE_NOTIFICATIONS_BY_SYSTEM).Execute();
            connection.CreateQuery(GET_VISITORS_NOTIFICATIONS).Execute();
            connection.CreateQuery(CREATE_VISITOR_NOTIFICATION).Execute();
            connection.CreateQuery(SET_VISITOR_NOTIFICATIONS_AS_SEEN).Execute();
            connection.CreateQuery(DELETE_VISITOR_NOTIFICATION).Execute();
            connection.CreateQuery(DELETE_VISITOR_NOTIFICATIONS).Execute();
            connection.CreateQuery(DELETE_VISITOR_NOTIFICATIONS_BY_SYSTEM).Execute();
        }
    }
}
