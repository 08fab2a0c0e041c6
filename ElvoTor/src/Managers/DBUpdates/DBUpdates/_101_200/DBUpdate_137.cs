/*
 * Defines aesSystems.CreateSystem, which inserts one AES_Systems row from 18 input values and
 * returns SCOPE_IDENTITY() through @OutIdk. Kam, Kdesc and Kfw are absent from both lists,
 * matching the removal of those columns by update 135.
 */
namespace ElvoTor.Managers.DBUpdates.DBUpdates._101_200
{
    using ElvoTor.Managers.Database.Interfaces;
    using ElvoTor.Managers.DBUpdates.DataModel.Base;
    using ElvoTor.Managers.DBUpdates.Utils;

    /// <summary>
    /// DBUpdate to change create the stored procedure [aesSystems].[CreateSystem] to
    /// remove the fields Kam, Kdesc and Kfw which are not to be used by CLIQ Technolofy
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

            // Column and value lists match by position, so both must keep the same 18 entries in
            // the same order. The binary(16) parameters pad shorter values with zero bytes and cut
            // longer ones, so a 20-byte value keeps its first 16 bytes. Plain CREATE PROCEDURE
            // errors if the name is already taken.
            const string STORED_PROCEDURE =
               @"CREATE PROCEDURE [aesSystems].[CreateSystem]
   @Idk INT
  ,@SysVer int
  ,@Kchr varchar(25)
  ,@KWIC int
  ,@KRF varchar(25)
  ,@KIA int
  ,@KCO varchar(25)
  ,@KCC int
  ,@Kdel int
  ,@Kdeg varchar(50)
  ,@KDC int
  ,@KDate datetime
  ,@InstallationID varchar(36)
  ,@InstallationIDGuid UNIQUEIDENTIFIER
  ,@AesMasterKey binary(16)
  ,@AesMasterKeyGuid UNIQUEIDENTIFIER
  ,@AesMasterKeyLC binary(16)
  ,@AesMasterKeyLCGuid UNIQUEIDENTIFIER
  ,@OutIdk INT OUT
AS
BEGIN
  INSERT INTO [aesSystems].[AES_Systems]
  (
   Idk
  ,SysVer
  ,Kchr
  ,KWIC
  ,KRF
  ,KIA
  ,KCO
  ,KCC
  ,Kdel
  ,Kdeg
  ,KDC
  ,KDate
  ,InstallationID
  ,InstallationIDGuid
  ,AESMasterKey
  ,AESMasterKeyGuid
  ,AESMasterKeyLC
  ,AESMasterKeyLCGuid
  ) VALUES (
   @Idk
  ,@SysVer
  ,@Kchr
  ,@KWIC
  ,@KRF
  ,@KIA
  ,@KCO
  ,@KCC
  ,@Kdel
  ,@Kdeg
  ,@KDC
  ,@KDate
  ,@InstallationID
  ,@InstallationIDGuid
  ,@AesMasterKey
  ,@AesMasterKeyGuid
  ,@AesMasterKeyLC
  ,@AesMasterKeyLCGuid)

  SELECT @OutIdk = SCOPE_IDENTITY();
END";

            // One batch.
            var i = connection.CreateQuery(STORED_PROCEDURE).Execute();

            #endregion
        }
    }
}
