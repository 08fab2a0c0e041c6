/*
 * Widens configuration.configuration.CLIQVirtualSwitchPath to VARCHAR(255) and adds a BackupPath
 * column whose default is the My Documents location from ILocationManager. Both statements go to
 * the server as one batch, with no applied-check.
 */
using ElvoTor.Managers.Database;
using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;
using ElvoTor.Managers.Locations.Interfaces;
using ElvoTor.Utils.DependencyInjection;
using System;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._1001_1100
{
    [DBUpdateInformation(1065, "Alter table configuration to add new field BackupPath")]
    public class DBUpdate_1065 : DBUpdateBase
    {
        public DBUpdate_1065()
        {
        }

        public override void Execute(IDatabaseConnection connection)
        {
            // ILocationManager must be registered with the service locator before this update
            // runs.
            string location = ServiceLocator.Current.GetService<ILocationManager>().GetMyDocumentsLocation();

            // Single quotes are doubled so the path stays one T-SQL string literal. A null
            // location gives an empty literal through ?. and string concatenation. WITH VALUES
            // also writes the default into existing rows.
            IDatabaseQuery createQuery = connection.CreateQuery("ALTER TABLE configuration.configuration ALTER COLUMN CLIQVirtualSwitchPath VARCHAR(255);" +
                                                                "ALTER TABLE configuration.configuration ADD [BackupPath] VARCHAR(255) DEFAULT '" + location?.Replace("'", "''") + "' WITH VALUES;");

            // Execute query
            int retVal = createQuery.Execute();
        }
    }
}
