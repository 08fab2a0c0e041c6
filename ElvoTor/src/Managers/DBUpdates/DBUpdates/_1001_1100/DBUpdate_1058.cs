/*
 * Sends the script from DatabaseProcedures.Get_userConfigurationCreateUserConfiguration as update
 * 1058, unless the database manager reports id 760 as already applied.
 */
using ElvoTor.Managers.Database;
using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._1001_1100
{
    [DBUpdateInformation(1058, "Change Stored Procedure [userConfiguration].[CreateUserConfiguration] to handle new ShowAll fields")]
    public class DBUpdate_1058 : DBUpdateBase
    {
        public DBUpdate_1058()
        {
        }

        public override void Execute(IDatabaseConnection connection)
        {
            int id = 760;

            // The manager is fetched from the service locator each time Execute runs, so a
            // registration must exist by then. If id 760 is applied, no query is created.
            if (ElvoTor.Utils.DependencyInjection.ServiceLocator.Current.GetService<Database.Interfaces.IDatabaseManager>().IsDBUpdateApplied(id, connection))
                return;

            IDatabaseQuery createQuery = connection.CreateQuery(Database.Types.DatabaseProcedures.Get_userConfigurationCreateUserConfiguration());

            // Execute query
            int retVal = createQuery.Execute();
        }
    }
}
