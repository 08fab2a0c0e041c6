/*
 * Redefines keyGroups.CreateKeyGroup so inserts also set the CLIQFCode column added by update 125;
 * the procedure still returns SCOPE_IDENTITY() in @OutIdk.
 */
namespace ElvoTor.Managers.DBUpdates.DBUpdates._101_200
{
    using ElvoTor.Managers.Database.Interfaces;
    using ElvoTor.Managers.DBUpdates.DataModel.Base;
    using ElvoTor.Managers.DBUpdates.Utils;

    /// <summary>
    /// DBUpdates to change the stored procedure supporting CRUD calls for the KeyGroups
    /// </summary>
    [DBUpdateInformation(126, "Change stored procedure [keyGroups].[CreateKeyGroup] to add the CLIQFCode Field")]
    public class DBUpdate_126 : DBUpdateBase
    {
        /// <inheritdoc />
        public DBUpdate_126()
        {
        }

        /// <inheritdoc />
        public override void Execute(IDatabaseConnection connection)
        {
            #region stored procedure [keyGroups].[CreateKeyGroup]

            // CREATE OR ALTER replaces update 113's definition instead of failing on the existing
            // name. @CLIQFCode has no default, so callers built for the six-input signature must
            // now pass it. The column reference needs update 125 applied first, or creating the
            // procedure fails.
            const string STORED_PROCEDURE =
               @"CREATE OR ALTER PROCEDURE [keyGroups].[CreateKeyGroup]
   @Idk INT
  ,@IdkSystem INT
  ,@CylinderType int
  ,@KeyGroup INT
  ,@CLIQFCode INT
  ,@ProjectIdk INT
  ,@CLIQGroupName varchar (100)
  ,@OutIdk INT OUT
AS
BEGIN
  INSERT INTO [keyGroups].[KeyGroups]
  (
   Idk
  ,IdkSystem
  ,CylinderType
  ,KeyGroup
  ,CLIQFCode
  ,ProjectIdk
  ,CLIQGroupName
  ) VALUES (
   @Idk
  ,@IdkSystem
  ,@CylinderType
  ,@KeyGroup
  ,@CLIQFCode
  ,@ProjectIdk
  ,@CLIQGroupName)

  SELECT @OutIdk = SCOPE_IDENTITY();
END";

            // One batch.
            var i = connection.CreateQuery(STORED_PROCEDURE).Execute();

            #endregion
        }
    }
}
