/*
 * Sends the script from DatabaseProcedures.Get_cylindersUpdateCylinder as update 1056. There is no
 * applied-check, so the script is sent again on every call of Execute.
 */
using ElvoTor.Managers.Database;
using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._1001_1100
{
    [DBUpdateInformation(1056, "Alter Stored Procedure [cylinders].[UpdateCylinder] to update ListSizes ")]
    public class DBUpdate_1056 : DBUpdateBase
    {
        public DBUpdate_1056()
        {
        }

        /// <summary>
        /// The query is created and run on the caller's connection, and any error comes straight
        /// out of Execute.
        /// </summary>
        public override void Execute(IDatabaseConnection connection)
        {
            IDatabaseQuery createQuery = connection.CreateQuery(Database.Types.DatabaseProcedures.Get_cylindersUpdateCylinder());

            // Execute query
            int retVal = createQuery.Execute();
        }

    }
}
