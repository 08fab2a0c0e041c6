/*
 * Redefines an existing stored procedure in place with ALTER PROCEDURE, so the procedure must
 * already exist or the statement fails when the update runs.
 */
using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;


namespace ElvoTor.Managers.DBUpdates.DBUpdates._601_700
{
    /// <summary>
    /// Replaces CreateElectronicKey so that it accepts Article numbers of up to 50 characters.
    /// </summary>
    [DBUpdateInformation(661, "Change the stored procedure [electronicKeys].[CreateElectronicKey] to handle 50 characters for the Article number")]
    public class DBUpdate_661 : DBUpdateBase
    {
        private const string SQL_PROCEDURE = @"ALTER PROCEDURE [electronicKeys].[CreateElectronicKey]
    @Idk INT, @IdkCylinderSystem INT, @CylinderType INT, @Marking VARCHAR(100), @ProjectIdk INT, @AltMarking VARCHAR(100), @OutIdk INT OUT,
    @LastDSTUpdate DATETIME, @ArticleNumber NVARCHAR(50)
AS
BEGIN
    INSERT INTO [electronicKeys].[ElectronicKeys] (Idk, IdkCylinderSystem, CylinderType, Marking, ProjectIdk, AltMarking, LastDSTUpdate, ArticleNumber)
    VALUES (@Idk, @IdkCylinderSystem, @CylinderType, @Marking, @ProjectIdk, @AltMarking, @LastDSTUpdate, @ArticleNumber);
    SELECT @OutIdk = SCOPE_IDENTITY();
END";

        public DBUpdate_661() { }

        public override void Execute(IDatabaseConnection connection)
        {
            int added = connection.CreateQuery(SQL_PROCEDURE).Execute();
        }
    }
}
