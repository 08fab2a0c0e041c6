/*
 * Sends the script from DatabaseProcedures.Get_userConfigurationUpdateUserConfiguration as update
 * 1059, unless the database manager reports id 761 as already applied.
 */
using ElvoTor.Managers.Database;
using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._1001_1100
{
    [DBUpdateInformation(1059, "Change Stored Procedure [userConfiguration].[UpdateUserConfiguration] to handle new ShowAll fields")]
    public class DBUpdate_1059 : DBUpdateBase
    {
        public DBUpdate_1059()
        {
        }

        public override void Execute(IDatabaseConnection connection)
        {
            int id = 761;

            // The manager is resolved through the service locator at call time and must be
            // registered by then. If id 761 is applied, nothing is sent to the database.
            if (ElvoTor.Utils.DependencyInjection.ServiceLocator.Current.GetService<Database.Interfaces.IDatabaseManager>().IsDBUpdateApplied(id, connection))
                return;

            IDatabaseQuery createQuery = connection.CreateQuery(Database.Types.DatabaseProcedures.Get_userConfigurationUpdateUserConfiguration());

            // Execute query
            int retVal = createQuery.Execute();
        }
    }
}
