namespace ElvoTor.Managers.DBUpdates.DBUpdates._2401_2500
{
    using ElvoTor.Managers.Database.Interfaces;
    using ElvoTor.Managers.DBUpdates.DataModel.Base;
    using ElvoTor.Managers.DBUpdates.Utils;

    /// <summary>
    /// Gives [cylinders].[CreateCylinder] and [cylinders].[UpdateCylinder] the parameters the cylinders
    /// transceiver passes, and creates the other cylinder procedures it calls (step 1074 made
    /// GetCylindersBySystem; step 1137 may have made UpdateCylinderExternalID).
    /// </summary>
    [DBUpdateInformation(2418, "Create the cylinder stored procedures of the program")]
    public class DBUpdate_2418 : DBUpdateBase
    {
        private const string SP_CREATE_CYLINDER = @"ALTER PROCEDURE [cylinders].[CreateCylinder]
    @ID_SISTEMA INT,
    @ID INT,
    @ID_EXT VARCHAR(36),
    @NOMBRE NVARCHAR(50),
    @SEGUNDO_NOMBRE NVARCHAR(50),
    @MARCADO NVARCHAR(25),
    @MARCADO_ALT NVARCHAR(25),
    @ESTADO TINYINT,
    @TIPO TINYINT,
    @COLOR NVARCHAR(25),
    @LONGITUD_A NVARCHAR(MAX),
    @LONGITUD_B NVARCHAR(MAX),
    @ID_GRUPOCILINDROS INT,
    @POSICION INT,
    @INDICEACCESOS INT,
    @NOTAS NVARCHAR(MAX),
    @MODOCREACION TINYINT,
    @VASIC TINYINT,
    @CLIQFCODE TINYINT,
    @CLIQGRUPOA INT,
    @CLIQGRUPOB INT,
    @CLIQUIDA INT,
    @CLIQUIDB INT,
    @MODOPROGA TINYINT,
    @MODOPROGB TINYINT,
    @FIRMWARE_VERSIONA_MAJOR INT,
    @FIRMWARE_VERSIONA_MINOR INT,
    @FIRMWARE_VERSIONA_STAMP INT,
    @FIRMWARE_VERSIONB_MAJOR INT,
    @FIRMWARE_VERSIONB_MINOR INT,
    @FIRMWARE_VERSIONB_STAMP INT,
    @JOB_ELEMENT_STATUS TINYINT,
    @LISTSIZESA VARBINARY(MAX),
    @LISTSIZESB VARBINARY(MAX),
    @ARTICLE_NUMBER NVARCHAR(50),
    @CYLINDERGROUPSIDWRONG BIT,
    @COPTIONSA VARBINARY(MAX),
    @COPTIONSB VARBINARY(MAX),
    @IDCLIQCYLINDERGROUPSIDEA INT = NULL,
    @IDCLIQCYLINDERGROUPSIDEB INT = NULL,
    @CYLQUANTITY INT = NULL,
    @LOCKTYPE NVARCHAR(50) = NULL
AS
    INSERT INTO [cylinders].[Cylinders] ([IDSystem], [ID], [IDExternal], [Name], [SecondName], [Marking], [AltMarking], [Status], [Type], [Color], [LengthA], [LengthB], [IDCylinderGroup], [Position], [AccessesIndex], [Notes], [CreationMode], [ASICVersion], [CLIQFCode], [CLIQGroupA], [CLIQGroupB], [CLIQUIDA], [CLIQUIDB], [ProgrammedModeA], [ProgrammedModeB], [FirmwareVersionAMajor], [FirmwareVersionAMinor], [FirmwareVersionAStamp], [FirmwareVersionBMajor], [FirmwareVersionBMinor], [FirmwareVersionBStamp], [JobElementStatus], [ListSizesA], [ListSizesB], [ArticleNumber], [GroupSIDWrong], [COptionsA], [COptionsB], [LockType], [IDCLIQCylinderGroupSideA], [IDCLIQCylinderGroupSideB], [CylQuantity])
    VALUES (@ID_SISTEMA, @ID, @ID_EXT, @NOMBRE, @SEGUNDO_NOMBRE, @MARCADO, @MARCADO_ALT, @ESTADO, @TIPO, @COLOR, @LONGITUD_A, @LONGITUD_B, @ID_GRUPOCILINDROS, @POSICION, @INDICEACCESOS, @NOTAS, @MODOCREACION, @VASIC, @CLIQFCODE, @CLIQGRUPOA, @CLIQGRUPOB, @CLIQUIDA, @CLIQUIDB, @MODOPROGA, @MODOPROGB, @FIRMWARE_VERSIONA_MAJOR, @FIRMWARE_VERSIONA_MINOR, @FIRMWARE_VERSIONA_STAMP, @FIRMWARE_VERSIONB_MAJOR, @FIRMWARE_VERSIONB_MINOR, @FIRMWARE_VERSIONB_STAMP, @JOB_ELEMENT_STATUS, @LISTSIZESA, @LISTSIZESB, @ARTICLE_NUMBER, @CYLINDERGROUPSIDWRONG, @COPTIONSA, @COPTIONSB, @LOCKTYPE, ISNULL(@IDCLIQCYLINDERGROUPSIDEA, 0), ISNULL(@IDCLIQCYLINDERGROUPSIDEB, 0), ISNULL(@CYLQUANTITY, 0));";

