/*
 * Defines mechanicalKeys.CreateMechanicalKey, which inserts one MechanicalKeys row from six
 * parameters and hands back SCOPE_IDENTITY() through an output parameter.
 */
namespace ElvoTor.Managers.DBUpdates.DBUpdates._101_200
{
    using ElvoTor.Managers.Database.Interfaces;
    using ElvoTor.Managers.DBUpdates.DataModel.Base;
    using ElvoTor.Managers.DBUpdates.Utils;

    /// <summary>
    /// Update number 104.
    /// </summary>
    [DBUpdateInformation(104, "Create the stored procedure [mechanicalKeys].[CreateMechanicalKey]")]
    public class DBUpdate_104 : DBUpdateBase
    {
        public DBUpdate_104()
        {
        }

        public override void Execute(IDatabaseConnection connection)
        {
            #region stored procedure [mechanicalKeys].[CreateMechanicalKey]

            // Plain CREATE PROCEDURE, so the batch errors if the procedure already exists. Idk is
            // supplied by the caller; a repeated Idk violates the table's primary key and the
            // insert fails.
            const string STORED_PROCEDURE =
               @"CREATE PROCEDURE [mechanicalKeys].[CreateMechanicalKey]
   @Idk INT
  ,@IdkCylinderSystem INT
  ,@CylinderType int
  ,@Marking varchar (100)
  ,@ProjectIdk INT
  ,@AltMarking varchar (100)
  ,@OutIdk INT OUT
AS
BEGIN
  INSERT INTO [mechanicalKeys].[MechanicalKeys]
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

            // Sent as a single batch, as CREATE PROCEDURE requires.
            var i = connection.CreateQuery(STORED_PROCEDURE).Execute();

            #endregion
        }
    }
}
