/*
 * Defines keyGroups.UpdateKeyGroup, which rewrites CLIQGroupName on one KeyGroups row and stamps
 * Updated.
 */
namespace ElvoTor.Managers.DBUpdates.DBUpdates._101_200
{
    using ElvoTor.Managers.Database.Interfaces;
    using ElvoTor.Managers.DBUpdates.DataModel.Base;
    using ElvoTor.Managers.DBUpdates.Utils;

    /// <summary>
    /// DBUpdates to create the stored procedure supporting CRUD calls for the KeyGroups
    /// </summary>
    [DBUpdateInformation(116, "Create the stored procedure [keyGroups].[UpdateKeyGroup]")]
    public class DBUpdate_116 : DBUpdateBase
    {
        /// <inheritdoc />
        public DBUpdate_116()
        {
        }

        /// <inheritdoc />
        public override void Execute(IDatabaseConnection connection)
        {
            #region stored procedure [keyGroups].[UpdateKeyGroup]

            // Only CLIQGroupName and Updated change. A name over 100 characters is cut to 100 on
            // binding; because the column is NOT NULL, passing NULL makes the update fail. An
            // unmatched @Idk updates no rows.
            const string STORED_PROCEDURE =
               @"CREATE PROCEDURE [keyGroups].[UpdateKeyGroup]
   @Idk INT
  ,@CLIQGroupName varchar (100)
AS
BEGIN
  UPDATE [keyGroups].[KeyGroups]
  SET    
   CLIQGroupName = @CLIQGroupName
  ,Updated = SYSDATETIME()
  WHERE  Idk = @Idk
END";

            // One batch.
            var i = connection.CreateQuery(STORED_PROCEDURE).Execute();

            #endregion
        }
    }
}
