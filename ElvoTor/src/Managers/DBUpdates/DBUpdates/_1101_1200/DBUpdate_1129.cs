/*
 * Replaces sys.UpdateSystem with a body that overwrites every listed column of the sys.SystemS row
 * whose ID equals @ID, UseApproverKey among them. The ALTER runs each time Execute is called, with
 * no check of earlier updates, and needs the procedure to exist already. Here @notes is
 * varchar(150) and @masterKeyValue is varchar(512), so these are the lengths an update call
 * declares for them.
 */
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;
using ElvoTor.Managers.Database.Interfaces;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._1101_1200
{
    [DBUpdateInformation(1129,
        "Delete enable approver c-key from update configuration stored procedure")]
    public class DBUpdate_1129 : DBUpdateBase
    {
        public DBUpdate_1129()
        {

        }

        public override void Execute(IDatabaseConnection connection)
        {
            // @UseApproverKey defaults to NULL, and the UPDATE always assigns it. Any caller that
            // leaves it out therefore clears a flag set earlier for that system.
            // @supportCylImpFromFile is written to the supportImportCylinders column, so that name
            // does not match its column; @standardKeyAccessCardType is written to the column of
            // the same name, as in the create procedure. The masterKey parameters have no defaults here,
            // so every caller must pass them. Only the row with a matching @ID changes; an unknown
            // ID updates nothing and raises no error. SET NOCOUNT ON means no row count is sent
            // back, so the returned affected-row figure cannot be used to tell whether a row
            // matched.
            var rowsAffected = connection.CreateQuery(
                @"
                ALTER PROCEDURE [sys].[UpdateSystem] 
                    @ID int,
                    @name varchar(60),
                    @description varchar(50) = null,
                    @notes varchar(150) = null,
                    @masterKeyCyl1 int,
                    @masterKeyCyl2 int,
                    @masterKeyGrip1 int,
                    @masterKeyGrip2 int,
                    @masterKeyValue varchar(512) = null,
                    @keyBittings varchar(MAX) = null,
                    @elecKeyBit varchar(MAX) = null,
                    @comment varchar(MAX) = null,
                    @supportKeyRFIDCardLength bit = null,
                    @supportedProgCardTypes int = null,
                    @inactivityInstr varchar(MAX),
                    @supportLiveKey bit,
                    @supportDataKey bit,
                    @accMgmntRFIDLegacyMode bit,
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
                    @elecKeyChecking int,
                    @IPLockingSystemSettings int = 0,
                    @stopAtEndOfWorkFlow bit = 0,
                    @parOpenByElecKey int = null,
                    @staticIPAddress VARCHAR(15) = null,
                    @gatewayAddress VARCHAR(15) = null,
                    @subnetMask VARCHAR(15) = null,
                    @dns1Static VARCHAR(15) = null,
                    @dns2Static VARCHAR(15) = null,
	                @UseApproverKey bit = null
                AS

	                SET NOCOUNT ON;

                    UPDATE
                        [sys].[SystemS]
                    SET
                        [name] = @name
                        ,[description] = @description
                        ,[notes] = @notes
                        ,[masterKeyCyl1] = @masterKeyCyl1
                        ,[masterKeyCyl2] = @masterKeyCyl2
                        ,[masterKeyGrip1] = @masterKeyGrip1
                        ,[masterKeyGrip2] = @masterKeyGrip2
                        ,[masterKeyValue] = @masterKeyValue
                        ,keyBittings = @keyBittings
                        ,elecKeyBit = @elecKeyBit
                        ,[comment] = @comment
                        ,[supportKeyRFIDCardLength] = @supportKeyRFIDCardLength
                        ,[supportedProgCardTypes] = @supportedProgCardTypes
                        ,[inactivityInstr] = @inactivityInstr
                        ,[supportLiveKey] = @supportLiveKey
                        ,[supportDataKey] = @supportDataKey
                        ,[accMgmntRFIDLegacyMode] = @accMgmntRFIDLegacyMode
                        ,[systemRfidNr] = @systemRfidNr
                        ,[supportedKeyTypes] = @supportedKeyTypes
                        ,[supportAdhoc] = @supportAdhoc
                        ,[supportImportCylinders] = @supportCylImpFromFile
                        ,[printLabel] = @printLabel
                        ,[labelMode] = @labelMode
                        ,[labelPrinterName] = @labelPrinterName
                        ,[enableCableAttachment] = @enableCableAttachment
                        ,[automatedMasterkeySystem] = @automatedMasterkeySystem
                        ,[standardKeyAccessCardType] = @standardKeyAccessCardType
                        ,[IKLPopUpMode] = @IKLPopUpMode
                        ,[AccCardMCN] = @AccCardMCN
                        ,[KeyFobMCN] = @KeyFobMCN
                        ,[ClamshellMCN] = @ClamshellMCN
                        ,[disableKeyAssignmentChecking] = @disableKeyAssignmentChecking
                        ,[enableLogArchive] = @enableLogArchive
                        ,[elecKeyChecking] = @elecKeyChecking
                        ,[IPLockingSystemSettings] = @IPLockingSystemSettings
                        ,[stopAtEndOfWorkflow] = @stopAtEndOfWorkFlow
                        ,[parOpenByElecKey] = @parOpenByElecKey
                        ,[staticIPAddress] = @staticIPAddress
                        ,[gatewayAddress] = @gatewayAddress
                        ,[subnetMask] = @subnetMask
                        ,[dns1Static] = @dns1Static
                        ,[dns2Static] = @dns2Static
	                    ,[UseApproverKey] = @UseApproverKey
                    WHERE
                        [ID] = @ID
                "
                ).Execute();

        }

    }
}
