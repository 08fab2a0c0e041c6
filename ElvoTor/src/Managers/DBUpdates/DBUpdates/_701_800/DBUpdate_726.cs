/*
 * Rewrites [cKeys].[CreateCKey] so that its @IDExternal parameter is varchar(36), matching the
 * column type set by update 725. The procedure inserts one C-key row from six input values, and
 * the existing comment covers how the new ID is returned.
 */
using System;
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;
using ElvoTor.Managers.Database.Interfaces;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._701_800
{
    [DBUpdateInformation(
        726,
        "Change Stored Procedure [cKeys].[CreateCKey] to handle ExternalID as VarChar")]
    public class DBUpdate_726 : DBUpdateBase
    {
        public DBUpdate_726()
        {

        }

        public override void Execute(IDatabaseConnection connection)
        {
            // @IDExternal now matches the varchar(36) column. The new row's key is returned
            // through @ID. This uses ALTER, so the procedure must already exist.
            var numberOfRowsAffected = connection.CreateQuery("" +
                "ALTER PROCEDURE [cKeys].[CreateCKey] (@SystemID int, @IDExternal varchar(36), @Name nvarchar(50)," +
                " @SlotNumber int, @ValidityID int," +
                " @Type TINYINT, " +
                " @ID int OUTPUT) as" +
                " INSERT INTO [cKeys].[cKeys] (" +
                " [SystemID], [IDExternal], [Name], [SlotNumber], [ValidityID], [Type]" +
                ") values (" +
                " @SystemID, @IDExternal, @Name, @SlotNumber, @ValidityID, @Type)" +
                " SET @ID = SCOPE_IDENTITY()").Execute();
        }
    }
}
