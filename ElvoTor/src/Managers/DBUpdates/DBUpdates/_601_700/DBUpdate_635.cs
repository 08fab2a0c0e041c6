/*
 * Replaces the electronicKeys.UpdateElectronicKey stored procedure with a version that also writes
 * ArticleNumber. The procedure finds a row by the pair IDBackwardsStorage and IDInBackwardsStorage
 * and overwrites every other column from its parameters. Execute assembles the CREATE OR ALTER
 * PROC text and runs it once as a single query, so it works whether or not the procedure already
 * exists. Its parameter list matches the one used by CreateElectronicKey in update 634, so both
 * procedures accept the same set of values.
 */
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;
using ElvoTor.Managers.Database.Interfaces;
using System;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._601_700
{
    #region Database Updates

    /// <summary>
    /// Like the other updates here, the class has no fields. Its constructor only chains to
    /// DBUpdateBase, and all the work happens in Execute.
    /// </summary>
    [DBUpdateInformation(635, "Change stored procedure [electronicKeys].[UpdateElectronicKey] to handle the field ArticleNumber")]
    public class DBUpdate_635 : DBUpdateBase
    {
        public DBUpdate_635() : base()
        {
        }

        public override void Execute(IDatabaseConnection connection)
        {
            // Because the SET clause assigns every column except the two key fields, one call
            // rewrites the whole row, and a parameter the caller leaves out is replaced by its
            // default rather than skipped. For example, a call that omits @Owner and @OwnerIDType
            // sets Owner to '' and OwnerIDType to 1 even if the row held other values, and
            // omitting @IDOQ1 sets IDOQ1 to NULL. A caller that means to change one field must
            // therefore still pass the current values of all the others. The nine parameters
            // without defaults (the two keys, ArticleNumber, ElectronicKeyType, Memory,
            // IDCreationUser, IDDeviceFormat, KeyState and DateOfCreation) must always be
            // supplied, so ArticleNumber is sent on every update even when it is unchanged; pass
            // NULL to store NULL. SET leaves both key columns untouched, so the WHERE pair still
            // identifies the row after the update. Keep the declarations and the SET assignments
            // in step when adding a field.
            string storedProcedure =
            "CREATE OR ALTER PROC [electronicKeys].[UpdateElectronicKey] " + Environment.NewLine +
                "/** Update all the element electronicKeys from the database */ " + Environment.NewLine +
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

                "AS UPDATE [electronicKeys].[ElectronicKeys] SET " + Environment.NewLine +
                    "[ArticleNumber] = @ArticleNumber, " + Environment.NewLine +
                    "[Groupname] = @Groupname, " + Environment.NewLine +
                    "[GroupNumber] = @GroupNumber, " + Environment.NewLine +
                    "[ElectronicKeyType] = @ElectronicKeyType, " + Environment.NewLine +
                    "[UserGroups] = @UserGroups, " + Environment.NewLine +
                    "[Owner] = @Owner, " + Environment.NewLine +
                    "[OwnerIDType] = @OwnerIDType, " + Environment.NewLine +
                    "[ADTransponder] = @ADTransponder, " + Environment.NewLine +
                    "[ValidityTimeType] = @ValidityTimeType, " + Environment.NewLine +
                    "[ValidityTIme] = @ValidityTIme, " + Environment.NewLine +
                    "[IIK] = @IIK, " + Environment.NewLine +
                    "[IDOQ1] = @IDOQ1, " + Environment.NewLine +
                    "[ASReadOnly] = @ASReadOnly, " + Environment.NewLine +
                    "[Memory] = @Memory, " + Environment.NewLine +
                    "[SSIssueAuthorization] = @SSIssueAuthorization, " + Environment.NewLine +
                    "[SSDataSetting] = @SSDataSetting, " + Environment.NewLine +
                    "[IDAccessLevel] = @IDAccessLevel, " + Environment.NewLine +
                    "[GlobalPrivateKey] = @GlobalPrivateKey, " + Environment.NewLine +
                    "[ElectronicKeyEncryptionCode] = @ElectronicKeyEncryptionCode, " + Environment.NewLine +
                    "[LongRange] = @LongRange, " + Environment.NewLine +
                    "[SecurityLevel] = @SecurityLevel, " + Environment.NewLine +
                    "[ReadHistory] = @ReadHistory, " + Environment.NewLine +
                    "[SuperKey] = @SuperKey, " + Environment.NewLine +
                    "[WorkshopDevice] = @WorkshopDevice, " + Environment.NewLine +
                    "[AccessO3] = @AccessO3, " + Environment.NewLine +
                    "[SignalKey] = @SignalKey, " + Environment.NewLine +
                    "[LockSystemNumber] = @LockSystemNumber, " + Environment.NewLine +
                    "[FirmwareVersionApp] = @FirmwareVersionApp, " + Environment.NewLine +
                    "[FirmwareVersionMasterCard] = @FirmwareVersionMasterCard, " + Environment.NewLine +
                    "[FirmwareVersionBL] = @FirmwareVersionBL, " + Environment.NewLine +
                    "[QueryLJ] = @QueryLJ, " + Environment.NewLine +
                    "[InvalidUserGroups] = @InvalidUserGroups, " + Environment.NewLine +
                    "[ValidityTimeYears] = @ValidityTimeYears, " + Environment.NewLine +
                    "[ValidityTimeMonths] = @ValidityTimeMonths, " + Environment.NewLine +
                    "[ValidityTimeWeeks] = @ValidityTimeWeeks, " + Environment.NewLine +
                    "[ValidityTimeDays] = @ValidityTimeDays, " + Environment.NewLine +
                    "[ValidityTimeHours] = @ValidityTimeHours, " + Environment.NewLine +
                    "[ValidityTimeMinutes] = @ValidityTimeMinutes, " + Environment.NewLine +
                    "[AOpeningDuration] = @AOpeningDuration, " + Environment.NewLine +
                    "[CockpitMode] = @CockpitMode, " + Environment.NewLine +
                    "[CockpitOpeningDuration] = @CockpitOpeningDuration, " + Environment.NewLine +
                    "[CockpitControlPeriod] = @CockpitControlPeriod, " + Environment.NewLine +
                    "[DoorOpenKey] = @DoorOpenKey, " + Environment.NewLine +
                    "[AllCylinders] = @AllCylinders, " + Environment.NewLine +
                    "[IDCreationUser] = @IDCreationUser, " + Environment.NewLine +
                    "[IDDeviceFormat] = @IDDeviceFormat, " + Environment.NewLine +
                    "[KeyState] = @KeyState, " + Environment.NewLine +
                    "[DateOfCreation] = @DateOfCreation, " + Environment.NewLine +
                    "[LastDownload] = @LastDownload, " + Environment.NewLine +
                    "[LastReadout] = @LastReadout, " + Environment.NewLine +
                    "[BatteryReadoutTime] = @BatteryReadoutTime, " + Environment.NewLine +
                    "[ReadoutValid] = @ReadoutValid, " + Environment.NewLine +
                    "[BatteryCondition] = @BatteryCondition, " + Environment.NewLine +
                    "[CustomerText1] = @CustomerText1, " + Environment.NewLine +
                    "[CustomerText2] = @CustomerText2, " + Environment.NewLine +
                    "[AmountOfErrors] = @AmountOfErrors, " + Environment.NewLine +
                    "[DownloadEncryptionState] = @DownloadEncryptionState, " + Environment.NewLine +
                    "[UserGroups1] = @UserGroups1, " + Environment.NewLine +
                    "[UserGroups2] = @UserGroups2, " + Environment.NewLine +
                    "[UserGroups3] = @UserGroups3, " + Environment.NewLine +
                    "[UserGroups4] = @UserGroups4, " + Environment.NewLine +
                    "[UserGroupsCounter] = @UserGroupsCounter, " + Environment.NewLine +
                    "[HasToKeepTimes] = @HasToKeepTimes " + Environment.NewLine + // Omitting comma between fields

                    "WHERE IDBackwardsStorage = @IDBackwardsStorage AND IDInBackwardsStorage = @IDInBackwardsStorage";

            // Only the procedure definition runs here, and no key row changes until the procedure
            // is called. When it is called, a key pair that matches no row updates nothing and
            // raises no error, and every row sharing the pair is updated alike. The NewLine before
            // AS UPDATE and the one before WHERE are the only separators at those points, so
            // removing either would join the adjacent tokens.
            connection.CreateQuery(storedProcedure).Execute();
        }
    }

    #endregion
}
