/*
 * Update 2041 runs dbupdate_aes_keys_2041 unless the database manager, resolved through the
 * service locator at call time, reports that the update with id 1148 is already applied.
 */
using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;
using ElvoTor.Utils.DependencyInjection;
using System;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._2001_2100
{
    [DBUpdateInformation(2041, "Add fields Version and KV2HmacKey to the AES_SystemKeys table")]
    public class DBUpdate_2041 : DBUpdateBase
    {
        public DBUpdate_2041()
        {
        }

        public override void Execute(IDatabaseConnection connection)
        {
            int id = 1148;
            // The check uses id 1148, not this class's number 2041; when it returns true, Execute
            // exits early and the script is never run on this connection.
            if (ServiceLocator.Current.GetService<IDatabaseManager>().IsDBUpdateApplied(id, connection)) return;

            connection.CreateQuery(SqlQueries.Queries.dbupdate_aes_keys_2041).Execute();
        }
    }
}
