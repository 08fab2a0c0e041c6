using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._501_600
{
    [DBUpdateInformation(511, "Create autidTrailKeys Schema")]
    public class DBUpdate_511 : DBUpdateBase
    {
        public DBUpdate_511()
        {
        }

        public override void Execute(IDatabaseConnection connection)
        {
            // The AuditTrailKeys schema must exist before the tables in 512 are created inside it.
            // One batch: no GO separators, and no grant to a database user that no update makes.
            string query = @"CREATE SCHEMA AuditTrailKeys";
            IDatabaseRows r = connection
                .CreateQuery(query)
                .ExecuteQuery();
        }
    }
}
