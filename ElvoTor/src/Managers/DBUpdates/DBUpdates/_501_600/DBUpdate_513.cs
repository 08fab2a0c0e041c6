/*
 * Adds a nonclustered index on (fnSystemID, fnUserID) to [AuditTrailCylinders].[CurrentProject],
 * the table from update 510. There is no existence check, so a second run fails on the duplicate
 * index name.
 */
using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._501_600
{
    [DBUpdateInformation(513, "Create main index for the AutidTrailCylinders Table")]
    public class DBUpdate_513 : DBUpdateBase
    {
        public DBUpdate_513()
        {
        }

        public override void Execute(IDatabaseConnection connection)
        {
            string query = @"CREATE NONCLUSTERED INDEX [IndexSystemIDUserID_Auditcylinders]
                ON [AuditTrailCylinders].[CurrentProject]([fnSystemID] ASC, [fnUserID] ASC);";
            IDatabaseRows r = connection
                .CreateQuery(query)
                .ExecuteQuery();
        }
    }
}
