/*
 * Database update 577 runs the embedded SQL script Properties.Resources.SP_UpdateConfiguration, a
 * different resource from update 575's, on the connection it receives.
 */
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;
using ElvoTor.Managers.Database.Interfaces;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._501_600
{
    [DBUpdateInformation(577, "Change Stored Procedure [configuration].[UpdateConfiguration] to Add LastBackupRemindersGeneratedDateTime handling ")]
    public class DBUpdate_577 : DBUpdateBase
    {
        public DBUpdate_577() : base()
        {

        }

        public override void Execute(IDatabaseConnection connection)
        {
            // The script runs once with no parameters, and errors propagate uncaught.
            var rs = connection.CreateQuery(Properties.Resources.SP_UpdateConfiguration).Execute();
        }
    }
}
