/*
 * Defines aesSystems.DeleteSystem, which removes everything stored under one system Idk: rows in
 * eight other tables first, then the AES_Systems row itself. The delete procedures of updates 97,
 * 105, 114, 121, 133 and 134 each clear one of those tables.
 */
namespace ElvoTor.Managers.DBUpdates.DBUpdates._101_200
{
    using ElvoTor.Managers.Database.Interfaces;
    using ElvoTor.Managers.DBUpdates.DataModel.Base;
    using ElvoTor.Managers.DBUpdates.Utils;

    /// <summary>
    /// DBUpdate to change the stored procedure [aesSystems].[DeleteSystem] to
    /// Also delete all related records from other tables releated to this System
    /// </summary>
    [DBUpdateInformation(138, "Create the stored procedure [aesSystems].[DeleteSystem]")]
    public class DBUpdate_138 : DBUpdateBase
    {
        /// <inheritdoc />
        public DBUpdate_138()
        {
        }

        /// <inheritdoc />
        public override void Execute(IDatabaseConnection connection)
        {
            #region stored procedure [aesSystems].[DeleteSystem]

            // All nine DELETEs filter on the same @Idk and run in the listed order, with
            // AES_Systems last. A table with no row for that Idk just has zero rows deleted.
            const string STORED_PROCEDURE =
               @"CREATE PROCEDURE [aesSystems].[DeleteSystem]
   @Idk INT
AS
BEGIN
  DELETE [cylinders].[Cylinders]
  WHERE Idk = @Idk;

  DELETE [systemCounters].[SystemCounters]
  WHERE Idk = @Idk;

  DELETE [electronicKeys].[ElectronicKeys]
  WHERE Idk = @Idk;

  DELETE [keyGroups].[KeyGroups]
  WHERE Idk = @Idk;

  DELETE [keyLines].[KeyLines]
  WHERE Idk = @Idk;

  DELETE [mechanicalKeys].[MechanicalKeys]
  WHERE Idk = @Idk;

  DELETE [aesSoftware].[AES_System_Software]
  WHERE Idk = @Idk;

  DELETE [teleprograms].[TeleprogramsHeader]
  WHERE Idk = @Idk;

  DELETE [aesSystems].[AES_Systems]
  WHERE Idk = @Idk;
END";

            // Runs the definition as one batch.
            var i = connection.CreateQuery(STORED_PROCEDURE).Execute();

            #endregion
        }
    }
}
