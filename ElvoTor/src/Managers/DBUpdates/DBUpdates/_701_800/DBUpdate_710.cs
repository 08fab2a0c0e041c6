/*
 * Creates [remotePDs].[DeleteRemotePDsBySystem], which removes every remote PD of one system in a
 * single statement. A system with none deletes zero rows, and deleting the system row also removes
 * them through the cascade from update 704.
 */
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;
using ElvoTor.Managers.Database.Interfaces;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._701_800
{
    [DBUpdateInformation(710, "Create Stored Procedure [remotePDs].[DeleteRemotePDsBySystem]")]
    public class DBUpdate_710 : DBUpdateBase
    {
        public DBUpdate_710()
        {

        }

        public override void Execute(IDatabaseConnection connection)
        {
            var numberOfRowsAffected = connection.CreateQuery("CREATE PROCEDURE [remotePDs].[DeleteRemotePDsBySystem]" +
                "(@SystemID INT) AS" +
                " DELETE FROM " +
                "[remotePDs].[remotePDs]" +
                " WHERE " +
                " [SystemID] = @SystemID").Execute();
        }
    }
}
