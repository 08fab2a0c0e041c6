/*
 * Recreates [cylinders].[UpdateCylinder] so that it also writes COptionsA and COptionsB.
 */
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;
using ElvoTor.Managers.Database.Interfaces;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._701_800
{
    [DBUpdateInformation(721, "Change Stored Procedure [cylinders].[UpdateCylinder] to handle COptinsA and COptionsB fields")]
    public class DBUpdate_721 : DBUpdateBase
    {
        public DBUpdate_721()
        {

        }

        public override void Execute(IDatabaseConnection connection)
        {
            // Every column in the SET list is overwritten from its parameter for the row whose
            // [ID] matches, so a caller keeps a value only by passing it back. An unknown ID
            // updates nothing. CREATE needs the procedure name to be free when this runs.
            var numberOfRowsAffected = connection.CreateQuery("CREATE PROCEDURE [cylinders].[UpdateCylinder]" +
                "(@ID INT, @SystemID INT, @RemotePDID INT, @COptions INT, @COptionsA INT, @COptionsB INT, @IDExternal VARCHAR(36)," +
                "@IsDefault BIT, @IsAdapter BIT,@IsRemovable BIT) AS " +
                "UPDATE [cylinders].[cylinders]" +
                "SET" +
                "[SystemID] = @SystemID," +
                "[RemotePDID] = @RemotePDID, [COptions] = @COptions, [COptionsA] = @COptionsA, [COptionsB] = @COptionsB, " +
                "[IDExternal] = @IDExternal, [IsDefault] = @IsDefault, [IsAdapter] = @IsAdapter, [IsRemovable] = @IsRemovable" +
                " WHERE [ID] = @ID").Execute();
        }
    }
}
