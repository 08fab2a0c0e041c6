/*
 * Defines keyGroups.CreateKeyGroup, which inserts one KeyGroups row from six input parameters and
 * returns SCOPE_IDENTITY() in @OutIdk.
 */
namespace ElvoTor.Managers.DBUpdates.DBUpdates._101_200
{
    using ElvoTor.Managers.Database.Interfaces;
    using ElvoTor.Managers.DBUpdates.DataModel.Base;
    using ElvoTor.Managers.DBUpdates.Utils;

    /// <summary>
    /// DBUpdates to create the stored procedure supporting CRUD calls for the KeyGroups
    /// </summary>
    [DBUpdateInformation(113, "Create the stored procedure [keyGroups].[CreateKeyGroup]")]
    public class DBUpdate_113 : DBUpdateBase
    {
        /// <inheritdoc />
        public DBUpdate_113()
        {
        }

        /// <inheritdoc />
        public override void Execute(IDatabaseConnection connection)
        {
            #region stored procedure [keyGroups].[CreateKeyGroup]

            // Plain CREATE PROCEDURE, so the batch errors if the name already exists; update 126
            // redefines it with CREATE OR ALTER. Idk comes from the caller, and an Idk already in
            // the table breaks the primary key so the insert fails.
            const string STORED_PROCEDURE =
               @"CREATE PROCEDURE [keyGroups].[CreateKeyGroup]
   @Idk INT
  ,@IdkSystem INT
  ,@CylinderType int
  ,@KeyGroup INT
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
  ,ProjectIdk
  ,CLIQGroupName
  ) VALUES (
   @Idk
  ,@IdkSystem
  ,@CylinderType
  ,@KeyGroup
  ,@ProjectIdk
  ,@CLIQGroupName)

  SELECT @OutIdk = SCOPE_IDENTITY();
END";

            // Runs the definition as one batch.
            var i = connection.CreateQuery(STORED_PROCEDURE).Execute();

            #endregion
        }
    }
}
