/*
 * Redefines the key group creation procedure so that @IDExternal is VARCHAR(36), matching the
 * column type that update 734 sets.
 */
using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._701_800
{
    [DBUpdateInformation(735, "Change Stored Procedure [keyGroups].[CreateKeyGroup] to handle ExternalID as VarChar")]
    public class DBUpdate_735 : DBUpdateBase
    {
        private const string SQL_PROCEDURE = @"ALTER PROCEDURE [keyGroups].[CreateKeyGroup]
    @Idk INT, @IdkSystem INT, @CylinderType INT, @KeyGroup INT, @CLIQFCode INT, @ProjectIdk INT, @CLIQGroupName VARCHAR(100), @OutIdk INT OUT, @Status TINYINT = 0,
    @IDExternal VARCHAR(36)
AS
BEGIN
    INSERT INTO [keyGroups].[KeyGroups] (Idk, IdkSystem, CylinderType, KeyGroup, CLIQFCode, ProjectIdk, CLIQGroupName, Status, IDExternal)
    VALUES (@Idk, @IdkSystem, @CylinderType, @KeyGroup, @CLIQFCode, @ProjectIdk, @CLIQGroupName, @Status, @IDExternal);
    SELECT @OutIdk = SCOPE_IDENTITY();
END";

        public DBUpdate_735() { }

        public override void Execute(IDatabaseConnection connection)
        {
            // The returned count is ignored.
            int added = connection.CreateQuery(SQL_PROCEDURE).Execute();
        }
    }
}
