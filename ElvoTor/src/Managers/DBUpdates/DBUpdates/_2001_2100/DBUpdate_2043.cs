/*
 * Update 2043 runs dbupdate_remotepd_2043 on the given connection, but first asks the
 * IDatabaseManager from the service locator whether the update with id 1150 has already been
 * applied.
 */
using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;
using ElvoTor.Utils.DependencyInjection;
using System;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._2001_2100
{
    [DBUpdateInformation(2043, "Add field Version to the RemotePDs table")]
    public class DBUpdate_2043 : DBUpdateBase
    {
        public DBUpdate_2043()
        {
        }

        public override void Execute(IDatabaseConnection connection)
        {
            int id = 1150;
            // The id checked is 1150, not 2043; a true result returns immediately, so the script
            // runs only when that earlier record is absent.
            if (ServiceLocator.Current.GetService<IDatabaseManager>().IsDBUpdateApplied(id, connection)) return;

            connection.CreateQuery(SqlQueries.Queries.dbupdate_remotepd_2043).Execute();
        }
    }
}
