// SQL scripts of the AES system key updates 1148 and 1149, run as query text.
namespace ElvoTor.Managers.Database.DBStoredProcedureNames
{
    public class AesSystemKeysStoredProcedureNames
    {
        public string AddVersionAndV2PreWallPDKeyFields =>
            "ALTER TABLE [aesSystemKeys].[AES_SystemKeys] ADD [Version] INT NOT NULL DEFAULT ((1)), [KV2HmacKey] VARBINARY(MAX) NULL;";

        public string CreateSystemKey => @"ALTER PROCEDURE [aesSystemKeys].[CreateSystemKey](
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
	@KeyKUpdate VARBINARY(MAX) = NULL,
	@KeyVersion INT,
	@KeyV2HmacKey VARBINARY(MAX) = NULL
) AS
	INSERT INTO [aesSystemKeys].[AES_SystemKeys]([IDSystem], [IDSystemKey], [FCode], [GR], [UID], [Status], [Kswid], [KSWIDPWD], [PIN], [PUK], [KUpdate], [Version], [KV2HmacKey])
	VALUES(@RIDSystem, @RSystemKey, @KeyFCode, @KeyGroup, @KeyUID, @KeyStatus, @KeyKSWID, @KeyKSWIDPWD, @KeyPIN, @KeyPUK, @KeyKUpdate, @KeyVersion, @KeyV2HmacKey);";
    }
}
