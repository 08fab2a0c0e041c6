/*
 * Recreates [electronicKeys].[UpdateElectronicKey] so that an update also writes the LOAL size
 * columns from update 715.
 */
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;
using ElvoTor.Managers.Database.Interfaces;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._701_800
{
    [DBUpdateInformation(717, "Change Stored Procedure [electronicKeys].[UpdateElectronicKey] to handle LOALMaxSize and LOALUsedSize fields")]
    public class DBUpdate_717 : DBUpdateBase
    {
        public DBUpdate_717()
        {

        }

        public override void Execute(IDatabaseConnection connection)
        {
            // The row is chosen by [ID] alone, and every listed column, SystemID and RemotePDID
            // included, is overwritten. A caller must therefore pass current values for the fields
            // it keeps, and passing NULL for either LOAL parameter clears that column. An unknown
            // ID changes nothing. CREATE needs the name to be free.
            var numberOfRowsAffected = connection.CreateQuery("CREATE PROCEDURE [electronicKeys].[UpdateElectronicKey]" +
                "(@ID INT, @SystemID INT, @RemotePDID INT, @MarkingCharacter NVARCHAR(1), @COption0 INT, @COption1 INT, @IDExternal VARCHAR(36), @IsAdapter BIT, @IsMobile BIT," +
                " @IsMobileMifareEV1 BIT, @LOALMaxSize int, @LOALUsedSize int) AS" +
                " UPDATE [electronicKeys].[electronicKeys]" +
                " SET" +
                " [SystemID] = @SystemID," +
                " [RemotePDID] = @RemotePDID, [MarkingCharacter] = @MarkingCharacter," +
                " [COption0] = @COption0, [COption1] = @COption1, [IDExternal] = @IDExternal, [IsAdapter] = @IsAdapter, [IsMobile] = @IsMobile, [IsMobileMifareEV1] = @IsMobileMifareEV1" +
                ", [LOALMaxSize] = @LOALMaxSize, [LOALUsedSize] = @LOALUsedSize" +
                " WHERE [ID] = @ID").Execute();
        }
    }
}
