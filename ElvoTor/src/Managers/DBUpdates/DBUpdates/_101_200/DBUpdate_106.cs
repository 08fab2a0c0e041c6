/*
 * Defines mechanicalKeys.GetMechanicalKeysBySystem, which returns the MechanicalKeys rows
 * belonging to one IdkCylinderSystem value.
 */
namespace ElvoTor.Managers.DBUpdates.DBUpdates._101_200
{
    using ElvoTor.Managers.Database.Interfaces;
    using ElvoTor.Managers.DBUpdates.DataModel.Base;
    using ElvoTor.Managers.DBUpdates.Utils;

    [DBUpdateInformation(106, "Create the stored procedure [mechanicalKeys].[GetMechanicalKeysBySystem]")]
    public class DBUpdate_106 : DBUpdateBase
    {
        public DBUpdate_106()
        {
        }

        public override void Execute(IDatabaseConnection connection)
        {
            #region stored procedure [mechanicalKeys].[GetMechanicalKeysBySystem]

            // Filters on IdkCylinderSystem, not the key, so it can return many rows or none. SET
            // NOCOUNT ON drops the row-count message so only the result set comes back, and SELECT
            // * returns every column.
            const string STORED_PROCEDURE =
               @"CREATE PROCEDURE [mechanicalKeys].[GetMechanicalKeysBySystem]
   @idkCylinderSystem INT
AS
BEGIN
  SET NOCOUNT ON;

  SELECT *
  FROM mechanicalKeys.MechanicalKeys
  WHERE IdkCylinderSystem = @idkCylinderSystem
END";

            // One batch.
            var i = connection.CreateQuery(STORED_PROCEDURE).Execute();

            #endregion
        }
    }
}
