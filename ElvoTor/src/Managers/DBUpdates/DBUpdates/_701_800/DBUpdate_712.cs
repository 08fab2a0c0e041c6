/*
 * Recreates [systemCounters].[CreateSystemCounters] with an extra @NextIDRemotePD parameter for
 * the column that update 711 adds.
 */
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;
using ElvoTor.Managers.Database.Interfaces;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._701_800
{
    [DBUpdateInformation(712, "Change Stored Procedure [systemCounters].[CreateSystemCounters] to support NextIDRemotePD field")]
    public class DBUpdate_712 : DBUpdateBase
    {
        public DBUpdate_712()
        {

        }

        public override void Execute(IDatabaseConnection connection)
        {
            // Callers must now pass @NextIDRemotePD along with the other counters. The new row's
            // identity comes back in the @ID output through SCOPE_IDENTITY, which reads only
            // identities made in this scope. CREATE needs the procedure name to be free when this
            // runs.
            var numberOfRowsAffected = connection.CreateQuery("CREATE PROCEDURE [systemCounters].[CreateSystemCounters]" +
                "(@SystemID INT, @IsLoadedToCPLD BIT, @NextIDLock INT, @NextIDKeyLine INT, @NextIDCKey INT," +
                " @NextIDElectronicKey INT, @NextIDCylinder INT," +
                "@NextIDRemotePD INT," +
                "@ID INT OUTPUT) AS" +
                " INSERT INTO [systemCounters].[systemCounters]" +
                " ([SystemID],[IsLoadedToCPLD] ,[NextIDLock], [NextIDKeyLine], [NextIDCKey], [NextIDElectronicKey], [NextIDCylinder], [NextIDRemotePD])" +
                " VALUES" +
                " (@SystemID, @IsLoadedToCPLD, @NextIDLock, @NextIDKeyLine, @NextIDCKey, @NextIDElectronicKey, @NextIDCylinder, @NextIDRemotePD)" +
                " SET @ID=SCOPE_IDENTITY()").Execute();
        }
    }
}
