namespace ElvoTor.Managers.DBUpdates.DBUpdates._2401_2500
{
    using ElvoTor.Managers.Database.Interfaces;
    using ElvoTor.Managers.DBUpdates.DataModel.Base;
    using ElvoTor.Managers.DBUpdates.Utils;

    /// <summary>
    /// Creates the AES procedures that no earlier update makes, and changes those of updates 134, 137,
    /// 138 and 495-497, under the names and with the parameters the CLIQ API transceiver uses.
    /// </summary>
    [DBUpdateInformation(2407, "Create the remaining stored procedures of the AES software, systems, groups, system keys, random modifiers and crypto keys, and change those of the software, systems, groups, random modifiers and crypto keys")]
    public class DBUpdate_2407 : DBUpdateBase
    {
        /// <inheritdoc />
        public DBUpdate_2407()
        {
        }

        /// <inheritdoc />
        public override void Execute(IDatabaseConnection connection)
        {
            const string CREATE_SOFTWARE =
               @"CREATE PROCEDURE [aesSoftware].[Create]
	@RIDSystem INT,
	@RAACompany TINYINT,
	@SwFCode TINYINT,
	@KPWD VARBINARY(120)
AS
	INSERT INTO [aesSoftware].[AES_System_Software]([Idk], [AACompany], [SwFCode], [KPWD]) VALUES(@RIDSystem, @RAACompany, @SwFCode, @KPWD);";

            const string GET_KPWD =
               @"CREATE PROCEDURE [aesSoftware].[GetKPWD]
	@RIDSystem INT
AS
	SELECT [KPWD] FROM [aesSoftware].[AES_System_Software] WHERE [Idk] = @RIDSystem;";

            const string UPDATE_SYSTEM =
               @"CREATE PROCEDURE [aesSystems].[UpdateSystem]
	@RIDSystem INT,
	@KCommonUpdateKey VARBINARY(MAX)
AS
	UPDATE [aesSystems].[AES_Systems] SET [KCommonUpdateKey] = @KCommonUpdateKey WHERE [Idk] = @RIDSystem;";

            const string DELETE_SOFTWARE_BY_SYSTEM =
               @"ALTER PROCEDURE [aesSoftware].[DeleteSoftwareBySystem]
	@RIDSystem INT
AS
	DELETE FROM [aesSoftware].[AES_System_Software] WHERE [Idk] = @RIDSystem;";

            const string CREATE_SYSTEM =
               @"ALTER PROCEDURE [aesSystems].[CreateSystem]
	@RIDSystem INT,
	@RAACompany TINYINT,
	@MKS VARCHAR(15),
	@SystemType INT,
	@Kdm VARBINARY(MAX),
	@Kdes VARBINARY(MAX),
	@KCommonUpdateKey VARBINARY(MAX)
AS
	INSERT INTO [aesSystems].[AES_Systems]([Idk], [AACompany], [MKS], [SystemType], [Kdm], [Kdes], [KCommonUpdateKey])
	VALUES(@RIDSystem, @RAACompany, @MKS, @SystemType, @Kdm, @Kdes, @KCommonUpdateKey);";

            const string DELETE_SYSTEM =
               @"ALTER PROCEDURE [aesSystems].[DeleteSystem]
	@RIDSystem INT
AS
	DELETE FROM [aesSystems].[AES_Systems] WHERE [Idk] = @RIDSystem;";

            const string GET_GROUP =
               @"ALTER PROCEDURE [aesGroups].[GetGroup]
	@RIDSystem INT,
	@GroupFCode TINYINT,
	@GroupNumber INT
AS
	SELECT * FROM [aesGroups].[AESGroups] WHERE [IDSystem] = @RIDSystem AND [FCode] = @GroupFCode AND [GR] = @GroupNumber;";

            const string GET_CRYPTO_KEY =
               @"ALTER PROCEDURE [aesCryptoKeys].[GetCryptoKey]
	@RIDSystem INT,
	@RSystemKey INT,
	@RIDFile INT
AS
	SELECT [CryptoKey] FROM [aesCryptoKeys].[AESCryptoKeys] WHERE [IDSystem] = @RIDSystem AND [IDSystemKey] = @RSystemKey AND [IDFile] = @RIDFile;";

            const string GET_RANDOM_MODIFIER =
               @"ALTER PROCEDURE [aesRandomModifiers].[GetRandomModifier]
	@RIDSystem INT,
	@RIDFile TINYINT
AS
	SELECT * FROM [aesRandomModifiers].[AESRandomModifiers] WHERE [IDSystem] = @RIDSystem AND [IDFile] = @RIDFile;";

            const string GET_ID_SYSTEM_BY_MKS =
               @"CREATE PROCEDURE [aesSystems].[GetIDSystemByMKS]
	@MKS VARCHAR(15)
AS
	SELECT [Idk] FROM [aesSystems].[AES_Systems] WHERE [MKS] = @MKS;";

            const string CREATE_GROUP =
               @"CREATE PROCEDURE [aesGroups].[CreateGroup]
	@RIDSystem INT,
	@GroupFCode TINYINT,
	@GroupNumber INT,
	@GroupSID VARBINARY(MAX),
	@GroupKGr VARBINARY(MAX) = NULL
AS
	INSERT INTO [aesGroups].[AESGroups]([IDSystem], [FCode], [GR], [SID], [KGR]) VALUES(@RIDSystem, @GroupFCode, @GroupNumber, @GroupSID, @GroupKGr);";

            const string DELETE_GROUPS =
               @"CREATE PROCEDURE [aesGroups].[DeleteGroupsBySystem]
	@RIDSystem INT
AS
	DELETE FROM [aesGroups].[AESGroups] WHERE [IDSystem] = @RIDSystem;";

            const string DELETE_SYSTEM_KEYS =
               @"CREATE PROCEDURE [aesSystemKeys].[DeleteSystemKeysBySystem]
	@RIDSystem INT
AS
	DELETE FROM [aesSystemKeys].[AES_SystemKeys] WHERE [IDSystem] = @RIDSystem;";

            const string GET_KSWIDPWD =
               @"CREATE PROCEDURE [aesSystemKeys].[GetKSWIDPWD]
	@RIDSystem INT,
	@KeyFCode TINYINT,
	@KeyGroup INT,
	@KeyUID INT
AS
	SELECT [KSWIDPWD] FROM [aesSystemKeys].[AES_SystemKeys]
	WHERE [IDSystem] = @RIDSystem AND [FCode] = @KeyFCode AND [GR] = @KeyGroup AND [UID] = @KeyUID;";

            const string GET_SYSTEM_KEY_BY_GRUID =
               @"CREATE PROCEDURE [aesSystemKeys].[GetSystemKeyByGRUID]
	@RIDSystem INT,
	@KeyFCode TINYINT,
	@KeyGroup INT,
	@KeyUID INT
AS
	SELECT * FROM [aesSystemKeys].[AES_SystemKeys]
	WHERE [IDSystem] = @RIDSystem AND [FCode] = @KeyFCode AND [GR] = @KeyGroup AND [UID] = @KeyUID;";

            const string SET_SYSTEM_KEY_STATE =
               @"CREATE PROCEDURE [aesSystemKeys].[SetSystemKeyState]
	@RIDSystem INT,
	@RSystemKey INT,
	@KeyStatus TINYINT
AS
	UPDATE [aesSystemKeys].[AES_SystemKeys] SET [Status] = @KeyStatus WHERE [IDSystem] = @RIDSystem AND [IDSystemKey] = @RSystemKey;";

            const string REPLACE_SYSTEM_KEY =
               @"CREATE PROCEDURE [aesSystemKeys].[ReplaceSystemKey]
	@RIDSystem INT,
	@RSystemKey INT,
	@KeyKSWIDPWD VARBINARY(MAX)
AS
	UPDATE [aesSystemKeys].[AES_SystemKeys] SET [KSWIDPWD] = @KeyKSWIDPWD WHERE [IDSystem] = @RIDSystem AND [IDSystemKey] = @RSystemKey;";

            const string DELETE_CRYPTO_KEYS_BY_SYSTEM_KEY =
               @"CREATE PROCEDURE [aesSystemKeys].[DeleteCryptoKeysBySystemKey]
	@RIDSystem INT,
	@RSystemKey INT
AS
	DELETE FROM [aesCryptoKeys].[AESCryptoKeys] WHERE [IDSystem] = @RIDSystem AND [IDSystemKey] = @RSystemKey;";

            const string CREATE_RANDOM_MODIFIER =
               @"CREATE PROCEDURE [aesRandomModifiers].[CreateRandomModifier]
	@RIDSystem INT,
	@RIDFile TINYINT,
	@KeyRM VARBINARY(MAX),
	@MAC VARBINARY(MAX)
AS
	INSERT INTO [aesRandomModifiers].[AESRandomModifiers]([IDSystem], [IDFile], [KeyModifier], [MAC]) VALUES(@RIDSystem, @RIDFile, @KeyRM, @MAC);";

            const string DELETE_RANDOM_MODIFIERS =
               @"CREATE PROCEDURE [aesRandomModifiers].[DeleteRandomModifiersBySystem]
	@RIDSystem INT
AS
	DELETE FROM [aesRandomModifiers].[AESRandomModifiers] WHERE [IDSystem] = @RIDSystem;";

            const string CREATE_CRYPTO_KEY =
               @"CREATE PROCEDURE [aesCryptoKeys].[CreateCryptoKey]
	@RIDSystem INT,
	@RIDFile TINYINT,
	@RSystemKey INT,
	@KeyData VARBINARY(MAX)
AS
	INSERT INTO [aesCryptoKeys].[AESCryptoKeys]([IDSystem], [IDFile], [IDSystemKey], [CryptoKey]) VALUES(@RIDSystem, @RIDFile, @RSystemKey, @KeyData);";

            const string DELETE_CRYPTO_KEYS =
               @"CREATE PROCEDURE [aesCryptoKeys].[DeleteCryptoKeysBySystem]
	@RIDSystem INT
AS
	DELETE FROM [aesCryptoKeys].[AESCryptoKeys] WHERE [IDSystem] = @RIDSystem;";


            connection.CreateQuery(CREATE_SOFTWARE).Execute();
            connection.CreateQuery(GET_KPWD).Execute();
            connection.CreateQuery(UPDATE_SYSTEM).Execute();
            connection.CreateQuery(DELETE_SOFTWARE_BY_SYSTEM).Execute();
            connection.CreateQuery(CREATE_SYSTEM).Execute();
            connection.CreateQuery(DELETE_SYSTEM).Execute();
            connection.CreateQuery(GET_GROUP).Execute();
            connection.CreateQuery(GET_CRYPTO_KEY).Execute();
            connection.CreateQuery(GET_RANDOM_MODIFIER).Execute();
            connection.CreateQuery(GET_ID_SYSTEM_BY_MKS).Execute();
            connection.CreateQuery(CREATE_GROUP).Execute();
            connection.CreateQuery(DELETE_GROUPS).Execute();
            connection.CreateQuery(DELETE_SYSTEM_KEYS).Execute();
            connection.CreateQuery(GET_KSWIDPWD).Execute();
            connection.CreateQuery(GET_SYSTEM_KEY_BY_GRUID).Execute();
            connection.CreateQuery(SET_SYSTEM_KEY_STATE).Execute();
            connection.CreateQuery(REPLACE_SYSTEM_KEY).Execute();
            connection.CreateQuery(DELETE_CRYPTO_KEYS_BY_SYSTEM_KEY).Execute();
            connection.CreateQuery(CREATE_RANDOM_MODIFIER).Execute();
            connection.CreateQuery(DELETE_RANDOM_MODIFIERS).Execute();
            connection.CreateQuery(CREATE_CRYPTO_KEY).Execute();
            connection.CreateQuery(DELETE_CRYPTO_KEYS).Execute();
        }
    }
}
