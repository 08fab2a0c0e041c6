/*
 * Database update 575 runs the embedded SQL script
 * Properties.Resources.SP_UpdateConfiguration_BackupReminders on the connection it receives.
 */
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;
using ElvoTor.Managers.Database.Interfaces;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._501_600
{
    [DBUpdateInformation(575, "Change Stored Procedure [configuration].[UpdateConfiguration] to handle NotifyBackupReminders and BackupSchduleData fields")]
    public class DBUpdate_575 : DBUpdateBase
    {
        public DBUpdate_575() : base()
        {

        }

        public override void Execute(IDatabaseConnection connection)
        {
            // The script executes once with no bound parameters, its return value is discarded,
            // and nothing here catches failures.
            var rs = connection.CreateQuery(Properties.Resources.SP_UpdateConfiguration_BackupReminders).Execute();
        }
    }
}
