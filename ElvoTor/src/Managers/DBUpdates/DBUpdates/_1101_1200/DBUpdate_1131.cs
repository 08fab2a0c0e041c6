/*
 * Replaces the body of the UpdateSystem stored procedure in the sys schema, which writes one
 * SystemS row. Execute sends a single ALTER PROCEDURE batch through the given connection, with no
 * reads or checks beforehand. The procedure must already exist, or ALTER fails. Because SystemS
 * already exists, SQL Server checks the column names when the procedure is altered, so the
 * UseApproverKey column added by update 1127 must be present first. Running the update again
 * writes the same definition, so a repeat leaves the procedure as it was.
 */
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;
using ElvoTor.Managers.Database.Interfaces;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._1101_1200
{
    /// <summary>
    /// Update 1131 redefines UpdateSystem once more. Unlike update 1129, the four masterKey
    /// parameters now default to 0, so callers that leave them out overwrite the stored values with
    /// 0.
    /// </summary>
    [DBUpdateInformation(1131,
        "Update stored procedure update system to add enable approver ckey")]
    public class DBUpdate_1131 : DBUpdateBase
    {
        public DBUpdate_1131()
        {

        }

        public override void Execute(IDatabaseConnection connection)
        {
            // Every column is assigned on each call, including UseApproverKey, which defaults to
            // NULL. Leaving a parameter out therefore writes its default, not the stored value.
            // @supportCylImpFromFile maps to supportImportCylinders, and
            // @standardKeyAccessCardType to the column of its name. @masterKeyValue is
            // varchar(MAX) here, matching the create procedures, so a value saved at creation
            // also fits on update. The UPDATE changes only the row whose
            // ID equals @ID; a missing ID changes nothing and raises no error. With SET NOCOUNT
            // ON, the caller gets no row count to detect that case.
            var rowsAffected = connection.CreateQuery(
                @"
                ALTER PROCEDURE [sys].[UpdateSystem] 
                    @ID int,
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
