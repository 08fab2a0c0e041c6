/*
 * Sends the script from DatabaseProcedures.Get_systemsUpdateSystem as update 1064, unless the
 * database manager reports id 769 as already applied.
 */
using ElvoTor.Managers.Database;
using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._1001_1100
{
    [DBUpdateInformation(1064, "Alter procedure update system to handle new field DSTEnabled")]
    public class DBUpdate_1064 : DBUpdateBase
    {
        public DBUpdate_1064()
        {
        }

        public override void Execute(IDatabaseConnection connection)
        {
            int id = 769;

            // The manager is fetched from the service locator at call time and must be registered
            // before this runs. A true result for id 769 returns before any query.
            if (ElvoTor.Utils.DependencyInjection.ServiceLocator.Current.GetService<Database.Interfaces.IDatabaseManager>().IsDBUpdateApplied(id, connection))
                return;

            IDatabaseQuery createQuery = connection.CreateQuery(Database.Types.DatabaseProcedures.Get_systemsUpdateSystem());

            // Execute query
            int retVal = createQuery.Execute();
        }
    }
}
