/*
 * Adds a nonclustered index on SystemID to [remotePDs].[remotePDs]; the procedures from updates
 * 708, 709 and 710 all pick rows by that column. The index name must not be in use yet.
 */
using System;
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;
using ElvoTor.Managers.Database.Interfaces;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._701_800
{
    [DBUpdateInformation(705, "Create RemotePDs main Index")]
    public class DBUpdate_705 : DBUpdateBase
    {
        public DBUpdate_705()
        {

        }

        public override void Execute(IDatabaseConnection connection)
        {
            var numberOfRowsAffected = connection.CreateQuery("CREATE NONCLUSTERED INDEX " +
                "[remotePDsIdx] ON [remotePDs].[remotePDs]" +
                "([SystemID] ASC)").Execute();
        }
    }
}
