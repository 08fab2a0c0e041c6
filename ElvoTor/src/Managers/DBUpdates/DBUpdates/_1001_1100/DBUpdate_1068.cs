/*
 * Sends the script from DatabaseProcedures.Get_cKeysUpdateCKey as update 1068. There is no
 * applied-check, so each call of Execute sends the script again.
 */
using ElvoTor.Managers.Database;
using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._1001_1100
{
    [DBUpdateInformation(1068, "Change Stored Procedure [cKeys].[UpdateCKey] to update CLIQGroup and CLIQUID")]
    public class DBUpdate_1068 : DBUpdateBase
    {
        public DBUpdate_1068()
        {
        }

        /// <summary>
        /// The script runs on the caller's connection with no transaction handling here.
        /// </summary>
        public override void Execute(IDatabaseConnection connection)
        {
            IDatabaseQuery createQuery = connection.CreateQuery(Database.Types.DatabaseProcedures.Get_cKeysUpdateCKey());

            // Execute query
            int retVal = createQuery.Execute();
        }
    }
}