        private const string SP_UPDATE_CYLINDER = @"ALTER PROCEDURE [cylinders].[UpdateCylinder]
    @ID_SISTEMA INT,
    @ID INT,
    @NOMBRE NVARCHAR(50),
    @MARCADO NVARCHAR(25),
    @MARCADO_ALT NVARCHAR(25),
    @SEGUNDO_NOMBRE NVARCHAR(50),
    @ESTADO TINYINT,
    @COLOR NVARCHAR(25),
    @LONGITUD_A NVARCHAR(MAX),
    @LONGITUD_B NVARCHAR(MAX),
    @ID_GRUPOCILINDROS INT,
    @POSICION INT,
    @NOTAS NVARCHAR(MAX),
    @CLIQGRUPOA INT,
    @CLIQGRUPOB INT,
    @CLIQUIDA INT,
    @CLIQUIDB INT,
    @VASIC TINYINT,
    @MODOPROGA TINYINT,
    @MODOPROGB TINYINT,
    @FIRMWARE_VERSIONA_MAJOR INT,
    @FIRMWARE_VERSIONA_MINOR INT,
    @FIRMWARE_VERSIONA_STAMP INT,
    @FIRMWARE_VERSIONB_MAJOR INT,
    @FIRMWARE_VERSIONB_MINOR INT,
    @FIRMWARE_VERSIONB_STAMP INT,
    @JOB_ELEMENT_STATUS TINYINT,
    @ESTADO_CAMBIO_NOTAS NVARCHAR(MAX),
    @LAST_AUDITTRAIL_SAVING DATETIME = NULL,
    @ARTICLE_NUMBER NVARCHAR(50),
    @CYLINDERGROUPSIDWRONG BIT,
    @COPTIONSA VARBINARY(MAX),
    @COPTIONSB VARBINARY(MAX),
    @LISTSIZESA VARBINARY(MAX),
    @LISTSIZESB VARBINARY(MAX),
    @TIPO TINYINT,
    @CLIQFCODE TINYINT,
    @IDCLIQCYLINDERGROUPSIDEA INT = NULL,
    @IDCLIQCYLINDERGROUPSIDEB INT = NULL,
    @CYLQUANTITY INT = NULL,
    @LOCKTYPE NVARCHAR(50) = NULL
AS
    UPDATE [cylinders].[Cylinders] SET
        [Name] = @NOMBRE,
        [Marking] = @MARCADO,
        [AltMarking] = @MARCADO_ALT,
        [SecondName] = @SEGUNDO_NOMBRE,
        [Status] = @ESTADO,
        [Color] = @COLOR,
        [LengthA] = @LONGITUD_A,
        [LengthB] = @LONGITUD_B,
        [IDCylinderGroup] = @ID_GRUPOCILINDROS,
        [Position] = @POSICION,
        [Notes] = @NOTAS,
        [CLIQGroupA] = @CLIQGRUPOA,
        [CLIQGroupB] = @CLIQGRUPOB,
        [CLIQUIDA] = @CLIQUIDA,
        [CLIQUIDB] = @CLIQUIDB,
        [ASICVersion] = @VASIC,
        [ProgrammedModeA] = @MODOPROGA,
        [ProgrammedModeB] = @MODOPROGB,
        [FirmwareVersionAMajor] = @FIRMWARE_VERSIONA_MAJOR,
        [FirmwareVersionAMinor] = @FIRMWARE_VERSIONA_MINOR,
        [FirmwareVersionAStamp] = @FIRMWARE_VERSIONA_STAMP,
        [FirmwareVersionBMajor] = @FIRMWARE_VERSIONB_MAJOR,
        [FirmwareVersionBMinor] = @FIRMWARE_VERSIONB_MINOR,
        [FirmwareVersionBStamp] = @FIRMWARE_VERSIONB_STAMP,
        [JobElementStatus] = @JOB_ELEMENT_STATUS,
        [StatusChangedNotes] = @ESTADO_CAMBIO_NOTAS,
        [LastAuditTrailSavingDateTime] = @LAST_AUDITTRAIL_SAVING,
        [ArticleNumber] = @ARTICLE_NUMBER,
        [GroupSIDWrong] = @CYLINDERGROUPSIDWRONG,
        [COptionsA] = @COPTIONSA,
        [COptionsB] = @COPTIONSB,
        [ListSizesA] = @LISTSIZESA,
        [ListSizesB] = @LISTSIZESB,
        [Type] = @TIPO,
        [CLIQFCode] = @CLIQFCODE,
        [IDCLIQCylinderGroupSideA] = ISNULL(@IDCLIQCYLINDERGROUPSIDEA, [IDCLIQCylinderGroupSideA]), [IDCLIQCylinderGroupSideB] = ISNULL(@IDCLIQCYLINDERGROUPSIDEB, [IDCLIQCylinderGroupSideB]),
        [CylQuantity] = ISNULL(@CYLQUANTITY, [CylQuantity]), [LockType] = ISNULL(@LOCKTYPE, [LockType])
    WHERE [IDSystem] = @ID_SISTEMA AND [ID] = @ID;";

