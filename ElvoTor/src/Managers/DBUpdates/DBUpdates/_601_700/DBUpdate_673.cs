/*
 * Redefines the key creation procedure so that it also stores UseSchedule, the column that update
 * 672 adds; it keeps every parameter of update 661's version and appends @UseSchedule.
 */
using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._601_700
{
    [DBUpdateInformation(673, "Change stored procedure [electronicKeys].[CreateElectronicKey] to handle the field UseSchedule")]
    public class DBUpdate_673 : DBUpdateBase
    {
        private const string SQL_PROCEDURE = @"ALTER PROCEDURE [electronicKeys].[CreateElectronicKey]
    @Idk INT, @IdkCylinderSystem INT, @CylinderType INT, @Marking VARCHAR(100), @ProjectIdk INT, @AltMarking VARCHAR(100), @OutIdk INT OUT,
    @LastDSTUpdate DATETIME, @ArticleNumber NVARCHAR(50), @UseSchedule BIT
AS
BEGIN
    INSERT INTO [electronicKeys].[ElectronicKeys] (Idk, IdkCylinderSystem, CylinderType, Marking, ProjectIdk, AltMarking, LastDSTUpdate, ArticleNumber, UseSchedule)
    VALUES (@Idk, @IdkCylinderSystem, @CylinderType, @Marking, @ProjectIdk, @AltMarking, @LastDSTUpdate, @ArticleNumber, @UseSchedule);
    SELECT @OutIdk = SCOPE_IDENTITY();
END";

        public DBUpdate_673() { }

        public override void Execute(IDatabaseConnection connection)
        {
            // The returned count is ignored.
            int added = connection.CreateQuery(SQL_PROCEDURE).Execute();
        }
    }
}
