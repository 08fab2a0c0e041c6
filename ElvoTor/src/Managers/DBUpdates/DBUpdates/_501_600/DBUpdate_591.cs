/*
 * Database update 591 runs the embedded SQL script
 * Properties.Resources.SP_GetBackupReminderNotificationsBySystem on the connection it receives.
 */
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;
using ElvoTor.Managers.Database.Interfaces;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._501_600
{
    [DBUpdateInformation(591, "Create stored procedure [backupReminderNotifications].[GetBackupReminderNotificationsBySystem]")]
    public class DBUpdate_591 : DBUpdateBase
    {
        public DBUpdate_591() : base()
        {

        }

        public override void Execute(IDatabaseConnection connection)
        {
            // The script executes once without parameters, its return value is not read, and any
            // exception propagates uncaught to the caller.
            var rs = connection.CreateQuery(Properties.Resources.SP_GetBackupReminderNotificationsBySystem).Execute();
        }
    }
}
