/*
 * Defines mechanicalKeys.UpdateMechanicalKey, which changes only the Marking of one MechanicalKeys
 * row.
 */
namespace ElvoTor.Managers.DBUpdates.DBUpdates._101_200
{
    using ElvoTor.Managers.Database.Interfaces;
    using ElvoTor.Managers.DBUpdates.DataModel.Base;
    using ElvoTor.Managers.DBUpdates.Utils;

    [DBUpdateInformation(107, "Create the stored procedure [mechanicalKeys].[UpdateMechanicalKey]")]
    public class DBUpdate_107 : DBUpdateBase
    {
        public DBUpdate_107()
        {
        }

        public override void Execute(IDatabaseConnection connection)
        {
            #region stored procedure [mechanicalKeys].[UpdateMechanicalKey]

            // Only Marking and Updated change; AltMarking and the other columns keep their values.
            // A @Marking longer than 100 characters is truncated to 100 when bound, and an unknown
            // @Idk updates no rows.
            const string STORED_PROCEDURE =
               @"CREATE PROCEDURE [mechanicalKeys].[UpdateMechanicalKey]
   @Idk INT
  ,@Marking varchar (100)
AS
BEGIN
  UPDATE [mechanicalKeys].[MechanicalKeys]
  SET    
   Marking=@Marking
  ,Updated = SYSDATETIME()
  WHERE  Idk = @Idk
END";

            // One batch.
            var i = connection.CreateQuery(STORED_PROCEDURE).Execute();

            #endregion
        }
    }
}
