using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._501_600
{
    [DBUpdateInformation(509, "Create autidTrailCylinders Schema")]
    public class DBUpdate_509 : DBUpdateBase
    {
        public DBUpdate_509()
        {
        }

        public override void Execute(IDatabaseConnection connection)
        {
            // The AuditTrailCylinders schema must exist before the tables in 510 are created
            // inside it.
            // One batch: no GO separators, and no grant to a database user that no update makes.
            string query = @"CREATE SCHEMA AuditTrailCylinders";
            IDatabaseRows r = connection
                .CreateQuery(query)
                .ExecuteQuery();
        }
    }
}
