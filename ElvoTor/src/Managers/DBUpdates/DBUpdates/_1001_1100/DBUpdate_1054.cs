/*
 * Sends the script from DatabaseProcedures.Get_employeesGetEmployeeCylinderLUAuthorisationList as
 * update 1054, unless the database manager reports id 756 as applied.
 */
using ElvoTor.Managers.Database;
using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._1001_1100
{
    [DBUpdateInformation(1054, "Get new fields for Overdue Employee/Visitor list")]
    public class DBUpdate_1054 : DBUpdateBase
    {
        public DBUpdate_1054()
        {
        }

        public override void Execute(IDatabaseConnection connection)
        {
            int id = 756;

            // The manager comes from the service locator when Execute runs, so it must be
            // registered by then. A true answer returns before any query is built.
            if (ElvoTor.Utils.DependencyInjection.ServiceLocator.Current.GetService<Database.Interfaces.IDatabaseManager>().IsDBUpdateApplied(id, connection))
                return;

            IDatabaseQuery createQuery = connection.CreateQuery(Database.Types.DatabaseProcedures.Get_employeesGetEmployeeCylinderLUAuthorisationList());
            int retVal = createQuery.Execute();
        }
    }
}
