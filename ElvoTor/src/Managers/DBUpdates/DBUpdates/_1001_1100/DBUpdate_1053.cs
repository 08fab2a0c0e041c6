/*
 * Sends the script from DatabaseProcedures.Get_cylindersGetCylinderList as update 1053, unless the
 * database manager reports id 755 as already applied.
 */
using ElvoTor.Managers.Database;
using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;
using System.Collections.Generic;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._1001_1100
{
    [DBUpdateInformation(1053, "Get new fields for Cylinder Job List Columns")]
    public class DBUpdate_1053 : DBUpdateBase
    {
        public DBUpdate_1053()
        {
        }

        public override void Execute(IDatabaseConnection connection)
        {
            int id = 755;

            // The manager is looked up through the service locator at call time, so one must be
            // registered before this runs. A true result skips the script entirely.
            if (ElvoTor.Utils.DependencyInjection.ServiceLocator.Current.GetService<Database.Interfaces.IDatabaseManager>().IsDBUpdateApplied(id, connection))
                return;

            IDatabaseQuery createQuery = connection.CreateQuery(Database.Types.DatabaseProcedures.Get_cylindersGetCylinderList());
            int retVal = createQuery.Execute();
        }
    }
}
