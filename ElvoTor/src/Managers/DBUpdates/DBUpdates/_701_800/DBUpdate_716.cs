/*
 * Recreates [electronicKeys].[CreateElectronicKey] so that an insert also fills the LOALMaxSize
 * and LOALUsedSize columns added by update 715.
 */
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;
using ElvoTor.Managers.Database.Interfaces;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._701_800
{
    [DBUpdateInformation(716, "Change Stored Procedure [electronicKeys].[CreateElectronicKey] to handle LOALMaxSize and LOALUsedSize fields")]
    public class DBUpdate_716 : DBUpdateBase
    {
        public DBUpdate_716()
        {

        }

        public override void Execute(IDatabaseConnection connection)
        {
            // The procedure has no parameter defaults, so every caller must now pass @LOALMaxSize
            // and @LOALUsedSize, NULL included. The new key's identity comes back in the @ID
            // output through SCOPE_IDENTITY. CREATE needs the procedure name to be free when this
            // runs.
            var numberOfRowsAffected = connection.CreateQuery("CREATE PROCEDURE [electronicKeys].[CreateElectronicKey]" +
                "(@SystemID INT, @RemotePDID INT, @MarkingCharacter NVARCHAR(1), @COption0 INT, @COption1 INT, @IDExternal VARCHAR(36), @IsAdapter BIT, @IsMobile BIT," +
                " @IsMobileMifareEV1 BIT, @LOALMaxSize int, @LOALUsedSize int, @ID INT OUTPUT) AS" +
                " INSERT INTO [electronicKeys].[electronicKeys]" +
                " ([SystemID], [RemotePDID], [MarkingCharacter], [COption0], [COption1], [IDExternal], [IsAdapter], [IsMobile], [IsMobileMifareEV1], [LOALMaxSize], [LOALUsedSize])" +
                " VALUES" +
                " (@SystemID, @RemotePDID, @MarkingCharacter, @COption0, @COption1, @IDExternal, @IsAdapter, @IsMobile, @IsMobileMifareEV1, @LOALMaxSize, @LOALUsedSize)" +
                " SET @ID=SCOPE_IDENTITY()").Execute();
        }
    }
}
