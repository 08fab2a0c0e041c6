/*
 * Defines keyLines.DeleteKeyLinesBySystem, which deletes KeyLines rows by Idk.
 */
namespace ElvoTor.Managers.DBUpdates.DBUpdates._1_100
{
    using ElvoTor.Managers.Database.Interfaces;
    using ElvoTor.Managers.DBUpdates.DataModel.Base;
    using ElvoTor.Managers.DBUpdates.Utils;

    [DBUpdateInformation(97, "Create the stored procedure [keyLines].[DeleteKeyLinesBySystem]")]
    public class DBUpdate_097 : DBUpdateBase
    {
        public DBUpdate_097()
        {
        }

        public override void Execute(IDatabaseConnection connection)
        {
            #region stored procedure [keyLines].[DeleteKeyLinesBySystem]

            // Idk is the primary key, so a call deletes zero or one row, and zero is not an error.
            // aesSystems.DeleteSystem also clears this table by Idk.
            const string STORED_PROCEDURE =
               @"CREATE PROCEDURE [keyLines].[DeleteKeyLinesBySystem]
   @Idk INT
AS
BEGIN
  DELETE [keyLines].[KeyLines]
  WHERE Idk = @Idk;
END";

            var i = connection.CreateQuery(STORED_PROCEDURE).Execute();

            #endregion
        }
    }
}
