/*
 * Recreates [cylinders].[CreateCylinder] so that it takes @COptionsA and @COptionsB alongside
 * @COptions and stores them in the columns added by update 719.
 */
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;
using ElvoTor.Managers.Database.Interfaces;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._701_800
{
    [DBUpdateInformation(720, "Change Stored Procedure [cylinders].[CreateCylinder] to handle COptinsA and COptionsB fields")]
    public class DBUpdate_720 : DBUpdateBase
    {
        public DBUpdate_720()
        {

        }

        public override void Execute(IDatabaseConnection connection)
        {
            // Callers must pass both new values, NULL included, because no defaults are given. The
            // new cylinder's identity is returned in @ID through SCOPE_IDENTITY. CREATE needs the
            // name to be unused.
            var numberOfRowsAffected = connection.CreateQuery("CREATE PROCEDURE [cylinders].[CreateCylinder]" +
                "(@SystemID INT, @RemotePDID INT, @COptions INT, @COptionsA INT, @COptionsB INT, @IDExternal VARCHAR(36)," +
                "@IsDefault BIT, @IsAdapter BIT,@IsRemovable BIT, @ID INT OUTPUT) AS " +
                "INSERT INTO [cylinders].[cylinders] " +
                "([SystemID],[RemotePDID],[COptions],[COptionsA], [COptionsB],[IDExternal],[IsDefault],[IsAdapter],[IsRemovable])" +
                " VALUES " +
                "(@SystemID, @RemotePDID, @COptions, @COptionsA, @COptionsB, @IDExternal, @IsDefault, @IsAdapter, @IsRemovable) " +
                "SET @ID=SCOPE_IDENTITY()").Execute();
        }
    }
}
