/*
 * Defines mechanicalKeys.DeleteMechanicalKeysBySystem, a procedure that removes MechanicalKeys
 * rows by key.
 */
namespace ElvoTor.Managers.DBUpdates.DBUpdates._101_200
{
    using ElvoTor.Managers.Database.Interfaces;
    using ElvoTor.Managers.DBUpdates.DataModel.Base;
    using ElvoTor.Managers.DBUpdates.Utils;

    [DBUpdateInformation(105, "Create the stored procedure [mechanicalKeys].[DeleteMechanicalKeysBySystem]")]
    public class DBUpdate_105 : DBUpdateBase
    {
        public DBUpdate_105()
        {
        }

        public override void Execute(IDatabaseConnection connection)
        {
            #region stored procedure [mechanicalKeys].[DeleteMechanicalKeysBySystem]

            // Deletes every row whose Idk equals @Idk. With Idk as the primary key that is zero or
            // one row, and zero matches is not an error.
            const string STORED_PROCEDURE =
               @"CREATE PROCEDURE [mechanicalKeys].[DeleteMechanicalKeysBySystem]
   @Idk INT
AS
BEGIN
  DELETE [mechanicalKeys].[MechanicalKeys]
  WHERE Idk = @Idk;
END";

            // Sent as its own batch, as CREATE PROCEDURE requires.
            var i = connection.CreateQuery(STORED_PROCEDURE).Execute();

            #endregion
        }
    }
}
