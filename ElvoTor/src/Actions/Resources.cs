namespace ElvoTor.Actions
{
    /// <summary>
    /// Language keys, log texts and the recommendations file name parts used by
    /// CylinderActions.GroupsPositionsAndHelpers, ElectronicKeyActions.SmartClone and
    /// MigrationImportRestoreActions; each key and text is its own name.
    /// </summary>
    public static class Resources
    {
        public const string IDS_CopyKeyScheduleNotSupported = nameof(IDS_CopyKeyScheduleNotSupported);
        public const string IDS_CopyKeyStatus005KeyScheduleInfoTransfer = nameof(IDS_CopyKeyStatus005KeyScheduleInfoTransfer);
        public const string IDS_InconsistentScheduleMode = nameof(IDS_InconsistentScheduleMode);
        public const string IDS_KeyCommandFailed = nameof(IDS_KeyCommandFailed);
        public const string IDS_KeyNotAuthenticated = nameof(IDS_KeyNotAuthenticated);
        public const string IDS_KeyScheduleJobAlreadyExistLonger = nameof(IDS_KeyScheduleJobAlreadyExistLonger);
        public const string IDS_NotACLIQAuthorizationSoftwareKey = nameof(IDS_NotACLIQAuthorizationSoftwareKey);
        public const string Log_CreateMultipleCylinders = nameof(Log_CreateMultipleCylinders);
        public const string View_MessageDialog_UnhandledDeletedCylinderError = nameof(View_MessageDialog_UnhandledDeletedCylinderError);
        public const string View_MessageDialog_UnhandledFixCylinderExternalIDError = nameof(View_MessageDialog_UnhandledFixCylinderExternalIDError);
        public const string View_MessageDialog_UnhandledRemakingCylindersOrderFailedError = nameof(View_MessageDialog_UnhandledRemakingCylindersOrderFailedError);
        public const string View_Text_DefaultProgressViewTitle = nameof(View_Text_DefaultProgressViewTitle);
        public const string View_Text_EmptyProgressViewMessage = nameof(View_Text_EmptyProgressViewMessage);
        public const string View_Text_FixingCylinderExternalIDs = nameof(View_Text_FixingCylinderExternalIDs);
        public const string View_Text_ProgressBarGenericTextAndProgress = nameof(View_Text_ProgressBarGenericTextAndProgress);
        public static class Files
        {
            public const string ElvoTor_Recommendations_ = nameof(ElvoTor_Recommendations_);
            public const string _html = ".html";
        }
        public static class Tech
        {
            public const string MIGRATION___Show_import_issues = nameof(MIGRATION___Show_import_issues);
            public const string MIGRATION___Show_migration_view = nameof(MIGRATION___Show_migration_view);
            public const string MIGRATION___r_Open_final_recommendations = nameof(MIGRATION___r_Open_final_recommendations);
            public const string MIGRATION___r_Show_migration_view = nameof(MIGRATION___r_Show_migration_view);
            public const string MIGRATION___r_Show_migration_view__RESULT_ = nameof(MIGRATION___r_Show_migration_view__RESULT_);
            public const string MIGRATION___r_Show_migration_view__USER_CLICKED_CANCEL = nameof(MIGRATION___r_Show_migration_view__USER_CLICKED_CANCEL);
            public const string V__View_final_recommendations__ = nameof(V__View_final_recommendations__);
        }
    }
}
