/*
 * Replaces sys.CreateSystem with a body that inserts one sys.SystemS row, now including
 * UseApproverKey, calls sys.AddSystemCounters with the new system ID and returns that ID. Execute
 * sends the ALTER every time it runs and checks no earlier update; the procedure must already
 * exist. The import flag arrives as @supportCylImpFromFile and is stored in
 * [supportImportCylinders], @notes is varchar(150), and @elecKeyChecking defaults to 3.
 */
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;
using ElvoTor.Managers.Database.Interfaces;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._1101_1200
{
    [DBUpdateInformation(1130,
        "Update stored procedure create system to add enable approver ckey")]
    public class DBUpdate_1130 : DBUpdateBase
    {
        public DBUpdate_1130()
        {

        }

        public override void Execute(IDatabaseConnection connection)
        {
            // Columns and values pair by position, 43 of each. @supportCylImpFromFile is 21st in
            // VALUES and so lands in [supportImportCylinders], 21st in the column list. The INSERT
            // names [UseApproverKey] in sys.SystemS, so that column has to exist in that table.
            // SCOPE_IDENTITY reads the identity made in this procedure's own scope, which the
            // counters procedure cannot change. For example, if the insert yields ID 7, counters
            // are added for 7 and 7 is returned. A NULL identity triggers RAISERROR at severity
            // 11.
            var rowsAffected = connection.CreateQuery(
                @"
                ALTER PROCEDURE [sys].[CreateSystem]
                    @name varchar(60),
                    @description varchar(50) = null,
                    @notes varchar(150) = null,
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
                    @supportCylImpFromFile bit,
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
                    @elecKeyChecking int = 3,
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
                        @supportCylImpFromFile,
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
