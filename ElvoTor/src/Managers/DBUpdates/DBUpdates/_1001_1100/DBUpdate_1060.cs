/*
 * Sends the script from DatabaseProcedures.Get_systemsgetsystemsList as update 1060, unless the
 * database manager reports id 762 as already applied.
 */
using ElvoTor.Managers.Database;
using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._1001_1100
{
    [DBUpdateInformation(1060, "Change Stored Procedure [userConfiguration].[UpdateUserConfiguration] to handle new ShowAll fields")]
    public class DBUpdate_1060 : DBUpdateBase
    {
        public DBUpdate_1060()
        {
        }

        public override void Execute(IDatabaseConnection connection)
        {
            int id = 762;

            // The manager lookup goes through the service locator when Execute runs, so a
            // registration must exist first. A true result for id 762 skips the script.
            if (ElvoTor.Utils.DependencyInjection.ServiceLocator.Current.GetService<Database.Interfaces.IDatabaseManager>().IsDBUpdateApplied(id, connection))
                return;

            IDatabaseQuery createQuery = connection.CreateQuery(Database.Types.DatabaseProcedures.Get_systemsgetsystemsList());

            // Execute query
            int retVal = createQuery.Execute();
        }
    }
}
