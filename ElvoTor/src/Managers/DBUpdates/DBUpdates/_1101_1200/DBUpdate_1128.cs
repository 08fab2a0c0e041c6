/*
 * Replaces the body of sys.CreateSystemExtended. The new body inserts one sys.SystemS row from its
 * parameters, including UseApproverKey, then runs sys.AddSystemCounters for the new system's ID
 * and returns that ID. The change is sent as one ALTER PROCEDURE statement with no check of
 * earlier updates, and the stored procedure must already exist for it to succeed. Here the import
 * flag is taken as @supportImportCylinders, named like its column, and @notes is declared
 * varchar(MAX).
 */
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;
using ElvoTor.Managers.Database.Interfaces;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._1101_1200
{
    [DBUpdateInformation(1128,
        "Delete enable approver c-key from create configuration stored procedure")]
    public class DBUpdate_1128 : DBUpdateBase
    {
        public DBUpdate_1128()
        {

        }

        public override void Execute(IDatabaseConnection connection)
        {
            // The INSERT lists 43 columns and 43 values that pair by position, so adding a column
            // means adding its value at the same place; [UseApproverKey] and @UseApproverKey are
            // both 43rd. SET NOCOUNT ON stops row-count messages. SCOPE_IDENTITY returns the
            // identity created in this procedure's own scope, so rows inserted inside
            // sys.AddSystemCounters do not change it and RETURN still gives the system ID. For
            // example, if the INSERT creates ID 42, the counters are added for 42 and 42 is
            // returned. A NULL identity raises a severity 11 error to the caller.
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
