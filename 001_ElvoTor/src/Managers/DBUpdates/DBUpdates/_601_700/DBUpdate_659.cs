using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;
using ElvoTor.Managers.Database.Interfaces;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._601_700
{
    #region Database Updates

    /// <summary>
    /// Step 659. It runs one statement with no parameters so the update procedure matches the
    /// column width from step 657.
    /// </summary>
    [DBUpdateInformation(659, "Change the stored procedure [cylinders].[UpdateCylinder] to handle 50 characters for the Article number")]
    public class DBUpdate_659 : DBUpdateBase
    {
        private const string SQL_PROCEDURE = @"ALTER PROCEDURE [cylinders].[UpdateCylinder](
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
	@LISTSIZESB VARBINARY(MAX)
) AS
	UPDATE [cylinders].[Cylinders] SET
	[Name]=@NOMBRE,
	[Marking]=@MARCADO,
	[AltMarking]=@MARCADO_ALT,
	[SecondName]=@SEGUNDO_NOMBRE,
	[Status]=@ESTADO,
	[Color]=@COLOR,
	[LengthA]=@LONGITUD_A,
	[LengthB]=@LONGITUD_B,
	[IDCylinderGroup]=@ID_GRUPOCILINDROS,
	[Position]=@POSICION,
	[Notes]=@NOTAS,
	[CLIQGroupA]=@CLIQGRUPOA,
	[CLIQGroupB]=@CLIQGRUPOB,
	[CLIQUIDA]=@CLIQUIDA,
	[CLIQUIDB]=@CLIQUIDB,
	[ASICVersion]=@VASIC,
	[ProgrammedModeA]=@MODOPROGA,
	[ProgrammedModeB]=@MODOPROGB,
	[FirmwareVersionAMajor]=@FIRMWARE_VERSIONA_MAJOR,
	[FirmwareVersionAMinor]=@FIRMWARE_VERSIONA_MINOR,
	[FirmwareVersionAStamp]=@FIRMWARE_VERSIONA_STAMP,
	[FirmwareVersionBMajor]=@FIRMWARE_VERSIONB_MAJOR,
	[FirmwareVersionBMinor]=@FIRMWARE_VERSIONB_MINOR,
	[FirmwareVersionBStamp]=@FIRMWARE_VERSIONB_STAMP,
	[JobElementStatus]=@JOB_ELEMENT_STATUS,
	[StatusChangedNotes]=@ESTADO_CAMBIO_NOTAS,
	[LastAuditTrailSavingDateTime]=@LAST_AUDITTRAIL_SAVING,
	[ArticleNumber]=@ARTICLE_NUMBER,
	[GroupSIDWrong]=@CYLINDERGROUPSIDWRONG,
	[COptionsA]=@COPTIONSA,
	[COptionsB]=@COPTIONSB,
	[ListSizesA]=@LISTSIZESA,
	[ListSizesB]=@LISTSIZESB
	WHERE [IDSystem]=@ID_SISTEMA AND [ID]=@ID;";

        public DBUpdate_659() : base()
        {
        }

        public override void Execute(IDatabaseConnection connection)
        {
            connection.CreateQuery(SQL_PROCEDURE).Execute();
        }
    }

    #endregion
}
