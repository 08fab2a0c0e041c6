namespace ElvoTor.Managers.DBUpdates.DBUpdates._2401_2500
{
    using ElvoTor.Managers.Database.Interfaces;
    using ElvoTor.Managers.DBUpdates.DataModel.Base;
    using ElvoTor.Managers.DBUpdates.Utils;

    /// <summary>
    /// Lets [overduePersonsNotifications].[DeleteOverduePersonNotifications] (update 444) delete the
    /// notifications of one person type in every system, as the overdue employees and visitors
    /// notifications transceivers call it; the by-system delete is update 448's.
    /// </summary>
    [DBUpdateInformation(2423, "Change stored procedure [overduePersonsNotifications].[DeleteOverduePersonNotifications] to delete one person type in every system")]
    public class DBUpdate_2423 : DBUpdateBase
    {
        /// <inheritdoc />
        public DBUpdate_2423()
        {
        }

        /// <inheritdoc />
        public override void Execute(IDatabaseConnection connection)
        {
            const string DELETE_PERSON_NOTIFICATIONS =
               @"ALTER PROCEDURE [overduePersonsNotifications].[DeleteOverduePersonNotifications]
	@notification_person_type TINYINT
AS
	DELETE FROM [overduePersonsNotifications].[OverduePersonsNotifications] WHERE [PersonType] = @notification_person_type;";

            connection.CreateQuery(DELETE_PERSON_NOTIFICATIONS).Execute();
        }
    }
}
