/*
 * Update 376 runs one SQL script, read from the SQLUpdate376 resource, on the connection it is
 * given, with no parameters and no further logic.
 */
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Managers.DBUpdates.Utils;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._301_400
{
    [DBUpdateInformation(376, "Delete the default Employee expiration period fields in the configuration table")]
    public class DBUpdate_376 : DBUpdateBase
    {
        public DBUpdate_376()
            : base()
        {

        }

        public override void Execute(IDatabaseConnection connection)
        {
            // The script goes through Execute rather than ExecuteQuery because it needs no rows
            // back, and the whole batch is sent in one call.
            var iRes = connection.CreateQuery(SQLUpdate376.res.Query).Execute();
        }
    }
}
