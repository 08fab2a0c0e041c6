/*
 * Redefines keyLines.UpdateKeyLine so one call sets both Marking and AltMarking of a KeyLines row,
 * replacing the single-field form from update 96.
 */
namespace ElvoTor.Managers.DBUpdates.DBUpdates._101_200
{
    using ElvoTor.Managers.Database.Interfaces;
    using ElvoTor.Managers.DBUpdates.DataModel.Base;
    using ElvoTor.Managers.DBUpdates.Utils;

    /// <summary>
    /// DBUpdate to change the stored procedure [keyLines].[UpdateKeyLine] to allow changing
    /// the Marking and AltMarking fields
    /// </summary>
    [DBUpdateInformation(109, "Change the stored procedure [keyLines].[UpdateKeyLine] to allow changing Marking and AltMarking fields")]
    public class DBUpdate_109 : DBUpdateBase
    {
        /// <inheritdoc />
        public DBUpdate_109()
        {
        }

        /// <inheritdoc />
        public override void Execute(IDatabaseConnection connection)
        {
            #region stored procedure [keyLines].[UpdateKeyLine]

            // CREATE OR ALTER overwrites the existing definition instead of failing. Both string
            // parameters are required and both columns are written on every call, so passing the
            // current AltMarking is how a caller keeps it unchanged.
            const string STORED_PROCEDURE =
               @"CREATE OR ALTER PROCEDURE [keyLines].[UpdateKeyLine]
   @Idk INT
  ,@Marking varchar (100)
  ,@AltMarking varchar (100)
AS
BEGIN
  UPDATE [keyLines].[KeyLines]
  SET    
   Marking = @Marking
  ,AltMarking = @AltMarking
  ,Updated = SYSDATETIME()
  WHERE  Idk = @Idk
END";

            // Runs the definition as one batch.
            var i = connection.CreateQuery(STORED_PROCEDURE).Execute();

            #endregion
        }
    }
}
