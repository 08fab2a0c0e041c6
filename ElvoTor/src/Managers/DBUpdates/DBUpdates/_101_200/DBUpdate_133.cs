/*
 * Defines systemCounters.DeleteSystemCountersBySystem, removing the counter row for one Idk.
 */
namespace ElvoTor.Managers.DBUpdates.DBUpdates._101_200
{
    using ElvoTor.Managers.Database.Interfaces;
    using ElvoTor.Managers.DBUpdates.DataModel.Base;
    using ElvoTor.Managers.DBUpdates.Utils;

    [DBUpdateInformation(133, "Create the stored procedure [systemCounters].[DeleteSystemCountersBySystem]")]
    public class DBUpdate_133 : DBUpdateBase
    {
        /// <inheritdoc />
        public DBUpdate_133()
        {
        }

        /// <inheritdoc />
        public override void Execute(IDatabaseConnection connection)
        {
            #region stored procedure [systemCounters].[DeleteSystemCountersBySystem]

            // Filters on the primary key, so at most one row is deleted and a missing Idk deletes
            // nothing without error. aesSystems.DeleteSystem in update 138 clears the same table
            // by Idk directly.
            const string STORED_PROCEDURE =
               @"CREATE PROCEDURE [systemCounters].[DeleteSystemCountersBySystem]
   @Idk INT
AS
BEGIN
  DELETE [systemCounters].[SystemCounters]
  WHERE Idk = @Idk;
END";

            var i = connection.CreateQuery(STORED_PROCEDURE).Execute();

            #endregion
        }
    }
}
