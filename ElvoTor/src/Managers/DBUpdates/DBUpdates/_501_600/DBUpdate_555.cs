/*
 * Database update 555 runs the embedded SQL script Properties.Resources.SP_UpdateDocument on the
 * connection it receives.
 */
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;
using ElvoTor.Managers.Database.Interfaces;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._501_600
{
    [DBUpdateInformation(555, "Create Stored Procedure [backwardsStorage].[UpdateDocument]")]
    public class DBUpdate_555 : DBUpdateBase
    {
        public DBUpdate_555() : base()
        {
        }

        public override void Execute(IDatabaseConnection connection)
        {
            // The script is executed once as plain text, and its return value and any errors are
            // left unhandled here.
            var rs = connection.CreateQuery(Properties.Resources.SP_UpdateDocument).Execute();
        }
    }
}
