/*
 * Sends the SQL script returned by DatabaseProcedures.Get_backwardsStorageUpdateDocument as update
 * 1051. There is no applied-check, so every call of Execute sends the script again.
 */
using ElvoTor.Managers.Database;
using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._1001_1100
{
    [DBUpdateInformation(1051, "Update Stored Procedure [backwardsStorage].[UpdateDocument]")]
    public class DBUpdate_1051 : DBUpdateBase
    {
        public DBUpdate_1051()
        {
        }

        /// <summary>
        /// The script runs directly on the caller's connection. No transaction or rollback is
        /// handled here.
        /// </summary>
        public override void Execute(IDatabaseConnection connection)
        {
            IDatabaseQuery createQuery = connection.CreateQuery(Database.Types.DatabaseProcedures.Get_backwardsStorageUpdateDocument());

            // Execute query
            int retVal = createQuery.Execute();
        }
    }
}
