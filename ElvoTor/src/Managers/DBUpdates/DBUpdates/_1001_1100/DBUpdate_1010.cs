/*
 * Creates the [cylinderFirmwareUpgradeSessions] schema, which holds the session procedures created
 * by updates 1013 to 1016.
 */
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.Managers.DBUpdates.Utils;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._1001_1100
{
    /// <summary>
    /// Create cylinderFirmwareUpgradeSessions Schema
    /// </summary>
    [DBUpdateInformation(1010, "Create cylinderFirmwareUpgradeSessions Schema")]
    public class DBUpdate_1010 : DBUpdateBase
    {
        public DBUpdate_1010()
        {
        }

        public override void Execute(IDatabaseConnection connection)
        {
            // CREATE SCHEMA must be the only statement in its batch, so it is sent alone. It fails
            // if the schema already exists.
            string SQL = "CREATE SCHEMA [cylinderFirmwareUpgradeSessions]";

            int execute = connection.CreateQuery(SQL).Execute();
        }
    }
}
