/*
 * Adds a nonclustered index on (fnSystemID, fnUserID) to [AuditTrailKeys].[CurrentProject],
 * created in update 512. It has no existence check, so running it twice fails on the name.
 */
using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._501_600
{
    [DBUpdateInformation(514, "Create main index for the AutidTrailKeys Table")]
    public class DBUpdate_514 : DBUpdateBase
    {
        public DBUpdate_514()
        {
        }

        public override void Execute(IDatabaseConnection connection)
        {
            string query = @"CREATE NONCLUSTERED INDEX [IndexSystemIDUserID_Auditkeys]
                ON [AuditTrailKeys].[CurrentProject]([fnSystemID] ASC, [fnUserID] ASC);";
            IDatabaseRows r = connection
                .CreateQuery(query)
                .ExecuteQuery();
        }
    }
}
