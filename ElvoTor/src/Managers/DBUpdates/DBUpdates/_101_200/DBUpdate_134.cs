/*
 * Defines aesSoftware.DeleteSoftwareBySystem, which deletes rows from
 * aesSoftware.AES_System_Software by Idk.
 */
namespace ElvoTor.Managers.DBUpdates.DBUpdates._101_200
{
    using ElvoTor.Managers.Database.Interfaces;
    using ElvoTor.Managers.DBUpdates.DataModel.Base;
    using ElvoTor.Managers.DBUpdates.Utils;

    /// <summary>
    /// Update number 134.
    /// </summary>
    [DBUpdateInformation(134, "Create the stored procedure [aesSoftware].[DeleteSoftwareBySystem]")]
    public class DBUpdate_134 : DBUpdateBase
    {
        /// <inheritdoc />
        public DBUpdate_134()
        {
        }

        /// <inheritdoc />
        public override void Execute(IDatabaseConnection connection)
        {
            #region stored procedure [aesSoftware].[DeleteSoftwareBySystem]

            // Plain CREATE PROCEDURE, so the batch fails if the procedure is already defined.
            // Every row whose Idk equals @Idk is deleted, however many there are; zero matches
            // raises no error.
            const string STORED_PROCEDURE =
               @"CREATE PROCEDURE [aesSoftware].[DeleteSoftwareBySystem]
   @Idk INT
AS
BEGIN
  DELETE [aesSoftware].[AES_System_Software]
  WHERE Idk = @Idk;
END";

            var i = connection.CreateQuery(STORED_PROCEDURE).Execute();

            #endregion
        }
    }
}
