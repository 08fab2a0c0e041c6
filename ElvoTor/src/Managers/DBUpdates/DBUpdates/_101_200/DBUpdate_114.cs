/*
 * Defines keyGroups.DeleteKeyGroupsBySystem, which removes KeyGroups rows by key.
 */
namespace ElvoTor.Managers.DBUpdates.DBUpdates._101_200
{
    using ElvoTor.Managers.Database.Interfaces;
    using ElvoTor.Managers.DBUpdates.DataModel.Base;
    using ElvoTor.Managers.DBUpdates.Utils;

    /// <summary>
    /// DBUpdates to create the stored procedure supporting CRUD calls for the KeyGroups
    /// </summary>
    [DBUpdateInformation(114, "Create the stored procedure [keyGroups].[DeleteKeyGroupsBySystem]")]
    public class DBUpdate_114 : DBUpdateBase
    {
        /// <inheritdoc />
        public DBUpdate_114()
        {
        }

        /// <inheritdoc />
        public override void Execute(IDatabaseConnection connection)
        {
            #region stored procedure [keyGroups].[DeleteKeyGroupsBySystem]

            // Rows are matched on Idk alone, the primary key, so at most one row goes. A missing
            // Idk deletes nothing and raises no error.
            const string STORED_PROCEDURE =
               @"CREATE PROCEDURE [keyGroups].[DeleteKeyGroupsBySystem]
   @Idk INT
AS
BEGIN
  DELETE [keyGroups].[KeyGroups]
  WHERE Idk = @Idk;
END";

            // Sent as a single batch.
            var i = connection.CreateQuery(STORED_PROCEDURE).Execute();

            #endregion
        }
    }
}
