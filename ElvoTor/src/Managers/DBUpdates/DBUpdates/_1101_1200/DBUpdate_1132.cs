/*
 * Rewrites sys.CreateSystemExtended so that one call inserts a sys.SystemS row carrying
 * UseApproverKey along with the other settings, creates the system's counters through
 * sys.AddSystemCounters and returns the new system ID. Execute sends the ALTER without checking
 * earlier updates, so it relies on the procedure already existing. The import flag comes in as
 * @supportImportCylinders, @notes accepts varchar(MAX), and @elecKeyChecking has no default, so
 * every caller supplies it.
 */
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;
using ElvoTor.Managers.Database.Interfaces;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._1101_1200
{
    [DBUpdateInformation(1132,
        "Update stored procedure create system extended to add enable approver ckey")]
    public class DBUpdate_1132 : DBUpdateBase
    {
        public DBUpdate_1132()
        {

        }

        public override void Execute(IDatabaseConnection connection)
        {
            // Each of the 43 INSERT columns takes the value at the same position in VALUES, so a
            // new column needs its value added at the matching place; UseApproverKey and
            // @UseApproverKey are both last. With NOCOUNT on, the INSERT sends no row-count
            // message. SCOPE_IDENTITY is scoped to this procedure, so identities produced inside
            // sys.AddSystemCounters leave it unchanged and RETURN yields the system ID. For
            // example, a new row with ID 15 gets counters for 15 and returns 15. If no identity is
            // produced, RAISERROR sends a severity 11 error.
            var rowsAffected = connection.CreateQuery(
                @"
                ALTER PROCEDURE [sys].[CreateSystemExtended]
	                @name varchar(60),
	                @description varchar(50) = null,
	                @notes varchar(MAX) = null,
	                @masterKeyCyl1 int = 0,
	                @masterKeyCyl2 int = 0,
	                @masterKeyGrip1 int = 0,
	                @masterKeyGrip2 int = 0,
	                @masterKeyValue varchar(MAX) = null,
	                @keyBittings varchar(MAX) = null,
	                @elecKeyBit varchar(MAX) = null,
	                @comment varchar(MAX) = null,
	                @supportKeyRFIDCardLength bit = null,
	                @supportedProgCardTypes int = null,
	                @inactivityInstr varchar(MAX),
	                @supportLiveKey bit,
	                @supportDataKey bit,
	                @accMgmntRFIDLegacyMode bit = null,
	                @systemRfidNr bigint = 0,
	                @supportedKeyTypes int,
	                @supportAdhoc bit,
	                @supportImportCylinders bit,
	                @printLabel int,
	                @labelMode int,
	                @labelPrinterName varchar(MAX),
	                @enableCableAttachment bit,
	                @automatedMasterkeySystem bit,
	                @standardKeyAccessCardType varchar(MAX),
	                @IKLPopUpMode int,
	                @AccCardMCN varchar(MAX) = null,
	                @KeyFobMCN varchar(MAX) = null,
	                @ClamshellMCN varchar(MAX) = null,
	                @disableKeyAssignmentChecking bit,
	                @enableLogArchive bit,
	                @elecKeyChecking int,
	                @IPLockingSystemSettings int = 0,
	                @stopAtEndOfWorkflow bit = 0,
	                @parOpenByElecKey int = null,
	                @staticIPAddress VARCHAR(15) = null,
	                @gatewayAddress VARCHAR(15) = null,
	                @subnetMask VARCHAR(15) = null,
	                @dns1Static VARCHAR(15) = null,
	                @dns2Static VARCHAR(15) = null,
	                @UseApproverKey bit = null
                AS
                BEGIN
	                SET NOCOUNT ON;
                    DECLARE @newSystemId INT
                    DECLARE @errorMessage VARCHAR(MAX)

                    INSERT INTO 
                    sys.SystemS
                    (
                        [name],
                        [description],
                        [notes],
                        [masterKeyCyl1],
                        [masterKeyCyl2],
                        [masterKeyGrip1],
                        [masterKeyGrip2],
                        [masterKeyValue],
                        keyBittings,
                        elecKeyBit,
                        [comment],
                        [supportKeyRFIDCardLength],
                        [supportedProgCardTypes],
                        [inactivityInstr],
                        [supportLiveKey],
                        [supportDataKey],
                        [accMgmntRFIDLegacyMode],
                        [systemRfidNr],
                        [supportedKeyTypes],
                        [supportAdhoc],
                        [supportImportCylinders],
                        [printLabel],
                        [labelMode],
                        [labelPrinterName],
                        [enableCableAttachment],
                        [automatedMasterkeySystem],
                        [standardKeyAccessCardType],
                        [IKLPopUpMode],
                        [AccCardMCN],
                        [KeyFobMCN],
                        [ClamshellMCN],
                        [disableKeyAssignmentChecking],
                        [enableLogArchive],
                        [elecKeyChecking],
                        [IPLockingSystemSettings],
                        [stopAtEndOfWorkflow],
                        [parOpenByElecKey],
                        [staticIPAddress],
                        [gatewayAddress],
                        [subnetMask],
                        [dns1Static],
                        [dns2Static],
	                    [UseApproverKey]
                    )
                    VALUES 
                    (
                        @name,
                        @description,
                        @notes,
                        @masterKeyCyl1,
                        @masterKeyCyl2,
                        @masterKeyGrip1,
                        @masterKeyGrip2,
                        @masterKeyValue,
                        @keyBittings,
                        @elecKeyBit,
                        @comment,
                        @supportKeyRFIDCardLength,
                        @supportedProgCardTypes,
                        @inactivityInstr,
                        @supportLiveKey,
                        @supportDataKey,
                        @accMgmntRFIDLegacyMode,
                        @systemRfidNr,
                        @supportedKeyTypes,
                        @supportAdhoc,
                        @supportImportCylinders,
                        @printLabel,
                        @labelMode,
                        @labelPrinterName,
                        @enableCableAttachment,
                        @automatedMasterkeySystem,
                        @standardKeyAccessCardType,
                        @IKLPopUpMode,
                        @AccCardMCN,
                        @KeyFobMCN,
                        @ClamshellMCN,
                        @disableKeyAssignmentChecking,
                        @enableLogArchive,
                        @elecKeyChecking,
                        @IPLockingSystemSettings,
                        @stopAtEndOfWorkflow,
                        @parOpenByElecKey,
                        @staticIPAddress,
                        @gatewayAddress,
                        @subnetMask,
                        @dns1Static,
                        @dns2Static,
	                    @UseApproverKey
                    )

                    SET @newSystemId = SCOPE_IDENTITY()
                    IF @newSystemId IS NULL
                    BEGIN
                        SET @errorMessage = 'Failed to create System (Null identity value)'
                        RAISERROR(@errorMessage, 11, 1)
                    END
	
                    EXEC sys.AddSystemCounters @newSystemId

                    RETURN SCOPE_IDENTITY()
                END
                "
                ).Execute();

        }

    }
}
