/*
 * Defines systemCounters.CreateSystemCounters, inserting one counter row with a caller-given Idk
 * and Value and returning SCOPE_IDENTITY() through @OutIdk.
 */
namespace ElvoTor.Managers.DBUpdates.DBUpdates._101_200
{
    using ElvoTor.Managers.Database.Interfaces;
    using ElvoTor.Managers.DBUpdates.DataModel.Base;
    using ElvoTor.Managers.DBUpdates.Utils;

    /// <summary>
    /// Update 130.
    /// </summary>
    [DBUpdateInformation(130, "Create the stored procedure [systemCounters].[CreateSystemCounters]")]
    public class DBUpdate_130 : DBUpdateBase
    {
        /// <inheritdoc />
        public DBUpdate_130()
        {
        }

        /// <inheritdoc />
        public override void Execute(IDatabaseConnection connection)
        {
            #region stored procedure [systemCounters].[CreateSystemCounters]

            // Plain CREATE PROCEDURE, so it errors if the name exists. A second insert for an Idk
            // already present violates the primary key, so each Idk gets its counter row once.
            const string STORED_PROCEDURE =
               @"CREATE PROCEDURE [systemCounters].[CreateSystemCounters]
   @Idk INT
  ,@Value INT
  ,@OutIdk INT OUT
AS
BEGIN
  INSERT INTO [systemCounters].[SystemCounters]
  (
   Idk
  ,Value
  ) VALUES (
   @Idk
  ,@Value)

  SELECT @OutIdk = SCOPE_IDENTITY();
END";

            var i = connection.CreateQuery(STORED_PROCEDURE).Execute();

            #endregion
        }
    }
}
