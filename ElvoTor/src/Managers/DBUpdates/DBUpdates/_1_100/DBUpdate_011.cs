namespace ElvoTor.Managers.DBUpdates.DBUpdates._1_100
{
    using ElvoTor.Managers.Database.Interfaces;
    using ElvoTor.Managers.DBUpdates.DataModel.Base;
    using ElvoTor.Managers.DBUpdates.Utils;

    /// <summary>
    /// Creates the AES system keys table with the index on IDSystemKey that update 194 drops, and the
    /// CreateSystemKey procedure that update 1149 changes to write Version and KV2HmacKey.
    /// </summary>
    [DBUpdateInformation(11, "Create schema aesSystemKeys, the table AES_SystemKeys and the stored procedure [aesSystemKeys].[CreateSystemKey]")]
    public class DBUpdate_011 : DBUpdateBase
    {
        /// <inheritdoc />
        public DBUpdate_011()
        {
        }

        /// <inheritdoc />
        public override void Execute(IDatabaseConnection connection)
        {
            this.CreateSchema(connection, "aesSystemKeys");
            this.CreateTable(connection, "aesSystemKeys", "AES_SystemKeys", "[IDSystem] INT NOT NULL, [IDSystemKey] INT NOT NULL, [FCode] TINYINT NOT NULL, [GR] INT NOT NULL, [UID] INT NOT NULL, [Status] TINYINT NOT NULL, " +
                "[Kswid] VARBINARY(MAX) NULL, [KSWIDPWD] VARBINARY(MAX) NULL, [PIN] VARBINARY(MAX) NULL, [PUK] VARBINARY(MAX) NULL, [KUpdate] VARBINARY(MAX) NULL");
            connection.CreateQuery("CREATE NONCLUSTERED INDEX [AESSYSTEMKEYS_IND_IDSYSTEMKEY] ON [aesSystemKeys].[AES_SystemKeys]([IDSystemKey] ASC)").Execute();

            const string STORED_PROCEDURE =
               @"CREATE PROCEDURE [aesSystemKeys].[CreateSystemKey]
	@RIDSystem INT,
	@RSystemKey INT,
	@KeyFCode TINYINT,
	@KeyGroup INT,
	@KeyUID INT,
	@KeyStatus TINYINT,
	@KeyKSWID VARBINARY(MAX) = NULL,
	@KeyKSWIDPWD VARBINARY(MAX),
	@KeyPIN VARBINARY(MAX) = NULL,
	@KeyPUK VARBINARY(MAX) = NULL,
	@KeyKUpdate VARBINARY(MAX) = NULL
AS
	INSERT INTO [aesSystemKeys].[AES_SystemKeys]([IDSystem], [IDSystemKey], [FCode], [GR], [UID], [Status], [Kswid], [KSWIDPWD], [PIN], [PUK], [KUpdate])
	VALUES(@RIDSystem, @RSystemKey, @KeyFCode, @KeyGroup, @KeyUID, @KeyStatus, @KeyKSWID, @KeyKSWIDPWD, @KeyPIN, @KeyPUK, @KeyKUpdate);";

            connection.CreateQuery(STORED_PROCEDURE).Execute();
        }
    }
}
