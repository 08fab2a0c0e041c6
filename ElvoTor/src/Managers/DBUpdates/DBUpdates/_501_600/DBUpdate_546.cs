/*
 * Database update 546 runs the embedded SQL script
 * Properties.Resources.SP_CreateAuditTrailKeysItem_IDCKey on the connection it receives.
 */
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;
using ElvoTor.Managers.Database.Interfaces;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._501_600
{
    [DBUpdateInformation(546, "Add field IDCKey to the stored procedure [auditTrailKeys].[CreateAuditTrailItem]")]
    public class DBUpdate_546 : DBUpdateBase
    {
        public DBUpdate_546() : base()
        {
        }

        public override void Execute(IDatabaseConnection connection)
        {
            // The script is sent once with no bound parameters, and its return value is not
            // inspected.
            var rs = connection.CreateQuery(Properties.Resources.SP_CreateAuditTrailKeysItem_IDCKey).Execute();
        }
    }
}
