/*
 * Database update 576 runs the embedded SQL script
 * Properties.Resources.ALT_Configuration_LastBackupRemindersGeneratedDateTime on the connection it
 * receives.
 */
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;
using ElvoTor.Managers.Database.Interfaces;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._501_600
{
    [DBUpdateInformation(576, "Add LastBackupRemindersGeneratedDateTime field to the Configuration table")]
    public class DBUpdate_576 : DBUpdateBase
    {
        public DBUpdate_576() : base()
        {

        }

        public override void Execute(IDatabaseConnection connection)
        {
            // The script is sent once as plain text without parameters, and any exception
            // propagates to the caller.
            var rs = connection.CreateQuery(Properties.Resources.ALT_Configuration_LastBackupRemindersGeneratedDateTime).Execute();
        }
    }
}
