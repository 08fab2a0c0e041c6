/*
 * Defines keyLines.CreateKeyLine, which inserts one KeyLines row from six parameters and returns
 * SCOPE_IDENTITY() in @OutIdk.
 */
namespace ElvoTor.Managers.DBUpdates.DBUpdates._1_100
{
    using ElvoTor.Managers.Database.Interfaces;
    using ElvoTor.Managers.DBUpdates.DataModel.Base;
    using ElvoTor.Managers.DBUpdates.Utils;

    /// <summary>
    /// Update number 95.
    /// </summary>
    [DBUpdateInformation(95, "Create the stored procedure [keyLines].[CreateKeyLine]")]
    public class DBUpdate_095 : DBUpdateBase
    {
        public DBUpdate_095()
        {
        }

        public override void Execute(IDatabaseConnection connection)
        {
            #region stored procedure [keyLines].[CreateKeyLine]

            // Plain CREATE PROCEDURE, so the batch fails if the name exists. The caller chooses
            // Idk; an Idk already present violates the primary key and nothing is inserted.
            const string STORED_PROCEDURE =
               @"CREATE PROCEDURE [keyLines].[CreateKeyLine]
   @Idk INT
  ,@IdkCylinderSystem INT
  ,@CylinderType int
  ,@Marking varchar (100)
  ,@ProjectIdk INT
  ,@AltMarking varchar (100)
  ,@OutIdk INT OUT
AS
BEGIN
  INSERT INTO [keyLines].[KeyLines]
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

            var i = connection.CreateQuery(STORED_PROCEDURE).Execute();

            #endregion
        }
    }
}
