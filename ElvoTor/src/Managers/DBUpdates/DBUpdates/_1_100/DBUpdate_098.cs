/*
 * Defines keyLines.GetKeyLinesBySystem, returning every KeyLines row for one IdkCylinderSystem.
 */
namespace ElvoTor.Managers.DBUpdates.DBUpdates._1_100
{
    using ElvoTor.Managers.Database.Interfaces;
    using ElvoTor.Managers.DBUpdates.DataModel.Base;
    using ElvoTor.Managers.DBUpdates.Utils;

    [DBUpdateInformation(98, "Create the stored procedure [keyLines].[GetKeyLinesBySystem]")]
    public class DBUpdate_098 : DBUpdateBase
    {
        public DBUpdate_098()
        {
        }

        public override void Execute(IDatabaseConnection connection)
        {
            #region stored procedure [keyLines].[GetKeyLinesBySystem]

            // IdkCylinderSystem is not unique, so the result may have many rows or none. NOCOUNT
            // keeps row-count messages out of the output, and SELECT * returns all columns.
            const string STORED_PROCEDURE =
               @"CREATE PROCEDURE [keyLines].[GetKeyLinesBySystem]
   @idkCylinderSystem INT
AS
BEGIN
  SET NOCOUNT ON;

  SELECT *
  FROM keyLines.KeyLines
  WHERE IdkCylinderSystem = @idkCylinderSystem
END";

            var i = connection.CreateQuery(STORED_PROCEDURE).Execute();

            #endregion
        }
    }
}
