/*
 * Database update 563 runs the embedded SQL script Properties.Resources.SP_CreateKeyLine on the
 * connection it receives.
 */
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;
using ElvoTor.Managers.Database.Interfaces;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._501_600
{
    [DBUpdateInformation(563, "Change Stored Procedure [keyLines].[CreateKeyLine] to handle Status field")]
    public class DBUpdate_563 : DBUpdateBase
    {
        public DBUpdate_563() : base()
        {

        }

        public override void Execute(IDatabaseConnection connection)
        {
            // The script runs once with no parameters, its return value is ignored, and exceptions
            // propagate.
            var rs = connection.CreateQuery(Properties.Resources.SP_CreateKeyLine).Execute();
        }
    }
}
