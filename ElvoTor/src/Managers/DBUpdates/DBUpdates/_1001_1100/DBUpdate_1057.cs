/*
 * Sends the script from BasicEntryTemplates.Get_BasicEntryTemplatesUpdate as update 1057, unless
 * the database manager reports id 759 as applied.
 */
using ElvoTor.Managers.Database;
using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._1001_1100
{
    [DBUpdateInformation(1057, "Change name of default deutsche hand in template")]
    public class DBUpdate_1057 : DBUpdateBase
    {
        public DBUpdate_1057()
        {
        }

        public override void Execute(IDatabaseConnection connection)
        {
            int id = 759;

            // IDatabaseManager is resolved through the service locator at call time, so it must be
            // registered before this update runs. A true result returns at once.
            if (ElvoTor.Utils.DependencyInjection.ServiceLocator.Current.GetService<IDatabaseManager>().IsDBUpdateApplied(id, connection))
                return;

            IDatabaseQuery createQuery = connection.CreateQuery(ElvoTor.Database.BasicEntryTemplates.BasicEntryTemplates.Get_BasicEntryTemplatesUpdate());

            // Execute query
            int retVal = createQuery.Execute();
        }
    }
}
