/*
 * Sends the script from DatabaseProcedures.Get_systemsCreateSystemConfiguration as update 1063,
 * unless the database manager reports id 768 as already applied.
 */
using ElvoTor.Managers.Database;
using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._1001_1100
{
    [DBUpdateInformation(1063, "Alter procedure create system to handle new field DSTEnabled")]
    public class DBUpdate_1063 : DBUpdateBase
    {
        public DBUpdate_1063()
        {
        }

        public override void Execute(IDatabaseConnection connection)
        {
            int id = 768;

            // IDatabaseManager is looked up via the service locator when Execute runs, so it must
            // be registered by then. If id 768 is applied, nothing more happens.
            if (ElvoTor.Utils.DependencyInjection.ServiceLocator.Current.GetService<Database.Interfaces.IDatabaseManager>().IsDBUpdateApplied(id, connection))
                return;

            IDatabaseQuery createQuery = connection.CreateQuery(Database.Types.DatabaseProcedures.Get_systemsCreateSystemConfiguration());

            // Execute query
            int retVal = createQuery.Execute();
        }
    }
}
