namespace ElvoTor.Actions
{
    /// <summary>
    /// Language keys used by AuthenticationActions, SystemsActions; each key is its own name.
    /// </summary>
    public static class LanguageConstants
    {
        public const string ADMIN_NEW_CKEY_PROFILE_SUBMASTER_TEXT = nameof(ADMIN_NEW_CKEY_PROFILE_SUBMASTER_TEXT);
        public const string AUTHENTICATED_CKEY_NOT_FOUND_TEXT = nameof(AUTHENTICATED_CKEY_NOT_FOUND_TEXT);
        public const string BACKUP_FILE_IN_USE_TEXT = nameof(BACKUP_FILE_IN_USE_TEXT);
        public const string BOTH_SYSTEM_AND_MASTER_KEY_NEEDED_TEXT = nameof(BOTH_SYSTEM_AND_MASTER_KEY_NEEDED_TEXT);
        public const string CKEY_ALREADY_USED_AS_REPLACEMENT_TEXT = nameof(CKEY_ALREADY_USED_AS_REPLACEMENT_TEXT);
        public const string CKEY_INDIRECT_AUTHENTICATION_ERROR_TEXT = nameof(CKEY_INDIRECT_AUTHENTICATION_ERROR_TEXT);
        public const string CKEY_IS_BROKEN_OR_LOST_TEXT = nameof(CKEY_IS_BROKEN_OR_LOST_TEXT);
        public const string CKEY_IS_DISABLED_TEXT = nameof(CKEY_IS_DISABLED_TEXT);
        public const string CKEY_IS_LOCKED_NEED_TO_RESET_PIN_TEXT = nameof(CKEY_IS_LOCKED_NEED_TO_RESET_PIN_TEXT);
        public const string CKEY_IS_NOT_IN_THE_SYSTEM_TEXT = nameof(CKEY_IS_NOT_IN_THE_SYSTEM_TEXT);
        public const string CKEY_IS_REPLACEMENT_TEXT = nameof(CKEY_IS_REPLACEMENT_TEXT);
        public const string CKEY_NEEDS_TO_BELONG_TO_SYSTEM_TEXT = nameof(CKEY_NEEDS_TO_BELONG_TO_SYSTEM_TEXT);
        public const string CKEY_PIN_BLOCKED_TEXT = nameof(CKEY_PIN_BLOCKED_TEXT);
        public const string CKEY_PUK_DISABLED_TEXT = nameof(CKEY_PUK_DISABLED_TEXT);
        public const string DATABASE_LICENSED_SYSTEM_NOT_MATCHING_TEXT = nameof(DATABASE_LICENSED_SYSTEM_NOT_MATCHING_TEXT);
        public const string DOUBLE_CHECK_PIN_IS_CORRECT_TEXT = nameof(DOUBLE_CHECK_PIN_IS_CORRECT_TEXT);
        public const string ELEMENT_NOT_INSERTED_TEXT = nameof(ELEMENT_NOT_INSERTED_TEXT);
        public const string ELVOTOR_STARTING_TEXT = nameof(ELVOTOR_STARTING_TEXT);
        public const string ERROR_AUTHENTICATING_CKEY_TEXT = nameof(ERROR_AUTHENTICATING_CKEY_TEXT);
        public const string IMPORT_FILE_AND_INSERTED_CKEY_MKS_MISMATCH_TEXT = nameof(IMPORT_FILE_AND_INSERTED_CKEY_MKS_MISMATCH_TEXT);
        public const string IMPORT_MASTER_CKEY_NEEDED_TEXT = nameof(IMPORT_MASTER_CKEY_NEEDED_TEXT);
        public const string IMPORT_SUCCESS_INFORMATION = nameof(IMPORT_SUCCESS_INFORMATION);
        public const string INSERT_AUTHENTICATED_CKEY_TEXT = nameof(INSERT_AUTHENTICATED_CKEY_TEXT);
        public const string INSERT_LICENSE_FILE_TEXT = nameof(INSERT_LICENSE_FILE_TEXT);
        public const string INSERT_PD_SYSTEM_CKEY_NUMBER = nameof(INSERT_PD_SYSTEM_CKEY_NUMBER);
        public const string INVALID_DATA_BACKUP_FILE_TEXT = nameof(INVALID_DATA_BACKUP_FILE_TEXT);
        public const string INVALID_LICENSE_FILE_TEXT = nameof(INVALID_LICENSE_FILE_TEXT);
        public const string LICENSE_EXPIRED_TEXT = nameof(LICENSE_EXPIRED_TEXT);
        public const string MASTER_CKEY_HAS_NO_USER_TEXT = nameof(MASTER_CKEY_HAS_NO_USER_TEXT);
        public const string MASTER_CKEY_IS_OLD_MASTER_TEXT = nameof(MASTER_CKEY_IS_OLD_MASTER_TEXT);
        public const string MASTER_CKEY_IS_PLANNED_TEXT = nameof(MASTER_CKEY_IS_PLANNED_TEXT);
        public const string MASTER_CKEY_NOT_FOUND_TEXT = nameof(MASTER_CKEY_NOT_FOUND_TEXT);
        public const string MASTER_USER_NOT_FOUND_SYSTEM_NOT_VALID = nameof(MASTER_USER_NOT_FOUND_SYSTEM_NOT_VALID);
        public const string MASTER_USER_NOT_FOUND_SYSTEM_NOT_VALID_APPROVER = nameof(MASTER_USER_NOT_FOUND_SYSTEM_NOT_VALID_APPROVER);
        public const string MIGRATE_SUCESS_INFORMATION_TEXT = nameof(MIGRATE_SUCESS_INFORMATION_TEXT);
        public const string NEED_TEMPORARY_WORKSHOP_PERMISSIONS_TEXT = nameof(NEED_TEMPORARY_WORKSHOP_PERMISSIONS_TEXT);
        public const string NOT_A_BACKUP_FILE_TEXT = nameof(NOT_A_BACKUP_FILE_TEXT);
        public const string ORIGINAL_SYSTEM_KEY_STILL_INSERTED_TEXT = nameof(ORIGINAL_SYSTEM_KEY_STILL_INSERTED_TEXT);
        public const string PD_INSERT_CKEY_TEXT = nameof(PD_INSERT_CKEY_TEXT);
        public const string PD_INSERT_MASTER_CKEY_TEXT = nameof(PD_INSERT_MASTER_CKEY_TEXT);
        public const string PD_INSERT_MASTER_DIRECT_CKEY_TEXT = nameof(PD_INSERT_MASTER_DIRECT_CKEY_TEXT);
        public const string PD_NOT_FOUND_TEXT = nameof(PD_NOT_FOUND_TEXT);
        public const string PENDING_JOBS_ALERT_MESSAGE = nameof(PENDING_JOBS_ALERT_MESSAGE);
        public const string PIN_INVALID_TEXT = nameof(PIN_INVALID_TEXT);
        public const string PROGRAM_ERROR_TEXT = nameof(PROGRAM_ERROR_TEXT);
        public const string PUK_INVALID_TEXT = nameof(PUK_INVALID_TEXT);
        public const string RESET_PIN_NEEDED_TEXT = nameof(RESET_PIN_NEEDED_TEXT);
        public const string SELECT_DATA_FILE_OF_SYSTEM_TEXT = nameof(SELECT_DATA_FILE_OF_SYSTEM_TEXT);
        public const string SYSTEM_CKEY_NEEDS_TO_SELECTED_TEXT = nameof(SYSTEM_CKEY_NEEDS_TO_SELECTED_TEXT);
        public const string SYSTEM_CKEY_PROFILE_MASTER_TEXT = nameof(SYSTEM_CKEY_PROFILE_MASTER_TEXT);
        public const string SYSTEM_CKEY_PROFILE_SUBMASTER_TEXT = nameof(SYSTEM_CKEY_PROFILE_SUBMASTER_TEXT);
        public const string SYSTEM_NOT_IMPORTED_IN_DATABASE_TEXT = nameof(SYSTEM_NOT_IMPORTED_IN_DATABASE_TEXT);
        public const string SYSTEM_NOT_IMPORTED_TEXT = nameof(SYSTEM_NOT_IMPORTED_TEXT);
        public const string SYSTEM_NUMBER_OF_FILE_AND_INSERTED_CKEY_MKS_MISMATCH_TEXT = nameof(SYSTEM_NUMBER_OF_FILE_AND_INSERTED_CKEY_MKS_MISMATCH_TEXT);
        public const string TERMINATING_APPLICATION_TEXT = nameof(TERMINATING_APPLICATION_TEXT);
    }
}
