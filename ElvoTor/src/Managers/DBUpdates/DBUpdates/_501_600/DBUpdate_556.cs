/*
 * Database update 556 runs the embedded SQL script Properties.Resources.ALT_CKeys_IDExternal on
 * the connection it receives.
 */
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;
using ElvoTor.Managers.Database.Interfaces;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._501_600
{
    [DBUpdateInformation(556, "Add the field IDExternal to C-Keys")]
    public class DBUpdate_556 : DBUpdateBase
    {
        public DBUpdate_556() : base()
        {
        }

        public override void Execute(IDatabaseConnection connection)
        {
            // The script runs once without parameters, and nothing here catches a failing
            // statement.
            var rs = connection.CreateQuery(Properties.Resources.ALT_CKeys_IDExternal).Execute();
        }
    }
}
