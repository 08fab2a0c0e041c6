/*
 * Defines electronicKeys.CreateElectronicKey, which inserts one ElectronicKeys row from six
 * parameters and returns SCOPE_IDENTITY() through @OutIdk.
 */
namespace ElvoTor.Managers.DBUpdates.DBUpdates._101_200
{
    using ElvoTor.Managers.Database.Interfaces;
    using ElvoTor.Managers.DBUpdates.DataModel.Base;
    using ElvoTor.Managers.DBUpdates.Utils;

    /// <summary>
    /// DBUpdates to create the stored procedure supporting CRUD calls for the ElectronicKeys
    /// </summary>
    [DBUpdateInformation(120, "Create the stored procedure [electronicKeys].[CreateElectronicKey]")]
    public class DBUpdate_120 : DBUpdateBase
    {
        /// <inheritdoc />
        public DBUpdate_120()
        {
        }

        /// <inheritdoc />
        public override void Execute(IDatabaseConnection connection)
        {
            #region stored procedure [electronicKeys].[CreateElectronicKey]

            // Plain CREATE PROCEDURE, so running it where the procedure already exists errors. The
            // caller picks Idk, and reusing one breaks the primary key. Strings over 100
            // characters are truncated when bound, so a 105-character Marking keeps its first 100.
            const string STORED_PROCEDURE =
               @"CREATE PROCEDURE [electronicKeys].[CreateElectronicKey]
   @Idk INT
  ,@IdkCylinderSystem INT
  ,@CylinderType int
  ,@Marking varchar (100)
  ,@ProjectIdk INT
  ,@AltMarking varchar (100)
  ,@OutIdk INT OUT
AS
BEGIN
  INSERT INTO [electronicKeys].[ElectronicKeys]
  (
   Idk
  ,IdkCylinderSystem
  ,CylinderType
  ,Marking
  ,ProjectIdk
  ,AltMarking
  ) VALUES (
   @Idk
  ,@IdkCylinderSystem
  ,@CylinderType
  ,@Marking
  ,@ProjectIdk
  ,@AltMarking)

  SELECT @OutIdk = SCOPE_IDENTITY();
END";

            // One batch.
            var i = connection.CreateQuery(STORED_PROCEDURE).Execute();

            #endregion
        }
    }
}
