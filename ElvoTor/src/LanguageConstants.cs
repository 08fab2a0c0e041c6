namespace ElvoTor
{
    /// <summary>
    /// Language keys of the message and dialog texts; each holds its own name.
    /// </summary>
    public static partial class LanguageConstants
    {
        public const string A = "A";
        public const string ADMIN_NEW_CKEY_PROFILE_SUBMASTER_TEXT = "ADMIN_NEW_CKEY_PROFILE_SUBMASTER_TEXT";
        public const string AUTHENTICATED_CKEY_NOT_FOUND_TEXT = "AUTHENTICATED_CKEY_NOT_FOUND_TEXT";
        public const string ApproverCKeyToAuthenticateWillBeNeeded = "ApproverCKeyToAuthenticateWillBeNeeded";
        public const string B = "B";
        public const string BACKUP_FILE_IN_USE_TEXT = "BACKUP_FILE_IN_USE_TEXT";
        public const string BOTH_SYSTEM_AND_MASTER_KEY_NEEDED_TEXT = "BOTH_SYSTEM_AND_MASTER_KEY_NEEDED_TEXT";
        public const string CKEY_ALREADY_USED_AS_REPLACEMENT_TEXT = "CKEY_ALREADY_USED_AS_REPLACEMENT_TEXT";
        public const string CKEY_INDIRECT_AUTHENTICATION_ERROR_TEXT = "CKEY_INDIRECT_AUTHENTICATION_ERROR_TEXT";
        public const string CKEY_IS_BROKEN_OR_LOST_TEXT = "CKEY_IS_BROKEN_OR_LOST_TEXT";
        public const string CKEY_IS_DISABLED_TEXT = "CKEY_IS_DISABLED_TEXT";
        public const string CKEY_IS_LOCKED_NEED_TO_RESET_PIN_TEXT = "CKEY_IS_LOCKED_NEED_TO_RESET_PIN_TEXT";
        public const string CKEY_IS_NOT_IN_THE_SYSTEM_TEXT = "CKEY_IS_NOT_IN_THE_SYSTEM_TEXT";
        public const string CKEY_IS_REPLACEMENT_TEXT = "CKEY_IS_REPLACEMENT_TEXT";
        public const string CKEY_NEEDS_TO_BELONG_TO_SYSTEM_TEXT = "CKEY_NEEDS_TO_BELONG_TO_SYSTEM_TEXT";
        public const string CKEY_PIN_BLOCKED_TEXT = "CKEY_PIN_BLOCKED_TEXT";
        public const string CKEY_PUK_DISABLED_TEXT = "CKEY_PUK_DISABLED_TEXT";
        public const string CancelBackupExport = "CancelBackupExport";
        public const string CollectingSystemsFormat = "CollectingSystemsFormat";
        public const string CutrofaOperationFailed = "CutrofaOperationFailed";
        public const string CutrofaTheresAlreadyDynamicKeyJobsInController = "CutrofaTheresAlreadyDynamicKeyJobsInController";
        public const string DATABASE_LICENSED_SYSTEM_NOT_MATCHING_TEXT = "DATABASE_LICENSED_SYSTEM_NOT_MATCHING_TEXT";
        public const string DOUBLE_CHECK_PIN_IS_CORRECT_TEXT = "DOUBLE_CHECK_PIN_IS_CORRECT_TEXT";
        public const string ELEMENT_NOT_INSERTED_TEXT = "ELEMENT_NOT_INSERTED_TEXT";
        public const string ELVOTOR_STARTING_TEXT = "ELVOTOR_STARTING_TEXT";
        public const string ERROR_AUTHENTICATING_CKEY_TEXT = "ERROR_AUTHENTICATING_CKEY_TEXT";
        public const string ElectronicProducts = "ElectronicProducts";
        public const string Encrypting = "Encrypting";
        public const string ExportingBackup = "ExportingBackup";
        public const string FC = "FC";
        public const string GettingSystemData = "GettingSystemData";
        public const string Group = "Group";
        public const string ID = "ID";
        public const string IMPORT_FILE_AND_INSERTED_CKEY_MKS_MISMATCH_TEXT = "IMPORT_FILE_AND_INSERTED_CKEY_MKS_MISMATCH_TEXT";
        public const string IMPORT_MASTER_CKEY_NEEDED_TEXT = "IMPORT_MASTER_CKEY_NEEDED_TEXT";
        public const string IMPORT_SUCCESS_INFORMATION = "IMPORT_SUCCESS_INFORMATION";
        public const string INSERT_AUTHENTICATED_CKEY_TEXT = "INSERT_AUTHENTICATED_CKEY_TEXT";
        public const string INSERT_LICENSE_FILE_TEXT = "INSERT_LICENSE_FILE_TEXT";
        public const string INSERT_PD_SYSTEM_CKEY_NUMBER = "INSERT_PD_SYSTEM_CKEY_NUMBER";
        public const string INVALID_DATA_BACKUP_FILE_TEXT = "INVALID_DATA_BACKUP_FILE_TEXT";
        public const string INVALID_LICENSE_FILE_TEXT = "INVALID_LICENSE_FILE_TEXT";
        public const string ImportingSystemsFormat = "ImportingSystemsFormat";
        public const string LICENSE_EXPIRED_TEXT = "LICENSE_EXPIRED_TEXT";
        public const string MASTER_CKEY_HAS_NO_USER_TEXT = "MASTER_CKEY_HAS_NO_USER_TEXT";
        public const string MASTER_CKEY_IS_OLD_MASTER_TEXT = "MASTER_CKEY_IS_OLD_MASTER_TEXT";
        public const string MASTER_CKEY_IS_PLANNED_TEXT = "MASTER_CKEY_IS_PLANNED_TEXT";
        public const string MASTER_CKEY_NOT_FOUND_TEXT = "MASTER_CKEY_NOT_FOUND_TEXT";
        public const string MASTER_USER_NOT_FOUND_SYSTEM_NOT_VALID = "MASTER_USER_NOT_FOUND_SYSTEM_NOT_VALID";
        public const string MASTER_USER_NOT_FOUND_SYSTEM_NOT_VALID_APPROVER = "MASTER_USER_NOT_FOUND_SYSTEM_NOT_VALID_APPROVER";
        public const string MESSAGE_CHANGE_DYNAMIC_KEY_CONTROLS_TO_EDIT_JOBS = "MESSAGE_CHANGE_DYNAMIC_KEY_CONTROLS_TO_EDIT_JOBS";
        public const string MESSAGE_ERROR_IN_EXECUTION = "MESSAGE_ERROR_IN_EXECUTION";
        public const string MESSAGE_REPROGRAMMING_ERROR = "MESSAGE_REPROGRAMMING_ERROR";
        public const string MIGRATE_SUCESS_INFORMATION_TEXT = "MIGRATE_SUCESS_INFORMATION_TEXT";
        public const string Mode = "Mode";
        public const string NEED_TEMPORARY_WORKSHOP_PERMISSIONS_TEXT = "NEED_TEMPORARY_WORKSHOP_PERMISSIONS_TEXT";
        public const string NOT_A_BACKUP_FILE_TEXT = "NOT_A_BACKUP_FILE_TEXT";
        public const string ORIGINAL_SYSTEM_KEY_STILL_INSERTED_TEXT = "ORIGINAL_SYSTEM_KEY_STILL_INSERTED_TEXT";
        public const string OpenDifferentThanTheOperatorCKey = "OpenDifferentThanTheOperatorCKey";
        public const string PD_INSERT_CKEY_TEXT = "PD_INSERT_CKEY_TEXT";
        public const string PD_INSERT_MASTER_CKEY_TEXT = "PD_INSERT_MASTER_CKEY_TEXT";
        public const string PD_INSERT_MASTER_DIRECT_CKEY_TEXT = "PD_INSERT_MASTER_DIRECT_CKEY_TEXT";
        public const string PD_NOT_FOUND_TEXT = "PD_NOT_FOUND_TEXT";
        public const string PENDING_JOBS_ALERT_MESSAGE = "PENDING_JOBS_ALERT_MESSAGE";
        public const string PIN_INVALID_TEXT = "PIN_INVALID_TEXT";
        public const string PROGRAM_ERROR_TEXT = "PROGRAM_ERROR_TEXT";
        public const string PUK_INVALID_TEXT = "PUK_INVALID_TEXT";
        public const string RESET_PIN_NEEDED_TEXT = "RESET_PIN_NEEDED_TEXT";
        public const string SELECT_DATA_FILE_OF_SYSTEM_TEXT = "SELECT_DATA_FILE_OF_SYSTEM_TEXT";
        public const string SYSTEM_CKEY_NEEDS_TO_SELECTED_TEXT = "SYSTEM_CKEY_NEEDS_TO_SELECTED_TEXT";
        public const string SYSTEM_CKEY_PROFILE_MASTER_TEXT = "SYSTEM_CKEY_PROFILE_MASTER_TEXT";
        public const string SYSTEM_CKEY_PROFILE_SUBMASTER_TEXT = "SYSTEM_CKEY_PROFILE_SUBMASTER_TEXT";
        public const string SYSTEM_NOT_IMPORTED_IN_DATABASE_TEXT = "SYSTEM_NOT_IMPORTED_IN_DATABASE_TEXT";
        public const string SYSTEM_NOT_IMPORTED_TEXT = "SYSTEM_NOT_IMPORTED_TEXT";
        public const string SYSTEM_NUMBER_OF_FILE_AND_INSERTED_CKEY_MKS_MISMATCH_TEXT = "SYSTEM_NUMBER_OF_FILE_AND_INSERTED_CKEY_MKS_MISMATCH_TEXT";
        public const string Saving = "Saving";
        public const string SettingsStringID = "SettingsStringID";
        public const string TERMINATING_APPLICATION_TEXT = "TERMINATING_APPLICATION_TEXT";
        public const string Time = "Time";
        public const string UID = "UID";
        public const string Wait = "Wait";
    }
}
