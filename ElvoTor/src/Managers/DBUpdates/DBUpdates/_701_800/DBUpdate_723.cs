/*
 * Rewrites [keyLines].[CreateKeyLine] so that its @IDExternal parameter matches the varchar(36)
 * column set by update 722. The procedure inserts one key line from seven input values.
 */
using System;
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;
using ElvoTor.Managers.Database.Interfaces;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._701_800
{
    [DBUpdateInformation(
        723,
        "Change Stored Procedure [keyLines].[CreateKeyLine] to handle ExternalID as VarChar")]
    public class DBUpdate_723 : DBUpdateBase
    {
        public DBUpdate_723()
        {

        }

        public override void Execute(IDatabaseConnection connection)
        {
            // @IDExternal is varchar(36) to match the widened column. The new row's key is
            // returned through @ID with SCOPE_IDENTITY. This uses ALTER, so the procedure must
            // already exist.
            var numberOfRowsAffected = connection.CreateQuery("" +
                "ALTER PROCEDURE [keyLines].[CreateKeyLine]" +
                "(@SystemID INT, @LineNumber int, @IDExternal varchar(36), @Name nvarchar(50), @FunctionalCKeyValidityID int, @AlwaysCtrlCKeyValidityID int," +
                " @Type TINYINT, @ID INT OUTPUT) AS" +
                " INSERT INTO [keyLines].[keyLines]" +
                " ([SystemID], [LineNumber], [IDExternal], [Name], [FunctionalCKeyValidityID], [AlwaysCtrlCKeyValidityID], [Type])" +
                " VALUES" +
                " (@SystemID, @LineNumber, @IDExternal, @Name, @FunctionalCKeyValidityID, @AlwaysCtrlCKeyValidityID, @Type)" +
                " SET @ID=SCOPE_IDENTITY()").Execute();
        }
    }
}
