/*
 * Sends the script from DatabaseProcedures.Get_configurationCreateConfiguration as update 1066.
 * There is no applied-check, so each call of Execute sends the script again.
 */
using ElvoTor.Managers.Database;
using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._1001_1100
{
    [DBUpdateInformation(1066, "Change Stored Procedure [configuration].[CreateConfiguration] to handle new field BackupPath")]
    public class DBUpdate_1066 : DBUpdateBase
    {
        public DBUpdate_1066()
        {
        }

        /// <summary>
        /// The query is created and executed on the caller's connection, and any failure is left to
        /// the caller.
        /// </summary>
        public override void Execute(IDatabaseConnection connection)
        {
            IDatabaseQuery createQuery = connection.CreateQuery(Database.Types.DatabaseProcedures.Get_configurationCreateConfiguration());

            // Execute query
            int retVal = createQuery.Execute();
        }

    }
}
