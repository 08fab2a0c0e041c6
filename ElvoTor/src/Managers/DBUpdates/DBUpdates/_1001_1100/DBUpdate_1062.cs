/*
 * Sends the script from DatabaseProcedures.Get_systemsUpdateSystemConfigurationTime as update
 * 1062, unless the database manager reports id 767 as already applied.
 */
using ElvoTor.Managers.Database;
using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._1001_1100
{
    [DBUpdateInformation(1062, "Alter procedure update system to handle new field DSTEnabled")]
    public class DBUpdate_1062 : DBUpdateBase
    {
        public DBUpdate_1062()
        {
        }

        public override void Execute(IDatabaseConnection connection)
        {
            int id = 767;

            // The manager is resolved through the service locator each call and must be registered
            // first. When id 767 is reported applied, no query is built or run.
            if (ElvoTor.Utils.DependencyInjection.ServiceLocator.Current.GetService<Database.Interfaces.IDatabaseManager>().IsDBUpdateApplied(id, connection))
                return;

            IDatabaseQuery createQuery = connection.CreateQuery(Database.Types.DatabaseProcedures.Get_systemsUpdateSystemConfigurationTime());

            // Execute query
            int retVal = createQuery.Execute();
        }
    }
}
