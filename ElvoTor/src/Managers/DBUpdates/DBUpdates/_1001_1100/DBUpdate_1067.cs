/*
 * Sends the script from DatabaseProcedures.Get_configurationUpdateConfiguration as update 1067.
 * There is no applied-check, so each call of Execute sends the script again.
 */
using ElvoTor.Managers.Database;
using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._1001_1100
{
    [DBUpdateInformation(1067, "Change Stored Procedure [configuration].[Updateconfiguration] to handle new field BackupPath")]
    public class DBUpdate_1067 : DBUpdateBase
    {
        public DBUpdate_1067()
        {
        }

        /// <summary>
        /// The query runs directly on the caller's connection, and any failure is left to the
        /// caller.
        /// </summary>
        public override void Execute(IDatabaseConnection connection)
        {
            IDatabaseQuery createQuery = connection.CreateQuery(Database.Types.DatabaseProcedures.Get_configurationUpdateConfiguration());

            // Execute query
            int retVal = createQuery.Execute();
        }

    }
}
