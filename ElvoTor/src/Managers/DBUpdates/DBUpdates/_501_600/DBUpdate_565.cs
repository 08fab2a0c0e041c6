/*
 * Database update 565 runs the embedded SQL script Properties.Resources.SP_UpdateKeyLine on the
 * connection it receives.
 */
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;
using ElvoTor.Managers.Database.Interfaces;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._501_600
{
    [DBUpdateInformation(565, "Change Stored Procedure [keyLines].[UpdateKeyLine] to handle Status field")]
    public class DBUpdate_565 : DBUpdateBase
    {
        public DBUpdate_565() : base()
        {

        }

        public override void Execute(IDatabaseConnection connection)
        {
            // The script executes once with no parameters, and nothing here handles a failing
            // statement.
            var rs = connection.CreateQuery(Properties.Resources.SP_UpdateKeyLine).Execute();
        }
    }
}
