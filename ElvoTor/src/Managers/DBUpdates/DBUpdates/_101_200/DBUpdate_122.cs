/*
 * Defines electronicKeys.GetElectronicKeysBySystem, returning the ElectronicKeys rows for one
 * IdkCylinderSystem.
 */
namespace ElvoTor.Managers.DBUpdates.DBUpdates._101_200
{
    using ElvoTor.Managers.Database.Interfaces;
    using ElvoTor.Managers.DBUpdates.DataModel.Base;
    using ElvoTor.Managers.DBUpdates.Utils;

    /// <summary>
    /// DBUpdates to create the stored procedure supporting CRUD calls for the ElectronicKeys
    /// </summary>
    [DBUpdateInformation(122, "Create the stored procedure [electronicKeys].[GetElectronicKeysBySystem]")]
    public class DBUpdate_122 : DBUpdateBase
    {
        /// <inheritdoc />
        public DBUpdate_122()
        {
        }

        /// <inheritdoc />
        public override void Execute(IDatabaseConnection connection)
        {
            #region stored procedure [electronicKeys].[GetElectronicKeysBySystem]

            // IdkCylinderSystem is not a key, so the result can hold any number of rows, including
            // none. NOCOUNT keeps row-count messages out of the output, and SELECT * yields every
            // column, so adding columns to the table changes the result shape.
            const string STORED_PROCEDURE =
               @"CREATE PROCEDURE [electronicKeys].[GetElectronicKeysBySystem]
   @idkCylinderSystem INT
AS
BEGIN
  SET NOCOUNT ON;

  SELECT *
  FROM electronicKeys.ElectronicKeys
  WHERE IdkCylinderSystem = @idkCylinderSystem
END";

            // One batch.
            var i = connection.CreateQuery(STORED_PROCEDURE).Execute();

            #endregion
        }
    }
}
