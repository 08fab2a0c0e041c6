/*
 * Defines cylinders.GetCylinderBySystem, which returns the Cylinders rows for one Idk.
 */
namespace ElvoTor.Managers.DBUpdates.DBUpdates._1_100
{
    using ElvoTor.Managers.Database.Interfaces;
    using ElvoTor.Managers.DBUpdates.DataModel.Base;
    using ElvoTor.Managers.DBUpdates.Utils;

    /// <summary>
    /// Update number 90.
    /// </summary>
    [DBUpdateInformation(90, "Create the stored procedure [cylinders].[GetCylinderBySystem]")]
    public class DBUpdate_090 : DBUpdateBase
    {
        public DBUpdate_090()
        {
        }

        public override void Execute(IDatabaseConnection connection)
        {
            #region stored procedure [cylinders].[GetCylinderBySystem]

            // Filters on Idk. SET NOCOUNT ON keeps row-count messages out of the result, and
            // SELECT * picks up columns such as ASICVersion once update 99 adds them.
            const string STORED_PROCEDURE =
               @"CREATE PROCEDURE [cylinders].[GetCylinderBySystem]
   @Idk INT
AS
BEGIN
  SET NOCOUNT ON;

  SELECT *
  FROM [cylinders].Cylinders
  WHERE Idk = @Idk
END";

            var i = connection.CreateQuery(STORED_PROCEDURE).Execute();

            #endregion
        }
    }
}
