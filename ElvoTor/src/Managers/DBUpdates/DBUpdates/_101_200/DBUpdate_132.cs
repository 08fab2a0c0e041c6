/*
 * Defines systemCounters.GetSystemCountersBySystem, which reads the counter row for one Idk.
 */
namespace ElvoTor.Managers.DBUpdates.DBUpdates._101_200
{
    using ElvoTor.Managers.Database.Interfaces;
    using ElvoTor.Managers.DBUpdates.DataModel.Base;
    using ElvoTor.Managers.DBUpdates.Utils;

    [DBUpdateInformation(132, "Create the stored procedure [systemCounters].[GetSystemCountersBySystem]")]
    public class DBUpdate_132 : DBUpdateBase
    {
        /// <inheritdoc />
        public DBUpdate_132()
        {
        }

        /// <inheritdoc />
        public override void Execute(IDatabaseConnection connection)
        {
            #region stored procedure [systemCounters].[GetSystemCountersBySystem]

            // Idk is the primary key, so the result has one row or none. NOCOUNT keeps row-count
            // messages out of the output, and SELECT * returns Idk, Value and any other columns of
            // the table.
            const string STORED_PROCEDURE =
               @"CREATE PROCEDURE [systemCounters].[GetSystemCountersBySystem]
   @Idk INT
AS
BEGIN
  SET NOCOUNT ON;

  SELECT *
  FROM systemCounters.SystemCounters
  WHERE Idk = @Idk
END";

            var i = connection.CreateQuery(STORED_PROCEDURE).Execute();

            #endregion
        }
    }
}
