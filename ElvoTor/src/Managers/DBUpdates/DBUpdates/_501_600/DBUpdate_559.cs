/*
 * Database update 559 runs the embedded SQL script Properties.Resources.ALT_KeyLines_Status on the
 * connection it receives.
 */
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;
using ElvoTor.Managers.Database.Interfaces;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._501_600
{
    [DBUpdateInformation(559, "Add Field Status to the Key Lines table")]
    public class DBUpdate_559 : DBUpdateBase
    {
        public DBUpdate_559() : base()
        {

        }

        public override void Execute(IDatabaseConnection connection)
        {
            // The script executes once without parameters, and any exception propagates to the
            // caller.
            var rs = connection.CreateQuery(Properties.Resources.ALT_KeyLines_Status).Execute();
        }
    }
}
