/*
 * Defines the stored procedure [systems].[UpdateSystem], which overwrites one row of
 * [systems].[systems] with values supplied by the caller. Execute sends a single CREATE PROCEDURE
 * batch through the given connection. The procedure's column list leaves out
 * MasterCKeyGroupSIDWrong and NormalCKeyGroupSIDWrong, the two columns that updates 702 and 703
 * drop from the same table.
 */
using System;
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;
using ElvoTor.Managers.Database.Interfaces;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._701_800
{
    [DBUpdateInformation(701, "Change the stored procedure [systems].[UpdateSystem] to delete the MasterCKeyGroupSIDWrong and NormalCKeyGroupSIDWrong fields")]
    public class DBUpdate_701 : DBUpdateBase
    {
        public DBUpdate_701()
        {

        }

        /// <summary>
        /// CREATE PROCEDURE fails when a procedure of that name already exists, so the name must be
        /// free on the target database when this runs.
        /// </summary>
        public override void Execute(IDatabaseConnection connection)
        {
            // Every parameter except @ID is written to the column of the same name, and the
            // procedure gives no defaults, so a caller must pass all of them, current values
            // included, to change any one field. The row is chosen by [ID] alone, and an ID that
            // matches no row leaves the table unchanged. @AlarmDisplayState and the other tinyint
            // parameters hold 0 to 255.
            var numberOfRowsAffected = connection.CreateQuery("CREATE PROCEDURE [systems].[UpdateSystem] (@ID int," +
                " @Type tinyint, @Name nvarchar(50), @Description nvarchar(100)," +
                " @COption0 int, @COption1 int, @TransponderTypeValue tinyint, @OperatingSystemValue tinyint," +
                " @MasterCKeyGroupSID nvarchar(40), @MasterCKeyGroupID int," +
                " @NormalCKeyGroupSID nvarchar(40), @NormalCKeyGroupID int," +
                " @LPCID tinyint, @CurrentLPCID tinyint, @MasterKeyNumber int," +
                " @FirmwareMajorCPLD1 int ,@FirmwareMinorCPLD1 int, @FirmwareStampCPLD1 int," +
                " @FirmwareMajorCPLD2M int, @FirmwareMinorCPLD2M int, @FirmwareStampCPLD2M int, @FirmwareMajorHDK int," +
                " @FirmwareMinorHDK int, @FirmwareMajorControl int, @FirmwareMinorControl int, @FirmwareMajorLPC int," +
                " @FirmwareMinorLPC int, @FirmwareStampLPC int, @FirmwareMajorLOAL int, @FirmwareMinorLOAL int," +
                " @FirmwareStampLOAL int, @MaxTimeout int, @Timeout int, @isPreBuffKey BIT, @isWIFIValGuard BIT," +
                " @AlarmDisplayState TINYINT)" +
                " AS UPDATE[systems].[systems]" +
                " SET" +
                " [Type] = @Type," +
                "[Name] = @Name, [Description] = @Description, [COption0] = @COption0, [COption1] = @COption1, [TransponderTypeValue] = @TransponderTypeValue" +
                ", [OperatingSystemValue] = @OperatingSystemValue, [MasterCKeyGroupSID] = @MasterCKeyGroupSID" +
                ", [MasterCKeyGroupID] = @MasterCKeyGroupID, [NormalCKeyGroupSID] = @NormalCKeyGroupSID, [NormalCKeyGroupID] = @NormalCKeyGroupID" +
                ", [LPCID] = @LPCID, [CurrentLPCID] = @CurrentLPCID, [MasterKeyNumber] = @MasterKeyNumber" +
                ", [FirmwareMajorCPLD1] = @FirmwareMajorCPLD1" +
                ",[FirmwareMinorCPLD1] = @FirmwareMinorCPLD1, [FirmwareStampCPLD1] = @FirmwareStampCPLD1" +
                ", [FirmwareMajorCPLD2M] = @FirmwareMajorCPLD2M, [FirmwareMinorCPLD2M] = @FirmwareMinorCPLD2M, [FirmwareStampCPLD2M] = @FirmwareStampCPLD2M" +
                ", [FirmwareMajorHDK] = @FirmwareMajorHDK, [FirmwareMinorHDK] = @FirmwareMinorHDK" +
                ", [FirmwareMajorControl] = @FirmwareMajorControl, [FirmwareMinorControl] = @FirmwareMinorControl" +
                ", [FirmwareMajorLPC] = @FirmwareMajorLPC, [FirmwareMinorLPC] = @FirmwareMinorLPC, [FirmwareStampLPC] = @FirmwareStampLPC" +
                ", [FirmwareMajorLOAL] = @FirmwareMajorLOAL, [FirmwareMinorLOAL] = @FirmwareMinorLOAL" +
                ", [FirmwareStampLOAL] = @FirmwareStampLOAL, [MaxTimeout] = @MaxTimeout, [Timeout] = @Timeout, [isPreBuffKey] = @isPreBuffKey," +
                " [isWIFIValGuard] = @isWIFIValGuard, [AlarmDisplayState] = @AlarmDisplayState" +
                " WHERE[ID] = @ID").Execute();
        }
    }
}
