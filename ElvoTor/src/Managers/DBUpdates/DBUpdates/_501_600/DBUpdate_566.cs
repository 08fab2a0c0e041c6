/*
 * Database update 566 runs the embedded SQL script Properties.Resources.SP_UpdateKeyGroup on the
 * connection it receives.
 */
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;
using ElvoTor.Managers.Database.Interfaces;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._501_600
{
    [DBUpdateInformation(566, "Change Stored Procedure [keyGroups].[UpdateKeyGroup] to handle Status field")]
    public class DBUpdate_566 : DBUpdateBase
    {
        public DBUpdate_566() : base()
        {

        }

        public override void Execute(IDatabaseConnection connection)
        {
            // The script runs once as plain text, its return value is discarded, and errors
            // propagate.
            var rs = connection.CreateQuery(Properties.Resources.SP_UpdateKeyGroup).Execute();
        }
    }
}
