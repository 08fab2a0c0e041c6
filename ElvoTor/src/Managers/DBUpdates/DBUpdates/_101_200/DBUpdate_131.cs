/*
 * Defines systemCounters.UpdateSystemCounters, which overwrites the Value of one counter row and
 * stamps Updated.
 */
namespace ElvoTor.Managers.DBUpdates.DBUpdates._101_200
{
    using ElvoTor.Managers.Database.Interfaces;
    using ElvoTor.Managers.DBUpdates.DataModel.Base;
    using ElvoTor.Managers.DBUpdates.Utils;

    [DBUpdateInformation(131, "Create the stored procedure [systemCounters].[UpdateSystemCounters]")]
    public class DBUpdate_131 : DBUpdateBase
    {
        /// <inheritdoc />
        public DBUpdate_131()
        {
        }

        /// <inheritdoc />
        public override void Execute(IDatabaseConnection connection)
        {
            #region stored procedure [systemCounters].[UpdateSystemCounters]

            // The new Value replaces the old one outright and nothing is added to it, so raising a
            // counter from 5 to 6 means passing 6. An absent Idk updates zero rows.
            const string STORED_PROCEDURE =
               @"CREATE PROCEDURE [systemCounters].[UpdateSystemCounters]
   @Idk INT
  ,@Value INT
AS
BEGIN
  UPDATE [systemCounters].[SystemCounters]
  SET
   Value = @Value
  ,Updated = SYSDATETIME()
  WHERE  Idk = @Idk
END";

            var i = connection.CreateQuery(STORED_PROCEDURE).Execute();

            #endregion
        }
    }
}
