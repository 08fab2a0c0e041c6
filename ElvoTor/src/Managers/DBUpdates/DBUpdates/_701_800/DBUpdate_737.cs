/*
 * Redefines the mechanical key creation procedure so that @IDExternal is VARCHAR(36), matching the
 * MechanicalKeys column after update 736.
 */
using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._701_800
{
    [DBUpdateInformation(737, "Change Stored Procedure [mechanicalKeys].[CreateMechanicalKey] to handle ExternalID as VarChar")]
    public class DBUpdate_737 : DBUpdateBase
    {
        private const string SQL_PROCEDURE = @"ALTER PROCEDURE [mechanicalKeys].[CreateMechanicalKey]
    @Idk INT, @IdkCylinderSystem INT, @CylinderType INT, @Marking VARCHAR(100), @ProjectIdk INT, @AltMarking VARCHAR(100), @OutIdk INT OUT,
    @IDExternal VARCHAR(36)
AS
BEGIN
    INSERT INTO [mechanicalKeys].[MechanicalKeys] (Idk, IdkCylinderSystem, CylinderType, Marking, ProjectIdk, AltMarking, IDExternal)
    VALUES (@Idk, @IdkCylinderSystem, @CylinderType, @Marking, @ProjectIdk, @AltMarking, @IDExternal);
    SELECT @OutIdk = SCOPE_IDENTITY();
END";

        public DBUpdate_737() { }

        public override void Execute(IDatabaseConnection connection)
        {
            // The returned count is ignored.
            int added = connection.CreateQuery(SQL_PROCEDURE).Execute();
        }
    }
}
