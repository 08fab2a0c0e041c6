namespace ElvoTor.Managers.DBUpdates.DBUpdates._101_200
{
    using ElvoTor.Managers.Database.Interfaces;
    using ElvoTor.Managers.DBUpdates.DataModel.Base;
    using ElvoTor.Managers.DBUpdates.Utils;

    /// <summary>
    /// DBUpdate to create the stored procedure [aesSystems].[CreateSystem]
    /// </summary>
    [DBUpdateInformation(137, "Create the stored procedure [aesSystems].[CreateSystem]")]
    public class DBUpdate_137 : DBUpdateBase
    {
        /// <inheritdoc />
        public DBUpdate_137()
        {
        }

        /// <inheritdoc />
        public override void Execute(IDatabaseConnection connection)
        {
            #region stored procedure [aesSystems].[CreateSystem]

            // Inserts the system's AES data under its system ID (Idk). Plain CREATE fails if
            // CreateSystem already exists.
            const string STORED_PROCEDURE =
               @"CREATE PROCEDURE [aesSystems].[CreateSystem]
   @RIDSystem INT
  ,@RAACompany TINYINT
  ,@MKS VARCHAR(15)
  ,@SystemType INT
  ,@Kdm VARBINARY(MAX)
  ,@Kdes VARBINARY(MAX)
  ,@KCommonUpdateKey VARBINARY(MAX)
AS
BEGIN
  INSERT INTO [aesSystems].[AES_Systems]
  (
   Idk
  ,AACompany
  ,MKS
  ,SystemType
  ,Kdm
  ,Kdes
  ,KCommonUpdateKey
  ) VALUES (
   @RIDSystem
  ,@RAACompany
  ,@MKS
  ,@SystemType
  ,@Kdm
  ,@Kdes
  ,@KCommonUpdateKey)
END";

            var i = connection.CreateQuery(STORED_PROCEDURE).Execute();

            #endregion
        }
    }
}
