/*
 * Sends the script from DatabaseProcedures.Get_systemsUpdateSystemConfigurationCycles as update
 * 1061, unless the database manager reports id 766 as already applied.
 */
using ElvoTor.Managers.Database;
using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._1001_1100
{
    [DBUpdateInformation(1061, "Alter table systems to add new field DSTEnabled")]
    public class DBUpdate_1061 : DBUpdateBase
    {
        public DBUpdate_1061()
        {
        }

        public override void Execute(IDatabaseConnection connection)
        {
            int id = 766;

            // The manager comes from the service locator at call time, so it must be registered
            // before this runs. If id 766 is applied, the method returns without a query.
            if (ElvoTor.Utils.DependencyInjection.ServiceLocator.Current.GetService<Database.Interfaces.IDatabaseManager>().IsDBUpdateApplied(id, connection))
                return;

            IDatabaseQuery createQuery = connection.CreateQuery(Database.Types.DatabaseProcedures.Get_systemsUpdateSystemConfigurationCycles());

            // Execute query
            int retVal = createQuery.Execute();
        }
    }
}
