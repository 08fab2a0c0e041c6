/*
 * Alters the [cylinders].[UpdateCylinder] stored procedure so that it also writes CLIQFCode, by
 * holding the whole ALTER PROCEDURE text in a constant and sending it once as a plain query on the
 * connection that Execute receives.
 */
using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._1101_1200
{
    /// <summary>
    /// Database update 1154: alters the [cylinders].[UpdateCylinder] stored procedure so that it
    /// also updates CLIQFCode.
    /// </summary>
    [DBUpdateInformation(1154, "Alter Stored Procedure [cylinders].[UpdateCylinder] to update CLIQFCode ")]
    public class DBUpdate_1154 : DBUpdateBase
    {
        private const string SP_UpdateCylinder = @"ALTER PROCEDURE [cylinders].[UpdateCylinder](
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
	@CLIQFCODE TINYINT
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
	[ListSizesB]=@LISTSIZESB,
	[CLIQFCode]=@CLIQFCODE
	WHERE [IDSystem]=@ID_SISTEMA AND [ID]=@ID;";

        public DBUpdate_1154()
        {
        }

        public override void Execute(IDatabaseConnection connection)
        {
            // SQL Server requires ALTER PROCEDURE to be the first statement in its batch, which
            // holds because the constant contains nothing else. ALTER also needs the procedure to
            // exist already.
            int r = connection.CreateQuery(SP_UpdateCylinder).Execute();
        }
    }
}
