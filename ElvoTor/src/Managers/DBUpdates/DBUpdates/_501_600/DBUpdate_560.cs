/*
 * Database update 560 runs the embedded SQL script Properties.Resources.ALT_KeyGroups_Status on
 * the connection it receives.
 */
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;
using ElvoTor.Managers.Database.Interfaces;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._501_600
{
    [DBUpdateInformation(560, "Add Field Status to the Key Groups table")]
    public class DBUpdate_560 : DBUpdateBase
    {
        public DBUpdate_560() : base()
        {

        }

        public override void Execute(IDatabaseConnection connection)
        {
            // The script runs once with no bound parameters, and nothing here catches a failure.
            var rs = connection.CreateQuery(Properties.Resources.ALT_KeyGroups_Status).Execute();
        }
    }
}
