/*
 * Redefines the key creation procedure again, after updates 661 and 673, appending @IDExternal
 * VARCHAR(36) to match the column type that update 732 sets.
 */
using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._701_800
{
    [DBUpdateInformation(733, "Change Stored Procedure [electronicKeys].[CreateElectronicKey] to handle ExternalID as VarChar")]
    public class DBUpdate_733 : DBUpdateBase
    {
        private const string SQL_PROCEDURE = @"ALTER PROCEDURE [electronicKeys].[CreateElectronicKey]
    @Idk INT, @IdkCylinderSystem INT, @CylinderType INT, @Marking VARCHAR(100), @ProjectIdk INT, @AltMarking VARCHAR(100), @OutIdk INT OUT,
    @LastDSTUpdate DATETIME, @ArticleNumber NVARCHAR(50), @UseSchedule BIT, @IDExternal VARCHAR(36)
AS
BEGIN
    INSERT INTO [electronicKeys].[ElectronicKeys] (Idk, IdkCylinderSystem, CylinderType, Marking, ProjectIdk, AltMarking, LastDSTUpdate, ArticleNumber, UseSchedule, IDExternal)
    VALUES (@Idk, @IdkCylinderSystem, @CylinderType, @Marking, @ProjectIdk, @AltMarking, @LastDSTUpdate, @ArticleNumber, @UseSchedule, @IDExternal);
    SELECT @OutIdk = SCOPE_IDENTITY();
END";

        public DBUpdate_733() { }

        public override void Execute(IDatabaseConnection connection)
        {
            // The returned count is ignored.
            int added = connection.CreateQuery(SQL_PROCEDURE).Execute();
        }
    }
}
