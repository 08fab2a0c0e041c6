/*
 * Redefines the cylinder insert procedure in place so that @ARTICLE_NUMBER is NVARCHAR(50), the
 * width step 657 gave the ArticleNumber column. Each argument is passed straight into one INSERT,
 * one argument per column.
 */
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;
using ElvoTor.Managers.Database.Interfaces;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._601_700
{
    #region Database Updates

    /// <summary>
    /// Step 658. It runs one statement with no parameters so the insert procedure matches the
    /// column width from step 657.
    /// </summary>
    [DBUpdateInformation(658, "Change the stored procedure [cylinders].[CreateCylinder] to handle 50 characters for the Article number")]
    public class DBUpdate_658 : DBUpdateBase
    {
        private const string SQL_PROCEDURE = @"ALTER PROCEDURE [cylinders].[CreateCylinder]
    @ID_SISTEMA INT,
    @ID INT,
    @ID_EXT VARCHAR(10),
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
    @ARTICLE_NUMBER NVARCHAR(50)
AS
    INSERT INTO [cylinders].[Cylinders] ([IDSystem], [ID], [IDExternal], [Name], [SecondName], [Marking], [AltMarking], [Status], [Type], [Color], [LengthA], [LengthB], [IDCylinderGroup], [Position], [AccessesIndex], [Notes], [CreationMode], [ASICVersion], [CLIQGroupA], [CLIQGroupB], [CLIQUIDA], [CLIQUIDB], [ProgrammedModeA], [ProgrammedModeB], [FirmwareVersionAMajor], [FirmwareVersionAMinor], [FirmwareVersionAStamp], [FirmwareVersionBMajor], [FirmwareVersionBMinor], [FirmwareVersionBStamp], [JobElementStatus], [ListSizesA], [ListSizesB], [ArticleNumber])
    VALUES (@ID_SISTEMA, @ID, @ID_EXT, @NOMBRE, @SEGUNDO_NOMBRE, @MARCADO, @MARCADO_ALT, @ESTADO, @TIPO, @COLOR, @LONGITUD_A, @LONGITUD_B, @ID_GRUPOCILINDROS, @POSICION, @INDICEACCESOS, @NOTAS, @MODOCREACION, @VASIC, @CLIQGRUPOA, @CLIQGRUPOB, @CLIQUIDA, @CLIQUIDB, @MODOPROGA, @MODOPROGB, @FIRMWARE_VERSIONA_MAJOR, @FIRMWARE_VERSIONA_MINOR, @FIRMWARE_VERSIONA_STAMP, @FIRMWARE_VERSIONB_MAJOR, @FIRMWARE_VERSIONB_MINOR, @FIRMWARE_VERSIONB_STAMP, @JOB_ELEMENT_STATUS, @LISTSIZESA, @LISTSIZESB, @ARTICLE_NUMBER);";

        public DBUpdate_658() : base()
        {
        }

        public override void Execute(IDatabaseConnection connection)
        {
            // ALTER PROCEDURE must be the first statement of its batch, and the body runs to the
            // end of it, so nothing may be added before or after SQL_PROCEDURE.
            connection.CreateQuery(SQL_PROCEDURE).Execute();
        }
    }

    #endregion
}
