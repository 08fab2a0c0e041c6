namespace ElvoTor.Properties
{
    /// <summary>
    /// Names the program refers to through its resources: database field names, language keys, error
    /// messages and the labels of the log identities. Each holds its own name.
    /// </summary>
    public static partial class Resources
    {
        public const string ErrorCreatingBackupReminderNotification = "ErrorCreatingBackupReminderNotification";
        public const string ErrorCreatingCylinderGroup = "ErrorCreatingCylinderGroup";
        public const string ErrorDeletingBackupReminderNotification = "ErrorDeletingBackupReminderNotification";
        public const string ErrorDeletingBackupReminderNotifications = "ErrorDeletingBackupReminderNotifications";
        public const string ErrorDeletingBackupReminderNotificationsBySystem = "ErrorDeletingBackupReminderNotificationsBySystem";
        public const string ErrorDeletingCylinderGroup = "ErrorDeletingCylinderGroup";
        public const string ErrorDeletingCylinderGroupsBySystem = "ErrorDeletingCylinderGroupsBySystem";
        public const string ErrorGettingBackupReminderNotifications = "ErrorGettingBackupReminderNotifications";
        public const string ErrorGettingBackupReminderNotificationsBySystem = "ErrorGettingBackupReminderNotificationsBySystem";
        public const string ErrorGettingCylinderGroupsBySystem = "ErrorGettingCylinderGroupsBySystem";
        public const string ErrorMovingCylinderGroupPositions = "ErrorMovingCylinderGroupPositions";
        public const string ErrorSettingBackupReminderNotificationsAsSeen = "ErrorSettingBackupReminderNotificationsAsSeen";
        public const string ErrorUpdatingBackupReminderNotification = "ErrorUpdatingBackupReminderNotification";
        public const string ErrorUpdatingCylinderGroup = "ErrorUpdatingCylinderGroup";
        public const string FirmwareException = "FirmwareException";
        public const string MenuCmdHandInOut = "MenuCmdHandInOut";
        public const string MenuCmdHandOut = "MenuCmdHandOut";
        public const string MessageInactivePersonHandin = "MessageInactivePersonHandin";
        public const string ViewTitleSelectHandedKeyToPrint = "ViewTitleSelectHandedKeyToPrint";
        public const string FirmwareNo = "FirmwareNo";
        public const string InvalidPID = "InvalidPID";
        public const string KeyGroupToUpdateAccessesWasNotFound = "KeyGroupToUpdateAccessesWasNotFound";
        public const string btElectronicKeys = "btElectronicKeys";
        public const string btKeyLines = "btKeyLines";
        public const string msgCLIQFCode = "msgCLIQFCode";
        public const string msgCLIQGroup = "msgCLIQGroup";
        public const string msgCLIQUID = "msgCLIQUID";
        public const string msgKeyDeviceType = "msgKeyDeviceType";
        public const string msgKeyProgrammedMode = "msgKeyProgrammedMode";
        public const string msgKeyValidityMode = "msgKeyValidityMode";
        public const string tcBtElectronicProducts = "tcBtElectronicProducts";
        public const string ID = "ID";
        public const string IDSystem = "IDSystem";
        public const string IDExternal = "IDExternal";
        public const string Name = "Name";
        public const string Notes = "Notes";
        public const string Status = "Status";
        public const string Position = "Position";
        public const string FromPosition = "FromPosition";
        public const string Offset = "Offset";
        public const string CylinderQty = "CylinderQty";
        public const string AccessesIndex = "AccessesIndex";
        public const string ReminderDateTime = "ReminderDateTime";
        public const string Person = "Person";
        public const string User = "User";
        public const string Key = "Key";
        public const string System = "System";
        public const string Type = "Type";
        public const string Version = "Version";
        public const string STR_UNKNOWN_KEY_JOB_REASON = "STR_UNKNOWN_KEY_JOB_REASON";
        public const string STR_UNKNOWN_CYL_JOB_REASON = "STR_UNKNOWN_CYL_JOB_REASON";
        public const string SGUFI_FILE_SIGNATURE = "SGUFI_FILE_SIGNATURE";
        public const string NewWindowsForTaskKeyIDExternal = "NewWindowsForTaskKeyIDExternal";
    }
}
