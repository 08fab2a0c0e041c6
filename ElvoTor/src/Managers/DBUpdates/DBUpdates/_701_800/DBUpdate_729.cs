/*
 * Redefines the cylinder creation procedure so that its third parameter, @ID_EXT, is VARCHAR(36)
 * like the IDExternal column after update 728. ALTER PROCEDURE replaces the whole body but keeps
 * the procedure's existing permissions, which is why the full INSERT is restated here.
 */
using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._701_800
{
    [DBUpdateInformation(729, "Change Stored Procedure [cylinders].[CreateCylinder] to handle ExternalID as VarChar")]
    public class DBUpdate_729 : DBUpdateBase
    {
        /// <summary>
        /// The 34 parameters feed the 34 columns strictly by position, and their names differ from
        /// the column names, so adding or moving a column means editing both lists at the same
        /// place. A string longer than a sized parameter, such as NVARCHAR(25) for the markings, is
        /// cut to that size when it is passed in, before the insert sees it.
        /// </summary>
        private const string SQL_PROCEDURE = @"ALTER PROCEDURE [cylinders].[CreateCylinder]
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

        public DBUpdate_729() { }

        public override void Execute(IDatabaseConnection connection)
        {
            // No cylinder row is inserted here; Execute only redefines the procedure.
            int added = connection.CreateQuery(SQL_PROCEDURE).Execute();
        }
    }
}
