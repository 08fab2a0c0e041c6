/*
 * Database update 574 runs the embedded SQL script
 * Properties.Resources.ALT_Configuration_NotifyBackupRemindersBackupScheduleData on the connection
 * it receives.
 */
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;
using ElvoTor.Managers.Database.Interfaces;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._501_600
{
    [DBUpdateInformation(574, "Add NotifyBackupReminders and BackupSchduleData to the Configuration table")]
    public class DBUpdate_574 : DBUpdateBase
    {
        public DBUpdate_574() : base()
        {

        }

        public override void Execute(IDatabaseConnection connection)
        {
            // The script runs once without parameters, its return value is not read, and errors
            // reach the caller uncaught.
            var rs = connection.CreateQuery(Properties.Resources.ALT_Configuration_NotifyBackupRemindersBackupScheduleData).Execute();
        }
    }
}
