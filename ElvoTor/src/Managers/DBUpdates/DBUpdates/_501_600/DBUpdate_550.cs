/*
 * Database update 550 runs the embedded SQL script
 * Properties.Resources.SP_CreateAuditTrailCylindersItem on the connection it receives.
 */
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;
using ElvoTor.Managers.Database.Interfaces;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._501_600
{
    [DBUpdateInformation(550, "Change stored procedure [auditTrailCylinders].[CreateAuditTrailItem] to generate the ID and return it")]
    public class DBUpdate_550 : DBUpdateBase
    {
        public DBUpdate_550() : base()
        {
        }

        public override void Execute(IDatabaseConnection connection)
        {
            // The script runs once with no bound parameters, its return value is ignored, and
            // errors reach the caller unchanged.
            var rs = connection.CreateQuery(Properties.Resources.SP_CreateAuditTrailCylindersItem).Execute();
        }
    }
}
