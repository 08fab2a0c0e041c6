/*
 * Defines keyGroups.GetKeyGroupsBySystem, returning every KeyGroups row with a given IdkSystem.
 */
namespace ElvoTor.Managers.DBUpdates.DBUpdates._101_200
{
    using ElvoTor.Managers.Database.Interfaces;
    using ElvoTor.Managers.DBUpdates.DataModel.Base;
    using ElvoTor.Managers.DBUpdates.Utils;

    /// <summary>
    /// DBUpdates to create the stored procedure supporting CRUD calls for the KeyGroups
    /// </summary>
    [DBUpdateInformation(115, "Create the stored procedure [keyGroups].[GetKeyGroupsBySystem]")]
    public class DBUpdate_115 : DBUpdateBase
    {
        /// <inheritdoc />
        public DBUpdate_115()
        {
        }

        /// <inheritdoc />
        public override void Execute(IDatabaseConnection connection)
        {
            #region stored procedure [keyGroups].[GetKeyGroupsBySystem]

            // IdkSystem is not unique, so zero or many rows may come back. SELECT * in a procedure
            // expands when it runs, so CLIQFCode, added by update 125, appears in results without
            // changing this procedure.
            const string STORED_PROCEDURE =
               @"CREATE PROCEDURE [keyGroups].[GetKeyGroupsBySystem]
   @idkSystem INT
AS
BEGIN
  SET NOCOUNT ON;

  SELECT *
  FROM keyGroups.KeyGroups
  WHERE IdkSystem = @idkSystem
END";

            // One batch.
            var i = connection.CreateQuery(STORED_PROCEDURE).Execute();

            #endregion
        }
    }
}
