/*
 * Defines electronicKeys.DeleteElectronicKeysBySystem, which deletes ElectronicKeys rows by key.
 */
namespace ElvoTor.Managers.DBUpdates.DBUpdates._101_200
{
    using ElvoTor.Managers.Database.Interfaces;
    using ElvoTor.Managers.DBUpdates.DataModel.Base;
    using ElvoTor.Managers.DBUpdates.Utils;

    /// <summary>
    /// DBUpdates to create the stored procedure supporting CRUD calls for the ElectronicKeys
    /// </summary>
    [DBUpdateInformation(121, "Create the stored procedure [electronicKeys].[DeleteElectronicKeysBySystem]")]
    public class DBUpdate_121 : DBUpdateBase
    {
        /// <inheritdoc />
        public DBUpdate_121()
        {
        }

        /// <inheritdoc />
        public override void Execute(IDatabaseConnection connection)
        {
            #region stored procedure [electronicKeys].[DeleteElectronicKeysBySystem]

            // Matches on Idk, the table's primary key, so one call removes at most one row; an Idk
            // that is not present leaves the table unchanged and raises no error.
            const string STORED_PROCEDURE =
               @"CREATE PROCEDURE [electronicKeys].[DeleteElectronicKeysBySystem]
   @Idk INT
AS
BEGIN
  DELETE [electronicKeys].[ElectronicKeys]
  WHERE Idk = @Idk;
END";

            // One batch, as CREATE PROCEDURE requires.
            var i = connection.CreateQuery(STORED_PROCEDURE).Execute();

            #endregion
        }
    }
}