        private const string SP_UPDATE_CYLINDER_EXTERNAL_ID = @"CREATE OR ALTER PROCEDURE [cylinders].[UpdateCylinderExternalID]
    @ID_SISTEMA INT, @ID INT, @ID_EXT VARCHAR(36)
AS
    UPDATE [cylinders].[Cylinders] SET [IDExternal] = @ID_EXT WHERE [IDSystem] = @ID_SISTEMA AND [ID] = @ID;";

        private const string SP_DELETE_CYLINDERS_BY_SYSTEM = @"CREATE PROCEDURE [cylinders].[DeleteCylindersBySystem]
    @ID_SISTEMA INT
AS
    DELETE FROM [cylinders].[Cylinders] WHERE [IDSystem] = @ID_SISTEMA;";

        private const string SP_DELETE_CYLINDER = @"CREATE PROCEDURE [cylinders].[DeleteCylinder]
    @ID_SISTEMA INT, @ID INT
AS
    DELETE FROM [cylinders].[Cylinders] WHERE [IDSystem] = @ID_SISTEMA AND [ID] = @ID;";

        private const string SP_MOVE_CYLINDERS = @"CREATE PROCEDURE [cylinders].[MoveCylinders]
    @ID_SISTEMA INT, @POSICIONINICIAL INT, @OFFSET INT
AS
    UPDATE [cylinders].[Cylinders] SET [Position] = [Position] + @OFFSET WHERE [IDSystem] = @ID_SISTEMA AND [Position] >= @POSICIONINICIAL;";

        private const string SP_MOVE_CYLINDERS_INVERSED = @"CREATE PROCEDURE [cylinders].[MoveCylindersInversed]
    @ID_SISTEMA INT, @POSICIONINICIAL INT, @OFFSET INT
AS
    UPDATE [cylinders].[Cylinders] SET [Position] = [Position] - @OFFSET WHERE [IDSystem] = @ID_SISTEMA AND [Position] >= @POSICIONINICIAL;";

        public DBUpdate_2418()
        {
        }

        public override void Execute(IDatabaseConnection connection)
        {
            connection.CreateQuery(SP_CREATE_CYLINDER).Execute();
            connection.CreateQuery(SP_UPDATE_CYLINDER).Execute();
            connection.CreateQuery(SP_UPDATE_CYLINDER_EXTERNAL_ID).Execute();
            connection.CreateQuery(SP_DELETE_CYLINDERS_BY_SYSTEM).Execute();
            connection.CreateQuery(SP_DELETE_CYLINDER).Execute();
            connection.CreateQuery(SP_MOVE_CYLINDERS).Execute();
            connection.CreateQuery(SP_MOVE_CYLINDERS_INVERSED).Execute();
        }
    }
}
