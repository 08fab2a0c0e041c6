/*
 * Migration 498 creates the cKeyTasks schema, owned by dbo, which migration 499 needs for its
 * table.
 */
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Managers.DBUpdates.Utils;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._401_500
{
    [DBUpdateInformation(498, "Create schema cKeyTasks")]
    public class DBUpdate_498 : DBUpdateBase
    {
        public DBUpdate_498()
        {
        }

        public override void Execute(IDatabaseConnection connection)
        {
            // CREATE SCHEMA has to be the only statement in its batch, and it fails if the schema
            // already exists.
            int countRows = connection.CreateQuery("CREATE SCHEMA cKeyTasks AUTHORIZATION dbo;").Execute();
        }
    }
}
