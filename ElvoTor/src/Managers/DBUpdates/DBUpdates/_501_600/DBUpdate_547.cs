/*
 * Database update 547 runs the embedded SQL script
 * Properties.Resources.SP_CreateAuditTrailKeysItem, a different resource from the one update 546
 * runs, on the connection it receives.
 */
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;
using ElvoTor.Managers.Database.Interfaces;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._501_600
{
    [DBUpdateInformation(547, "Change stored procedure [auditTrailKeys].[CreateAuditTrailItem] to generate the ID and return it")]
    public class DBUpdate_547 : DBUpdateBase
    {
        public DBUpdate_547() : base()
        {
        }

        public override void Execute(IDatabaseConnection connection)
        {
            // The script runs once without parameters, and exceptions propagate uncaught.
            var rs = connection.CreateQuery(Properties.Resources.SP_CreateAuditTrailKeysItem).Execute();
        }
    }
}
