/*
 * Defines electronicKeys.UpdateElectronicKey, which rewrites Marking and AltMarking on one
 * ElectronicKeys row.
 */
namespace ElvoTor.Managers.DBUpdates.DBUpdates._101_200
{
    using ElvoTor.Managers.Database.Interfaces;
    using ElvoTor.Managers.DBUpdates.DataModel.Base;
    using ElvoTor.Managers.DBUpdates.Utils;

    /// <summary>
    /// DBUpdates to create the stored procedure supporting CRUD calls for the ElectronicKeys
    /// </summary>
    [DBUpdateInformation(123, "Create the stored procedure [electronicKeys].[UpdateElectronicKey]")]
    public class DBUpdate_123 : DBUpdateBase
    {
        /// <inheritdoc />
        public DBUpdate_123()
        {
        }

        /// <inheritdoc />
        public override void Execute(IDatabaseConnection connection)
        {
            #region stored procedure [electronicKeys].[UpdateElectronicKey]

            // Both fields are written on every call, so to change just Marking the caller passes
            // the current AltMarking. Both columns are NOT NULL, so a NULL argument makes the
            // update fail. No matching Idk means zero rows updated.
            const string STORED_PROCEDURE =
               @"CREATE PROCEDURE [electronicKeys].[UpdateElectronicKey]
   @Idk INT
  ,@Marking varchar (100)
  ,@AltMarking varchar (100)
AS
BEGIN
  UPDATE [electronicKeys].[ElectronicKeys]
  SET    
   Marking = @Marking
  ,AltMarking = @AltMarking
  ,Updated = SYSDATETIME()
  WHERE  Idk = @Idk
END";

            // One batch.
            var i = connection.CreateQuery(STORED_PROCEDURE).Execute();

            #endregion
        }
    }
}
