/*
 * Replaces the electronicKeys.CreateElectronicKey stored procedure with a version that also takes
 * an ArticleNumber and writes it into the new column. Execute builds the whole CREATE OR ALTER
 * PROC text in memory and runs it as one query, so the update works whether or not the procedure
 * already exists. The procedure inserts one row per call and copies each of its parameters into
 * the column of the same name.
 */
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;
using ElvoTor.Managers.Database.Interfaces;
using System;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._601_700
{
    #region Database Updates

    /// <summary>
    /// The class has no fields. Its constructor only chains to DBUpdateBase, and all of its work
    /// happens in Execute.
    /// </summary>
    [DBUpdateInformation(634, "Change stored procedure [electronicKeys].[CreateElectronicKey] to handle the field ArticleNumber")]
    public class DBUpdate_634 : DBUpdateBase
    {
        public DBUpdate_634() : base()
        {
        }

        public override void Execute(IDatabaseConnection connection)
        {
            string storedProcedure =
            "CREATE OR ALTER PROC [electronicKeys].[CreateElectronicKey] " + Environment.NewLine +
                "/** Add element electronicKey to the database */ " + Environment.NewLine +
                "@IDBackwardsStorage INT, " + Environment.NewLine +
                "@IDInBackwardsStorage INT, " + Environment.NewLine +
                "@ArticleNumber NVARCHAR(50), " + Environment.NewLine +
                "@GroupName NVARCHAR(20)='', " + Environment.NewLine +
                "@GroupNumber VARBINARY(20) = 0x0000000000000000000, " + Environment.NewLine +
                "@ElectronicKeyType INT, " + Environment.NewLine +
                "@UserGroups VARBINARY(10) = 0x000000000000," + Environment.NewLine +
                "@Owner NVARCHAR(50) = '', " + Environment.NewLine +
                "@OwnerIDType INT = 1, " + Environment.NewLine +
                "@ADTransponder INT = 0, " + Environment.NewLine +
                "@ValidityTimeType INT = 0, " + Environment.NewLine +
                "@ValidityTIme INT = 0, " + Environment.NewLine +
                "@IIK INT = 0, " + Environment.NewLine +
                "@IDOQ1 INT = NULL, " + Environment.NewLine +
                "@ASReadOnly INT = 0, " + Environment.NewLine +
                "@Memory INT, " + Environment.NewLine +
                "@SSIssueAuthorization INT = 0, " + Environment.NewLine +
                "@SSDataSetting INT = 0, " + Environment.NewLine +
                "@IDAccessLevel INT = NULL, " + Environment.NewLine +
                "@GlobalPrivateKey INT = 0, " + Environment.NewLine +
                "@ElectronicKeyEncryptionCode VARBINARY(20) = 0x0000000000000000000, " + Environment.NewLine +
                "@LongRange INT = 0, " + Environment.NewLine +
                "@SecurityLevel INT = 0, " + Environment.NewLine +
                "@ReadHistory INT = 0, " + Environment.NewLine +
                "@SuperKey INT = 0, " + Environment.NewLine +
                "@WorkshopDevice INT = 0, " + Environment.NewLine +
                "@AccessO3 INT = 0, " + Environment.NewLine +
                "@SignalKey INT = 0, " + Environment.NewLine +
                "@LockSystemNumber VARBINARY(20) = 0x0000000000000000000, " + Environment.NewLine +
                "@FirmwareVersionApp VARBINARY(20) = 0x0000000000000000000, " + Environment.NewLine +
                "@FirmwareVersionMasterCard VARBINARY(20) = 0x0000000000000000000, " + Environment.NewLine +
                "@FirmwareVersionBL VARBINARY(20) = 0x0000000000000000000, " + Environment.NewLine +
                "@QueryLJ INT = 0, " + Environment.NewLine +
                "@InvalidUserGroups VARBINARY(20) = 0x0000000000000000000, " + Environment.NewLine +
                "@ValidityTimeYears INT = 0, " + Environment.NewLine +
                "@ValidityTimeMonths INT = 0, " + Environment.NewLine +
                "@ValidityTimeWeeks INT = 0, " + Environment.NewLine +
                "@ValidityTimeDays INT = 0, " + Environment.NewLine +
                "@ValidityTimeHours INT = 0, " + Environment.NewLine +
                "@ValidityTimeMinutes INT = 0, " + Environment.NewLine +
                "@AOpeningDuration INT = 0, " + Environment.NewLine +
                "@CockpitMode INT = 0, " + Environment.NewLine +
                "@CockpitOpeningDuration INT = 0, " + Environment.NewLine +
                "@CockpitControlPeriod INT = 0, " + Environment.NewLine +
                "@DoorOpenKey INT = 0, " + Environment.NewLine +
                "@AllCylinders INT = 0, " + Environment.NewLine +
                "@IDCreationUser INT, " + Environment.NewLine +
                "@IDDeviceFormat INT, " + Environment.NewLine +
                "@KeyState INT, " + Environment.NewLine +
                "@DateOfCreation INT, " + Environment.NewLine +
                "@LastDownload INT = 0, " + Environment.NewLine +
                "@LastReadout INT = 0, " + Environment.NewLine +
                "@BatteryReadoutTime INT = 0, " + Environment.NewLine +
                "@ReadoutValid INT = 0, " + Environment.NewLine +
                "@BatteryCondition VARCHAR(30) = '', " + Environment.NewLine +
                "@CustomerText1 NVARCHAR(100) = '', " + Environment.NewLine +
                "@CustomerText2 NVARCHAR(100) = '', " + Environment.NewLine +
                "@AmountOfErrors INT = 0," + Environment.NewLine +
                "@DownloadEncryptionState INT = 0,  " + Environment.NewLine +
                "@UserGroups1 VARBINARY(20) = 0x000000000000000000, " + Environment.NewLine +
                "@UserGroups2 VARBINARY(20) = 0x000000000000000000, " + Environment.NewLine +
                "@UserGroups3 VARBINARY(20) = 0x000000000000000000, " + Environment.NewLine +
                "@UserGroups4 VARBINARY(20) = 0x000000000000000000, " + Environment.NewLine +
                "@UserGroupsCounter INT = 0, " + Environment.NewLine +
                "@HasToKeepTimes INT = 0" + Environment.NewLine +

            "AS INSERT INTO [electronicKeys].[ElectronicKeys] " + Environment.NewLine +
                "([IDBackwardsStorage], [IDInBackwardsStorage], [ArticleNumber], [GroupName], [GroupNumber], [ElectronicKeyType], [UserGroups], [Owner], [OwnerIDType], [ADTransponder], [ValidityTimeType], [ValidityTIme], [IIK], [IDOQ1], [ASReadOnly], [Memory], [SSIssueAuthorization], [SSDataSetting], [IDAccessLevel], [GlobalPrivateKey], [ElectronicKeyEncryptionCode], [LongRange], [SecurityLevel], [ReadHistory], [SuperKey], [WorkshopDevice], [AccessO3], [SignalKey], [LockSystemNumber], [FirmwareVersionApp], [FirmwareVersionMasterCard], [FirmwareVersionBL], [QueryLJ], [InvalidUserGroups], [ValidityTimeYears], [ValidityTimeMonths], [ValidityTimeWeeks], [ValidityTimeDays], [ValidityTimeHours], [ValidityTimeMinutes], [AOpeningDuration], [CockpitMode], [CockpitOpeningDuration], [CockpitControlPeriod], [DoorOpenKey], [AllCylinders], [IDCreationUser], [IDDeviceFormat], [KeyState], [DateOfCreation], [LastDownload], [LastReadout], [BatteryReadoutTime], [ReadoutValid], [BatteryCondition], [CustomerText1], [CustomerText2], [AmountOfErrors], [DownloadEncryptionState], [UserGroups1], [UserGroups2], [UserGroups3], [UserGroups4], [UserGroupsCounter], [HasToKeepTimes]) " + Environment.NewLine +
                "VALUES (@IDBackwardsStorage, @IDInBackwardsStorage, @ArticleNumber, @GroupName, @GroupNumber, @ElectronicKeyType, @UserGroups, @Owner, @OwnerIDType, @ADTransponder, @ValidityTimeType, @ValidityTIme, @IIK, @IDOQ1, @ASReadOnly, @Memory, @SSIssueAuthorization, @SSDataSetting, @IDAccessLevel, @GlobalPrivateKey, @ElectronicKeyEncryptionCode, @LongRange, @SecurityLevel, @ReadHistory, @SuperKey, @WorkshopDevice, @AccessO3, @SignalKey, @LockSystemNumber, @FirmwareVersionApp, @FirmwareVersionMasterCard, @FirmwareVersionBL, @QueryLJ, @InvalidUserGroups, @ValidityTimeYears, @ValidityTimeMonths, @ValidityTimeWeeks, @ValidityTimeDays, @ValidityTimeHours, @ValidityTimeMinutes, @AOpeningDuration, @CockpitMode, @CockpitOpeningDuration, @CockpitControlPeriod, @DoorOpenKey, @AllCylinders , @IDCreationUser , @IDDeviceFormat , @KeyState , @DateOfCreation, @LastDownload, @LastReadout, @BatteryReadoutTime, @ReadoutValid, @BatteryCondition, @CustomerText1, @CustomerText2, @AmountOfErrors, @DownloadEncryptionState, @UserGroups1, @UserGroups2, @UserGroups3, @UserGroups4, @UserGroupsCounter, @HasToKeepTimes)";

            // The query runs without parameters, because it only defines the procedure; no key row
            // is written until the procedure is called. Environment.NewLine is the only separator
            // between the last default value and AS, so removing it would join the two tokens.
            connection.CreateQuery(storedProcedure).Execute();
        }
    }

    #endregion
}
